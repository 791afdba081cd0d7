/*
 * Maps the JSON messages of a live baccarat table onto plain classes that Newtonsoft.Json fills
 * and writes by property name. CurrentGame carries a round's state and its GameData with the two
 * hands and the Result. State carries the player's bets, chips and balances, while Roads, Probes
 * and Stats describe the scoreboard and table totals. BetsState is the one type with behaviour: it
 * sums stakes and payoffs over its Player, Banker and Tie BettData, derives profit, and offers
 * factories and a copy. Nullable properties marked NullValueHandling.Ignore are left out of
 * written JSON when null, so null here means the value was not sent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Windows;

namespace Evolution.EvoTypes.Common
{
    /// <summary>
    /// Both lists stay as plain string arrays of table identifiers; a key missing from the JSON
    /// leaves the array null, not empty.
    /// </summary>
    public class PlayerConfig
    {
        [JsonProperty("hiddenTables")]
        public string[] HiddenTables { get; set; }

        [JsonProperty("pinnedTables")]
        public string[] PinnedTables { get; set; }
    }

    /// <summary>
    /// Both members are skipped when writing if null, so only the fields that are set get sent.
    /// </summary>
    public class Data
    {
        [JsonProperty("volumeGame", NullValueHandling = NullValueHandling.Ignore)]
        public long? VolumeGame { get; set; }

        [JsonProperty("hiddenTables", NullValueHandling = NullValueHandling.Ignore)]
        public string[] HiddenTables { get; set; }
    }

    /// <summary>
    /// Version and Amount stay null when the JSON lacks them, unlike Balances.Amount, which reads
    /// as 0.
    /// </summary>
    public class Balance
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("version", NullValueHandling = NullValueHandling.Ignore)]
        public long? Version { get; set; }

        [JsonProperty("amount", NullValueHandling = NullValueHandling.Ignore)]
        public double? Amount { get; set; }
    }

    /// <summary>
    /// Each road is kept as the raw string array received, with Probes holding one Shoe position
    /// per road for the Player and Banker keys.
    /// </summary>
    public class Roads
    {
        [JsonProperty("big")]
        public string[] Big { get; set; }

        [JsonProperty("bigEye")]
        public string[] BigEye { get; set; }

        [JsonProperty("small")]
        public string[] Small { get; set; }

        [JsonProperty("cockroach")]
        public string[] Cockroach { get; set; }

        [JsonProperty("probes")]
        public Probes Probes { get; set; }
    }

    /// <summary>
    /// These JSON keys are capitalised ("Player", "Banker") unlike the camelCase road keys, so the
    /// attribute strings must stay exactly as written.
    /// </summary>
    public class Probes
    {
        [JsonProperty("Player")]
        public ShoeData Player { get; set; }

        [JsonProperty("Banker")]
        public ShoeData Banker { get; set; }
    }

    /// <summary>
    /// Same four road names as Roads, but one Shoe each instead of a string array.
    /// </summary>
    public class ShoeData
    {
        [JsonProperty("big")]
        public Shoe Big { get; set; }

        [JsonProperty("bigEye")]
        public Shoe BigEye { get; set; }

        [JsonProperty("small")]
        public Shoe Small { get; set; }

        [JsonProperty("cockroach")]
        public Shoe Cockroach { get; set; }
    }

    /// <summary>
    /// Row and Col are nullable and omitted when null, while Color is kept as the received string.
    /// </summary>
    public class Shoe
    {
        [JsonProperty("row", NullValueHandling = NullValueHandling.Ignore)]
        public long? Row { get; set; }

        [JsonProperty("col", NullValueHandling = NullValueHandling.Ignore)]
        public long? Col { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }
    }

    /// <summary>
    /// The counts are nullable totals, while Tie, Player and Banker hold BettStats whose fields are
    /// value types and so read as 0 when absent.
    /// </summary>
    public class Stats
    {
        [JsonProperty("gameCount", NullValueHandling = NullValueHandling.Ignore)]
        public long? GameCount { get; set; }

        [JsonProperty("playerWins", NullValueHandling = NullValueHandling.Ignore)]
        public long? PlayerWins { get; set; }

        [JsonProperty("bankerWins", NullValueHandling = NullValueHandling.Ignore)]
        public long? BankerWins { get; set; }

        [JsonProperty("ties", NullValueHandling = NullValueHandling.Ignore)]
        public long? Ties { get; set; }

        [JsonProperty("playerPairs", NullValueHandling = NullValueHandling.Ignore)]
        public long? PlayerPairs { get; set; }

        [JsonProperty("bankerPairs", NullValueHandling = NullValueHandling.Ignore)]
        public long? BankerPairs { get; set; }

        [JsonProperty("Tie")]
        public BettStats Tie { get; set; }

        [JsonProperty("Player")]
        public BettStats Player { get; set; }

        [JsonProperty("Banker")]
        public BettStats Banker { get; set; }
    }

    /// <summary>
    /// Betting and Dealing are kept as strings exactly as received, and the three flags are read
    /// through BooleanParseStringConverter rather than the default boolean handling.
    /// </summary>
    public class CurrentGame
    {
        [JsonProperty("gameId")]
        public string GameId { get; set; }

        [JsonProperty("gameNumber")]
        public string GameNumber { get; set; }

        [JsonProperty("betting")]
        public string Betting { get; set; }

        [JsonProperty("dealing")]
        public string Dealing { get; set; }

        [JsonProperty("isBurning", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? IsBurning { get; set; }

        /// <summary>
        /// Null until a payload includes gameData; the hands and the Result of the round are read
        /// from here.
        /// </summary>
        [JsonProperty("gameData")]
        public GameData GameData { get; set; }

        [JsonProperty("timeRemaining", NullValueHandling = NullValueHandling.Ignore)]
        public long? TimeRemaining { get; set; }

        [JsonProperty("cuttingCard", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? CuttingCard { get; set; }

        [JsonProperty("version", NullValueHandling = NullValueHandling.Ignore)]
        public long? Version { get; set; }
    }

    /// <summary>
    /// Two hands, the Result, the winning spot names and optional payout and probability blocks for
    /// one round, each null when its key is absent.
    /// </summary>
    public class GameData
    {
        [JsonProperty("playerHand")]
        public ErHand PlayerHand { get; set; }

        [JsonProperty("bankerHand")]
        public ErHand BankerHand { get; set; }

        [JsonProperty("result")]
        public Result Result { get; set; }

        [JsonProperty("winningSpots")]
        public string[] WinningSpots { get; set; }

        [JsonProperty("redEnvelopePayouts")]
        public RedEnvelopePayouts RedEnvelopePayouts { get; set; }

        [JsonProperty("winningProbabilities")]
        public WinningProbabilities WinningProbabilities { get; set; }
    }

    /// <summary>
    /// Card strings as received plus a nullable score, omitted from written JSON when null.
    /// </summary>
    public class ErHand
    {
        [JsonProperty("cards")]
        public string[] Cards { get; set; }

        [JsonProperty("score", NullValueHandling = NullValueHandling.Ignore)]
        public long? Score { get; set; }
    }

    public class RedEnvelopePayouts
    {
        [JsonProperty("Tie", NullValueHandling = NullValueHandling.Ignore)]
        public long? Tie { get; set; }
    }

    /// <summary>
    /// Per-side values are nullable doubles and omitted when null; nothing here checks their range.
    /// </summary>
    public class WinningProbabilities
    {
        [JsonProperty("Player", NullValueHandling = NullValueHandling.Ignore)]
        public double? Player { get; set; }

        [JsonProperty("Banker", NullValueHandling = NullValueHandling.Ignore)]
        public double? Banker { get; set; }
    }

    public class Dealer
    {
        [JsonProperty("screenName")]
        public string ScreenName { get; set; }
    }

    /// <summary>
    /// Winner is a plain string and the scores and flags are nullable, so a partly filled result
    /// leaves the missing parts null.
    /// </summary>
    public class Result
    {
        [JsonProperty("winner")]
        public string Winner { get; set; }

        [JsonProperty("playerScore", NullValueHandling = NullValueHandling.Ignore)]
        public long? PlayerScore { get; set; }

        [JsonProperty("bankerScore", NullValueHandling = NullValueHandling.Ignore)]
        public long? BankerScore { get; set; }

        [JsonProperty("playerPair", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? PlayerPair { get; set; }

        [JsonProperty("bankerPair", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? BankerPair { get; set; }

        [JsonProperty("natural", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? Natural { get; set; }
    }

    /// <summary>
    /// AcceptedBets, RejectedBets and CanRepeat are BetsState, so their totals and profit are
    /// available directly, while CurrentChips and LastGameChips are BetsAmount holding only plain
    /// per-side numbers with no totals.
    /// </summary>
    public class State
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("totalAmount", NullValueHandling = NullValueHandling.Ignore)]
        public double? TotalAmount { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("currentChips")]
        public BetsAmount CurrentChips { get; set; }

        [JsonProperty("acceptedBets")]
        public BetsState AcceptedBets { get; set; }

        [JsonProperty("rejectedBets")]
        public BetsState RejectedBets { get; set; }

        /// <summary>
        /// The element type is not fixed, so entries stay as whatever Newtonsoft.Json builds for
        /// untyped values.
        /// </summary>
        [JsonProperty("chipHistory")]
        public object[] ChipHistory { get; set; }

        [JsonProperty("timedChipHistory")]
        public object[] TimedChipHistory { get; set; }

        [JsonProperty("lastGameChips")]
        public BetsAmount LastGameChips { get; set; }

        [JsonProperty("canUndo", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? CanUndo { get; set; }

        [JsonProperty("canRepeat")]
        public BetsState CanRepeat { get; set; }

        [JsonProperty("canDouble", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(BooleanParseStringConverter))]
        public bool? CanDouble { get; set; }

        [JsonProperty("balances")]
        public Balances[] Balances { get; set; }
    }

    /// <summary>
    /// Amount is not nullable, so an entry without an amount reads as 0.
    /// </summary>
    public class Balances
    {
        [JsonProperty("amount")]
        public double Amount { get; set; }
    }

    /// <summary>
    /// The computed members are JsonIgnore, so only the three sides are read or written. Amount
    /// counts a missing side as 0 and Profit is Payoff minus Amount: with a Player stake of 10 and
    /// payoff of 20, Banker absent and a Tie stake of 2 with payoff 0, Amount is 12, Payoff 20 and
    /// Profit 8. CreatePlayer, CreateBanker and CreateTie set one side and leave the others null,
    /// while Create always builds all three, so Create(10, 0, 0) has Banker and Tie present with
    /// zero stakes.
    /// </summary>
    public class BetsState : ICloneable
    {
        [JsonProperty("Player")]
        public BettData Player { get; set; }

        [JsonProperty("Banker")]
        public BettData Banker { get; set; }

        [JsonProperty("Tie")]
        public BettData Tie { get; set; }

        /// <summary>
        /// Gets sum of PVal, TVal and BVal
        /// </summary>
        [JsonIgnore]
        public double Amount => (PVal ?? 0) + (BVal ?? 0) + (TVal ?? 0);

        /// <summary>
        /// Gets amount of current bet on Player
        /// </summary>
        [JsonIgnore]
        public double? PVal => Player?.Amount;

        /// <summary>
        /// Gets amount of current bet on Banker
        /// </summary>
        [JsonIgnore]
        public double? BVal => Banker?.Amount;

        /// <summary>
        /// Gets amount of current bet on Tie
        /// </summary>
        [JsonIgnore]
        public double? TVal => Tie?.Amount;

        /// <summary>
        /// Gets sum of all payoffs: POff, BOff and TOff
        /// </summary>
        [JsonIgnore]
        public double Payoff => (POff ?? 0) + (BOff ?? 0) + (TOff ?? 0);

        /// <summary>
        /// Gets payoff of current bet on Player
        /// </summary>
        [JsonIgnore]
        public double? POff => Player?.Payoff;

        /// <summary>
        /// Gets payoff of current bet on Banker
        /// </summary>
        [JsonIgnore]
        public double? BOff => Banker?.Payoff;

        /// <summary>
        /// Gets payoff of current bet on Tie
        /// </summary>
        [JsonIgnore]
        public double? TOff => Tie?.Payoff;

        /// <summary>
        /// Gets generated profit
        /// </summary>
        [JsonIgnore]
        public double Profit => Payoff - Amount;

        /// <summary>
        /// Not serialized and internal; Clone carries it over, while every factory method leaves it
        /// false.
        /// </summary>
        [JsonIgnore]
        internal bool IsReal { get; set; } = false;

        #region StrategyForExecution
        /// <summary>
        /// These three are not serialized and Clone does not copy them, so a copy starts with them
        /// null.
        /// </summary>
        [JsonIgnore]
        public string Betting { get; set; }

        [JsonIgnore]
        public int? Result { get; set; }

        [JsonIgnore]
        public double? WinRate { get; set; }
        #endregion

        /// <summary>
        /// Creates BetsState with betting on player
        /// </summary>
        public static BetsState CreatePlayer(double amount) => new BetsState() { Player = new BettData() { Amount = amount } };

        /// <summary>
        /// Creates BetsState with betting on banker
        /// </summary>
        public static BetsState CreateBanker(double amount) => new BetsState() { Banker = new BettData() { Amount = amount } };

        /// <summary>
        /// Creates BetsState with betting on tie
        /// </summary>
        public static BetsState CreateTie(double amount) => new BetsState() { Tie = new BettData() { Amount = amount } };

        /// <summary>
        /// Creates BetsState with betting on all
        /// </summary>
        public static BetsState Create(double player, double banker, double tie) =>
            new BetsState() {
                Player = new BettData() { Amount = player },
                Banker = new BettData() { Amount = banker },
                Tie = new BettData() { Amount = tie }
            };

        /// <summary>
        /// Creates a copy of this BetsState
        /// </summary>
        public object Clone() => new BetsState()
        {
            Player = Player?.Clone() as BettData,
            Banker = Banker?.Clone() as BettData,
            Tie = Tie?.Clone() as BettData,
            IsReal = IsReal
        };
    }

    /// <summary>
    /// All fields are value types, so any missing key reads as 0.
    /// </summary>
    public class BettStats
    {
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("players")]
        public long Players { get; set; }

        [JsonProperty("percentage")]
        public long Percentage { get; set; }
    }

    /// <summary>
    /// BetsState adds Amount and Payoff across the sides and subtracts one total from the other to
    /// get Profit.
    /// </summary>
    public class BettData : ICloneable
    {
        /// <summary>
        /// Not nullable, so a side present in the JSON without an amount counts as a 0 stake in
        /// BetsState totals.
        /// </summary>
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("payoff")]
        public double Payoff { get; set; }

        [JsonProperty("limited")]
        public bool Limited { get; set; }

        /// <summary>
        /// MemberwiseClone copies Amount, Payoff and Limited; all are value types, so the copy
        /// shares nothing with the original.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }

    /// <summary>
    /// Unlike BetsState there are no totals here; null sides are left out when written.
    /// </summary>
    public class BetsAmount
    {
        [JsonProperty("Player", NullValueHandling = NullValueHandling.Ignore)]
        public double? Player { get; set; }

        [JsonProperty("Banker", NullValueHandling = NullValueHandling.Ignore)]
        public double? Banker { get; set; }

        [JsonProperty("Tie", NullValueHandling = NullValueHandling.Ignore)]
        public double? Tie { get; set; }
    }
}
