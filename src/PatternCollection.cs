/*
 * Groups the betting patterns active on one table and merges their per-round answers. CanBetting
 * asks every pattern for its player, banker and tie stakes and nets them into one BetsState.
 * VerifyBett passes the round outcome to each pattern and folds the answers together, and Burned
 * forwards a burned-round notice to each. Profit is recomputed from all patterns on every read.
 */
using Evolution.EvoTypes.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Evolution
{
    public class PatternCollection
    {
        public List<IBettPattern> BettPatterns { get; set; } = new List<IBettPattern>();
        public string TableId { get; set; }
        public string TableName { get; set; }

        public double Profit => BettPatterns.Sum(x => x.Profit);

        /// <summary>
        /// Duplicates are judged by the PatternType and PatternName pair, and a repeat is silently
        /// ignored.
        /// </summary>
        public void AddPattern(IBettPattern pattern)
        {
            if (!BettPatterns.Exists(x => x.PatternType == pattern.PatternType &&
                                  x.PatternName == pattern.PatternName))
            {
                BettPatterns.Add(pattern);
            }
        }

        public void RemPattern(IBettPattern pattern)
        {
            if (BettPatterns.Exists(x => x.PatternType == pattern.PatternType &&
                                  x.PatternName == pattern.PatternName))
            {
                BettPatterns.Remove(pattern);
            }
        }

        public (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            double pVal = 0;
            double bVal = 0;
            double tVal = 0;
            int    betcnt = 0;
            string betting = "";
            string bettingPtnName = null;
            // Every pattern is asked, even after one has already bet. betting and bettingPtnName
            // end up holding the last betting pattern's values, or the last pattern's when none
            // bet.
            foreach (var ptn in BettPatterns)
            {
                var (sts, ptnName) = ptn.CanBetting(tid, gid, opt);
                pVal += sts?.PVal ?? 0;
                bVal += sts?.BVal ?? 0;
                tVal += sts?.TVal ?? 0;
                // betcnt counts patterns that returned a non-blank Betting label, whatever their
                // stakes were.
                betcnt += string.IsNullOrWhiteSpace(sts?.Betting) ? 0 : 1;
                if (betcnt == 0 || !string.IsNullOrWhiteSpace(sts?.Betting))
                {
                    betting = sts?.Betting;
                    bettingPtnName = ptnName;
                }
            }


            // When no pattern suggested anything, there is no BetsState and only the last
            // pattern's name is returned.
            if (pVal == 0 && bVal == 0 && tVal == 0 && betcnt == 0)
            {
                return (null, bettingPtnName);
            }

            var ret = new BetsState
            {
                IsReal = opt.ValueAs("IsReal", false)
            };
            // Player and banker stakes cancel each other out. For example, P 3000 and B 1000
            // become a single player bet of 2000. Equal values leave both sides unset.
            if (pVal > bVal)
            {
                ret.Player = new BettData
                {
                    Amount = pVal - bVal,
                    Payoff = 0,
                };
                ret.Betting = "P";
            }
            else if (pVal < bVal)
            {
                ret.Banker = new BettData
                {
                    Amount = bVal - pVal,
                    Payoff = 0,
                };
                ret.Betting = "B";
            }

            // A tie stake is kept in full next to any player or banker bet, and it overrides
            // Betting to "T".
            if (tVal > 0)
            {
                ret.Tie = new BettData
                {
                    Amount = tVal,
                    Payoff = 0,
                };
                ret.Betting = "T";
            }

            // Applies only when stakes netted to zero and no tie was set. In that case the betting
            // pattern's Betting value is used; with two or more betting patterns, Betting stays
            // null.
            if (betcnt == 1 && ret.Betting == null)
            {
                ret.Betting = betting;
            }

            return (ret, bettingPtnName);
        }

        public (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            try
            {
                var ret = true;
                var failed = false;
                foreach (var ptn in BettPatterns)
                {
                    var (res, reset) = ptn.VerifyBett(tid, gid, sts, dealt, opt);
                    // ret stays true only if every pattern verifies. failed turns true if any
                    // pattern reports a reset.
                    ret &= res;
                    failed |= reset;
                }

                return (ret, failed);
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("[ VERIFY-ERROR ] {0}", ex));
                // An exception from any pattern reports (false, false) for the whole collection.
                return (false, false);
            }
        }

        public void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            try
            {
                // An exception ends the loop and is only logged.
                foreach (var ptn in BettPatterns)
                {
                    ptn.Burned(tid, gid, opt);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("[ BURNED-ERROR ] {0}", ex));
            }
        }

    }
}
