/*
 * Checks how PatternManager reads the saved pattern list and how a pattern's Clone copies settings
 * without counters. The first test writes data/patterns.json under the app directory and removes
 * it afterwards. The second test loads every registered type from one shared JSON.
 */
using System.IO;
using System.Linq;
using Evolution;
using Newtonsoft.Json;
using Xunit;

namespace Evolution.Tests
{
    public class PatternManagerTests
    {
        [Fact]
        public void SavedListLoadsEachTypeUnknownTypesAndMalformedElements()
        {
            var folder = Path.Combine(Utils.AppDir, "data");
            Directory.CreateDirectory(folder);
            // The list holds a known type, an unknown type "Foo", a bare number and a 3매복제 entry
            // with StartCnt 9.
            File.WriteAllText(Path.Combine(folder, "patterns.json"),
                "[{\"PatternType\":\"기본패턴\",\"PatternName\":\"a\",\"PtnLine\":[\"1000:P-B\"],\"Reverse\":true}," +
                "{\"PatternType\":\"Foo\",\"PatternName\":\"b\"}, 5," +
                "{\"PatternType\":\"3매복제\",\"PatternName\":\"c\",\"Amounts\":[[1000,2000]],\"StartCnt\":9}]");
            try
            {
                // The constructor reads the file; no separate load call is made.
                var patterns = new PatternManager().BettPatterns;

                // The bare number keeps its slot as null, so the indices still line up with the
                // file.
                Assert.Equal(4, patterns.Count);
                var basic = Assert.IsType<BettPatternA200>(patterns[0]);
                Assert.Equal(new[] { "1000:P-B" }, basic.PtnLine);
                Assert.True(basic.Reverse);
                Assert.Equal("a", basic.PatternName);
                // An unknown type becomes BettPatternX999 and gets a fixed type text; its name is
                // prefixed with the original type in parentheses.
                var unknown = Assert.IsType<BettPatternX999>(patterns[1]);
                Assert.Equal("알수 없는 패턴", unknown.PatternType);
                Assert.Equal("(Foo) b", unknown.PatternName);
                Assert.Null(patterns[2]);
                var mirror = Assert.IsType<BettPatternMirror>(patterns[3]);
                Assert.Equal(9, mirror.StartCnt);
                // NextAmount is the first cell of the first row.
                Assert.Equal(1000, mirror.NextAmount);
            }
            finally
            {
                // Runs even if an assertion fails, so later tests do not see a stale file.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CloneKeepsSettingsAndStartsCountersFresh()
        {
            foreach (var type in PatternManager.RegisteredPatterns.Keys)
            {
                // Every type gets the same fields, including ones it may not use.
                var pattern = Drive.Load("{\"PatternType\":\"" + type + "\",\"PatternName\":\"a\",\"Amounts\":[[1000,2000],[3000]],\"PtnPb\":\"PB-B:BP-P\",\"Reverse\":true}");
                // Taken before the counters move, so it should match a clone whose counters start
                // at zero.
                var settings = JsonConvert.SerializeObject(pattern);
                pattern.Profit = 500;
                pattern.LevStep = 1;

                var clone = pattern.Clone();

                Assert.NotSame(pattern, clone);
                Assert.Equal(settings, JsonConvert.SerializeObject(clone));
                Assert.Equal(0, clone.Profit);
                Assert.Equal(0, clone.LevStep);
            }
        }
    }
}
