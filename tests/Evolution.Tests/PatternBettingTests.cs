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
    }
}
