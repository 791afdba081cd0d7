/*
 * Picks a Player or Banker bet for each game by matching the end of the shoe's result string
 * against an ordered list of pattern-to-bet rules. The stake comes from a grid whose rows are
 * steps (LevStep) and whose columns are layers (LevLayer). CanBetting runs once per game id and
 * queues at most one bet in BetsHist. VerifyBett later dequeues that bet, settles it against the
 * dealt result, adds to Profit and moves LevStep and WinLayer, and Burned can reset the
 * progression when the shoe changes. All settings live in one TaltalinViewModel, which the JSON-facing
 * properties wrap and ShowOptionDialog edits through a copy that is written back only when the
 * dialog returns true.
 */
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;
using PropertyTools;
using PropertyTools.DataAnnotations;
using PropertyTools.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using BrowsableAttribute = PropertyTools.DataAnnotations.BrowsableAttribute;
using CategoryAttribute = PropertyTools.DataAnnotations.CategoryAttribute;
using DisplayNameAttribute = PropertyTools.DataAnnotations.DisplayNameAttribute;

namespace Evolution
{
    public class BettPatternKing200 : BettPatternBase, IBettPattern
    {
        
        /// <summary>
        /// Returned as PatternType to identify this strategy.
        /// </summary>
        public const string PT = "영조패턴";
        /// <summary>
        /// Number of stake slots per amount row. It sizes TaltalinViewAmt.Items and AmtColumns, and the
        /// named properties N01 to N30 cover exactly this many slots.
        /// </summary>
        internal static int LSize = 30;
        /// <summary>
        /// Single holder of every setting; the public properties below read and write through it,
        /// so JSON and the dialog both end up here.
        /// </summary>
        private readonly TaltalinViewModel model = new TaltalinViewModel();
        /// <summary>
        /// Game id last handled by CanBetting. It starts empty, so the first game is always
        /// evaluated.
        /// </summary>
        private string prgid = "";


        public BettPatternKing200(string patternName) : base(patternName) { }
        public override string PatternType { get { return PT; } }
        /// <summary>
        /// Looks up the stake for the current step and layer, returning 0 when the step is past the
        /// last row or the layer is past the row's filled prefix. The row indexer also yields null
        /// past Count, so a row [1000, 2000, null, 5000] at layer 2 gives 0. Any exception is
        /// logged and also yields 0.
        /// </summary>
        public override double NextAmount { get { try { if (MaxLevStep <= LevStep) return 0; var amts = model.Amounts[LevStep]; if (amts.Count <= LevLayer) { return 0; } return model.Amounts[LevStep][LevLayer] ?? 0; } catch (Exception e) { Console.WriteLine($"[ ERROR ] {e}"); return 0; } } }
        /// <summary>
        /// Derived from the current row's count of leading non-null stakes, so it is not
        /// serialized; 0 when LevStep has run past the rows.
        /// </summary>
        [JsonIgnore] public override int MaxLayer { get { return model.Amounts.Count <= LevStep ? 0 : model.Amounts[LevStep].Count; } }
        /// <summary>
        /// Number of configured rows; VerifyBett wraps LevStep back to 0 once it reaches this.
        /// </summary>
        internal int MaxLevStep { get { return model.Amounts.Count; } }
        /// <summary>
        /// Serialized form of the grid. Each row is cut at its first null, and on load each array
        /// is padded with nulls or truncated to LSize slots.
        /// </summary>
        public double?[][] Amounts { get { return model.Amounts.Select(s => s.Items.TakeWhile(w => w != null).ToArray()).ToArray(); } set { model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList(); } }
        /// <summary>
        /// Colon-separated rules of the form pattern-bet, tried in order by GetNextBet.
        /// </summary>
        public string PtnPb { get { return model.PtnPb; } set { model.PtnPb = value; } }
        /// <summary>
        /// When true, any loss clears WinLayer, so a loss always moves to the next step instead of
        /// dropping a layer.
        /// </summary>
        public bool StepLoss { get { return model.StepLoss; } set { model.StepLoss = value; } }
        /// <summary>
        /// When true, a win while Utils.GameProfit is positive resets to the first step.
        /// </summary>
        public bool IsPlusProftBet { get { return model.IsPlusProftBet; } set { model.IsPlusProftBet = value; } }
        /// <summary>
        /// When true, CanBetting swaps P and B after pattern matching.
        /// </summary>
        public override bool Reverse { get { return model.Reverse; } set { model.Reverse = value; } }

        /// <summary>
        /// Returns the bet of the first rule whose pattern matches the end of the shoe string, or
        /// null if none does. Order decides priority, which is why the default list puts longer
        /// patterns first. Example: shoe "PPBBBP" fails the longer default patterns, then matches
        /// "PBBBP" and returns "P".
        /// </summary>
        public string GetNextBet(string shoe)
        {
            var lpb = PtnPb.Split(':').ToList();
            if (lpb == null || lpb.Count == 0) return null;
            var rv = lpb.Select(s => 
            { 
                var vs = s.Split('-'); 
                // Entries without exactly one dash are skipped rather than failing the whole list.
                if (vs.Length != 2) return null; 
                return new { ptn = vs[0], bet = vs[1] };
            }).Where(w => w != null).ToList();
            return rv.Where(p =>
            {
                // The "$" anchor makes the pattern match only a suffix of the shoe; the pattern
                // text is used as a regex as-is.
                return (Regex.IsMatch(shoe, p.ptn + "$"));
            }).FirstOrDefault()?.bet;
        }

        /// <summary>
        /// Decides the bet for game gid at most once. It clears any earlier pending bet, picks the
        /// side from the shoe, sizes it with NextAmount, and queues the result in BetsHist for
        /// VerifyBett. The second element always reports the 1-based step for display.
        /// </summary>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            // A repeat call for the same game returns no bet, so one game never queues two bets.
            if (prgid == gid) return (null, $"단계:{LevStep + 1}");
            try
            {
                string TN = Utils.Tn(tid);
                // Only the bet of the latest game stays pending; an unsettled earlier bet is
                // dropped here.
                BetsHist.Clear();
                var shoe = opt.ValueAs("Shoe", "");
                var amt = NextAmount;
                // Tie markers are removed before matching, so patterns are compared against Player
                // and Banker results only.
                var bt = GetNextBet(shoe.Replace("T", ""));
                // Any value other than "P" or "B", including null, passes through unchanged.
                if (Reverse)
                {
                    switch(bt)
                    {
                        case "P":
                            bt = "B";
                            break;
                        case "B":
                            bt = "P";
                            break;
                    }
                }
                // Unknown or missing bets map to null, which means no bet this game.
                var r = (bt switch
                {
                    "P" => BetsState.CreatePlayer(amt),
                    "B" => BetsState.CreateBanker(amt),
                    _ => null
                });
                // The game id is recorded even when nothing is bet, so later calls for this game
                // skip straight out.
                if (r == null)
                {
                    prgid = gid;
                    return (null, $"단계:{LevStep + 1}");
                }
                // Real or simulated betting is taken from the options, defaulting to false.
                r.IsReal = opt.ValueAs("IsReal", false);
                r.Betting = bt;

                prgid = gid;
                Console.WriteLine($"[ {TN} ] {Utils.VtPBT(bt)} {bt} Betting => {amt} \x1b[33m({PatternName})");
                BetsHist.Enqueue(r);
                return (r, $"단계:{LevStep + 1}");
            }

            catch (Exception e) { Console.WriteLine($"[ ERROR - CanBetting ] {e}"); }
            // Reached only after an exception; the game is still marked as handled so it is not
            // retried.
            prgid = gid;
            return (null, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");
        }

        /// <summary>
        /// Settles the bet that CanBetting queued, using dealt. Ties and unresolved results change
        /// nothing. A win adds a layer or resets to the start, and a loss drops a layer or advances
        /// a step. The first element is false only when an exception was caught, and the second is
        /// always false.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            bool stated = false;
            try
            {
                // Nothing was bet this game, which counts as a successful settlement.
                if (BetsHist.Count == 0) return (true, false);
                string TN = Utils.Tn(tid);
                // The bet leaves the queue before it is checked, so a null result below discards
                // it without settling.
                var hs = BetsHist.Dequeue();
                hs.Verify(dealt);
                if (hs.Result == null) return (true, false);
                // A tie leaves Profit, LevStep and WinLayer untouched.
                if (hs.Result == 0)
                {
                    Console.WriteLine("[ " + TN + " ] \x1b[100m>>> Tie");
                    return (true, false);
                }
                var stted = false;
                if (hs.Result == 1)
                {
                    stted = true;
                    Console.WriteLine($"[ {TN} ] \x1b[32m>>> Win!! {hs.Amount} => {hs.Payoff} ({PatternName})");
                }
                else if (hs.Result == -1)
                {
                    stted = false;
                    Console.WriteLine($"[ {TN} ] \x1b[31m>>> Lose... {hs.Amount} => 0 ({PatternName})");
                }
                else
                {
                    // Any other result is logged and then falls through to the loss handling
                    // below.
                    stted = false;
                    Console.WriteLine($"[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }
                // The net result is added to the running Profit for wins and for losses alike.
                var profit = hs.Payoff - hs.Amount;
                Profit += profit;
                Console.WriteLine($"[ ! {TN} ] 손익 = {Profit} | {PatternName}");
                if (stted)
                {
                    // With the profit option on and overall game profit positive, a win returns to
                    // the first step and ignores layers.
                    if(IsPlusProftBet && Utils.GameProfit > 0)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {TN} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                    else
                    {
                        // A win adds one layer to WinLayer; once the layer reaches MaxLayer the
                        // whole progression restarts from step 1.
                        WinLayer.Push(true);
                        Console.WriteLine($"[ {TN} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");
                        if (LevLayer >= MaxLayer)
                        {
                            WinLayer.Clear();
                            LevStep = 0;
                            Console.WriteLine($"[ {TN} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                        }
                    }
                }
                else
                {
                    // Clearing first forces the step increase below whenever StepLoss is set.
                    if (StepLoss) WinLayer.Clear();
                    // A loss with no banked wins advances one step; otherwise it gives back one
                    // layer. Example: with two wins in WinLayer, a loss leaves one.
                    if (WinLayer.Count == 0)
                    {
                        LevStep++;
                        Console.WriteLine($"[ {TN} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        WinLayer.Pop();
                        Console.WriteLine($"[ {TN} | 미적 ] \x1b[34m▼\x1b[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }
                    // Running past the last row wraps to step 1. Example: with 3 rows and LevStep
                    // at 2 with no wins banked, a loss makes LevStep 3, which is reset to 0.
                    if (LevStep >= MaxLevStep)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {TN} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }
                Console.WriteLine($"[ {TN} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");
                // The second value is never set to true anywhere in this method.
                return (true, stated);
            }
            catch (Exception e) { Console.WriteLine($"[ ERROR - VerifyBett ] {e}"); }
            // Reached only after an exception, reporting the settlement as failed.
            return (false, false);
        }

        /// <summary>
        /// Called when the shoe changes. Only when the ResetWhenBurn option is true does it reset
        /// Round, LevStep and WinLayer; Profit and the last handled game id are kept.
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            Console.WriteLine("[ Burned ] " + Utils.Tn(tid) + " - 슈교체");
            if (opt.ValueAs("ResetWhenBurn", false))
            {
                Round = 0;
                LevStep = 0;
                WinLayer.Clear();
                Console.WriteLine(tid + " - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        /// <summary>
        /// Opens a property dialog on a copy of the settings and applies the edits only when the
        /// dialog returns true, so a cancel leaves the settings unchanged.
        /// </summary>
        public override bool? ShowOptionDialog()
        {
            TaltalinViewModel d = new TaltalinViewModel
            {
                PtnPb = model.PtnPb,
                Amounts = model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = model.StepLoss,
                Reverse = model.Reverse,
                IsPlusProftBet = model.IsPlusProftBet
            };
            Application app = Application.Current;
            // The dialog uses the application's resources and main window, so it needs a running
            // WPF application with a "MaterialDesignPaper" resource available.
            bool? r = new PropertyDialog
            {
                Title = PatternName,
                Owner = app.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Resources = Application.Current.Resources,
                Background = app.FindResource("MaterialDesignPaper") as Brush,
                MinWidth = 300,
                Width = 300,
                PropertyControl = { ControlFactory = CustomControlFactory.Instance, TabVisibility = TabVisibility.Collapsed, SelectedObject = d }
            }.ShowDialog();
            if (r == true)
            {
                model.PtnPb = d.PtnPb;
                // Rows with no value at all are dropped on save, so a cleared row removes that
                // step and lowers MaxLevStep.
                model.Amounts = d.Amounts.Where(w => w.Items.Any(b => b != null)).ToList();
                model.StepLoss = d.StepLoss;
                model.Reverse = d.Reverse;
                model.IsPlusProftBet = d.IsPlusProftBet;
            }
            return r;
        }

        /// <summary>
        /// Bindable settings shown in the property dialog. It also validates the pattern string
        /// through IDataErrorInfo.
        /// </summary>
        public class TaltalinViewModel : Observable, IDataErrorInfo
        {
            /// <summary>
            /// Default rules pair progressively shorter prefixes of one sequence with a bet,
            /// longest first, so the most specific match wins in GetNextBet.
            /// </summary>
            private string ptnPb = "PBBBPBBBPBBBPBB-P:PBBBPBBBPBBBPB-P:PBBBPBBBPBBBP-P:PBBBPBBBPBBB-B:PBBBPBBBPBB-P:PBBBPBBBPB-P:PBBBPBBBP-P:PBBBPBBB-B:PBBBPBB-P:PBBBPB-P:PBBBP-P:PBBB-B";
            private List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();
            private bool stepLoss = false;
            private bool isPlusProftBet = false;
            private bool reverse = false;
            /// <summary>
            /// One grid column per stake slot, each bound to TaltalinViewAmt's N01 to N30 property with
            /// a numeric format and width 80.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable.Range(1, LSize).Select(i => new Column(string.Format("N{0:00}", i), $"{i}차", "#,##0.##########", "80", 'R', false, $"N{i:00}")).ToArray();

            /// <summary>
            /// Hidden from the dialog, so the pattern string is set only through the PtnPb
            /// property. The setter stores an uppercase copy, or null if given null.
            /// </summary>
            [Browsable(false)]
            [Category("설정")]
            [DisplayName("패턴")]
            [AutoUpdateText]
            [Font("Arial", FontSize = 16)]
            public string PtnPb { get { return ptnPb; } set { SetValue(ref ptnPb, value?.ToUpper(), "PtnPb"); } }

            /// <summary>
            /// Stake grid, one row per step and one column per layer; the Height attribute gives
            /// the grid its default, minimum and maximum height.
            /// </summary>
            [Category("설정")]
            [DisplayName("금액")]
            [Height(500, 300, 900)]
            [ColumnsProperty("AmtColumns")]
            public List<TaltalinViewAmt> Amounts { get { return amounts; } set { SetValue(ref amounts, value, "Amounts"); } }

            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss { get { return stepLoss; } set { SetValue(ref stepLoss, value, "StepLoss"); } }

            [Category("설정")]
            [DisplayName("수익시 1차수만 베팅")]
            public bool IsPlusProftBet { get { return isPlusProftBet; } set { SetValue(ref isPlusProftBet, value, "IsPlusProftBet"); } }

            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse { get { return reverse; } set { SetValue(ref reverse, value, "Reverse"); } }


            /// <summary>
            /// Only PtnPb is validated. It must be one or more P, B or T characters, a dash and one
            /// of P, B or T, optionally repeated after colons; any other column reports no error.
            /// </summary>
            [Browsable(false)]
            string IDataErrorInfo.this[string columnName] => columnName != "PtnPb" ? null : Regex.IsMatch(PtnPb, "^[PBT]+-[PBT](:[PBT]+-[PBT])*$") ? null : "P-P:B-B:PB-P와 같은 패턴 형식을 입력하세요.";
            /// <summary>
            /// Whole-object error mirrors the PtnPb check.
            /// </summary>
            string IDataErrorInfo.Error => ((IDataErrorInfo)this)["PtnPb"];

        }
        /// <summary>
        /// One step's row of stakes in a fixed array of LSize nullable slots, exposed as named
        /// columns for the grid.
        /// </summary>
        public class TaltalinViewAmt : Observable
        {
            /// <summary>
            /// Always exactly LSize long; a null marks the end of the row's usable stakes.
            /// </summary>
            internal double?[] Items { get; private set; }
            public TaltalinViewAmt()
            {
                Items = new double?[LSize];
            }
            /// <summary>
            /// Copies up to LSize values and fills the rest with null, so a short input becomes a
            /// padded row and a long one is truncated.
            /// </summary>
            public TaltalinViewAmt(double?[] items)
            {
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
            /// <summary>
            /// Each setter writes the slot directly in Items and raises the change for the matching
            /// color property so the cell background refreshes.
            /// </summary>
            [DisplayName("1차")]
            public double? N01 { get { return Items[0]; } set { SetValue(ref Items[0], value); RaisePropertyChanged("N01Color"); } }
            [DisplayName("2차")]
            public double? N02 { get { return Items[1]; } set { SetValue(ref Items[1], value); RaisePropertyChanged("N02Color"); } }
            [DisplayName("3차")]
            public double? N03 { get { return Items[2]; } set { SetValue(ref Items[2], value); RaisePropertyChanged("N03Color"); } }
            [DisplayName("4차")]
            public double? N04 { get { return Items[3]; } set { SetValue(ref Items[3], value); RaisePropertyChanged("N04Color"); } }
            [DisplayName("5차")]
            public double? N05 { get { return Items[4]; } set { SetValue(ref Items[4], value); RaisePropertyChanged("N05Color"); } }
            [DisplayName("6차")]
            public double? N06 { get { return Items[5]; } set { SetValue(ref Items[5], value); RaisePropertyChanged("N06Color"); } }
            [DisplayName("7차")]
            public double? N07 { get { return Items[6]; } set { SetValue(ref Items[6], value); RaisePropertyChanged("N07Color"); } }
            [DisplayName("8차")]
            public double? N08 { get { return Items[7]; } set { SetValue(ref Items[7], value); RaisePropertyChanged("N08Color"); } }
            [DisplayName("9차")]
            public double? N09 { get { return Items[8]; } set { SetValue(ref Items[8], value); RaisePropertyChanged("N09Color"); } }
            [DisplayName("10차")]
            public double? N10 { get { return Items[9]; } set { SetValue(ref Items[9], value); RaisePropertyChanged("N10Color"); } }
            [DisplayName("11차")]
            public double? N11 { get { return Items[10]; } set { SetValue(ref Items[10], value); RaisePropertyChanged("N11Color"); } }
            [DisplayName("12차")]
            public double? N12 { get { return Items[11]; } set { SetValue(ref Items[11], value); RaisePropertyChanged("N12Color"); } }
            [DisplayName("13차")]
            public double? N13 { get { return Items[12]; } set { SetValue(ref Items[12], value); RaisePropertyChanged("N13Color"); } }
            [DisplayName("14차")]
            public double? N14 { get { return Items[13]; } set { SetValue(ref Items[13], value); RaisePropertyChanged("N14Color"); } }
            [DisplayName("15차")]
            public double? N15 { get { return Items[14]; } set { SetValue(ref Items[14], value); RaisePropertyChanged("N15Color"); } }
            [DisplayName("16차")]
            public double? N16 { get { return Items[15]; } set { SetValue(ref Items[15], value); RaisePropertyChanged("N16Color"); } }
            [DisplayName("17차")]
            public double? N17 { get { return Items[16]; } set { SetValue(ref Items[16], value); RaisePropertyChanged("N17Color"); } }
            [DisplayName("18차")]
            public double? N18 { get { return Items[17]; } set { SetValue(ref Items[17], value); RaisePropertyChanged("N18Color"); } }
            [DisplayName("19차")]
            public double? N19 { get { return Items[18]; } set { SetValue(ref Items[18], value); RaisePropertyChanged("N19Color"); } }
            [DisplayName("20차")]
            public double? N20 { get { return Items[19]; } set { SetValue(ref Items[19], value); RaisePropertyChanged("N20Color"); } }
            [DisplayName("21차")]
            public double? N21 { get { return Items[20]; } set { SetValue(ref Items[20], value); RaisePropertyChanged("N21Color"); } }
            [DisplayName("22차")]
            public double? N22 { get { return Items[21]; } set { SetValue(ref Items[21], value); RaisePropertyChanged("N22Color"); } }
            [DisplayName("23차")]
            public double? N23 { get { return Items[22]; } set { SetValue(ref Items[22], value); RaisePropertyChanged("N23Color"); } }
            [DisplayName("24차")]
            public double? N24 { get { return Items[23]; } set { SetValue(ref Items[23], value); RaisePropertyChanged("N24Color"); } }
            [DisplayName("25차")]
            public double? N25 { get { return Items[24]; } set { SetValue(ref Items[24], value); RaisePropertyChanged("N25Color"); } }
            [DisplayName("26차")]
            public double? N26 { get { return Items[25]; } set { SetValue(ref Items[25], value); RaisePropertyChanged("N26Color"); } }
            [DisplayName("27차")]
            public double? N27 { get { return Items[26]; } set { SetValue(ref Items[26], value); RaisePropertyChanged("N27Color"); } }
            [DisplayName("28차")]
            public double? N28 { get { return Items[27]; } set { SetValue(ref Items[27], value); RaisePropertyChanged("N28Color"); } }
            [DisplayName("29차")]
            public double? N29 { get { return Items[28]; } set { SetValue(ref Items[28], value); RaisePropertyChanged("N29Color"); } }
            [DisplayName("30차")]
            public double? N30 { get { return Items[29]; } set { SetValue(ref Items[29], value); RaisePropertyChanged("N30Color"); } }

            /// <summary>
            /// Cell background: Lavender when empty, Honeydew below 1000, and White otherwise.
            /// </summary>
            public Brush N01Color => N01 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N02Color => N02 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N03Color => N03 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N04Color => N04 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N05Color => N05 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N06Color => N06 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N07Color => N07 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N08Color => N08 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N09Color => N09 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N10Color => N10 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N11Color => N11 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N12Color => N12 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N13Color => N13 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N14Color => N14 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N15Color => N15 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N16Color => N16 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N17Color => N17 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N18Color => N18 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N19Color => N19 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N20Color => N20 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N21Color => N21 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N22Color => N22 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N23Color => N23 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N24Color => N24 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N25Color => N25 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N26Color => N26 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N27Color => N27 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N28Color => N28 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N29Color => N29 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };
            public Brush N30Color => N30 switch
            {
                null => Brushes.Lavender,
                < 1000 => Brushes.Honeydew,
                _ => Brushes.White
            };

            /// <summary>
            /// Length of the leading run of non-null stakes, so [1000, null, 3000] has Count 1 and
            /// the 3000 is never used.
            /// </summary>
            [Browsable(false)]
            public int Count { get { return Items.TakeWhile(w => w != null).Count(); } }
            /// <summary>
            /// Returns null at or past Count, which NextAmount turns into 0.
            /// </summary>
            [Browsable(false)]
            public double? this[int index] { get { if (index >= Count) return null; return Items[index]; } }
        }
    }
}
