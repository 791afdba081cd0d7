/*
 * Maps the streaming service's JSON messages onto types that Newtonsoft.Json fills by property
 * name. EvoBase is the envelope of id, type, time and one Args. Args is a single flat class
 * holding the fields of every kind of message, so each message fills a few and leaves the rest
 * null. EvoDummy reads only the type, since Newtonsoft skips keys it has no property for.
 * HistoryV2 and AvailableTable are element types for lists inside Args, and HistoryV2 also derives
 * a one-letter winner.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution.BelroVik.Common;

namespace Evolution.EvoTypes.Common
{
    public class EvoDummy
    {
        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }
    }

    public class EvoBase
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }

        [Newtonsoft.Json.JsonProperty("args")]
        public Args Args { get; set; }

        [Newtonsoft.Json.JsonProperty("time")]
        public long Time { get; set; }
    }

    /// <summary>
    /// Nearly every member is optional, and which ones are set depends on the envelope's message
    /// type, so code reading one must check for null rather than assume the field is present.
    /// </summary>
    public class Args
    {
        /// <summary>
        /// Value fields here are nullable with NullValueHandling.Ignore, so a key the message
        /// leaves out stays null instead of becoming 0, and writing the object back omits it rather
        /// than emitting null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("t", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? Tick { get; set; }

        [Newtonsoft.Json.JsonProperty("availableTables")]
        public AvailableTable[] AvailableTables { get; set; }

        [Newtonsoft.Json.JsonProperty("playerConfig")]
        public PlayerConfig PlayerConfig { get; set; }

        [Newtonsoft.Json.JsonProperty("replyToId")]
        public string ReplyToId { get; set; }

        [Newtonsoft.Json.JsonProperty("key")]
        public string Key { get; set; }

        [Newtonsoft.Json.JsonProperty("data")]
        public Data Data { get; set; }

        [Newtonsoft.Json.JsonProperty("balance", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? Balance { get; set; }

        [Newtonsoft.Json.JsonProperty("balances")]
        public Balance[] Balances { get; set; }

        [Newtonsoft.Json.JsonProperty("currencySymbol")]
        public string CurrencySymbol { get; set; }

        [Newtonsoft.Json.JsonProperty("currencyCode")]
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Typed as object so any JSON value, whether number, string or nested object, is accepted
        /// without a conversion error.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("version")]
        public object Version { get; set; }

        //shared dealt by all
        [Newtonsoft.Json.JsonProperty("tableId")]
        public string TableId { get; set; }

        //shared dealt by all - veritable table id
        [Newtonsoft.Json.JsonProperty("vt_id")]
        public string VtId { get; set; }

        [Newtonsoft.Json.JsonProperty("balanceId")]
        public string BalanceId { get; set; }

        ///StatsArgs
        [Newtonsoft.Json.JsonProperty("stats")]
        public Stats Stats { get; set; }

        //HistoryArgs
        [Newtonsoft.Json.JsonProperty("history")]
        public string History { get; set; }

        /// <summary>
        /// Maps a separate key from the plain history string, so filling one says nothing about the
        /// other.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("history_v2")]
        public List<HistoryV2> History_v2 { get; set; }

        //RoadsArgs
        [Newtonsoft.Json.JsonProperty("roads")]
        public Roads Roads { get; set; }

        //HistoryArgs - for perfect baccarat
        [Newtonsoft.Json.JsonProperty("tableName")]
        public string TableName { get; set; }

        //HistoryArgs - for baccarat
        [Newtonsoft.Json.JsonProperty("currentGame")]
        public CurrentGame CurrentGame { get; set; }

        //HistoryArgs - for baccarat
        [Newtonsoft.Json.JsonProperty("previousGameNumber")]
        public string PreviousGameNumber { get; set; }

        //HistoryArgs - for baccarat
        [Newtonsoft.Json.JsonProperty("dealer")]
        public Dealer Dealer { get; set; }


        ///NewGameInfoArgs
        [Newtonsoft.Json.JsonProperty("active", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? Active { get; set; }

        /// <summary>
        /// Stays null when absent, unlike CardsOut on BetsHist, which is a plain long.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("shoeCardsOut", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? ShoeCardsOut { get; set; }

        [Newtonsoft.Json.JsonProperty("gameId")]
        public string GameId { get; set; }

        [Newtonsoft.Json.JsonProperty("gameNumber")]
        public string GameNumber { get; set; }

        /// <summary>
        /// Betting and Dealing stay raw strings, and their values are passed on without being
        /// checked here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("betting")]
        public string Betting { get; set; }

        [Newtonsoft.Json.JsonProperty("dealing")]
        public string Dealing { get; set; }

        /// <summary>
        /// Like the other bool? fields, this is read through BooleanParseStringConverter instead of
        /// the default boolean handling, and stays null when the key is missing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("isBurning", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? IsBurning { get; set; }

        [Newtonsoft.Json.JsonProperty("gameData")]
        public GameData GameData { get; set; }

        [Newtonsoft.Json.JsonProperty("cuttingCard", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? CuttingCard { get; set; }

        [Newtonsoft.Json.JsonProperty("spot")]
        public string Spot { get; set; }

        [Newtonsoft.Json.JsonProperty("faceUp", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? FaceUp { get; set; }

        [Newtonsoft.Json.JsonProperty("result")]
        public Result Result { get; set; }

        [Newtonsoft.Json.JsonProperty("reason")]
        public string Reason { get; set; }

        /// <summary>
        /// Null when the key is absent, not an empty array.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("winningSpots")]
        public string[] WinningSpots { get; set; }
        ///NewGameInfoArgs

        ///BigRoadsArgs - for perfect baccarat, lightning dice and mega wheel
        [Newtonsoft.Json.JsonProperty("count", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Count { get; set; }
        ///BigRoadsArgs

        ///GameInfoDecks - for blackjack
        [Newtonsoft.Json.JsonProperty("idleRounds", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? IdleRounds { get; set; }
        ///GameInfoDecks

        ///ShoeGameInfoArgs - for roulette (speed?)
        [Newtonsoft.Json.JsonProperty("state")]
        public State State { get; set; }

        /// <summary>
        /// The bets key maps to the same State type as the state key, so both share one shape.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("bets")]
        public State Bets { get; set; }

        [Newtonsoft.Json.JsonProperty("restore", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? Restore { get; set; }

        /// <summary>
        /// Both timer fields keep the number exactly as sent, and nothing here converts units.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timeInitial", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? TimeInitial { get; set; }

        [Newtonsoft.Json.JsonProperty("timeRemaining", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? TimeRemaining { get; set; }

        ///ShoeGameInfoArgs
    }

    /// <summary>
    /// One past-round entry. Only the winner is read, and any other keys in the entry are dropped.
    /// </summary>
    public class HistoryV2
    {
        [Newtonsoft.Json.JsonProperty("winner", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Winner { get; set; }

        /// <summary>
        /// Takes the first character of Winner: "Banker" gives "B", while null or an empty string
        /// gives an empty string, so it never throws.
        /// </summary>
        public string WinChar => string.Join("", Winner?.Take(1) ?? "");
    }

    /// <summary>
    /// One entry of availableTables. The virtual table id is read from the key vtId here, while
    /// Args reads it from vt_id.
    /// </summary>
    public class AvailableTable
    {
        [Newtonsoft.Json.JsonProperty("tableId")]
        public string TableId { get; set; }

        [Newtonsoft.Json.JsonProperty("vtId")]
        public string VtId { get; set; }

        [Newtonsoft.Json.JsonProperty("tableName")]
        public string TableName { get; set; }

        [Newtonsoft.Json.JsonProperty("config")]
        public Config Config { get; set; }
    }
}
