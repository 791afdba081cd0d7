/*
 * Runs a pattern-driven betting strategy: each round it matches the end of the shoe's result
 * string against an ordered list of pattern-to-bet rules. It stakes an amount taken from a grid of
 * stage rows and layer cells. CanBetting places at most one bet per game id and queues it in
 * BetsHist. VerifyBett dequeues that bet, settles it against the dealt result, adds to Profit and
 * moves LevStep and WinLayer, which NextAmount reads for the next stake. Settings live in one
 * TaltalinViewModel; ShowOptionDialog edits a copy in a PropertyTools dialog and writes back only
 * on OK.
 */
using Evolution;
using Evolution.EvoTypes.Common;
using PropertyTools;
using PropertyTools.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace Evolution
{


    /// <summary>
    /// Keeps all settings in the model field; LevStep, LevLayer, WinLayer, BetsHist, Profit and
    /// Round are inherited, and the methods below read and change them.
    /// </summary>
    public class BettPatternGsheet : BettPatternBase, IBettPattern
    {
        public const string PT = "g서식";

        public override string PatternType { get { return PT; } }

        /// <summary>
        /// Number of amount cells per stage row. Items arrays, the N01 to N30 properties and
        /// AmtColumns all assume 30: a smaller value makes the higher N getters index past Items,
        /// and a larger one makes columns name properties that do not exist.
        /// </summary>
        internal static int LSize = 30;

        /// <summary>
        /// Editable settings shown in the property dialog; its IDataErrorInfo part validates only
        /// the pattern text.
        /// </summary>
        public class TaltalinViewModel : Observable, System.ComponentModel.IDataErrorInfo
        {
            /// <summary>
            /// Rules are joined by colons, and each is a history suffix, a dash and the side to
            /// bet. Longer suffixes come first because GetNextBet takes the first rule that
            /// matches.
            /// </summary>
            private string ptnPb = "PBBPBP-B:BPPBPB-P:PBBPB-B:BPPBP-P:PBBP-P:BPPB-B:PB-P:BP-B:P-P:B-B";

            [Category("설정"), DisplayName("패턴"), AutoUpdateText]
            [Font("Arial", double.NaN, 500, FontSize = 16)]
            public string PtnPb
            {
                get { return ptnPb;  }
                set
                {
                    // Stores the text in upper case, so p or b typed in the dialog still match the
                    // upper-case shoe letters; a null value stays null.
                    SetValue(ref ptnPb, value?.ToUpper());
                }
            }

            /// <summary>
            /// One row per stage; the cells of a row are the stakes for successive layers within
            /// that stage.
            /// </summary>
            private List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();

            [Category("설정"), DisplayName("금액")]
            [Height(500, 300, 900)]
            [ColumnsProperty("AmtColumns")]
            public List<TaltalinViewAmt> Amounts
            {
                get { return amounts;  }
                set { SetValue(ref amounts, value); }
            }


            /// <summary>
            /// When set, a miss clears WinLayer, so VerifyBett always moves up a stage instead of
            /// removing a recorded hit.
            /// </summary>
            [Category("설정"), DisplayName("미적중시 다음단계")]
            public bool StepLoss { get => stepLoss; set => SetValue(ref stepLoss, value); }
            private bool stepLoss;

            /// <summary>
            /// When set, a hit while Utils.GameProfit is positive sends the strategy back to the
            /// first stage.
            /// </summary>
            [Category("설정"), DisplayName("수익시 1차수만 베팅")]
            public bool IsPlusProftBet { get => isPlusProftBet; set => SetValue(ref isPlusProftBet, value); }
            private bool isPlusProftBet;

            /// <summary>
            /// When set, CanBetting swaps a matched P and B before staking.
            /// </summary>
            [Category("설정"), DisplayName("역베팅")]
            public bool Reverse { get => reverse; set => SetValue(ref reverse, value); }
            private bool reverse;

            /// <summary>
            /// Builds one grid column per cell, whose first argument names the properties N01 to
            /// N30, with headers from 1차 to 30차, so each column binds to one cell of a row.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable.Range(1, LSize).Select((i) => new Column($"N{i:00}", $"{i}차", "#,##0.##########", "80", 'R', false, $"N{i:00}")).ToArray();

            /// <summary>
            /// The pattern passes when it is one or more of P, B or T, a dash and one side letter,
            /// with further rules joined by colons. For example, PB-P:BP-B passes, while PB-P: and
            /// PBP fail.
            /// </summary>
            [Browsable(false)]
            string System.ComponentModel.IDataErrorInfo.this[string columnName]
            {
                get
                {
                    string error = null;
                    switch (columnName)
                    {
                        case nameof(this.PtnPb):
                            error = System.Text.RegularExpressions.Regex.IsMatch(this.PtnPb, @"^[PBT]+-[PBT](:[PBT]+-[PBT])*$") ? null : "P-P:B-B:PB-P와 같은 패턴 형식을 입력하세요.";
                            break;
                        default:
                            error = null;
                            break;
                    }
                    return error;
                }
            }

            /// <summary>
            /// Returns the pattern's error as the overall error, so it is non-null exactly when the
            /// pattern text fails validation.
            /// </summary>
            string System.ComponentModel.IDataErrorInfo.Error
            {
                get { return (this as System.ComponentModel.IDataErrorInfo)["PtnPb"]; }
            }
        }



        /// <summary>
        /// One stage row of up to LSize optional stakes, where a null cell means no stake at that
        /// layer.
        /// </summary>
        public class TaltalinViewAmt : Observable
        {
            internal double?[] Items { get; private set; }
            public TaltalinViewAmt()
            {
                // Starts with all cells empty, so a fresh row has Count zero.
                this.Items = new double?[LSize];
            }
            /// <summary>
            /// Copies up to LSize values and pads the rest with null. For example, a 3-value array
            /// gives 3 stakes and 27 empty cells, and a 35-value array is cut to 30.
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
            /// Each N property reads and writes one Items slot by ref, then raises change for its
            /// matching color property so listeners see the new shade along with the value.
            /// </summary>
            [DisplayName("1차")]
            public double? N01 { get => Items[0]; set { SetValue(ref Items[0], value); RaisePropertyChanged(nameof(N01Color)); } }

            [DisplayName("2차")]
            public double? N02 { get => Items[1]; set { SetValue(ref Items[1], value); RaisePropertyChanged(nameof(N02Color)); } }

            [DisplayName("3차")]
            public double? N03 { get => Items[2]; set { SetValue(ref Items[2], value); RaisePropertyChanged(nameof(N03Color)); } }

            [DisplayName("4차")]
            public double? N04 { get => Items[3]; set { SetValue(ref Items[3], value); RaisePropertyChanged(nameof(N04Color)); } }

            [DisplayName("5차")]
            public double? N05 { get => Items[4]; set { SetValue(ref Items[4], value); RaisePropertyChanged(nameof(N05Color)); } }

            [DisplayName("6차")]
            public double? N06 { get => Items[5]; set { SetValue(ref Items[5], value); RaisePropertyChanged(nameof(N06Color)); } }

            [DisplayName("7차")]
            public double? N07 { get => Items[6]; set { SetValue(ref Items[6], value); RaisePropertyChanged(nameof(N07Color)); } }

            [DisplayName("8차")]
            public double? N08 { get => Items[7]; set { SetValue(ref Items[7], value); RaisePropertyChanged(nameof(N08Color)); } }

            [DisplayName("9차")]
            public double? N09 { get => Items[8]; set { SetValue(ref Items[8], value); RaisePropertyChanged(nameof(N09Color)); } }

            [DisplayName("10차")]
            public double? N10 { get => Items[9]; set { SetValue(ref Items[9], value); RaisePropertyChanged(nameof(N10Color)); } }

            [DisplayName("11차")]
            public double? N11 { get => Items[10]; set { SetValue(ref Items[10], value); RaisePropertyChanged(nameof(N11Color)); } }

            [DisplayName("12차")]
            public double? N12 { get => Items[11]; set { SetValue(ref Items[11], value); RaisePropertyChanged(nameof(N12Color)); } }

            [DisplayName("13차")]
            public double? N13 { get => Items[12]; set { SetValue(ref Items[12], value); RaisePropertyChanged(nameof(N13Color)); } }

            [DisplayName("14차")]
            public double? N14 { get => Items[13]; set { SetValue(ref Items[13], value); RaisePropertyChanged(nameof(N14Color)); } }

            [DisplayName("15차")]
            public double? N15 { get => Items[14]; set { SetValue(ref Items[14], value); RaisePropertyChanged(nameof(N15Color)); } }

            [DisplayName("16차")]
            public double? N16 { get => Items[15]; set { SetValue(ref Items[15], value); RaisePropertyChanged(nameof(N16Color)); } }

            [DisplayName("17차")]
            public double? N17 { get => Items[16]; set { SetValue(ref Items[16], value); RaisePropertyChanged(nameof(N17Color)); } }

            [DisplayName("18차")]
            public double? N18 { get => Items[17]; set { SetValue(ref Items[17], value); RaisePropertyChanged(nameof(N18Color)); } }

            [DisplayName("19차")]
            public double? N19 { get => Items[18]; set { SetValue(ref Items[18], value); RaisePropertyChanged(nameof(N19Color)); } }

            [DisplayName("20차")]
            public double? N20 { get => Items[19]; set { SetValue(ref Items[19], value); RaisePropertyChanged(nameof(N20Color)); } }

            [DisplayName("21차")]
            public double? N21 { get => Items[20]; set { SetValue(ref Items[20], value); RaisePropertyChanged(nameof(N21Color)); } }

            [DisplayName("22차")]
            public double? N22 { get => Items[21]; set { SetValue(ref Items[21], value); RaisePropertyChanged(nameof(N22Color)); } }

            [DisplayName("23차")]
            public double? N23 { get => Items[22]; set { SetValue(ref Items[22], value); RaisePropertyChanged(nameof(N23Color)); } }

            [DisplayName("24차")]
            public double? N24 { get => Items[23]; set { SetValue(ref Items[23], value); RaisePropertyChanged(nameof(N24Color)); } }

            [DisplayName("25차")]
            public double? N25 { get => Items[24]; set { SetValue(ref Items[24], value); RaisePropertyChanged(nameof(N25Color)); } }

            [DisplayName("26차")]
            public double? N26 { get => Items[25]; set { SetValue(ref Items[25], value); RaisePropertyChanged(nameof(N26Color)); } }

            [DisplayName("27차")]
            public double? N27 { get => Items[26]; set { SetValue(ref Items[26], value); RaisePropertyChanged(nameof(N27Color)); } }

            [DisplayName("28차")]
            public double? N28 { get => Items[27]; set { SetValue(ref Items[27], value); RaisePropertyChanged(nameof(N28Color)); } }

            [DisplayName("29차")]
            public double? N29 { get => Items[28]; set { SetValue(ref Items[28], value); RaisePropertyChanged(nameof(N29Color)); } }

            [DisplayName("30차")]
            public double? N30 { get => Items[29]; set { SetValue(ref Items[29], value); RaisePropertyChanged(nameof(N30Color)); } }


            /// <summary>
            /// Counts only the leading non-null cells. For example, 1000, 2000, empty, 5000 gives
            /// 2, so the indexer never returns the 5000.
            /// </summary>
            [Browsable(false)]
            public int Count { get { return Items.TakeWhile((w) => w != null).Count(); } }

            /// <summary>
            /// Empty cells map to Lavender, values of 1000 or more to White, and smaller values to
            /// Honeydew.
            /// </summary>
            public System.Windows.Media.Brush N01Color { get => N01 == null ? Brushes.Lavender : N01 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N02Color { get => N02 == null ? Brushes.Lavender : N02 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N03Color { get => N03 == null ? Brushes.Lavender : N03 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N04Color { get => N04 == null ? Brushes.Lavender : N04 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N05Color { get => N05 == null ? Brushes.Lavender : N05 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N06Color { get => N06 == null ? Brushes.Lavender : N06 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N07Color { get => N07 == null ? Brushes.Lavender : N07 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N08Color { get => N08 == null ? Brushes.Lavender : N08 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N09Color { get => N09 == null ? Brushes.Lavender : N09 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N10Color { get => N10 == null ? Brushes.Lavender : N10 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N11Color { get => N11 == null ? Brushes.Lavender : N11 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N12Color { get => N12 == null ? Brushes.Lavender : N12 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N13Color { get => N13 == null ? Brushes.Lavender : N13 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N14Color { get => N14 == null ? Brushes.Lavender : N14 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N15Color { get => N15 == null ? Brushes.Lavender : N15 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N16Color { get => N16 == null ? Brushes.Lavender : N16 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N17Color { get => N17 == null ? Brushes.Lavender : N17 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N18Color { get => N18 == null ? Brushes.Lavender : N18 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N19Color { get => N19 == null ? Brushes.Lavender : N19 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N20Color { get => N20 == null ? Brushes.Lavender : N20 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N21Color { get => N21 == null ? Brushes.Lavender : N21 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N22Color { get => N22 == null ? Brushes.Lavender : N22 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N23Color { get => N23 == null ? Brushes.Lavender : N23 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N24Color { get => N24 == null ? Brushes.Lavender : N24 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N25Color { get => N25 == null ? Brushes.Lavender : N25 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N26Color { get => N26 == null ? Brushes.Lavender : N26 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N27Color { get => N27 == null ? Brushes.Lavender : N27 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N28Color { get => N28 == null ? Brushes.Lavender : N28 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N29Color { get => N29 == null ? Brushes.Lavender : N29 >= 1000 ? Brushes.White : Brushes.Honeydew; }
            public System.Windows.Media.Brush N30Color { get => N30 == null ? Brushes.Lavender : N30 >= 1000 ? Brushes.White : Brushes.Honeydew; }

            
            /// <summary>
            /// Returns null for any index at or past Count, so cells after the first gap are
            /// treated as absent.
            /// </summary>
            [Browsable(false)]
            public double? this[int index] { get {
                    if (index >= Count)
                    {
                        return null;
                    }
                    return Items[index];
                } }
        }

        /// <summary>
        /// Single settings object behind every wrapper property; ShowOptionDialog overwrites its
        /// values only when the dialog is confirmed.
        /// </summary>
        readonly TaltalinViewModel model = new TaltalinViewModel();

        public BettPatternGsheet(string patternName) : base(patternName)
        {

        }

        /// <summary>
        /// Looks up the stake at row LevStep, cell LevLayer. It returns 0 when the stage is past
        /// the last row, when the layer is at or past the row's Count, or when the lookup throws.
        /// For example, rows [1000, 2000] and [3000] with LevStep 0 and LevLayer 1 give 2000, and
        /// LevStep 2 gives 0.
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    if (MaxLevStep <= LevStep)
                    {
                        return 0;
                    }
                    var levAmounts = model.Amounts[LevStep];
                    if (levAmounts.Count <= LevLayer)
                    {
                        return 0;
                    }
                    return levAmounts[LevLayer].GetValueOrDefault() ;
                }
                catch (Exception e)
                {
                    Console.WriteLine($"[ ERROR ] {e}");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Number of usable layers in the current stage row, or 0 when LevStep is past the rows;
        /// Newtonsoft.Json skips it when serializing.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public override int MaxLayer
        {
            get
            {
                if (model.Amounts.Count <= LevStep)
                {
                    return 0;
                }
                return model.Amounts[LevStep].Count;
            }
        }

        /// <summary>
        /// Count of stage rows; VerifyBett wraps LevStep to 0 when a miss pushes it to this value.
        /// </summary>
        internal int MaxLevStep
        {
            get
            {
                return model.Amounts.Count;
            }
        }

        /// <summary>
        /// Exposes the grid as plain arrays, each row cut at its first empty cell. Setting it
        /// rebuilds the rows through the padding constructor, so a get followed by a set drops any
        /// values after a gap.
        /// </summary>
        public double?[][] Amounts
        {
            get
            {
                return model.Amounts.Select(s => s.Items.TakeWhile(w => w != null).ToArray()).ToArray();
            }
            set
            {
                model.Amounts = value.Select(s => new TaltalinViewAmt(s)).ToList();
            }
        }

        public string PtnPb
        {
            get
            {
                return model.PtnPb;
            }
            set
            {
                model.PtnPb = value;
            }
        }

        public bool StepLoss
        {
            get
            {
                return model.StepLoss;
            }
            set
            {
                model.StepLoss = value;
            }
        }

        public bool IsPlusProftBet
        {
            get
            {
                return model.IsPlusProftBet;
            }
            set
            {
                model.IsPlusProftBet = value;
            }
        }



        public override bool Reverse { get { return model.Reverse; } set { model.Reverse = value; } }
        /// <summary>
        /// Splits the pattern text into rules and drops any rule that does not split into exactly
        /// two parts on the dash. It returns the side of the first rule whose suffix ends the shoe
        /// string, or null if none does. With the default rules and shoe BPPBPB, the second rule
        /// BPPBPB-P is the first match and P is returned; with shoe PB, PB-P wins before the later
        /// B-B.
        /// </summary>
        public string GetNextBet(string shoe)
        {
            var ptnL = PtnPb.Split(':').ToList();
            if (ptnL == null || ptnL.Count == 0) return null;

            var list = ptnL.Select(s => {
                var p = s.Split('-');
                if (p.Length != 2) return null;
                return new PtnBet<string, string>(p[0], p[1]);
                }).Where(w => w != null).ToList();


            // Each suffix is used as a regular expression anchored at the end with $; rule order
            // decides between overlapping suffixes.
            var ns= list.Where(p => Regex.IsMatch(shoe, p.ptn + "$")).FirstOrDefault();
            return ns?.bet;
        }
        /// <summary>
        /// Game id of the last round CanBetting handled, used to allow at most one decision per
        /// game.
        /// </summary>
        private string prgid = "";

        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                // A repeat call for the same game id only reports the stage text and places
                // nothing.
                if (prgid == gid)
                {
                    return (null, $"단계:{LevStep+1}");

                }
                var tn = Utils.Tn(tid);

                // Drops any unsettled bet, so at most one bet waits for VerifyBett.
                BetsHist.Clear();

                var shoe = opt.ValueAs<string>("Shoe","");

                var bettingAmount = NextAmount;
                // Ties are removed before matching, so a shoe PTB is matched as PB.
                var ptnBet = GetNextBet(shoe.Replace("T", ""));
                if (Reverse)
                {
                    switch (ptnBet)
                    {
                        case "P": ptnBet = "B"; break;
                        case "B": ptnBet = "P"; break;
                    }
                }
                // Any value other than P or B, including no match, gives no bet for this game.
                BetsState state = ptnBet switch
                {
                    "P" => BetsState.CreatePlayer(bettingAmount),
                    "B" => BetsState.CreateBanker(bettingAmount),
                    _ => null,
                };

                // Marks the game handled even when nothing is bet, so the pattern is not rechecked
                // for the same game.
                if (state == null)
                {
                    prgid = gid;
                    return (null, $"단계:{LevStep + 1}");
                }

                state.IsReal = opt.ValueAs<bool>("IsReal");
                state.Betting = ptnBet;
                prgid = gid;

                Console.WriteLine($"[ {tn} ] {Utils.VtPBT(ptnBet)} {ptnBet} Betting => {bettingAmount} \u001b[33m({PatternName})");


                // Queued for VerifyBett, which dequeues it when the result arrives.
                BetsHist.Enqueue(state);
                return (state, $"단계:{LevStep + 1}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - CanBetting ] {ex}");
            }
            // Reached only after an exception; the game is still marked handled, and the text adds
            // the layer number.
            prgid = gid;
            return (null, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");
        }

        /// <summary>
        /// Settles the single queued bet and moves the counters: a hit pushes onto WinLayer, and a
        /// miss either moves up a stage or removes a recorded hit. The exec flag is false only when
        /// an exception is caught.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            try
            {
                bool isLose = false;
                // Nothing was bet on this game, so there is nothing to settle and no counter
                // changes.
                if (BetsHist.Count == 0)
                {
                    return (true, false);

                }
                var tn = Utils.Tn(tid);

                var bet = BetsHist.Dequeue();
                bet.Verify(dealt);


                // An unsettled bet or a tie leaves the stage, layers and Profit unchanged.
                if (bet.Result == null) return (true, false);
                if (bet.Result == 0)
                {
                    Console.WriteLine($"[ { tn } ] \u001b[100m>>> Tie");
                    return (true, false);
                }
                bool isHit;
                if (bet.Result == 1)
                {
                    isHit = true;
                    Console.WriteLine($"[ {tn} ] \u001b[32m>>> Win!! {bet.Amount} => {bet.Payoff} ({PatternName})");
                }
                else if (bet.Result == -1)
                {
                    isHit = false;
                    Console.WriteLine($"[ {tn} ] \u001b[31m>>> Lose... {bet.Amount} => 0 ({PatternName})");
                }
                else
                {
                    // Any other result value is counted as a miss for the stage logic below.
                    isHit = false;
                    Console.WriteLine($"[ ERROR ]\u001b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }

                // Net gain of this bet. For example, a stake of 1000 with a payoff of 2000 adds
                // 1000 to Profit.
                var payOff = bet.Payoff - bet.Amount;
                Profit += payOff;
                Console.WriteLine($"[ ! {tn} ] 손익 = {Profit} | {PatternName}");

                if (isHit)
                {

                    // Profit goal reached: the strategy returns to stage one with no recorded hits
                    // and skips the normal layer step.
                    if (IsPlusProftBet && Utils.GameProfit > 0)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} | 목표달성 ] \u001b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                    else
                    {
                        WinLayer.Push(true);
                        Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep+1} | {LevLayer+1}차");

                        // When LevLayer has reached MaxLayer for the current row, the row is
                        // finished and the strategy restarts from stage one.
                        if (LevLayer >= MaxLayer)
                        {
                            WinLayer.Clear();
                            LevStep = 0;
                            Console.WriteLine($"[ {tn} | 목표달성 ] \u001b[46;37m 단계 초기화 {LevStep + 1}");

                        }
                    }
                }
                else
                {
                    isLose = true;
                    if (StepLoss)
                    {
                        WinLayer.Clear();
                    }

                    // With no recorded hits, the miss moves to the next stage; otherwise it
                    // removes one recorded hit and stays in the same stage.
                    if (WinLayer.Count() == 0)
                    {
                        LevStep++;
                        Console.WriteLine($"[ {tn} | 미적 ] \u001b[31m▲\u001b[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        WinLayer.Pop();
                        Console.WriteLine($"[ {tn} | 미적 ] \u001b[34m▼\u001b[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");

                    }

                    // For example, with three rows, a miss at LevStep 2 with no hits makes it 3,
                    // which equals MaxLevStep, so it wraps to 0.
                    if (LevStep >= MaxLevStep)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]\u001b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }
                Console.WriteLine($"[ { tn } ] 게임단계 =>> { LevStep+1}단\t (MAX:{MaxLevStep}) ");

                return (true, isLose);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {ex}");
            }
            return (false, false);
        }

        /// <summary>
        /// Called on a shoe change. Counters reset only when the ResetWhenBurn option is true;
        /// otherwise the stage and hits carry into the new shoe.
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");

            if (opt.ValueAs<bool>("ResetWhenBurn"))
            {
                Round = 0;
                LevStep = 0;
                WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }




        /// <summary>
        /// Fills a fresh view model from the current settings, shows it in a modal PropertyTools
        /// dialog and copies the values back only when the dialog returns true; the dialog result
        /// is passed back to the caller.
        /// </summary>
        public override bool? ShowOptionDialog()
        {
            var viewModel = new TaltalinViewModel();

            viewModel.PtnPb = model.PtnPb;
            // Copies the rows, so the dialog does not work on the model's own row objects.
            viewModel.Amounts = model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList();
            viewModel.StepLoss = model.StepLoss;
            viewModel.Reverse = model.Reverse;
            viewModel.IsPlusProftBet = model.IsPlusProftBet;

            var app = Application.Current;
            var dlg = new PropertyTools.Wpf.PropertyDialog
            {
                Title = PatternName,
                Owner = app.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Resources = Application.Current.Resources,
                Background = app.FindResource("MaterialDesignPaper") as Brush,
                MinWidth = 300,
                Width = 300,
                PropertyControl = { ControlFactory = CustomControlFactory.Instance, 
                    TabVisibility = PropertyTools.Wpf.TabVisibility.Collapsed,
                    SelectedObject = viewModel
                }
            };

            var result = dlg.ShowDialog();
            if (result == true)
            {
                model.PtnPb = viewModel.PtnPb;
                // Rows with every cell empty are dropped, so MaxLevStep counts only stages with at
                // least one amount. A kept row whose first cell is empty still has Count zero, so
                // NextAmount returns 0 at that stage.
                model.Amounts = viewModel.Amounts.Where(w => w.Items.Any(b => b != null)).ToList();
                model.StepLoss = viewModel.StepLoss;
                model.Reverse = viewModel.Reverse;
                model.IsPlusProftBet = viewModel.IsPlusProftBet;
            }

            return result;
        }
    }
}
