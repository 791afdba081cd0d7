/*
 * Tests how PatternCollection merges the bets of several patterns on one table, and how
 * PatternMapper keeps one collection per table in step with the table list. FixedPattern is a stub
 * that always offers the same bet and the same VerifyBett answer, and counts burns. This isolates
 * the collection's merging from any real pattern rule.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.EvoTypes.Common;
using Xunit;

namespace Evolution.Tests
{
    public class TableTests
    {
        /// <summary>
        /// A pattern that offers a fixed bet and answers VerifyBett with a fixed pair.
        /// </summary>
        class FixedPattern : BettPatternBase
        {
            public BetsState Bet;
            /// <summary>
            /// Returned unchanged by every VerifyBett call.
            /// </summary>
            public (bool, bool) Answer = (true, false);
            public int BurnedCount;

            public FixedPattern(string name, BetsState bet) : base(name) { Bet = bet; }
            public override string PatternType => "fixed";
            public override double NextAmount => 0;
            public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt) => (Bet, PatternName);
            public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt) => Answer;
            public override void Burned(string tid, string gid, Dictionary<string, object> opt = null) => BurnedCount++;
        }

        /// <summary>
        /// Sets the side label on a bet built by BetsState's factories and returns the same object.
        /// </summary>
        static BetsState Bet(BetsState bet, string side)
        {
            bet.Betting = side;
            return bet;
        }

        [Fact]
        public void CollectionNetsStakesKeepsTieAndFoldsAnswers()
        {
            var player = new FixedPattern("p", Bet(BetsState.CreatePlayer(3000), "P"));
            var banker = new FixedPattern("b", Bet(BetsState.CreateBanker(1000), "B")) { Answer = (false, true) };
            // A player bet of 3000 and a banker bet of 1000 net to one player bet of 2000, with no
            // banker part.
            var table = new PatternCollection { BettPatterns = { player, banker } };

            var (net, _) = table.CanBetting("t1", "g1", Drive.Options("P"));
            Assert.Equal(2000, net.PVal);
            Assert.Null(net.Banker);
            Assert.Equal("P", net.Betting);

            var tie = new FixedPattern("t", Bet(BetsState.CreateTie(500), "T"));
            // A tie stake is kept beside the netted player stake, and the label becomes T.
            table.AddPattern(tie);
            (net, _) = table.CanBetting("t1", "g2", Drive.Options("P"));
            Assert.Equal(2000, net.PVal);
            Assert.Equal(500, net.TVal);
            Assert.Equal("T", net.Betting);

            // The answers (true, false), (false, true) and (true, false) fold to (false, true).
            Assert.Equal((false, true), table.VerifyBett("t1", "g2", net, "P", Drive.Options("PP")));
            table.Burned("t1", "g3");
            // Each pattern is burned exactly once.
            Assert.All(new[] { player, banker, tie }, p => Assert.Equal(1, p.BurnedCount));

            var idle = new PatternCollection { BettPatterns = { new FixedPattern("none", null) } };
            // With no bet at all, the result is null plus the name of the pattern.
            Assert.Equal((null, "none"), idle.CanBetting("t1", "g4", Drive.Options("")));

            // A later pattern without a bet keeps the label and name of the one that bet.
            var single = new PatternCollection { BettPatterns = { new FixedPattern("z", Bet(BetsState.CreatePlayer(0), "P")), new FixedPattern("none", null) } };
            // A zero-amount bet still counts as a bet.
            var (zero, name) = single.CanBetting("t1", "g5", Drive.Options(""));
            Assert.Equal(("P", "z"), (zero.Betting, name));
        }

        [Fact]
        public void MapperFollowsTheTableListAndKeepsPatternsOfTablesThatStay()
        {
            var mapper = new PatternMapper();
            // Starts with tables A and B, adds a pattern to B, then swaps the list for B and C.
            mapper.UpdateTable(new List<(string Id, string Name)> { ("A", "a"), ("B", "b") });
            var pattern = PatternManager.RegisteredPatterns["기본패턴"]("x");
            mapper.GetPattern("B").AddPattern(pattern);

            mapper.UpdateTable(new List<(string Id, string Name)> { ("B", "b2"), ("C", "c") });

            Assert.Equal(new[] { "B", "C" }, mapper.TablePatterns.Keys.OrderBy(k => k));
            // A is dropped and C gets a fresh, empty collection.
            Assert.Null(mapper.GetPattern("A"));
            Assert.Same(pattern, mapper.GetPattern("B").BettPatterns.Single());
            // B keeps its pattern and its first name; the new name b2 is not applied.
            Assert.Equal("b", mapper.GetPattern("B").TableName);
            Assert.Equal("c", mapper.GetPattern("C").TableName);
        }
    }
}
