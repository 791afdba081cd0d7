using System.Collections.Generic;
using Evolution;
using Xunit;

namespace Evolution.Tests
{
    public class PatternBettingTests
    {
        [Fact]
        public void BasicPatternBetsByItsLinesAndMovesOnWinAndLoss()
        {
            var pattern = PatternManager.RegisteredPatterns["기본패턴"]("a");

            var bets = Drive.Run(pattern, "PBBPB", "Shoe");

            Assert.Equal(new[] { "B2000", "B4000", "P2000", "P4000" }, bets);
            Assert.Equal(1900 + 3800 + 2000 - 4000, pattern.Profit, 6);
            Assert.Equal(1, pattern.LevStep);
        }
    

        static BettPattern4Game FourGame(double winRateS)
        {
            var pattern = (BettPattern4Game)PatternManager.RegisteredPatterns["4게임 분석"]("a");
            pattern.Amounts = new[] { new double?[] { 1000, 2000 }, new double?[] { 3000 } };
            pattern.WinRateS = winRateS;
            pattern.WinRateF = 100;
            return pattern;
        }

        [Fact]
        public void FourGameBetsItsPredictionFromStartCntAndMovesTheStep()
        {
            var pattern = FourGame(0);
            var results = "PBBPBPPBBBPPBPB";
            var bets = new List<string>();
            for (int i = 0; i < results.Length; i++)
            {
                var (bet, _) = pattern.CanBetting("t1", "g" + i, new Dictionary<string, object> { ["Shoe2"] = results.Substring(0, i) });
                if (bet != null)
                {
                    Assert.Equal(pattern.GetNextBet(""), Drive.Side(bet));
                    bets.Add(Drive.Side(bet) + bet.Amount);
                }
                pattern.VerifyBett("t1", "g" + i, bet, results[i].ToString(), new Dictionary<string, object> { ["Shoe2"] = results.Substring(0, i + 1) });
            }

            // From the 8th hand (StartCnt 7): wins climb the row, a loss on the first cell moves to
            // row 2 (3000), a win there wraps back, and a loss on the second cell drops one cell.
            Assert.Equal(new[] { "B1000", "B2000", "B1000", "P2000", "B1000", "P3000", "P1000", "P2000" }, bets);
            Assert.Equal(800, pattern.Profit, 6);
            Assert.Equal(0, pattern.LevStep);
            Assert.Equal(0, pattern.LevLayer);
        }

        [Fact]
        public void FourGamePlacesNoBetOutsideTheWinRateBand()
        {
            var pattern = FourGame(90);

            Assert.Empty(Drive.Run(pattern, "PBBPBPPBBBPPBPB"));
        }
    }
}
