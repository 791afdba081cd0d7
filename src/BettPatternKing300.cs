/*
 * Chooses a player or banker bet for each live baccarat game by matching the end of the shoe
 * against colon-separated pattern-bet rules, and sizes the bet from an amount table indexed by
 * LevStep (row) and LevLayer (cell). CanBetting runs before the deal, places at most one bet per
 * game id and queues it in BetsHist. VerifyBett must follow with the dealt result: it dequeues
 * that bet, adds its profit and moves LevStep and the WinLayer stack. Burned handles shoe changes,
 * and ShowOptionDialog edits a copy of the settings that is kept only on OK. All settings live in
 * the nested TaltalinViewModel, and each amount row is a TaltalinViewAmt with a fixed 30 slots, of which
 * only the filled prefix counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using Evolution.EvoTypes.Common;
using PropertyTools;
using Newtonsoft.Json;
using PropertyTools.DataAnnotations;
using PropertyTools.Wpf;

namespace Evolution
{
    public class BettPatternKing300 : BettPatternBase, IBettPattern
    {
        public const string PT = "광개토대왕패턴";
        /// <summary>
        /// Fixed width of every amount row. TaltalinViewAmt always allocates this many slots and the
        /// dialog shows this many columns, so values past the 30th cell are dropped when rows are
        /// built.
        /// </summary>
        internal static int LSize = 30;

        /// <summary>
        /// Holds every setting, and the public properties below read and write through it. The
        /// dialog edits a separate instance whose values are copied back only on OK.
        /// </summary>
        TaltalinViewModel model = new TaltalinViewModel();
        /// <summary>
        /// Game id of the last game CanBetting handled. A repeat call with the same id returns no
        /// bet, so one game never receives two bets.
        /// </summary>
        private string prgid = "";

        #region [프로퍼티]

        public BettPatternKing300(string patternName) : base(patternName)
        {
        }

        public override string PatternType => PT;       

        /// <summary>
        /// Amount for the current position: row LevStep, cell LevLayer. Returns 0 when LevStep is
        /// past the last row, when LevLayer is at or past the row's filled cells, or on any
        /// exception. Example: rows [[1000, 2000]] with LevStep 0 and LevLayer 1 give 2000, while
        /// LevLayer 2 gives 0.
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    if (MaxLevStep <= this.LevStep)
                    {
                        return 0;
                    }

                    var bg = model.Amounts[this.LevStep];
                    // Count stops at the first empty cell, so a gap in a row ends that row here.
                    if (bg.Count <= LevLayer)
                    {
                        return 0;
                    }

                    // The row indexer yields null beyond Count, hence the fallback to 0.
                    return bg[LevLayer] ?? 0;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[ ERROR ] {ex}");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Number of filled cells in the current row, or 0 once LevStep is past the table.
        /// VerifyBett compares LevLayer with it to decide when a row is finished.
        /// </summary>
        [JsonIgnore]
        public override int MaxLayer =>
            // 현재 레벨에 설정된 층수만큼을 반환
            model.Amounts.Count <= LevStep ? 0 : model.Amounts[LevStep].Count;

        /// <summary>
        /// Number of amount rows. VerifyBett wraps LevStep back to 0 when a loss makes it reach
        /// this value.
        /// </summary>
        internal int MaxLevStep
        {
            get { return model.Amounts.Count; }
        }

        /// <summary>
        /// Plain jagged-array view of the table. The getter cuts each row at its first null, so
        /// [1000, null, 3000] reads back as [1000]. The setter wraps every row into a 30-slot
        /// TaltalinViewAmt, padding with nulls and dropping anything beyond 30. The assigned array
        /// itself must not be null, because Select throws on a null source.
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
        /// Rule text in the form pattern-bet:pattern-bet. The model's setter uppercases it.
        /// </summary>
        public string PtnPb
        {
            get { return this.model.PtnPb; }
            set { this.model.PtnPb = value; }
        }

        /// <summary>
        /// When true, every loss clears WinLayer in VerifyBett, so the loss always advances to the
        /// next row instead of stepping one cell back.
        /// </summary>
        public bool StepLoss
        {
            get { return this.model.StepLoss; }
            set { this.model.StepLoss = value; }
        }

        /// <summary>
        /// When true, a win while Utils.GameProfit is above zero resets play to the first row
        /// instead of moving on in the current row.
        /// </summary>
        public bool IsPlusProftBet
        {
            get { return this.model.IsPlusProftBet; }
            set { this.model.IsPlusProftBet = value; }
        }

        /// <summary>
        /// When true, CanBetting swaps P and B after the rule match.
        /// </summary>
        public override bool Reverse
        {
            get { return this.model.Reverse; }
            set { this.model.Reverse = value; }
        }

        /// <summary>
        /// 1-based row number at which VerifyBett speaks an alert when a loss moves LevStep onto
        /// that row.
        /// </summary>
        public int AlramLev
        {
            get { return this.model.AlramLev; }
            set { this.model.AlramLev = value; }
        }

        // 딜러가 딜하기 전에 베팅을 수행한다.
        public string GetNextBet(string shoe)
        {
            // Rules are separated by ':'. Each rule is then split on '-' into the pattern and the
            // side to bet.
            List<string> ptns = this.PtnPb.Split(':').ToList();
            if (ptns == null || ptns.Count == 0)
            {
                return null;
            }

            // ptns 목록에서 패턴:패턴 차례대로 패턴에 부함되는 '패턴+...' 값이 마지막에 존재하면 값 추가
            var match = ptns
                .Select(s =>
                {
                    var split = s.Split('-');
                    // Rules that do not split into exactly two parts are skipped, for example an
                    // empty piece left by a trailing colon.
                    if (split.Length != 2) return null;
                    return new { ptn = split[0], bet = split[1] };
                })
                .Where(w => w != null)
                .ToList()
                .FirstOrDefault(p => Regex.IsMatch(shoe, p.ptn + "$"));

            // Only the first rule in list order whose pattern matches the very end of the shoe
            // counts, because the pattern is used as a regular expression anchored with $. Earlier
            // rules therefore win over later ones that would also match. Example: shoe BBPBPPBBPP
            // ends with PBPPBBPP, so the default list returns B. Null means no rule matched.
            return match?.bet;
        }

        #endregion

        /// <summary>
        /// Called before the deal. Returns the bet to place, or null, together with a status text
        /// showing the 1-based row. Every path past the game-id check records gid in prgid,
        /// including the exception path, so each game gets exactly one attempt.
        /// </summary>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                if (this.prgid == gid)
                {
                    return (null, $"단계:{this.LevStep + 1}");
                }

                var tname = Utils.Tn(tid);
                // Drops any bet that was never verified, so BetsHist holds at most the one bet
                // queued below.
                BetsHist.Clear();

                var shoe = opt.ValueAs<string>("Shoe", "");
                // The amount is read before the side is known, from the current row and cell.
                var amt = NextAmount;

                // Ties (T) are removed from the shoe before matching, so rules are compared
                // against player and banker results only.
                var betting = this.GetNextBet(shoe.Replace("T", ""));
                // Reversal maps P to B and B to P. Any other value, including no match, stays no
                // bet.
                if (this.Reverse)
                {
                    // 반대로
                    betting = betting == "P" ? "B" : betting == "B" ? "P" : null;
                }

                // Only P or B produce a bet. Any other side text from a rule leaves bbs null.
                var bbs = betting == "P" ? BetsState.CreatePlayer(amt)
                    : betting == "B" ? BetsState.CreateBanker(amt)
                    : null;

                if (bbs == null)
                {
                    this.prgid = gid; // 한번 배팅 했으면. 정지. 혹시나 모를 한 게임에 여러 베팅을 막을 수 있도록 방지

                    return (null, $"단계:{this.LevStep + 1}");
                }

                bbs.IsReal = opt.ValueAs<bool>("IsReal");
                bbs.Betting = betting;

                this.prgid = gid; // 한번 배팅 했으면. 정지. 혹시나 모를 한 게임에 여러 베팅을 막을 수 있도록 방지
                Console.WriteLine($"[ {tname} ] {Utils.VtPBT(betting)} {betting} Betting => {amt} \x1b[33m({this.PatternName})");
                // This queued bet is the one VerifyBett dequeues and settles after the deal.
                this.BetsHist.Enqueue(bbs);
                return (bbs, $"단계:{this.LevStep + 1}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - CanBetting ] {ex}");
            }

            this.prgid = gid; // 한번 배팅 했으면. 정지. 혹시나 모를 한 게임에 여러 베팅을 막을 수 있도록 방지
            // Reached only after an exception. This status also shows the 1-based cell number.
            return (null, $"단계:{this.LevStep + 1} 차수:{this.LevLayer + 1}");
        }

        /// <summary>
        /// Called after the deal with the dealt result. Returns (handled, stop). Stop is never set
        /// to true here, and handled is false only when an exception occurs. A win pushes onto
        /// WinLayer and ends the row when LevLayer reaches MaxLayer. A loss either steps one cell
        /// back by popping WinLayer or, when the stack is empty, moves to the next row. Ties and
        /// unsettled results change nothing.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            try
            {
                var stop = false;

                // No bet was placed for this game, so there is nothing to settle.
                if (this.BetsHist.Count == 0)
                {
                    return (true, false);
                }

                var tname = Utils.Tn(tid);
                // The bet is dequeued before its result is checked, so it is gone even when the
                // result turns out unsettled.
                var hbs = this.BetsHist.Dequeue();
                hbs.Verify(dealt);

                // The branches treat null as unsettled, 0 as a tie, 1 as a win and -1 as a loss.
                // Neither of the first two moves the position or the profit.
                if (hbs.Result == null)
                {
                    return (true, false);
                }
                else if (hbs.Result == 0)
                {
                    Console.WriteLine($"[ {tname} ] \x1b[100m>>> Tie");
                    return (true, false); // 무승부
                }
                else
                {
                    // 손익 계산
                    bool isWin;
                    if (hbs.Result == 1)
                    {
                        isWin = true;
                        Console.WriteLine($"[ {tname} ] \x1b[32m>>> Win!! {hbs.Amount} => {hbs.Payoff} ({this.PatternName})");
                    }
                    else if (hbs.Result == -1)
                    {
                        isWin = false;
                        Console.WriteLine($"[ {tname} ] \x1b[31m>>> Lose... {hbs.Amount} => 0 ({this.PatternName})");
                    }
                    else
                    {
                        // Any other result value is handled as a loss for the position logic
                        // below.
                        isWin = false;
                        Console.WriteLine($"[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                    }

                    // Net result of the bet is Payoff minus Amount, accumulated into Profit for
                    // every settled non-tie result.
                    var _pl = hbs.Payoff - hbs.Amount;
                    this.Profit += _pl;
                    Console.WriteLine($"[ ! {tname} ] 손익 = {this.Profit} | {this.PatternName}");

                    if (isWin)
                    {
                        // 플러스수익 복원단계 초기화
                        if (this.IsPlusProftBet && Utils.GameProfit > 0)
                        {
                            // With IsPlusProftBet on and Utils.GameProfit above zero, any win
                            // restarts at row 0 with an empty stack.
                            this.WinLayer.Clear();
                            this.LevStep = 0;
                            Console.WriteLine($"[ {tname} | 목표달성 ] \x1b[46;37m 단계 초기화 {this.LevStep + 1}");
                        }
                        else
                        {
                            // Each win pushes one entry. A later loss pops it instead of advancing
                            // the row.
                            this.WinLayer.Push(true);
                            Console.WriteLine($"[ {tname} | 적중 ] 단계 {this.LevStep + 1} | {this.LevLayer + 1}차");
                            // Once LevLayer reaches the number of filled cells in the row, the row
                            // is complete and play restarts at row 0. Example: a row of 3 amounts
                            // is finished when LevLayer reaches 3.
                            if (this.LevLayer >= this.MaxLayer)
                            {
                                this.WinLayer.Clear();
                                this.LevStep = 0;
                                Console.WriteLine($"[ {tname} | 목표달성 ] \x1b[46;37m 단계 초기화 {this.LevStep + 1}");
                            }
                        }
                    }
                    else
                    {
                        // Clearing first forces the empty-stack branch below to run, so this loss
                        // advances the row.
                        if (this.StepLoss)
                        {
                            this.WinLayer.Clear();
                        }

                        // An empty stack means no wins are left to take back in this row, so the
                        // loss moves to the next row. Otherwise one win is undone.
                        if (this.WinLayer.Count == 0)
                        {
                            // 그 단계에서 처음 틀렸다
                            this.LevStep++;
                            // LevStep is 0-based and AlramLev is 1-based. With the default 8, the
                            // alert fires when LevStep becomes 7.
                            if (this.LevStep + 1 == AlramLev) // 킹패턴 마틴 알람
                            {
                                Utils.Speak($"{tname} {AlramLev} 마틴 알림");
                            }
                            Console.WriteLine($"[ {tname} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {this.LevStep + 1} | 1차");
                        }
                        else
                        {
                            this.WinLayer.Pop();
                            Console.WriteLine($"[ {tname} | 미적 ] \x1b[34m▼\x1b[0m 차수 감소 | {this.LevStep + 1} | {this.LevLayer + 1}차");
                        }

                        // A loss past the last row wraps back to row 0 rather than leaving
                        // NextAmount at 0. Example: with 3 rows, a row-advancing loss on LevStep 2
                        // makes it 3, which is then reset to 0.
                        if (this.LevStep >= this.MaxLevStep)
                        {
                            this.WinLayer.Clear();
                            this.LevStep = 0;
                            Console.WriteLine($"[ {tname} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {this.LevStep + 1}");
                        }
                    }

                    Console.WriteLine($"[ {tname} ] 게임단계 =>> {this.LevStep + 1}단\t (MAX:{MaxLevStep}) ");
                    return (true, stop);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {ex}");
            }

            // Reached only after an exception.
            return (false, false);
        }

        // 슈 바꾸는 시점에 호출
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            // Called when the shoe is changed. The position is reset only when opt carries
            // ResetWhenBurn as true. Otherwise LevStep, Round and WinLayer carry over into the new
            // shoe.
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");

            if (opt.ValueAs<bool>("ResetWhenBurn"))
            {
                this.Round = 0;
                this.LevStep = 0;
                this.WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        // 옵션창 띄우고, 저장된 옵션값을 가져오거나 리스트 저장
        public override bool? ShowOptionDialog()
        {
            // Settings go into a new model so the dialog edits a copy; the Amounts rows are
            // copied too.
            var mdl = new TaltalinViewModel
            {
                PtnPb = model.PtnPb,
                Amounts = model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = model.StepLoss,
                Reverse = model.Reverse,
                IsPlusProftBet = model.IsPlusProftBet,
                AlramLev = model.AlramLev,
            };

            var app = System.Windows.Application.Current;
            // Modal property dialog owned by the main window. It needs a running WPF application
            // with a MaterialDesignPaper resource, since FindResource throws when the key is
            // missing.
            var mw = new PropertyDialog()
            {
                Title = this.PatternName,
                Owner = app.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                Resources = System.Windows.Application.Current.Resources,
                Background = app.FindResource("MaterialDesignPaper") as Brush,
                MinWidth =300,
                Width = 300,
                PropertyControl =
                {
                    ControlFactory = CustomControlFactory.Instance,
                    TabVisibility = PropertyTools.Wpf.TabVisibility.Collapsed,
                    SelectedObject = mdl
                }
            };

            var rslt = mw.ShowDialog();
            // Values are copied back only when the dialog returns true. False or null skips every
            // assignment below.
            if (rslt == true)
            {
                this.model.PtnPb = mdl.PtnPb;
                // Rows with no value at all are dropped so they do not become empty steps. A row
                // whose first cell is empty still passes, then has Count 0 and gives NextAmount 0
                // on that step.
                this.model.Amounts = mdl.Amounts.Where(w => w.Items.Any(b => b != null)).ToList();
                this.model.StepLoss = mdl.StepLoss;
                this.model.Reverse = mdl.Reverse;
                this.model.IsPlusProftBet = mdl.IsPlusProftBet;
                this.model.AlramLev = mdl.AlramLev;
            }

            return rslt;
        }

        /// <summary>
        /// Settings object shown in the dialog. It raises change notifications through SetValue and
        /// reports rule-format errors through IDataErrorInfo.
        /// </summary>
        public class TaltalinViewModel : Observable, System.ComponentModel.IDataErrorInfo
        {
            /// <summary>
            /// Column definitions N01 to N30 for the amount grid, bound through ColumnsProperty on
            /// Amounts. Each column maps to the same-named property of TaltalinViewAmt, and the list
            /// itself is hidden from the grid.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable
                .Range(1, LSize)
                .Select(i => new Column($"N{i:00}", $"{i}차", "#,##0.##########", "80", 'R', false, $"N{i:00}"))
                .ToArray();

            private bool stepLoss;
            private bool isPlusProftBet;

            /// <summary>
            /// Default rules. Each pattern-bet pair is followed by its mirror with P and B swapped,
            /// and each pattern extends the previous pair by one more result.
            /// </summary>
            private string ptnPb =
                "PBPPBBPP-B:BPBBPPBB-P:PBPPBBPPP-B:BPBBPPBBB-P:PBPPBBPPPP-P:BPBBPPBBBB-B:" +
                "PBPPBBPPPPB-B:BPBBPPBBBBP-P:PBPPBBPPPPBP-B:BPBBPPBBBBPB-P:PBPPBBPPPPBPP-B:BPBBPPBBBBPBB-P:" +
                "PBPPBBPPPPBPPP-P:BPBBPPBBBBPBBB-B:PBPPBBPPPPBPPPB-P:BPBBPPBBBBPBBBP-B";

            /// <summary>
            /// Browsable(false) hides this property from the property grid, so the dialog does not
            /// show the rule text. The setter uppercases input so lowercase rules still match the
            /// shoe.
            /// </summary>
            [Browsable(false)]
            [Category("설정")]
            [DisplayName("패턴")]
            [AutoUpdateText]
            [Font("Arial", double.NaN, 500, FontSize = 16)]
            public string PtnPb
            {
                get { return this.ptnPb; }
                set { this.SetValue(ref this.ptnPb, value?.ToUpper(), nameof(PtnPb)); }
            }

            /// <summary>
            /// The amount table, with one row per step and one column per cell. Its height comes
            /// from the Height attribute and its columns from AmtColumns.
            /// </summary>
            [Category("설정")]
            [DisplayName("금액")]
            [Height(500, 300, 900)]
            [ColumnsProperty(nameof(AmtColumns))]
            public List<TaltalinViewAmt> Amounts
            {
                get { return this.amounts; }
                set { this.SetValue(ref this.amounts, value, nameof(Amounts)); }
            }

            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss
            {
                get { return this.stepLoss; }
                set { this.SetValue(ref this.stepLoss, value, nameof(StepLoss)); }
            }

            [Category("설정")]
            [DisplayName("수익시 1차수만 베팅")]
            public bool IsPlusProftBet
            {
                get { return this.isPlusProftBet; }
                set { this.SetValue(ref this.isPlusProftBet, value, nameof(IsPlusProftBet)); }
            }

            private bool reverse;

            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse
            {
                get { return this.reverse; }
                set { this.SetValue(ref this.reverse, value, nameof(Reverse)); }
            }


            // Property 선언
            private List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();
            /// <summary>
            /// Default alert row is 8.
            /// </summary>
            private int alramLev = 8; // 킹패턴 마틴 알람
            [Category("설정")]
            [DisplayName("마틴알람")]
            public int AlramLev
            {
                get { return this.alramLev; }
                set { this.SetValue(ref this.alramLev, value, nameof(AlramLev)); }
            }
            [Browsable(false)]
            string System.ComponentModel.IDataErrorInfo.this[string columnName]
            {
                // Only PtnPb is validated. It must be one or more P/B/T letters, a dash and one
                // letter, optionally repeated after colons. Example: PB-P:B-B passes, while PB-PB
                // fails because the bet side must be a single letter.
                get
                {
                    return columnName == nameof(this.PtnPb)
                        ? (Regex.IsMatch(this.PtnPb, @"^[PBT]+-[PBT](:[PBT]+-[PBT])*$")
                            ? null : "P-P:B-B:PB-P와 같은 패턴 형식을 입력하세요.")
                        : null;
                }
            }

            /// <summary>
            /// Reports the same message as the PtnPb check, so the object is invalid exactly when
            /// the rules are.
            /// </summary>
            string System.ComponentModel.IDataErrorInfo.Error => ((System.ComponentModel.IDataErrorInfo)this)[nameof(this.PtnPb)];

        }

        /// <summary>
        /// One amount row: a fixed array of 30 nullable cells exposed as N01 to N30 for the grid
        /// columns, plus NxxColor brushes for cell shading.
        /// </summary>
        public class TaltalinViewAmt : Observable
        {
            public TaltalinViewAmt()
            {
                // A new row starts with all 30 cells empty.
                this.Items = new double?[LSize];
            }

            public TaltalinViewAmt(double?[] items)
            {
                // Copies items into a 30-slot array. Shorter input is padded with nulls and longer
                // input is cut at 30.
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

            [DisplayName("1차")]
            public double? N01
            {
                get { return this.Items[0]; }
                // Setting a cell also raises the change for its colour property so the grid
                // re-shades that cell. Every Nxx setter below does the same for its own index.
                set { this.SetValue(ref this.Items[0], value); this.RaisePropertyChanged("N01Color"); }
            }

            [DisplayName("2차")]
            public double? N02
            {
                get { return this.Items[1]; }
                set { this.SetValue(ref this.Items[1], value); this.RaisePropertyChanged("N02Color"); }
            }

            [DisplayName("3차")]
            public double? N03
            {
                get { return this.Items[2]; }
                set { this.SetValue(ref this.Items[2], value); this.RaisePropertyChanged("N03Color"); }
            }

            [DisplayName("4차")]
            public double? N04
            {
                get { return this.Items[3]; }
                set { this.SetValue(ref this.Items[3], value); this.RaisePropertyChanged("N04Color"); }
            }

            [DisplayName("5차")]
            public double? N05
            {
                get { return this.Items[4]; }
                set { this.SetValue(ref this.Items[4], value); this.RaisePropertyChanged("N05Color"); }
            }

            [DisplayName("6차")]
            public double? N06
            {
                get { return this.Items[5]; }
                set { this.SetValue(ref this.Items[5], value); this.RaisePropertyChanged("N06Color"); }
            }

            [DisplayName("7차")]
            public double? N07
            {
                get { return this.Items[6]; }
                set { this.SetValue(ref this.Items[6], value); this.RaisePropertyChanged("N07Color"); }
            }

            [DisplayName("8차")]
            public double? N08
            {
                get { return this.Items[7]; }
                set { this.SetValue(ref this.Items[7], value); this.RaisePropertyChanged("N08Color"); }
            }

            [DisplayName("9차")]
            public double? N09
            {
                get { return this.Items[8]; }
                set { this.SetValue(ref this.Items[8], value); this.RaisePropertyChanged("N09Color"); }
            }

            [DisplayName("10차")]
            public double? N10
            {
                get { return this.Items[9]; }
                set { this.SetValue(ref this.Items[9], value); this.RaisePropertyChanged("N10Color"); }
            }

            [DisplayName("11차")]
            public double? N11
            {
                get { return this.Items[10]; }
                set { this.SetValue(ref this.Items[10], value); this.RaisePropertyChanged("N11Color"); }
            }

            [DisplayName("12차")]
            public double? N12
            {
                get { return this.Items[11]; }
                set { this.SetValue(ref this.Items[11], value); this.RaisePropertyChanged("N12Color"); }
            }

            [DisplayName("13차")]
            public double? N13
            {
                get { return this.Items[12]; }
                set { this.SetValue(ref this.Items[12], value); this.RaisePropertyChanged("N13Color"); }
            }

            [DisplayName("14차")]
            public double? N14
            {
                get { return this.Items[13]; }
                set { this.SetValue(ref this.Items[13], value); this.RaisePropertyChanged("N14Color"); }
            }

            [DisplayName("15차")]
            public double? N15
            {
                get { return this.Items[14]; }
                set { this.SetValue(ref this.Items[14], value); this.RaisePropertyChanged("N15Color"); }
            }
            [DisplayName("16차")]
            public double? N16
            {
                get { return this.Items[15]; }
                set { this.SetValue(ref this.Items[15], value); this.RaisePropertyChanged("N16Color"); }
            }

            [DisplayName("17차")]
            public double? N17
            {
                get { return this.Items[16]; }
                set { this.SetValue(ref this.Items[16], value); this.RaisePropertyChanged("N17Color"); }
            }

            [DisplayName("18차")]
            public double? N18
            {
                get { return this.Items[17]; }
                set { this.SetValue(ref this.Items[17], value); this.RaisePropertyChanged("N18Color"); }
            }

            [DisplayName("19차")]
            public double? N19
            {
                get { return this.Items[18]; }
                set { this.SetValue(ref this.Items[18], value); this.RaisePropertyChanged("N19Color"); }
            }

            [DisplayName("20차")]
            public double? N20
            {
                get { return this.Items[19]; }
                set { this.SetValue(ref this.Items[19], value); this.RaisePropertyChanged("N20Color"); }
            }

            [DisplayName("21차")]
            public double? N21
            {
                get { return this.Items[20]; }
                set { this.SetValue(ref this.Items[20], value); this.RaisePropertyChanged("N21Color"); }
            }

            [DisplayName("22차")]
            public double? N22
            {
                get { return this.Items[21]; }
                set { this.SetValue(ref this.Items[21], value); this.RaisePropertyChanged("N22Color"); }
            }

            [DisplayName("23차")]
            public double? N23
            {
                get { return this.Items[22]; }
                set { this.SetValue(ref this.Items[22], value); this.RaisePropertyChanged("N23Color"); }
            }

            [DisplayName("24차")]
            public double? N24
            {
                get { return this.Items[23]; }
                set { this.SetValue(ref this.Items[23], value); this.RaisePropertyChanged("N24Color"); }
            }

            [DisplayName("25차")]
            public double? N25
            {
                get { return this.Items[24]; }
                set { this.SetValue(ref this.Items[24], value); this.RaisePropertyChanged("N25Color"); }
            }

            [DisplayName("26차")]
            public double? N26
            {
                get { return this.Items[25]; }
                set { this.SetValue(ref this.Items[25], value); this.RaisePropertyChanged("N26Color"); }
            }

            [DisplayName("27차")]
            public double? N27
            {
                get { return this.Items[26]; }
                set { this.SetValue(ref this.Items[26], value); this.RaisePropertyChanged("N27Color"); }
            }

            [DisplayName("28차")]
            public double? N28
            {
                get { return this.Items[27]; }
                set { this.SetValue(ref this.Items[27], value); this.RaisePropertyChanged("N28Color"); }
            }

            [DisplayName("29차")]
            public double? N29
            {
                get { return this.Items[28]; }
                set { this.SetValue(ref this.Items[28], value); this.RaisePropertyChanged("N29Color"); }
            }

            [DisplayName("30차")]
            public double? N30
            {
                get { return this.Items[29]; }
                set { this.SetValue(ref this.Items[29], value); this.RaisePropertyChanged("N30Color"); }
            }

            /// <summary>
            /// Empty cells are Lavender, amounts under 1000 are Honeydew and all others are White.
            /// The same rule repeats for every column.
            /// </summary>
            public Brush N01Color => N01 == null ? Brushes.Lavender :
                N01 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N02Color => N02 == null ? Brushes.Lavender :
                N02 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N03Color => N03 == null ? Brushes.Lavender :
                N03 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N04Color => N04 == null ? Brushes.Lavender :
                N04 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N05Color => N05 == null ? Brushes.Lavender :
                N05 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N06Color => N06 == null ? Brushes.Lavender :
                N06 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N07Color => N07 == null ? Brushes.Lavender :
                N07 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N08Color => N08 == null ? Brushes.Lavender :
                N08 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N09Color => N09 == null ? Brushes.Lavender :
                N09 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N10Color => N10 == null ? Brushes.Lavender :
                N10 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N11Color => N11 == null ? Brushes.Lavender :
                N11 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N12Color => N12 == null ? Brushes.Lavender :
                N12 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N13Color => N13 == null ? Brushes.Lavender :
                N13 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N14Color => N14 == null ? Brushes.Lavender :
                N14 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N15Color => N15 == null ? Brushes.Lavender :
                N15 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N16Color => N16 == null ? Brushes.Lavender :
                N16 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N17Color => N17 == null ? Brushes.Lavender :
                N17 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N18Color => N18 == null ? Brushes.Lavender :
                N18 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N19Color => N19 == null ? Brushes.Lavender :
                N19 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N20Color => N20 == null ? Brushes.Lavender :
                N20 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N21Color => N21 == null ? Brushes.Lavender :
                N21 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N22Color => N22 == null ? Brushes.Lavender :
                N22 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N23Color => N23 == null ? Brushes.Lavender :
                N23 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N24Color => N24 == null ? Brushes.Lavender :
                N24 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N25Color => N25 == null ? Brushes.Lavender :
                N25 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N26Color => N26 == null ? Brushes.Lavender :
                N26 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N27Color => N27 == null ? Brushes.Lavender :
                N27 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N28Color => N28 == null ? Brushes.Lavender :
                N28 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N29Color => N29 == null ? Brushes.Lavender :
                N29 < 1000 ? Brushes.Honeydew : Brushes.White;

            public Brush N30Color => N30 == null ? Brushes.Lavender :
                N30 < 1000 ? Brushes.Honeydew : Brushes.White;

            /// <summary>
            /// Backing store for all cells. Both constructors make it LSize long.
            /// </summary>
            internal double?[] Items { get; private set; }

            /// <summary>
            /// Number of leading filled cells. Counting stops at the first null, so a gap ends the
            /// row.
            /// </summary>
            [Browsable(false)]
            public int Count => this.Items.TakeWhile(w => w != null).Count();

            /// <summary>
            /// Returns the cell value inside the filled prefix, otherwise null. Example: cells
            /// [1000, null, 3000] give Count 1, this[0] 1000 and this[2] null.
            /// </summary>
            [Browsable(false)]
            public double? this[int index] => index < this.Count ? this.Items[index] : null;
        }
    }
}
