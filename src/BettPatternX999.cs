/*
 * Fallback pattern that never produces a bet: NextAmount is always zero, CanBetting returns a null
 * BetsState with an empty status, and VerifyBett accepts every outcome as valid without asking for
 * monitoring.
 */
using Evolution.EvoTypes.Common;
using System.Collections.Generic;

namespace Evolution
{
    public class BettPatternX999 : BettPatternBase, IBettPattern
    {
        /// <summary>
        /// Label that PatternType returns for this pattern.
        /// </summary>
        public const string PT = "알수 없는 패턴";

        public BettPatternX999(string patternName) : base(patternName)
        {
        }

        public override string PatternType => PT;

        public override double NextAmount => 0;

        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            return (null, "");
        } // Do nothing

        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            return (true, false);
        }
    }
}
