/*
 * Turns a baccarat shoe string into player or banker bets and stake sizes. Each call to CanBetting
 * or VerifyBett reloads the shoe from the "Shoe2" option and drops ties. UpdatePB then rebuilds
 * the static _data tables, which predict each hand from the one three places earlier and pack
 * hit/miss results into groups of three. CanBetting matches the latest group against the O/X rules
 * in PtnPb, takes the stake from the Amounts grid at LevStep and LevLayer, and queues the bet;
 * VerifyBett dequeues it, books profit and moves the step and layer. Burned re-enables betting for
 * a new shoe, and ShowOptionDialog edits the TaltalinViewModel settings in a property grid.
 */
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;
using PropertyTools;
using PropertyTools.DataAnnotations;
using PropertyTools.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Evolution
{
    /// <summary>
    /// 정.역(OX)패턴 - 3매 묶음 베팅 패턴 구현
    /// </summary>
    public class BettPatternWinLose3 : BettPatternBase, IBettPattern
    {
        public const string PT = "정/역(OX)패턴-3매묶음";                   //패턴이름

        // 패턴설정
        private int GameCount = 0;
        /// <summary>
        /// Holds every setting; the public properties below forward to it, and ShowOptionDialog
        /// writes values back into it only when the dialog closes with OK.
        /// </summary>
        private readonly TaltalinViewModel model = new TaltalinViewModel();
        /// <summary>
        /// Game id of the last round CanBetting decided; a repeated call with the same gid returns
        /// (null, "") at once, so one game never queues two bets. It is left unchanged when the
        /// round is outside the start/finish window or betting is paused, so those rounds are
        /// checked again if asked.
        /// </summary>
        private string prgid = "";
        /// <summary>
        /// Cleared by VerifyBett when a step's top layer is won while NextShoeWait is on; only
        /// Burned sets it again, so no bets are placed for the rest of that shoe.
        /// </summary>
        private bool toBett = true;
        /// <summary>
        /// Last complete group of three resolved Next1 results (true for O). Starts as three wins
        /// and keeps its old value when UpdatePB finds no complete group.
        /// </summary>
        private List<bool> PrevWinList = Enumerable.Repeat(true, 3).ToList();
        /// <summary>
        /// Last group of resolved results, holding one to three entries; CanBetting builds the
        /// string it matches against PtnPb from this list and PrevWinList according to BetLine.
        /// </summary>
        private List<bool> WinLoseList = Enumerable.Repeat(true, 3).ToList();

        /// <summary>
        /// Settings start at the TaltalinViewModel defaults with an empty Amounts grid, so NextAmount
        /// is 0 until rows are entered.
        /// </summary>
        public BettPatternWinLose3(string patternName) : base(patternName)
        {

        }

        #region //////// Overridden><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><><

        /// <summary>
        /// 패턴 타입 속성 (오버라이드)
        /// </summary>
        public override string PatternType => PT;

        /// <summary>
        /// 다음 베팅금액 속성 (오버라이드)
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    // Looks up the stake at row LevStep, column LevLayer of the Amounts grid.
                    // Example: rows [1000, 2000] and [3000]; LevStep 0 with LevLayer 1 gives 2000,
                    // while LevStep 2 gives 0 because only two rows exist.
                    var total = MaxLevStep;
                    if (total <= LevStep)
                    {
                        return 0.0;
                    }
                    var m = model.Amounts[LevStep];
                    // The row indexer returns null past the row's first empty cell, so a column
                    // beyond the filled length yields 0 instead of a later value.
                    var amt = m[LevLayer];
                    if (amt != null)
                    {
                        return amt.GetValueOrDefault();
                    }
                    else
                    {
                        return 0.0;
                    }
                }
                catch (Exception ex)
                {
                    // A negative index or any other lookup failure is logged and treated as no
                    // stake.
                    Console.WriteLine("[ ERROR ] {0}", ex);
                    return 0.0;
                }
            }
        }

        [JsonIgnore]
        public override int MaxLayer
        {
            get
            {
                // Number of filled leading cells in the current step's row; VerifyBett compares
                // LevLayer with it to decide when a step is complete. It is 0 once LevStep has
                // passed the last row.
                if (model.Amounts.Count <= LevStep)
                {
                    return 0;
                }
                return model.Amounts[LevStep].Count;
            }
        }

        /// <summary>
        /// 최대 베팅 단계 (설정 수)
        /// </summary>
        internal int MaxLevStep => model.Amounts.Count;

        /// <summary>
        /// Fixed number of stake cells per row; TaltalinViewAmt always allocates this many, and
        /// AmtColumns shows this many grid columns.
        /// </summary>
        internal static int LSize = 30;

        #endregion ////////////////////////////////////////////////////////////////////////////////////////

        #region //////// 패턴 Property 바인딩

        /// <summary>
        /// 베팅금액 설정
        /// </summary>
        public double?[][] Amounts
        {
            get
            {
                // Each row is cut at its first null, so a gap hides every value after it; only the
                // leading filled cells are returned.
                return model.Amounts.Select(s => s.Items.TakeWhile(w => w != null).ToArray()).ToArray();
            }
            set
            {
                // Rows are rebuilt as TaltalinViewAmt, padding each to LSize cells with null and
                // dropping values beyond the thirtieth.
                model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList();
            }
        }

        /// <summary>
        /// 패턴 설정
        /// </summary>
        public string PtnPb
        {
            // Reads and writes go straight through to model, so changes from the dialog are seen
            // by the next CanBetting call.
            get => model.PtnPb;
            set => model.PtnPb = value;
        }

        public bool StepLoss
        {
            get => model.StepLoss;
            set => model.StepLoss = value;
        }

        public override bool Reverse
        {
            get => model.Reverse;
            set => model.Reverse = value;
        }

        public int StartCnt
        {
            get => model.StartCnt;
            set => model.StartCnt = value;
        }

        public int FinishCnt
        {
            get => model.FinishCnt;
            set => model.FinishCnt = value;
        }

        public int BetLine
        {
            get => model.BetLine;
            set => model.BetLine = value;
        }

        public bool NextShoeWait
        {
            get => model.NextShoeWait;
            set => model.NextShoeWait = value;
        }

        public int AlramLev
        {
            get => model.AlramLev;
            set => model.AlramLev = value;
        }

        #endregion ////////////////////////////////////////////////////////////////////////////////////////

        #region //////// Property Model Define

        /// <summary>
        /// 패턴설정 뷰모델
        /// </summary>
        public class TaltalinViewModel : Observable, System.ComponentModel.IDataErrorInfo
        {
            /// <summary>
            /// Default rules: after two O results bet against the Next1 prediction (X), after two X
            /// results follow it (O). The setter uppercases input, and the IDataErrorInfo indexer
            /// checks the format.
            /// </summary>
            private string ptnPb = "OO-X:XX-O";

            [Category("설정")]
            [DisplayName("패턴")]
            [AutoUpdateText]
            [Font(FontSize = 16.0)]
            public string PtnPb
            {
                get
                {
                    return this.ptnPb;
                }
                set
                {
                    SetValue(ref ptnPb, value?.ToUpper(), "PtnPb");
                }
            }

            /// <summary>
            /// One TaltalinViewAmt per step; LevStep selects the row and LevLayer the column.
            /// </summary>
            private List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();

            [Category("설정")]
            [DisplayName("금액")]
            [ColumnsProperty("AmtColumns")]
            [Height(500, 300, 900)]
            public List<TaltalinViewAmt> Amounts
            {
                get
                {
                    return this.amounts;
                }
                set
                {
                    SetValue(ref amounts, value, "Amounts");
                }
            }

            /// <summary>
            /// One grid column per cell, N01 to N30, headed by its 1-based position and bound to
            /// the property of the same name.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable.Range(1, LSize).Select(i =>
                   new Column($"N{i:00}", $"{i}차", "#,##0.##########", "80", 'R', false, $"N{i:00}")).ToArray();

            /// <summary>
            /// When true, a miss clears every layer won in the current step, so VerifyBett moves
            /// straight to the next step instead of first giving back one layer.
            /// </summary>
            private bool stepLoss = false;

            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss
            {
                get => this.stepLoss;
                set => SetValue(ref this.stepLoss, value, "StepLoss");
            }

            /// <summary>
            /// CanBetting swaps P and B on the final pick when this is set, after the O/X rule has
            /// chosen.
            /// </summary>
            private bool reverse = false;

            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse
            {
                get => this.reverse;
                set => SetValue(ref this.reverse, value, "Reverse");
            }

            /// <summary>
            /// Inclusive lower bound on the tie-free hand count: CanBetting bets only when StartCnt
            /// &lt;= GameCount &lt;= FinishCnt, so with 7 the first possible bet comes when seven
            /// hands are on record.
            /// </summary>
            private int startCnt = 7;

            [Category("설정")]
            [DisplayName("시작판수")]
            public int StartCnt
            {
                get => startCnt;
                set => SetValue(ref startCnt, value, "StartCnt");
            }

            /// <summary>
            /// Inclusive upper bound checked with StartCnt; with 60, the 61st tie-free hand and
            /// later get no bet.
            /// </summary>
            private int finishCnt = 60;

            [Category("설정")]
            [DisplayName("종료판수")]
            public int FinishCnt
            {
                get => finishCnt;
                set => SetValue(ref finishCnt, value, "FinishCnt");
            }

            /// <summary>
            /// Chooses which recent results form the string matched against PtnPb: 3 uses the
            /// current group when it has two results, 2 pairs the last result of the previous full
            /// group with a one-result current group, and 1 uses the last two of a just-completed
            /// group. Any other value or group length gives an empty string and no bet.
            /// </summary>
            private int betLine = 3;

            [Category("설정")]
            [DisplayName("베팅줄")]
            public int BetLine
            {
                get => betLine;
                set => SetValue(ref betLine, value, "BetLine");
            }

            /// <summary>
            /// When true, winning a step's top layer pauses betting until Burned is called for a
            /// new shoe.
            /// </summary>
            private bool nextShoeWait = true;

            [Category("설정")]
            [DisplayName("적중시 다음슈 대기")]
            public bool NextShoeWait
            {
                get => this.nextShoeWait;
                set => SetValue(ref this.nextShoeWait, value, "NextShoeWait");
            }

            /// <summary>
            /// VerifyBett speaks an alert when a miss raises the 1-based step number to exactly
            /// this value; with 8, it fires as LevStep goes from 6 to 7.
            /// </summary>
            private int alramLev = 8;

            [Category("설정")]
            [DisplayName("마틴알람")]
            public int AlramLev
            {
                get => alramLev;
                set => SetValue(ref alramLev, value, "AlramLev");
            }

            [Browsable(false)]
            string System.ComponentModel.IDataErrorInfo.this[string columnName]
            {
                get
                {
                    // Valid patterns are colon-separated rules of one or more O/X, a dash and a
                    // single O/X, such as OO-X:XX-O; a null return means no error.
                    if (columnName == nameof(PtnPb))
                        return (Regex.IsMatch(PtnPb, @"^[OX]+-[OX](:[OX]+-[OX])*$") ? null : "O-X:O-O:XX-O와 같은 패턴 형식을 입력하세요.");
                    return null;
                }
            }
            /// <summary>
            /// The object-level error reports the same PtnPb check, the only property validated.
            /// </summary>
            string System.ComponentModel.IDataErrorInfo.Error => ((System.ComponentModel.IDataErrorInfo)this)[nameof(PtnPb)];
        }
        #endregion

        #region  //////// TaltalinViewAmt ^^^^^^^^^^^^^

        /// <summary>
        /// One row of stakes with exactly LSize cells; N01 to N30 expose the cells by position for
        /// the grid.
        /// </summary>
        public class TaltalinViewAmt : Observable
        {
            public TaltalinViewAmt()
            {
                Items = new double?[LSize];
            }

            public TaltalinViewAmt(double?[] items)
            {
                // Shorter arrays are padded with null and longer ones cut at LSize entries.
                Items = new double?[LSize];
                for (int i = 0; i < LSize; i++)
                {
                    if (items.Length > i)
                    {
                        Items[i] = items[i];
                    }
                    else
                    {
                        Items[i] = null;
                    }
                }
            }

            [DisplayName("1차")]
            public double? N01 { get => Items[0]; set { SetValue(ref Items[0], value); RaisePropertyChanged("N01Color"); } }
            [DisplayName("2차")]
            public double? N02 { get => Items[1]; set { SetValue(ref Items[1], value); RaisePropertyChanged("N02Color"); } }
            [DisplayName("3차")]
            public double? N03 { get => Items[2]; set { SetValue(ref Items[2], value); RaisePropertyChanged("N03Color"); } }
            [DisplayName("4차")]
            public double? N04 { get => Items[3]; set { SetValue(ref Items[3], value); RaisePropertyChanged("N04Color"); } }
            [DisplayName("5차")]
            public double? N05 { get => Items[4]; set { SetValue(ref Items[4], value); RaisePropertyChanged("N05Color"); } }
            [DisplayName("6차")]
            public double? N06 { get => Items[5]; set { SetValue(ref Items[5], value); RaisePropertyChanged("N06Color"); } }
            [DisplayName("7차")]
            public double? N07 { get => Items[6]; set { SetValue(ref Items[6], value); RaisePropertyChanged("N07Color"); } }
            [DisplayName("8차")]
            public double? N08 { get => Items[7]; set { SetValue(ref Items[7], value); RaisePropertyChanged("N08Color"); } }
            [DisplayName("9차")]
            public double? N09 { get => Items[8]; set { SetValue(ref Items[8], value); RaisePropertyChanged("N09Color"); } }
            [DisplayName("10차")]
            public double? N10 { get => Items[9]; set { SetValue(ref Items[9], value); RaisePropertyChanged("N10Color"); } }
            [DisplayName("11차")]
            public double? N11 { get => Items[10]; set { SetValue(ref Items[10], value); RaisePropertyChanged("N11Color"); } }
            [DisplayName("12차")]
            public double? N12 { get => Items[11]; set { SetValue(ref Items[11], value); RaisePropertyChanged("N12Color"); } }
            [DisplayName("13차")]
            public double? N13 { get => Items[12]; set { SetValue(ref Items[12], value); RaisePropertyChanged("N13Color"); } }
            [DisplayName("14차")]
            public double? N14 { get => Items[13]; set { SetValue(ref Items[13], value); RaisePropertyChanged("N14Color"); } }
            [DisplayName("15차")]
            public double? N15 { get => Items[14]; set { SetValue(ref Items[14], value); RaisePropertyChanged("N15Color"); } }
            [DisplayName("16차")]
            public double? N16 { get => Items[15]; set { SetValue(ref Items[15], value); RaisePropertyChanged("N16Color"); } }
            [DisplayName("17차")]
            public double? N17 { get => Items[16]; set { SetValue(ref Items[16], value); RaisePropertyChanged("N17Color"); } }
            [DisplayName("18차")]
            public double? N18 { get => Items[17]; set { SetValue(ref Items[17], value); RaisePropertyChanged("N18Color"); } }
            [DisplayName("19차")]
            public double? N19 { get => Items[18]; set { SetValue(ref Items[18], value); RaisePropertyChanged("N19Color"); } }
            [DisplayName("20차")]
            public double? N20 { get => Items[19]; set { SetValue(ref Items[19], value); RaisePropertyChanged("N20Color"); } }
            [DisplayName("21차")]
            public double? N21 { get => Items[20]; set { SetValue(ref Items[20], value); RaisePropertyChanged("N21Color"); } }
            [DisplayName("22차")]
            public double? N22 { get => Items[21]; set { SetValue(ref Items[21], value); RaisePropertyChanged("N22Color"); } }
            [DisplayName("23차")]
            public double? N23 { get => Items[22]; set { SetValue(ref Items[22], value); RaisePropertyChanged("N23Color"); } }
            [DisplayName("24차")]
            public double? N24 { get => Items[23]; set { SetValue(ref Items[23], value); RaisePropertyChanged("N24Color"); } }
            [DisplayName("25차")]
            public double? N25 { get => Items[24]; set { SetValue(ref Items[24], value); RaisePropertyChanged("N25Color"); } }
            [DisplayName("26차")]
            public double? N26 { get => Items[25]; set { SetValue(ref Items[25], value); RaisePropertyChanged("N26Color"); } }
            [DisplayName("27차")]
            public double? N27 { get => Items[26]; set { SetValue(ref Items[26], value); RaisePropertyChanged("N27Color"); } }
            [DisplayName("28차")]
            public double? N28 { get => Items[27]; set { SetValue(ref Items[27], value); RaisePropertyChanged("N28Color"); } }
            [DisplayName("29차")]
            public double? N29 { get => Items[28]; set { SetValue(ref Items[28], value); RaisePropertyChanged("N29Color"); } }
            [DisplayName("30차")]
            public double? N30 { get => Items[29]; set { SetValue(ref Items[29], value); RaisePropertyChanged("N30Color"); } }

            /// <summary>
            /// Cell background: Lavender when empty, Honeydew below 1000, White for 1000 and above.
            /// </summary>
            public Brush N01Color => N01 == null ? Brushes.Lavender : (N01 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N02Color => N02 == null ? Brushes.Lavender : (N02 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N03Color => N03 == null ? Brushes.Lavender : (N03 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N04Color => N04 == null ? Brushes.Lavender : (N04 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N05Color => N05 == null ? Brushes.Lavender : (N05 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N06Color => N06 == null ? Brushes.Lavender : (N06 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N07Color => N07 == null ? Brushes.Lavender : (N07 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N08Color => N08 == null ? Brushes.Lavender : (N08 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N09Color => N09 == null ? Brushes.Lavender : (N09 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N10Color => N10 == null ? Brushes.Lavender : (N10 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N11Color => N11 == null ? Brushes.Lavender : (N11 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N12Color => N12 == null ? Brushes.Lavender : (N12 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N13Color => N13 == null ? Brushes.Lavender : (N13 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N14Color => N14 == null ? Brushes.Lavender : (N14 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N15Color => N15 == null ? Brushes.Lavender : (N15 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N16Color => N16 == null ? Brushes.Lavender : (N16 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N17Color => N17 == null ? Brushes.Lavender : (N17 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N18Color => N18 == null ? Brushes.Lavender : (N18 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N19Color => N19 == null ? Brushes.Lavender : (N19 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N20Color => N20 == null ? Brushes.Lavender : (N20 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N21Color => N21 == null ? Brushes.Lavender : (N21 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N22Color => N22 == null ? Brushes.Lavender : (N22 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N23Color => N23 == null ? Brushes.Lavender : (N23 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N24Color => N24 == null ? Brushes.Lavender : (N24 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N25Color => N25 == null ? Brushes.Lavender : (N25 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N26Color => N26 == null ? Brushes.Lavender : (N26 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N27Color => N27 == null ? Brushes.Lavender : (N27 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N28Color => N28 == null ? Brushes.Lavender : (N28 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N29Color => N29 == null ? Brushes.Lavender : (N29 < 1000 ? Brushes.Honeydew : Brushes.White);
            public Brush N30Color => N30 == null ? Brushes.Lavender : (N30 < 1000 ? Brushes.Honeydew : Brushes.White);

            /// <summary>
            /// Backing cells for N01 to N30; the setters write array elements in place through ref.
            /// </summary>
            internal double?[] Items { get; private set; }

            /// <summary>
            /// Counts cells only up to the first null, so [1000, null, 3000] has Count 1 and
            /// MaxLayer treats the row as one layer.
            /// </summary>
            [Browsable(false)]
            public int Count => Items.TakeWhile(w => w != null).Count();

            /// <summary>
            /// Indexes at or past Count return null even when a later cell holds a value; a
            /// negative index throws.
            /// </summary>
            [Browsable(false)]
            public double? this[int index] => (index < Count ? Items[index] : null);

        }

        #endregion  ////////////////////////////////////


        #region //////// 다음 베팅 패턴 알고리즘 ///^^/////////////////////////////////////////

        /// <summary>
        /// Maps a side to its opposite; any character other than P or B throws
        /// KeyNotFoundException, which is why ties are removed from the shoe before UpdatePB runs.
        /// </summary>
        private static Dictionary<char, char> pb2pb = new Dictionary<char, char>()
        {
            {'P' , 'B' },
            { 'B' , 'P' },
        };

        /// <summary>
        /// Turns each four-character 0/1 code from Code0 into a two-character 0/1 code; UpdatePB
        /// reads the first character for the second hand of a group and the second character for
        /// the third.
        /// </summary>
        private static Dictionary<string, string> d42d2 = new Dictionary<string, string>()
        {
            {"0000", "00"},
            {"0001", "11"},
            {"0010", "01"},
            {"0011", "10"},
            {"0100", "10"},
            {"0101", "01"},
            {"0110", "11"},
            {"0111", "00"},
            {"1000", "11"},
            {"1001", "00"},
            {"1010", "10"},
            {"1011", "01"},
            {"1100", "01"},
            {"1101", "10"},
            {"1110", "00"},
            {"1111", "11"},
        };

        /// <summary>
        /// Combines a side with one bit: 1 keeps the side, 0 switches it.
        /// </summary>
        private static Dictionary<string, char> pxbx = new Dictionary<string, char>()
        {
            {"P1", 'P' },
            {"P0", 'B' },
            {"B0", 'P' },
            {"B1", 'B' }
        };


        /// <summary>
        /// ab is a shoe result and ba its opposite, filled only in Next0; pb is a predicted side;
        /// ox is O when the targeted hand matched the prediction (ba in Next0, pb elsewhere), X
        /// when not, and null while that hand is undealt.
        /// </summary>
        private class NextItem
        {
            public char ab { get; set; }
            public char ba { get; set; }
            public char? ox { get; set; }
            public char? pb { get; set; }
        }

        /// <summary>
        /// Tables that UpdatePB rebuilds from scratch on every call; each list is replaced, never
        /// appended to.
        /// </summary>
        private class Data
        {
            /// <summary>
            /// Tie-free shoe results in deal order, one P or B per hand.
            /// </summary>
            public List<char> Shoe { get; set; } = new List<char>();

            /// <summary>
            /// One entry per hand, using the opposite side as the prediction for the hand three
            /// places later.
            /// </summary>
            public List<NextItem> Next0 { get; set; } = new List<NextItem>();

            public List<string> Wltv0 { get; set; } = new List<string>();

            /// <summary>
            /// Four-character 0/1 codes, one per group of three from the third group on, built from
            /// Next0 hits.
            /// </summary>
            public List<string> Code0 { get; set; } = new List<string>();

            /// <summary>
            /// Predictions that drive betting: entry k belongs to hand k+3 and targets hand k+6.
            /// </summary>
            public List<NextItem> Next1 { get; set; } = new List<NextItem>();

            public List<string> Wltv1 { get; set; } = new List<string>();

            /// <summary>
            /// Next1 with every predicted side swapped, scored against the same hands.
            /// </summary>
            public List<NextItem> Next2 { get; set; } = new List<NextItem>();

            public List<string> Wltv2 { get; set; } = new List<string>();

            /// <summary>
            /// Hit figures over resolved Next1 entries; WinRate is a whole percent, e.g. 7 hits in
            /// 12 gives 58, and 0 when nothing is resolved.
            /// </summary>
            public double TotalCount => Next1.Where(w => w.ox != null).Count();

            public double WinCount => Next1.Where(w => w.ox == 'O').Count();

            public double WinRate => (TotalCount == 0 ? 0 : Math.Round(WinCount / TotalCount * 100.0, 0));
        }

        /// <summary>
        /// Static, so every instance of this pattern reads and overwrites the same tables;
        /// GetNextBet sees whatever shoe was loaded last by any instance.
        /// </summary>
        private static Data _data = new Data();

        /// <summary>
        /// Needs at least six hands so the Next1 entry for the coming hand exists. The PtnPb rules
        /// are tried in order, and the first whose left side fully matches wlist decides: O returns
        /// the Next1 side, X its opposite. The second item is that rule's O or X, or null when
        /// nothing matched.
        /// </summary>
        public (string, string) GetNextBet(string wlist)
        {
            if (this.GameCount < 6)
            {
                return (null, null);
            }
            List<string> list = this.PtnPb.Split(':').ToList();
            if (list == null || list.Count == 0)
            {
                return (null, null);
            }
            // Rules without exactly one dash are dropped silently.
            List<PtnBet<string, string>> rules = (from s in list
                                                  select s.Split('-') into s
                                                  where s.Length == 2
                                                  select new PtnBet<string, string>(s[0], s[1])).ToList();
            // The left side is used as a regex anchored at both ends, so OO matches only the
            // string OO; an empty wlist matches no rule the validator allows.
            var rx = rules.FirstOrDefault(p => Regex.IsMatch(wlist, "^" + p.ptn + "$"))?.bet;
            Console.WriteLine(">>>>>>>>>> NextBet: wlist=" + wlist + ", rx=" + rx + ", ptn=" + string.Join(", ", rules));
            // Next1 holds GameCount-3 entries and entry k targets hand k+6, so index GameCount-6
            // is the prediction for the hand about to be dealt; with 10 hands on record it is
            // entry 4, aimed at hand index 10.
            char? pb = _data.Next1[this.GameCount - 6].pb;
            if (rx == "O")
            {
                // A missing prediction becomes an empty string here, which CanBetting treats as no
                // bet.
                return (pb.ToString(), rx);
            }
            if (rx == "X")
            {
                // The opposite side of pb is chosen; a null pb fails both tests and falls through
                // to (null, null).
                if (pb == 'P')
                {
                    return ("B", rx);
                }
                if (pb == 'B')
                {
                    return ("P", rx);
                }
            }
            return (null, null);
        }

        #endregion ////////////////////////////////////////////////////////////////////////////////////////


        #region //////// Override 메서드 (CanBetting / VerifyBett / Burned / ShowOptionDialog)

        /// <summary>
        /// 베팅 가능 여부 판단 (오버라이드)
        /// </summary>
        /// <param name="tid"></param>
        /// <param name="gid"></param>
        /// <param name="opt"></param>
        /// <returns></returns>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                // A game id already decided here is not evaluated again.
                if (prgid == gid)
                {
                    return (null, "");
                }

                var tn = Utils.Tn(tid);

                // Any bet still queued from an earlier game is discarded, so VerifyBett only ever
                // sees the latest bet.
                BetsHist.Clear();
                // Ties are stripped, so GameCount and every table index count only P and B hands.
                var shoe2 = opt.ValueAs("Shoe2", "").Replace("T", "");
                GameCount = shoe2.Length;
                _data.Shoe = shoe2.ToList();
                // Must run before the lists below are read, since it refreshes PrevWinList and
                // WinLoseList from the new shoe.
                UpdatePB();
                var winlist = string.Concat(PrevWinList.Select(b => b ? "O" : "X"));
                var winlose = string.Concat(WinLoseList.Select(b => b ? "O" : "X"));
                Console.WriteLine("     >>>>>>>>>>>>>>  WinLoseList:{0} length={1} {2} length={3}", winlist, winlist.Length, winlose, winlose.Length);

                // 베팅 판수 체크
                if (StartCnt > GameCount || FinishCnt < GameCount)
                {
                    // prgid is not set on this path, so the same game is checked again if asked.
                    return (null, "베팅없음");
                }

                // 베팅 라인 필터
                winlose = BetLine switch
                {
                    3 when winlose.Length == 2 => winlose,
                    2 when winlist.Length == 3 && winlose.Length == 1 => $"{winlist.Substring(2, 1)}{winlose[0]}",
                    1 when winlist.Length == 3 && winlose.Length == 3 => winlist.Substring(1, 2),
                    _ => "",
                };

                // Example: resolved results O X X then O O give winlist OXX and winlose OO;
                // BetLine 3 keeps OO, while BetLine 2 and 1 both give an empty string because the
                // current group holds two results.
                Console.WriteLine("     >>>>>>>>>>>>>> betline={0}, wlist:{1}", BetLine, winlose);

                // Paused after a completed step with NextShoeWait; prgid is left unset here as
                // well.
                if (!this.toBett)
                {
                    return (null, "배팅없음");
                }

                // Read before the side is known; it reflects the step and layer left by the last
                // VerifyBett.
                var amt = this.NextAmount;

                // tmp is the side to bet and n the O/X rule that fired.
                var (tmp, n) = this.GetNextBet(winlose);

                n = (n == "O" ? "정" : (n == "X" ? "역" : "베팅없음"));

                if (n == null)
                {
                    this.prgid = gid;
                    return (null, n);
                }

                // Reverse is applied after the rule, so an X rule with Reverse on bets the side
                // Next1 predicted.
                if (Reverse)
                {
                    tmp = (tmp == "P" ? "B" : (tmp == "B" ? "P" : null));
                }

                // Anything but P or B, including the empty string from a missing prediction,
                // leaves hst null and ends the round with the label only.
                var hst = (tmp == "P" ? BetsState.CreatePlayer(amt) : (tmp == "B" ? BetsState.CreateBanker(amt) : null));

                if (hst == null || n == null)
                {
                    this.prgid = gid;
                    return (null, n);
                }

                hst.IsReal = opt.ValueAs<bool>("IsReal", false);
                hst.Betting = tmp; // 패턴에서 요청한 베팅
                // Recorded only once a bet is made, so a repeated call for this gid returns at
                // once.
                this.prgid = gid;
                Console.WriteLine($"[ {tn} ] {Utils.VtPBT(tmp)} {tmp} Betting => {amt} \u001B[33m({PatternName})");
                // Queued for VerifyBett, which dequeues it when the result arrives.
                BetsHist.Enqueue(hst);

                return (hst, n);

            }
            catch (Exception ex)
            {
                // Errors, such as an unexpected shoe character in UpdatePB, are logged and leave
                // prgid unchanged.
                Console.WriteLine($"[ ERROR - CanBetting ] {ex}");
            }

            return (null, "");
        }

        /// <summary>
        /// 베팅 히스토리 기록 (오버라이드)
        /// </summary>
        /// <param name="tid"></param>
        /// <param name="gid"></param>
        /// <param name="sts"></param>
        /// <param name="dealt"></param>
        /// <param name="opt"></param>
        /// <returns></returns>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            try
            {
                // Never set to true in this method, so a normal return always has false as its
                // second item.
                bool stop = false;

                // Reloads the shoe the same way as CanBetting, so the static tables include the
                // hand just dealt.
                var shoe2 = opt.ValueAs("Shoe2", "").Replace("T", "");
                GameCount = shoe2.Length;
                _data.Shoe = shoe2.ToList();
                UpdatePB();

                // No bet was queued for this game, so levels and profit stay as they are.
                if (BetsHist.Count == 0)
                {
                    return (true, false);
                }

                var tn = Utils.Tn(tid);
                var stat = BetsHist.Dequeue();

                stat.Verify(dealt);

                // A null or 0 result ends the round without changing step, layer or profit, and
                // the bet has already left the queue.
                if (stat.Result == null)
                {
                    return (true, false);
                }
                else if (stat.Result == 0)
                {
                    Console.WriteLine($"[ {tn} ] \u001B[100m>>> Tie");
                    return (true, false);
                }

                bool hit;

                // Result 1 counts as a hit, -1 as a miss, and any other value is logged and
                // handled as a miss.
                if (stat.Result is 1)
                {
                    hit = true;
                    Console.WriteLine($"[ {tn} ] \u001B[32m>>> Win!! {stat.Amount} => {stat.Payoff} ({PatternName})");
                }
                else if (stat.Result is -1)
                {
                    hit = false;
                    Console.WriteLine($"[ {tn} ] \u001B[31m>>> Lose... {stat.Amount} => 0 ({PatternName})");
                }
                else
                {
                    hit = false;
                    Console.WriteLine("[ ERROR ]\u001B[37;41m 베팅결과를 확인 할 수 없습니다.");
                }

                // Payoff minus stake; for example a Payoff of 1950 on a 1000 stake adds 950 to
                // Profit.
                var ret = stat.Payoff - stat.Amount;
                this.Profit += ret;
                Console.WriteLine($"[ ! {tn} ] 손익 = {this.Profit} | {PatternName}");

                if (hit)
                {
                    // A hit pushes one entry onto WinLayer before LevLayer is compared with
                    // MaxLayer.
                    WinLayer.Push(true);
                    Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");

                    // 단계의 목표 달성
                    if (LevLayer >= MaxLayer)
                    {
                        WinLayer.Clear(); // 1레이어로 돌아가기

                        LevStep = 0; // 각 스탭 재시작
                        Console.WriteLine($"[ {tn} | 목표달성 ] \u001B[46;37m 단계 초기화 {LevStep + 1}");

                        if (NextShoeWait)
                        {
                            // 다음 슈 대기 (샤드가 시작 될 때 까지)
                            toBett = false;
                        }
                    }
                }
                else
                {
                    // 실패
                    if (this.StepLoss)
                    {
                        WinLayer.Clear(); // 1레이어로 돌아가기
                    }

                    // With no layers to give back, a miss moves to the next stake row; otherwise
                    // it gives back one layer of the current step.
                    if (WinLayer.Count == 0)
                    {
                        this.LevStep++; // 패턴 상승

                        // Compares the 1-based step number, matching the step numbers printed in
                        // the logs.
                        if (this.LevStep + 1 == AlramLev)
                        {
                            Utils.Speak($"{tn} {AlramLev} 마틴 알림");
                        }

                        Console.WriteLine($"[ {tn} | 미적 ] \u001B[31m▲\u001B[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        WinLayer.Pop(); // 1차 감소

                        Console.WriteLine($"[ {tn} | 미적 ] \u001B[34m▼\u001B[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }

                    // Running past the last stake row wraps to step 0 with no layers.
                    if (this.LevStep >= this.MaxLevStep)
                    {
                        WinLayer.Clear(); // 1레이어로 돌아가기
                        this.LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]\u001B[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }
                Console.WriteLine($"[ {tn} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");

                // (true, false) after any settled bet; (false, false) only when an exception was
                // caught.
                return (true, stop);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[ ERROR - VerifyBett ] {0}", ex);
            }
            return (false, false);
        }

        /// <summary>
        /// 슈교체 처리 (오버라이드)
        /// </summary>
        /// <param name="tid"></param>
        /// <param name="gid"></param>
        /// <param name="opt"></param>
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            // Any new shoe lifts a NextShoeWait pause, whether or not ResetWhenBurn is set.
            if (!this.toBett)
            {
                this.toBett = true;
            }

            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");

            // With ResetWhenBurn, the round counter, step and layers restart; Profit and the
            // settings are kept.
            var resetWhenBurn = opt.ValueAs<bool>("ResetWhenBurn", false);

            if (resetWhenBurn)
            {
                Round = 0; // 베팅 회차 초기화 
                LevStep = 0; // 각 스탭 재시작 (1스탭/1레이어)
                WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        /// <summary>
        /// 패턴 옵션 창을 표시 (오버라이드)
        /// </summary>
        /// <returns>옵션창의 DialogResult (OK/Cancel)</returns>
        public override bool? ShowOptionDialog()
        {
            // The dialog edits a second model, and the settings are written back only when it
            // closes with OK.
            var model2 = new TaltalinViewModel()
            {
                PtnPb = this.model.PtnPb,
                Amounts = this.model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = this.model.StepLoss,
                Reverse = this.model.Reverse,
                StartCnt = this.model.StartCnt,
                FinishCnt = this.model.FinishCnt,
                BetLine = this.model.BetLine,
                AlramLev = this.model.AlramLev,
                NextShoeWait = this.model.NextShoeWait
            };

            // Creates WPF windows, so it must run on the UI thread; FindResource throws if
            // MaterialDesignPaper is not defined.
            var app = Application.Current;
            var dlg = new PropertyDialog()
            {
                Title = PatternName,
                Owner = app.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Resources = Application.Current.Resources,
                Background = app.FindResource("MaterialDesignPaper") as Brush,
                MinWidth = 300,
                Width = 300,
                PropertyControl =
                {
                    ControlFactory=CustomControlFactory.Instance,
                    TabVisibility = PropertyTools.Wpf.TabVisibility.Collapsed, // Tab 영역을 표시하지 않는다.
                    SelectedObject = model2
                }
            };
            var result = dlg.ShowDialog();

            if (result == true)
            {
                this.model.PtnPb = model2.PtnPb;
                // Rows left entirely empty are dropped, so MaxLevStep counts only rows with at
                // least one value; a row whose first cell is empty but later cells are filled is
                // kept yet has no layers.
                this.model.Amounts = model2.Amounts.Where(w => w.Items.Any(b => b != null)).ToList();
                this.model.StepLoss = model2.StepLoss;
                this.model.Reverse = model2.Reverse;
                this.model.StartCnt = model2.StartCnt;
                this.model.FinishCnt = model2.FinishCnt;
                this.model.BetLine = model2.BetLine;
                this.model.AlramLev = model2.AlramLev;
                this.model.NextShoeWait = model2.NextShoeWait;
            }
            // true on OK, false or null otherwise, as returned by ShowDialog.
            return result;
        }

        #endregion ////////////////////////////////////////////////////////////////////////////////////////


        /// <summary>
        /// Rebuilds every _data table from _data.Shoe, with each hand predicting the hand three
        /// places later. Next0 uses plain opposites, Code0 packs four Next0 hits into a code, Next1
        /// mixes opposites with bits from that code, and Next2 mirrors Next1. Finally the resolved
        /// Next1 hits are cut into threes to set PrevWinList and WinLoseList.
        /// </summary>
        private void UpdatePB()
        {
            var S = _data.Shoe.Count;

            var next0 = new List<NextItem>();
            for (int i = 0; i < S; i++)
            {
                char ab = _data.Shoe[i];
                // Throws for anything but P or B, ending the whole update.
                char ba = pb2pb[ab];
                next0.Add(new NextItem() { ab = ab, ba = ba });
            }
            var s = next0.Count;
            for (int i = 0; i < s; i++)
            {
                // Only hands whose target, three places later, has been dealt get an O or X; the
                // last three stay null.
                if (i + 3 < S)
                {
                    var next = _data.Shoe[i + 3];
                    var prev = next0[i].ba;
                    // O means the target hand came out opposite to this one. Example: shoe P B B B
                    // gives entry 0 an O, since hand 3 is B, the opposite of P.
                    next0[i] = new NextItem() { ab = next0[i].ab, ba = next0[i].ba, ox = next == prev ? 'O' : 'X' };
                }
            }

            _data.Next0 = next0;

            // Number of complete groups of three; 10 hands give 3.
            var a = (s - s % 3) / 3;
            var wltv0 = new List<string>();
            // The last complete group is skipped because its targets are not all dealt; a group
            // counts as a win when any of its three hit.
            for (int n = 0; n < a - 1; n++)
            {
                var wl = Enumerable.Range(0, 3).Any(k => next0[n * 3 + k].ox == 'O');
                wltv0.Add(wl ? "승" : "패");
            }
            _data.Wltv0 = wltv0;

            var code0 = new List<string>();
            // One code per group from the third group on; the group starting at i uses Next0 hits
            // at i-6 to i-3, all resolved since i < S. Example: i = 6 reads entries 0 to 3, and
            // hits O X X O give 1001.
            for (int i = 6; i < S; i += 3)
            {
                var code = string.Join("", Enumerable.Range(0, 4).Select(k =>
                {
                    var c = next0[i - 3 + (k - 3)].ox;
                    var v = c == 'O';
                    return (v ? '1' : '0');
                }));
                code0.Add(code);
            }
            _data.Code0 = code0;

            var ab1 = new List<NextItem>();
            // Next1 starts at hand 3, so its entry k belongs to hand k+3.
            for (int i = 3; i < s; i++)
            {
                // Group index minus one: hands 3 to 5 use code 0, hands 6 to 8 use code 1.
                var test = (i - i % 3 - 3) / 3;
                var code = (code0.Count > test ? code0[test] : null);
                var code2 = (string.IsNullOrEmpty(code) ? null : d42d2[code]);
                char? pbValue = null;
                char? pxbxValue = null;
                // The first hand of each group always predicts the opposite side; the second and
                // third pass that opposite through pxbx with a bit from the group's two-character
                // code.
                if (i % 3 == 0)
                {
                    pbValue = next0[i].ba;
                }
                else
                {
                    var tmp = i % 3 - 1;
                    // When Code0 has no code for this group yet, the prediction stays null.
                    if (code2 != null)
                    {
                        var key = $"{next0[i].ba}{code2[tmp]}";
                        pbValue = pxbx[key];
                    }
                }
                if (pbValue != null)
                {
                    // Scored only once hand i+3 has been dealt.
                    if (i + 3 < S)
                    {
                        var tmp = _data.Shoe[i + 3];
                        pxbxValue = (tmp == pbValue ? 'O' : 'X');
                    }
                }
                ab1.Add(new NextItem() { pb = pbValue, ox = pxbxValue });
            }
            _data.Next1 = ab1;

            var wltv1 = new List<string>();
            // Covers only the groups of Next1 whose targets have all been dealt.
            for (int n = 0; n < a - 2; n++)
            {
                var wl = Enumerable.Range(0, 3).Any(k => ab1[n * 3 + k].ox == 'O');
                wltv1.Add(wl ? "승" : "패");
            }
            _data.Wltv1 = wltv1;

            var s2 = ab1.Count;
            var next2 = new List<NextItem>();
            for (int i = 0; i < s2; i++)
            {
                var pb1Value = ab1[i].pb;
                char? pb1ValueNext = null;
                char? pb1OxValue = null;
                if (pb1Value != null)
                {
                    // Flips the Next1 side and scores it against the same target hand, shoe
                    // position i+6.
                    pb1ValueNext = pb2pb[pb1Value.Value];
                    if (i + 6 < S)
                    {
                        if (pb1ValueNext != null)
                        {
                            var tmp = _data.Shoe[i + 6];
                            pb1OxValue = tmp == pb1ValueNext ? 'O' : 'X';
                        }
                    }
                }
                next2.Add(new NextItem() { pb = pb1ValueNext, ox = pb1OxValue });
            }
            _data.Next2 = next2;

            var wltv2 = new List<string>();
            for (int n = 0; n < a - 2; n++)
            {
                var wl = Enumerable.Range(0, 3).Any(k => next2[n * 3 + k].ox == 'O');
                wltv2.Add(wl ? "승" : "패");
            }
            _data.Wltv2 = wltv2;

            // Resolved Next1 results are numbered in order and cut into threes; only the final
            // group can be short, so TakeWhile leaves every full group and this picks the last
            // one. Example: O X X O O gives groups OXX and OO, so PrevWinList becomes OXX.
            var prevArray = _data.Next1.Where(w => w.ox != null).Select(x => x.ox != 'X')
                .Select((b, i) => (b, i))
                .GroupBy(g => g.i / 3, (k, v) => (k, v.Select(x => x.b).ToList()))
                .TakeWhile(w => w.Item2.Count == 3)
                .Select(x => x.Item2).LastOrDefault();
            if (prevArray != null)
            {
                PrevWinList = prevArray.ToList();
            }

            // Same grouping without the full-group filter, so the example above sets WinLoseList
            // to OO; when the final group is full, both lists hold the same three results.
            var winloseArray = _data.Next1.Where(w => w.ox != null).Select(x => x.ox != 'X').ToList()
                .Select((b, i) => (b, i))
                .GroupBy(g => g.i / 3, (k, v) => (k, v.Select(x => x.b).ToList()))
                .Select(x => x.Item2).LastOrDefault();
            if (winloseArray != null)
            {
                WinLoseList = winloseArray.ToList();
            }
        }
    }
}
