/*
 * Picks a player or banker bet by matching the tail of the shoe's result string against user-set
 * pattern rules, and sizes the stake from a table where each row is a step and each column is a
 * layer. CanBetting makes at most one decision per game id and queues the bet in BetsHist.
 * VerifyBett then dequeues that bet, settles it and moves LevStep and WinLayer: wins push toward
 * the end of the row, and losses either pop a win or advance to the next row. Burned can reset
 * progress on a shoe change. All settings live in one TaltalinViewModel that the JSON-visible
 * properties and the option dialog read and write.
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
using System.Windows.Media;

namespace Evolution
{
    public class BettPatternKing100 : BettPatternBase, IBettPattern
    {
        public const string PT = "태종패턴";
        /// <summary>
        /// Single settings store. The public wrapper properties below delegate to it, so
        /// Newtonsoft.Json serializes and restores the settings through them, and the dialog edits
        /// a copy of it.
        /// </summary>
        private readonly TaltalinViewModel model = new TaltalinViewModel();

        public BettPatternKing100(string patternName)
            : base(patternName)
        {
        }
        public override string PatternType => PT;

        /// <summary>
        /// Stake for the current position, taken as Amounts[LevStep][LevLayer] through the row
        /// indexer, which returns null for a slot at or past the row's first blank. For example,
        /// with rows [[1000,2000],[3000]], LevStep 0 and LevLayer 1 give 2000, LevLayer 2 gives 0,
        /// and LevStep 2 gives 0 because it is past the last row.
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    // Checked before indexing so that a step past the table yields a zero stake
                    // instead of an out-of-range list access.
                    if (MaxLevStep <= LevStep) { return 0d; }
                    var stepAmts = model.Amounts[LevStep];
                    if (stepAmts.Count <= LevLayer) { return 0d; }
                    return stepAmts[LevLayer].GetValueOrDefault();
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[ ERROR ] {ex}");
                    return 0d;
                }
            }
        }
        /// <summary>
        /// Number of filled layers in the current row, counted up to the first blank cell. It is 0
        /// when LevStep is past the table, and it is excluded from JSON because it is derived.
        /// </summary>
        [JsonIgnore]
        public override int MaxLayer
        { get { return LevStep < model.Amounts.Count ? model.Amounts[LevStep].Count : 0; } }

        /// <summary>
        /// Row count of the amount table. VerifyBett resets LevStep to 0 once LevStep reaches this
        /// value.
        /// </summary>
        internal int MaxLevStep
        { get { return model.Amounts.Count; } }
        /// <summary>
        /// Serialized form of the amount table. The getter cuts each row at its first null, and the
        /// setter pads or truncates each row to LSize slots, so a row longer than 30 values loses
        /// its tail on load.
        /// </summary>
        public double?[][] Amounts
        {
            get { return model.Amounts.Select(s => s.Items.TakeWhile(w => w != null).ToArray()).ToArray(); }
            set { model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList(); }
        }
        public string PtnPb { get => model.PtnPb; set => model.PtnPb = value; }

        public bool StepLoss { get => model.StepLoss; set => model.StepLoss = value; }

        public bool IsPlusProftBet { get => model.IsPlusProftBet; set => model.IsPlusProftBet = value; }

        public override bool Reverse { get => model.Reverse; set => model.Reverse = value; }


        /// <summary>
        /// Id of the last game CanBetting handled. Every exit path of CanBetting sets it, so
        /// repeated calls for the same game never place a second bet.
        /// </summary>
        string prgid = "";
        /// <summary>
        /// Returns the bet letter of the first "pattern-bet" rule whose pattern matches the end of
        /// the shoe string, or null when none matches. Rules are tried in written order, so longer
        /// patterns must come first to win over their shorter suffixes. For example, with the
        /// default rules and shoe "PBPPPB", every longer rule fails and "BPPPB-B" gives "B". The
        /// pattern text is used as a regular expression.
        /// </summary>
        public string GetNextBet(string shoe)
        {
            var line = PtnPb.Split(':').ToList();
            if (line == null || line.Count == 0) { return null; }
            return line.Select(s =>
            {
                var sp = s.Split('-');
                // Entries that do not split into exactly two parts on '-' are skipped instead of
                // failing the whole rule set.
                if (sp.Length != 2) { return null; }
                return new { ptn = sp[0], bet = sp[1] };
            }).Where(w => w != null).ToList()
                .Where(p => Regex.IsMatch(shoe, $"{p.ptn}$"))
                .FirstOrDefault()?.bet;
        }

        /// <summary>
        /// 배팅
        /// </summary>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                // A second call for a game that was already decided returns no bet and only the
                // 1-based step label.
                if (prgid == gid) { return (null, $"단계:{LevStep + 1}"); }
                var tn = Utils.Tn(tid);
                // Drops any earlier unsettled bet so that VerifyBett only ever settles the bet
                // made for the current game.
                BetsHist.Clear();
                var shoe = opt.ValueAs("Shoe", "");
                // The stake is read before the bet side is chosen. When the table is exhausted it
                // is 0, and the bet object is still built with that amount.
                var amt = NextAmount;
                // Ties are removed from the shoe before matching, so patterns are compared against
                // player and banker results only.
                var bet = GetNextBet(shoe.Replace("T", ""));
                if (Reverse)
                {
                    // Reversal swaps the side after the pattern has chosen it. Any other value,
                    // including null, stays null and leads to no bet.
                    bet = bet switch { "P" => "B", "B" => "P", _ => null };
                }
                var bettings = bet switch { "P" => BetsState.CreatePlayer(amt), "B" => BetsState.CreateBanker(amt), _ => null };
                // No rule matched, so the game is still marked as handled and no bet is queued.
                if (bettings == null) { prgid = gid; return (null, $"단계:{LevStep + 1}"); }
                bettings.IsReal = opt.ValueAs("IsReal", false);
                bettings.Betting = bet;
                prgid = gid;
                Console.WriteLine($"[ {tn} ] {Utils.VtPBT(bet)} {bet} Betting => {amt} \u001b[33m({PatternName})");
                // The queued bet is what VerifyBett dequeues when this game's result arrives.
                BetsHist.Enqueue(bettings);
                return (bettings, $"단계:{LevStep + 1}");
            }
            catch (Exception ex) { Console.WriteLine($"[ ERROR - CanBetting ] {ex}"); }
            // Reached only after an exception. The game is marked as handled so the failure is not
            // retried for the same game id.
            prgid = gid;
            return (null, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");
        }

        /// <summary>
        /// 베팅 검증 결과
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            // Settles the pending bet and moves the progression. Returns (true, burn) when the
            // result was processed or there was nothing to settle, and (false, false) when an
            // exception was caught; burn is always false here.
            try
            {
                var burn = false;
                // Nothing was bet for this game, for example because no rule matched, so the step
                // and layer stay unchanged.
                if (BetsHist.Count == 0) { return (true, false); }
                var tn = Utils.Tn(tid);
                var it = BetsHist.Dequeue();
                it.Verify(dealt);
                // An unresolved result leaves the progression and Profit unchanged. The bet has
                // already been dequeued, so it is not settled again.
                if (it.Result == null) { return (true, false); }
                // A tie returns before the profit update, so the stake is treated as returned and
                // the step and layer stay where they were.
                if (it.Result == 0) { Console.WriteLine($"[ {tn} ] \u001b[100m>>> Tie"); return (true, false); }
                bool win;
                if (it.Result == 1)
                {
                    win = true;
                    Console.WriteLine($"[ {tn} ] \u001b[32m>>> Win!! {it.Amount} => {it.Payoff} ({PatternName})");
                }
                else if (it.Result == -1)
                {
                    win = false;
                    Console.WriteLine($"[ {tn} ] \u001b[31m>>> Lose... {it.Amount} => 0 ({PatternName})");
                }
                else
                {
                    win = false;
                    Console.WriteLine($"[ ERROR ]\u001b[37;41m 베팅결과를 확인 할 수 없습니다."); // 결과를 확인 할 수 없음
                }
                // Net result of the bet: Payoff minus Amount. A loss of 1000 with Payoff 0 adds
                // -1000 to Profit.
                var profit = it.Payoff - it.Amount;
                Profit += profit;
                Console.WriteLine($"[ ! {tn} ] 손익 = {Profit} | {PatternName}");
                if (win)
                {
                    // With IsPlusProftBet on, any win while Utils.GameProfit is positive sends the
                    // progression back to the first row instead of moving along the current row.
                    if (IsPlusProftBet && Utils.GameProfit > 0)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} | 목표달성 ] \u001b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                    else
                    {
                        // Records one more win at this step. The row counts as finished once
                        // LevLayer reaches the row's filled length.
                        WinLayer.Push(true);
                        Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");
                        // For a row of three amounts MaxLayer is 3, so the reset happens once
                        // LevLayer reaches 3, which is past the last stake in that row.
                        if (LevLayer >= MaxLayer)
                        {
                            WinLayer.Clear();
                            LevStep = 0;
                            // 완료됨
                            Console.WriteLine($"[ {tn} | 목표달성 ] \u001b[46;37m 단계 초기화 {LevStep + 1}");
                        }
                    }
                }
                else
                {
                    // With StepLoss on, clearing the recorded wins forces the branch below to
                    // advance the step on every loss.
                    if (StepLoss) { WinLayer.Clear(); /* 손실 시 무조건 다음 단계로 이동 */ }
                    // A loss with no recorded wins moves to the next row. A loss after wins only
                    // removes one win, so the progression falls back within the same row.
                    if (WinLayer.Count == 0)
                    {
                        LevStep = LevStep + 1; // 다음 단계
                        Console.WriteLine($"[ {tn} | 미적 ] \u001b[31m▲\u001b[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        WinLayer.Pop(); // 차수 -1
                        Console.WriteLine($"[ {tn} | 미적 ] \u001b[34m▼\u001b[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }
                    // Running off the last row wraps to the first row. For example, with three
                    // rows and LevStep at 2, a loss gives 3, which equals MaxLevStep and resets
                    // LevStep to 0.
                    if (LevStep >= MaxLevStep)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        // 완료못함 리셋..
                        Console.WriteLine($"[ {tn} ! 미적 ]\u001b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }
                Console.WriteLine($"[ {tn} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");
                return (true, burn);
            }
            catch (Exception ex) { Console.WriteLine($"[ ERROR - VerifyBett ] {ex}"); }
            return (false, false);
        }
        /// <summary>
        /// On a shoe change, progress is reset only when the ResetWhenBurn option is true. Profit
        /// is kept either way.
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");
            // 슈교체 초기화
            if (opt.ValueAs("ResetWhenBurn", false))
            {
                Round = 0;
                LevStep = 0;
                WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }
        public override bool? ShowOptionDialog()
        {
            // The dialog edits a separate model, so cancelling leaves the scalar settings and the
            // row list as they were.
            var op = new TaltalinViewModel
            {
                PtnPb = this.model.PtnPb,
                Amounts = this.model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = this.model.StepLoss,
                Reverse = this.model.Reverse,
                IsPlusProftBet = this.model.IsPlusProftBet
            };
            var app = Application.Current;
            // Property grid dialog bound to the temporary model, using the app's shared resources
            // and custom control factory, with tabs hidden.
            var d = new PropertyDialog
            {
                Title = PatternName,
                Owner = app.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Resources = Application.Current.Resources,
                Background = app.FindResource("MaterialDesignPaper") as Brush,
                MinWidth = 300,
                Width = 300,
                PropertyControl = { ControlFactory = CustomControlFactory.Instance, TabVisibility = PropertyTools.Wpf.TabVisibility.Collapsed, SelectedObject = op, }
            };
            var ShowDialog = d.ShowDialog();
            if (ShowDialog == true)
            {
                this.model.PtnPb = op.PtnPb;
                // Rows whose cells are all blank are dropped on save, so MaxLevStep counts only
                // rows that hold at least one amount.
                this.model.Amounts = op.Amounts.Where(w => w.Items.Any(b => b != null)).ToList();
                this.model.StepLoss = op.StepLoss;
                this.model.Reverse = op.Reverse;
                this.model.IsPlusProftBet = op.IsPlusProftBet;
            }
            return ShowDialog;
        }

        /// <summary>
        /// Slot count for every amount row and number of grid columns. It must agree with the N01
        /// to N30 properties in TaltalinViewAmt, which address Items by fixed index.
        /// </summary>
        internal static int LSize = 30;

        /// <summary>
        /// Editable settings shown in the option dialog. IDataErrorInfo lets the grid flag a
        /// malformed pattern string.
        /// </summary>
        public class TaltalinViewModel : Observable, System.ComponentModel.IDataErrorInfo
        {
            [Category("설정")]
            [DisplayName("패턴")]
            [AutoUpdateText]
            [Font("Arial", double.NaN, 500, FontSize = 16)]
            public string PtnPb
            {
                get => ptnPb;
                // Stored uppercased so that lowercase input still matches the uppercase P, B and T
                // used by the shoe string and the validator.
                set => SetValue(ref ptnPb, value?.ToUpper());
            }
            /// <summary>
            /// Default rules, listed from the longest pattern to the shortest so that the first
            /// match in GetNextBet is the most specific one.
            /// </summary>
            string ptnPb = "BPPPBPPPBPPPBPP-B:BPPPBPPPBPPPBP-B:BPPPBPPPBPPPB-B:BPPPBPPPBPPP-P:BPPPBPPPBPP-B:BPPPBPPPBP-B:BPPPBPPPB-B:BPPPBPPP-P:BPPPBPP-B:BPPPBP-B:BPPPB-B:BPPP-P";
            [Category("설정")]
            [DisplayName("금액")]
            [Height(500, 300, 900)]
            [ColumnsProperty(nameof(AmtColumns))]
            public List<TaltalinViewAmt> Amounts { get => amounts; set => SetValue(ref amounts, value); }
            List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable.Range(1, LSize).Select(i =>
                 new Column($"N{i:00}", $"{i}차", "#,##0.##########", "80", 'R', false, $"N{i:00}")
            ).ToArray();
            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss { get => stepLoss; set => SetValue(ref stepLoss, value); }
            bool stepLoss = false;
            [Category("설정")]
            [DisplayName("수익시 1차수만 베팅")]
            public bool IsPlusProftBet { get => isPlusProftBet; set => SetValue(ref isPlusProftBet, value); }
            bool isPlusProftBet = false;
            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse { get => reverse; set => SetValue(ref reverse, value); }
            bool reverse;

            [Browsable(false)]
            string System.ComponentModel.IDataErrorInfo.this[string columnName]
            {
                get
                {
                    // A pattern is valid when it holds one or more "letters-letter" rules over P,
                    // B and T joined by ':'. For example, "P-P:B-B:PB-P" passes, while "PB" or
                    // "P-PB" gets the format message.
                    return columnName switch
                    {
                        nameof(PtnPb) => (Regex.IsMatch(PtnPb, $"^[PBT]+-[PBT](:[PBT]+-[PBT])*$")) ? null : $"P-P:B-B:PB-P와 같은 패턴 형식을 입력하세요.",
                        _ => null,
                    };
                }
            }
            /// <summary>
            /// The object-level error reports the pattern error only, because PtnPb is the only
            /// validated property.
            /// </summary>
            string System.ComponentModel.IDataErrorInfo.Error => ((System.ComponentModel.IDataErrorInfo)this)[nameof(PtnPb)];
        }

        /// <summary>
        /// One step row of the amount table, stored as a fixed array of LSize nullable stakes that
        /// the grid edits through N01 to N30.
        /// </summary>
        public class TaltalinViewAmt : Observable
        {
            public TaltalinViewAmt()
            {
                Items = new double?[LSize];
            }
            /// <summary>
            /// Copies the given values and pads the rest with null. For example, [1000, 2000]
            /// becomes 1000, 2000 followed by 28 blanks, and values beyond LSize are ignored.
            /// </summary>
            public TaltalinViewAmt(double?[] items)
            {
                Items = new double?[LSize];
                for (int i = 0; i < LSize; i++)
                {
                    if (items.Length > i) { Items[i] = items[i]; }
                    else { Items[i] = null; }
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
            /// Cell background: Lavender for a blank cell, Honeydew for a value under 1000, and
            /// White otherwise.
            /// </summary>
            public Brush N01Color => N01 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N02Color => N02 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N03Color => N03 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N04Color => N04 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N05Color => N05 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N06Color => N06 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N07Color => N07 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N08Color => N08 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N09Color => N09 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N10Color => N10 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N11Color => N11 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N12Color => N12 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N13Color => N13 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N14Color => N14 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N15Color => N15 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N16Color => N16 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N17Color => N17 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N18Color => N18 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N19Color => N19 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N20Color => N20 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N21Color => N21 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N22Color => N22 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N23Color => N23 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N24Color => N24 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N25Color => N25 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N26Color => N26 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N27Color => N27 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N28Color => N28 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N29Color => N29 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };
            public Brush N30Color => N30 switch { null => Brushes.Lavender, double n when n < 1000 => Brushes.Honeydew, _ => Brushes.White };

            /// <summary>
            /// Backing array of fixed length LSize. A blank cell ends the row for Count, the
            /// indexer and the Amounts getter.
            /// </summary>
            internal double?[] Items { get; private set; }
            [Browsable(false)]
            public int Count => Items.TakeWhile(w => w != null).Count();
            [Browsable(false)]
            public double? this[int index]
            {
                get
                {
                    // Any index at or past the first blank returns null, which NextAmount turns
                    // into a zero stake.
                    if (index >= Count) return null;
                    return Items[index];
                }
            }
        }

    }
}
