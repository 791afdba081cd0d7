/*
 * Picks Player or Banker for each game and sizes the stake from a table of progression steps and
 * layers. For a new game id, CanBetting matches the tie-stripped shoe against the colon-separated
 * pattern list and queues at most one bet. VerifyBett then dequeues that bet and scores it against
 * the dealt result. It adds the net to Profit and moves LevStep and WinLayer up, down or back to
 * zero. ShowOptionDialog edits the settings through TaltalinViewModel, whose TaltalinViewAmt rows hold
 * each step's stakes, one per layer. The model field is the single store every member reads.
 */
using PropertyTools;
using PropertyTools.DataAnnotations;
using PropertyTools.Wpf;
using System;
using System.Collections.Generic;
using IDataErrorInfo = System.ComponentModel.IDataErrorInfo;
using System.Linq;
using System.Text.RegularExpressions;
using static Evolution.EvoExtensions;

namespace Evolution
{
    /// <summary>
    /// One strategy instance keeps its own settings model, step counters and pending-bet queue, so
    /// calls for one table must go through the same instance.
    /// </summary>
    public class BettPatternG1 : BettPatternBase, IBettPattern
    {
        public const string PT = "G1";

        public BettPatternG1(string patternName) : base(patternName) { }

        public override string PatternType { get => PT; }

        /// <summary>
        /// Stake for the next bet, read as row LevStep, column LevLayer of the stake table. It is 0
        /// when the step is past the last row, when the layer is past the row's leading non-null
        /// stakes, or when any lookup throws. For example, with rows [[100,200],[300]], LevStep 1
        /// and LevLayer 0 give 300, while LevLayer 1 gives 0.
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    if (MaxLevStep <= LevStep)
                        return 0;

                    // Count counts only leading non-null cells, so a row such as [100, null, 300]
                    // offers one layer here.
                    var llIdx = model.Amounts[LevStep];
                    if (llIdx.Count <= LevLayer)
                        return 0;

                    return llIdx[LevLayer] ?? 0;
                }
                catch (Exception e)
                {
                    Console.WriteLine($"[ ERROR ] {e}");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Number of layers the current step's row offers, counted as its leading non-null stakes.
        /// It is 0 once LevStep runs past the rows, and VerifyBett compares LevLayer against it to
        /// decide when a step is finished.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public override int MaxLayer
        {
            get
            {
                if (model.Amounts.Count <= LevStep)
                    return 0;
                else
                    return model.Amounts[LevStep].Count;
            }
        }
        /// <summary>
        /// Number of steps, one per stake row. VerifyBett resets LevStep to 0 when a loss pushes it
        /// to this value.
        /// </summary>
        internal int MaxLevStep => model.Amounts.Count;

        /// <summary>
        /// Serialized form of the stake table: each row is cut at its first null on read and padded
        /// or truncated to LSize cells on write.
        /// </summary>
        public double?[][] Amounts
        {
            get => model.Amounts.Select(s => s.Items.TakeWhile(w => w != null).ToArray()).ToArray();
            // Each incoming row becomes a fresh TaltalinViewAmt, so cells past LSize (30) are dropped
            // and short rows are filled with nulls.
            set => model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList();
        }

        /// <summary>
        /// Pattern list text, stored upper-cased by the model setter, for example "PB-P:BB-B".
        /// </summary>
        public string PtnPb
        {
            get => model.PtnPb;
            set => model.PtnPb = value;
        }

        /// <summary>
        /// When set, a loss discards every stacked win, so the loss always advances to the next
        /// step instead of stepping back a layer.
        /// </summary>
        public bool StepLoss
        {
            get => model.StepLoss;
            set => model.StepLoss = value;
        }

        /// <summary>
        /// When set, any win while Utils.GameProfit is above zero restarts the progression at step
        /// 0.
        /// </summary>
        public bool IsPlusProftBet
        {
            get => model.IsPlusProftBet;
            set => model.IsPlusProftBet = value;
        }

        /// <summary>
        /// When set, CanBetting swaps the side chosen by the pattern: P becomes B and B becomes P.
        /// </summary>
        public override bool Reverse
        {
            get => model.Reverse;
            set => model.Reverse = value;
        }

        /// <summary>
        /// Sole holder of the strategy settings; the pass-through properties and the dialog both
        /// read and write it.
        /// </summary>
        readonly TaltalinViewModel model = new TaltalinViewModel();

        /// <summary>
        /// Returns the bet letter of the first entry whose pattern matches the end of the shoe, or
        /// null when none matches. Entries are tried in written order, so longer patterns listed
        /// first take precedence over shorter suffixes. With the default list and shoe "PPBBPPBP",
        /// the first entry "PBBPPBP" matches the last seven results and "B" is returned.
        /// </summary>
        public string GetNextBet(string shoe)
        {
            var ptns = PtnPb.Split(':').ToList();
            if (ptns == null || ptns.Count == 0) return null;

            // Each entry must split on '-' into exactly two parts; anything else, such as "PB" or
            // "P-B-B", is skipped rather than failing the whole list.
            var patter = ptns.Select(s =>
            {
                var kv = s.Split('-');
                if (kv.Length != 2) return null;
                return new { ptn = kv[0], bet = kv[1] };
            }).ToList().Where(w => w != null);

            // The pattern text is used as a regular expression anchored with "$" only, so it must
            // match the most recent results but may start anywhere in the shoe.
            var ptn = patter.FirstOrDefault(p => Regex.IsMatch(shoe, p.ptn + "$")) ;
            return ptn?.bet;

        }
        /// <summary>
        /// Game id of the last CanBetting call, used so each game is decided at most once.
        /// </summary>
        string prgid = "";
        /// <summary>
        /// Decides the bet for game gid, returning the bet or null together with a one-based step
        /// label. A repeat call for the same gid returns no bet. Every other exit records gid,
        /// including the exits with no match and with an exception, so the next call for that game
        /// also bets nothing.
        /// </summary>
        public override (Evolution.EvoTypes.Common.BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                if (prgid == gid)
                {
                    return (null, $"단계:{LevStep + 1}");
                }

                var tn = Utils.Tn(tid);
                // Clearing the queue first keeps at most one pending bet, the one VerifyBett will
                // score next.
                BetsHist.Clear();

                var shoe = opt.ValueAs("Shoe", "");
                
                // The stake is read before the side is known; if the table has no cell for the
                // current step and layer it is 0.
                var amt = NextAmount;

                // Tie results ("T") are removed so patterns are matched against the Player/Banker
                // sequence only; "PTB" is matched as "PB".
                var next = GetNextBet(shoe.Replace("T", ""));
                // Reversal maps only "P" and "B"; any other value, including null, becomes null
                // and leads to no bet.
                if (Reverse)
                {
                    next = next switch
                    {
                        "P" => "B",
                        "B" => "P",
                        _ => null,
                    };
                }

                // Only "P" or "B" produce a bet; any other result leaves bs null and ends the call
                // below without queuing anything.
                var bs = next switch
                {
                    "P" => EvoTypes.Common.BetsState.CreatePlayer(amt),
                    "B" => EvoTypes.Common.BetsState.CreateBanker(amt),
                    _ => null,
                };

                if (bs == null)
                {
                    prgid = gid;
                    return (null, $"단계:{LevStep + 1}");
                }

                // IsReal defaults to false when the option is absent; the chosen letter is kept on
                // the bet for logging and verification.
                bs.IsReal = opt.ValueAs("IsReal", false);
                bs.Betting = next;
                prgid = gid;

                // The \x1b sequences are ANSI color codes for the console log.
                Console.WriteLine($"[ {tn} ] {Utils.VtPBT(next)} {next} Betting => {amt} \x1b[33m({PatternName})");
                BetsHist.Enqueue(bs);
                return (bs, $"단계:{LevStep + 1}");
            }
            catch (Exception e)
            {
                Console.WriteLine($"[ ERROR - CanBetting ] {e}");
            }

            prgid = gid;
            return (null, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");
        }

        /// <summary>
        /// Scores the single queued bet against the dealt result and advances the progression.
        /// Returns (true, false) when there is nothing to score or the result is a tie or
        /// unresolved, and (false, false) if an exception is caught.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, EvoTypes.Common.BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            try
            {
                var repair = false;
                if (BetsHist.Count == 0) return (true, false);

                var tn = Utils.Tn(tid);
                // The bet is removed before checking its result, so an unresolved or tie result
                // discards it without changing Profit or the counters.
                var bs = BetsHist.Dequeue();
                // After Verify, Result is read as 1 for a win, -1 for a loss, 0 for a tie and null
                // for undecided.
                bs.Verify(dealt);

                if (bs.Result == null)
                    return (true, false);
                else if (bs.Result == 0)
                {
                    Console.WriteLine("[ " + tn + " ] \x1b[100m>>> Tie");
                    return (true, false);
                }

                bool result;
                if (bs.Result == 1)
                {
                    result = true;
                    Console.WriteLine($"[ {tn} ] \x1b[32m>>> Win!! {bs.Amount} => {bs.Payoff} ({PatternName})");
                }
                else if (bs.Result == -1)
                {
                    result = false;
                    Console.WriteLine($"[ {tn} ] \x1b[31m>>> Lose... {bs.Amount} => 0 ({PatternName})");
                }
                else
                {
                    // Any other Result value is logged as unreadable and then handled as a loss.
                    result = false;
                    Console.WriteLine("[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                } 

                // Net of this bet: with Amount 1000 and Payoff 2000 Profit grows by 1000, and a
                // payoff of 0 takes the full stake off.
                var payoff = bs.Payoff - bs.Amount;
                Profit += payoff;
                Console.WriteLine($"[ ! {tn} ] 손익 = {Profit} | {PatternName}");

                if (result == true)
                {
                    // Utils.GameProfit is checked only when the option is on, and a win while it
                    // is positive skips the layer count and returns straight to step 0.
                    if (IsPlusProftBet && Utils.GameProfit > 0)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                    else
                    {
                        // Each win stacks one entry on WinLayer; a later loss pops one, so
                        // WinLayer.Count tracks net wins within the current step.
                        WinLayer.Push(true); 
                        Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");

                        // The step is complete once LevLayer reaches the row's layer count. For
                        // example, a row of three stakes resets to step 0 when LevLayer reaches 3,
                        // and WinLayer is cleared with it.
                        if (LevLayer >= MaxLayer)
                        {
                            WinLayer.Clear();
                            LevStep = 0;
                            Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                        }
                    }

                }
                else
                {
                    // Runs before the emptiness check below, so with StepLoss on every loss takes
                    // the step-increase branch.
                    if (StepLoss) WinLayer.Clear();

                    // A loss with no stacked wins moves to the next step; otherwise it drops one
                    // win and stays on the same step.
                    if (WinLayer.Count == 0) //단계증가
                    {
                        LevStep += 1;
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else //차수 감소
                    {
                        WinLayer.Pop();
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[34m▼\x1b[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }

                    // Wraps the progression: with 4 rows, a loss at step index 3 with no stacked
                    // wins gives 4, which is not below MaxLevStep, so LevStep returns to 0.
                    if (LevStep >= MaxLevStep) // 단계 최대값 초과시 초기화
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }
                Console.WriteLine($"[ {tn} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");
                return (true, repair);
            }
            catch (Exception e)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {e}");
            }
            return (false, false);
        }

        /// <summary>
        /// Called on a shoe change; it always logs, and resets Round, LevStep and WinLayer only
        /// when the "ResetWhenBurn" option is true.
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            var tn = Utils.Tn(tid);
            Console.WriteLine($"[ Burned ] {tn} - 슈교체");
            if (opt.ValueAs("ResetWhenBurn", false))
            {
                Round = 0;
                LevStep = 0;
                WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        /// <summary>
        /// Opens the settings dialog and writes the edited values into the model only when it
        /// closes with true; the return value is the dialog result.
        /// </summary>
        public override bool? ShowOptionDialog()
        {
            // Settings are copied into a separate view model; Amounts gets copies of the rows.
            var openModel = new TaltalinViewModel()
            {
                PtnPb = model.PtnPb,
                Amounts = model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = model.StepLoss,
                Reverse = model.Reverse,
                IsPlusProftBet = model.IsPlusProftBet,
            };

            // Styling comes from the running application's resources, so FindResource throws if
            // "MaterialDesignPaper" is not defined there.
            var app = System.Windows.Application.Current;
            var dlg = new PropertyDialog
            {
                Title = PatternName,
                Owner = app.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                Resources = System.Windows.Application.Current.Resources,
                Background = app.FindResource("MaterialDesignPaper") as System.Windows.Media.Brush,
                MinWidth = 300,
                Width = 300,
                PropertyControl = 
                {
                    ControlFactory = CustomControlFactory.Instance,
                    TabVisibility = TabVisibility.Collapsed,
                    SelectedObject = openModel,
                },
            };

            var olr = dlg.ShowDialog();
            if (olr == true)
            {
                model.PtnPb = openModel.PtnPb;
                // Rows whose 30 cells are all null are dropped, so an empty row added in the grid
                // does not become a zero-stake step.
                model.Amounts = openModel.Amounts.Where(w => w.Items.Any(b => b != null)).ToList();
                model.StepLoss = openModel.StepLoss;
                model.Reverse = openModel.Reverse;
                model.IsPlusProftBet = openModel.IsPlusProftBet;
            }

            return olr;
        }

        /// <summary>
        /// Number of layer cells per stake row; it sizes each TaltalinViewAmt array and the grid
        /// columns, and it must stay in step with the N01 to N30 properties.
        /// </summary>
        internal static int LSize = 30;

        /// <summary>
        /// Settings shown in the property dialog. Observable.SetValue stores each value and raises
        /// the change notification, and IDataErrorInfo validates the pattern text.
        /// </summary>
        public class TaltalinViewModel : Observable, IDataErrorInfo
        {
            /// <summary>
            /// Default pattern list, longest suffix first so the most specific pattern wins in
            /// GetNextBet.
            /// </summary>
            string ptnPb = "PBBPPBP-B:PBBPPB-B:PBBP-B:PBB-B";

            [Browsable(false)]
            [Category("설정")]
            [DisplayName("패턴")]
            [AutoUpdateText]
            [Font("Arial", double.NaN, 500, FontSize = 16)]
            public string PtnPb
            {
                get => ptnPb;
                // Upper-cases the input, so "pb-b" is stored as "PB-B" and passes the pattern
                // validation; null stays null.
                set => SetValue(ref ptnPb, value?.ToUpper(), nameof(PtnPb));
            }

            List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();

            /// <summary>
            /// Stake table edited as a grid, one row per step and one column per layer, with
            /// columns taken from AmtColumns.
            /// </summary>
            [Category("설정")]
            [DisplayName("금액")]
            [Height(500, 300, 900)]
            [ColumnsProperty("AmtColumns")]
            public List<TaltalinViewAmt> Amounts
            {
                get => amounts;
                set => SetValue(ref amounts, value, nameof(Amounts));
            }

            /// <summary>
            /// Thirty grid columns bound to N01 to N30, headed "1차" to "30차", formatted with
            /// thousands separators and up to ten decimals.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable.Range(1, LSize)
                .Select(i => new Column(string.Format("N{0:00}", i), $"{i}차", "#,##0.##########", "80", 'R', false, $"N{i:00}"))
                .ToArray();

            bool stepLoss;

            /// <summary>
            /// Backing value for StepLoss, read by VerifyBett on every loss.
            /// </summary>
            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss
            {
                get => stepLoss;
                set => SetValue(ref stepLoss, value, nameof(StepLoss));
            }

            bool isPlusProftBet;

            /// <summary>
            /// Backing value for IsPlusProftBet, read by VerifyBett on every win.
            /// </summary>
            [Category("설정")]
            [DisplayName("수익시 1차수만 베팅")]
            public bool IsPlusProftBet
            {
                get => isPlusProftBet;
                set => SetValue(ref isPlusProftBet, value, nameof(IsPlusProftBet));
            }

            bool reverse;
            /// <summary>
            /// Backing value for Reverse, read by CanBetting after the pattern match.
            /// </summary>
            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse
            {
                get => reverse;
                set => SetValue(ref reverse, value, nameof(Reverse));
            }

            /// <summary>
            /// Validates only PtnPb: one or more entries of P/B/T letters, a dash and one letter,
            /// joined by colons. "PB-P:B-B" passes, while "PB-PB" and a trailing colon fail. Other
            /// columns report no error.
            /// </summary>
            [Browsable(false)]
            string IDataErrorInfo.this[string columnName] => columnName switch
            {
                nameof(PtnPb) => Regex.IsMatch(PtnPb, @"^[PBT]+-[PBT](:[PBT]+-[PBT])*$") ? null : "P-P:B-B:PB-P와 같은 패턴 형식을 입력하세요.",
                _ => null,
            };

            /// <summary>
            /// Reports the pattern error as the object-level error, so the dialog sees the model as
            /// invalid whenever the pattern text fails.
            /// </summary>
            string IDataErrorInfo.Error => ((IDataErrorInfo)this)[nameof(PtnPb)];
        }

        /// <summary>
        /// One stake row of LSize nullable cells, exposed to the grid as N01 to N30 with a color
        /// property per cell.
        /// </summary>
        public class TaltalinViewAmt : Observable
        {
            /// <summary>
            /// A new row starts with all cells null, so until a stake is entered its Count is 0.
            /// </summary>
            public TaltalinViewAmt() => Items = new double?[BettPatternG1.LSize];

            /// <summary>
            /// Copies up to LSize values and fills the rest with null; longer input is truncated
            /// and the array argument is not kept.
            /// </summary>
            public TaltalinViewAmt(double?[] items)
            {
                Items = new double?[BettPatternG1.LSize];
                for (int i = 0; i < BettPatternG1.LSize; i++)
                {
                    if (items.Length > i)
                        Items[i] = items[i];
                    else
                        Items[i] = null;
                }
            }
            /// <summary>
            /// Backing array of the row; the N properties write into its elements by reference
            /// through SetValue.
            /// </summary>
            internal double?[] Items { get; private set; }

            /// <summary>
            /// Layers usable by the strategy: cells counted from the first up to the first null, so
            /// [100, null, 300] has Count 1.
            /// </summary>
            [Browsable(false)]
            public int Count => Items.TakeWhile(w => w != null).Count();

            /// <summary>
            /// Returns null for any index at or past Count, even when a later cell holds a value; a
            /// negative index reaches Items and throws.
            /// </summary>
            [Browsable(false)]
            public double? this[int index] => index < Count ? Items[index] : null;

            /// <summary>
            /// Each setter also raises the matching color property so the grid repaints that cell.
            /// </summary>
            [DisplayName("1차")]
            public double? N01 { get => Items[0]; set { SetValue(ref Items[0], value, nameof(N01)); RaisePropertyChanged(nameof(N01Color)); } }

            /// <summary>
            /// Cell color: null gives Lavender, a value below 1000 gives Honeydew (500 does), and
            /// anything else gives White (1000 does).
            /// </summary>
            public System.Windows.Media.Brush N01Color => N01 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("2차")]
            public double? N02 { get => Items[1]; set { SetValue(ref Items[1], value, nameof(N02)); RaisePropertyChanged(nameof(N02Color)); } }

            public System.Windows.Media.Brush N02Color => N02 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("3차")]
            public double? N03 { get => Items[2]; set { SetValue(ref Items[2], value, nameof(N03)); RaisePropertyChanged(nameof(N03Color)); } }

            public System.Windows.Media.Brush N03Color => N03 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("4차")]
            public double? N04 { get => Items[3]; set { SetValue(ref Items[3], value, nameof(N04)); RaisePropertyChanged(nameof(N04Color)); } }

            public System.Windows.Media.Brush N04Color => N04 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("5차")]
            public double? N05 { get => Items[4]; set { SetValue(ref Items[4], value, nameof(N05)); RaisePropertyChanged(nameof(N05Color)); } }

            public System.Windows.Media.Brush N05Color => N05 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("6차")]
            public double? N06 { get => Items[5]; set { SetValue(ref Items[5], value, nameof(N06)); RaisePropertyChanged(nameof(N06Color)); } }

            public System.Windows.Media.Brush N06Color => N06 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("7차")]
            public double? N07 { get => Items[6]; set { SetValue(ref Items[6], value, nameof(N07)); RaisePropertyChanged(nameof(N07Color)); } }

            public System.Windows.Media.Brush N07Color => N07 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("8차")]
            public double? N08 { get => Items[7]; set { SetValue(ref Items[7], value, nameof(N08)); RaisePropertyChanged(nameof(N08Color)); } }

            public System.Windows.Media.Brush N08Color => N08 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("9차")]
            public double? N09 { get => Items[8]; set { SetValue(ref Items[8], value, nameof(N09)); RaisePropertyChanged(nameof(N09Color)); } }

            public System.Windows.Media.Brush N09Color => N09 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("10차")]
            public double? N10 { get => Items[9]; set { SetValue(ref Items[9], value, nameof(N10)); RaisePropertyChanged(nameof(N10Color)); } }

            public System.Windows.Media.Brush N10Color => N10 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("11차")]
            public double? N11 { get => Items[10]; set { SetValue(ref Items[10], value, nameof(N11)); RaisePropertyChanged(nameof(N11Color)); } }

            public System.Windows.Media.Brush N11Color => N11 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("12차")]
            public double? N12 { get => Items[11]; set { SetValue(ref Items[11], value, nameof(N12)); RaisePropertyChanged(nameof(N12Color)); } }

            public System.Windows.Media.Brush N12Color => N12 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("13차")]
            public double? N13 { get => Items[12]; set { SetValue(ref Items[12], value, nameof(N13)); RaisePropertyChanged(nameof(N13Color)); } }

            public System.Windows.Media.Brush N13Color => N13 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("14차")]
            public double? N14 { get => Items[13]; set { SetValue(ref Items[13], value, nameof(N14)); RaisePropertyChanged(nameof(N14Color)); } }

            public System.Windows.Media.Brush N14Color => N14 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("15차")]
            public double? N15 { get => Items[14]; set { SetValue(ref Items[14], value, nameof(N15)); RaisePropertyChanged(nameof(N15Color)); } }

            public System.Windows.Media.Brush N15Color => N15 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("16차")]
            public double? N16 { get => Items[15]; set { SetValue(ref Items[15], value, nameof(N16)); RaisePropertyChanged(nameof(N16Color)); } }

            public System.Windows.Media.Brush N16Color => N16 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("17차")]
            public double? N17 { get => Items[16]; set { SetValue(ref Items[16], value, nameof(N17)); RaisePropertyChanged(nameof(N17Color)); } }

            public System.Windows.Media.Brush N17Color => N17 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("18차")]
            public double? N18 { get => Items[17]; set { SetValue(ref Items[17], value, nameof(N18)); RaisePropertyChanged(nameof(N18Color)); } }

            public System.Windows.Media.Brush N18Color => N18 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("19차")]
            public double? N19 { get => Items[18]; set { SetValue(ref Items[18], value, nameof(N19)); RaisePropertyChanged(nameof(N19Color)); } }

            public System.Windows.Media.Brush N19Color => N19 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("20차")]
            public double? N20 { get => Items[19]; set { SetValue(ref Items[19], value, nameof(N20)); RaisePropertyChanged(nameof(N20Color)); } }

            public System.Windows.Media.Brush N20Color => N20 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("21차")]
            public double? N21 { get => Items[20]; set { SetValue(ref Items[20], value, nameof(N21)); RaisePropertyChanged(nameof(N21Color)); } }

            public System.Windows.Media.Brush N21Color => N21 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("22차")]
            public double? N22 { get => Items[21]; set { SetValue(ref Items[21], value, nameof(N22)); RaisePropertyChanged(nameof(N22Color)); } }

            public System.Windows.Media.Brush N22Color => N22 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("23차")]
            public double? N23 { get => Items[22]; set { SetValue(ref Items[22], value, nameof(N23)); RaisePropertyChanged(nameof(N23Color)); } }

            public System.Windows.Media.Brush N23Color => N23 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("24차")]
            public double? N24 { get => Items[23]; set { SetValue(ref Items[23], value, nameof(N24)); RaisePropertyChanged(nameof(N24Color)); } }

            public System.Windows.Media.Brush N24Color => N24 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("25차")]
            public double? N25 { get => Items[24]; set { SetValue(ref Items[24], value, nameof(N25)); RaisePropertyChanged(nameof(N25Color)); } }

            public System.Windows.Media.Brush N25Color => N25 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("26차")]
            public double? N26 { get => Items[25]; set { SetValue(ref Items[25], value, nameof(N26)); RaisePropertyChanged(nameof(N26Color)); } }

            public System.Windows.Media.Brush N26Color => N26 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("27차")]
            public double? N27 { get => Items[26]; set { SetValue(ref Items[26], value, nameof(N27)); RaisePropertyChanged(nameof(N27Color)); } }

            public System.Windows.Media.Brush N27Color => N27 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("28차")]
            public double? N28 { get => Items[27]; set { SetValue(ref Items[27], value, nameof(N28)); RaisePropertyChanged(nameof(N28Color)); } }

            public System.Windows.Media.Brush N28Color => N28 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            [DisplayName("29차")]
            public double? N29 { get => Items[28]; set { SetValue(ref Items[28], value, nameof(N29)); RaisePropertyChanged(nameof(N29Color)); } }

            public System.Windows.Media.Brush N29Color => N29 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };

            /// <summary>
            /// Last layer cell, index LSize - 1; adding layers needs a new N property and color
            /// pair as well as a larger LSize.
            /// </summary>
            [DisplayName("30차")]
            public double? N30 { get => Items[29]; set { SetValue(ref Items[29], value, nameof(N30)); RaisePropertyChanged(nameof(N30Color)); } }

            public System.Windows.Media.Brush N30Color => N30 switch { null => System.Windows.Media.Brushes.Lavender, < 1000 => System.Windows.Media.Brushes.Honeydew, _ => System.Windows.Media.Brushes.White };
        }
    }
}
