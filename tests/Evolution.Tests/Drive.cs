using System.Collections.Generic;
using Evolution;
using Evolution.EvoTypes.Common;

namespace Evolution.Tests
{
    /// <summary>
    /// Drives a pattern the way the game loop does: CanBetting with the shoe so far, then
    /// VerifyBett with the shoe including the hand. Returns each bet as side and stake, e.g. "B2000".
    /// </summary>
    public static class Drive
    {
        public static List<string> Run(IBettPattern pattern, string results, string shoeKey = "Shoe2", string tid = "t1")
        {
            var bets = new List<string>();
            for (int i = 0; i < results.Length; i++)
            {
                var gid = "g" + i;
                var (bet, _) = pattern.CanBetting(tid, gid, new Dictionary<string, object> { [shoeKey] = results.Substring(0, i), ["IsReal"] = false });
                if (bet != null)
                    bets.Add(Side(bet) + bet.Amount);
                pattern.VerifyBett(tid, gid, bet, results[i].ToString(), new Dictionary<string, object> { [shoeKey] = results.Substring(0, i + 1) });
            }
            return bets;
        }

        public static string Side(BetsState bet) => bet.Player != null ? "P" : bet.Banker != null ? "B" : "T";
    }
}
