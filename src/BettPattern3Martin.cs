/*
 * Decides, once per game on a card table, whether to stake on Player or Banker and how much, then
 * settles that stake after the round is dealt. CanBetting rebuilds a prediction analysis from the
 * round history with ties removed (UpdatePB). It then applies the round-range, win-rate,
 * group-break, rest and OXH-pattern filters and queues at most one stake in BetsHist. VerifyBett
 * must follow for the same game: it dequeues the stake, adds its profit and moves the stage/layer
 * position in the progression grid. Stake amounts come from a grid of stages by layers that
 * ShowOptionDialog edits. The analysis in _data is static, so every instance of the class shares
 * it.
 */
using Evolution.EvoTypes.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using PropertyTools;
using PropertyTools.DataAnnotations;
using Label = PropertyTools.DataAnnotations.LabelAttribute;
using System.Windows;
using System.Windows.Media;
using PropertyTools.Wpf;
using System.Data;

namespace Evolution {
    /// <summary>
    /// Progression strategy whose stake is model.Amounts[LevStep] at layer LevLayer. A loss with no
    /// layers stacked moves to the next stage row, and a loss with layers stacked pops one. A win
    /// pushes a layer until the row runs out.
    /// </summary>
    public class BettPattern3Martin : BettPatternBase, IBettPattern {

        #region CONSTRUCTOR

        /// <summary>
        /// Swaps a side for its opposite. It forms the opposite of a past round and also flips a
        /// prediction. Any character other than P or B makes the lookup throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<char, char> pb2pb = new Dictionary<char, char>() { { 'P', 'B' }, { 'B', 'P' } }; //3매 예측. 두번째 배팅

        /// <summary>
        /// Turns the four O/X results, written as '1'/'0', that precede a group into two digits.
        /// The first digit is used for the group's second round and the second digit for its third
        /// round. All sixteen codes are present, so every code UpdatePB builds is found.
        /// </summary>
        private static Dictionary<string, string> d42d2 = new Dictionary<string, string>() { //3매 예측. 3번째 배팅
            { "0000", "00" }, { "0001", "11" }, { "0010", "01" }, { "0011", "10" },
            { "0100", "10" }, { "0101", "01" }, { "0110", "11" }, { "0111", "00" },
            { "1000", "11" }, { "1001", "00" }, { "1010", "10" }, { "1011", "01" },
            { "1100", "01" }, { "1101", "10" }, { "1110", "00" }, { "1111", "11" }
        };

        /// <summary>
        /// Combines the opposite of the round three back with a code digit. '1' keeps that opposite
        /// side, and '0' picks the other side, which is the same side as three rounds back; for
        /// example P1 gives P and P0 gives B.
        /// </summary>
        private static Dictionary<string, char> pxbx = new Dictionary<string, char>() { //3매 예측. 4번째 배팅
            { "P1", 'P' }, { "P0", 'B' }, { "B0", 'P' }, { "B1", 'B' }
        };

        // 3매분석 GetNextBet용 데이터 모델
        private static Data _data = new Data();
        #endregion

        #region VIEW MODEL

        /// <summary>
        /// Number of layer columns per stage row. TaltalinViewAmt always holds exactly this many slots,
        /// and the grid shows one column per slot.
        /// </summary>
        internal static int LSize = 30;

        /// <summary>
        /// Settings bound to the PropertyTools dialog. The outer class reads and writes every
        /// setting through one instance of this type, so the values here drive the next betting
        /// decision.
        /// </summary>
        public class TaltalinViewModel : Observable {
            /// <summary>
            /// Each entry is one stage row: the row index is LevStep and the column index is the
            /// layer. Rows are edited as a grid whose columns come from AmtColumns.
            /// </summary>
            [Category("설정")]
            [DisplayName("금액")]
            [ColumnsProperty("AmtColumns")]
            [Height(500, 300, 900)]
            public List<TaltalinViewAmt> Amounts {
                get { return this.amounts; }
                set { this.SetValue(ref this.amounts, value); }
            }
            /// <summary>
            /// When true, every loss clears the stacked layers, so VerifyBett always advances to
            /// the next stage instead of dropping back one layer.
            /// </summary>
            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss {
                get { return this.stepLoss; }
                set { this.SetValue(ref this.stepLoss, value); }
            }
            /// <summary>
            /// Flips every predicted side. Combined with an 'x' in PtnOX, the side is still flipped
            /// only once.
            /// </summary>
            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse {
                get { return this.reverse; }
                set { this.SetValue(ref this.reverse, value); }
            }
            /// <summary>
            /// StartCnt and FinishCnt give an inclusive range of tie-free round counts in which
            /// CanBetting may stake; with the defaults 7 and 60, counts 7 through 60 pass.
            /// </summary>
            [Category("설정")]
            [DisplayName("시작판수")]
            public int StartCnt {
                get { return this.startCnt; }
                set { this.SetValue(ref this.startCnt, value); }
            }
            [Category("설정")]
            [DisplayName("종료판수")]
            public int FinishCnt {
                get { return this.finishCnt; }
                set { this.SetValue(ref this.finishCnt, value); }
            }
            /// <summary>
            /// Comma-separated round counts that are skipped even inside the range. The outer
            /// ExceptCnt property parses them.
            /// </summary>
            [Category("설정")]
            [DisplayName("제외판수")]
            public string ExceptCnt {
                get { return this.exceptCnt; }
                set { this.SetValue(ref this.exceptCnt, value); }
            }
            /// <summary>
            /// WinRateS and WinRateF are inclusive bounds on the analysed win rate. With 30 and 50,
            /// a rate of 30 or 50 allows a stake and 51 does not.
            /// </summary>
            [Category("설정")]
            [DisplayName("정배승률 이상(%)")]
            public double WinRateS {
                get => winRateS;
                set { this.SetValue(ref this.winRateS, value); }
            }
            [Category("설정")]
            [DisplayName("정배승률 이하(%)")]
            public double WinRateF {
                get => winRateF;
                set { this.SetValue(ref this.winRateF, value); }
            }
            /// <summary>
            /// After a win inside a group of three rounds, the remaining rounds of that group are
            /// skipped. The group state lives in WinList and is cleared at each group start.
            /// </summary>
            [Category("설정")]
            [DisplayName("적중시 다음 3매까지 휴식")]
            public bool IsBreak {
                get { return this.isBreak; }
                set { this.SetValue(ref this.isBreak, value); }
            }
            /// <summary>
            /// On a win, when Utils.GameProfit is positive, the progression resets to stage 1
            /// instead of climbing a layer.
            /// </summary>
            [Category("설정")]
            [DisplayName("수익시 1차수만 베팅")]
            public bool IsPlusProftBet {
                get { return this.isPlusProftBet; }
                set { this.SetValue(ref this.isPlusProftBet, value); }
            }
            /// <summary>
            /// Bound for the random rest after a loss. VerifyBett draws a count from 1 to
            /// LossAfterRest - 1, or 1 when the setting is 1, and 0 turns resting off.
            /// </summary>
            [Category("설정")]
            [DisplayName("미적중 후 랜덤쉬기")]
            public int LossAfterRest {
                get { return this.lossAfterRest; }
                set { this.SetValue(ref this.lossAfterRest, value); }
            }
            /// <summary>
            /// Cyclic mode string, one letter per stake: 'o' bets the prediction, 'x' bets its
            /// opposite and 'h' skips the round. Letters are lowercased before use, so case does
            /// not matter, and any other letter acts like 'o'.
            /// </summary>
            [Category("설정")]
            [DisplayName("패턴(OXH)")]
            public string PtnOX {
                get { return this.ptnOX; }
                set { this.SetValue(ref this.ptnOX, value); }
            }
            /// <summary>
            /// When true, a win sends the pattern position back to the first letter.
            /// </summary>
            [Category("설정")]
            [DisplayName("패턴초기화")]
            public bool IsPtnOXInit {
                get { return this.isPtnOXInit; }
                set { this.SetValue(ref this.isPtnOXInit, value); }
            }
            /// <summary>
            /// 1-based stage number whose arrival triggers a spoken alert in VerifyBett; the
            /// default 8 alerts when LevStep becomes 7.
            /// </summary>
            [Category("설정")]
            [DisplayName("마틴알람")]
            public int AlramLev {
                get { return this.alramLev; }
                set { this.SetValue(ref this.alramLev, value); }
            }
            #region PRIVATES
            private List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();
            private bool stepLoss;
            private bool reverse;
            private int startCnt = 7;
            private int finishCnt = 60;
            private string exceptCnt = "12,13,14";
            private double winRateS = 30;
            private double winRateF = 50;
            private bool isBreak;
            private bool isPlusProftBet;
            private int lossAfterRest;
            private string ptnOX = "";
            private bool isPtnOXInit = true;
            private int alramLev = 8;
            /// <summary>
            /// Builds LSize column definitions bound to N01..N30, with headers 1차..30차 and a
            /// grouped number format. It is hidden from the grid itself because it only describes
            /// the Amounts columns.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable.Range(1, LSize).Select(i => new Column(string.Format(@"N{0:00}", i), string.Format(@"{0}차", i), "#,##0.##########", "80", 'R', false, string.Format(@"N{0:00}", i))).ToArray();
            #endregion
        }

        /// <summary>
        /// One stage row of up to LSize layer amounts. Only the leading run of non-null cells is
        /// used: Count stops at the first empty cell, and the indexer returns null from there on.
        /// </summary>
        public class TaltalinViewAmt : Observable {
            public TaltalinViewAmt() {
                this.Items = new double?[LSize];
            }

            /// <summary>
            /// Copies the given amounts into a new LSize-slot array. Shorter input leaves the
            /// remaining slots null, and entries beyond LSize are dropped.
            /// </summary>
            public TaltalinViewAmt(double?[] items) {
                this.Items = new double?[LSize];
                for (int i = 0; i < LSize; i++)
                    if (items.Length > i) {
                        this.Items[i] = items[i];
                    } else {
                        this.Items[i] = null;
                    }
            }

            /// <summary>
            /// Backing array for the N01..N30 properties; its length is always LSize.
            /// </summary>
            internal double?[] Items { get; private set; }

            /// <summary>
            /// Each setter writes through to its Items slot, then raises the matching NxxColor
            /// change so the cell background is evaluated again.
            /// </summary>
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
            /// Cell background: empty cells and amounts under 1000 each get their own tint, and
            /// everything else is white. N02Color to N30Color repeat this for their own slots.
            /// </summary>
            public Brush N01Color {
                get {
                    switch (this.N01) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N02Color {
                get {
                    switch (this.N02) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N03Color {
                get {
                    switch (this.N03) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N04Color {
                get {
                    switch (this.N04) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N05Color {
                get {
                    switch (this.N05) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N06Color {
                get {
                    switch (this.N06) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N07Color {
                get {
                    switch (this.N07) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N08Color {
                get {
                    switch (this.N08) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N09Color {
                get {
                    switch (this.N09) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N10Color {
                get {
                    switch (this.N10) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N11Color {
                get {
                    switch (this.N11) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N12Color {
                get {
                    switch (this.N12) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N13Color {
                get {
                    switch (this.N13) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N14Color {
                get {
                    switch (this.N14) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N15Color {
                get {
                    switch (this.N15) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N16Color {
                get {
                    switch (this.N16) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N17Color {
                get {
                    switch (this.N17) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N18Color {
                get {
                    switch (this.N18) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N19Color {
                get {
                    switch (this.N19) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N20Color {
                get {
                    switch (this.N20) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N21Color {
                get {
                    switch (this.N21) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N22Color {
                get {
                    switch (this.N22) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N23Color {
                get {
                    switch (this.N23) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N24Color {
                get {
                    switch (this.N24) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N25Color {
                get {
                    switch (this.N25) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N26Color {
                get {
                    switch (this.N26) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N27Color {
                get {
                    switch (this.N27) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N28Color {
                get {
                    switch (this.N28) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N29Color {
                get {
                    switch (this.N29) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }
            public Brush N30Color {
                get {
                    switch (this.N30) {
                        case null: return Brushes.Lavender;
                        case double a when a < 1000: return Brushes.Honeydew;
                        default: return Brushes.White;
                    }
                }
            }

            /// <summary>
            /// Length of the leading non-null run. For example, [1000, 2000, null, 5000] gives 2,
            /// so 5000 is neither a layer nor ever staked.
            /// </summary>
            [Browsable(false)]
            public int Count {
                get { return Items.TakeWhile(w => w.HasValue).Count(); }
            }

            /// <summary>
            /// Returns null for any index at or past Count. NextAmount checks Count itself before
            /// reading.
            /// </summary>
            [Browsable(false)]
            public double? this[int index] {
                get {
                    if (index >= this.Count) return null;
                    else return Items[index];
                }
            }
        }

        #endregion

        #region DATA MODEL

        // 3매분석 GetNextBet용 데이터 모델 - BettPattern3Martin 내부에 중첩 정의
        private class Data {
            /// <summary>
            /// Counts only Next1 entries whose outcome is already known. The rate therefore
            /// reflects how the prediction rule fared over this shoe, whether or not stakes were
            /// placed.
            /// </summary>
            public double TotalCount => this.Next1.Where(w => w.ox != null).Count();
            public double WinCount => Next1.Where(w => w.ox == 'O').Count();

            /// <summary>
            /// Rounded whole percentage, or 0 before any outcome is known; 7 wins in 12 gives 58.
            /// Math.Round's default rounding sends a midpoint to the even neighbour, so 50.5
            /// becomes 50.
            /// </summary>
            public double WinRate {
                get { return (TotalCount == 0) ? 0 : Math.Round(WinCount / TotalCount * 100, 0); }
            }
            /// <summary>
            /// Rounds of the current shoe as 'P'/'B' characters in dealing order, with ties already
            /// removed by CanBetting.
            /// </summary>
            public List<char> Shoe { get; set; } = new List<char>();
            /// <summary>
            /// For each round i, holds the side (ab) and its opposite (ba), plus ox once round i+3
            /// is known: 'O' when round i+3 was that opposite. The last three entries have no ox
            /// member, so reading ox on them through dynamic throws.
            /// </summary>
            public List<dynamic> Next0 { get; set; } = new List<dynamic>();
            /// <summary>
            /// Win/loss mark per complete group of three Next0 entries; a group wins when any of
            /// its three entries is 'O'.
            /// </summary>
            public List<string> Wltv0 { get; set; } = new List<string>();
            /// <summary>
            /// One four-digit O/X code per group boundary, used as the key into d42d2.
            /// </summary>
            public List<string> Code0 { get; set; } = new List<string>();
            /// <summary>
            /// Entry k holds the predicted side for round k+6 (pb) and its outcome (ox) once that
            /// round is known. GetNextBet and WinRate read only this list.
            /// </summary>
            public List<dynamic> Next1 { get; set; } = new List<dynamic>();
            /// <summary>
            /// Group marks built from Next1 in the same way as Wltv0.
            /// </summary>
            public List<string> Wltv1 { get; set; } = new List<string>();
            /// <summary>
            /// Opposite of each Next1 prediction, scored against the same round.
            /// </summary>
            public List<dynamic> Next2 { get; set; } = new List<dynamic>();
            public List<string> Wltv2 { get; set; } = new List<string>();
        }
        #endregion

        #region BettPatternBase AREA

        /// <summary>
        /// Name reported through PatternType.
        /// </summary>
        public const string PT = "3매분석";
        public override string PatternType => PT;

        /// <summary>
        /// Reads the amount for stage LevStep at layer LevLayer. It returns 0 when LevStep is past
        /// the last row or LevLayer is at or past the row's Count. Any exception is logged and also
        /// yields 0.
        /// </summary>
        public override double NextAmount {
            get {
                try {
                    if (MaxLevStep <= LevStep) return 0;
                    var amts = model.Amounts[LevStep];
                    return amts.Count <= LevLayer ? 0 : amts[LevLayer].GetValueOrDefault();
                } catch (Exception e) {
                    Console.WriteLine($"[ ERROR ] {e}");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Count of the current stage row. VerifyBett compares LevLayer against it to decide when a
        /// winning run has used up the row.
        /// </summary>
        [JsonIgnore]
        public override int MaxLayer => (model.Amounts.Count <= LevStep) ? 0 : model.Amounts[LevStep].Count;

        /// <summary>
        /// Number of stage rows; reaching this count on a loss sends LevStep back to 0.
        /// </summary>
        internal int MaxLevStep => model.Amounts.Count;

        /// <summary>
        /// Jagged form of the stage grid, used for saving and loading. Each row is cut at its first
        /// empty cell, so [1000, null, 3000] is stored as [1000]. Loading wraps each row back into
        /// an LSize-slot TaltalinViewAmt.
        /// </summary>
        public double?[][] Amounts {
            get { return model.Amounts.Select(s => s.Items.TakeWhile(w => w.HasValue).ToArray()).ToArray(); }
            set { model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList(); }
        }

        /// <summary>
        /// These properties forward to the view model, so saved settings and dialog edits share one
        /// store.
        /// </summary>
        public bool StepLoss { get => this.model.StepLoss; set => this.model.StepLoss = value; }

        /// <summary>
        /// Overrides the base Reverse but stores the value in the view model with the other
        /// settings.
        /// </summary>
        public override bool Reverse { get => this.model.Reverse; set => this.model.Reverse = value; }
        public int StartCnt {
            get { return this.model.StartCnt; }
            set { this.model.StartCnt = value; }
        }
        public int FinishCnt {
            get { return this.model.FinishCnt; }
            set { this.model.FinishCnt = value; }
        }

        public bool IsBreak {
            get { return this.model.IsBreak; }
            set { this.model.IsBreak = value; }
        }

        public double WinRateS {
            get { return this.model.WinRateS; }
            set { this.model.WinRateS = value; }
        }
        public double WinRateF {
            get { return this.model.WinRateF; }
            set { this.model.WinRateF = value; }
        }

        public bool IsPlusProftBet {
            get { return this.model.IsPlusProftBet; }
            set { this.model.IsPlusProftBet = value; }
        }

        public int LossAfterRest {
            get { return this.model.LossAfterRest; }
            set { this.model.LossAfterRest = value; }
        }

        public string PtnOX {
            get { return this.model.PtnOX; }
            set { this.model.PtnOX = value; }
        }

        public bool IsPtnOXInit {
            get { return this.model.IsPtnOXInit; }
            set { this.model.IsPtnOXInit = value; }
        }

        public int AlramLev {
            get { return this.model.AlramLev; }
            set { this.model.AlramLev = value; }
        }
        /// <summary>
        /// Parses the comma list each time it is read. An entry that is not an integer becomes 0,
        /// so '12,,14' yields 12, 0, 14. int.TryParse accepts leading and trailing spaces.
        /// </summary>
        public int[] ExceptCnt {
            get { return model.ExceptCnt.Split(',').Select(s => { int.TryParse(s, out var i); return i; }).ToArray(); }
            set { this.model.ExceptCnt = string.Join(",", value); }
        }

        /// <summary>
        /// Single store of all settings. ShowOptionDialog updates it field by field and never
        /// replaces it as a whole.
        /// </summary>
        private readonly TaltalinViewModel model = new TaltalinViewModel();
        /// <summary>
        /// One slot per round of the current group of three: true for a win, false for a loss, null
        /// for no settled stake. CanBetting clears it at each group start and VerifyBett fills it.
        /// </summary>
        private List<bool?> WinList = Enumerable.Repeat(new bool?(), 3).ToList();

        // 3매분석 현재 게임 수
        private int GameCount = 0;

        // 3매분석 베팅 가능 여부
        private bool toBett = false;

        // 미적중 후 랜덤 쉬기
        private int RandomAfterRest = 0;

        // 미적중 후 랜덤 쉬기 카운터
        private int RestCount = 0;

        // 패턴(OX) 위치
        private int pos = 0;

        // 3매분석 이전 게임ID
        private string prgid = "";

        public BettPattern3Martin(string patternName) : base(patternName) { }

        /// <summary>
        /// Ignores its argument and reads the shared analysis. With GameCount rounds,
        /// Next1[GameCount - 6] predicts the round about to be dealt, since its outcome index is
        /// GameCount. Under 6 rounds it returns null. When that entry has no side, the nullable
        /// char gives an empty string, which is neither P nor B, so no stake follows.
        /// </summary>
        public string GetNextBet(string shoe) => GameCount < 6 ? null : ((char?)_data.Next1[GameCount - 6].pb).ToString();

        /// <summary>
        /// Decides and queues at most one stake per game id, and must run before VerifyBett for
        /// that game. Whenever a filter blocks the stake it returns (null, message); the message
        /// carries the win rate, the rest counter or the skip reason.
        /// </summary>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt) {
            try {
                // A repeat call for the last handled game returns at once. prgid is stored only
                // once the side-building step is reached, so the earlier filter returns leave it
                // unchanged and a repeat call runs those filters again.
                if (prgid == gid) return (null, "");
                var tn = Utils.Tn(tid);
                // 베팅이력 클리어
                BetsHist.Clear();
                // Ties are stripped before counting, so cnt and GameCount count only Player/Banker
                // rounds.
                var shoe = opt.ValueAs("Shoe2", "").Replace("T", "");
                var cnt = shoe.Length;
                this.GameCount = cnt;
                _data.Shoe = shoe.ToList();
                // Must run after _data.Shoe is set and before GetNextBet or WinRate is read. The
                // analysis is static, so this call rebuilds it from this table's shoe. A character
                // other than P or B throws inside it, and the catch below then returns no stake.
                UpdatePB();
                //2019.1.15 복구 (RS 패턴 결과가 O가 하나라도 있는가?
                if (GameCount % 3 == 0) {
                    // A count divisible by 3 (0, 3, 6, …) opens a new group of three, so the
                    // group's results are cleared and betting is allowed.
                    toBett = true;
                    for (int i = 0; i < WinList.Count; i++) WinList[i] = null;
                } else if (this.IsBreak) {
                    // With IsBreak, the rest of a group is skipped once any of its rounds has won;
                    // for example, a win on the group's first round blocks its second and third
                    // rounds.
                    toBett = !WinList.Any(s => s == true);
                } else {
                    toBett = true;
                }

                // Renders the group slots for the log: '_' for unsettled, 'O' for a win, 'X' for a
                // loss.
                var r1 = String.Concat(WinList.Select(b => b == null ? "_" : b.Value ? "O" : "X"));
                Console.WriteLine($"     >>>>>>>>>>>>>> Betted: {toBett}, Result:{r1}, S:{WinRateS} F:{WinRateF} WinRate {_data.WinRate}");
                if (!toBett) { return (null, $"승율:{_data.WinRate}%"); }

                // Range filter on the tie-free round count, followed by the exception list. With
                // the defaults, a cnt of 6 or 13 gives no stake and a cnt of 15 passes.
                if (this.StartCnt > cnt || this.FinishCnt < cnt || this.ExceptCnt.Contains(cnt)) return (null, $"승율:{_data.WinRate}%");//시작, 종료, 제외판수

                //승율4.jpg 2) 승률 조건 체크 :  윈버킷 승률이 조건에 해당하는가?
                if (!(WinRateS <= _data.WinRate && WinRateF >= _data.WinRate)) return (null, $"승율:{_data.WinRate}%");//시작, 종료, 제외판수

                // 4. 미적중시 휴식회차 구현시 입력한 횟수만큼 휴식 후 재개(랜덤옵션)
                // => shoucode[50] 참조
                if (RandomAfterRest > 0 && RestCount < RandomAfterRest) {
                    // The rest check comes after the other filters, so only rounds that would
                    // otherwise be staked count as rest rounds. With RandomAfterRest 2, the first
                    // two such calls return a rest message and the third falls through.
                    RestCount++;
                    return (null, $"쉼:{RestCount}/{RandomAfterRest}");
                }

                // Resetting here makes the next loss-triggered rest count from zero.
                // RandomAfterRest itself is changed only in VerifyBett.
                RestCount = 0;

                //승율5.jpg
                var amt = NextAmount;
                var pb = GetNextBet(shoe);
                string secondMsg = "o";
                // The pattern letter at pos picks the mode for this stake. pos advances in
                // VerifyBett after a non-tie result, or right here for 'h'. pos wraps, so a pattern
                // shortened past pos still gives a letter.
                if (PtnOX != "") {
                    var c = PtnOX[pos % PtnOX.Length];
                    secondMsg = c.ToString().ToLower();
                }

                //패턴(OXH)
                if (secondMsg == "h") {
                    // A skip uses up the letter without a stake; with PtnOX 'ohx' at pos 1, pos
                    // moves to 2 and nothing is bet.
                    pos = (pos + 1) % PtnOX.Length;
                    return (null, $"쉼(H)");
                }

                string thirdMsg = null;
                // Reverse and an 'x' letter each ask for the opposite side, but the side is
                // flipped once even when both apply. A side that is neither P nor B becomes null.
                if (Reverse || secondMsg == "x") {
                    thirdMsg = "역";
                    pb = pb switch { "P" => "B", "B" => "P", _ => null };
                }

                var bets = pb switch {
                    "P" => BetsState.CreatePlayer(amt),
                    "B" => BetsState.CreateBanker(amt),
                    _ => null,
                };
                // No side means no stake. The game id is still recorded, so later calls for this
                // game return at once.
                if (bets == null) {
                    prgid = gid;
                    return (null, $"승율:{_data.WinRate}%");
                }
                // The stake carries the win rate at decision time and the side actually bet, after
                // any flip.
                bets.WinRate = _data?.WinRate;
                bets.IsReal = opt.ValueAs("IsReal", false);
                bets.Betting = pb;
                prgid = gid;
                //베팅이력 넣기
                Console.WriteLine($"[ {tn} ] {pb.VtPBT()} {pb} Betting => {amt} \u001B[33m({PatternName})");
                // Queued for VerifyBett to dequeue and settle. The queue was cleared at the top,
                // so at most one stake is pending.
                BetsHist.Enqueue(bets);
                if (thirdMsg != null) {
                    return (bets, $"{thirdMsg}-승율:{_data.WinRate}%");
                } else {
                    return (bets, $"승율:{_data.WinRate}%");
                }
            } catch (Exception e) {
                Console.WriteLine($"[ ERROR - CanBetting ] {e}");
            }
            // Reached only after an exception; no stake is placed.
            return (null, $"승율:{_data.WinRate}%");
        }

        /// <summary>
        /// Settles the stake queued by CanBetting against the dealt result, adds its profit,
        /// records the group slot and moves the progression. Ties and undecided results leave
        /// stage, layer and pattern position untouched. CanRemove is false only when an exception
        /// was caught, and HasPrev is always false.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt) {
            var hasPrev = false;
            try {
                //1.shoe string 데이터 받기
                //3매분석 현재 게임 수
                var cnt = opt.ValueAs("Shoe2", "").Replace("T", "").Length;
                // GameCount is refreshed from the tie-free shoe before anything else, so the group
                // slot below uses the count seen at settlement.
                this.GameCount = cnt;

                // Nothing pending, either because no stake was placed this game or because it was
                // already settled, counts as handled.
                if (BetsHist.Count == 0) return (CanRemove: true, HasPrev: hasPrev);
                var tn = Utils.Tn(tid);
                var bets = BetsHist.Dequeue();
                // The branches below read Result as null for undecided, 0 for a tie, 1 for a win
                // and -1 for a loss. Any other value is logged and counted as a loss.
                bets.Verify(dealt);
                if (bets.Result == null) return (CanRemove: true, HasPrev: hasPrev);

                if (bets.Result == 0) {
                    Console.WriteLine($"[ " + tn + " ] \u001B[100m>>> Tie");
                    return (CanRemove: true, HasPrev: hasPrev);
                }
                // Only non-tie results move the OXH pattern forward, so a tie replays the same
                // letter next time.
                if (PtnOX != "") pos = (pos + 1) % PtnOX.Length;

                bool win;
                if (bets.Result == 1) {
                    win = true;
                    Console.WriteLine($"[ {tn} ] \u001B[32m>>> Win!! {bets.Amount} => {bets.Payoff} ({PatternName})");
                } else if (bets.Result == -1) {
                    win = false;
                    Console.WriteLine($"[ {tn} ] \u001B[31m>>> Lose... {bets.Amount} => 0 ({PatternName})");
                } else {
                    win = false;
                    Console.WriteLine($"[ ERROR ]\u001B[37;41m 베팅결과를 확인 할 수 없습니다.");
                }

                // Payoff minus stake is added to the running Profit; a stake of 1000 with a Payoff
                // of 1950 adds 950.
                var profit = bets.Payoff - bets.Amount;//적중시 손익 = 배당*베팅금액 - 베팅금액
                this.Profit += profit;
                Console.WriteLine($"[ ! {tn} ] 손익 = {Profit} | {PatternName}");

                // Equals (GameCount - 1) mod 3, so counts 10, 11 and 12 give slots 0, 1 and 2.
                // This lines the slots up with CanBetting's groups when the shoe here holds the
                // just-dealt round, one more than at decision time.
                var seq = (GameCount % 3 + 2) % 3;

                WinList[seq] = win;

                if (win) {
                    // A win can send the pattern back to its first letter, overriding the advance
                    // made above.
                    if (IsPtnOXInit) pos = 0;

                    //수익확정시 1회 배팅만 하고 초기화
                    if (IsPlusProftBet && Utils.GameProfit > 0) {
                        // With IsPlusProftBet and a positive Utils.GameProfit, a win ends the run:
                        // the layers are cleared and play returns to stage 1.
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} | 목표달성 ] \u001B[46;37m 단계 초기화 {LevStep + 1}");
                    } else {//적중시 하위 마틴으로
                        // Otherwise the win climbs one layer within the stage. Once LevLayer
                        // reaches MaxLayer there is no next amount in the row, so the run restarts
                        // at stage 1.
                        WinLayer.Push(true);
                        Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");
                        if (LevLayer >= MaxLayer) {//다음 마틴이 없을 시 초기화
                            WinLayer.Clear();
                            LevStep = 0;
                            Console.WriteLine($"[ {tn} | 목표달성 ] \u001B[46;37m 단계 초기화 {LevStep + 1}");
                        }
                    }
                    // Any win cancels a pending random rest.
                    RandomAfterRest = 0;
                } else {
                    // StepLoss empties the layers first, which forces the stage-advance branch
                    // below.
                    if (this.StepLoss) { WinLayer.Clear(); }
                    if (WinLayer.Count == 0) {
                        // With no layers stacked, a loss moves to the next stage row at its first
                        // layer.
                        LevStep += 1;
                        // LevStep + 1 is the 1-based stage shown to the user. The alert fires only
                        // on that exact stage: with AlramLev 8, when LevStep becomes 7.
                        if (LevStep + 1 == this.AlramLev) { Utils.Speak($"{tn} {this.AlramLev} 마틴 알림"); }
                        Console.WriteLine($"[ {tn} | 미적 ] \u001B[31m▲\u001B[0m 단계 증가 | {LevStep + 1} | 1차");
                    } else {
                        // With layers stacked, a loss drops back one layer and stays on the same
                        // stage.
                        WinLayer.Pop();
                        Console.WriteLine($"[ {tn} | 미적 ] \u001B[34m▼\u001B[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }

                    // Running past the last stage row wraps to stage 1 with no layers.
                    if (LevStep >= MaxLevStep) {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]\u001B[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }

                    // 4. 미적중시 휴식회차 구현(랜덤옵션)랜덤시간은 +-1회로 격발 되도록 함. 최대값 3회 시 2회로 격발 될 수 있도록
                    Random r = new Random();
                    // Random.Next excludes its upper bound, so LossAfterRest 3 gives 1 or 2, and
                    // LossAfterRest 1 gives 1. A negative setting makes Next throw, and the catch
                    // turns that into CanRemove false.
                    RandomAfterRest = this.LossAfterRest == 0 ? 0 : r.Next(1, this.LossAfterRest);
                }

                Console.WriteLine($"[ {tn} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");
                return (CanRemove: true, HasPrev: hasPrev);
            } catch (Exception e) {
                Console.WriteLine($"[ ERROR - VerifyBett ] {e}");
            }
            // Reached only after an exception. If the exception came after the dequeue, that stake
            // is not settled again.
            return (CanRemove: false, HasPrev: hasPrev);
        }

        /// <summary>
        /// On a shoe change, Round, stage and layers are reset only when the ResetWhenBurn option
        /// is true. WinList, the pattern position and the rest counters carry over.
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null) {
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");
            if (opt.ValueAs("ResetWhenBurn", false)) {
                this.Round = 0;
                LevStep = 0;
                WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        //금액설정
        public override bool? ShowOptionDialog() {
            // Edits a separate view model, so the settings are copied back only when the dialog
            // returns true.
            var clone = new TaltalinViewModel() {
                Amounts = model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = model.StepLoss,
                Reverse = model.Reverse,
                StartCnt = model.StartCnt,
                FinishCnt = model.FinishCnt,
                IsBreak = model.IsBreak,
                WinRateS = model.WinRateS,
                WinRateF = model.WinRateF,
                IsPlusProftBet = model.IsPlusProftBet,
                ExceptCnt = model.ExceptCnt,
                LossAfterRest = model.LossAfterRest,
                PtnOX = model.PtnOX,
                AlramLev = model.AlramLev,
                IsPtnOXInit = model.IsPtnOXInit
            };

            // The dialog is owned by the main window and styled from the application resources.
            // Its grid shows clone with tabs hidden and uses CustomControlFactory for its editors.
            var win = new PropertyDialog() {
                Title = PatternName,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Resources = Application.Current.Resources,
                Background = Application.Current.FindResource("MaterialDesignPaper") as Brush,
                MinWidth = 300,
                Width = 300,
                PropertyControl = { ControlFactory = CustomControlFactory.Instance, TabVisibility = TabVisibility.Collapsed, SelectedObject = clone },
            };
            var res = win.ShowDialog();

            // On acceptance, rows with no amount at all are dropped, which shrinks MaxLevStep.
            // Every other setting is copied back field by field.
            if (res == true) {
                //윈도우 마틴
                model.Amounts = clone.Amounts.Where(w => w.Items.Any(b => b.HasValue)).ToList();
                model.StepLoss = clone.StepLoss;
                model.Reverse = clone.Reverse;
                model.StartCnt = clone.StartCnt;
                model.FinishCnt = clone.FinishCnt;
                model.WinRateS = clone.WinRateS;
                model.WinRateF = clone.WinRateF;
                model.IsBreak = clone.IsBreak;
                model.IsPlusProftBet = clone.IsPlusProftBet;
                model.ExceptCnt = clone.ExceptCnt;
                model.LossAfterRest = clone.LossAfterRest;
                model.PtnOX = clone.PtnOX;
                model.AlramLev = clone.AlramLev;
                model.IsPtnOXInit = clone.IsPtnOXInit;
            }
            return res;
        }
        #endregion

        #region 3매분석 GetNextBet 지원 메서드

        /// <summary>
        /// Rebuilds every list in the shared Data from _data.Shoe. Next0 scores whether round i+3
        /// is the opposite of round i, Code0 packs four Next0 results into one code per group,
        /// Next1 turns that code into a side per round, and Next2 holds the opposite of Next1. Only
        /// rounds already in the shoe are scored, so the newest entries carry a side with no
        /// outcome yet.
        /// </summary>
        private static void UpdatePB() {
            int c = _data.Shoe.Count;

            //승회수 (0~3)으로 정렬
            //패턴갯수 역
            var ab = new List<dynamic>();
            // ab and ba hold a round's side and its opposite; an unexpected character makes the
            // pb2pb lookup throw.
            for (int i = 0; i < c; i++) {
                char a = _data.Shoe[i];
                char b = pb2pb[a];
                ab.Add(new { ab = a, ba = b });
            }
            int d = ab.Count;
            // Only entries whose round i+3 exists are rebuilt with an ox member. With 10 rounds,
            // indexes 0 to 6 get one and 7 to 9 keep the two-member shape.
            for (int i = 0; i < d; i++) {
                if (i + 3 < c) {
                    ab[i] = new { ab = ab[i].ab, ba = ab[i].ba, ox = _data.Shoe[i + 3] == ab[i].ba ? 'O' : 'X' };
                }
            }
            _data.Next0 = ab;

            // 2차분석초기화
            var wltv0 = new List<string>();
            // f counts complete groups of three, so 10 rounds give 3. The group marks below stop
            // one group short, which keeps every entry they read inside the part that has an ox
            // member.
            var f = (d - d % 3) / 3;

            // 승/패 표시
            for (int s = 0; s < f - 1; s++) { wltv0.Add(Enumerable.Range(0, 3).Any(i => ab[s * 3 + i].ox == 'O') ? "승" : "패"); }
            _data.Wltv0 = wltv0;

            // 코드 변환
            var xy = new List<string>();
            // For each group start i from 6 on, the code reads Next0[i-6] to Next0[i-3], writing
            // '1' for O and '0' for X. With 10 rounds, i is 6 and 9, giving codes from entries 0–3
            // and 3–6. All four entries have ox because i < c.
            for (int i = 6; i < c; i += 3) {
                var xyz = string.Join("", Enumerable.Range(0, 4).Select(k => ab[i - 3 + (k - 3)].ox == 'O' ? '1' : '0'));
                xy.Add(xyz);
            }
            _data.Code0 = xy;

            // 뱅커+코드+금액 적용
            var xyzs = new List<dynamic>();
            // The entry for index i predicts round i+3. The first round of a group bets ba; the
            // second and third take digit 0 or 1 of d42d2 for code xy[m], then apply pxbx to ba
            // plus that digit. For i = 7 with Shoe[7] 'P' and code '0001', d42d2 gives '11'; digit
            // 0 is '1', so pxbx['B1'] bets B on round 10.
            for (int i = 3; i < d; i++) {
                var n = i - i % 3 - 3; var m = n / 3;
                // xy[m] was built at group start i - i%3 + 3. When that lies beyond the shoe, f2
                // stays null, and only first-of-group entries get a side.
                var e = xy.Count > m ? xy[m] : null; var f2 = string.IsNullOrEmpty(e) ? null : d42d2[e];
                char? d1 = null; char? d3 = null;
                if (i % 3 == 0) { d1 = ab[i].ba; } else { var j = i % 3 - 1; if (f2 != null) { var d2 = f2[j]; d1 = pxbx[$"{ab[i].ba}{d2}"]; } }
                // The outcome is set only when round i+3 is already in the shoe.
                if (d1.HasValue && i + 3 < c) { var d4 = _data.Shoe[i + 3]; d3 = d4 == d1 ? 'O' : 'X'; }
                xyzs.Add(new { pb = d1, ox = d3 });
            }
            _data.Next1 = xyzs;

            //배팅배열 변경6,7,9,10,12
            //배팅이력수정  2019.1.14- 1회당 배팅 이력이 3번 중복되므로 Step을 3개씩 추가하도록 수정 결과
            var wltv1 = new List<string>();
            // Group marks for Next1 stop two groups short of f, so every index read stays inside
            // Next1, which is three entries shorter than the shoe.
            for (int s = 0; s < f - 2; s++) { wltv1.Add(Enumerable.Range(0, 3).Any(i => xyzs[s * 3 + i].ox == 'O') ? "승" : "패"); }
            _data.Wltv1 = wltv1;

            var next2 = new List<dynamic>();
            var o = xyzs.Count;
            for (var i = 0; i < o; i++) {
                // Next1 entry i predicts round i+6, since its index in ab is i+3, so its opposite
                // side is scored against Shoe[i + 6].
                var oxc = (char?)xyzs[i].pb;
                char? oxcc = null;
                char? oxccc = null;
                if (oxc != null) {
                    oxcc = pb2pb[oxc.Value];
                    if (i + 6 < c && oxcc != null) {
                        var xybb = _data.Shoe[i + 6];
                        oxccc = xybb == oxcc ? 'O' : 'X';
                    }
                }
                next2.Add(new { pb = oxcc, ox = oxccc });
            }
            _data.Next2 = next2;

            var wltv2 = new List<string>();
            // Group marks for Next2, using the same bound as Wltv1.
            for (int s = 0; s < f - 2; s++) { wltv2.Add(Enumerable.Range(0, 3).Any(i => next2[s * 3 + i].ox == 'O') ? "승" : "패"); }
            _data.Wltv2 = wltv2;
        }
        #endregion
    }
}
