/*
 * Drives one betting strategy through a cycle of two calls. CanBetting picks a side from the
 * pattern string at position pos and queues one bet in BetsHist. VerifyBett dequeues that bet,
 * scores it against the dealt result, and moves LevStep and the WinLayer stack. NextAmount
 * supplies each stake by reading a grid held in the private model, with one row per step and one
 * column per layer. CanBetting must run before VerifyBett for the same game, because VerifyBett
 * does nothing while the queue is empty; Burned may reset the progression on a shoe change, and
 * ShowOptionDialog writes edited settings back only on OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using PropertyTools;
using DataAnnotations = PropertyTools.DataAnnotations;
using PropertyTools.DataAnnotations;
using static Evolution.EvoExtensions;

namespace Evolution
{
    /// <summary>
    /// S20
    /// </summary>
    public class BettPatternS210 : BettPatternBase, IBettPattern
    {
        /// <summary>
        /// 패턴타입
        /// </summary>
        public const string PT = "물레방아3-초기화";
        /// <summary>
        /// Returns the PT constant, so every instance reports the same type text whatever name the
        /// constructor receives.
        /// </summary>
        public override string PatternType => PT;

        #region BettPattern
        /// <summary>
        /// Returns the stake for the current step and layer, or 0 whenever either index falls
        /// outside the configured grid. Example: if the row for LevStep holds 1000, 2000, empty,
        /// 5000, its Count is 2. LevLayer 0 gives 1000, 1 gives 2000, and 2 or more give 0, so the
        /// 5000 after the gap is never used.
        /// </summary>
        public override double NextAmount {
            get
            {
                try
                {
                    // A LevStep at or past the row count has no row to read, so the stake is 0
                    // instead of an index error.
                    if (MaxLevStep <= LevStep) return 0;

                    TaltalinViewAmt amts = model.Amounts[LevStep];

                    // Count covers only the leading run of filled cells, so a layer beyond the
                    // first empty cell yields 0.
                    if (amts.Count <= LevLayer) return 0;

                    // The indexer returns null past Count, and the ?? 0 turns that into a zero
                    // stake.
                    return amts[LevLayer] ?? 0;
                }
                catch (Exception e)
                {
                    // Any failure, such as a negative index, is logged and treated as a zero
                    // stake, so the getter never throws to its caller.
                    Console.WriteLine($"[ ERROR ] {e}");
                    return 0;                    
                }
            }
        }
        /// <summary>
        /// Excluded from JSON because it is derived from Amounts and LevStep. It gives the number
        /// of leading filled cells in the current row, and 0 when LevStep is past the last row;
        /// VerifyBett compares LevLayer against it to decide that a step's goal is met.
        /// </summary>
        [JsonIgnore]
        public override int MaxLayer {
            get
            {
                if (model.Amounts.Count <= LevStep) return 0;
                else return model.Amounts[LevStep].Count; 
            }
        }
        #endregion

        #region Model
        /// <summary>
        /// Holds all settings; the public properties below forward to it, so one object backs both
        /// serialization and the copy handed to the dialog.
        /// </summary>
        readonly TaltalinViewModel model = new TaltalinViewModel();
        /// <summary>
        /// The number of steps is the number of amount rows; VerifyBett resets the progression when
        /// LevStep reaches this value.
        /// </summary>
        internal int MaxLevStep => model.Amounts.Count;

        /// <summary>
        /// 패턴
        /// </summary>
        public string PtnPb
        {
            // Pattern letters read by CanBetting; the model setter upper-cases the text, so "pb"
            // is stored as "PB".
            get { return model.PtnPb; }
            set { model.PtnPb = value; }
        }

        /// <summary>
        /// 미적중시 다음단계 이동 유무
        /// </summary>
        public bool StepLoss
        {
            // When true, any loss clears WinLayer first, so VerifyBett always moves to the next
            // step instead of stepping back one layer.
            get { return model.StepLoss; }
            set { model.StepLoss = value; }
        }

        /// <summary>
        /// 반대로 베팅
        /// </summary>
        public override bool Reverse
        {
            // Swaps P and B in CanBetting before the bet is built; the pattern position itself is
            // unaffected.
            get { return model.Reverse; }
            set { model.Reverse = value; }
        }

        /// <summary>
        /// 다음슈 대기
        /// </summary>
        public int StopLev
        {
            // Shoe threshold: CanBetting skips betting while the Shoe2 text is at least this long
            // and the progression sits at the first step. The model default is 55.
            get { return model.StopLev; }
            set { model.StopLev = value; }
        }

        /// <summary>
        /// Exposes the amount grid as plain arrays, the shape that gets serialized. Reading trims
        /// each row to its leading filled cells; writing pads or cuts each row to LSize cells.
        /// Example: a stored row 100, empty, 300 reads back as just 100, so values after a gap are
        /// lost on a read-then-write round trip.
        /// </summary>
        public double?[][] Amounts
        {
            get => model.Amounts.Select(s => s.Items.TakeWhile(w => w.HasValue).ToArray()).ToArray();
            // value must not be null, since Select throws on a null source; rows longer than LSize
            // are cut to LSize cells by the TaltalinViewAmt constructor.
            set => model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList();
        }
        #endregion

        /// <summary>
        /// The base receives the name that appears in the logs and as the dialog title through
        /// PatternName.
        /// </summary>
        public BettPatternS210(string patternName) : base(patternName) { }

        /// <summary>
        /// Index into PtnPb for the next bet. VerifyBett advances it only on a win or loss and sets
        /// it to 0 when the progression resets; ties and unscored bets leave it unchanged.
        /// </summary>
        int pos = 0;
        /// <summary>
        /// Game id of the last game this instance decided on, so CanBetting acts at most once per
        /// game.
        /// </summary>
        string prgid = "";
        /// <summary>
        /// 다음 베팅
        /// </summary>
        public override (EvoTypes.Common.BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            // Starts empty; the method returns either a queued bet with the step text, or null
            // with the step text when no bet is placed.
            EvoTypes.Common.BetsState rv = null;
            string iTxt = "";

            try
            {
                // A repeat call for the same game returns no bet, which keeps one game from
                // getting two queued bets.
                if(prgid == gid)
                {
                    return (null, $"단계:{LevStep + 1}");
                }

                string tn = Utils.Tn(tid);
                // Drops any earlier bet that was never scored, so BetsHist holds at most the bet
                // made in this call and VerifyBett always scores the latest one.
                BetsHist.Clear();

                // Only the length of the Shoe2 text is used, as a count for the current shoe; a
                // missing key counts as 0.
                int slen = opt.ValueAs("Shoe2", "").Length;

                // Waiting for a new shoe applies only at the first step, so a progression already
                // under way bets to its end. prgid is not set here, so later calls for the same
                // game check again. Example: with StopLev 55 and a shoe length of 60, LevStep 0
                // gives no bet, while LevStep 2 bets.
                if(slen >= StopLev && LevStep == 0)
                {
                    Console.WriteLine($"[ {tn} ] \x1b[32m" +
                        $">>> 슈카운터: {slen} 다음슈대기: {StopLev} 베팅없음. ");

                    return (null, $"단계:{LevStep + 1}");
                }

                // Read before the side is chosen; it may be 0 when the grid has no amount for the
                // current step and layer.
                double amt = NextAmount;
                // pos wraps through the pattern. Example: pattern "PPB" with pos 4 gives index 1,
                // so P. An empty pattern makes the modulo throw, and the catch below turns that
                // into no bet for this game.
                string wp = PtnPb[pos % PtnPb.Length].ToString();

                if (Reverse)
                {
                    // Letters other than P and B become null here, so they give no bet in reverse
                    // mode either.
                    wp = wp switch { "P" => "B", "B" => "P", _ => null };
                }

                // Any letter except P or B produces no bet.
                rv = wp switch
                {
                    "P" => EvoTypes.Common.BetsState.CreatePlayer(amt),
                    "B" => EvoTypes.Common.BetsState.CreateBanker(amt),
                    _ => null
                };

                // With no bet, the game is still marked as handled. Since nothing is queued,
                // VerifyBett will not advance pos for this game.
                if(rv == null)
                {
                    prgid = gid;
                    return (null, $"단계:{LevStep + 1}");
                }
                    
                
                // IsReal defaults to false when the option is missing.
                rv.IsReal = opt.ValueAs("IsReal", false);
                rv.Betting = wp;
                prgid = gid;

                Console.WriteLine($"[ {tn} ]" + 
                    $" {Utils.VtPBT(wp)} {wp} Betting => {amt} \x1b[33m({PatternName})");

                // Queued for VerifyBett, which dequeues it when this game's result arrives.
                BetsHist.Enqueue(rv);

                iTxt = $"단계:{LevStep + 1}";
            }
            catch(Exception e)
            {
                Console.WriteLine($"[ ERROR - CanBetting ] {e}");
                // The game is marked as handled even on failure, so the same error is not retried
                // for that game.
                prgid = gid;
                return (null, $"단계:{LevStep + 1}");
            }

            // rv is non-null here, because every no-bet path returned earlier.
            return (rv, iTxt);
        }

        /// <summary>
        /// 베팅 결과에 적용
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, EvoTypes.Common.BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            // Returns (true, false) when a result was handled, including when there was nothing to
            // score, and (false, false) only after an exception; the second value is false on
            // every path.
            try
            {
                // Nothing was bet for this game, for example after a skipped letter or a shoe
                // wait, so all state stays as it is.
                if (BetsHist.Count == 0) return (true, false);

                string tn = Utils.Tn(tid);

                EvoTypes.Common.BetsState gs = BetsHist.Dequeue();
                // After Verify, Result is read as 1 for a win, -1 for a loss, 0 for a tie, and
                // null when no result is available.
                gs.Verify(dealt);

                // An unscored bet is consumed from the queue but changes nothing else.
                if(gs.Result == null)
                    return (true, false);                

                // A tie moves neither the pattern nor the step and adds nothing to Profit, so the
                // same side and stake come up for the next game.
                if(gs.Result == 0)
                {
                    Console.WriteLine($"[ {tn} ] " + "\x1b[100m>>> Tie");
                    return (true, false);
                }
                
                // The pattern advances only on decided results. Example: pattern "PB" with pos 1
                // wraps back to 0.
                pos = (pos + 1) % PtnPb.Length;

                bool isright;

                if (gs.Result == 1)
                {
                    isright = true;
                    Console.WriteLine($"[ {tn} ] \x1b[32m>>> Win!! {gs.Amount} =>" +
                        $" {gs.Payoff} ({PatternName})");
                }
                else if (gs.Result == -1)
                {
                    isright = false;
                    Console.WriteLine($"[ {tn} ] \x1b[31m" +
                        $">>> Lose... {gs.Amount} => 0 ({PatternName})");
                }
                else
                {
                    // Any other Result value is scored as a loss.
                    isright = false;
                    Console.WriteLine("[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }

                // Adds this bet's net result to the running Profit. Example: a stake of 1000 with
                // a Payoff of 1950 adds 950.
                double profit = gs.Payoff - gs.Amount;
                Profit += profit;

                if (isright)
                {
                    // Each win pushes one entry onto WinLayer; with StepLoss off, a later loss
                    // pops one entry again.
                    WinLayer.Push(true);
                    Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer}차");

                    // The step goal is met once LevLayer, read after the push, reaches the number
                    // of filled amounts in the current row. The progression then restarts at the
                    // first step and the start of the pattern, while Round and Profit are left as
                    // they are.
                    if (LevLayer >= MaxLayer)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        pos = 0;
                        Console.WriteLine($"[ {tn} | 목표달성 ]" +
                            $" \x1b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                }
                else
                {
                    // With StepLoss on, the stack is emptied so the branch below always advances
                    // the step.
                    if (StepLoss) WinLayer.Clear();

                    // Example with StepLoss off: after two wins WinLayer holds two entries, so a
                    // loss pops one and the step stays. A loss with an empty stack moves to the
                    // next step.
                    if (WinLayer.Count == 0)
                    {
                        LevStep++;
                        Console.WriteLine($"[ {tn} | 미적 ] "+
                            $"\x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        WinLayer.Pop();
                        Console.WriteLine($"[ {tn} | 미적 ] " +
                            $"\x1b[34m▼\x1b[0m 차수 감소 " +
                            $"| {LevStep + 1} | {LevLayer + 1}차");
                    }

                    // Running past the last row resets the step, the stack and the pattern
                    // position. Example: with 5 rows, a loss at LevStep 4 raises it to 5, which
                    // equals MaxLevStep, so it goes back to 0.
                    if (LevStep >= MaxLevStep)
                    {
                        WinLayer.Clear();
                        pos = 0;
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]" +
                            $"\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }
            
                Console.WriteLine($"[ {tn} ] 게임단계 =>>" + 
                    $" {LevStep + 1}단\t (MAX:{MaxLevStep}) ");

                return (true, false);
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported as (false, false) instead of being thrown to
                // the caller.
                Console.WriteLine($"[ ERROR - VerifyBett ] {e}");
            }

            return (false, false);
        }

        /// <summary>
        /// 슈교체
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            // Reacts to a shoe change. Round, LevStep and WinLayer are cleared only when opt holds
            // ResetWhenBurn set to true; pos is not touched here, so the pattern continues from
            // where it was.
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");

            bool? resetWhenBurn = null;
            // A missing opt or key leaves resetWhenBurn null, which counts as no reset; the stored
            // value must be a bool or null for the cast.
            if (opt != null && opt.TryGetValue("ResetWhenBurn", out object value))
            {
                resetWhenBurn = (bool?)value;
            }

            if (resetWhenBurn == true)
            {
                // Round is reset only here; the goal and last-step resets in VerifyBett leave it
                // unchanged.
                Round = 0;
                LevStep = 0;
                WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        /// <summary>
        /// 설정 창
        /// </summary>
        public override bool? ShowOptionDialog()
        {
            // PtnPb, StepLoss, Reverse and StopLev are edited on this new view model and copied
            // back only when the dialog returns true.
            TaltalinViewModel vm = new TaltalinViewModel
            {
                PtnPb = model.PtnPb,
                Amounts = model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = model.StepLoss,
                Reverse = model.Reverse,
                StopLev = model.StopLev
            };

            System.Windows.Application app = System.Windows.Application.Current;
            // The dialog is owned by the main window and takes the application's resources, so it
            // needs a running WPF application. FindResource also needs a MaterialDesignPaper
            // resource.
            PropertyTools.Wpf.PropertyDialog dlg = new PropertyTools.Wpf.PropertyDialog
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

            // ShowDialog blocks until the window closes and returns true only for OK; false or
            // null leaves the settings below unchanged.
            bool? rs = dlg.ShowDialog();

            if (rs == true)
            {
                model.PtnPb = vm.PtnPb;
                // Rows with no filled cell are dropped, so empty rows do not count as steps.
                // Example: rows 1000/2000, all empty, 500 become two steps. A row whose first cell
                // is empty but whose later cells are filled is kept with a Count of 0, so its step
                // stakes 0 and has a MaxLayer of 0.
                model.Amounts = vm.Amounts.Where(w => w.Items.Any(b => b.HasValue)).ToList();
                model.StepLoss = vm.StepLoss;
                model.Reverse = vm.Reverse;
                model.StopLev = vm.StopLev;
            }

            // Returns the dialog result so the caller can tell OK from cancel.
            return rs;
        }

        /// <summary>
        /// Number of amount columns: AmtColumns builds one column per index, and each row holds
        /// this many cells. The N01 to N30 properties read Items up to index 29, so this must not
        /// go below 30.
        /// </summary>
        static internal int LSize = 30;
        /// <summary>
        /// Settings object shown in the property dialog; each property raises change notifications
        /// through SetValue and carries the category, label and layout attributes the dialog reads.
        /// </summary>
        public class TaltalinViewModel : Observable
        {
            /// <summary>
            /// 패턴
            /// </summary>
            [DataAnnotations.Category("설정")]
            [DataAnnotations.DisplayName("패턴")]
            [DataAnnotations.AutoUpdateText]
            [DataAnnotations.Font("Arial", double.NaN, 500, FontSize = 16D)]
            public string PtnPb
            {
                get => ptnPb;
                set
                {
                    // Upper-casing here makes pattern letters case-insensitive for CanBetting;
                    // null stays null.
                    SetValue(ref ptnPb, value?.ToUpper());
                }
            }
            private string ptnPb = "";

            /// <summary>
            /// 금액
            /// </summary>
            [DataAnnotations.Category("설정")]
            [DataAnnotations.DisplayName("금액")]
            [DataAnnotations.ColumnsProperty(nameof(AmtColumns))]
            [DataAnnotations.Height(500, 300, 900)]
            public List<TaltalinViewAmt> Amounts
            {
                get => amounts;
                set => SetValue(ref amounts, value);
            }
            /// <summary>
            /// Starts empty, giving zero steps and a stake of 0 until rows are entered.
            /// </summary>
            private List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();

            /// <summary>
            /// 미적에 다음단계 가는지 여부
            /// 미적중시 다음단계 이동 유무
            /// </summary>
            [DataAnnotations.Category("설정")]
            [DataAnnotations.DisplayName("미적중시 다음단계")]
            public bool StepLoss
            {
                get => stepLoss;
                set => SetValue(ref stepLoss, value);
            }
            bool stepLoss = false;

            /// <summary>
            /// 반대로 베팅
            /// </summary>
            [DataAnnotations.Category("설정")]
            [DataAnnotations.DisplayName("역베팅")]
            public bool Reverse
            {
                get => reverse;
                set => SetValue(ref reverse, value);
            }
            bool reverse = false;

            /// <summary>
            /// 다음슈 대기
            /// </summary>
            [DataAnnotations.Category("설정")]
            [DataAnnotations.DisplayName("다음슈 대기")]
            public int StopLev
            {
                get => stopLev;
                set => SetValue(ref stopLev, value);
            }

            /// <summary>
            /// Default shoe length at which a progression at its first step stops betting until the
            /// shoe changes.
            /// </summary>
            int stopLev = 55;

            /// <summary>
            /// Hidden from the dialog itself. Supplies the grid's columns, each bound by name to
            /// one of the N01 to N30 properties with its layer label, number format and display
            /// settings.
            /// </summary>
            [DataAnnotations.Browsable(false)]
            public System.Collections.Generic.IEnumerable<DataAnnotations.Column> AmtColumns { get; } = Enumerable.Range(1, LSize)
                    .Select(i => new DataAnnotations.Column(
                        $"N{i:00}", $"{i}차", "#,##0.##########", "80", 'R',
                        bindingPath: $"N{i:00}")).ToArray();
        }

        /// <summary>
        /// One row of stakes with one cell per layer; empty cells are allowed, but only the leading
        /// run of filled cells counts.
        /// </summary>
        public class TaltalinViewAmt : Observable
        {
            public TaltalinViewAmt()
            {
                // A new row has LSize empty cells, so its Count is 0.
                Items = new double?[LSize];
            }

            public TaltalinViewAmt(double?[] items)
            {
                // Copies up to LSize values; missing trailing cells stay null and extra input
                // values are ignored. Example: three values fill cells 1 to 3 and leave the other
                // 27 null.
                Items = new double?[LSize];

                for (int i = 0; i < LSize; i++)
                {
                    if (items.Length > i) Items[i] = items[i];
                    else Items[i] = default;
                }
            }

            #region Inner Properties
            /// <summary>
            /// Each Nxx property maps one grid cell to Items at index xx minus 1. Setting it also
            /// raises a change for the matching colour property, so the cell background updates.
            /// </summary>
            [DataAnnotations.DisplayName("1차")]
            public double? N01 { get => Items[0]; set { SetValue(ref Items[0], value); RaisePropertyChanged(nameof(N01Color)); } }

            [DataAnnotations.DisplayName("2차")]
            public double? N02 { get => Items[1]; set { SetValue(ref Items[1], value); RaisePropertyChanged(nameof(N02Color)); } }

            [DataAnnotations.DisplayName("3차")]
            public double? N03 { get => Items[2]; set { SetValue(ref Items[2], value); RaisePropertyChanged(nameof(N03Color)); } }

            [DataAnnotations.DisplayName("4차")]
            public double? N04 { get => Items[3]; set { SetValue(ref Items[3], value); RaisePropertyChanged(nameof(N04Color)); } }

            [DataAnnotations.DisplayName("5차")]
            public double? N05 { get => Items[4]; set { SetValue(ref Items[4], value); RaisePropertyChanged(nameof(N05Color)); } }

            [DataAnnotations.DisplayName("6차")]
            public double? N06 { get => Items[5]; set { SetValue(ref Items[5], value); RaisePropertyChanged(nameof(N06Color)); } }

            [DataAnnotations.DisplayName("7차")]
            public double? N07 { get => Items[6]; set { SetValue(ref Items[6], value); RaisePropertyChanged(nameof(N07Color)); } }

            [DataAnnotations.DisplayName("8차")]
            public double? N08 { get => Items[7]; set { SetValue(ref Items[7], value); RaisePropertyChanged(nameof(N08Color)); } }

            [DataAnnotations.DisplayName("9차")]
            public double? N09 { get => Items[8]; set { SetValue(ref Items[8], value); RaisePropertyChanged(nameof(N09Color)); } }

            [DataAnnotations.DisplayName("10차")]
            public double? N10 { get => Items[9]; set { SetValue(ref Items[9], value); RaisePropertyChanged(nameof(N10Color)); } }

            [DataAnnotations.DisplayName("11차")]
            public double? N11 { get => Items[10]; set { SetValue(ref Items[10], value); RaisePropertyChanged(nameof(N11Color)); } }

            [DataAnnotations.DisplayName("12차")]
            public double? N12 { get => Items[11]; set { SetValue(ref Items[11], value); RaisePropertyChanged(nameof(N12Color)); } }

            [DataAnnotations.DisplayName("13차")]
            public double? N13 { get => Items[12]; set { SetValue(ref Items[12], value); RaisePropertyChanged(nameof(N13Color)); } }

            [DataAnnotations.DisplayName("14차")]
            public double? N14 { get => Items[13]; set { SetValue(ref Items[13], value); RaisePropertyChanged(nameof(N14Color)); } }

            [DataAnnotations.DisplayName("15차")]
            public double? N15 { get => Items[14]; set { SetValue(ref Items[14], value); RaisePropertyChanged(nameof(N15Color)); } }

            [DataAnnotations.DisplayName("16차")]
            public double? N16 { get => Items[15]; set { SetValue(ref Items[15], value); RaisePropertyChanged(nameof(N16Color)); } }

            [DataAnnotations.DisplayName("17차")]
            public double? N17 { get => Items[16]; set { SetValue(ref Items[16], value); RaisePropertyChanged(nameof(N17Color)); } }

            [DataAnnotations.DisplayName("18차")]
            public double? N18 { get => Items[17]; set { SetValue(ref Items[17], value); RaisePropertyChanged(nameof(N18Color)); } }

            [DataAnnotations.DisplayName("19차")]
            public double? N19 { get => Items[18]; set { SetValue(ref Items[18], value); RaisePropertyChanged(nameof(N19Color)); } }

            [DataAnnotations.DisplayName("20차")]
            public double? N20 { get => Items[19]; set { SetValue(ref Items[19], value); RaisePropertyChanged(nameof(N20Color)); } }

            [DataAnnotations.DisplayName("21차")]
            public double? N21 { get => Items[20]; set { SetValue(ref Items[20], value); RaisePropertyChanged(nameof(N21Color)); } }

            [DataAnnotations.DisplayName("22차")]
            public double? N22 { get => Items[21]; set { SetValue(ref Items[21], value); RaisePropertyChanged(nameof(N22Color)); } }

            [DataAnnotations.DisplayName("23차")]
            public double? N23 { get => Items[22]; set { SetValue(ref Items[22], value); RaisePropertyChanged(nameof(N23Color)); } }

            [DataAnnotations.DisplayName("24차")]
            public double? N24 { get => Items[23]; set { SetValue(ref Items[23], value); RaisePropertyChanged(nameof(N24Color)); } }

            [DataAnnotations.DisplayName("25차")]
            public double? N25 { get => Items[24]; set { SetValue(ref Items[24], value); RaisePropertyChanged(nameof(N25Color)); } }

            [DataAnnotations.DisplayName("26차")]
            public double? N26 { get => Items[25]; set { SetValue(ref Items[25], value); RaisePropertyChanged(nameof(N26Color)); } }

            [DataAnnotations.DisplayName("27차")]
            public double? N27 { get => Items[26]; set { SetValue(ref Items[26], value); RaisePropertyChanged(nameof(N27Color)); } }

            [DataAnnotations.DisplayName("28차")]
            public double? N28 { get => Items[27]; set { SetValue(ref Items[27], value); RaisePropertyChanged(nameof(N28Color)); } }

            [DataAnnotations.DisplayName("29차")]
            public double? N29 { get => Items[28]; set { SetValue(ref Items[28], value); RaisePropertyChanged(nameof(N29Color)); } }

            [DataAnnotations.DisplayName("30차")]
            public double? N30 { get => Items[29]; set { SetValue(ref Items[29], value); RaisePropertyChanged(nameof(N30Color)); } }

            /// <summary>
            /// Cell background: Lavender for an empty cell, Honeydew for an amount under 1000, and
            /// White otherwise. Example: 500 gives Honeydew and 1000 gives White.
            /// </summary>
            public System.Windows.Media.Brush N01Color => N01 == null ? System.Windows.Media.Brushes.Lavender : 
                N01 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N02Color => N02 == null ? System.Windows.Media.Brushes.Lavender :
                N02 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N03Color => N03 == null ? System.Windows.Media.Brushes.Lavender :
                N03 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N04Color => N04 == null ? System.Windows.Media.Brushes.Lavender :
                N04 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N05Color => N05 == null ? System.Windows.Media.Brushes.Lavender :
                N05 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N06Color => N06 == null ? System.Windows.Media.Brushes.Lavender :
                N06 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N07Color => N07 == null ? System.Windows.Media.Brushes.Lavender :
                N07 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N08Color => N08 == null ? System.Windows.Media.Brushes.Lavender :
                N08 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N09Color => N09 == null ? System.Windows.Media.Brushes.Lavender :
                N09 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N10Color => N10 == null ? System.Windows.Media.Brushes.Lavender :
                N10 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N11Color => N11 == null ? System.Windows.Media.Brushes.Lavender :
                N11 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N12Color => N12 == null ? System.Windows.Media.Brushes.Lavender :
                N12 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N13Color => N13 == null ? System.Windows.Media.Brushes.Lavender :
                N13 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N14Color => N14 == null ? System.Windows.Media.Brushes.Lavender :
                N14 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N15Color => N15 == null ? System.Windows.Media.Brushes.Lavender :
                N15 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N16Color => N16 == null ? System.Windows.Media.Brushes.Lavender :
                N16 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N17Color => N17 == null ? System.Windows.Media.Brushes.Lavender :
                N17 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N18Color => N18 == null ? System.Windows.Media.Brushes.Lavender :
                N18 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N19Color => N19 == null ? System.Windows.Media.Brushes.Lavender :
                N19 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N20Color => N20 == null ? System.Windows.Media.Brushes.Lavender :
                N20 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N21Color => N21 == null ? System.Windows.Media.Brushes.Lavender :
                N21 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N22Color => N22 == null ? System.Windows.Media.Brushes.Lavender :
                N22 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N23Color => N23 == null ? System.Windows.Media.Brushes.Lavender :
                N23 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N24Color => N24 == null ? System.Windows.Media.Brushes.Lavender :
                N24 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N25Color => N25 == null ? System.Windows.Media.Brushes.Lavender :
                N25 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N26Color => N26 == null ? System.Windows.Media.Brushes.Lavender :
                N26 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N27Color => N27 == null ? System.Windows.Media.Brushes.Lavender :
                N27 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N28Color => N28 == null ? System.Windows.Media.Brushes.Lavender :
                N28 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N29Color => N29 == null ? System.Windows.Media.Brushes.Lavender :
                N29 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            public System.Windows.Media.Brush N30Color => N30 == null ? System.Windows.Media.Brushes.Lavender :
                N30 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;

            /// <summary>
            /// Backing array of exactly LSize cells, written directly by the Nxx setters through
            /// ref.
            /// </summary>
            internal double?[] Items { get; private set; }

            /// <summary>
            /// Counts filled cells up to the first empty one. Example: 100, 200, empty, 400 gives
            /// 2.
            /// </summary>
            [DataAnnotations.Browsable(false)]
            public int Count => Items.TakeWhile(w => w.HasValue).Count();

            [DataAnnotations.Browsable(false)]
            public double? this[int index] 
            {
                get
                {
                    // Indices at or past Count give null, so a value after a gap is never
                    // returned; a negative index reaches the array and throws.
                    if (index >= Count) return null;
                    return Items[index];
                }
            }
            #endregion
        }
    }
}
