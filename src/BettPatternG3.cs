/*
 * Chooses a Player or Banker bet by matching the end of the current shoe against a list of
 * history-to-bet rules, and sizes it from a table of stake rows in which each row is a step and
 * each column a layer within that step. CanBetting reads the shoe and the stake, creates at most
 * one bet per game id and queues it. VerifyBett later dequeues that bet, scores it against the
 * dealt result and adds to Profit. It then moves LevStep up on losses and resets it at the end of
 * a row or past the last row. All settings live in one TaltalinViewModel, which ShowOptionDialog edits
 * through a copy in a property grid and writes back only on OK; Burned can reset the progression
 * when the shoe changes.
 */
namespace Evolution
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Media;

    using Evolution.EvoTypes.Common;

    using PropertyTools;
    using PropertyTools.DataAnnotations;

    using static Evolution.EvoExtensions;
    using static Evolution.Utils;

    using IDataErrorInfo = System.ComponentModel.IDataErrorInfo;

    public class BettPatternG3 : BettPatternBase, IBettPattern
    {
        /// <summary>
        /// Type tag returned by PatternType.
        /// </summary>
        public const string PT = "G3";

        public BettPatternG3(string patternName)
            : base(patternName)
        {
        }

        public override string PatternType => PT;

        /// <summary>
        /// Stake for the current step and layer, read from the stake table. It yields 0 instead of
        /// throwing whenever the position falls outside the table.
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    // LevStep past the last row, e.g. 3 with only 3 rows (indexes 0 to 2), yields
                    // 0 rather than an index error.
                    if (this.MaxLevStep <= this.LevStep)
                        return 0;

                    // Count is only the leading run of non-null cells in the row, so a layer at or
                    // past the first empty cell yields 0.
                    if (this.model.Amounts[this.LevStep].Count <= this.LevLayer)
                        return 0;

                    // The row indexer also returns null past Count; the null-coalescing step turns
                    // that into 0.
                    return this.model.Amounts[this.LevStep][this.LevLayer] ?? 0;
                }
                catch (Exception ex)
                {
                    // Any other failure, such as a negative index, is logged and read as a zero
                    // stake, so the getter never throws to the betting loop.
                    Console.WriteLine($"[ ERROR ] {ex}");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Ignored by JSON because it is derived from Amounts and LevStep, not stored.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public override int MaxLayer
        {
            // Number of usable layers in the current step's row, counting only up to the first
            // empty cell. It is 0 when LevStep is past the last row. VerifyBett compares LevLayer
            // against it to detect a completed row.
            get
            {
                if (this.model.Amounts.Count <= this.LevStep)
                    return 0;

                return this.model.Amounts[this.LevStep].Count;
            }
        }

        /// <summary>
        /// Number of stake rows; VerifyBett resets LevStep to 0 once it reaches this value.
        /// </summary>
        internal int MaxLevStep => this.model.Amounts.Count;

        /// <summary>
        /// Plain jagged-array view of the stake table, used as the persisted form of the rows.
        /// </summary>
        public double?[][] Amounts
        {
            // Each row is cut at its first empty cell, so [1000, null, 4000] is stored as [1000]
            // and any value after a gap is lost.
            get => this.model.Amounts
                    .Select(s => s.Items.TakeWhile(w => w.HasValue).ToArray())
                    .ToArray();
            set
            {
                // Every incoming array is padded with nulls, or cut, to exactly LSize cells, so
                // the N01 to N30 accessors can always index the row.
                this.model.Amounts
                    = value
                        .Select(s => new TaltalinViewAmt(s))
                        .ToList();
            }
        }

        /// <summary>
        /// The pass-through properties below expose the model's settings directly, so the dialog
        /// and the betting logic read the same values.
        /// </summary>
        public string PtnPb
        {
            get => this.model.PtnPb;
            set => this.model.PtnPb = value;
        }

        /// <summary>
        /// When set, a loss clears the stack of wins at the current step, so every loss moves to
        /// the next step rather than back one layer.
        /// </summary>
        public bool StepLoss
        {
            get => this.model.StepLoss;
            set => this.model.StepLoss = value;
        }

        /// <summary>
        /// When set, a win while GameProfit is positive resets the progression to the first step.
        /// </summary>
        public bool IsPlusProftBet
        {
            get => this.model.IsPlusProftBet;
            set => this.model.IsPlusProftBet = value;
        }

        /// <summary>
        /// When set, CanBetting swaps P and B after matching a rule.
        /// </summary>
        public override bool Reverse
        {
            get => this.model.Reverse;
            set => this.model.Reverse = value;
        }

        /// <summary>
        /// Edit model behind the settings dialog and also the live store of the settings.
        /// IDataErrorInfo lets the property grid flag an invalid pattern string.
        /// </summary>
        public class TaltalinViewModel : Observable, IDataErrorInfo
        {
            /// <summary>
            /// Rules are separated by ':', and each rule is "history-bet". GetNextBet tries them
            /// left to right, so the longer rules come before the one-letter fallbacks "P-P" and
            /// "B-B".
            /// </summary>
            string ptnPb = "PPBBPPBBP-P:BBPPBBPPB-B:PB-P:BP-B:P-P:B-B";

            /// <summary>
            /// One TaltalinViewAmt per step; each holds LSize stake cells that make up that step's
            /// layers.
            /// </summary>
            List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();

            bool stepLoss;

            bool isPlusProftBet;

            bool reverse;

            /// <summary>
            /// Grid columns for the stake table: 30 columns bound to N01 to N30 and captioned "1차"
            /// onward. Each value is shown with thousands grouping and right alignment.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; }
                = Enumerable.Range(1, LSize)
                    .Select(i => new
                    {
                        Seq = i,
                        Name = $"N{i:00}",
                        DispName = $"{i}차"
                    })
                    .Select(p => new Column(
                        p.Name,
                        p.DispName,
                        "#,##0.##########",
                        "80",
                        'R',
                        false,
                        p.Name))
                    .ToArray();

            /// <summary>
            /// Hidden from the grid even though it is validated. Input is upper-cased on set, so
            /// "pb-p" is stored as "PB-P".
            /// </summary>
            [Browsable(false)]
            [Category("설정")]
            [DisplayName("패턴")]
            [AutoUpdateText]
            [Font("Arial", double.NaN, 500, FontSize = 16)]
            public string PtnPb
            {
                get => this.ptnPb;
                set => this.SetValue(ref this.ptnPb, value?.ToUpper());
            }

            /// <summary>
            /// Stake table shown as an editable grid that uses the AmtColumns layout and a height
            /// of 500 within a 300 to 900 range.
            /// </summary>
            [Category("설정")]
            [DisplayName("금액")]
            [Height(500d, 300d, 900d)]
            [ColumnsProperty(nameof(AmtColumns))]
            public List<TaltalinViewAmt> Amounts
            {
                get => this.amounts;
                set => this.SetValue(ref this.amounts, value);
            }

            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss { get => this.stepLoss; set => this.SetValue(ref this.stepLoss, value); }

            [Category("설정")]
            [DisplayName("수익시 1차수만 베팅")]
            public bool IsPlusProftBet { get => this.isPlusProftBet; set => this.SetValue(ref this.isPlusProftBet, value); }

            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse { get => this.reverse; set => this.SetValue(ref this.reverse, value); }

            /// <summary>
            /// Only PtnPb is checked. The text must be one or more rules of P/B/T letters, a dash
            /// and one P/B/T letter, joined by ':'. For example, "PB-P:B-B" passes and "PB-P:"
            /// fails.
            /// </summary>
            [Browsable(false)]
            string IDataErrorInfo.this[string columnName]
                => columnName == nameof(this.PtnPb)
                    ? Regex.IsMatch(this.PtnPb, "^[PBT]+-[PBT](:[PBT]+-[PBT])*$")
                        ? null
                        : $"P-P:B-B:PB-P와 같은 패턴 형식을 입력하세요."
                    : null;

            /// <summary>
            /// The object-level error is the same message as the PtnPb check, so the dialog treats
            /// the model as invalid exactly when the pattern text is.
            /// </summary>
            string IDataErrorInfo.Error => ((IDataErrorInfo)this)["PtnPb"];
        }

        /// <summary>
        /// One step's row of stakes: a fixed LSize-cell array exposed as 30 bindable columns, each
        /// with a background brush.
        /// </summary>
        public class TaltalinViewAmt : Observable
        {
            /// <summary>
            /// An empty row has every cell null, so its Count is 0.
            /// </summary>
            public TaltalinViewAmt()
            {
                this.Items = new double?[LSize];
            }

            /// <summary>
            /// Copies up to LSize values and fills the rest with null. With LSize 30, a 3-value
            /// array gives 3 stakes and 27 empty cells, and a 40-value array loses its last 10.
            /// </summary>
            public TaltalinViewAmt(double?[] items)
            {
                this.Items = new double?[LSize];

                for (int i = 0; i < LSize; i++)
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

            /// <summary>
            /// N01 to N30 map to Items[0] to Items[29]. Each setter also raises the change for the
            /// matching colour property so the cell background refreshes when the value is edited.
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
                    // SetValue takes the array element by reference, so the value is stored
                    // straight into Items.
                    this.SetValue(ref this.Items[0], value);
                    RaisePropertyChanged(nameof(N01Color));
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
                    RaisePropertyChanged(nameof(N02Color));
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
                    RaisePropertyChanged(nameof(N03Color));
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
                    RaisePropertyChanged(nameof(N04Color));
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
                    RaisePropertyChanged(nameof(N05Color));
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
                    RaisePropertyChanged(nameof(N06Color));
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
                    RaisePropertyChanged(nameof(N07Color));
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
                    RaisePropertyChanged(nameof(N08Color));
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
                    RaisePropertyChanged(nameof(N09Color));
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
                    RaisePropertyChanged(nameof(N10Color));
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
                    RaisePropertyChanged(nameof(N11Color));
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
                    RaisePropertyChanged(nameof(N12Color));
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
                    RaisePropertyChanged(nameof(N13Color));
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
                    RaisePropertyChanged(nameof(N14Color));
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
                    RaisePropertyChanged(nameof(N15Color));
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
                    RaisePropertyChanged(nameof(N16Color));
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
                    RaisePropertyChanged(nameof(N17Color));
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
                    RaisePropertyChanged(nameof(N18Color));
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
                    RaisePropertyChanged(nameof(N19Color));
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
                    RaisePropertyChanged(nameof(N20Color));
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
                    RaisePropertyChanged(nameof(N21Color));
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
                    RaisePropertyChanged(nameof(N22Color));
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
                    RaisePropertyChanged(nameof(N23Color));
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
                    RaisePropertyChanged(nameof(N24Color));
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
                    RaisePropertyChanged(nameof(N25Color));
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
                    RaisePropertyChanged(nameof(N26Color));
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
                    RaisePropertyChanged(nameof(N27Color));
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
                    RaisePropertyChanged(nameof(N28Color));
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
                    RaisePropertyChanged(nameof(N29Color));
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
                    RaisePropertyChanged(nameof(N30Color));
                }
            }

            /// <summary>
            /// Each NnnColor follows the same rule: Lavender for an empty cell, Honeydew below 1000
            /// and White from 1000 up. For example, 500 gives Honeydew and 1000 gives White.
            /// </summary>
            public Brush N01Color
                => this.N01 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N02Color
                => this.N02 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N03Color
                => this.N03 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N04Color
                => this.N04 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N05Color
                => this.N05 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N06Color
                => this.N06 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N07Color
                => this.N07 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N08Color
                => this.N08 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N09Color
                => this.N09 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N10Color
                => this.N10 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N11Color
                => this.N11 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N12Color
                => this.N12 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N13Color
                => this.N13 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N14Color
                => this.N14 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N15Color
                => this.N15 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N16Color
                => this.N16 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N17Color
                => this.N17 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N18Color
                => this.N18 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N19Color
                => this.N19 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N20Color
                => this.N20 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N21Color
                => this.N21 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N22Color
                => this.N22 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N23Color
                => this.N23 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N24Color
                => this.N24 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N25Color
                => this.N25 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N26Color
                => this.N26 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N27Color
                => this.N27 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N28Color
                => this.N28 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N29Color
                => this.N29 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            public Brush N30Color
                => this.N30 switch
                {
                    null => Brushes.Lavender,
                    double v when v < 1000 => Brushes.Honeydew,
                    _ => Brushes.White
                };

            /// <summary>
            /// Backing cells for the row; always LSize long, since both constructors allocate it
            /// that way.
            /// </summary>
            internal double?[] Items { get; private set; }

            /// <summary>
            /// Counts only the leading non-null cells. [1000, 2000, null, 4000] has Count 2, so the
            /// 4000 is never used as a stake.
            /// </summary>
            [Browsable(false)]
            public int Count => this.Items.TakeWhile(w => w != null).Count();

            /// <summary>
            /// Returns null for any index at or past Count, which NextAmount turns into 0.
            /// </summary>
            [Browsable(false)]
            public double? this[int index] => index >= this.Count ? default(double?) : this.Items[index];
        }

        /// <summary>
        /// Row width used for the column list and every TaltalinViewAmt. The N01 to N30 accessors
        /// assume at least 30 cells.
        /// </summary>
        internal static int LSize = 30;

        /// <summary>
        /// Decides the bet for game gid. It returns the bet, or null for no bet, together with a
        /// status text showing the 1-based step.
        /// </summary>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                // A game id already handled gets no second bet, so repeated calls within one game
                // are ignored.
                if (prgid == gid)
                    return (null, $"단계:{LevStep + 1}");

                var tn = Tn(tid);
                // Only one bet is ever pending; any bet queued for an earlier game and never
                // verified is dropped here.
                this.BetsHist.Clear();

                // The shoe is the result history as P/B/T letters, with "" when the option is
                // missing.
                string shoe = opt.ValueAs("Shoe", "");
                // The stake is read before the side is chosen, so it reflects the step and layer
                // left by the last VerifyBett.
                var ba = this.NextAmount;
                // Ties are removed before matching, so rule histories are compared against the P
                // and B results only.
                var bt = GetNextBet(shoe.Replace("T", ""));
                // Reverse flips the matched side; any other value, including no match, becomes
                // null.
                if (Reverse)
                    bt = bt switch { "P" => "B", "B" => "P", _ => null };

                // Only "P" and "B" produce a bet; anything else leaves bets null.
                var bets = bt switch
                {
                    "P" => BetsState.CreatePlayer(ba),
                    "B" => BetsState.CreateBanker(ba),
                    _ => null
                };

                // With no matching rule the game is still marked as handled, so it is not
                // re-evaluated on the next call.
                if (bets == null)
                {
                    prgid = gid;
                    return (null, $"단계:{LevStep + 1}");
                }

                // IsReal comes from the caller's options and is false when absent.
                bets.IsReal = opt.ValueAs("IsReal", false);
                bets.Betting = bt;

                // The game id is recorded before the bet is queued, so even this successful
                // path blocks a second bet in the same game.
                prgid = gid;

                // The \x1b sequences are ANSI colour codes for the console log.
                Console.WriteLine($"[ {tn} ] {Utils.VtPBT(bt)} {bt} Betting => {ba} \x1b[33m({PatternName})");
                this.BetsHist.Enqueue(bets);
                return (bets, $"단계:{LevStep + 1}");
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the code falls through, still marking the
                // game as handled.
                Console.WriteLine($"[ ERROR - CanBetting ] {ex}");
            }
            // The failure status also reports the 1-based layer next to the step.
            prgid = gid;
            return (null, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");
        }

        /// <summary>
        /// Returns the bet letter of the first rule whose history matches the end of the shoe, or
        /// null when none does. With the default rules, shoe "PPB" ends in "PB", so the result is
        /// "P".
        /// </summary>
        public string GetNextBet(string shoe)
        {
            // Rules come from the ':'-separated pattern text, in order.
            var rules
                = this.PtnPb
                    .Split(':')?
                    .ToList();
            
            if (rules == null || rules.Count == 0)
            {
                return null;
            }

            var result
                = rules.Select(s =>
                {
                    // A rule must split into exactly history and bet on '-'; any other shape, such
                    // as "PB" or "P-B-P", is skipped.
                    string[] parts = s.Split('-');
                    if (parts.Length != 2)
                    {
                        return null;
                    }

                    return new { ptn = parts[0], bet = parts[1] };
                })
                .Where(w => w != null)
                .ToList()
                .Select(p =>
                {
                    // The history is used as a regex anchored with '$', so it matches only at the
                    // end of the shoe. "BP" matches shoe "PPBP" but not "PBPP".
                    if (Regex.IsMatch(shoe, $"{p.ptn}$"))
                    {
                        return p;
                    }

                    return null;
                })
                .Where(w => w != null);

            // Order decides the winner: the first matching rule is used even if a later, longer
            // one also matches. An empty shoe matches nothing and gives null.
            return result
                .FirstOrDefault()?.bet;
        }

        /// <summary>
        /// Scores the pending bet against the dealt result, updates Profit and moves the step and
        /// layer. It returns (handled, pausing), and pausing stays false on every path.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            try
            {
                bool pausing = false;
                // With no pending bet there is nothing to score, and the call counts as handled.
                if (this.BetsHist.Count == 0)
                {
                    return (true, false);
                }
                
                var tn = Tn(tid);
                // The bet is removed before it is scored, so an unscorable result below still
                // discards it.
                var bets = this.BetsHist.Dequeue();
                bets.Verify(dealt);

                // A null result leaves Profit and the progression unchanged.
                if (bets.Result == null)
                    return (true, false);
                else if (bets.Result == 0)
                {
                    // A tie returns before the profit update and the level logic, so the same step
                    // and layer are bet again.
                    Console.WriteLine($"[ {tn} ] \x1b[100m>>> Tie");
                    return (true, false);
                }
                else if (bets.Result == 1)
                    Console.WriteLine($"[ {tn} ] \x1b[32m>>> Win!! {bets.Amount} => {bets.Payoff} ({PatternName})");
                else if (bets.Result == -1)
                    Console.WriteLine($"[ {tn} ] \x1b[31m>>> Lose... {bets.Amount} => 0 ({PatternName})");
                else
                    Console.WriteLine("[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                
                // Net result of the hand. A 1000 stake paid 2000 adds 1000, and a loss with Payoff
                // 0 adds -1000.
                this.Profit += bets.Payoff - bets.Amount;

                Console.WriteLine($"[ ! {tn} ] 손익 = {this.Profit} | {this.PatternName}");

                // Any result other than 1, including an unrecognised one, takes the loss branch
                // below.
                if (bets.Result == 1)
                {
                    // With the profit option on and the game ahead, a win clears the progression
                    // back to step 1 at once.
                    if (this.IsPlusProftBet && GameProfit > 0)
                    {
                        this.WinLayer.Clear();
                        this.LevStep = 0;

                        Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {this.LevStep + 1}");
                    }
                    else
                    {
                        // Each win is pushed on WinLayer before LevLayer is compared against the
                        // row's length.
                        this.WinLayer.Push(true);
                        Console.WriteLine($"[ {tn} | 적중 ] 단계 {this.LevStep + 1} | {this.LevLayer + 1}차");
                        // Reaching the row's number of usable layers counts as completing the
                        // step, so the progression restarts at step 1.
                        if (this.LevLayer >= this.MaxLayer)
                        {
                            this.WinLayer.Clear();
                            this.LevStep = 0;
                            Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {this.LevStep + 1}");
                        }
                    }
                }
                else
                {
                    // With StepLoss, earlier wins at this step are discarded, so the next check
                    // always moves to the next step.
                    if (this.StepLoss)
                        this.WinLayer.Clear();

                    // A loss with no wins stacked moves to the next row. A loss after wins instead
                    // pops one win and stays on the same step, e.g. losing after two wins goes
                    // back one layer.
                    if (this.WinLayer.Count == 0)
                    {
                        this.LevStep += 1;
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {this.LevStep + 1} | 1차");
                    }
                    else
                    {
                        this.WinLayer.Pop();
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[34m▼\x1b[0m 차수 감소 | {this.LevStep + 1} | {this.LevLayer + 1}차");
                    }

                    // Running past the last row wraps to step 1. With 2 rows, a loss on step 2
                    // with no wins sets LevStep to 2, which equals MaxLevStep, so it resets to 0.
                    if (this.LevStep >= this.MaxLevStep)
                    {
                        this.WinLayer.Clear();
                        this.LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {this.LevStep + 1}");
                    }
                }

                Console.WriteLine($"[ {tn} ] 게임단계 =>> {this.LevStep + 1}단\t (MAX:{this.MaxLevStep}) ");
                return (true, pausing);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {ex}");
            }

            // Reached only after an exception, and reported as not handled.
            return (false, false);
        }

        /// <summary>
        /// Called on a shoe change; it logs, and resets the round, the step and the win stack only
        /// when the ResetWhenBurn option is true. Profit is kept.
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            Console.WriteLine($"[ Burned ] {Tn(tid)} - 슈교체");

            if (opt.ValueAs<bool>("ResetWhenBurn", false))
            {
                this.Round = 0;
                this.LevStep = 0;
                WinLayer.Clear();

                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        /// <summary>
        /// Shows the settings in a property dialog and applies them only when the user confirms. It
        /// returns the dialog result: true, false or null.
        /// </summary>
        public override bool? ShowOptionDialog()
        {
            // The dialog edits a separate model built from the current settings and copies of the
            // rows, so its fields take effect only on OK.
            var model
                = new TaltalinViewModel
                {
                    PtnPb = this.model.PtnPb,
                    Amounts = this.model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                    StepLoss = this.model.StepLoss,
                    Reverse = this.model.Reverse,
                    IsPlusProftBet = this.model.IsPlusProftBet,
                };

            var owner = Application.Current;
            // The dialog is centred over the main window and shares the application's resources.
            // Its tabs are hidden, so the single settings category shows as one page.
            var dialog = new PropertyTools.Wpf.PropertyDialog
            {
                Title = this.PatternName,
                Owner = owner.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Resources = Application.Current.Resources,
                Background = owner.FindResource("MaterialDesignPaper") as Brush,
                MinWidth = 300,
                Width = 300,
                PropertyControl = {
                    ControlFactory = CustomControlFactory.Instance,
                    TabVisibility = PropertyTools.Wpf.TabVisibility.Collapsed,
                    SelectedObject = model}
            };

            var ret = dialog.ShowDialog();

            // Only an explicit true from the dialog commits the edits; cancel or close leaves the
            // settings as they were.
            if (ret == true)
            {
                this.model.PtnPb = model.PtnPb;
                // Rows with no value in any cell are dropped. A blank row left in the grid
                // therefore does not become a step, and MaxLevStep counts only rows that have
                // stakes.
                this.model.Amounts = model.Amounts.Where(w => w.Items.Any(b => b.HasValue)).ToList();
                this.model.StepLoss = model.StepLoss;
                this.model.Reverse = model.Reverse;
                this.model.IsPlusProftBet = model.IsPlusProftBet;
            }

            return ret;
        }

        /// <summary>
        /// The single store of every setting, read by the betting logic and the JSON-facing
        /// properties and replaced field by field by ShowOptionDialog.
        /// </summary>
        private readonly TaltalinViewModel model = new TaltalinViewModel();
        /// <summary>
        /// Id of the last game CanBetting handled. It starts empty, so the first game is always
        /// evaluated.
        /// </summary>
        private string prgid = "";
    }
}
