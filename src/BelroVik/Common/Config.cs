/*
 * Maps one flat JSON settings object onto one class. Newtonsoft.Json fills each property through
 * the key named in its JsonProperty attribute, so the C# names never have to match the wire keys.
 * Every property starts as null, and a key the reply leaves out keeps its property null, so
 * callers must test for null before they use a value. Properties marked NullValueHandling.Ignore
 * are also not touched when the reply sends an explicit null, and they are left out when the
 * object is written back to JSON. Flags are nullable bools read through
 * BooleanParseStringConverter. Most limits, timings and hosts stay as raw text for callers to
 * parse.
 */
namespace Evolution.BelroVik.Common
{
    using Newtonsoft.Json;

    /// <summary>
    /// Plain data holder with no constructor and no logic. Every member is a public auto-property
    /// with a public setter, so the deserializer can build the object with the default constructor
    /// and assign each key it finds, and any code holding a reference can change values later. No
    /// property checks or parses its input: text properties keep whatever string arrives, and typed
    /// ones keep the converted value or stay null.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// The wire key uses an underscore and the property is Pascal-cased. Newtonsoft matches on
        /// the attribute string, so renaming the property is harmless, but editing the string
        /// breaks the mapping for that key. Without NullValueHandling.Ignore, a JSON null sets this
        /// property to null, and serializing writes the key with a null value instead of omitting
        /// it.
        /// </summary>
        [JsonProperty("table_id")]
        public string TableId { get; set; }

        /// <summary>
        /// Held as text, so a numeric identifier in the reply arrives in string form; a JSON number
        /// 12 is stored as "12".
        /// </summary>
        [JsonProperty("vt_id")]
        public string VtId { get; set; }

        [JsonProperty("casinoId")]
        public string CasinoId { get; set; }

        /// <summary>
        /// The JsonConverter attribute makes Newtonsoft pass this value to
        /// BooleanParseStringConverter instead of using its default boolean reading.
        /// NullValueHandling.Ignore skips a JSON null before any conversion, so the property simply
        /// stays null. The bool? type keeps three states: true, false, and null for a key the reply
        /// never sent. Test with == true or GetValueOrDefault(), because .Value throws on null.
        /// </summary>
        [JsonProperty("wait_for_video", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? WaitForVideo { get; set; }

        [JsonProperty("session")]
        public string Session { get; set; }

        [JsonProperty("playerId")]
        public string PlayerId { get; set; }

        /// <summary>
        /// A nullable long. A JSON number 3 gives 3, an absent or null key gives null, and null
        /// stays distinct from 0. Numeric text such as "3" is converted to 3, but non-numeric text
        /// makes deserialization throw instead of leaving null.
        /// </summary>
        [JsonProperty("userType", NullValueHandling = NullValueHandling.Ignore)]
        public long? UserType { get; set; }

        /// <summary>
        /// Lang is stored as sent. The per-language table names and logos further down are separate
        /// properties, and nothing in this class uses Lang to choose among them.
        /// </summary>
        [JsonProperty("lang")]
        public string Lang { get; set; }

        [JsonProperty("client")]
        public string Client { get; set; }

        [JsonProperty("tippingEnabled", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? TippingEnabled { get; set; }

        [JsonProperty("newHistoryApi", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? NewHistoryApi { get; set; }

        /// <summary>
        /// CurrencyCode and CurrencySymbol are independent strings. A reply can fill one and omit
        /// the other, so each needs its own null check.
        /// </summary>
        [JsonProperty("currencyCode")]
        public string CurrencyCode { get; set; }

        [JsonProperty("currencySymbol")]
        public string CurrencySymbol { get; set; }

        /// <summary>
        /// Read as a double, so 1 and 1.5 both arrive as numbers. A missing key gives null, not a
        /// default of 1, so any arithmetic with this value needs a fallback chosen by the caller.
        /// </summary>
        [JsonProperty("currencyMult", NullValueHandling = NullValueHandling.Ignore)]
        public double? CurrencyMult { get; set; }

        /// <summary>
        /// A nullable long. For a reply carrying currencyDecimals 2 this holds 2. When the key is
        /// absent it holds null, which is not the same as 0 decimals.
        /// </summary>
        [JsonProperty("currencyDecimals", NullValueHandling = NullValueHandling.Ignore)]
        public long? CurrencyDecimals { get; set; }

        /// <summary>
        /// One string, not a collection. The property takes a single text value, so any list of
        /// chip values inside it must be split and parsed by the code that reads it.
        /// </summary>
        [JsonProperty("chipAmounts")]
        public string ChipAmounts { get; set; }

        [JsonProperty("tableName")]
        public string TableName { get; set; }

        [JsonProperty("ignoreNoDealer", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? IgnoreNoDealer { get; set; }

        [JsonProperty("videoConfigUrl")]
        public string VideoConfigUrl { get; set; }

        [JsonProperty("hideJoinLeftNotifications", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? HideJoinLeftNotifications { get; set; }

        [JsonProperty("sendMonitoringInfo", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? SendMonitoringInfo { get; set; }

        [JsonProperty("monsterDebugger", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? MonsterDebugger { get; set; }

        [JsonProperty("userActive", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? UserActive { get; set; }

        [JsonProperty("userBlocked", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? UserBlocked { get; set; }

        [JsonProperty("aams", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? Aams { get; set; }

        [JsonProperty("table_name_id")]
        public string TableNameId { get; set; }

        [JsonProperty("faceLiftEnabledRelease", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? FaceLiftEnabledRelease { get; set; }

        /// <summary>
        /// Bet limits are kept as strings even when they look numeric: a reply value of 10 or "10"
        /// both become the text "10". Compare limits only after parsing them, because ordinal
        /// string comparison puts "100" before "20".
        /// </summary>
        [JsonProperty("perfect_pair_min_bet", NullValueHandling = NullValueHandling.Ignore)]
        public string PerfectPairMinBet { get; set; }

        [JsonProperty("branded_cloth_gradient_light")]
        public string BrandedClothGradientLight { get; set; }

        [JsonProperty("banker_bonus_max_bet", NullValueHandling = NullValueHandling.Ignore)]
        public string BankerBonusMaxBet { get; set; }

        /// <summary>
        /// TieMinBet lacks NullValueHandling.Ignore, while PerfectPairMinBet above has it.
        /// Deserializing into a new Config leaves both null for an absent or null key. When a reply
        /// is populated into an existing instance, though, an explicit null clears this property
        /// and leaves the ignoring ones unchanged.
        /// </summary>
        [JsonProperty("tie_min_bet")]
        public string TieMinBet { get; set; }

        [JsonProperty("baccarat_type", NullValueHandling = NullValueHandling.Ignore)]
        public string BaccaratType { get; set; }

        /// <summary>
        /// Localised table names are separate properties with fixed suffixes such as _hi, _th, _ko
        /// and _b5. An unlisted suffix in the reply is dropped, because the class has no catch-all
        /// member.
        /// </summary>
        [JsonProperty("table_name_hi")]
        public string TableNameHi { get; set; }

        [JsonProperty("bonus_main_bets_percentage")]
        public string BonusMainBetsPercentage { get; set; }

        /// <summary>
        /// Hyphens, dots and a leading $$ cannot appear in C# identifiers, so the attribute carries
        /// the exact key. Newtonsoft matches that string literally; a dotted key is one flat key,
        /// not a path into nested objects.
        /// </summary>
        [JsonProperty("view1-mobile")]
        public string View1Mobile { get; set; }

        [JsonProperty("banker_pair_max_bet")]
        public string BankerPairMaxBet { get; set; }

        [JsonProperty("priority")]
        public string Priority { get; set; }

        /// <summary>
        /// Hosts ending in _MY, _CN or no suffix are stored side by side. Code that needs one of
        /// them must name the property itself, because nothing here picks a host by suffix.
        /// </summary>
        [JsonProperty("flipbook_stream_host_MY")]
        public string FlipbookStreamHostMy { get; set; }

        [JsonProperty("streamBaseName")]
        public string StreamBaseName { get; set; }

        [JsonProperty("view3-desktop", NullValueHandling = NullValueHandling.Ignore)]
        public string View3Desktop { get; set; }

        [JsonProperty("view1-desktop")]
        public string View1Desktop { get; set; }

        [JsonProperty("tie_max_bet")]
        public string TieMaxBet { get; set; }

        /// <summary>
        /// The $$ prefix is part of the key string, so the reply must send exactly "$$BaseCurrency"
        /// for this property to fill. It is stored apart from CurrencyCode, and the class never
        /// reconciles the two.
        /// </summary>
        [JsonProperty("$$BaseCurrency")]
        public string BaseCurrency { get; set; }

        /// <summary>
        /// Timings such as BetweenGamesTime, ResultDelay, BettingTime, BetsClosingTime and
        /// CardDelay are strings with no unit recorded. The unit and the numeric parsing belong to
        /// the code that consumes them.
        /// </summary>
        [JsonProperty("between_games_time")]
        public string BetweenGamesTime { get; set; }

        [JsonProperty("geolocation_allow_all_except", NullValueHandling = NullValueHandling.Ignore)]
        public string GeolocationAllowAllExcept { get; set; }

        [JsonProperty("perfect_pair_max_bet", NullValueHandling = NullValueHandling.Ignore)]
        public string PerfectPairMaxBet { get; set; }

        /// <summary>
        /// Same three-state flag pattern as the other converter-backed properties. Absence means
        /// null, not false.
        /// </summary>
        [JsonProperty("isDraggableChipSupported", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? IsDraggableChipSupported { get; set; }

        [JsonProperty("video-master-host_MY")]
        public string VideoMasterHostMy { get; set; }

        [JsonProperty("view2-desktop")]
        public string View2Desktop { get; set; }

        /// <summary>
        /// Stored as text like the other delays. A value of "1500" stays the string "1500" until a
        /// caller parses it.
        /// </summary>
        [JsonProperty("result_delay")]
        public string ResultDelay { get; set; }

        [JsonProperty("branded_menu_gradient_dark")]
        public string BrandedMenuGradientDark { get; set; }

        [JsonProperty("game_variant", NullValueHandling = NullValueHandling.Ignore)]
        public string GameVariant { get; set; }

        [JsonProperty("use_new_help", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? UseNewHelp { get; set; }

        [JsonProperty("no_commission", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? NoCommission { get; set; }

        [JsonProperty("player_pair_min_bet")]
        public string PlayerPairMinBet { get; set; }

        /// <summary>
        /// The dots belong to the key name itself. This flag is read through the converter, while
        /// the host under the similar "video.CN.stream.host" key below is plain text.
        /// </summary>
        [JsonProperty("video.CN.stream.enableCdnSkip", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? VideoCnStreamEnableCdnSkip { get; set; }

        [JsonProperty("either_pair_min_bet", NullValueHandling = NullValueHandling.Ignore)]
        public string EitherPairMinBet { get; set; }

        [JsonProperty("appVersion")]
        public string AppVersion { get; set; }

        [JsonProperty("video-master-host_CN")]
        public string VideoMasterHostCn { get; set; }

        /// <summary>
        /// BettingTimeLong and BettingTime are unrelated properties filled from different keys, and
        /// nothing here falls back from one to the other.
        /// </summary>
        [JsonProperty("betting_time_long")]
        public string BettingTimeLong { get; set; }

        [JsonProperty("super_six_main_bets_percentage", NullValueHandling = NullValueHandling.Ignore)]
        public string SuperSixMainBetsPercentage { get; set; }

        [JsonProperty("game_type")]
        public string GameType { get; set; }

        [JsonProperty("table_name_th")]
        public string TableNameTh { get; set; }

        /// <summary>
        /// Typed string without a converter, unlike the flag properties. Whatever the reply sends
        /// is kept verbatim, and a true/false check must compare text. Switching it to bool?
        /// without adding the converter would change how text values are read.
        /// </summary>
        [JsonProperty("burn_on_new_shoe")]
        public string BurnOnNewShoe { get; set; }

        [JsonProperty("graphical_mobileLoadingScreen", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalMobileLoadingScreen { get; set; }

        [JsonProperty("banker_max_bet")]
        public string BankerMaxBet { get; set; }

        [JsonProperty("branded_cloth_gradient_dark")]
        public string BrandedClothGradientDark { get; set; }

        [JsonProperty("multiplay_widget_available", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? MultiplayWidgetAvailable { get; set; }

        [JsonProperty("siteBlockedTable")]
        public string SiteBlockedTable { get; set; }

        /// <summary>
        /// The key has a hyphen, so the attribute string is required. The value is text and is not
        /// checked against ChipAmounts.
        /// </summary>
        [JsonProperty("default-chip")]
        public string DefaultChip { get; set; }

        [JsonProperty("portraitVideoScale", NullValueHandling = NullValueHandling.Ignore)]
        public string PortraitVideoScale { get; set; }

        /// <summary>
        /// Converter-backed flag. A missing key gives null rather than false.
        /// </summary>
        [JsonProperty("baccarat_pro", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? BaccaratPro { get; set; }

        [JsonProperty("card_delay")]
        public string CardDelay { get; set; }

        [JsonProperty("video.CN.stream.host")]
        public string VideoCnStreamHost { get; set; }

        [JsonProperty("betting_time")]
        public string BettingTime { get; set; }

        /// <summary>
        /// Kept apart from TableName and TableNameId, with no fallback between them when a
        /// localised name is missing.
        /// </summary>
        [JsonProperty("table_name_ko")]
        public string TableNameKo { get; set; }

        [JsonProperty("table_name_ja")]
        public string TableNameJa { get; set; }

        [JsonProperty("bets_closing_time")]
        public string BetsClosingTime { get; set; }

        [JsonProperty("table_name_ms")]
        public string TableNameMs { get; set; }

        [JsonProperty("banker_min_bet")]
        public string BankerMinBet { get; set; }

        [JsonProperty("flipbook_stream_host_CN")]
        public string FlipbookStreamHostCn { get; set; }

        [JsonProperty("view2-mobile", NullValueHandling = NullValueHandling.Ignore)]
        public string View2Mobile { get; set; }

        [JsonProperty("player_bonus_min_bet", NullValueHandling = NullValueHandling.Ignore)]
        public string PlayerBonusMinBet { get; set; }

        [JsonProperty("enable_cdn_skip_CN", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? EnableCdnSkipCn { get; set; }

        /// <summary>
        /// Keys starting with "UNHIDE." are flat dotted names. Some of them are strings and some
        /// are converter-backed flags, so check each property's type before adding a sibling key.
        /// </summary>
        [JsonProperty("UNHIDE.FOR", NullValueHandling = NullValueHandling.Ignore)]
        public string UnhideFor { get; set; }

        /// <summary>
        /// Stored as text. Any count inside must be parsed by the caller.
        /// </summary>
        [JsonProperty("cards_out_to_trigger_main_only", NullValueHandling = NullValueHandling.Ignore)]
        public string CardsOutToTriggerMainOnly { get; set; }

        [JsonProperty("siteAssignedTable")]
        public string SiteAssignedTable { get; set; }

        [JsonProperty("bet_acceptance_time")]
        public string BetAcceptanceTime { get; set; }

        [JsonProperty("lobby_stream")]
        public string LobbyStream { get; set; }

        [JsonProperty("player_bonus_max_bet", NullValueHandling = NullValueHandling.Ignore)]
        public string PlayerBonusMaxBet { get; set; }

        [JsonProperty("bets_closing_delay")]
        public string BetsClosingDelay { get; set; }

        /// <summary>
        /// Flag read through BooleanParseStringConverter and skipped on an explicit null.
        /// </summary>
        [JsonProperty("winners_list_all", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? WinnersListAll { get; set; }

        [JsonProperty("view4-desktop", NullValueHandling = NullValueHandling.Ignore)]
        public string View4Desktop { get; set; }

        [JsonProperty("either_pair_max_bet", NullValueHandling = NullValueHandling.Ignore)]
        public string EitherPairMaxBet { get; set; }

        [JsonProperty("player_min_bet")]
        public string PlayerMinBet { get; set; }

        [JsonProperty("banker_pair_min_bet")]
        public string BankerPairMinBet { get; set; }

        [JsonProperty("graphical_desktopLoadingScreen")]
        public string GraphicalDesktopLoadingScreen { get; set; }

        [JsonProperty("audio_flv_stream")]
        public string AudioFlvStream { get; set; }

        [JsonProperty("table_name_cn")]
        public string TableNameCn { get; set; }

        [JsonProperty("super_six_max_bet", NullValueHandling = NullValueHandling.Ignore)]
        public string SuperSixMaxBet { get; set; }

        [JsonProperty("aams_game_name")]
        public string AamsGameName { get; set; }

        [JsonProperty("player_max_bet")]
        public string PlayerMaxBet { get; set; }

        [JsonProperty("table_name_b5")]
        public string TableNameB5 { get; set; }

        [JsonProperty("mob-video-playlist")]
        public string MobVideoPlaylist { get; set; }

        [JsonProperty("frontend_app")]
        public string FrontendApp { get; set; }

        [JsonProperty("manual_game_start", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? ManualGameStart { get; set; }

        /// <summary>
        /// The key starts with a letter but contains digits, so the property name TiePays9_To1
        /// keeps an underscore. Its value is a converter-backed flag like the others.
        /// </summary>
        [JsonProperty("tie_pays_9_to_1", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? TiePays9_To1 { get; set; }

        /// <summary>
        /// A string, so any count in it stays unparsed. An absent key leaves null, not zero.
        /// </summary>
        [JsonProperty("idle_limit_games")]
        public string IdleLimitGames { get; set; }

        [JsonProperty("lobby-video-master-host_MY")]
        public string LobbyVideoMasterHostMy { get; set; }

        [JsonProperty("audio_hls_stream")]
        public string AudioHlsStream { get; set; }

        [JsonProperty("banker_bonus_min_bet", NullValueHandling = NullValueHandling.Ignore)]
        public string BankerBonusMinBet { get; set; }

        [JsonProperty("branded_menu_gradient_light")]
        public string BrandedMenuGradientLight { get; set; }

        [JsonProperty("table_name_vi")]
        public string TableNameVi { get; set; }

        [JsonProperty("lobby-video-master-host_CN")]
        public string LobbyVideoMasterHostCn { get; set; }

        [JsonProperty("video.MY.stream.host")]
        public string VideoMyStreamHost { get; set; }

        [JsonProperty("flipbook_stream_host")]
        public string FlipbookStreamHost { get; set; }

        [JsonProperty("low_risk", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? LowRisk { get; set; }

        [JsonProperty("sideBetsEnabled", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? SideBetsEnabled { get; set; }

        [JsonProperty("smallVideoViewBG")]
        public string SmallVideoViewBg { get; set; }

        [JsonProperty("flipbook_stream_url")]
        public string FlipbookStreamUrl { get; set; }

        /// <summary>
        /// HideHieroglyphsLangs and HideHieroglyphsIsoLangs below come from two different keys.
        /// Both are single strings, and the class neither splits nor merges them.
        /// </summary>
        [JsonProperty("hide_hieroglyphs_langs")]
        public string HideHieroglyphsLangs { get; set; }

        [JsonProperty("table_details_key", NullValueHandling = NullValueHandling.Ignore)]
        public string TableDetailsKey { get; set; }

        [JsonProperty("super_six_min_bet", NullValueHandling = NullValueHandling.Ignore)]
        public string SuperSixMinBet { get; set; }

        [JsonProperty("player_pair_max_bet")]
        public string PlayerPairMaxBet { get; set; }

        /// <summary>
        /// Display is a lowercase key, while Desktop and Mobile further down are capitalised; each
        /// maps to its own property.
        /// </summary>
        [JsonProperty("display")]
        public string Display { get; set; }

        [JsonProperty("hide_hieroglyphs_iso_langs")]
        public string HideHieroglyphsIsoLangs { get; set; }

        [JsonProperty("game")]
        public string Game { get; set; }

        [JsonProperty("UNHIDE.dm.cursorStyle", NullValueHandling = NullValueHandling.Ignore)]
        public string UnhideDmCursorStyle { get; set; }

        [JsonProperty("table_type", NullValueHandling = NullValueHandling.Ignore)]
        public string TableType { get; set; }

        /// <summary>
        /// Converter-backed flag under a dotted UNHIDE key. Its string neighbours, cursorStyle and
        /// notification_show_before, are not converted.
        /// </summary>
        [JsonProperty("UNHIDE.dm.nextDealer_enabled", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? UnhideDmNextDealerEnabled { get; set; }

        /// <summary>
        /// Stored as raw text. Any timing or count in it is parsed by the caller.
        /// </summary>
        [JsonProperty("UNHIDE.dm.notification_show_before", NullValueHandling = NullValueHandling.Ignore)]
        public string UnhideDmNotificationShowBefore { get; set; }

        [JsonProperty("branding", NullValueHandling = NullValueHandling.Ignore)]
        public string Branding { get; set; }

        [JsonProperty("revealing_pc_ip_address", NullValueHandling = NullValueHandling.Ignore)]
        public string RevealingPcIpAddress { get; set; }

        [JsonProperty("graphical_tinge", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalTinge { get; set; }

        /// <summary>
        /// CardReveal is text with no converter, so any value is kept as sent.
        /// </summary>
        [JsonProperty("card_reveal", NullValueHandling = NullValueHandling.Ignore)]
        public string CardReveal { get; set; }

        [JsonProperty("immersive_logo_vi", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoVi { get; set; }

        [JsonProperty("immersive_logo_b5", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoB5 { get; set; }

        [JsonProperty("graphical_desktopLoadingScreen_ja", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalDesktopLoadingScreenJa { get; set; }

        /// <summary>
        /// The hyphen in zh-Hant is part of the key. It is a separate property from the zh, zh-Hans
        /// and b5 logo keys, and nothing chooses among them.
        /// </summary>
        [JsonProperty("immersive_logo_zh-Hant", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoZhHant { get; set; }

        [JsonProperty("graphical_desktopLoadingScreen_vi", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalDesktopLoadingScreenVi { get; set; }

        [JsonProperty("immersive_logo", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogo { get; set; }

        [JsonProperty("graphical_mobileLoadingScreen_ja", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalMobileLoadingScreenJa { get; set; }

        [JsonProperty("graphical_mobileLoadingScreen_vi", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalMobileLoadingScreenVi { get; set; }

        /// <summary>
        /// Position settings for pot and cards (mid, wide, close) are separate strings. Their
        /// format is not checked here.
        /// </summary>
        [JsonProperty("pot_position", NullValueHandling = NullValueHandling.Ignore)]
        public string PotPosition { get; set; }

        [JsonProperty("cards_mid_position", NullValueHandling = NullValueHandling.Ignore)]
        public string CardsMidPosition { get; set; }

        [JsonProperty("goldenWealth", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? GoldenWealth { get; set; }

        [JsonProperty("game_logo", NullValueHandling = NullValueHandling.Ignore)]
        public string GameLogo { get; set; }

        [JsonProperty("pot_wide_position", NullValueHandling = NullValueHandling.Ignore)]
        public string PotWidePosition { get; set; }

        [JsonProperty("graphical_mobileLoadingScreen_hi", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalMobileLoadingScreenHi { get; set; }

        [JsonProperty("pot_mid_position", NullValueHandling = NullValueHandling.Ignore)]
        public string PotMidPosition { get; set; }

        [JsonProperty("graphical_desktopLoadingScreen_ko", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalDesktopLoadingScreenKo { get; set; }

        /// <summary>
        /// Stored as sent. The class does not compute or refresh it.
        /// </summary>
        [JsonProperty("day_part_now", NullValueHandling = NullValueHandling.Ignore)]
        public string DayPartNow { get; set; }

        [JsonProperty("immersive_logo_zh", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoZh { get; set; }

        /// <summary>
        /// Appearance and disappearance delays are separate string keys. Each one is null on its
        /// own when absent.
        /// </summary>
        [JsonProperty("multipliers_disappearance_delay", NullValueHandling = NullValueHandling.Ignore)]
        public string MultipliersDisappearanceDelay { get; set; }

        [JsonProperty("lobby_immersive", NullValueHandling = NullValueHandling.Ignore)]
        public string LobbyImmersive { get; set; }

        [JsonProperty("gameSubType", NullValueHandling = NullValueHandling.Ignore)]
        public string GameSubType { get; set; }

        [JsonProperty("cards_wide_position", NullValueHandling = NullValueHandling.Ignore)]
        public string CardsWidePosition { get; set; }

        [JsonProperty("graphical_mobileLoadingScreen_th", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalMobileLoadingScreenTh { get; set; }

        [JsonProperty("graphical_mobileLoadingScreen_ko", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalMobileLoadingScreenKo { get; set; }

        /// <summary>
        /// LightningBaseTime and LightningCardTime below are independent text values. Neither one
        /// defaults to the other.
        /// </summary>
        [JsonProperty("lightning_base_time", NullValueHandling = NullValueHandling.Ignore)]
        public string LightningBaseTime { get; set; }

        [JsonProperty("graphical_mobileLoadingScreen_zh", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalMobileLoadingScreenZh { get; set; }

        [JsonProperty("immersive_logo_ja", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoJa { get; set; }

        [JsonProperty("multipliers_appearance_delay", NullValueHandling = NullValueHandling.Ignore)]
        public string MultipliersAppearanceDelay { get; set; }

        [JsonProperty("immersive_logo_hi", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoHi { get; set; }

        [JsonProperty("graphical_desktopLoadingScreen_zh", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalDesktopLoadingScreenZh { get; set; }

        [JsonProperty("graphical_mobileLoadingScreen_b5", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalMobileLoadingScreenB5 { get; set; }

        /// <summary>
        /// Kept as text like the bet limits. Compare it only after parsing.
        /// </summary>
        [JsonProperty("payout_limit", NullValueHandling = NullValueHandling.Ignore)]
        public string PayoutLimit { get; set; }

        /// <summary>
        /// The key has dots and a hyphen and maps literally. The flag is read through the converter
        /// and skipped on null.
        /// </summary>
        [JsonProperty("chat.problem-gambling.enabled", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? ChatProblemGamblingEnabled { get; set; }

        [JsonProperty("lightning_card_time", NullValueHandling = NullValueHandling.Ignore)]
        public string LightningCardTime { get; set; }

        [JsonProperty("immersive_logo_zh-Hans", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoZhHans { get; set; }

        [JsonProperty("immersive_logo_th", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoTh { get; set; }

        [JsonProperty("graphical_desktopLoadingScreen_id", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalDesktopLoadingScreenId { get; set; }

        [JsonProperty("graphical_desktopLoadingScreen_hi", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalDesktopLoadingScreenHi { get; set; }

        [JsonProperty("cards_close_position", NullValueHandling = NullValueHandling.Ignore)]
        public string CardsClosePosition { get; set; }

        [JsonProperty("immersive_logo_ko", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoKo { get; set; }

        [JsonProperty("onboarding_url", NullValueHandling = NullValueHandling.Ignore)]
        public string OnboardingUrl { get; set; }

        [JsonProperty("graphical_mobileLoadingScreen_id", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalMobileLoadingScreenId { get; set; }

        [JsonProperty("graphical_desktopLoadingScreen_th", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalDesktopLoadingScreenTh { get; set; }

        [JsonProperty("pot_close_position", NullValueHandling = NullValueHandling.Ignore)]
        public string PotClosePosition { get; set; }

        [JsonProperty("graphical_desktopLoadingScreen_b5", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalDesktopLoadingScreenB5 { get; set; }

        [JsonProperty("immersive_logo_id", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoId { get; set; }

        [JsonProperty("view1-static-desktop", NullValueHandling = NullValueHandling.Ignore)]
        public string View1StaticDesktop { get; set; }

        [JsonProperty("view2-static-desktop", NullValueHandling = NullValueHandling.Ignore)]
        public string View2StaticDesktop { get; set; }

        [JsonProperty("UNHIDE.dm.notification_is_shown", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? UnhideDmNotificationIsShown { get; set; }

        [JsonProperty("decorations_ribbon", NullValueHandling = NullValueHandling.Ignore)]
        public string DecorationsRibbon { get; set; }

        [JsonProperty("commonGameColor", NullValueHandling = NullValueHandling.Ignore)]
        public string CommonGameColor { get; set; }

        /// <summary>
        /// Converter-backed flag. Absence means null, so callers decide the default.
        /// </summary>
        [JsonProperty("allow_spending_lower_than_smallest_chip", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? AllowSpendingLowerThanSmallestChip { get; set; }

        [JsonProperty("showPlayerVipStatus", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? ShowPlayerVipStatus { get; set; }

        [JsonProperty("bet_tags_dedicated", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? BetTagsDedicated { get; set; }

        /// <summary>
        /// A string despite the count-like key. "6" and 6 in the reply both become "6".
        /// </summary>
        [JsonProperty("deal_now_max_players", NullValueHandling = NullValueHandling.Ignore)]
        public string DealNowMaxPlayers { get; set; }

        [JsonProperty("bet_tags_vip", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? BetTagsVip { get; set; }

        /// <summary>
        /// Unlike its neighbours BetTagsDedicated and BetTagsVip, this bet-tag setting is plain
        /// text.
        /// </summary>
        [JsonProperty("bet_tags_game_subtype", NullValueHandling = NullValueHandling.Ignore)]
        public string BetTagsGameSubtype { get; set; }

        [JsonProperty("allow_safe_shoe", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? AllowSafeShoe { get; set; }

        /// <summary>
        /// Desktop and Mobile have capitalised keys. When deserializing, Newtonsoft tries an exact
        /// key match and then falls back to a case-insensitive one, so a reply key "desktop" would
        /// also fill this property.
        /// </summary>
        [JsonProperty("Desktop", NullValueHandling = NullValueHandling.Ignore)]
        public string Desktop { get; set; }

        [JsonProperty("Mobile", NullValueHandling = NullValueHandling.Ignore)]
        public string Mobile { get; set; }

        [JsonProperty("isMobileLayoutCircleTimerEnabled", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? IsMobileLayoutCircleTimerEnabled { get; set; }

        /// <summary>
        /// The key mixes a capital letter with an underscore. The attribute keeps the exact
        /// spelling for writing back.
        /// </summary>
        [JsonProperty("Roads_background", NullValueHandling = NullValueHandling.Ignore)]
        public string RoadsBackground { get; set; }

        [JsonProperty("graphical_desktopLoadingScreen_en", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalDesktopLoadingScreenEn { get; set; }

        [JsonProperty("immersive_logo_en", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoEn { get; set; }

        [JsonProperty("graphical_mobileLoadingScreen_en", NullValueHandling = NullValueHandling.Ignore)]
        public string GraphicalMobileLoadingScreenEn { get; set; }

        /// <summary>
        /// The hyphenated en-GB key is separate from the plain en logo key above. The class does
        /// not fall back from one to the other.
        /// </summary>
        [JsonProperty("immersive_logo_en-GB", NullValueHandling = NullValueHandling.Ignore)]
        public string ImmersiveLogoEnGb { get; set; }

        /// <summary>
        /// Converter-backed flag. Null when the reply omits it.
        /// </summary>
        [JsonProperty("flexPilot", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? FlexPilot { get; set; }

        [JsonProperty("newMobileHistoryView", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? NewMobileHistoryView { get; set; }

        /// <summary>
        /// The two buffer settings come from different dotted keys, the second with an abtest
        /// segment. Both are plain strings, and nothing here chooses between them or parses their
        /// values.
        /// </summary>
        [JsonProperty("video.KR.fmp4.buffer.init", NullValueHandling = NullValueHandling.Ignore)]
        public string VideoKrFmp4BufferInit { get; set; }

        [JsonProperty("video.abtest.KR.fmp4.buffer.init", NullValueHandling = NullValueHandling.Ignore)]
        public string VideoAbtestKrFmp4BufferInit { get; set; }
    }
}
