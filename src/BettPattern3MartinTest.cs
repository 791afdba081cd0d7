/*
 * Decides, for every new hand of a baccarat shoe, whether to bet and on which side and how much,
 * then settles the bet once the hand is dealt. CanBetting removes ties from the shoe and rebuilds
 * the shared analysis in `_data` through UpdatePB. It then applies the three-hand cycle rest, the
 * OX pattern, the round range, the win-rate band and the random rest before it reads the side from
 * GetNextBet and the stake from NextAmount. Each bet is queued in BetsHist, and VerifyBett
 * dequeues it, records the win in WinList and moves the LevStep/WinLayer ladder. Settings live in
 * one TaltalinViewModel, which ShowOptionDialog edits through a copy.
 */
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;
using PropertyTools;
using PropertyTools.DataAnnotations;
using PropertyTools.Wpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Media;

namespace Evolution
{
    /// <summary>
    /// All settings are stored in the single `model` instance and exposed through pass-through
    /// properties. The per-shoe analysis sits in the static `_data`, so every instance of this
    /// class reads whatever the most recent CanBetting call built.
    /// </summary>
    public class BettPattern3MartinTest : BettPatternBase, IBettPattern
    {
        /// <summary>
        /// Returned by PatternType.
        /// </summary>
        public const string PT = "3매분석-테스트";

        /// <summary>
        /// Holds the editable settings. Each setter goes through Observable.SetValue so that the
        /// property grid sees changes. The same object also serves as the backing store for the
        /// outer class's public properties.
        /// </summary>
        public class TaltalinViewModel : Observable
        {
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable.Range(1, LSize).Select(i => new Column($"N{i:00}", $"{i}차", "#,##0.##########", "80", 'R', false, $"N{i:00}")).ToArray();

            [Category("설정")]
            [DisplayName("금액")]
            [Height(500, 300, 900)]
            [ColumnsProperty("AmtColumns")]
            public List<TaltalinViewAmt> Amounts
            {
                get
                {
                    return this.amounts;
                }

                set
                {
                    this.SetValue(ref this.amounts, value);
                }
            }

            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss
            {
                get
                {
                    return this.stepLoss;
                }

                set
                {
                    this.SetValue(ref this.stepLoss, value);
                }
            }

            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse
            {
                get
                {
                    return this.reverse;
                }

                set
                {
                    this.SetValue(ref this.reverse, value);
                }
            }

            [Category("설정")]
            [DisplayName("시작판수")]
            public int StartCnt
            {
                get
                {
                    return this.startCnt;
                }

                set
                {
                    this.SetValue(ref this.startCnt, value);
                }
            }

            [Category("설정")]
            [DisplayName("종료판수")]
            public int FinishCnt
            {
                get
                {
                    return this.finishCnt;
                }

                set
                {
                    this.SetValue(ref this.finishCnt, value);
                }
            }

            [Category("설정")]
            [DisplayName("제외판수")]
            public string ExceptCnt
            {
                get
                {
                    return this.exceptCnt;
                }

                set
                {
                    this.SetValue(ref this.exceptCnt, value);
                }
            }

            [Category("설정")]
            [DisplayName("정배승률 이상(%)")]
            public double WinRateS
            {
                get
                {
                    return this.winRateS;
                }

                set
                {
                    this.SetValue(ref this.winRateS, value);
                }
            }

            [Category("설정")]
            [DisplayName("정배승률 이하(%)")]
            public double WinRateF
            {
                get
                {
                    return this.winRateF;
                }

                set
                {
                    this.SetValue(ref this.winRateF, value);
                }
            }

            [Category("설정")]
            [DisplayName("적중시 다음 3매까지 휴식")]
            public bool IsBreak
            {
                get
                {
                    return this.isBreak;
                }

                set
                {
                    this.SetValue(ref this.isBreak, value);
                }
            }

            [Category("설정")]
            [DisplayName("수익시 1차수만 베팅")]
            public bool IsPlusProftBet
            {
                get
                {
                    return this.isPlusProftBet;
                }

                set
                {
                    this.SetValue(ref this.isPlusProftBet, value);
                }
            }

            [Category("설정")]
            [DisplayName("미적중 후 랜덤쉬기")]
            public int LossAfterRest
            {
                get
                {
                    return this.lossAfterRest;
                }

                set
                {
                    this.SetValue(ref this.lossAfterRest, value);
                }
            }

            [Category("설정")]
            [DisplayName("패턴(OXH)")]
            public string PtnOX
            {
                get
                {
                    return this.ptnOX;
                }

                set
                {
                    this.SetValue(ref this.ptnOX, value);
                }
            }

            [Category("설정")]
            [DisplayName("패턴초기화")]
            public bool IsPtnOXInit
            {
                get
                {
                    return this.isPtnOXInit;
                }

                set
                {
                    this.SetValue(ref this.isPtnOXInit, value);
                }
            }
            [Category("설정")]
            [DisplayName("마틴알람")]
            public int AlramLev
            {
                get
                {
                    return this.alramLev;
                }
                set
                {
                    this.SetValue(ref this.alramLev, value);
                }
            }

            private List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();

            /// <summary>
            /// The defaults below apply until the setters or the dialog overwrite them. With these
            /// values, bets are only considered on hands 7 to 60, skipping 12, 13 and 14, and only
            /// while the win rate lies between 30 and 50 percent.
            /// </summary>
            private int startCnt = 7;

            private int finishCnt = 60;

            private string exceptCnt = "12,13,14";

            private double winRateS = 30;

            private double winRateF = 50;

            private bool stepLoss = false;

            private bool reverse = false;

            private bool isBreak = false;

            private bool isPlusProftBet = false;

            private int lossAfterRest = 0;

            private string ptnOX = "";

            private bool isPtnOXInit = true;

            private int alramLev = 8;
        }

        /// <summary>
        /// One ladder row of up to LSize nullable amounts. It is exposed as N01..N30 so that the
        /// grid can bind one column per layer, with a matching NxxColor for each cell.
        /// </summary>
        public class TaltalinViewAmt : Observable
        {
            /// <summary>
            /// Every Nxx property reads and writes one slot of Items, N01 being slot 0. The same
            /// shape repeats through N30.
            /// </summary>
            [DisplayName("1차")]
            public double? N01
            {
                get
                {
                    return this.Items[0];
                }

                set
                {
                    this.SetValue(ref this.Items[0], value);
                    // The colour is computed from the value, so it must be re-raised for the grid
                    // to repaint the cell after an edit.
                    this.RaisePropertyChanged(nameof(N01Color));
                }
            }

            [DisplayName("2차")]
            public double? N02
            {
                get
                {
                    return this.Items[1];
                }

                set
                {
                    this.SetValue(ref this.Items[1], value);
                    this.RaisePropertyChanged(nameof(N02Color));
                }
            }

            [DisplayName("3차")]
            public double? N03
            {
                get
                {
                    return this.Items[2];
                }

                set
                {
                    this.SetValue(ref this.Items[2], value);
                    this.RaisePropertyChanged(nameof(N03Color));
                }
            }

            [DisplayName("4차")]
            public double? N04
            {
                get
                {
                    return this.Items[3];
                }

                set
                {
                    this.SetValue(ref this.Items[3], value);
                    this.RaisePropertyChanged(nameof(N04Color));
                }
            }

            [DisplayName("5차")]
            public double? N05
            {
                get
                {
                    return this.Items[4];
                }

                set
                {
                    this.SetValue(ref this.Items[4], value);
                    this.RaisePropertyChanged(nameof(N05Color));
                }
            }

            [DisplayName("6차")]
            public double? N06
            {
                get
                {
                    return this.Items[5];
                }

                set
                {
                    this.SetValue(ref this.Items[5], value);
                    this.RaisePropertyChanged(nameof(N06Color));
                }
            }

            [DisplayName("7차")]
            public double? N07
            {
                get
                {
                    return this.Items[6];
                }

                set
                {
                    this.SetValue(ref this.Items[6], value);
                    this.RaisePropertyChanged(nameof(N07Color));
                }
            }

            [DisplayName("8차")]
            public double? N08
            {
                get
                {
                    return this.Items[7];
                }

                set
                {
                    this.SetValue(ref this.Items[7], value);
                    this.RaisePropertyChanged(nameof(N08Color));
                }
            }

            [DisplayName("9차")]
            public double? N09
            {
                get
                {
                    return this.Items[8];
                }

                set
                {
                    this.SetValue(ref this.Items[8], value);
                    this.RaisePropertyChanged(nameof(N09Color));
                }
            }

            [DisplayName("10차")]
            public double? N10
            {
                get
                {
                    return this.Items[9];
                }

                set
                {
                    this.SetValue(ref this.Items[9], value);
                    this.RaisePropertyChanged(nameof(N10Color));
                }
            }

            [DisplayName("11차")]
            public double? N11
            {
                get
                {
                    return this.Items[10];
                }

                set
                {
                    this.SetValue(ref this.Items[10], value);
                    this.RaisePropertyChanged(nameof(N11Color));
                }
            }

            [DisplayName("12차")]
            public double? N12
            {
                get
                {
                    return this.Items[11];
                }

                set
                {
                    this.SetValue(ref this.Items[11], value);
                    this.RaisePropertyChanged(nameof(N12Color));
                }
            }

            [DisplayName("13차")]
            public double? N13
            {
                get
                {
                    return this.Items[12];
                }

                set
                {
                    this.SetValue(ref this.Items[12], value);
                    this.RaisePropertyChanged(nameof(N13Color));
                }
            }

            [DisplayName("14차")]
            public double? N14
            {
                get
                {
                    return this.Items[13];
                }

                set
                {
                    this.SetValue(ref this.Items[13], value);
                    this.RaisePropertyChanged(nameof(N14Color));
                }
            }

            [DisplayName("15차")]
            public double? N15
            {
                get
                {
                    return this.Items[14];
                }

                set
                {
                    this.SetValue(ref this.Items[14], value);
                    this.RaisePropertyChanged(nameof(N15Color));
                }
            }

            [DisplayName("16차")]
            public double? N16
            {
                get
                {
                    return this.Items[15];
                }

                set
                {
                    this.SetValue(ref this.Items[15], value);
                    this.RaisePropertyChanged(nameof(N16Color));
                }
            }

            [DisplayName("17차")]
            public double? N17
            {
                get
                {
                    return this.Items[16];
                }

                set
                {
                    this.SetValue(ref this.Items[16], value);
                    this.RaisePropertyChanged(nameof(N17Color));
                }
            }

            [DisplayName("18차")]
            public double? N18
            {
                get
                {
                    return this.Items[17];
                }

                set
                {
                    this.SetValue(ref this.Items[17], value);
                    this.RaisePropertyChanged(nameof(N18Color));
                }
            }

            [DisplayName("19차")]
            public double? N19
            {
                get
                {
                    return this.Items[18];
                }

                set
                {
                    this.SetValue(ref this.Items[18], value);
                    this.RaisePropertyChanged(nameof(N19Color));
                }
            }

            [DisplayName("20차")]
            public double? N20
            {
                get
                {
                    return this.Items[19];
                }

                set
                {
                    this.SetValue(ref this.Items[19], value);
                    this.RaisePropertyChanged(nameof(N20Color));
                }
            }

            [DisplayName("21차")]
            public double? N21
            {
                get
                {
                    return this.Items[20];
                }

                set
                {
                    this.SetValue(ref this.Items[20], value);
                    this.RaisePropertyChanged(nameof(N21Color));
                }
            }

            [DisplayName("22차")]
            public double? N22
            {
                get
                {
                    return this.Items[21];
                }

                set
                {
                    this.SetValue(ref this.Items[21], value);
                    this.RaisePropertyChanged(nameof(N22Color));
                }
            }

            [DisplayName("23차")]
            public double? N23
            {
                get
                {
                    return this.Items[22];
                }

                set
                {
                    this.SetValue(ref this.Items[22], value);
                    this.RaisePropertyChanged(nameof(N23Color));
                }
            }

            [DisplayName("24차")]
            public double? N24
            {
                get
                {
                    return this.Items[23];
                }

                set
                {
                    this.SetValue(ref this.Items[23], value);
                    this.RaisePropertyChanged(nameof(N24Color));
                }
            }

            [DisplayName("25차")]
            public double? N25
            {
                get
                {
                    return this.Items[24];
                }

                set
                {
                    this.SetValue(ref this.Items[24], value);
                    this.RaisePropertyChanged(nameof(N25Color));
                }
            }

            [DisplayName("26차")]
            public double? N26
            {
                get
                {
                    return this.Items[25];
                }

                set
                {
                    this.SetValue(ref this.Items[25], value);
                    this.RaisePropertyChanged(nameof(N26Color));
                }
            }

            [DisplayName("27차")]
            public double? N27
            {
                get
                {
                    return this.Items[26];
                }

                set
                {
                    this.SetValue(ref this.Items[26], value);
                    this.RaisePropertyChanged(nameof(N27Color));
                }
            }

            [DisplayName("28차")]
            public double? N28
            {
                get
                {
                    return this.Items[27];
                }

                set
                {
                    this.SetValue(ref this.Items[27], value);
                    this.RaisePropertyChanged(nameof(N28Color));
                }
            }

            [DisplayName("29차")]
            public double? N29
            {
                get
                {
                    return this.Items[28];
                }

                set
                {
                    this.SetValue(ref this.Items[28], value);
                    this.RaisePropertyChanged(nameof(N29Color));
                }
            }

            [DisplayName("30차")]
            public double? N30
            {
                get
                {
                    return this.Items[29];
                }

                set
                {
                    this.SetValue(ref this.Items[29], value);
                    this.RaisePropertyChanged(nameof(N30Color));
                }
            }

            /// <summary>
            /// An empty cell is Lavender, an amount under 1000 is Honeydew and anything else is
            /// White. N02Color through N30Color follow the same rule for their own slots.
            /// </summary>
            public Brush N01Color
            {
                get
                {
                    return this.N01 == null ? Brushes.Lavender : this.N01 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N02Color
            {
                get
                {
                    return this.N02 == null ? Brushes.Lavender : this.N02 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N03Color
            {
                get
                {
                    return this.N03 == null ? Brushes.Lavender : this.N03 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N04Color
            {
                get
                {
                    return this.N04 == null ? Brushes.Lavender : this.N04 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N05Color
            {
                get
                {
                    return this.N05 == null ? Brushes.Lavender : this.N05 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N06Color
            {
                get
                {
                    return this.N06 == null ? Brushes.Lavender : this.N06 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N07Color
            {
                get
                {
                    return this.N07 == null ? Brushes.Lavender : this.N07 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N08Color
            {
                get
                {
                    return this.N08 == null ? Brushes.Lavender : this.N08 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N09Color
            {
                get
                {
                    return this.N09 == null ? Brushes.Lavender : this.N09 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N10Color
            {
                get
                {
                    return this.N10 == null ? Brushes.Lavender : this.N10 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N11Color
            {
                get
                {
                    return this.N11 == null ? Brushes.Lavender : this.N11 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N12Color
            {
                get
                {
                    return this.N12 == null ? Brushes.Lavender : this.N12 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N13Color
            {
                get
                {
                    return this.N13 == null ? Brushes.Lavender : this.N13 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N14Color
            {
                get
                {
                    return this.N14 == null ? Brushes.Lavender : this.N14 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N15Color
            {
                get
                {
                    return this.N15 == null ? Brushes.Lavender : this.N15 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N16Color
            {
                get
                {
                    return this.N16 == null ? Brushes.Lavender : this.N16 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N17Color
            {
                get
                {
                    return this.N17 == null ? Brushes.Lavender : this.N17 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N18Color
            {
                get
                {
                    return this.N18 == null ? Brushes.Lavender : this.N18 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N19Color
            {
                get
                {
                    return this.N19 == null ? Brushes.Lavender : this.N19 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N20Color
            {
                get
                {
                    return this.N20 == null ? Brushes.Lavender : this.N20 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N21Color
            {
                get
                {
                    return this.N21 == null ? Brushes.Lavender : this.N21 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N22Color
            {
                get
                {
                    return this.N22 == null ? Brushes.Lavender : this.N22 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N23Color
            {
                get
                {
                    return this.N23 == null ? Brushes.Lavender : this.N23 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N24Color
            {
                get
                {
                    return this.N24 == null ? Brushes.Lavender : this.N24 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N25Color
            {
                get
                {
                    return this.N25 == null ? Brushes.Lavender : this.N25 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N26Color
            {
                get
                {
                    return this.N26 == null ? Brushes.Lavender : this.N26 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N27Color
            {
                get
                {
                    return this.N27 == null ? Brushes.Lavender : this.N27 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N28Color
            {
                get
                {
                    return this.N28 == null ? Brushes.Lavender : this.N28 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N29Color
            {
                get
                {
                    return this.N29 == null ? Brushes.Lavender : this.N29 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            public Brush N30Color
            {
                get
                {
                    return this.N30 == null ? Brushes.Lavender : this.N30 < 1000 ? Brushes.Honeydew : Brushes.White;
                }
            }

            /// <summary>
            /// Fixed length LSize, allocated in both constructors. A null marks an empty cell.
            /// </summary>
            internal double?[] Items
            {
                get;
                private set;
            }

            [Browsable(false)]
            public int Count
            {
                // Counts only the leading non-null cells and stops at the first gap. For example,
                // [1000, 2000, null, 4000] gives 2, so the 4000 is never reached by the ladder.
                get { return Items.TakeWhile(w => w != null).Count(); }
            }

            [Browsable(false)]
            public double? this[int index]
            {
                // Returns null for any index at or beyond Count, even if a later cell holds a
                // value. NextAmount and MaxLayer rely on this cut-off.
                get { return (index < this.Count) ? this.Items[index] : null; }
            }

            public TaltalinViewAmt()
            {
                this.Items = new double?[BettPattern3MartinTest.LSize];
            }

            /// <summary>
            /// Copies up to LSize values and pads the rest with null. Extra input values are
            /// dropped. A two-element input yields two amounts followed by 28 nulls.
            /// </summary>
            public TaltalinViewAmt(double?[] items)
            {
                this.Items = new double?[BettPattern3MartinTest.LSize];
                for (int i = 0; i < BettPattern3MartinTest.LSize; i++)
                {
                    if (items.Length > i)
                    {
                        this.Items[i] = items[i];
                    }
                    else
                    {
                        this.Items[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Tie-free length of the latest shoe. CanBetting and VerifyBett both overwrite it from the
        /// "Shoe2" option.
        /// </summary>
        private int GameCount = 0;

        /// <summary>
        /// Number of calls to skip after the last loss. It is set at random in VerifyBett and
        /// zeroed on a win.
        /// </summary>
        private int RandomAfterRest;

        /// <summary>
        /// Calls skipped so far in the current rest. CanBetting resets it to 0 once the rest is
        /// over.
        /// </summary>
        private int RestCount;

        /// <summary>
        /// Win flags for the three hands of the current cycle, indexed by hand position modulo 3.
        /// Null means not settled. All three are cleared whenever GameCount is a multiple of 3.
        /// </summary>
        private List<bool?> WinList = Enumerable.Repeat<bool?>(null, 3).ToList();

        /// <summary>
        /// Starts at -1 so that the first advance in CanBetting lands on index 0 of PtnOX.
        /// </summary>
        private int pos = -1;

        public BettPattern3MartinTest(string patternName) : base(patternName)
        {
        }

        public override string PatternType
        {
            get
            {
                return PT;
            }
        }
        
        /// <summary>
        /// Reads the stake for the current ladder position. It returns 0 when the step is past the
        /// last row, when the layer is past the row's leading amounts, or when the lookup throws.
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    // LevStep has run past the number of rows, so there is no stake to read.
                    if (this.MaxLevStep <= this.LevStep)
                    {
                        return 0;
                    }

                    var l = this.model.Amounts[this.LevStep];

                    // Count stops at the first empty cell, so a layer beyond the filled part of
                    // the row gives a stake of 0.
                    if (l.Count <= this.LevLayer)
                    {
                        return 0;
                    }

                    return l[this.LevLayer] ?? 0;
                }
                catch (Exception e)
                {
                    Console.WriteLine($"[ ERROR ] {e}");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Number of leading amounts in the current row, or 0 once LevStep has passed the last row.
        /// VerifyBett compares LevLayer against it to detect a finished row.
        /// </summary>
        [JsonIgnore]
        public override int MaxLayer
        {
            get 
            {
                if (this.model.Amounts.Count <= this.LevStep)
                {
                    return 0;
                }

                return this.model.Amounts[this.LevStep].Count;
            }
        }

        /// <summary>
        /// Number of ladder rows. VerifyBett resets LevStep to 0 when a loss reaches this value.
        /// </summary>
        internal int MaxLevStep
        {
            get
            {
                return this.model.Amounts.Count;
            }
        }

        /// <summary>
        /// Array form of the ladder. The getter trims each row at its first null, and the setter
        /// rebuilds padded rows. For example, [[1000, 2000], [3000]] becomes two rows holding two
        /// and one amounts.
        /// </summary>
        public double?[][] Amounts
        {
            get
            {
                return this.model.Amounts.Select(s => s.Items.TakeWhile(w => w != null).ToArray()).ToArray();
            }
            set
            {
                this.model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList();
            }
        }

        /// <summary>
        /// This property and the ones through AlramLev simply forward to `model`. Values set here
        /// and values edited in the dialog therefore live in the same place.
        /// </summary>
        public bool StepLoss
        {
            get
            {
                return this.model.StepLoss;
            }

            set
            {
                this.model.StepLoss = value;
            }
        }

        public override bool Reverse
        {
            get
            {
                return this.model.Reverse;
            }

            set
            {
                this.model.Reverse = value;
            }
        }

        public int StartCnt
        {
            get
            {
                return this.model.StartCnt;
            }

            set
            {
                this.model.StartCnt = value;
            }
        }

        public int FinishCnt
        {
            get
            {
                return this.model.FinishCnt;
            }

            set
            {
                this.model.FinishCnt = value;
            }
        }

        public bool IsBreak
        {
            get
            {
                return this.model.IsBreak;
            }

            set
            {
                this.model.IsBreak = value;
            }
        }

        public double WinRateS
        {
            get
            {
                return this.model.WinRateS;
            }

            set
            {
                this.model.WinRateS = value;
            }
        }

        public double WinRateF
        {
            get
            {
                return this.model.WinRateF;
            }

            set
            {
                this.model.WinRateF = value;
            }
        }

        public bool IsPlusProftBet
        {
            get
            {
                return this.model.IsPlusProftBet;
            }

            set
            {
                this.model.IsPlusProftBet = value;
            }
        }

        public int LossAfterRest
        {
            get
            {
                return this.model.LossAfterRest;
            }

            set
            {
                this.model.LossAfterRest = value;
            }
        }

        public string PtnOX
        {
            get
            {
                return this.model.PtnOX;
            }

            set
            {
                this.model.PtnOX = value;
            }
        }

        public bool IsPtnOXInit
        {
            get
            {
                return this.model.IsPtnOXInit;
            }

            set
            {
                this.model.IsPtnOXInit = value;
            }
        }

        public int AlramLev
        {
            get
            {
                return this.model.AlramLev;
            }
            set
            {
                this.model.AlramLev = value;
            }
        }

        /// <summary>
        /// Parsed afresh on every read. "12,13,14" gives [12, 13, 14]. An entry that fails to
        /// parse, including an empty string, becomes 0 because TryParse sets its out value to 0 on
        /// failure.
        /// </summary>
        public int[] ExceptCnt
        {
            get
            {
                return this.model.ExceptCnt.Split(',').Select(s => { int.TryParse(s, out int r); return r; }).ToArray();
            }
            set
            {
                this.model.ExceptCnt = String.Join(",", value);
            }
        }
        /// <summary>
        /// Game id of the last call that reached a bet decision. A repeated call with the same id
        /// is answered with no bet.
        /// </summary>
        private string prgid = "";

        /// <summary>
        /// Next1 index k holds the prediction made at shoe index k+3 for hand k+6. So index
        /// GameCount-6 predicts the next hand, GameCount. Below 6 hands there is no entry. An entry
        /// without a prediction yields an empty string, because a null char? prints as "".
        /// </summary>
        public string GetNextBet(string shoe)
        {
            if (GameCount < 6)
                return null;
            return ((char?)((dynamic)_data.Next1[GameCount - 6]).pb).ToString();
        }
        /// <summary>
        /// Returns a bet for the next hand, or null together with a status message. It only bets
        /// once the cycle, range, win-rate, rest and pattern checks have all passed.
        /// </summary>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                // The same game was already decided, so no new bet is formed.
                if (prgid == gid)
                    return (null, "");
                var tn = Utils.Tn(tid);
                // Drops any unsettled bet, so that the queue only ever holds the bet made for this
                // hand.
                BetsHist.Clear();

                // Removing ties makes every shoe index a P or B hand. This keeps the three-hand
                // cycle and the +3 look-ahead in UpdatePB aligned. Any other character makes pb2pb
                // throw, and the catch below handles it.
                var shoe = opt.ValueAs("Shoe2", "").Replace("T", "");
                var len = shoe.Length;
                GameCount = len;
                _data.Shoe = shoe.ToList();

                // Must run before GetNextBet and WinRate are read, because both take their data
                // from `_data`, which this call rebuilds from the current shoe.
                UpdatePB();

                // A multiple of 3 marks the first hand of a new cycle, so betting is reopened and
                // the cycle's win flags are cleared.
                if (GameCount % 3 == 0)
                {
                    toBett = true;
                    for (int i = 0; i < WinList.Count; i++)
                    {
                        WinList[i] = null;
                    }
                }
                else if (IsBreak)
                {
                    // With IsBreak set, one win earlier in this cycle blocks the remaining hands.
                    // For example, WinList [true, null, null] gives toBett false.
                    toBett = !WinList.Any(s => s ?? false);
                }
                else
                {
                    toBett = true;
                }

                if (PtnOX != "")
                {
                    // Advances once per call, wrapping around. With "oxh", pos goes 0, 1, 2, 0. It
                    // moves even when the call later returns without betting.
                    this.pos = (this.pos + 1) % this.PtnOX.Length;
                }

                var ptn = "o"; string msg = null;
                if (PtnOX != "")
                {
                    // Lower-casing lets 'X' and 'H' work the same way as 'x' and 'h'.
                    ptn = this.PtnOX[this.pos].ToString().ToLower();
                }
                // The marker set here is prefixed to the status message whenever the side will be
                // flipped.
                if (Reverse || ptn == "x")
                {
                    msg = "역";
                }

                var res = String.Join("", WinList.Select(b => b == null ? "_" : b.Value ? "O" : "X"));
                Console.WriteLine($"     >>>>>>>>>>>>>> POS={this.pos} Betted: {this.toBett}, Result:{res}, S:{this.WinRateS} F:{this.WinRateF} WinRate {_data.WinRate}");

                // Resting for the rest of this cycle. The gid is not recorded on this path.
                if (!toBett)
                    return (null, $"{msg ?? ""}-승율:{_data.WinRate}%");
                // Round filter. With the defaults, GameCount 6, 13 and 61 are all skipped, while 7
                // and 60 are allowed.
                if (this.StartCnt > this.GameCount || this.FinishCnt < this.GameCount || this.ExceptCnt.Contains(this.GameCount))
                    return (null, $"{msg ?? ""}-승율:{_data.WinRate}%");

                // The empty branch means the win rate is inside the inclusive band. For example,
                // with S=30 and F=50, a rate of 50 passes and a rate of 51 returns.
                if (WinRateS <= _data.WinRate && WinRateF >= _data.WinRate )
                {

                }
                else
                {
                    return (null, $"승율:{_data.WinRate}%");
                }

                // Skips calls until RestCount reaches RandomAfterRest. With RandomAfterRest 2, the
                // next two eligible calls rest and the third goes on to bet.
                if (RandomAfterRest > 0 && RestCount < RandomAfterRest)
                {
                    RestCount++;
                    return (null, $"쉼:{RestCount}/{RandomAfterRest}");
                }
                RestCount = 0;
                double? amt = this.NextAmount;
                // The side comes from Next1 through GetNextBet. It is "P", "B" or an empty string
                // when there is no prediction.
                string pb = this.GetNextBet(shoe);

                if (ptn == "h")
                {
                    // 'h' skips the hand. It is only reached after the range, rate and rest checks
                    // have passed, and RestCount has already been reset.
                    return (null, "쉼(H)");
                }

                // 패턴 OX판단
                if (Reverse || ptn == "x")
                {
                    // Swaps P and B. An empty prediction becomes null, so the flip never invents a
                    // side.
                    pb = pb == "P" ? "B" : pb == "B" ? "P" : null;
                }

                // The stake may be 0 when the ladder has no cell for the current position. It is
                // still wrapped as a bet here.
                var betstate =
                    pb == "P" ?
                        BetsState.CreatePlayer((double)amt) :
                    pb == "B" ?
                        BetsState.CreateBanker((double)amt) :
                    null;

                // No side could be predicted, for example with fewer than 6 hands or no code yet.
                // The gid is recorded so that this game is not evaluated again.
                if (betstate is null)
                {
                    prgid = gid;
                    return (null, $"{msg ?? ""}-승율:{_data.WinRate}%");
                }

                betstate.WinRate = _data?.WinRate;
                betstate.IsReal = opt.ValueAs<bool>("IsReal");
                betstate.Betting = pb;

                // Recorded only once a bet is formed, so that a repeat call for this game returns
                // early.
                prgid = gid;

                Console.WriteLine($"[ {tn} ] {Utils.VtPBT(pb)} {pb} Betting => {amt} \x1b[33m({PatternName})");
                // VerifyBett dequeues this entry to settle it. CanBetting clears the queue on each
                // new game.
                BetsHist.Enqueue(betstate);

                return msg != null ? (betstate, $"{msg}-승율:{_data.WinRate}%") : (betstate, $"승율:{_data.WinRate}%");

            }
            catch (Exception e)
            {
                Console.WriteLine($"[ ERROR - CanBetting ] {e}");
            }
            // Reached only after an exception, which returns no bet and the current rate.
            return (null, $"승율:{_data.WinRate}%");
        }

        /// <summary>
        /// Settles the queued bet against the dealt result, updates the cycle's win flags and
        /// profit, and then moves the stake ladder. It returns exit=false only when an exception
        /// occurs.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            try
            {
                bool betted = false;
                var len = opt.ValueAs("Shoe2", "").Replace("T", "").Length;
                GameCount = len;
                // No bet was placed for this hand, so there is nothing to settle.
                if (BetsHist.Count == 0)
                    return (true, betted);
                var tn = Utils.Tn(tid);
                var bs = BetsHist.Dequeue();

                // Verify is given the dealt result. Result is read afterwards: null means
                // unsettled, 0 a tie, 1 a win and -1 a loss.
                bs.Verify(dealt);

                if (bs.Result == null)
                    return (true, betted);
                if (bs.Result == 0)
                {
                    Console.WriteLine($"[ {tn} ] \x1b[100m>>> Tie");
                    if (PtnOX != "")
                    {
                        // A tie moves the pattern back one step, so the same character applies to
                        // the next hand. C# keeps the dividend's sign, so pos 0 becomes -1, and
                        // the next advance brings it back to 0.
                        this.pos = (this.pos - 1) % this.PtnOX.Length;
                    }
                    return (true, betted);
                }

                bool win;

                if (bs.Result == 1)
                {
                    win = true;
                    Console.WriteLine($"[ {tn} ] \x1b[32m>>> Win!! {bs.Amount} => {bs.Payoff} ({PatternName})");
                }
                else if (bs.Result == -1)
                {
                    win = false;
                    Console.WriteLine($"[ {tn} ] \x1b[31m>>> Lose... {bs.Amount} => 0 ({PatternName})");
                }
                else
                {
                    // Any other result is handled as a loss for the ladder and the win flags.
                    win = false;
                    Console.WriteLine($"[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }

                // Net result of the hand: the payoff minus the stake. On a loss the payoff is 0,
                // so the full stake is subtracted.
                var pf = bs.Payoff - bs.Amount;
                Profit += pf;

                // Gives the slot (GameCount-1) mod 3, kept non-negative by the +2. For example,
                // GameCount 8 gives (2+2)%3 = 1.
                int r = (this.GameCount % 3 + 2) % 3;
                WinList[r] = win;

                Console.WriteLine($"[ ! {tn} ] 손익 = {Profit} | {PatternName}");

                if (win)
                {
                    // Restarting the pattern on a win means the next call reads PtnOX from index
                    // 0.
                    if (IsPtnOXInit)
                    {
                        this.pos = -1;
                    }
                    // Profit-gated reset: with a positive session profit, a win sends the ladder
                    // back to the first row and clears its layers.
                    if (this.IsPlusProftBet && Utils.GameProfit > 0)
                    {
                        this.WinLayer.Clear();
                        this.LevStep = 0;
                        Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                    else
                    {
                        // A win adds one layer within the current row. Once LevLayer reaches the
                        // row's filled length, the whole ladder is reset.
                        this.WinLayer.Push(true);
                        Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");

                        if (this.LevLayer >= this.MaxLayer)
                        {
                            this.WinLayer.Clear();
                            this.LevStep = 0;
                            Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                        }
                    }

                    // Winning cancels any random rest that is still pending.
                    this.RandomAfterRest = 0;
                }
                else
                {
                    if (this.StepLoss)
                    {
                        // With StepLoss, the row's layers are discarded, so the check below always
                        // moves to the next row.
                        this.WinLayer.Clear();
                    }

                    // A loss at layer 0 moves down one row. Otherwise it only drops back one layer
                    // in the same row.
                    if (this.WinLayer.Count == 0)
                    {
                        this.LevStep += 1;
                        // LevStep is zero-based and AlramLev one-based. With AlramLev 8, the alert
                        // fires when LevStep becomes 7.
                        if (this.LevStep + 1 == AlramLev) Utils.Speak($"{tn} {AlramLev} 마틴 알림");
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        this.WinLayer.Pop();
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[34m▼\x1b[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }

                    // Running out of rows resets the ladder to the first row instead of leaving
                    // NextAmount returning 0.
                    if (this.LevStep >= this.MaxLevStep)
                    {
                        this.WinLayer.Clear();
                        this.LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }

                    var rnd = new Random();
                    // Random.Next excludes its upper bound. LossAfterRest 3 gives a rest of 1 or
                    // 2, and LossAfterRest 1 gives 1. A negative value throws and is caught below.
                    this.RandomAfterRest = this.LossAfterRest == 0 ? 0 : rnd.Next(1, this.LossAfterRest);
                }

                Console.WriteLine($"[ {tn} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");

                return (true, betted);
            }
            catch (Exception e)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {e}");
            }
            // Reached only after an exception, and reports that the bet was not settled.
            return (false, false);
        }

        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");
            // The ladder and round counter are reset only when the "ResetWhenBurn" option is true.
            // Otherwise the ladder carries over into the new shoe.
            if (opt.ValueAs<bool>("ResetWhenBurn"))
            {
                this.Round = 0;
                this.LevStep = 0;
                this.WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        public override bool? ShowOptionDialog()
        {
            // Each setting is copied into a fresh view model, so the scalar settings change only
            // if the dialog is accepted.
            var vm = new TaltalinViewModel
            {
                Amounts = this.model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = this.model.StepLoss,
                Reverse = this.model.Reverse,
                StartCnt = this.model.StartCnt,
                FinishCnt = this.model.FinishCnt,
                IsBreak = this.model.IsBreak,
                WinRateS = this.model.WinRateS,
                WinRateF = this.model.WinRateF,
                IsPlusProftBet = this.model.IsPlusProftBet,
                ExceptCnt = this.model.ExceptCnt,
                LossAfterRest = this.model.LossAfterRest,
                PtnOX = this.model.PtnOX,
                AlramLev = this.model.AlramLev,
                IsPtnOXInit = this.model.IsPtnOXInit,
            };

            var app = Application.Current;

            var d = new PropertyDialog
            {
                Title = this.PatternName,
                Owner = app.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Resources = Application.Current.Resources,
                Background = app.FindResource("MaterialDesignPaper") as System.Windows.Media.Brush,
                MinWidth = 300,
                Width = 300,
                PropertyControl =
                {
                    ControlFactory = CustomControlFactory.Instance,
                    TabVisibility = TabVisibility.Collapsed,
                    SelectedObject = vm
                }
            };

            var r = d.ShowDialog();
            if (r == true)
            {
                // Rows whose cells are all empty are dropped, so MaxLevStep counts only rows that
                // hold at least one amount.
                this.model.Amounts = vm.Amounts.Where(w => w.Items.Any(b => b != null)).ToList();
                this.model.StepLoss = vm.StepLoss;
                this.model.Reverse = vm.Reverse;
                this.model.StartCnt = vm.StartCnt;
                this.model.FinishCnt = vm.FinishCnt;
                this.model.WinRateS = vm.WinRateS;
                this.model.WinRateF = vm.WinRateF;
                this.model.IsBreak = vm.IsBreak;
                this.model.IsPlusProftBet = vm.IsPlusProftBet;
                this.model.ExceptCnt = vm.ExceptCnt;
                this.model.LossAfterRest = vm.LossAfterRest;
                this.model.PtnOX = vm.PtnOX;
                this.model.AlramLev = vm.AlramLev;
                this.model.IsPtnOXInit = vm.IsPtnOXInit;
            }
            return r;
        }
        /// <summary>
        /// Row width used by AmtColumns and by both TaltalinViewAmt constructors.
        /// </summary>
        internal static int LSize = 30;

        private readonly TaltalinViewModel model = new TaltalinViewModel();

        /// <summary>
        /// Set at each cycle start and by the IsBreak check. It decides whether CanBetting returns
        /// before the range and rate checks.
        /// </summary>
        private bool toBett = false;

        /// <summary>
        /// Maps a side to the opposite side. Any key other than 'P' or 'B' throws
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<char, char> pb2pb = new Dictionary<char, char>
            {
                { 'P', 'B' },
                { 'B', 'P' }
            };

        /// <summary>
        /// Looks up each four-character Code0 string and returns two characters. Next1 uses the
        /// first for the second hand of a cycle and the second for the third hand.
        /// </summary>
        private static Dictionary<string, string> d42d2 = new Dictionary<string, string>()
        {
            {"0000", "00"}, // 0 0 0 0
            {"0001", "11"}, // 0 0 0 1
            {"0010", "01"}, // 0 0 1 0
            {"0011", "10"}, // 0 0 1 1
            {"0100", "10"}, // 0 1 0 0
            {"0101", "01"}, // 0 1 0 1
            {"0110", "11"}, // 0 1 1 0
            {"0111", "00"}, // 0 1 1 1
            {"1000", "11"}, // 1 0 0 0
            {"1001", "00"}, // 1 0 0 1
            {"1010", "10"}, // 1 0 1 0
            {"1011", "01"}, // 1 0 1 1
            {"1100", "01"}, // 1 1 0 0
            {"1101", "10"}, // 1 1 0 1
            {"1110", "00"}, // 1 1 1 0
            {"1111", "11"}, // 1 1 1 1
        };

        /// <summary>
        /// Holds the per-shoe analysis that UpdatePB rebuilds in full on every CanBetting call. The
        /// list elements are anonymous objects read through dynamic.
        /// </summary>
        private class Data
        {
            /// <summary>
            /// Counts only the Next1 predictions whose target hand has already been dealt, meaning
            /// ox is set.
            /// </summary>
            public double TotalCount => Next1.Where(w => ((dynamic)w).ox != null).Count();
            public double WinCount => Next1.Where(w => ((dynamic)w).ox == 'O').Count();
            /// <summary>
            /// A whole-number percentage rounded with Math.Round's default midpoint-to-even rule.
            /// For example, 3 wins out of 7 gives 42.857, which rounds to 43. With no settled
            /// predictions the rate is 0.
            /// </summary>
            public double WinRate => this.TotalCount == 0 ? 0 : Math.Round(this.WinCount / this.TotalCount * 100, 0);
            public List<char> Shoe { get; set; } = new List<char>();
            public List<object> Next0 { get; set; } = new List<object>();
            public List<string> Wltv0 { get; set; } = new List<string>();
            public List<string> Code0 { get; set; } = new List<string>();
            public List<object> Next1 { get; set; } = new List<object>();
            public List<string> Wltv1 { get; set; } = new List<string>();
            public List<object> Next2 { get; set; } = new List<object>();
            public List<string> Wltv2 { get; set; } = new List<string>();
        }
        /// <summary>
        /// A code character '1' keeps the given side and '0' swaps it. For example, "P1" gives P
        /// and "P0" gives B.
        /// </summary>
        private static Dictionary<string, Char> pxbx = new Dictionary<string, char>
        {
            {$"{'P'}{'1'}", 'P'},
            {$"{'P'}{'0'}", 'B'},
            {$"{'B'}{'0'}", 'P'},
            {$"{'B'}{'1'}", 'B'}
        };

        /// <summary>
        /// Static, so it is shared by every instance of this class and overwritten by whichever
        /// instance called CanBetting last.
        /// </summary>
        private static Data _data = new Data();

        /// <summary>
        /// Rebuilds every list in `_data` from `_data.Shoe`. Next0 stores each hand's opposite
        /// side, and Code0 packs four Next0 outcomes into one string per cycle. Next1 uses those
        /// codes to predict the hand three places ahead, and Next2 holds the reverse of Next1.
        /// </summary>
        private static void UpdatePB()
        {
            var Lshoe = _data.Shoe.Count();
            var Next0 = new List<object>();
            // Each entry keeps the hand (ab) and its opposite (ba).
            for (int j = 0; j < Lshoe; j++)
            {
                var shx = _data.Shoe[j];
                var shy = pb2pb[shx];
                Next0.Add(new { ab = shx, ba = shy });
            }

            var aLen = Next0.Count();
            for (int j = 0; j < aLen; j++)
            {
                // ox is added only when hand j+3 exists. It is 'O' when that hand equals the
                // opposite of hand j. Entries without it have no ox member at all.
                if (j + 3 < Lshoe)
                    Next0[j] = new { ab = ((dynamic)Next0[j]).ab, ba = ((dynamic)Next0[j]).ba, ox = _data.Shoe[j + 3] == ((dynamic)Next0[j]).ba ? 'O' : 'X' };
            }

            _data.Next0 = Next0;

            var Wltv0 = new List<string>();
            // Number of complete three-hand groups. The loop below leaves out the last group,
            // whose outcomes may not be known yet.
            var Lw0 = (aLen - aLen % 3) / 3;
            for (int j = 0; j < Lw0 - 1; j++)
            {
                var r = Enumerable.Range(0, 3).Any(i => ((dynamic)Next0[j * 3 + i]).ox == 'O');
                Wltv0.Add(r ? "승" : "패");
            }

            _data.Wltv0 = Wltv0;

            var Code0 = new List<string>();
            // The code at j covers the Next0 outcomes of hands j-6 through j-3. For example, j=6
            // reads Next0[0..3], and the result is stored at Code0 index (j-6)/3.
            for (int j = 6; j < Lshoe; j += 3)
            {
                var CodeL = String.Join("", Enumerable.Range(0, 4).Select(k => (((dynamic)Next0[j - 3 + (k - 3)]).ox == 'O' ? '1' : '0')));
                Code0.Add(CodeL);
            }

            _data.Code0 = Code0;

            var Next1 = new List<object>();
            // Next1 index j-3 holds the prediction made at hand j for hand j+3, which is the
            // mapping GetNextBet depends on.
            for (int j = 3; j < aLen; j++)
            {
                // Picks the code of the previous cycle. For example, j=4 gives (4-1-3)/3 = 0 and
                // j=7 gives (7-1-3)/3 = 1.
                var aa = (j - (j % 3) - 3) / 3;
                var tm0 = Code0.Count > aa ? Code0[aa] : null;
                var tm1 = string.IsNullOrEmpty(tm0) ? null : d42d2[tm0];
                char? pb = null;
                char? ox = null;
                if (j % 3 == 0)
                {
                    // The first hand of each cycle always predicts the opposite of the current
                    // hand.
                    pb = ((dynamic)Next0[j]).ba;
                }
                else
                {
                    // The second and third hands of a cycle use code characters 0 and 1. Without a
                    // code there is no prediction.
                    var cl = j % 3 - 1;
                    if (tm1 != null)
                    {
                        // Example: for shoe "PBBPBPB", Next0 outcomes 0..3 are X, X, O, O, giving
                        // "0011" and then "10". At j=4 the hand is B, so ba is P; "P1" gives P,
                        // which becomes the bet for hand 7.
                        string dltbet = $"{((dynamic)Next0[j]).ba}{tm1[cl]}";
                        pb = pxbx[dltbet];
                    }
                }

                // Scored only once hand j+3 is in the shoe. The char? is widened to int? for the
                // comparison.
                if (pb != null && j + 3 < Lshoe)
                {
                    var oxcom = _data.Shoe[j + 3];
                    int? oxbt = pb;
                    ox = oxcom == oxbt ? 'O' : 'X';
                }

                Next1.Add(new { pb = pb, ox = ox });
            }

            _data.Next1 = Next1;

            var Wltv1 = new List<string>();
            var Lw1 = (aLen - aLen % 3) / 3;
            // Leaves out the last two groups, so every index read here has a settled or null
            // outcome.
            for (int j = 0; j < Lw1 - 2; j++)
            {
                var r = Enumerable.Range(0, 3).Any(i => ((dynamic)Next1[j * 3 + i]).ox == 'O');
                Wltv1.Add(r ? "승" : "패");
            }

            _data.Wltv1 = Wltv1;

            var cnt = Next1.Count();
            var Next2 = new List<object>();

            // Next2[j] is the opposite side of Next1[j], scored against hand j+6. That is the same
            // target hand, because Next1[j] was made at hand j+3.
            for (int j = 0; j < cnt; j++)
            {
                var i = (char?)((dynamic)Next1[j]).pb;
                var s = i == null ? null : (char?)pb2pb[(char)i];
                char? o = null;
                if (s != null)
                {
                    // The target hand must already be in the shoe before the reversed prediction
                    // can be scored.
                    if (j + 6 < Lshoe)
                    {
                        var oxcom = _data.Shoe[j + 6];
                        int? oxbt = s;
                        o = oxcom == oxbt ? 'O' : 'X';
                    }
                }

                Next2.Add(new { pb = s, ox = o });
            }

            _data.Next2 = Next2;

            var Wltv2 = new List<string>();
            var Lw2 = (aLen - aLen % 3) / 3;
            for (int j = 0; j < Lw2 - 2; j++)
            {
                var r = Enumerable.Range(0, 3).Any(i => ((dynamic)Next2[j * 3 + i]).ox == 'O');
                Wltv2.Add(r ? "승" : "패");
            }

            _data.Wltv2 = Wltv2;
        }
    }



}
