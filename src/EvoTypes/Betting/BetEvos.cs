/*
 * Keeps one game's betting record. BetsHist gathers the game's ids, the service's betting, dealt
 * and stats objects, two progress strings, the shoe card count and the balances. GameBett keeps
 * only the game id, what was bet and the result, all as text. Neither type has logic, so keeping
 * the fields consistent is up to whoever fills them.
 */
using Evolution.EvoTypes.Common;

namespace Evolution.EvoTypes.Betting
{
    public class BetsHist
    {
        public string GameId { get; set; }
        public string GameNo { get; set; }
        public BetsState Betting { get; set; }
        public GameData Dealt { get; set; }
        public Stats Stats { get; set; }
        public string BettState { get; set; }
        public string BettStep { get; set; }
        /// <summary>
        /// Not nullable, so a count that was never set reads as 0.
        /// </summary>
        public long CardsOut { get; set; }

        /// <summary>
        /// The detected balance of the player BEFORE the game started in REAL TIME
        /// A real time value that changes through the game and DOESNT update the the db any further.
        /// </summary>
        public double Balance { get; set; }
        public double VtBal { get; set; }
        public bool IsReal { get; set; }

        /// <summary>
        /// True is betting started from a connected bot, false if started from plain website
        /// </summary>
        public bool IsConnBet { get; set; }
    }

    public class GameBett
    {
        public string GameId { get; set; }
        public string Betted { get; set; }
        public string Result { get; set; }
    }
}
