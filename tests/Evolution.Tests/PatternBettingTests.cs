/*
 * Runs each pattern type through a fixed run of hands and checks the bets it places, its final
 * profit and its level step. It also covers reverse betting and burned-hand resets, patterns whose
 * rule string is cut below their position, the lost-bet report of the g-sheet type, and the 4-game
 * pattern's prediction and win-rate band. Each pattern is built from JSON with Drive.Load and fed
 * hand by hand with Drive.Run, which returns each bet as hand index, side and amount. Parallel
 * test runs are turned off for the whole assembly.
 */
using System.Collections.Generic;
using Evolution;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evolution.Tests
{
    public class PatternBettingTests
    {
        /// <summary>
        /// Twenty hands of P and B; index 15 is the only tie, which is why some types repeat the
        /// previous amount at 15 and 16.
        /// </summary>
        const string Results = "PBBPBPPBBBPPBPBTBPPB";
        /// <summary>
        /// JSON fragments appended after PatternName, so each starts with a comma: two amount rows
        /// [1000,2000] and [3000], then a 0–100 win-rate band, then a PtnPb rule string.
        /// </summary>
        const string Rows = ",\"Amounts\":[[1000,2000],[3000]]";
        const string Band = Rows + ",\"WinRateS\":0,\"WinRateF\":100";
        const string Rules = Rows + ",\"PtnPb\":\"PB-B:BP-P\"";

        /// <summary>
        /// Each row gives type, settings fragment, expected bets, final profit and level step. For
        /// example, in the 영조패턴 row, 10:B1000 loses to a P (−1000) and 11:P3000 wins on a P
        /// (+3000), giving 2000.
        /// </summary>
        [Theory]
        [InlineData("기본패턴", "", "1:B2000 2:B4000 3:P2000 4:P4000 7:B3000 8:P2000 9:P3000 10:P2000 11:P4000 12:B2000 13:B4000 17:P3000 18:B2000 19:B3000", 9300, 0)]
        [InlineData("기본패턴(정/역)", "", "9:B10000 12:P20000 15:B30000 16:B30000 19:P10000", 8000, 1)]
        [InlineData("기본패턴(정/역)-3매묶음", "", "8:P10000 11:B20000 14:B40000 18:B10000", -2000, 1)]
        [InlineData("정/역(OX)패턴", Rows, "9:P1000 10:B3000 11:P1000 13:P2000 17:P1000 19:B2000", 1900, 0)]
        [InlineData("정/역(OX)패턴-3매묶음", Rows, "11:P1000", 1000, 0)]
        [InlineData("3매분석", Band, "7:B1000 8:B2000 9:B1000 10:P2000 11:B1000 15:P3000 16:P3000 17:P1000 18:P2000 19:P1000", 3800, 1)]
        [InlineData("3매분석-테스트", Band, "7:B1000 8:B2000 9:B1000 10:P2000 11:B1000 15:P3000 16:P3000 17:P1000 18:P2000 19:P1000", 3800, 1)]
        [InlineData("3매복제", Band, "7:B1000 8:B2000 9:P1000 10:P3000 11:B1000 15:B3000 16:B3000 17:P1000 18:B2000 19:B1000", 6650, 0)]
        [InlineData("패턴크루즈", Rows, "1:P1000 4:P3000 6:P1000 7:P2000 11:P1000 12:P2000 14:P1000 18:P3000 19:P1000", -5000, 1)]
        [InlineData("태종패턴", Rules, "2:B1000 4:P2000 5:B1000 6:P3000 8:B1000 11:P2000 13:B1000 14:P3000 15:B1000 16:B1000 18:P2000", 2850, 0)]
        [InlineData("영조패턴", Rows, "10:B1000 11:P3000", 2000, 0)]
        [InlineData("광개토대왕패턴", Rules, "2:B1000 4:P2000 5:B1000 6:P3000 8:B1000 11:P2000 13:B1000 14:P3000 15:B1000 16:B1000 18:P2000", 2850, 0)]
        [InlineData("G1", Rows, "3:B1000 4:B3000 9:B1000 17:B2000 18:B1000", -200, 1)]
        [InlineData("G2", Rows, "2:P1000 3:B3000 4:B1000 5:P2000 8:P1000 9:B3000 13:P1000 15:P2000 16:P2000 17:B1000 18:B3000 19:P1000", -5200, 1)]
        [InlineData("G3", Rows, "1:P1000 2:P3000 3:B1000 4:B3000 5:P1000 6:B2000 7:P1000 8:P3000 9:B1000 10:B2000 11:B1000 12:P3000 13:P1000 14:B2000 15:P1000 16:P1000 17:B3000 18:B1000 19:P3000", -17300, 0)]
        [InlineData("g서식", Rows, "1:P1000 2:P3000 3:B1000 4:P3000 5:B1000 6:B3000 7:P1000 8:B3000 9:B1000 10:B2000 11:B1000 12:P3000 13:B1000 14:P3000 15:P1000 16:P1000 17:B3000 18:P1000 19:P2000", -24200, 0)]
        [InlineData("물레방아3-초기화", Rows + ",\"PtnPb\":\"PPB\"", "0:P1000 1:P2000 2:B1000 3:P2000 4:P1000 5:P3000 6:P1000 7:P2000 8:B1000 9:P2000 10:P1000 11:B2000 12:P1000 13:P3000 14:P1000 15:P3000 16:P3000 17:P1000 18:P2000 19:P1000", 900, 1)]
        [InlineData("순서패턴-7단크루즈", Rows, "0:P1000 1:B2000 2:P1000 3:B3000 4:P1000 5:B3000 6:P1000 7:B2000 8:P1000 9:B3000 10:P1000 11:B2000 12:P1000 13:B3000 14:P1000 15:B3000 16:B3000 17:P1000 18:B2000 19:P1000", -5500, 1)]
        public void EachTypeBetsByItsOwnRule(string type, string settings, string expectedBets, double profit, int levStep)
        {
            // The settings fragment is spliced in before the closing brace.
            var pattern = Drive.Load("{\"PatternType\":\"" + type + "\",\"PatternName\":\"a\"" + settings + "}");

            var bets = Drive.Run(pattern, Results);

            Assert.Equal(expectedBets, string.Join(" ", bets));
            // Profit is a double, so it is compared to six decimal places.
            Assert.Equal(profit, pattern.Profit, 6);
            // The level step is the one reached after the last hand.
            Assert.Equal(levStep, pattern.LevStep);
        }

        [Fact]
        public void ReverseSwapsAGameIsHandledOnceAndBurnedResetsOnlyWhenAsked()
        {
            // Same type as the first theory row, but with Reverse on, so the sides come out
            // swapped.
            var pattern = Drive.Load("{\"PatternType\":\"기본패턴\",\"PatternName\":\"a\",\"Reverse\":true}");

            // Only three bets come out of five hands; all three lose: P against B, B against P and
            // P against B.
            Assert.Equal(new[] { "1:P2000", "3:B3000", "4:P2000" }, Drive.Run(pattern, "PBBPB"));
            Assert.Equal(1, pattern.LevStep);
            // Asking again for game g4, which the run has already been through, gives no bet, only
            // the status text.
            Assert.Equal((null, "단계:2 차수:1"), pattern.CanBetting("t1", "g4", Drive.Options("PBBP")));

            // A burn with no options, or with ResetWhenBurn false, keeps the step; only
            // ResetWhenBurn true sends it back to 0.
            pattern.Burned("t1", "g5");
            pattern.Burned("t1", "g5", new Dictionary<string, object> { ["ResetWhenBurn"] = false });
            Assert.Equal(1, pattern.LevStep);
            pattern.Burned("t1", "g5", new Dictionary<string, object> { ["ResetWhenBurn"] = true });
            Assert.Equal(0, pattern.LevStep);
        }

        [Fact]
        public void PatternsCutBelowTheirPositionKeepBetting()
        {
            // Starts from a four-mark OX string without resetting it, then runs the first ten
            // hands.
            var martin = (BettPattern3Martin)Drive.Load("{\"PatternType\":\"3매분석\",\"PatternName\":\"a\"" + Band + ",\"PtnOX\":\"OOOO\",\"IsPtnOXInit\":false}");
            Assert.Equal(3, Drive.Run(martin, Results.Substring(0, 10)).Count);
            // The OX string is cut to two marks, shorter than the position already reached; the
            // next hand must still produce a bet.
            martin.PtnOX = "OX";
            Assert.NotNull(martin.CanBetting("t1", "g10", Drive.Options(Results.Substring(0, 10))).Item1);

            // Same check for a PtnPb string cut from four marks to two after three hands.
            var ss7p = (BettPatternSS7P)Drive.Load("{\"PatternType\":\"순서패턴-7단크루즈\",\"PatternName\":\"a\"" + Rows + ",\"PtnPb\":\"PBBP\"}");
            Assert.Equal(3, Drive.Run(ss7p, "PBP").Count);
            ss7p.PtnPb = "PB";
            Assert.NotNull(ss7p.CanBetting("t1", "g3", Drive.Options("PBP")).Item1);
        }

        [Fact]
        public void GsheetReportsALostBet()
        {
            // The g-sheet pattern bets on the first hand after one P; the theory row shows that
            // bet as 1:P1000.
            var pattern = Drive.Load("{\"PatternType\":\"g서식\",\"PatternName\":\"a\"" + Rows + "}");
            var (bet, _) = pattern.CanBetting("t1", "g1", Drive.Options("P"));

            // Dealing B against that P bet yields (true, true).
            Assert.Equal((true, true), pattern.VerifyBett("t1", "g1", bet, "B", Drive.Options("PB")));
        }

        /// <summary>
        /// Builds the pattern straight from the registry factory and sets rows and band in code
        /// instead of through JSON.
        /// </summary>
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

            // At every bet, GetNextBet must name the same side that was actually bet.
            var bets = Drive.Run(pattern, "PBBPBPPBBBPPBPB", bet => Assert.Equal(pattern.GetNextBet(""), Drive.Side(bet)));

            // From the 8th hand (StartCnt 7): wins climb the row, a loss on the first cell moves to
            // row 2 (3000), a win there wraps back, and a loss on the second cell drops one cell.
            Assert.Equal(new[] { "7:B1000", "8:B2000", "9:B1000", "10:P2000", "11:B1000", "12:P3000", "13:P1000", "14:P2000" }, bets);
            // The run ends with a profit of 800, back on the first row and first cell.
            Assert.Equal(800, pattern.Profit, 6);
            Assert.Equal(0, pattern.LevStep);
            Assert.Equal(0, pattern.LevLayer);
        }

        [Fact]
        public void FourGamePlacesNoBetOutsideTheWinRateBand()
        {
            // With the band raised to 90–100, this history never lets a bet through.
            var pattern = FourGame(90);

            Assert.Empty(Drive.Run(pattern, "PBBPBPPBBBPPBPB"));
        }
    }
}
