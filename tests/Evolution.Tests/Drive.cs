using System;
using System.Collections.Generic;
using Evolution;
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;

namespace Evolution.Tests
{
    /// <summary>
    /// Builds patterns as data/patterns.json does and drives them the way the game loop does:
    /// CanBetting with the shoe so far, then VerifyBett with the shoe including the hand.
    /// </summary>
    public static class Drive
    {
        public static IBettPattern Load(string json)
        {
            return JsonConvert.DeserializeObject<IBettPattern>(json, new BettPatternConverter());
        }

        /// <summary>
        /// Returns each bet as hand index, side and stake, e.g. "3:B2000"; onBet sees each bet
        /// right after CanBetting placed it.
        /// </summary>
        public static List<string> Run(IBettPattern pattern, string results, Action<BetsState> onBet = null)
        {
            var bets = new List<string>();
            for (int i = 0; i < results.Length; i++)
            {
                var gid = "g" + i;
                var (bet, _) = pattern.CanBetting("t1", gid, Options(results.Substring(0, i)));
                if (bet != null)
                {
                    onBet?.Invoke(bet);
                    bets.Add($"{i}:{Side(bet)}{bet.Amount}");
                }
                pattern.VerifyBett("t1", gid, bet, results[i].ToString(), Options(results.Substring(0, i + 1)));
            }
            return bets;
        }

        public static Dictionary<string, object> Options(string shoe)
        {
            return new Dictionary<string, object> { ["Shoe"] = shoe, ["Shoe2"] = shoe, ["IsReal"] = false };
        }

        public static string Side(BetsState bet) => bet.Player != null ? "P" : bet.Banker != null ? "B" : "T";
    }
}
