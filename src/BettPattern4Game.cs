/*
 * Holds a stake table and betting options for one pattern, and derives a side to bet from the run
 * of results in a shoe. NextAmount reads the stake at row LevStep, cell LevLayer of the table kept
 * in model. The public properties expose that table and the options for JSON, and ShowOptionDialog
 * edits them through a PropertyTools grid. CanBetting and VerifyBett set GameCount and _data.Shoe
 * from the Shoe2 option and run UpdatePB; CanBetting then bets the side GetNextBet reads from Next1
 * within the hand window and win-rate band, and VerifyBett settles it and moves the step. Burned
 * can reset the step counters when the shoe changes, and _data is shared by every instance.
 */
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;
using PropertyTools.DataAnnotations;
using PropertyTools.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Evolution
{
    /// <summary>
    /// 4게임 패턴
    /// </summary>
    public class BettPattern4Game : BettPatternBase, IBettPattern
    {
        /// <summary>
        /// Returned by PatternType as the display name for this kind of pattern.
        /// </summary>
        public const string PT = "4게임 분석";
        /// <summary>
        /// Width of every stake row: TaltalinViewAmt pads or cuts each row to this many cells, and
        /// AmtColumns builds this many grid columns, each bound by name to one of the properties
        /// N01 to N30, so a value above 30 yields columns with no matching property.
        /// </summary>
        internal static int LSize = 30;
        /// <summary>
        /// Live settings; the pass-through properties below read and write it, so JSON
        /// serialization of those properties carries the settings, and ShowOptionDialog edits a
        /// separate copy and writes back only on OK.
        /// </summary>
        private readonly TaltalinViewModel model = new TaltalinViewModel();
        /// <summary>
        /// Compared with the incoming game id in CanBetting; a match returns before any other work.
        /// </summary>
        private string prgid = "";

        private List<bool?> WinList = Enumerable.Repeat<bool?>(null, 3).ToList();

        public BettPattern4Game(string patternName) : base(patternName)
        {

        }

        #region IBettPattern 구현

        public override string PatternType { get { return PT; } }

        /// <summary>
        /// Stake for the next bet, read as row LevStep, cell LevLayer of the stake table. Example:
        /// rows {1000, 2000, 4000} and {5000} with LevStep 0 and LevLayer 2 give 4000; LevLayer 3
        /// is not below the row's filled count of 3 and gives 0, as does LevStep 2 against two
        /// rows.
        /// </summary>
        public override double NextAmount
        {
            get
            {
                // Any failure, such as a negative step or layer reaching the list or array
                // indexer, is logged and becomes 0 instead of reaching the caller.
                try
                {
                    if (MaxLevStep <= LevStep) return 0;
                    TaltalinViewAmt amt = model.Amounts[LevStep];
                    // Count is the run of filled cells from the start of the row, so a cell that
                    // follows an empty one can never be chosen.
                    if (amt.Count <= LevLayer) return 0;
                    return amt[LevLayer] ?? 0;
                }
                catch(Exception e)
                {
                    Console.WriteLine($"[ ERROR ] {e}");
                }
                return 0;
            }
        }

        /// <summary>
        /// Kept out of JSON because it is derived: the number of leading filled cells in the
        /// current row, or 0 once LevStep has run past the last row.
        /// </summary>
        [JsonIgnore]
        public override int MaxLayer
        {
            get
            {
                if(model.Amounts.Count <= LevStep) 
                    return 0;
                return model.Amounts[LevStep].Count;
            }
        }
        /// <summary>
        /// Number of stake rows; NextAmount treats a LevStep at or above it as outside the table.
        /// </summary>
        internal int MaxLevStep { get { return model.Amounts.Count; } }

        /// <summary>
        /// Serializable form of the stake table. Reading keeps only each row's leading filled
        /// cells, so {1000, null, 3000} comes back as {1000}; writing pads or cuts each row to
        /// LSize cells. A null array on write makes Select throw ArgumentNullException.
        /// </summary>
        public double?[][] Amounts
        {
            get { return model.Amounts.Select(s => s.Items.TakeWhile(w => w.HasValue).ToArray()).ToArray(); }
            set { model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList(); }
        }

        /// <summary>
        /// These pass-through properties let the settings serialize with the pattern; each one
        /// reads and writes model directly with no checks.
        /// </summary>
        public bool StepLoss
        {
            get { return model.StepLoss; }
            set { model.StepLoss = value; }
        }
        public override bool Reverse
        {
            get { return model.Reverse; }
            set { model.Reverse = value; }
        }
        public int StartCnt
        {
            get { return model.StartCnt; }
            set { model.StartCnt = value; }
        }
        public int FinishCnt
        {
            get { return model.FinishCnt; }
            set { model.FinishCnt = value; }
        }
        public bool IsBreak
        {
            get { return model.IsBreak; }
            set { model.IsBreak = value; }
        }
        public double WinRateS
        {
            get { return model.WinRateS; }
            set { model.WinRateS = value; }
        }

        public double WinRateF
        {
            get { return model.WinRateF; }
            set { model.WinRateF = value; }
        }

        #endregion


        #region 예측 알고리즘
        /// <summary>
        /// Static, so every instance of this class reads and overwrites the same derived tables;
        /// UpdatePB fills it and GetNextBet reads Next1 from it.
        /// </summary>
        static Data _data = new Data();

        /// <summary>
        /// Returns the side stored in Next1 for the coming game, as text. Next1[j] was built from
        /// shoe position j+3 and checked against result j+6, so index GameCount-6 targets result
        /// GameCount, the first one not yet seen: with 6 results, Next1[0] names the side for the
        /// 7th. Fewer than 6 results give null, an entry with no side gives empty text, and Next1
        /// must hold more than GameCount-6 entries or the list indexer throws.
        /// </summary>
        public string GetNextBet(string shoe)
        {
            if (GameCount < 6)
                return null;

            string result = ((char?)_data.Next1[GameCount - 6].pb).ToString();

            return result;
        }
        #endregion


        #region 주요함수

        //게임번호 증가
        int GameCount = 0;
        //베팅하려고한다
        bool toBett = false;
        /// <summary>
        /// Maps each side to the other one; any character besides 'P' and 'B' makes the indexer
        /// throw KeyNotFoundException, so Shoe must hold only those two.
        /// </summary>
        static Dictionary<char, char> pb2pb = new Dictionary<char, char>()
        {
            {'P', 'B'},{'B', 'P'}
        };
        /// <summary>
        /// Takes a four-character code from Code0 and yields two characters; UpdatePB uses the
        /// first for the second game of a group of three and the second for the third game. Every
        /// one of the sixteen 0/1 codes has an entry, so any code built from outcomes will be
        /// found.
        /// </summary>
        static Dictionary<string, string> d42d2 = new Dictionary<string, string>()
        {
            {"0000", "00"},{"0001", "11"},{"0010", "01"},{"0011", "10"},
            {"0100", "10"},{"0101", "01"},{"0110", "11"},{"0111", "00"},
            {"1000", "11"},{"1001", "00"},{"1010", "10"},{"1011", "01"},
            {"1100", "01"},{"1101", "10"},{"1110", "00"},{"1111", "11"},
        };
        /// <summary>
        /// Turns the opposite side plus a digit from d42d2 into a side: '1' keeps the opposite side
        /// and '0' goes back to the side that was dealt. Example: dealt B, so the opposite is P;
        /// digit 0 gives "P0", which maps to B.
        /// </summary>
        static Dictionary<string, char> pxbx = new Dictionary<string, char>()
        {
            {"P1", 'P'},{"P0", 'B'},{"B0", 'P'},{"B1", 'B'}
        };

        /// <summary>
        /// Reads the Shoe2 option with ties removed, so GameCount and every Shoe index count only P
        /// and B hands, and rebuilds _data from it. Returns that shoe.
        /// </summary>
        string LoadShoe(Dictionary<string, dynamic> opt)
        {
            string shoe = opt.ValueAs("Shoe2", "").Replace("T", "");
            GameCount = shoe.Length;
            _data.Shoe = shoe.ToList();
            UpdatePB();
            return shoe;
        }

        /// <summary>
        ///  베팅 가능여부 체크
        /// Filters run in order: repeated game id, toBett, hand window, win-rate band; only then is
        /// the side taken from GetNextBet and swapped when Reverse. Returns the bet (or null) and
        /// the win rate as status text.
        /// </summary>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, dynamic> opt)
        {
            try
            {
                if (prgid == gid)
                    return (null, "");

                var tn = Utils.Tn(tid);

                BetsHist.Clear();

                string shoe = LoadShoe(opt);

                // A new block of three always allows betting and clears WinList; inside a block,
                // IsBreak stops betting after a win in that block.
                if (GameCount % 3 == 0)
                {
                    toBett = true;
                    for (int i = 0; i < WinList.Count; i++)
                        WinList[i] = null;
                }
                else
                {
                    toBett = !IsBreak || !WinList.Any(s => s == true);
                }

                if (!toBett)
                    return (null, $"승율:{_data.WinRate}%");

                if (StartCnt > GameCount || FinishCnt < GameCount)
                    return (null, $"승율:{_data.WinRate}%");

                if (!(WinRateS <= _data.WinRate && WinRateF >= _data.WinRate))
                    return (null, $"승율:{_data.WinRate}%");

                var amt = NextAmount;
                var bzType = GetNextBet(shoe);

                if (Reverse)
                {
                    bzType = bzType switch
                    {
                        "P" => "B",
                        "B" => "P",
                        _ => null,
                    };
                }

                var bets = bzType switch
                {
                    "P" => BetsState.CreatePlayer(amt),
                    "B" => BetsState.CreateBanker(amt),
                    _ => null,
                };

                // An empty side makes no bet; the game is still marked as handled.
                if (bets == null)
                {
                    prgid = gid;
                    return (null, $"승율:{_data.WinRate}%");
                }

                bets.IsReal = opt.ValueAs("IsReal", false);
                bets.Betting = bzType;
                bets.WinRate = _data.WinRate;
                prgid = gid;

                Console.WriteLine($"[ {tn} ] {Utils.VtPBT(bzType)} {bzType} Betting => {amt} \x1b[33m({PatternName})");

                BetsHist.Enqueue(bets);
                return (bets, $"승율:{_data.WinRate}%");
            }
            catch (Exception e)
            {
                Console.WriteLine($"[ ERROR - CanBetting ] {e}");
            }
            return (null, "");
        }

        //베팅후 적중 유무에 대한 체크
        /// <summary>
        /// Reloads the shoe, then settles the queued bet: a tie or an unsettled result changes
        /// nothing, otherwise Profit takes Payoff minus Amount, WinList records the hit, and
        /// WinLayer and LevStep move. Returns (false, false) only when an exception is caught.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, dynamic> opt)
        {
            try
            {
                LoadShoe(opt);

                if (BetsHist.Count == 0)
                    return (true, false);

                var tn = Utils.Tn(tid);

                var bets = BetsHist.Dequeue();
                bets.Verify(dealt);

                if (bets.Result == null)
                    return (true, false);

                if (bets.Result == 0)
                {
                    Console.WriteLine($"[ {tn} ] \x1b[100m>>> Tie");
                    return (true, false);
                }

                bool isWin;
                if (bets.Result == 1)
                {
                    isWin = true;
                    Console.WriteLine($"[ {tn} ] \x1b[32m>>> Win!! {bets.Amount} => {bets.Payoff} ({PatternName})");
                }
                else if (bets.Result == -1)
                {
                    isWin = false;
                    Console.WriteLine($"[ {tn} ] \x1b[31m>>> Lose... {bets.Amount} => 0 ({PatternName})");
                }
                else
                {
                    isWin = false;
                    Console.WriteLine($"[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }

                Profit += bets.Payoff - bets.Amount;
                Console.WriteLine($"[ ! {tn} ] 손익 = {Profit} | {PatternName}");

                // The settled bet was on the hand just added, index GameCount-1, in slot
                // (GameCount-1) % 3 of its block.
                WinList[(GameCount % 3 + 2) % 3] = isWin;

                if (isWin)
                {
                    WinLayer.Push(true);
                    Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");
                    if (LevLayer >= MaxLayer)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                }
                else
                {
                    // StepLoss makes every loss raise the step; otherwise a loss first takes back
                    // one recorded win and raises the step only when none are left.
                    if (StepLoss)
                        WinLayer.Clear();
                    if (WinLayer.Count == 0)
                    {
                        LevStep++;
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        WinLayer.Pop();
                        Console.WriteLine($"[ {tn} | 미적 ] \x1b[34m▼\x1b[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }

                    if (LevStep >= MaxLevStep)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }

                Console.WriteLine($"[ {tn} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");
                return (true, false);
            }
            catch (Exception e)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {e}");
            }

            return (false, false);
        }

        /// <summary>
        /// Runs on a shoe change; only when the ResetWhenBurn option is true does it set Round and
        /// LevStep to 0 and empty WinLayer, so the next stake is read from the first row.
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, dynamic> opt = null)
        {
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");
            if (opt.ValueAs("ResetWhenBurn", false))
            {
                Round = 0;
                LevStep = 0;
                WinLayer.Clear();

                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        /// <summary>
        /// Edits a separate TaltalinViewModel in a PropertyTools dialog and copies its values into
        /// model only when the dialog returns true. Returns the dialog result unchanged.
        /// </summary>
        public override bool? ShowOptionDialog()
        {
            Application app = Application.Current;
            TaltalinViewModel viewModel = new TaltalinViewModel()
            {
                Amounts = model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = model.StepLoss,
                Reverse = model.Reverse,
                StartCnt = model.StartCnt,
                FinishCnt = model.FinishCnt,
                IsBreak = model.IsBreak,
                WinRateS = model.WinRateS,
                WinRateF = model.WinRateF
            };

            // The grid uses the shared control factory, hides tabs and shows viewModel; the
            // background comes from the application's "MaterialDesignPaper" resource, and
            // FindResource throws if that key is missing.
            PropertyDialog dlg = new PropertyDialog()
            {
                Title = PatternName,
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
                    SelectedObject = viewModel
                }
            };

            bool? rtn = dlg.ShowDialog();
            if (rtn == true)
            {
                // Rows with no filled cell are dropped, so a blank row added in the grid does not
                // become a stake step; a row whose first cell is empty but whose later cells are
                // filled is kept and counts 0 filled cells.
                model.Amounts = viewModel.Amounts.Where(w => w.Items.Any(b => b.HasValue)).ToList();
                model.StepLoss = viewModel.StepLoss;
                model.Reverse = viewModel.Reverse;
                model.StartCnt = viewModel.StartCnt;
                model.FinishCnt = viewModel.FinishCnt;
                model.WinRateS = viewModel.WinRateS;
                model.WinRateF = viewModel.WinRateF;
                model.IsBreak = viewModel.IsBreak;
            }
            return rtn;
        }

        /// <summary>
        /// Settings object shown in the property grid; Category and DisplayName set grouping and
        /// labels, and every setter goes through SetValue so the grid sees each change.
        /// </summary>
        public class TaltalinViewModel : PropertyTools.Observable
        {
            private List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();
            private bool stepLoss;
            private bool reverse;
            private int startCnt = 7;
            private int finishCnt = 60;
            private double winRateS = 30;
            private double winRateF = 50;
            private bool isBreak;

            /// <summary>
            /// Row grid for the stake table: Height sets the editor's default, minimum and maximum
            /// height, and ColumnsProperty points at AmtColumns for the column layout.
            /// </summary>
            [Category("설정")]
            [DisplayName("금액")]
            [Height(500, 300, 900)]
            [ColumnsProperty("AmtColumns")]
            public List<TaltalinViewAmt> Amounts
            {
                get { return this.amounts; }
                set { this.SetValue(ref this.amounts, value); }
            }

            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss
            {
                get { return this.stepLoss; }
                set { this.SetValue(ref this.stepLoss, value); }
            }

            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse
            {
                get { return this.reverse; }
                set { this.SetValue(ref this.reverse, value); }
            }

            [Category("설정")]
            [DisplayName("시작판수")]
            public int StartCnt
            {
                get { return this.startCnt; }
                set { this.SetValue(ref this.startCnt, value); }
            }

            [Category("설정")]
            [DisplayName("종료판수")]
            public int FinishCnt
            {
                get { return this.finishCnt; }
                set { this.SetValue(ref this.finishCnt, value); }
            }

            [Category("설정")]
            [DisplayName("정배승률 이상(%)")]
            public double WinRateS
            {
                get { return this.winRateS; }
                set { this.SetValue(ref this.winRateS, value); }
            }
            [Category("설정")]
            [DisplayName("정배승률 이하(%)")]
            public double WinRateF
            {
                get { return this.winRateF; }
                set { this.SetValue(ref this.winRateF, value); }
            }

            [Category("설정")]
            [DisplayName("적중시 다음 3매까지 휴식")]
            public bool IsBreak
            {
                get { return this.isBreak; }
                set { this.SetValue(ref this.isBreak, value); }
            }

            /// <summary>
            /// One column per cell, N01 up to N at LSize, each bound to the matching TaltalinViewAmt
            /// property, headed "1차" onward, right-aligned, 80 wide and shown with thousands
            /// separators and up to ten decimals; Browsable(false) keeps the list itself out of the
            /// grid.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable.Range(1, LSize).Select(i => new Column($"N{i.ToString("00")}", $"{i}차", "#,##0.##########", "80", 'R', false, $"N{i.ToString("00")}")).ToArray();

            public TaltalinViewModel()
            {
            }
        }

        /// <summary>
        /// One stake row of exactly LSize nullable cells; the first empty cell ends the usable part
        /// of the row.
        /// </summary>
        public class TaltalinViewAmt : PropertyTools.Observable
        {

            /// <summary>
            /// Backing array for N01 to N30; the setters pass its elements by ref to SetValue, so
            /// edits land in the array itself.
            /// </summary>
            internal double?[] Items { get; private set; }

            public TaltalinViewAmt()
            {
                Items = new double?[LSize];
            }
            /// <summary>
            /// Copies items into a fresh array of LSize cells: shorter input is padded with null
            /// and longer input is cut after LSize cells.
            /// </summary>
            public TaltalinViewAmt(double?[] items)
            {
                Items = new double?[LSize];
                for (int index = 0; index < LSize; index++)
                {
                    if (items.Length > index) Items[index] = items[index];
                    else Items[index] = null;
                }
            }

            /// <summary>
            /// Each setter also raises the change for the matching NxxColor, so the cell's brush
            /// follows its value.
            /// </summary>
            [DisplayName("1차")]
            public double? N01 { get { return Items[0]; } set { this.SetValue(ref Items[0], value); RaisePropertyChanged("N01Color"); } }
            [DisplayName("2차")]
            public double? N02 { get { return Items[1]; } set { this.SetValue(ref Items[1], value); RaisePropertyChanged("N02Color"); } }
            [DisplayName("3차")]
            public double? N03 { get { return Items[2]; } set { this.SetValue(ref Items[2], value); RaisePropertyChanged("N03Color"); } }
            [DisplayName("4차")]
            public double? N04 { get { return Items[3]; } set { this.SetValue(ref Items[3], value); RaisePropertyChanged("N04Color"); } }
            [DisplayName("5차")]
            public double? N05 { get { return Items[4]; } set { this.SetValue(ref Items[4], value); RaisePropertyChanged("N05Color"); } }
            [DisplayName("6차")]
            public double? N06 { get { return Items[5]; } set { this.SetValue(ref Items[5], value); RaisePropertyChanged("N06Color"); } }
            [DisplayName("7차")]
            public double? N07 { get { return Items[6]; } set { this.SetValue(ref Items[6], value); RaisePropertyChanged("N07Color"); } }
            [DisplayName("8차")]
            public double? N08 { get { return Items[7]; } set { this.SetValue(ref Items[7], value); RaisePropertyChanged("N08Color"); } }
            [DisplayName("9차")]
            public double? N09 { get { return Items[8]; } set { this.SetValue(ref Items[8], value); RaisePropertyChanged("N09Color"); } }
            [DisplayName("10차")]
            public double? N10 { get { return Items[9]; } set { this.SetValue(ref Items[9], value); RaisePropertyChanged("N10Color"); } }
            [DisplayName("11차")]
            public double? N11 { get { return Items[10]; } set { this.SetValue(ref Items[10], value); RaisePropertyChanged("N11Color"); } }
            [DisplayName("12차")]
            public double? N12 { get { return Items[11]; } set { this.SetValue(ref Items[11], value); RaisePropertyChanged("N12Color"); } }
            [DisplayName("13차")]
            public double? N13 { get { return Items[12]; } set { this.SetValue(ref Items[12], value); RaisePropertyChanged("N13Color"); } }
            [DisplayName("14차")]
            public double? N14 { get { return Items[13]; } set { this.SetValue(ref Items[13], value); RaisePropertyChanged("N14Color"); } }
            [DisplayName("15차")]
            public double? N15 { get { return Items[14]; } set { this.SetValue(ref Items[14], value); RaisePropertyChanged("N15Color"); } }
            [DisplayName("16차")]
            public double? N16 { get { return Items[15]; } set { this.SetValue(ref Items[15], value); RaisePropertyChanged("N16Color"); } }
            [DisplayName("17차")]
            public double? N17 { get { return Items[16]; } set { this.SetValue(ref Items[16], value); RaisePropertyChanged("N17Color"); } }
            [DisplayName("18차")]
            public double? N18 { get { return Items[17]; } set { this.SetValue(ref Items[17], value); RaisePropertyChanged("N18Color"); } }
            [DisplayName("19차")]
            public double? N19 { get { return Items[18]; } set { this.SetValue(ref Items[18], value); RaisePropertyChanged("N19Color"); } }
            [DisplayName("20차")]
            public double? N20 { get { return Items[19]; } set { this.SetValue(ref Items[19], value); RaisePropertyChanged("N20Color"); } }
            [DisplayName("21차")]
            public double? N21 { get { return Items[20]; } set { this.SetValue(ref Items[20], value); RaisePropertyChanged("N21Color"); } }
            [DisplayName("22차")]
            public double? N22 { get { return Items[21]; } set { this.SetValue(ref Items[21], value); RaisePropertyChanged("N22Color"); } }
            [DisplayName("23차")]
            public double? N23 { get { return Items[22]; } set { this.SetValue(ref Items[22], value); RaisePropertyChanged("N23Color"); } }
            [DisplayName("24차")]
            public double? N24 { get { return Items[23]; } set { this.SetValue(ref Items[23], value); RaisePropertyChanged("N24Color"); } }
            [DisplayName("25차")]
            public double? N25 { get { return Items[24]; } set { this.SetValue(ref Items[24], value); RaisePropertyChanged("N25Color"); } }
            [DisplayName("26차")]
            public double? N26 { get { return Items[25]; } set { this.SetValue(ref Items[25], value); RaisePropertyChanged("N26Color"); } }
            [DisplayName("27차")]
            public double? N27 { get { return Items[26]; } set { this.SetValue(ref Items[26], value); RaisePropertyChanged("N27Color"); } }
            [DisplayName("28차")]
            public double? N28 { get { return Items[27]; } set { this.SetValue(ref Items[27], value); RaisePropertyChanged("N28Color"); } }
            [DisplayName("29차")]
            public double? N29 { get { return Items[28]; } set { this.SetValue(ref Items[28], value); RaisePropertyChanged("N29Color"); } }
            [DisplayName("30차")]
            public double? N30 { get { return Items[29]; } set { this.SetValue(ref Items[29], value); RaisePropertyChanged("N30Color"); } }

            /// <summary>
            /// Cell brush: Lavender when empty, Honeydew below 1000, White from 1000 up; 500 gives
            /// Honeydew and 1000 gives White.
            /// </summary>
            public System.Windows.Media.Brush N01Color => N01 == null ? System.Windows.Media.Brushes.Lavender : N01 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N02Color => N02 == null ? System.Windows.Media.Brushes.Lavender : N02 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N03Color => N03 == null ? System.Windows.Media.Brushes.Lavender : N03 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N04Color => N04 == null ? System.Windows.Media.Brushes.Lavender : N04 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N05Color => N05 == null ? System.Windows.Media.Brushes.Lavender : N05 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N06Color => N06 == null ? System.Windows.Media.Brushes.Lavender : N06 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N07Color => N07 == null ? System.Windows.Media.Brushes.Lavender : N07 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N08Color => N08 == null ? System.Windows.Media.Brushes.Lavender : N08 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N09Color => N09 == null ? System.Windows.Media.Brushes.Lavender : N09 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N10Color => N10 == null ? System.Windows.Media.Brushes.Lavender : N10 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N11Color => N11 == null ? System.Windows.Media.Brushes.Lavender : N11 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N12Color => N12 == null ? System.Windows.Media.Brushes.Lavender : N12 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N13Color => N13 == null ? System.Windows.Media.Brushes.Lavender : N13 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N14Color => N14 == null ? System.Windows.Media.Brushes.Lavender : N14 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N15Color => N15 == null ? System.Windows.Media.Brushes.Lavender : N15 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N16Color => N16 == null ? System.Windows.Media.Brushes.Lavender : N16 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N17Color => N17 == null ? System.Windows.Media.Brushes.Lavender : N17 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N18Color => N18 == null ? System.Windows.Media.Brushes.Lavender : N18 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N19Color => N19 == null ? System.Windows.Media.Brushes.Lavender : N19 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N20Color => N20 == null ? System.Windows.Media.Brushes.Lavender : N20 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N21Color => N21 == null ? System.Windows.Media.Brushes.Lavender : N21 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N22Color => N22 == null ? System.Windows.Media.Brushes.Lavender : N22 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N23Color => N23 == null ? System.Windows.Media.Brushes.Lavender : N23 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N24Color => N24 == null ? System.Windows.Media.Brushes.Lavender : N24 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N25Color => N25 == null ? System.Windows.Media.Brushes.Lavender : N25 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N26Color => N26 == null ? System.Windows.Media.Brushes.Lavender : N26 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N27Color => N27 == null ? System.Windows.Media.Brushes.Lavender : N27 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N28Color => N28 == null ? System.Windows.Media.Brushes.Lavender : N28 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N29Color => N29 == null ? System.Windows.Media.Brushes.Lavender : N29 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
            public System.Windows.Media.Brush N30Color => N30 == null ? System.Windows.Media.Brushes.Lavender : N30 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            /// <summary>
            /// Number of cells before the first empty one: {1000, 2000, null, 8000} counts 2.
            /// </summary>
            [Browsable(false)]
            public int Count
            {
                get
                {
                    return Items.TakeWhile(w => w.HasValue).Count();
                }
            }
            /// <summary>
            /// Read-only access that returns null for any index at or past Count, so the 8000 in
            /// the example above reads as null; a negative index reaches the array and throws.
            /// </summary>
            [Browsable(false)]
            public double? this[int index]
            {
                get
                {
                    if (index >= Count)
                        return (null);
                    return Items[index];
                }
            }
        }


        /// <summary>
        /// Tables derived from Shoe: Next0, Next1 and Next2 hold per-game entries with an 'O' or
        /// 'X' outcome, the Wltv lists summarize them in groups of three, and Code0 holds the 0/1
        /// codes that drive Next1.
        /// </summary>
        private class Data
        {
            public double WinCount {get { return Next1.Where(w => w.ox == 'O').Count(); } }
            public double TotalCount { get { return Next1.Where(w => w.ox != null).Count(); } }
            /// <summary>
            /// Share of Next1 entries marked 'O' among those with any outcome, as a whole percent;
            /// Math.Round rounds midpoints to even, so 1 of 8 (12.5) gives 12 and 3 of 8 (37.5)
            /// gives 38. No outcomes give 0.
            /// </summary>
            public double WinRate { get { return TotalCount == 0 ? 0 : Math.Round(WinCount / TotalCount * 100, 0); } }
            public List<char> Shoe { get; set; } = new List<char>();

            public List<dynamic> Next0 { get; set; } = new List<dynamic>();
            public List<string> Wltv0 { get; set; } = new List<string>();
            public List<string> Code0 { get; set; } = new List<string>();

            public List<dynamic> Next1 { get; set; } = new List<dynamic>();
            public List<string> Wltv1 { get; set; } = new List<string>();

            public List<dynamic> Next2 { get; set; } = new List<dynamic>();
            public List<string> Wltv2 { get; set; } = new List<string>();
        }

        /// <summary>
        /// Rebuilds Next0, Wltv0, Code0, Next1, Wltv1, Next2 and Wltv2 from _data.Shoe in that
        /// order; each later table reads earlier ones, so the blocks must stay in this order. It
        /// writes the shared static _data, so every instance sees the rebuild.
        /// </summary>
        static void UpdatePB()
        {
            var Shoe = _data.Shoe;
            int L = Shoe.Count;

            var W0 = new List<dynamic>();
            for (int i = 0; i < L; i++)
            {
                var cur = Shoe[i];
                var pcur = pb2pb[cur];
                W0.Add(new { cur, pcur });
            }

            var tcnt = W0.Count;
            for (int i = 0; i < tcnt; i++)
            {
                // Only positions with a result three games later get an outcome: 'O' when that
                // later result is the other side, so P at 0 and P at 3 give 'X'. The last three
                // entries keep only cur and pcur, and reading ox on them through dynamic throws,
                // so the loops below stay below L-3.
                if (i + 3 < L)
                {
                    W0[i] = new { cur = W0[i].cur, pcur = W0[i].pcur, ox = Shoe[i + 3] == W0[i].pcur ? 'O' : 'X' };
                }
            }
            _data.Next0 = W0;

            var DCode = new List<string>();
            {
                var W0Wltv = new List<string>();
                // Number of whole groups of three; the loop summarizes all but the last, marking a
                // group "승" if any of its three entries is 'O', else "패". With 10 results cnt0 is
                // 3, and groups 0 and 1 are summarized.
                var cnt0 = (tcnt - tcnt % 3) / 3;

                for (int n = 0; n < cnt0 - 1; n++)
                {
                    bool anyOX = Enumerable.Range(0, 3).Any(i => W0[n * 3 + i].ox == 'O');
                    W0Wltv.Add(anyOX ? "승" : "패");
                }
                _data.Wltv0 = W0Wltv;

                // For n = 6, 9, 12 and on, the code is the outcomes of W0[n-6] to W0[n-3], with
                // '1' for 'O' and '0' otherwise, so code k covers entries 3k to 3k+3 and
                // neighbouring codes share one entry; with 10 results the codes cover entries 0-3
                // and 3-6.
                for (int n = 6; n < L; n += 3)
                {
                    var s = string.Join("", Enumerable.Range(0, 4).Select(i => W0[n - 3 + (i - 3)].ox == 'O' ? '1' : '0'));
                    DCode.Add(s);
                }
                _data.Code0 = DCode;
            }

            var W1 = new List<dynamic>();
            for (int n = 3; n < tcnt; n++)
            {
                // i is the group index minus one: n = 3, 4, 5 use code 0 and n = 6, 7, 8 use code
                // 1; when that code does not exist yet, DPB stays null.
                var i = (n - n % 3 - 3) / 3;
                var curi = DCode.Count > i ? DCode[i] : null;
                var DPB = !string.IsNullOrEmpty(curi) ? d42d2[curi] : null;

                char? pb = null;
                char? ox = null;

                // The first game of each group always takes the side opposite its own result; the
                // second and third use the first and second character of DPB through pxbx, so with
                // DPB "01" position 4 uses '0' and position 5 uses '1'. Without a code they get no
                // side.
                if (n % 3 == 0)
                {
                    pb = W0[n].pcur;
                }
                else
                {
                    var k = n % 3 - 1;
                    if (DPB != null)
                    {
                        var c = $"{W0[n].pcur}{DPB[k]}";
                        pb = pxbx[c];
                    }
                }
                // An outcome is set only when the result three games later exists: 'O' if it
                // equals the chosen side. Unlike W0, every W1 entry carries both pb and ox,
                // possibly null, and W1[j] belongs to position j+3, so it targets result j+6.
                if (pb.HasValue && n + 3 < L)
                {
                    ox = Shoe[n + 3] == pb ? 'O' : 'X';
                }
                W1.Add(new { pb, ox });
            }
            _data.Next1 = W1;

            {
                var W1Wltv = new List<string>();
                // Same grouping as Wltv0 but over W1 and summarizing cnt1 - 2 groups; with 12
                // results that is groups 0 and 1, covering entries 0 to 5.
                var cnt1 = (tcnt - tcnt % 3) / 3;

                for (int n = 0; n < cnt1 - 2; n++)
                {
                    bool anyOX = Enumerable.Range(0, 3).Any(i => W1[n * 3 + i].ox == 'O');
                    W1Wltv.Add(anyOX ? "승" : "패");
                }
                _data.Wltv1 = W1Wltv;
            }

            var W2 = new List<dynamic>();
            var w1Count = W1.Count;
            // W2 mirrors W1 entry by entry: it stores the opposite of W1's side and checks it
            // against the same result, Shoe[n+6]; where W1 has no side, both fields stay null.
            for (int n = 0; n < w1Count; n++)
            {
                char? pc = W1[n].pb;
                char? c = null;
                char? ox = null;
                if (pc.HasValue)
                {
                    c = pb2pb[pc.Value];

                    if (n + 6 < L && c.HasValue)
                    {
                        ox = Shoe[n + 6] == c ? 'O' : 'X';
                    }
                }
                W2.Add(new { pb = c, ox });
            }
            _data.Next2 = W2;
            {
                var W2Wltv = new List<string>();
                // Grouped as for Wltv1, over W2.
                var cnt2 = (tcnt - tcnt % 3) / 3;

                for (int n = 0; n < cnt2 - 2; n++)
                {
                    bool anyOX = Enumerable.Range(0, 3).Any(i => W2[n * 3 + i].ox == 'O');
                    W2Wltv.Add(anyOX ? "승" : "패");
                }
                _data.Wltv2 = W2Wltv;
            }
        }
        #endregion
    }

}
