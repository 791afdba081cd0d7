/*
 * Picks a Player or Banker bet and its stake for each hand from the shoe history, then settles the
 * result. CanBetting takes the current shoe string and rebuilds the derived prediction lists in
 * UpdatePB. It turns the resolved predictions into an O/X string, matches the tail of that string
 * against the user's pattern list in GetNextBet, and queues a BetsState sized by NextAmount.
 * VerifyBett rebuilds the same data, dequeues that bet, adds its net payoff to Profit, and moves
 * LevStep and WinLayer through the amount table. TaltalinViewModel holds every setting and is edited
 * in ShowOptionDialog, and the public wrapper properties expose the same values for storage.
 */
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Evolution
{
    /// <summary>
    /// One instance per configured pattern; all of its settings live in the private model, while
    /// the derived shoe data sits in the static _data.
    /// </summary>
    public class BettPatternWinLose : BettPatternBase, IBettPattern
    {
        /// <summary>
        /// Settings bound to the PropertyTools dialog; IDataErrorInfo lets the grid flag a
        /// malformed pattern string while the user types.
        /// </summary>
        public class TaltalinViewModel : PropertyTools.Observable, System.ComponentModel.IDataErrorInfo
        {
            /// <summary>
            /// Each ':'-separated segment is "history-bet": with this default, a history ending in
            /// OO gives bet X and one ending in XX gives bet O.
            /// </summary>
            private string ptnPb = "OO-X:XX-O";
            [PropertyTools.DataAnnotations.Category("설정")]
            [PropertyTools.DataAnnotations.DisplayName("패턴")]
            [PropertyTools.DataAnnotations.AutoUpdateText]
            [PropertyTools.DataAnnotations.Font("Arial", double.NaN, 500, FontSize = 16)]
            public string PtnPb
            {
                get { return this.ptnPb; }
                // Upper-casing on set lets the user type lower-case o/x and still pass the
                // O/X-only validation regex.
                set { base.SetValue(ref ptnPb, value?.ToUpper(), nameof(PtnPb)); }
            }

            /// <summary>
            /// Each row is one step (LevStep) and each column one layer (LevLayer) within that
            /// step; NextAmount reads row LevStep, column LevLayer.
            /// </summary>
            private List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();
            [PropertyTools.DataAnnotations.Category("설정")]
            [PropertyTools.DataAnnotations.DisplayName("금액")]
            [PropertyTools.DataAnnotations.Height(500, 300, 900)]
            [PropertyTools.DataAnnotations.ColumnsProperty("AmtColumns")]
            public List<TaltalinViewAmt> Amounts
            {
                get { return amounts; }
                set { base.SetValue(ref amounts, value, nameof(Amounts)); }
            }

            /// <summary>
            /// When true, every loss clears WinLayer in VerifyBett, so a loss always advances to
            /// the next step instead of first undoing a layer.
            /// </summary>
            private bool stepLoss;
            [PropertyTools.DataAnnotations.Category("설정")]
            [PropertyTools.DataAnnotations.DisplayName("미적중시 다음단계")]
            public bool StepLoss
            {
                get { return stepLoss; }
                set { base.SetValue(ref stepLoss, value, nameof(StepLoss)); }
            }

            /// <summary>
            /// Swaps the side that GetNextBet chose, after the pattern decision has been made.
            /// </summary>
            private bool reverse;
            [PropertyTools.DataAnnotations.Category("설정")]
            [PropertyTools.DataAnnotations.DisplayName("역베팅")]
            public bool Reverse
            {
                get { return reverse; }
                set { base.SetValue(ref reverse, value, nameof(Reverse)); }
            }

            /// <summary>
            /// CanBetting bets only while StartCnt &lt;= GameCount &lt;= FinishCnt; with the
            /// defaults 7 and 60, the first bet comes once seven non-tie hands are on the shoe.
            /// </summary>
            private int startCnt = 7;
            [PropertyTools.DataAnnotations.Category("설정")]
            [PropertyTools.DataAnnotations.DisplayName("시작판수")]
            public int StartCnt
            {
                get { return startCnt; }
                set { base.SetValue(ref startCnt, value, nameof(StartCnt)); }
            }

            private int finishCnt = 60;
            [PropertyTools.DataAnnotations.Category("설정")]
            [PropertyTools.DataAnnotations.DisplayName("종료판수")]
            public int FinishCnt
            {
                get { return finishCnt; }
                set { base.SetValue(ref finishCnt, value, nameof(FinishCnt)); }
            }

            /// <summary>
            /// Compared with LevStep + 1 after a step increase, so the default 8 triggers the
            /// spoken alert when LevStep becomes 7.
            /// </summary>
            private int alramLev = 8;
            [PropertyTools.DataAnnotations.Category("설정")]
            [PropertyTools.DataAnnotations.DisplayName("마틴알람")]
            public int AlramLev
            {
                get { return alramLev; }
                set { base.SetValue(ref alramLev, value, nameof(AlramLev)); }
            }

            /// <summary>
            /// Builds one grid column per slot, N01 to N30, bound to the same-named TaltalinViewAmt
            /// properties; the count comes from LSize, so it must match the thirty Nxx properties.
            /// </summary>
            [PropertyTools.DataAnnotations.Browsable(false)]
            public IEnumerable<PropertyTools.DataAnnotations.Column> AmtColumns { get; } =
                Enumerable.Range(1, LSize).Select(i => new PropertyTools.DataAnnotations.Column
                    (string.Format("N{0:00}", i), string.Format("{0}차", i), "#,##0.##########", "80", 'R', false, string.Format("N{0:00}", i))).ToArray();

            /// <summary>
            /// Accepts one or more "history-bet" segments joined by ':'; for example "OX-O:X-X"
            /// passes, while "OX-OO" or "O-" fail and return the Korean hint message.
            /// </summary>
            [PropertyTools.DataAnnotations.Browsable(false)]
            string System.ComponentModel.IDataErrorInfo.this[string columnName]
                => columnName != "PtnPb" ? null
                    : !Regex.IsMatch(PtnPb, @"^[OX]+-[OX](:[OX]+-[OX])*$") ? "O-X:O-O:XX-O와 같은 패턴 형식을 입력하세요." : null;

            /// <summary>
            /// The object-level error mirrors the PtnPb check, since that is the only validated
            /// field.
            /// </summary>
            string System.ComponentModel.IDataErrorInfo.Error => ((System.ComponentModel.IDataErrorInfo)this)["PtnPb"];
        }

        /// <summary>
        /// One row of stake amounts; Items is the backing store, and the thirty Nxx properties are
        /// its grid view.
        /// </summary>
        public class TaltalinViewAmt : PropertyTools.Observable
        {
            public TaltalinViewAmt()
            {
                Items = new double?[LSize];
            }

            /// <summary>
            /// Copies at most LSize values and pads the rest with null, so a stored row of 3
            /// amounts becomes 3 values followed by 27 nulls, and extra entries past 30 are
            /// dropped.
            /// </summary>
            public TaltalinViewAmt(double?[] items)
            {
                Items = new double?[LSize];
                for (int i = 0; i < LSize; i++)
                {
                    Items[i] = items.Length > i ? items[i] : null;
                }
            }

            /// <summary>
            /// Empty cells show Lavender, amounts below 1000 show Honeydew, and larger amounts show
            /// White.
            /// </summary>
            private static System.Windows.Media.Brush ColorOf(double? v)
            {
                if (v == null) return System.Windows.Media.Brushes.Lavender;
                return v < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            }

            /// <summary>
            /// Each setter writes straight into Items and also raises the matching NxxColor change,
            /// so the cell background follows the new value.
            /// </summary>
            [PropertyTools.DataAnnotations.DisplayName("1차")]
            public double? N01 { get => Items[0]; set { SetValue(ref Items[0], value, nameof(N01)); RaisePropertyChanged(nameof(N01Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("2차")]
            public double? N02 { get => Items[1]; set { SetValue(ref Items[1], value, nameof(N02)); RaisePropertyChanged(nameof(N02Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("3차")]
            public double? N03 { get => Items[2]; set { SetValue(ref Items[2], value, nameof(N03)); RaisePropertyChanged(nameof(N03Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("4차")]
            public double? N04 { get => Items[3]; set { SetValue(ref Items[3], value, nameof(N04)); RaisePropertyChanged(nameof(N04Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("5차")]
            public double? N05 { get => Items[4]; set { SetValue(ref Items[4], value, nameof(N05)); RaisePropertyChanged(nameof(N05Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("6차")]
            public double? N06 { get => Items[5]; set { SetValue(ref Items[5], value, nameof(N06)); RaisePropertyChanged(nameof(N06Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("7차")]
            public double? N07 { get => Items[6]; set { SetValue(ref Items[6], value, nameof(N07)); RaisePropertyChanged(nameof(N07Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("8차")]
            public double? N08 { get => Items[7]; set { SetValue(ref Items[7], value, nameof(N08)); RaisePropertyChanged(nameof(N08Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("9차")]
            public double? N09 { get => Items[8]; set { SetValue(ref Items[8], value, nameof(N09)); RaisePropertyChanged(nameof(N09Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("10차")]
            public double? N10 { get => Items[9]; set { SetValue(ref Items[9], value, nameof(N10)); RaisePropertyChanged(nameof(N10Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("11차")]
            public double? N11 { get => Items[10]; set { SetValue(ref Items[10], value, nameof(N11)); RaisePropertyChanged(nameof(N11Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("12차")]
            public double? N12 { get => Items[11]; set { SetValue(ref Items[11], value, nameof(N12)); RaisePropertyChanged(nameof(N12Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("13차")]
            public double? N13 { get => Items[12]; set { SetValue(ref Items[12], value, nameof(N13)); RaisePropertyChanged(nameof(N13Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("14차")]
            public double? N14 { get => Items[13]; set { SetValue(ref Items[13], value, nameof(N14)); RaisePropertyChanged(nameof(N14Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("15차")]
            public double? N15 { get => Items[14]; set { SetValue(ref Items[14], value, nameof(N15)); RaisePropertyChanged(nameof(N15Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("16차")]
            public double? N16 { get => Items[15]; set { SetValue(ref Items[15], value, nameof(N16)); RaisePropertyChanged(nameof(N16Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("17차")]
            public double? N17 { get => Items[16]; set { SetValue(ref Items[16], value, nameof(N17)); RaisePropertyChanged(nameof(N17Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("18차")]
            public double? N18 { get => Items[17]; set { SetValue(ref Items[17], value, nameof(N18)); RaisePropertyChanged(nameof(N18Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("19차")]
            public double? N19 { get => Items[18]; set { SetValue(ref Items[18], value, nameof(N19)); RaisePropertyChanged(nameof(N19Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("20차")]
            public double? N20 { get => Items[19]; set { SetValue(ref Items[19], value, nameof(N20)); RaisePropertyChanged(nameof(N20Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("21차")]
            public double? N21 { get => Items[20]; set { SetValue(ref Items[20], value, nameof(N21)); RaisePropertyChanged(nameof(N21Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("22차")]
            public double? N22 { get => Items[21]; set { SetValue(ref Items[21], value, nameof(N22)); RaisePropertyChanged(nameof(N22Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("23차")]
            public double? N23 { get => Items[22]; set { SetValue(ref Items[22], value, nameof(N23)); RaisePropertyChanged(nameof(N23Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("24차")]
            public double? N24 { get => Items[23]; set { SetValue(ref Items[23], value, nameof(N24)); RaisePropertyChanged(nameof(N24Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("25차")]
            public double? N25 { get => Items[24]; set { SetValue(ref Items[24], value, nameof(N25)); RaisePropertyChanged(nameof(N25Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("26차")]
            public double? N26 { get => Items[25]; set { SetValue(ref Items[25], value, nameof(N26)); RaisePropertyChanged(nameof(N26Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("27차")]
            public double? N27 { get => Items[26]; set { SetValue(ref Items[26], value, nameof(N27)); RaisePropertyChanged(nameof(N27Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("28차")]
            public double? N28 { get => Items[27]; set { SetValue(ref Items[27], value, nameof(N28)); RaisePropertyChanged(nameof(N28Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("29차")]
            public double? N29 { get => Items[28]; set { SetValue(ref Items[28], value, nameof(N29)); RaisePropertyChanged(nameof(N29Color)); } }
            [PropertyTools.DataAnnotations.DisplayName("30차")]
            public double? N30 { get => Items[29]; set { SetValue(ref Items[29], value, nameof(N30)); RaisePropertyChanged(nameof(N30Color)); } }

            /// <summary>
            /// Read-only brushes bound by the grid for cell backgrounds; they are recomputed on
            /// each read from the current value.
            /// </summary>
            public System.Windows.Media.Brush N01Color => ColorOf(N01);
            public System.Windows.Media.Brush N02Color => ColorOf(N02);
            public System.Windows.Media.Brush N03Color => ColorOf(N03);
            public System.Windows.Media.Brush N04Color => ColorOf(N04);
            public System.Windows.Media.Brush N05Color => ColorOf(N05);
            public System.Windows.Media.Brush N06Color => ColorOf(N06);
            public System.Windows.Media.Brush N07Color => ColorOf(N07);
            public System.Windows.Media.Brush N08Color => ColorOf(N08);
            public System.Windows.Media.Brush N09Color => ColorOf(N09);
            public System.Windows.Media.Brush N10Color => ColorOf(N10);
            public System.Windows.Media.Brush N11Color => ColorOf(N11);
            public System.Windows.Media.Brush N12Color => ColorOf(N12);
            public System.Windows.Media.Brush N13Color => ColorOf(N13);
            public System.Windows.Media.Brush N14Color => ColorOf(N14);
            public System.Windows.Media.Brush N15Color => ColorOf(N15);
            public System.Windows.Media.Brush N16Color => ColorOf(N16);
            public System.Windows.Media.Brush N17Color => ColorOf(N17);
            public System.Windows.Media.Brush N18Color => ColorOf(N18);
            public System.Windows.Media.Brush N19Color => ColorOf(N19);
            public System.Windows.Media.Brush N20Color => ColorOf(N20);
            public System.Windows.Media.Brush N21Color => ColorOf(N21);
            public System.Windows.Media.Brush N22Color => ColorOf(N22);
            public System.Windows.Media.Brush N23Color => ColorOf(N23);
            public System.Windows.Media.Brush N24Color => ColorOf(N24);
            public System.Windows.Media.Brush N25Color => ColorOf(N25);
            public System.Windows.Media.Brush N26Color => ColorOf(N26);
            public System.Windows.Media.Brush N27Color => ColorOf(N27);
            public System.Windows.Media.Brush N28Color => ColorOf(N28);
            public System.Windows.Media.Brush N29Color => ColorOf(N29);
            public System.Windows.Media.Brush N30Color => ColorOf(N30);

            /// <summary>
            /// Fixed length LSize; null marks an empty slot.
            /// </summary>
            internal double?[] Items { get; private set; }

            /// <summary>
            /// Counts only the leading non-null slots, so [100, 200, null, 400] has Count 2 and the
            /// 400 can never be reached by NextAmount or MaxLayer.
            /// </summary>
            [PropertyTools.DataAnnotations.Browsable(false)]
            public int Count => Items.TakeWhile(w => w != null).Count();

            /// <summary>
            /// Returns null for any index at or past Count, which NextAmount then turns into 0.
            /// </summary>
            [PropertyTools.DataAnnotations.Browsable(false)]
            public double? this[int index] => index >= Count ? null : Items[index];
        }

        /// <summary>
        /// Slot count for every amount row and for the grid columns.
        /// </summary>
        internal static int LSize = 30;
        /// <summary>
        /// Maps a side to the opposite side. Any shoe character other than P or B makes UpdatePB
        /// throw KeyNotFoundException, which the callers' catch blocks log.
        /// </summary>
        private static Dictionary<char, char> pb2pb = new Dictionary<char, char> { { 'P', 'B' }, { 'B', 'P' } };
        /// <summary>
        /// Lookup from a four-digit 0/1 code built in UpdatePB to a two-digit code whose digits
        /// drive the second and third positions of each group of three.
        /// </summary>
        private static Dictionary<string, string> d42d2 = new Dictionary<string, string> {
                { "0000", "00" }, { "0001", "11" }, { "0010", "01" }, { "0011", "10" },
                { "0100", "10" }, { "0101", "01" }, { "0110", "11" }, { "0111", "00" },
                { "1000", "11" }, { "1001", "00" }, { "1010", "10" }, { "1011", "01" },
                { "1100", "01" }, { "1101", "10" }, { "1110", "00" }, { "1111", "11" } };
        /// <summary>
        /// Side plus digit: '1' keeps the side and '0' flips it, so "P0" gives B and "B1" gives B.
        /// </summary>
        private static Dictionary<string, char> pxbx = new Dictionary<string, char> {
                { "P1", 'P' }, { "P0", 'B' }, { "B0", 'P' }, { "B1", 'B' }};
        /// <summary>
        /// One derived entry per shoe position: the hand's side and its opposite (ab, ba), a
        /// predicted side (pb), and whether that prediction hit (ox, 'O' or 'X', null while
        /// unresolved).
        /// </summary>
        private class NextItem
        {
            public char ab { get; set; }
            public char ba { get; set; }
            public char? ox { get; set; }
            public char? pb { get; set; }
        }
        /// <summary>
        /// Everything UpdatePB derives from one shoe; it is rebuilt from scratch on every call, so
        /// nothing carries over between hands.
        /// </summary>
        private class Data
        {
            public List<char> Shoe { get; set; } = new List<char>();

            /// <summary>
            /// Next0 is indexed by shoe position, and Next1 and Next2 are indexed by position minus
            /// 3; Wltv lists hold one 승/패 per complete group of three, and Code0 holds one
            /// four-digit code per group.
            /// </summary>
            public List<NextItem> Next0 { get; set; } = new List<NextItem>();
            public List<string> Wltv0 { get; set; } = new List<string>();
            public List<string> Code0 { get; set; } = new List<string>();
            public List<NextItem> Next1 { get; set; } = new List<NextItem>();
            public List<string> Wltv1 { get; set; } = new List<string>();
            public List<NextItem> Next2 { get; set; } = new List<NextItem>();
            public List<string> Wltv2 { get; set; } = new List<string>();


            /// <summary>
            /// Counts only resolved Next1 predictions, leaving out those still waiting on a later
            /// hand.
            /// </summary>
            public double TotalCount { get => Next1.Where(w => w.ox != null).Count(); }
            public double WinCount { get => Next1.Where(w => w.ox == 'O').Count(); }
            /// <summary>
            /// Rounded whole percentage, for example 7 wins of 12 gives 58.33, which rounds to 58;
            /// it is 0 when nothing is resolved yet.
            /// </summary>
            public double WinRate
            {
                get
                {
                    if (TotalCount == 0) return 0;
                    return Math.Round(WinCount / TotalCount * 100.0, 0);
                }
            }
        }

        /// <summary>
        /// Number of non-tie hands on the current shoe, set from Shoe2 in both CanBetting and
        /// VerifyBett.
        /// </summary>
        private int GameCount;
        public const string PT = "정/역(OX)패턴";
        public override string PatternType => PT;

        /// <summary>
        /// Static, so every instance of this class reads and overwrites the same derived data; each
        /// UpdatePB call replaces it for all of them.
        /// </summary>
        private static Data _data = new Data();

        /// <summary>
        /// Stake for the current step and layer; 0 means no amount is defined.
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    // With rows [[1000, 2000, 4000], [5000]], LevStep 1 and LevLayer 0 give 5000,
                    // LevLayer 1 gives 0 because that row's Count is 1, and LevStep 2 gives 0
                    // because only two rows exist.
                    if (MaxLevStep <= LevStep) { return 0; }
                    var a = model.Amounts[LevStep];
                    if (a.Count <= LevLayer) { return 0; }
                    return a[LevLayer] ?? 0;
                }
                catch (Exception ex)
                {
                    // Any failure, such as a negative index, is logged and yields a zero stake
                    // rather than an exception to the caller.
                    System.Console.WriteLine($"[ ERROR ] {ex}");
                    return 0;
                }
            }
        }
        /// <summary>
        /// MaxLayer is the number of leading amounts in the current step's row, or 0 when LevStep
        /// is past the last row; VerifyBett uses it to decide when a step is finished.
        /// </summary>
        [JsonIgnore] // 루틴에서 사용 - 기존 애들도 변경 저장시켜준다(리플렉션?)
        public override int MaxLayer { get => model.Amounts.Count <= LevStep ? 0 : model.Amounts[LevStep].Count; }
        /// <summary>
        /// Number of step rows; VerifyBett wraps LevStep back to 0 when it reaches this.
        /// </summary>
        internal int MaxLevStep { get => this.model.Amounts.Count; }

        /// <summary>
        /// Single source of truth for settings; the wrapper properties below and the dialog both
        /// read and write it.
        /// </summary>
        private readonly TaltalinViewModel model = new TaltalinViewModel();
        /// <summary>
        /// Stored form of the amount table: each row is trimmed at its first null, so it
        /// round-trips through the setter, which pads it back to LSize.
        /// </summary>
        public double?[][] Amounts
        {
            get
            {
                return model.Amounts.Select(s => s.Items.TakeWhile(w => w != null).ToArray()).ToArray();
            }
            set
            {
                // Replaces the whole row list, which raises Amounts change on the model.
                model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList();
            }
        }
        /// <summary>
        /// The wrappers only forward to model, so values loaded into them appear in the dialog and
        /// values saved from the dialog appear here.
        /// </summary>
        public string PtnPb
        {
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
        public int AlramLev
        {
            get => model.AlramLev;
            set => model.AlramLev = value;
        }
        /// <summary>
        /// Game id that CanBetting last decided on; a repeat call for the same id returns at once
        /// without clearing or re-queuing bets.
        /// </summary>
        string prgid = "";

        /// <summary>
        /// O/X history of resolved Next1 predictions, with true for O. It starts as three wins
        /// until the first UpdatePB replaces it, possibly with an empty list.
        /// </summary>
        List<bool> WinLoseList = Enumerable.Repeat(true, 3).ToList(); // 게임결과가 들어간다.

        public BettPatternWinLose(string patternName) : base(patternName)
        {
        }

        /// <summary>
        /// Returns the side and the matched bet letter, or (null, null) when no pattern matches or
        /// there is no side to bet on.
        /// </summary>
        public (string, string) GetNextBet(string wlist)
        {
            // Next1 index GameCount - 6 below would be negative with fewer than six hands.
            if (GameCount < 6)
                return (null, null);

            List<string> lp = PtnPb.Split(':').ToList();
            if (lp == null || lp.Count == 0) return (null, null);

            // Segments without exactly one '-' are skipped. The first segment whose history
            // matches the end of wlist wins, so order in PtnPb matters. For example, with
            // "OO-X:XX-O" and wlist "XOXOO", "OO$" matches and the bet letter is X.
            string wxo = lp.Select(s => s.Split('-')).Where(w => w.Length == 2).Select(s => new { ptn = s[0], bet = s[1] })
                .Where(p => Regex.IsMatch(wlist, p.ptn + "$")).FirstOrDefault()?.bet;

            // Next1[k] describes shoe position k + 3 and predicts hand k + 6, so k = GameCount - 6
            // is the prediction for the hand about to be dealt; Next1 always has GameCount - 3
            // entries, so the index is in range.
            char? ab = _data.Next1[GameCount - 6].pb;

            // O follows the predicted side. If that side is null, ToString on the empty nullable
            // gives "", which CanBetting later treats as no side.
            if (wxo == "O")
            {
                return (ab.ToString(), wxo);
            }
            else if (wxo == "X")
            {
                // X bets against the predicted side.
                if (ab == 'P') return ("B", wxo);
                else if (ab == 'B') return ("P", wxo);
            }

            return (null, null);
        }

        /// <summary>
        /// Called once per game before dealing; returns the queued bet, or null, together with a
        /// label: 정, 역 or 베팅없음.
        /// </summary>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            // Re-entry for the game already handled returns an empty result, so repeated polling
            // for one game id cannot queue a second bet.
            try
            {
                /// 5. 배팅이 필요하면 생성해서 리턴
                if (this.prgid == gid) return (null, "");

                var tn = Utils.Tn(tid);
                var bh = BetsHist;
                // Clearing before deciding leaves at most one pending bet, the one for this game,
                // for VerifyBett to settle.
                bh.Clear(); // 모든 베팅내역 취소

                // Ties are stripped, so GameCount and every derived index count only P and B
                // hands.
                string shoe2 = opt.ValueAs("Shoe2", "").Replace("T", "");
                GameCount = shoe2.Length;
                _data.Shoe = shoe2.ToList();
                // Must run before the pattern is built, because it refreshes WinLoseList and the
                // Next1 entry that GetNextBet reads.
                UpdatePB();
                var wxl = string.Concat(WinLoseList.Select(b => b ? "O" : "X")); // 패턴 만들기

                Console.WriteLine("     >>>>>>>>>>>>>>  PrevWinList:" + wxl);

                // Leaves prgid unchanged here, so a later call for the same game is evaluated
                // again.
                if (this.StartCnt > GameCount || this.FinishCnt < GameCount)
                    return (null, "베팅없음");

                // Read before any state changes; it reflects the step and layer left by the
                // previous VerifyBett.
                double bettAmt = NextAmount; ;
                var (pb, xo) = GetNextBet(wxl);

                string jp;
                // Turns the bet letter into the display label; anything other than O or X becomes
                // 베팅없음.
                switch (xo)
                {
                    case "O": jp = "정";
                        break;
                    case "X": jp = "역";
                        break;
                    default: jp = "베팅없음";
                        break;
                }
                xo = jp;

                // 정이나 역이 없으면 베팅을 안함 (return)
                if (xo == null)
                {
                    prgid = gid;
                    return (null, xo ?? "");
                }
                // Reverse swaps P and B, and any other value, including the "" from an empty
                // predicted side, becomes null, which means no bet.
                if (Reverse)
                {
                    switch (pb)
                    {
                        case "P": pb = "B"; break;
                        case "B": pb = "P"; break;
                        default: pb = null; break;
                    }
                }

                BetsState bss;
                // A null state means no side was chosen; prgid is still set so this game is not
                // evaluated again.
                switch (pb)
                {
                    case "P": bss = BetsState.CreatePlayer(bettAmt); break;
                    case "B": bss = BetsState.CreateBanker(bettAmt); break;
                    default: bss = null; break;
                }
                if (bss == null || xo == null)
                {
                    prgid = gid;
                    return (null, xo ?? "");
                }
                else
                {
                    // IsReal comes from the caller's options and defaults to false.
                    bss.IsReal = opt.ValueAs("IsReal", false);
                    bss.Betting = pb;
                    this.prgid = gid;

                    Console.WriteLine($"[ {tn} ] {Utils.VtPBT(pb)} {pb} Betting => {bettAmt} \x1b[33m({PatternName})");
                    // VerifyBett dequeues exactly this entry to settle it.
                    this.BetsHist.Enqueue(bss);

                    return (bss, xo ?? "");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as no bet.
                Console.WriteLine($"[ ERROR - {MethodBase.GetCurrentMethod().Name} ] {ex}");
            }
            return (null, "");
        }

        /// <summary>
        /// Settles the bet queued by CanBetting for the dealt hand, then updates Profit, LevStep
        /// and WinLayer. It always returns newShoe as false.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            bool newShoe = false;
            try
            {
                // 지난 판 승패 업데이트
                string shoe = opt.ValueAs("Shoe2", "").Replace("T", "");
                // Rebuilding here keeps WinLoseList current even when no bet was placed, so the
                // next CanBetting sees this hand.
                this.GameCount = shoe.Length;
                _data.Shoe = shoe.ToList();
                this.UpdatePB();
                // With nothing queued there is nothing to settle, and progression state stays as
                // it is.
                if (this.BetsHist.Count == 0)
                {
                    return (true, newShoe);
                }

                var tn = Utils.Tn(tid);
                BetsState bss = this.BetsHist.Dequeue(); // 넣어준 베팅을 토대로 베팅하지 않고 배팅펜딩 큐에 저장해 두었던 베팅내역입니다

                // A null Result returns early; the dequeued bet is not put back, and stake state
                // is left unchanged.
                bss.Verify(dealt);
                if (!bss.Result.HasValue)
                    return (true, newShoe);

                bool winNow;
                // A tie returns before the profit update, so neither Profit nor step or layer
                // changes.
                if (bss.Result == 0)
                {
                    Console.WriteLine($"[ {tn} ] \x1b[100m>>> Tie");
                    return (true, newShoe);
                }
                else if (bss.Result == 1)   // 이긴경우
                {
                    winNow = true;
                    Console.WriteLine($"[ {tn} ] \x1b[32m>>> Win!! {bss.Amount} => {bss.Payoff} ({PatternName})");
                }
                else if (bss.Result == -1)   // 진 경우
                {
                    winNow = false;
                    Console.WriteLine($"[ {tn} ] \x1b[31m>>> Lose... {bss.Amount} => 0 ({PatternName})");
                }
                else
                {
                    // Any unexpected result code is logged and counted as a loss for progression.
                    winNow = false;
                    Console.WriteLine("[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }
                // Net gain of this bet; on a loss Payoff is expected to be 0, so n equals minus
                // the stake.
                double n = bss.Payoff - bss.Amount;
                Profit = Profit + n;
                Console.WriteLine($"[ ! {tn} ] 손익 = {this.Profit} | {PatternName}");

                // When the overall profit from Utils is positive, a win resets to step 0;
                // otherwise it records one more layer and resets only once the layer reaches
                // MaxLayer.
                if (winNow)
                {
                    if (Utils.GameProfit > 0)
                    {
                        WinLayer.Clear();
                        this.LevStep = 0;
                        Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                    else
                    {
                        WinLayer.Push(true);
                        Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");

                        // With a three-amount row, winning at LevLayer 2 or beyond reaches
                        // MaxLayer 3 only when LevLayer >= 3, so it resets the step to 0 once the
                        // row is exhausted.
                        if (LevLayer >= MaxLayer)
                        {
                            WinLayer.Clear();
                            this.LevStep = 0;
                            Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                        }
                    }
                }
                else
                {
                    // Clearing first forces the step-increase branch below on every loss.
                    if (StepLoss)
                    {
                        WinLayer.Clear();
                    }
                    // No recorded wins means the step's first layer lost, so it moves to the next
                    // step row; otherwise it undoes one recorded win and stays in the step.
                    if (WinLayer.Count == 0)
                    {
                        LevStep++;
                        // Compared in 1-based terms: with AlramLev 8 the alert is spoken once when
                        // LevStep reaches 7, the eighth row.
                        if (LevStep + 1 == AlramLev)
                        {
                            Utils.Speak($"{tn} {AlramLev} 마틴 알림");
                        }
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        WinLayer.Pop();
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[34m▼\x1b[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }

                    // Running past the last row wraps to step 0; with two rows, the loss that
                    // makes LevStep 2 resets it.
                    if (LevStep >= MaxLevStep)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }
                Console.WriteLine($"[ {tn} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");

                return (true, newShoe);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - {MethodBase.GetCurrentMethod().Name} ] {ex}");
            }
            // Reached only after an exception, which is reported as a failed verification.
            return (false, false);
        }
        /// <summary>
        /// Called on a shoe change; logs it and resets round, step and layer only when the
        /// ResetWhenBurn option is true. Profit and the shared shoe data are left as they are.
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
                Console.WriteLine(tid + " - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        /// <summary>
        /// Edits a copy of the settings and writes them back only when the dialog returns true.
        /// </summary>
        public override bool? ShowOptionDialog()
        {
            // Values are copied, and Amounts gets copies of the rows, so grid edits reach the
            // model only on OK.
            var vm = new TaltalinViewModel
            {
                PtnPb = model.PtnPb,
                Amounts = model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = model.StepLoss,
                Reverse = model.Reverse,
                StartCnt = model.StartCnt,
                FinishCnt = model.FinishCnt,
                AlramLev = model.AlramLev
            };
            var app = System.Windows.Application.Current;
            // Uses the application's main window as owner and its resources for styling;
            // FindResource throws if the named brush is missing.
            var dlg = new PropertyTools.Wpf.PropertyDialog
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
                    TabVisibility = PropertyTools.Wpf.TabVisibility.Collapsed,
                    SelectedObject = vm
                }
            };
            var ret = dlg.ShowDialog();
            if (ret == true)
            {
                model.PtnPb = vm.PtnPb;
                // Rows with every slot empty are dropped. A row whose first slot is empty but
                // later slots are not is kept, yet its Count is 0, so NextAmount returns 0 at that
                // step.
                model.Amounts = vm.Amounts.Where(w => w.Items.Any(b => b != null)).ToList();
                model.StepLoss = vm.StepLoss;
                model.Reverse = vm.Reverse;
                model.StartCnt = vm.StartCnt;
                model.FinishCnt = vm.FinishCnt;
                model.AlramLev = vm.AlramLev;
            }
            return ret;
        }

        /// <summary>
        /// Rebuilds every derived list from _data.Shoe. Next0 predicts, for each hand, the opposite
        /// side three hands later. Next1 keeps that prediction at the first position of each group
        /// of three and, at the other two positions, keeps or flips it by the d42d2 code. Next2 is
        /// the inverse of Next1, and WinLoseList is taken from Next1.
        /// </summary>
        private void UpdatePB()
        {
            int N = _data.Shoe.Count;
            List<NextItem> next0 = new List<NextItem>();
            for (int i = 0; i < N; i++)
            {
                char ab = _data.Shoe[i];
                char ba = pb2pb[ab];
                next0.Add(new NextItem { ab = ab, ba = ba });
            }
            int M = next0.Count;
            // Outcomes are filled only when hand i + 3 exists; the last three entries stay
            // unresolved. For example, with shoe P B B B, entry 0 predicts B and Shoe[3] is B, so
            // it is O.
            for (int i = 0; i < M; i++)
            {
                if (i + 3 < N)
                {
                    next0[i] = new NextItem { ab = next0[i].ab, ba = next0[i].ba, ox = _data.Shoe[i + 3] == next0[i].ba ? 'O' : 'X' };
                }
            }
            _data.Next0 = next0;

            List<string> wltv0 = new List<string>();
            // Number of complete groups of three, for example 14 hands gives (14 - 2) / 3 = 4.
            int L = (M - M % 3) / 3;
            // Stops one group early because the outcomes of group L - 1 need hands up to 3L + 2,
            // which never exist yet; only fully resolved groups get 승/패, and 승 means at least one
            // of the three hit.
            for (int s = 0; s < L - 1; s++)
            {
                var b = Enumerable.Range(0, 3).Any(i => next0[s * 3 + i].ox == 'O');
                wltv0.Add(b ? "승" : "패");
            }
            _data.Wltv0 = wltv0;

            List<string> code0 = new List<string>();
            // Code c is built from the outcomes of Next0[3c] to Next0[3c + 3], with O as 1, so
            // outcomes O, X, X, O give "1001". Every outcome used is already resolved because i <
            // N.
            for (int i = 6; i < N; i += 3)
            {
                var s = String.Join("", Enumerable.Range(0, 4).Select(k => next0[i - 3 + (k - 3)].ox == 'O' ? '1' : '0'));
                code0.Add(s);
            }
            _data.Code0 = code0;

            List<NextItem> next1 = new List<NextItem>();
            // Index i here is a shoe position starting at 3, so Next1 entry k stands for position
            // k + 3.
            for (int i = 3; i < M; i++)
            {
                // Picks the code of the group before i: positions 3, 4 and 5 use code 0, and 6, 7
                // and 8 use code 1; a missing code leaves d2 null and the prediction empty.
                int j = (i - (i % 3) - 3) / 3;
                string c0 = code0.Count > j ? code0[j] : null;
                string d2 = string.IsNullOrEmpty(c0) ? null : d42d2[c0];

                char? ba = null;
                char? ox = null;
                // The first position of each group keeps Next0's plain opposite-side prediction,
                // with no code needed.
                if (i % 3 == 0)
                {
                    ba = next0[i].ba;
                }
                else
                {
                    // The second position uses digit 0 of d2 and the third uses digit 1. For
                    // example, if next0[i].ba is P and the digit is '0', pxbx gives B.
                    var l = (i % 3) - 1;
                    if (d2 != null)
                    {
                        var p3 = $"{next0[i].ba}{d2[l].ToString()}";
                        ba = pxbx[p3];
                    }
                }
                if (ba != null)
                {
                    // An outcome is set only when hand i + 3 exists, so for any N the resolved
                    // entries number max(0, N - 6).
                    if (i + 3 < N)
                        ox = _data.Shoe[i + 3] == ba ? 'O' : 'X';
                }
                next1.Add(new NextItem { pb = ba, ox = ox });
            }
            _data.Next1 = next1;
            List<string> wltv1 = new List<string>();
            // Two groups short, because Next1 starts three positions later than Next0; the last
            // group used still ends at hand 3L - 1.
            for (int s = 0; s < L - 2; s++)
            {
                var b = Enumerable.Range(0, 3).Any(i => next1[s * 3 + i].ox == 'O');
                wltv1.Add(b ? "승" : "패");
            }
            _data.Wltv1 = wltv1;

            int K = next1.Count;
            List<NextItem> next2 = new List<NextItem>();
            for (int i = 0; i < K; i++)
            {
                char? ox = null;
                char? ab = null;
                if (next1[i].pb != null)
                {
                    ab = pb2pb[next1[i].pb.Value];
                    // Compares the same hand as Next1 (i + 6 in Next2 indexing), so whenever both
                    // are set, Next2's ox is the opposite of Next1's.
                    if (i + 6 < N && ab != null)
                        ox = _data.Shoe[i + 6] == ab ? 'O' : 'X';
                }
                next2.Add(new NextItem { pb = ab, ox = ox });
            }
            _data.Next2 = next2;

            List<string> wltv2 = new List<string>();
            // Same group bounds as Wltv1, since Next2 has the same length and alignment.
            for (int s = 0; s < L - 2; s++)
            {
                var b = Enumerable.Range(0, 3).Any(i => next2[s * 3 + i].ox == 'O');
                wltv2.Add(b ? "승" : "패");
            }
            _data.Wltv2 = wltv2;

            // Keeps resolved Next1 outcomes in order, so with 10 hands the list holds 4 entries
            // and GetNextBet matches its tail against the patterns.
            var wl = next1.Where(w => w.ox != null).Select(s => s.ox != 'X').ToList();
            if (wl != null) WinLoseList = wl.ToList();
        }
    }
}
