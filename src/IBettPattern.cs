/*
 * Contract for a staking strategy with layer, step and round counters, per-round amounts and bet
 * history queues. CanBetting proposes a bet, VerifyBett checks it against the dealt result, and
 * Burned is also called per table and game.
 */
using System;
using System.Collections.Generic;
using Evolution.EvoTypes.Betting;
using Evolution.EvoTypes.Common;

namespace Evolution
{
    public interface IBettPattern
    {
        string PatternType { get; }

        string PatternName { get; set; }
        double Profit { get; set; }
        double NextAmount { get; }
        bool Reverse { get; set; }

        int LevLayer { get; }
        int LevStep { get; set; }
        int HighStep { get; set; }
        int Round { get; set; }
        int MaxRound { get; set; }
        int MaxLayer { get; }

        Stack<bool> WinLayer { get; set; }
        Double[] RoundAmt { get; set; }
        Queue<BetsState> BetsHist { get; }
        Queue<GameBett> Observer { get; }

        void ClearRoundAmt(double first);

        (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt);
        bool? ShowOptionDialog();

        void ShowDetails(string title);

        (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt);
        void Burned(string tid, string gid, Dictionary<string, object> opt = null);

        /// <summary>
        /// Returns a separate IBettPattern instance.
        /// </summary>
        IBettPattern Clone();
    }
}
