/*
 * Holds one pattern-driven betting strategy: its settings are edited in a PropertyTools dialog,
 * and its stakes form a grid of rows (steps) by columns (layers). The strategy turns the current
 * shoe into a Player or Banker bet and then updates progress from the dealt result. CanBetting
 * reads the shoe, asks GetNextBet for the direction of the first pattern whose tail matches,
 * prices it with NextAmount and queues the bet in BetsHist. VerifyBett must follow for that same
 * bet: it dequeues it, adds its gain or loss to Profit and moves LevStep and WinLayer up or down.
 * All settings live in the single Model instance, which both the dialog and the wrapper properties
 * read and write, and Burned can clear progress when the shoe changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;
using PropertyTools.DataAnnotations;
using PropertyTools.Wpf;
using IDataErrorInfo = System.ComponentModel.IDataErrorInfo;

namespace Evolution
{
    /// <summary>
    /// Settings go through Model, while step and layer progress, Profit, Round and the pending-bet
    /// queue are inherited from BettPatternBase; each round is expected to call CanBetting and then
    /// VerifyBett.
    /// </summary>
    public class BettPatternTALTALIN : BettPatternBase, IBettPattern
    {
        /// <summary>
        /// Constant identifier returned as PatternType.
        /// </summary>
        public const string PT = "패턴크루즈";
        public override string PatternType => PT;

        /// <summary>
        /// 설정값
        /// </summary>
        public class TaltalinViewModel : PropertyTools.Observable, IDataErrorInfo
        {
            /// <summary>
            /// Backing store for the pattern text; the setter upper-cases every assignment, so
            /// 'p-p:pb-p' is kept as 'P-P:PB-P', and a null assignment stays null.
            /// </summary>
            string ptnPb = "P-P";
            [Category("설정")]
            [DisplayName("패턴")]
            [AutoUpdateText]
            [Font("Arial", double.NaN, 500, FontSize = 16)]
            public string PtnPb
            {
                get { return ptnPb; }
                set { SetValue(ref ptnPb, value?.ToUpper(), "PtnPb"); }
            }



            /// <summary>
            /// Each row is one step and each column one layer inside that step; the dialog and the
            /// outer Amounts setter both replace this list object as a whole.
            /// </summary>
            [Category("설정")]
            [DisplayName("금액")]
            [Height(500, 300, 900)]
            [ColumnsProperty("AmtColumns")]
            public List<TaltalinViewAmt> Amounts { get => amounts; set => SetValue(ref amounts, value, "Amounts"); }


            /// <summary>
            /// When true, any loss empties the stacked wins, so VerifyBett always moves to the next
            /// step instead of stepping back one layer.
            /// </summary>
            bool stepLoss;
            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss { get => stepLoss; set => SetValue(ref stepLoss, value, "StepLoss"); }

            /// <summary>
            /// When true, a win while Utils.GameProfit is above zero sends progress back to the
            /// first step with no stacked wins.
            /// </summary>
            bool isPlusProftBet;
            [Category("설정")]
            [DisplayName("수익시 1차수만 베팅")]
            public bool IsPlusProftBet { get => isPlusProftBet; set => SetValue(ref isPlusProftBet, value, "IsPlusProftBet"); }


            /// <summary>
            /// Swaps the matched P and B direction in CanBetting before the bet is built.
            /// </summary>
            bool reverse;
            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse { get => reverse; set => SetValue(ref reverse, value, "Reverse"); }

            /// <summary>
            /// One-based step number that triggers the spoken alert; with the default 8 it fires
            /// when a loss moves LevStep from 6 to 7, and only on that exact value.
            /// </summary>
            int alramLev = 8;
            [Category("설정")]
            [DisplayName("마틴알람")]
            public int AlramLev { get => alramLev; set => SetValue(ref alramLev, value, "AlramLev"); }


            /// <summary>
            /// Grid columns bound to N01..N30, one per layer, built from the outer class's static
            /// LSize when each view model is created.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable.Range(1, LSize).Select(i => new Column($"N{i:00}", $"{i}차", "#,##0.##########", "80", 'R', false, $"N{i:00}")).ToArray();


            /// <summary>
            /// The whole-object error is just the pattern error, so the dialog reports invalid
            /// input only for PtnPb.
            /// </summary>
            string IDataErrorInfo.Error => ((IDataErrorInfo)this)["PtnPb"];

            /// <summary>
            /// Accepts one or more colon-separated entries, each a run of P, B or T, a dash and one
            /// outcome letter: 'P-P:PB-P' passes, while 'P-PB' or 'P-P:' return the prompt message;
            /// every other property is reported valid.
            /// </summary>
            [Browsable(false)]
            string IDataErrorInfo.this[string columnName] => columnName == "PtnPb" ? Regex.IsMatch(PtnPb, "^[PBT]+-[PBT](:[PBT]+-[PBT])*$") ? null : "P-P:B-B:PB-P와 같은 패턴 형식을 입력하세요." : null;




            /// <summary>
            /// Starts empty, so a new strategy has MaxLevStep 0 and NextAmount 0 until rows are
            /// added.
            /// </summary>
            List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();
        }

        /// <summary>
        /// One step row of up to LSize nullable stakes; the N01..N30 properties and their Color
        /// partners are the grid cells over the shared Items array.
        /// </summary>
        public class TaltalinViewAmt : PropertyTools.Observable
        {
            public TaltalinViewAmt()
            {
                // A blank row has every cell null, so its Count is 0.
                Items = new double?[LSize];
            }
            public TaltalinViewAmt(double?[] items)
            {
                Items = new double?[LSize];
                // Copies the first LSize values and leaves the rest null; a 32-element array keeps
                // only its first 30 values.
                for (int i = 0; i < LSize; i++) if (items.Length > i) Items[i] = items[i];
                else Items[i] = null;
            }

            /// <summary>
            /// Each setter writes straight into its Items slot and then raises the matching Color
            /// property, so the cell background refreshes with the value.
            /// </summary>
            [DisplayName("1차")]
            public double? N01 { get => Items[0]; set { SetValue(ref Items[0], value, "N01"); RaisePropertyChanged("N01Color"); } }
            [DisplayName("2차")]
            public double? N02 { get => Items[1]; set { SetValue(ref Items[1], value, "N02"); RaisePropertyChanged("N02Color"); } }
            [DisplayName("3차")]
            public double? N03 { get => Items[2]; set { SetValue(ref Items[2], value, "N03"); RaisePropertyChanged("N03Color"); } }
            [DisplayName("4차")]
            public double? N04 { get => Items[3]; set { SetValue(ref Items[3], value, "N04"); RaisePropertyChanged("N04Color"); } }
            [DisplayName("5차")]
            public double? N05 { get => Items[4]; set { SetValue(ref Items[4], value, "N05"); RaisePropertyChanged("N05Color"); } }
            [DisplayName("6차")]
            public double? N06 { get => Items[5]; set { SetValue(ref Items[5], value, "N06"); RaisePropertyChanged("N06Color"); } }
            [DisplayName("7차")]
            public double? N07 { get => Items[6]; set { SetValue(ref Items[6], value, "N07"); RaisePropertyChanged("N07Color"); } }
            [DisplayName("8차")]
            public double? N08 { get => Items[7]; set { SetValue(ref Items[7], value, "N08"); RaisePropertyChanged("N08Color"); } }
            [DisplayName("9차")]
            public double? N09 { get => Items[8]; set { SetValue(ref Items[8], value, "N09"); RaisePropertyChanged("N09Color"); } }
            [DisplayName("10차")]
            public double? N10 { get => Items[9]; set { SetValue(ref Items[9], value, "N10"); RaisePropertyChanged("N10Color"); } }
            [DisplayName("11차")]
            public double? N11 { get => Items[10]; set { SetValue(ref Items[10], value, "N11"); RaisePropertyChanged("N11Color"); } }
            [DisplayName("12차")]
            public double? N12 { get => Items[11]; set { SetValue(ref Items[11], value, "N12"); RaisePropertyChanged("N12Color"); } }
            [DisplayName("13차")]
            public double? N13 { get => Items[12]; set { SetValue(ref Items[12], value, "N13"); RaisePropertyChanged("N13Color"); } }
            [DisplayName("14차")]
            public double? N14 { get => Items[13]; set { SetValue(ref Items[13], value, "N14"); RaisePropertyChanged("N14Color"); } }
            [DisplayName("15차")]
            public double? N15 { get => Items[14]; set { SetValue(ref Items[14], value, "N15"); RaisePropertyChanged("N15Color"); } }
            [DisplayName("16차")]
            public double? N16 { get => Items[15]; set { SetValue(ref Items[15], value, "N16"); RaisePropertyChanged("N16Color"); } }
            [DisplayName("17차")]
            public double? N17 { get => Items[16]; set { SetValue(ref Items[16], value, "N17"); RaisePropertyChanged("N17Color"); } }
            [DisplayName("18차")]
            public double? N18 { get => Items[17]; set { SetValue(ref Items[17], value, "N18"); RaisePropertyChanged("N18Color"); } }
            [DisplayName("19차")]
            public double? N19 { get => Items[18]; set { SetValue(ref Items[18], value, "N19"); RaisePropertyChanged("N19Color"); } }
            [DisplayName("20차")]
            public double? N20 { get => Items[19]; set { SetValue(ref Items[19], value, "N20"); RaisePropertyChanged("N20Color"); } }
            [DisplayName("21차")]
            public double? N21 { get => Items[20]; set { SetValue(ref Items[20], value, "N21"); RaisePropertyChanged("N21Color"); } }
            [DisplayName("22차")]
            public double? N22 { get => Items[21]; set { SetValue(ref Items[21], value, "N22"); RaisePropertyChanged("N22Color"); } }
            [DisplayName("23차")]
            public double? N23 { get => Items[22]; set { SetValue(ref Items[22], value, "N23"); RaisePropertyChanged("N23Color"); } }
            [DisplayName("24차")]
            public double? N24 { get => Items[23]; set { SetValue(ref Items[23], value, "N24"); RaisePropertyChanged("N24Color"); } }
            [DisplayName("25차")]
            public double? N25 { get => Items[24]; set { SetValue(ref Items[24], value, "N25"); RaisePropertyChanged("N25Color"); } }
            [DisplayName("26차")]
            public double? N26 { get => Items[25]; set { SetValue(ref Items[25], value, "N26"); RaisePropertyChanged("N26Color"); } }
            [DisplayName("27차")]
            public double? N27 { get => Items[26]; set { SetValue(ref Items[26], value, "N27"); RaisePropertyChanged("N27Color"); } }
            [DisplayName("28차")]
            public double? N28 { get => Items[27]; set { SetValue(ref Items[27], value, "N28"); RaisePropertyChanged("N28Color"); } }
            [DisplayName("29차")]
            public double? N29 { get => Items[28]; set { SetValue(ref Items[28], value, "N29"); RaisePropertyChanged("N29Color"); } }
            [DisplayName("30차")]
            public double? N30 { get => Items[29]; set { SetValue(ref Items[29], value, "N30"); RaisePropertyChanged("N30Color"); } }

            /// <summary>
            /// Cell background: empty is Lavender, below 1000 is Honeydew, 1000 or more is White;
            /// 500 gives Honeydew and 1000 gives White.
            /// </summary>
            public System.Windows.Media.Brush N01Color { get { var c = N01; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N02Color { get { var c = N02; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N03Color { get { var c = N03; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N04Color { get { var c = N04; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N05Color { get { var c = N05; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N06Color { get { var c = N06; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N07Color { get { var c = N07; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N08Color { get { var c = N08; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N09Color { get { var c = N09; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N10Color { get { var c = N10; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N11Color { get { var c = N11; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N12Color { get { var c = N12; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N13Color { get { var c = N13; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N14Color { get { var c = N14; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N15Color { get { var c = N15; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N16Color { get { var c = N16; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N17Color { get { var c = N17; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N18Color { get { var c = N18; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N19Color { get { var c = N19; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N20Color { get { var c = N20; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N21Color { get { var c = N21; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N22Color { get { var c = N22; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N23Color { get { var c = N23; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N24Color { get { var c = N24; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N25Color { get { var c = N25; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N26Color { get { var c = N26; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N27Color { get { var c = N27; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N28Color { get { var c = N28; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N29Color { get { var c = N29; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }
            public System.Windows.Media.Brush N30Color { get { var c = N30; if (c == null) return System.Windows.Media.Brushes.Lavender; else if (c < 1000) return System.Windows.Media.Brushes.Honeydew; else return System.Windows.Media.Brushes.White; } }

            /// <summary>
            /// Always LSize long; the private setter keeps the array fixed while the cells change
            /// through the N properties.
            /// </summary>
            internal double?[] Items { get; private set; }

            /// <summary>
            /// Length of the leading run of filled cells; it stops at the first null, so 1000,
            /// null, 4000 counts as 1 and the 4000 is never priced.
            /// </summary>
            [Browsable(false)]
            public int Count => Items.TakeWhile(w => w != null).Count();

            [Browsable(false)]
            public double? this[int index]
            {
                get
                {
                    // Past Count it returns null even if later cells hold values, and a negative
                    // index reaches Items directly and throws.
                    if (index >= Count) return null;
                    else return Items[index];
                }
            }
        }

        /// <summary>
        /// The wrapper properties forward to Model, so the outer object and the dialog see the same
        /// values.
        /// </summary>
        public string PtnPb { get => Model.PtnPb; set => Model.PtnPb = value; }
        public bool StepLoss { get => Model.StepLoss; set => Model.StepLoss = value; }

        public bool IsPlusProftBet { get => Model.IsPlusProftBet; set => Model.IsPlusProftBet = value; }

        /// <summary>
        /// Overrides the base Reverse so it is stored in Model with the other settings.
        /// </summary>
        public override bool Reverse { get => Model.Reverse; set => Model.Reverse = value; }

        public int AlramLev { get => Model.AlramLev; set => Model.AlramLev = value; }


        /// <summary>
        /// Single settings holder; readonly keeps the reference fixed while its contents change.
        /// </summary>
        readonly TaltalinViewModel Model = new TaltalinViewModel();

        /// <summary>
        /// Game id of the last round CanBetting handled; a repeated call with the same gid returns
        /// without betting again.
        /// </summary>
        string prgid = "";


        /// <summary>
        /// Column count per row, used for the Items size and the grid columns.
        /// </summary>
        internal static int LSize = 30;


        /// <summary>
        /// Number of step rows; VerifyBett resets LevStep to 0 once it reaches this.
        /// </summary>
        internal int MaxLevStep { get => Model.Amounts.Count; }

        /// <summary>
        /// 다음베팅금액을 조회합니다.
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    if (MaxLevStep <= LevStep) return 0;//실제 설정된 마틴레벨보다 다음 레벨이 더 많을 경우 exception방지

                    // Row LevStep, column LevLayer: with rows [[1000,2000],[3000]], LevStep 0 and
                    // LevLayer 1 give 2000, while LevLayer 2 gives 0 because that row's Count is
                    // 2.
                    var item = Model.Amounts[LevStep];
                    if (item.Count <= LevLayer) return 0;

                    return item[LevLayer] ?? 0;
                }
                catch (Exception e) { Console.WriteLine($"[ ERROR ] {e}"); }
                // Any exception, such as a negative step or layer, is logged and priced as 0.
                return 0;
            }
        }

        /// <summary>
        /// 현재단계의 최대 차수를 조회합니다.
        /// </summary>
        [JsonIgnore]
        public override int MaxLayer
        {
            get
            {
                // Layers available in the current step, counted only up to the first empty cell,
                // and 0 when LevStep is past the last row; JsonIgnore keeps this derived value out
                // of Newtonsoft.Json output.
                if (Model.Amounts.Count <= LevStep) return 0;
                return Model.Amounts[LevStep].Count;
            }
        }


        /// <summary>
        /// 배팅금액 설정
        /// </summary>
        public double?[][] Amounts
        {
            // Exposes the rows as jagged arrays trimmed to their leading filled cells, in a form
            // the setter can rebuild rows from; unlike MaxLayer it is not ignored by
            // Newtonsoft.Json.
            get => Model.Amounts.Select(s => s.Items.TakeWhile(w => w != null).ToArray()).ToArray();
            set
            {
                // Each array becomes a fresh row padded with nulls up to LSize.
                Model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList();
            }
        }

        /// <summary>
        /// Only the name goes to the base; the settings start at the view model defaults.
        /// </summary>
        public BettPatternTALTALIN(string patternName) : base(patternName)
        {
        }


        /// <summary>
        /// 설정 대화상자를 표시하고 확인시 설정값을 적용합니다.
        /// </summary>
        public override Nullable<bool> ShowOptionDialog()
        {
            // Copies the settings into a separate view model so the text and flags changed in the
            // dialog reach Model only on OK; the Amounts rows are copied too.
            var newV = new TaltalinViewModel()
            {
                PtnPb = this.Model.PtnPb,
                Amounts = this.Model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = this.Model.StepLoss,
                Reverse = this.Model.Reverse,
                IsPlusProftBet = this.Model.IsPlusProftBet,
                AlramLev = this.Model.AlramLev
            };


            var app = System.Windows.Application.Current;
            // The dialog borrows the application's resources and main window, CustomControlFactory
            // builds the editors, and tabs are hidden since all properties share one category.
            var dlg = new PropertyDialog()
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
                    SelectedObject = newV
                }
            };
            // ShowDialog blocks until the dialog closes and gives true only for OK.
            var result = dlg.ShowDialog();
            if (result == true)
            {
                this.Model.PtnPb = newV.PtnPb;
                // Rows with no value at all are dropped; a row with an empty first cell but later
                // filled cells is kept, yet its Count is 0.
                this.Model.Amounts = newV.Amounts.Where(w => w.Items.Any(b => b != null)).ToList();
                this.Model.StepLoss = newV.StepLoss;
                this.Model.Reverse = newV.Reverse;
                this.Model.IsPlusProftBet = newV.IsPlusProftBet;
                this.Model.AlramLev = newV.AlramLev;
            }
            // The raw dialog result is returned so the caller can tell OK from cancel.
            return result;
        }

        /// <summary>
        /// 슈 결과의 끝과 일치하는 패턴을 찾아 베팅방향을 조회합니다.
        /// </summary>
        /// <param name="shoe"></param>
        /// <returns></returns>
        public string GetNextBet(string shoe)
        {
            // Entries are tried in written order, and the first whose pattern ends the shoe
            // decides the bet.
            var items = PtnPb.Split(':').ToList();
            if (items == null || items.Count == 0) return null;
            var results = items.Select(s
                             => {
                                 var tmps = s.Split('-');
                                 // Entries without exactly one dash are skipped rather than
                                 // failing the call.
                                 if (tmps.Length != 2) return null;
                                 return new { ptn = tmps[0], bet = tmps[1] };
                             })
                             .Where(w => w != null)
                             .Where(p => Regex.IsMatch(shoe, p.ptn + "$"))?
                             .FirstOrDefault();
            // Null when no entry matches, which CanBetting treats as no bet.
            return results?.bet;
        }

        /// <summary>
        /// 베팅을 위한 배팅종류(P/B)와 베팅금액을 생성하여 Evo베팅정보에 전달합니다.
        /// PtnPb패턴값과 일치하는 베팅방향과 NextAmount구매금액을 지정합니다.
        /// </summary>
        /// <param name="tid">베팅요청 테이블</param>
        /// <param name="gid">베팅요청 게임회차</param>
        /// <param name="opt">기타 참조변수</param>
        /// <returns></returns>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                // One decision per game id: a second call for the same round returns no bet.
                if (prgid == gid) return (null, $"단계:{LevStep + 1}");

                var tn = Utils.Tn(tid);
                // Any bet still queued from an earlier round is discarded, so VerifyBett checks
                // only the one placed now.
                BetsHist.Clear();

                // The shoe comes from opt under 'Shoe' and is empty when absent, which matches no
                // pattern.
                var shoe = opt.ValueAs("Shoe", "");
                // The stake is read before the direction, from the current step and layer.
                var ba = NextAmount;

                // Ties are removed, so patterns are matched against the run of Player and Banker
                // results only.
                var res = GetNextBet(shoe.Replace("T", ""));

                // With Reverse on, P becomes B and B becomes P; any other value, including null,
                // ends as null.
                res = Reverse ? res == "P" ? "B" : res == "B" ? "P" : null : res;

                var sts = res == "P" ? BetsState.CreatePlayer(ba) : res == "B" ? BetsState.CreateBanker(ba) : null;

                if (sts == null)
                {
                    // No direction means no bet, but the gid is still stored so this round is not
                    // evaluated again.
                    prgid = gid; return (null, $"단계:{LevStep + 1}");
                }

                // The real-money flag comes from opt and defaults to false.
                sts.IsReal = opt.ValueAs("IsReal", false);
                sts.Betting = res;
                prgid = gid;
                Console.WriteLine($"[ {tn} ] {Utils.VtPBT(res)} {res} Betting => {ba} \x1b[33m({PatternName})");
                // Queued for VerifyBett, which dequeues it when the result is dealt.
                BetsHist.Enqueue(sts);
                return (sts, $"단계:{LevStep + 1}");
            }
            catch (Exception e) { Console.WriteLine($"[ ERROR - CanBetting ] {e}"); }
            // A failure also records gid, so the round is skipped, and the message adds the layer.
            prgid = gid; return (null, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");

        }

        /// <summary>
        /// 본사 결과와 배팅을 비교하여 pass / bett의 성공실패여부를 분석합니다.
        /// </summary>
        /// <param name="tid"></param>
        /// <param name="gid"></param>
        /// <param name="sts"></param>
        /// <param name="dealt"></param>
        /// <param name="opt"></param>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            try
            {
                var doReset = false;
                // No pending bet, as in a round where nothing matched, is reported as handled with
                // no change.
                if (BetsHist.Count == 0) return (true, false);
                var tn = Utils.Tn(tid);
                // Dequeued before the result is checked, so the null and tie cases below drop this
                // bet without touching progress or Profit.
                var evo = BetsHist.Dequeue();
                evo.Verify(dealt);

                if (evo.Result == null) return (true, false);
                else if (evo.Result == 0)
                {
                    Console.WriteLine($"[ {tn} ] \x1b[100m>>> Tie");
                    return (true, false);
                }

                bool appyWon;
                if (evo.Result == 1)
                {
                    appyWon = true;
                    Console.WriteLine($"[ {tn} ] \x1b[32m>>> Win!! {evo.Amount} => {evo.Payoff} ({PatternName})");
                }
                else if (evo.Result == -1)
                {
                    appyWon = false;
                    Console.WriteLine($"[ {tn} ] \x1b[31m>>> Lose... {evo.Amount} => 0 ({PatternName})");
                }
                else
                {
                    // Any other Result value counts as a loss for progress.
                    appyWon = false;
                    Console.WriteLine($"[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }

                // Payoff minus stake; a stake of 1000 with a Payoff of 1950 adds 950 to Profit.
                var diff = evo.Payoff - evo.Amount;
                Profit += diff;
                Console.WriteLine($"[ ! {tn} ] 손익 = {Profit} | {PatternName}");



                if (appyWon)
                {
                    // The test reads Utils.GameProfit, not this pattern's Profit, so the reset
                    // follows that figure.
                    if (IsPlusProftBet && Utils.GameProfit > 0)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                    else
                    {
                        // Each win stacks one entry and moves to the next layer of the same step.
                        WinLayer.Push(true);
                        Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");

                        // Once the wins cover the step's layers, or the step has none, progress
                        // returns to the first step.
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

                    // StepLoss empties the stack so the branch below always raises the step.
                    if (StepLoss) WinLayer.Clear();

                    // With no stacked wins a loss moves to the next step, otherwise it removes one
                    // win and goes back one layer; win, win, loss leaves one stacked win on the
                    // same step.
                    if (WinLayer.Count == 0)
                    {
                        LevStep++;
                        // The alert fires only when the new one-based step equals AlramLev
                        // exactly.
                        if (LevStep + 1 == AlramLev) Utils.Speak($"{tn} {AlramLev} 마틴 알림");
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        WinLayer.Pop();
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[34m▼\x1b[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }

                    // Running past the last row wraps to the first step; with three rows, LevStep
                    // becoming 3 resets it to 0.
                    if (LevStep >= MaxLevStep)
                    {
                        WinLayer.Clear();
                        LevStep = 0;//  단계 초기화
                        Console.WriteLine($"[ {tn} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }
                Console.WriteLine($"[ {tn} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");

                // doReset is never set in this method, so the caller is never asked to reset.
                return (true, doReset);
            }
            catch (Exception e) { Console.WriteLine($"[ ERROR - VerifyBett ] {e}"); }
            // Any exception reports false so the caller knows verification did not complete.
            return (false, false);
        }

        /// <summary>
        /// 슈변경시 단계를 리셋 합니다.
        /// </summary>
        /// <param name="tid"></param>
        /// <param name="gid"></param>
        /// <param name="opt"></param>
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            System.Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");
            // Progress is reset only when opt carries ResetWhenBurn set to true; Profit, prgid and
            // queued bets are kept either way.
            if (opt.ValueAs("ResetWhenBurn", false))
            {
                Round = 0;
                LevStep = 0;
                WinLayer.Clear();
                System.Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }
    }
}
