/*
 * Turns the table's result history into player or banker picks and stakes them through a table of
 * steps and layers. Each call to CanBetting or VerifyBett rebuilds the shared Data from the
 * "Shoe2" option with ties removed; UpdatePB derives three rows of picks from it, and the hit list
 * of the second row feeds the pattern rules. GetNextBet matches that hit list against the current
 * layer's rules to follow or oppose the row's next pick. CanBetting queues at most one bet per
 * game id, and VerifyBett settles it, adds to Profit and moves LevStep and WinLayer.
 * ShowOptionDialog edits PtnLine and Reverse.
 */
using Evolution.EvoTypes.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Evolution
{
    //기본패턴(정/역)
    public class BettPatternM200 : BettPatternBase, IBettPattern
    {
        public const string PT = "기본패턴(정/역)";

        /// <summary>
        /// Each entry is one step; '/' splits a step into layers, and each layer is
        /// "amount:pattern-bet:pattern-bet…". The default first step has two layers staking 10000
        /// and then 20000, and the second step has one layer.
        /// </summary>
        public List<string> PtnLine { get; set; } = ["10000:OX-X:OO-O/20000:XX-O:OX-O", "30000:OX-X:OO-O"];

        /// <summary>
        /// Number of non-tie results in the current shoe; GetNextBet needs at least six.
        /// </summary>
        private int GameCount = 0;
        private bool toBett;
        /// <summary>
        /// Game id last handled by CanBetting, so repeated calls for one game return no new bet.
        /// </summary>
        private string prgid = "";
        /// <summary>
        /// Hit history of the Next1 row, true for O; the three trues are only in use until UpdatePB
        /// first replaces them.
        /// </summary>
        private List<bool> WinLoseList = [.. Enumerable.Repeat(true, 3)];

        internal static int LSize = 30;
        private static Dictionary<char, char> pb2pb = new() { { 'P', 'B' }, { 'B', 'P' } };
        private static Dictionary<string, string> d42d2 = new() { { "0000", "00" }, { "0001", "11" }, { "0010", "01" }, { "0011", "10" }, { "0100", "10" }, { "0101", "01" }, { "0110", "11" }, { "0111", "00" }, { "1000", "11" }, { "1001", "00" }, { "1010", "10" }, { "1011", "01" }, { "1100", "01" }, { "1101", "10" }, { "1110", "00" }, { "1111", "11" } };
        /// <summary>
        /// Maps a side plus a digit from d42d2 to a pick: with '1' the given side is kept, with '0'
        /// it is swapped.
        /// </summary>
        private static Dictionary<string, char> pxbx = new() { { "P1", 'P' }, { "P0", 'B' }, { "B0", 'P' }, { "B1", 'B' } };

        /// <summary>
        /// Static, so every BettPatternM200 instance reads and rebuilds this same Data.
        /// </summary>
        private static Data _data = new();

        /// <summary>
        /// One derived entry per position: ab is the result at that position, ba the opposite side,
        /// pb the pick a row makes, and ox is 'O' or 'X' once the hand it is judged against has
        /// been dealt.
        /// </summary>
        private class NextItem
        {
            public char ab { get; set; }
            public char ba { get; set; }
            public char? ox { get; set; }
            public char? pb { get; set; }
        }

        private class Data
        {
            public List<char> Shoe { get; set; } = new List<char>();
            /// <summary>
            /// Counts only Next1 entries that are settled; with 3 hits out of 4 settled, WinRate
            /// gives 75.
            /// </summary>
            public double TotalCount => Next1.Where(w => w.ox != null).Count();
            public double WinCount => Next1.Where(w => w.ox == 'O').Count();
            public double WinRate => TotalCount != 0 ? Math.Round(WinCount / TotalCount * 100, 0) : 0;

            /// <summary>
            /// Row 0 sets ba against the result three hands later; Code0 packs four of its hits
            /// into '1'/'0' strings.
            /// </summary>
            public List<NextItem> Next0 { get; set; } = new List<NextItem>();
            public List<string> Wltv0 { get; set; } = new List<string>();
            public List<string> Code0 { get; set; } = new List<string>();

            /// <summary>
            /// Row 1: Next1[k] is the pick for hand k+6, so it can be scored only once that hand
            /// exists.
            /// </summary>
            public List<NextItem> Next1 { get; set; } = new List<NextItem>();
            public List<string> Wltv1 { get; set; } = new List<string>();

            /// <summary>
            /// Row 2 mirrors row 1 with the opposite side, scored against the same hands.
            /// </summary>
            public List<NextItem> Next2 { get; set; } = new List<NextItem>();
            public List<string> Wltv2 { get; set; } = new List<string>();
        }

        public BettPatternM200(string patternName) : base(patternName)
        {

        }

        public override string PatternType => PT;

        public override double NextAmount
        {
            get
            {
                try
                {
                    // Stake is the number before the first ':' of the current layer; when LevLayer
                    // has passed the last layer, or the text does not parse, the stake is 0.
                    return double.TryParse(LevLayer < MaxLayer ? StepLine[LevLayer].Split(':').FirstOrDefault() : "", out var amt) ? amt : 0.0;
                }
                catch (Exception e)
                {
                    Console.WriteLine($"[ ERROR ] {e}");
                    return 0.0;
                }
            }
        }

        /// <summary>
        /// Empty when LevStep is beyond the configured steps, which makes MaxLayer 0.
        /// </summary>
        public string[] StepLine => PtnLine.Count <= LevStep ? [] : PtnLine[LevStep].Split('/').ToArray();

        public override int MaxLayer => StepLine.Length;

        /// <summary>
        /// Returns the side to bet and the rule's action, or nulls when no rule applies or anything
        /// throws (such as a missing layer).
        /// </summary>
        public (string bet, string rx) GetNextBet(string wlist)
        {
            try
            {
                // Fewer than six results means no Next1 entry covers the next hand yet.
                if (GameCount < 6) return (null, null);

                var ppv = StepLine[LevLayer].Split(':').ToList();
                Console.WriteLine($">>>>> GetNextBet LevStep={LevStep} LevLayer={LevLayer} StepLine={StepLine[LevLayer]}");

                if ((ppv?.Count ?? 0) < 2) return (null, null);

                // Rules are tried in written order and the first whose pattern matches the end of
                // wlist wins; malformed rules are skipped. With wlist "OOX" and rules "OX-X:OO-O",
                // "OX$" matches and the action is X.
                var rx = ppv
                    .Skip(1)
                    .Select(s =>
                    {
                        var raw = s.Split('-');
                        if (raw.Length != 2) return null;
                        return new { ptn = raw[0], bet = raw[1] };
                    })
                    .ToList()
                    .Where(w => w != null)
                    .FirstOrDefault(p => Regex.IsMatch(wlist, p.ptn + "$"))?.bet;

                // Index GameCount-6 is the Next1 entry for position GameCount-3, whose judged hand
                // is the next one to be dealt.
                var pb = _data.Next1[GameCount - 6].pb;

                Console.WriteLine($">>>>> CanBetting LevStep={LevStep} rx={rx} pb={pb}");

                // O follows the row's pick, X bets the other side; a null pick yields an empty or
                // null side, which produces no bet.
                if (rx == "O") return (pb.ToString(), rx);
                if (rx == "X")
                {
                    if (pb == 'P') return ("B", rx);
                    if (pb == 'B') return ("P", rx);
                }

                return (null, null);
            }
            catch
            {
                return (null, null);
            }
        }

        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                // A game id that was already handled gives no bet, even if the first call produced
                // none.
                if (prgid == gid) return (null, "");

                var tableName = Utils.Tn(tid);
                // Dropping any earlier queued bet keeps at most one pending bet, the one
                // VerifyBett will settle.
                BetsHist.Clear();

                // Ties are removed so positions and GameCount count only player and banker
                // results.
                var _shoe2 = opt.ValueAs<string>("Shoe2", "").Replace("T", "");

                GameCount = _shoe2.Length;

                _data.Shoe = _shoe2.ToList();
                UpdatePB();

                // Builds the hit string that the rule patterns are matched against, e.g. [true,
                // false] becomes "OX".
                var wlist = string.Join("", WinLoseList.Select(b => b ? "O" : "X" ));

                Console.WriteLine(">>>>>>>>>>>>>>  PrevWinList:" + wlist);

                // Read before any settlement, so the stake belongs to the current step and layer.
                var amt = NextAmount;

                var (bet, rx) = GetNextBet(wlist);

                Console.WriteLine($">>>> CanBetting LevStep={LevStep} amt={amt}");

                // Converts the action to the label returned to the caller; no matching rule gives
                // the no-bet label.
                rx = rx switch { "O" => "정", "X" => "역", _ => "베팅없음" };

                if (rx == null)
                {
                    prgid = gid;
                    return (null, rx);
                }

                // Reverse flips the side after the rules have chosen it; an empty or null side
                // stays without a bet.
                if (Reverse)
                {
                    bet = bet switch { "P" => "B", "B" => "P", _ => null };
                }

                var sts = bet switch
                {
                    "P" => BetsState.CreatePlayer(amt),
                    "B" => BetsState.CreateBanker(amt),
                    _ => null
                };

                if (sts == null)
                {
                    prgid = gid;
                    return (null, rx);
                }

                sts.IsReal = opt.ValueAs<bool>("IsReal", false);
                sts.Betting = bet;
                // Recorded only when a bet is actually created; the exception path leaves prgid
                // alone, so the game can be tried again.
                prgid = gid;

                Console.WriteLine($"[ {tableName} ] {Utils.VtPBT(bet)} {bet} Betting => {amt} \x1b[33m({PatternName})");
                BetsHist.Enqueue(sts);

                return (sts, rx);
            }
            catch (Exception e)
            {
                Console.WriteLine($"[ ERROR - CanBetting ] {e}");
            }
            return (null, "");
        }

        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");
            // Only with "ResetWhenBurn" set does a new shoe reset Round, LevStep and the layer
            // wins; Profit is kept.
            if (opt.ValueAs<bool>("ResetWhenBurn", false))
            {
                Round = 0;
                LevStep = 0;
                WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }

        }

        // 게임 종료
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            bool burned = false;
            try
            {
                // Data is rebuilt before checking for a pending bet, so the history stays current
                // even in games without a bet.
                var _shoe2 = opt.ValueAs<string>("Shoe2", "").Replace("T", "");

                GameCount = _shoe2.Length;

                _data.Shoe = _shoe2.ToList();
                UpdatePB();

                if (BetsHist.Count == 0) return (true, false);

                var tableName = Utils.Tn(tid);

                // Takes the single bet queued by CanBetting; Verify(dealt) sets Result to 1, -1, 0
                // or null.
                var latest = BetsHist.Dequeue();

                latest.Verify(dealt);

                // An unsettled result and a tie both end the game without touching Profit, LevStep
                // or WinLayer.
                if (latest.Result == null)
                {
                    return (true, false);
                }

                if (latest.Result == 0)
                {
                    Console.WriteLine($"[ {tableName} ] \x1b[100m>>> Tie");
                    return (true, false);
                }

                bool win = false;

                if (latest.Result == 1)
                {
                    win = true;
                    Console.WriteLine($"[ {tableName} ] \x1b[32m>>> Win!! {latest.Amount} => {latest.Payoff} ({PatternName})");
                }
                else if(latest.Result == -1)
                {
                    win = false;
                    Console.WriteLine($"[ {tableName} ] \x1b[31m>>> Lose... {latest.Amount} => 0 ({PatternName})");
                }
                else
                {
                    win = false;
                    Console.WriteLine("[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }

                // Net of the round added to the running Profit, e.g. a 10000 stake paid 20000 adds
                // 10000.
                var one = latest.Payoff - latest.Amount;
                Profit += one;
                Console.WriteLine($"[ ! {tableName} ] 손익 = {Profit} | {PatternName}");

                // A win is pushed onto WinLayer before LevLayer is compared with MaxLayer; passing
                // the last layer starts again at step 0.
                if (win)
                {
                    WinLayer.Push(true);
                    Console.WriteLine($"[ {tableName} | 적중 ] 단계 {LevStep + 1} | {LevLayer}승");

                    if (LevLayer >= MaxLayer)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tableName} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                }
                else
                {
                    // A loss clears the layer wins and moves to the next step; after the last step
                    // it wraps to 0, so with two steps a loss at step 2 returns to step 1.
                    WinLayer.Clear();
                    LevStep++;
                    Console.WriteLine($"[ {tableName} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1}");

                    if (LevStep >= PtnLine.Count)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tableName} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }

                Console.WriteLine($"[ {tableName} ] 게임단계 =>> {LevStep + 1}단, {LevLayer}승\t (MAX:{PtnLine.Count} / {MaxLayer}) ");
                return (true, burned);
            }
            catch (Exception e)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {e}");
            }
            // Reached only after an exception, telling the caller the game was not settled.
            return (false, false);

        }

        /// <summary>
        /// Shows a modal editor; OK replaces PtnLine from the text box, Cancel keeps it.
        /// </summary>
        public override bool? ShowOptionDialog()
        {
            var dlg = new Window()
            {
                Title = $"[{PatternType}] - {PatternName}",
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                WindowStyle = WindowStyle.ToolWindow,
                Background = new SolidColorBrush(Color.FromArgb(255, 48, 48, 48)),
                Width = 400.0,
                Height = 500.0,
            };

            TextBox txtPtn = null;
            var pattern = string.Join("\r\n", PtnLine);

            dlg.Content = EasyWpf.Grid([
                EasyWpf.Border(
                    EasyWpf.StackPanel([
                        EasyWpf.LTextBox("패턴", pattern, (b, l, t) => {
                            txtPtn = t;
                            b.Margin = new Thickness(1);
                            t.FontSize = 16;
                            t.MaxLines = 30;
                            t.MinLines = 15;
                            t.AcceptsReturn = true;
                            t.AcceptsTab = true;
                            t.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                            t.VerticalContentAlignment = VerticalAlignment.Top;
                            t.HorizontalContentAlignment = HorizontalAlignment.Left;
                            t.Cursor = System.Windows.Input.Cursors.IBeam;
                        }),

                    ]), self =>
                    {
                        self.Padding = new Thickness(5);
                    }, name: "body"),

                EasyWpf.DockPanel([
                    EasyWpf.CheckBox("역베팅", self => {
                        self.Foreground = Brushes.White;
                        self.Margin = new Thickness(5, 3, 5, 15);
                        self.IsChecked = Reverse;
                    }, (s, e) => {
                        // Reverse changes as soon as the box is clicked, whether the dialog later
                        // ends with OK or Cancel.
                        Reverse = s.IsChecked ?? false;
                    })
                ], name: "options"),

                EasyWpf.Button("OK", btn1 => {
                    btn1.Margin = new Thickness(15, 5, 15, 5);
                }, (s, e) => {
                    // Each non-blank line, trimmed and upper-cased, becomes one step; a line's own
                    // '/' and ':' parts are not checked here. A step or layer that no longer
                    // stands in the new lines starts over from the first line.
                    PtnLine = txtPtn.Text.Trim().ToUpper().Split(new[] { '\r', '\n' }).Where(w => !string.IsNullOrWhiteSpace(w)).ToList();
                    if (LevLayer >= MaxLayer) { WinLayer.Clear(); LevStep = 0; }
                    dlg.DialogResult = true;
                }, name:"btnOk"),

                EasyWpf.Button("Cancel", btn2 => {
                    btn2.Margin = new Thickness(15, 5, 15, 5);
                }, (s, e) => {
                    dlg.DialogResult = false;
                }, BgCol: Brushes.OrangeRed, name:"btnCancel")

                ], grid =>
                {
                    // The pattern box takes the stretching first row across both columns, the
                    // reverse box sits below, and the buttons share the last row.
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions.Add(new ColumnDefinition());

                    EasyWpf.SetGrid(grid, "body", 0, 0, 1, 2);
                    EasyWpf.SetGrid(grid, "options", 1, 0, 1, 1);
                    EasyWpf.SetGrid(grid, "btnOk", 2, 0, 1, 1);
                    EasyWpf.SetGrid(grid, "btnCancel", 2, 1, 1, 1);

                }, null);

            return dlg.ShowDialog();
        }

        /// <summary>
        /// Rebuilds Next0, Code0, Next1, Next2 and their Wltv lists from Shoe, then refreshes
        /// WinLoseList from Next1.
        /// </summary>
        private void UpdatePB()
        {
            var gameCount = _data.Shoe.Count;

            _data.Next0 = [];
            for (var i = 0; i < gameCount; i++)
            {
                var ab = _data.Shoe[i];
                var ba = pb2pb[ab];
                _data.Next0.Add(new NextItem { ab = ab, ba = ba });
            }

            var gameCount0 = _data.Next0.Count;

            // Position i is scored against Shoe[i+3]: O when that result equals ba; the last three
            // positions stay unscored.
            for (var i = 0; i < gameCount0; i++)
            {
                if(i + 3 < gameCount)
                {
                    _data.Next0[i] = new NextItem
                    {
                        ab = _data.Next0[i].ab,
                        ba = _data.Next0[i].ba,
                        ox = _data.Shoe[i + 3] == _data.Next0[i].ba ? 'O' : 'X'
                    };
                }

            }

            _data.Wltv0 = [];

            // Splits Next0 into blocks of three, leaving out the last block; a block is 승 when any
            // of its three is O, otherwise 패.
            for (var j = 0; j < (((gameCount0 - gameCount0 % 3) / 3) -1); j++)
            {
                var has3 = Enumerable.Range(0, 3).Any(i => _data.Next0[j * 3 + i].ox == 'O');
                _data.Wltv0.Add(has3 ? "승" : "패");

            }

            _data.Code0 = new List<string>();

            // Code0[r] joins the hits of Next0[3r] through Next0[3r+3], e.g. O,X,X,O gives "1001";
            // it grows one entry for each full three results beyond the sixth.
            for (var i = 6; i < gameCount; i += 3)
            {
                var code = string.Join("", Enumerable.Range(0, 4).Select(k => _data.Next0[i + (k - 3) - 3].ox == 'O' ? '1' : '0'));

                _data.Code0.Add(code);
            }

            _data.Next1 = [];

            for (var i = 3; i < gameCount0; i++)
            {
                // Positions 3-5 use Code0[0], positions 6-8 use Code0[1], and so on.
                var rr = (i - (i%3) - 3) / 3;

                var d4c = (_data.Code0.Count > rr) ? _data.Code0[rr] : null;
                var d2c = string.IsNullOrEmpty(d4c) ? null : d42d2[d4c];

                char? pb = null, wl = null;

                // The first position of each three picks ba directly; the other two need a code
                // and take digit 0 or 1 of its d42d2 entry.
                if(i % 3 == 0)
                {
                    pb = _data.Next0[i].ba;
                }
                else
                {
                    var mod = (i % 3) - 1;

                    if(d2c != null)
                    {
                        var ppl = $"{_data.Next0[i].ba}{d2c[mod]}";
                        pb = pxbx[ppl];
                    }

                }

                // A pick is scored only when the hand three positions ahead exists.
                if(pb != null && i+3 < gameCount)
                {
                    var deal = _data.Shoe[i+3];
                    wl = deal == pb ? 'O' : 'X';
                }

                _data.Next1.Add(new NextItem
                {
                    pb = pb,
                    ox = wl,
                });

            }

            _data.Wltv1 = [];

            // Block grouping as for Wltv0, but with one block fewer because Next1 starts three
            // positions later.
            for (var j = 0; j < (((gameCount0 - gameCount0 % 3) / 3) - 2); j++)
            {
                var has3 = Enumerable.Range(0, 3).Any(i => _data.Next1[j * 3 + i].ox == 'O');
                _data.Wltv1.Add(has3 ? "승" : "패");

            }

            var nextCnt = _data.Next1.Count;
            _data.Next2 = [];

            for(var i = 0; i < nextCnt; i++)
            {
                var pb0 = _data.Next1[i].pb;
                char? pb = null;
                char? wl = null;

                if (pb0 != null)
                {
                    pb = pb2pb[pb0.Value];
                    // i+6 is the same hand Next1[i] is judged against, so both rows are scored on
                    // one result.
                    if(i+6 < gameCount && pb != null)
                    {
                        var deal = _data.Shoe[i + 6];
                        wl = deal == pb ? 'O' : 'X';
                    }

                }

                _data.Next2.Add(new NextItem
                {
                    pb = pb,
                    ox = wl
                });
            }

            _data.Wltv2 = [];

            for (var j = 0; j < (((gameCount0 - gameCount0 % 3) / 3) - 2); j++)
            {
                var has3 = Enumerable.Range(0, 3).Any(i => _data.Next2[j * 3 + i].ox == 'O');
                _data.Wltv2.Add(has3 ? "승" : "패");

            }

            // Only settled Next1 entries are kept, in order, so the string built in CanBetting
            // ends with the newest result.
            var q = _data.Next1.Where(w => w.ox != null).Select(s => s.ox == 'O').ToList();

            if (q != null)
            {
                WinLoseList = [.. q];
            }
        }



    }
}
