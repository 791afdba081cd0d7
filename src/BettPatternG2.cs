/*
 * Chooses a side and a stake for each game from the recent shoe and a table of amounts, then moves
 * through that table as bets are settled. CanBetting reads the shoe and asks GetNextBet for the
 * first user pattern matching its end. Reverse may swap the side. NextAmount reads the table cell
 * at row LevStep and column LevLayer, and the bet is queued in BetsHist. VerifyBett dequeues that
 * bet, settles it, adds to Profit and moves LevStep and WinLayer. All settings live in one
 * TaltalinViewModel, which ShowOptionDialog edits on a copy and the forwarding properties expose; per
 * game, CanBetting must run before VerifyBett.
 */
namespace Evolution
{
    using Newtonsoft.Json;
    using EvoTypes.Common;
    using PropertyTools;
    using PropertyTools.Wpf;
    using PropertyTools.DataAnnotations;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Media;

    /// <summary>
    /// Pattern strategy of type G2; the base-class members LevStep, LevLayer, WinLayer, BetsHist,
    /// Profit and Round carry its progress between calls.
    /// </summary>
    public class BettPatternG2 : BettPatternBase, IBettPattern
    {
        /// <summary>
        /// Returned by PatternType to identify this strategy kind.
        /// </summary>
        public const string PT = "G2";

        /// <summary>
        /// Number of stake cells per table row; it sizes every Items array and the grid columns,
        /// and because N01 to N30 index Items directly it has to stay 30.
        /// </summary>
        internal static int LSize = 30;
        /// <summary>
        /// Live settings read by NextAmount, GetNextBet, VerifyBett and the forwarding properties;
        /// ShowOptionDialog replaces its values only when the dialog is confirmed.
        /// </summary>
        TaltalinViewModel model = new TaltalinViewModel();
        /// <summary>
        /// Holds the dialog's editable settings and reports errors for the pattern text through
        /// IDataErrorInfo.
        /// </summary>
        public class TaltalinViewModel : Observable, System.ComponentModel.IDataErrorInfo
        {
            [Browsable(false)]
            [Category("설정")]
            [DisplayName("패턴")]
            [AutoUpdateText]
            [Font("Arial", Double.NaN, 500, FontSize = 16)]
            public string PtnPb
            {
                get { return ptnPb; }
                // Upper-casing on set lets lowercase input pass the P/B/T check and the matching
                // in GetNextBet; a null value stays null.
                set { SetValue(ref ptnPb, value?.ToUpper(), "PtnPb"); }
            }

            /// <summary>
            /// Each list entry is one step (row) of the table, and its cells are the stakes for
            /// layers 1 to 30, shown through the columns from AmtColumns.
            /// </summary>
            [Category("설정")]
            [DisplayName("금액")]
            [Height(500, 300, 900)]
            [ColumnsProperty("AmtColumns")]
            public List<TaltalinViewAmt> Amounts
            {
                get { return amounts; }
                set { SetValue(ref amounts, value, "Amounts"); }
            }

            /// <summary>
            /// When set, a loss clears WinLayer first, so every loss moves to the next step instead
            /// of undoing a win.
            /// </summary>
            [Category("설정")]
            [DisplayName("미적중시 다음단계")]
            public bool StepLoss
            {
                get { return stepLoss; }
                set { SetValue(ref stepLoss, value, "StepLoss"); }
            }

            /// <summary>
            /// When set, a win while Utils.GameProfit is above zero sends the table back to the
            /// first step.
            /// </summary>
            [Category("설정")]
            [DisplayName("수익시 1차수만 베팅")]
            public bool IsPlusProftBet
            {
                get { return isPlusProftBet; }
                set { SetValue(ref isPlusProftBet, value, "IsPlusProftBet"); }
            }

            /// <summary>
            /// Swaps P and B on the side chosen by the pattern.
            /// </summary>
            [Category("설정")]
            [DisplayName("역베팅")]
            public bool Reverse
            {
                get { return reverse; }
                set { SetValue(ref reverse, value, "Reverse"); }
            }

            /// <summary>
            /// Entries run from the longest run to the shortest, which matters because GetNextBet
            /// takes the first entry that matches.
            /// </summary>
            private string ptnPb = "PBBPPBPPP-B:PBBPPBPP-B:PBBPPBP-B:PBBPPB-B:PBBPP-P:PBBP-B:PBB-B:PB-P";
            private bool stepLoss = false;
            private bool isPlusProftBet = false;
            private bool reverse = false;
            List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();

            #region Columns
            /// <summary>
            /// One grid column per cell property, bound by name to N01 to N30 and headed with the
            /// layer number.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = Enumerable
                      .Range(1, LSize)
                      .Select(i => new Column($"N{i:00}",
                                              $"{i}차",
                                              "#,##0.##########",
                                              "80",
                                              'R',
                                              false,
                                              $"N{i:00}"))
                      .ToArray();
            #endregion

            /// <summary>
            /// Only PtnPb is checked: it must be one or more entries made of run letters, a hyphen
            /// and a single bet letter, joined by colons and using only P, B and T. For example
            /// PB-P:BB-B passes, while PB-P: or PB-PB fails; every other column returns null,
            /// meaning no error.
            /// </summary>
            [Browsable(false)]
            string System.ComponentModel.IDataErrorInfo.this[string columnName] { get { return columnName == nameof(PtnPb) ? !Regex.IsMatch(PtnPb, @"^[PBT]+-[PBT](:[PBT]+-[PBT])*$") ? "P-P:B-B:PB-P와 같은 패턴 형식을 입력하세요." : null : null; } }
            /// <summary>
            /// Reports the same message as the PtnPb check, so the object as a whole is invalid
            /// exactly when the pattern is.
            /// </summary>
            string System.ComponentModel.IDataErrorInfo.Error { get { return ((System.ComponentModel.IDataErrorInfo)this)[nameof(PtnPb)]; } }
        }

        /// <summary>
        /// One step of the stake table: a fixed array of LSize nullable cells, with one bindable
        /// property per cell.
        /// </summary>
        public class TaltalinViewAmt : Observable
        {
            public TaltalinViewAmt()
            {
                Items = new double?[LSize];
            }
            /// <summary>
            /// Copies up to LSize values and pads the rest with null, so {1000, 2000} gives two
            /// cells followed by 28 nulls, and any values past the thirtieth are dropped.
            /// </summary>
            public TaltalinViewAmt(double?[] items)
            {
                Items = new double?[LSize];
                for (var i = 0; i < LSize; i++)
                {
                    if (items.Length > i)
                        Items[i] = items[i];
                    else
                        Items[i] = null;

                }
            }
            /// <summary>
            /// The N properties pass these elements by reference to SetValue, so grid edits write
            /// into this array.
            /// </summary>
            internal double?[] Items { get; private set; }

            #region Amount columns
            /// <summary>
            /// Each setter also raises the matching color property so the cell background follows
            /// its value.
            /// </summary>
            [DisplayName("1차")]
            public double? N01 { get { return Items[0]; } set { SetValue(ref Items[0], value, "N01"); RaisePropertyChanged("N01Color"); } }
            [DisplayName("2차")]
            public double? N02 { get { return Items[1]; } set { SetValue(ref Items[1], value, "N02"); RaisePropertyChanged("N02Color"); } }
            [DisplayName("3차")]
            public double? N03 { get { return Items[2]; } set { SetValue(ref Items[2], value, "N03"); RaisePropertyChanged("N03Color"); } }
            [DisplayName("4차")]
            public double? N04 { get { return Items[3]; } set { SetValue(ref Items[3], value, "N04"); RaisePropertyChanged("N04Color"); } }
            [DisplayName("5차")]
            public double? N05 { get { return Items[4]; } set { SetValue(ref Items[4], value, "N05"); RaisePropertyChanged("N05Color"); } }
            [DisplayName("6차")]
            public double? N06 { get { return Items[5]; } set { SetValue(ref Items[5], value, "N06"); RaisePropertyChanged("N06Color"); } }
            [DisplayName("7차")]
            public double? N07 { get { return Items[6]; } set { SetValue(ref Items[6], value, "N07"); RaisePropertyChanged("N07Color"); } }
            [DisplayName("8차")]
            public double? N08 { get { return Items[7]; } set { SetValue(ref Items[7], value, "N08"); RaisePropertyChanged("N08Color"); } }
            [DisplayName("9차")]
            public double? N09 { get { return Items[8]; } set { SetValue(ref Items[8], value, "N09"); RaisePropertyChanged("N09Color"); } }
            [DisplayName("10차")]
            public double? N10 { get { return Items[9]; } set { SetValue(ref Items[9], value, "N10"); RaisePropertyChanged("N10Color"); } }
            [DisplayName("11차")]
            public double? N11 { get { return Items[10]; } set { SetValue(ref Items[10], value, "N11"); RaisePropertyChanged("N11Color"); } }
            [DisplayName("12차")]
            public double? N12 { get { return Items[11]; } set { SetValue(ref Items[11], value, "N12"); RaisePropertyChanged("N12Color"); } }
            [DisplayName("13차")]
            public double? N13 { get { return Items[12]; } set { SetValue(ref Items[12], value, "N13"); RaisePropertyChanged("N13Color"); } }
            [DisplayName("14차")]
            public double? N14 { get { return Items[13]; } set { SetValue(ref Items[13], value, "N14"); RaisePropertyChanged("N14Color"); } }
            [DisplayName("15차")]
            public double? N15 { get { return Items[14]; } set { SetValue(ref Items[14], value, "N15"); RaisePropertyChanged("N15Color"); } }
            [DisplayName("16차")]
            public double? N16 { get { return Items[15]; } set { SetValue(ref Items[15], value, "N16"); RaisePropertyChanged("N16Color"); } }
            [DisplayName("17차")]
            public double? N17 { get { return Items[16]; } set { SetValue(ref Items[16], value, "N17"); RaisePropertyChanged("N17Color"); } }
            [DisplayName("18차")]
            public double? N18 { get { return Items[17]; } set { SetValue(ref Items[17], value, "N18"); RaisePropertyChanged("N18Color"); } }
            [DisplayName("19차")]
            public double? N19 { get { return Items[18]; } set { SetValue(ref Items[18], value, "N19"); RaisePropertyChanged("N19Color"); } }
            [DisplayName("20차")]
            public double? N20 { get { return Items[19]; } set { SetValue(ref Items[19], value, "N20"); RaisePropertyChanged("N20Color"); } }
            [DisplayName("21차")]
            public double? N21 { get { return Items[20]; } set { SetValue(ref Items[20], value, "N21"); RaisePropertyChanged("N21Color"); } }
            [DisplayName("22차")]
            public double? N22 { get { return Items[21]; } set { SetValue(ref Items[21], value, "N22"); RaisePropertyChanged("N22Color"); } }
            [DisplayName("23차")]
            public double? N23 { get { return Items[22]; } set { SetValue(ref Items[22], value, "N23"); RaisePropertyChanged("N23Color"); } }
            [DisplayName("24차")]
            public double? N24 { get { return Items[23]; } set { SetValue(ref Items[23], value, "N24"); RaisePropertyChanged("N24Color"); } }
            [DisplayName("25차")]
            public double? N25 { get { return Items[24]; } set { SetValue(ref Items[24], value, "N25"); RaisePropertyChanged("N25Color"); } }
            [DisplayName("26차")]
            public double? N26 { get { return Items[25]; } set { SetValue(ref Items[25], value, "N26"); RaisePropertyChanged("N26Color"); } }
            [DisplayName("27차")]
            public double? N27 { get { return Items[26]; } set { SetValue(ref Items[26], value, "N27"); RaisePropertyChanged("N27Color"); } }
            [DisplayName("28차")]
            public double? N28 { get { return Items[27]; } set { SetValue(ref Items[27], value, "N28"); RaisePropertyChanged("N28Color"); } }
            [DisplayName("29차")]
            public double? N29 { get { return Items[28]; } set { SetValue(ref Items[28], value, "N29"); RaisePropertyChanged("N29Color"); } }
            [DisplayName("30차")]
            public double? N30 { get { return Items[29]; } set { SetValue(ref Items[29], value, "N30"); RaisePropertyChanged("N30Color"); } }

            /// <summary>
            /// Cell background: empty cells are Lavender, values under 1000 are Honeydew and all
            /// others are White; for example 500 is Honeydew and 1000 is White.
            /// </summary>
            public Brush N01Color => N01 is null ? Brushes.Lavender : N01 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N02Color => N02 is null ? Brushes.Lavender : N02 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N03Color => N03 is null ? Brushes.Lavender : N03 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N04Color => N04 is null ? Brushes.Lavender : N04 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N05Color => N05 is null ? Brushes.Lavender : N05 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N06Color => N06 is null ? Brushes.Lavender : N06 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N07Color => N07 is null ? Brushes.Lavender : N07 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N08Color => N08 is null ? Brushes.Lavender : N08 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N09Color => N09 is null ? Brushes.Lavender : N09 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N10Color => N10 is null ? Brushes.Lavender : N10 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N11Color => N11 is null ? Brushes.Lavender : N11 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N12Color => N12 is null ? Brushes.Lavender : N12 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N13Color => N13 is null ? Brushes.Lavender : N13 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N14Color => N14 is null ? Brushes.Lavender : N14 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N15Color => N15 is null ? Brushes.Lavender : N15 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N16Color => N16 is null ? Brushes.Lavender : N16 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N17Color => N17 is null ? Brushes.Lavender : N17 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N18Color => N18 is null ? Brushes.Lavender : N18 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N19Color => N19 is null ? Brushes.Lavender : N19 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N20Color => N20 is null ? Brushes.Lavender : N20 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N21Color => N21 is null ? Brushes.Lavender : N21 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N22Color => N22 is null ? Brushes.Lavender : N22 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N23Color => N23 is null ? Brushes.Lavender : N23 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N24Color => N24 is null ? Brushes.Lavender : N24 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N25Color => N25 is null ? Brushes.Lavender : N25 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N26Color => N26 is null ? Brushes.Lavender : N26 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N27Color => N27 is null ? Brushes.Lavender : N27 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N28Color => N28 is null ? Brushes.Lavender : N28 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N29Color => N29 is null ? Brushes.Lavender : N29 < 1000 ? Brushes.Honeydew : Brushes.White;
            public Brush N30Color => N30 is null ? Brushes.Lavender : N30 < 1000 ? Brushes.Honeydew : Brushes.White;
            #endregion

            /// <summary>
            /// Counts only the leading run of non-null cells, so for cells 1000, null, 4000 the
            /// count is 1 and the 4000 is never staked.
            /// </summary>
            [Browsable(false)]
            public int Count { get { return Items.TakeWhile(w => w != null).Count(); } }
            /// <summary>
            /// Returns null for any index at or past Count, which hides every cell after the first
            /// gap.
            /// </summary>
            [Browsable(false)]
            public double? this[int index]
            {
                get
                {
                    if (index >= Count)
                        return null;
                    else
                        return Items[index];
                }
            }

        }

        public override string PatternType => PT;

        /// <summary>
        /// Stake for the current position, taken from row LevStep and column LevLayer. It yields 0
        /// when the step is past the last row, when the layer is at or past that row's Count, or
        /// when the read throws, as with a negative LevStep. With rows [[1000, 2000]] at step 0 it
        /// gives 2000 for layer 1 and 0 for layer 2.
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    if (MaxLevStep <= LevStep)
                        return 0;

                    var amt = model.Amounts[LevStep];
                    if (amt.Count <= LevLayer)
                        return 0;

                    return amt[LevLayer] ?? 0;
                }
                catch (Exception err)
                {
                    Console.WriteLine($"[ ERROR ] {err}");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Number of steps; VerifyBett wraps back to step 0 once LevStep reaches it.
        /// </summary>
        internal int MaxLevStep => model.Amounts.Count;

        /// <summary>
        /// Number of usable layers in the current step's row, or 0 when LevStep is past the table;
        /// VerifyBett compares LevLayer with it to decide that a step is complete.
        /// </summary>
        [JsonIgnore]
        public override int MaxLayer
        {
            get
            {
                if (model.Amounts.Count <= LevStep)
                    return 0;
                else
                    return model.Amounts[LevStep].Count;
            }
        }

        /// <summary>
        /// Plain-array form of the table. Reading trims each row to its leading non-null cells, and
        /// writing wraps each array in a new row padded to LSize, so a read followed by a write
        /// keeps the usable values.
        /// </summary>
        public double?[][] Amounts
        {
            get
            {
                return model.Amounts.Select(s => s.Items.TakeWhile(w => w != null).ToArray()).ToArray();
            }
            set
            {
                model.Amounts = value
                    .Select(s => new TaltalinViewAmt(s))
                    .ToList();
            }
        }

        /// <summary>
        /// These forward straight to model, so values set here reach both the next dialog and the
        /// betting logic.
        /// </summary>
        public string PtnPb { get { return model.PtnPb; } set { model.PtnPb = value; } }
        public bool StepLoss { get { return model.StepLoss; } set { model.StepLoss = value; } }
        public bool IsPlusProftBet { get { return model.IsPlusProftBet; } set { model.IsPlusProftBet = value; } }
        public override bool Reverse { get { return model.Reverse; } set { model.Reverse = value; } }

        /// <summary>
        /// Only passes the name to the base; the settings keep the model defaults until they are
        /// set.
        /// </summary>
        public BettPatternG2(string patternName)
          : base(patternName)
        {
        }

        /// <summary>
        /// Game id last handled by CanBetting, so each game gets at most one decision.
        /// </summary>
        string prgid = "";
        /// <summary>
        /// Each entry's run text is used as a regular expression anchored to the end of the shoe,
        /// and the first matching entry in list order supplies the bet letter. With entries
        /// PBB-B:PB-P and shoe BBPB, PBB$ fails and PB$ matches, so P is returned; if no entry
        /// matches, the result is null.
        /// </summary>
        public string GetNextBet(string shoe)
        {
            // ex)
            // PPBBPP-P:PPBBPP-B:B-B
            // 1. split the patterns by ':'
            // 2. split each pattern by '-'
            // 3. match the end of the shoe against each pattern
            // 4. return bet
            var lptns = this.PtnPb.Split(':').ToList();
            if (lptns == null || lptns.Count == 0)
                return null;

            return
                lptns.Select(s =>
                {
                    // Entries without exactly one hyphen, including the empty one left by a
                    // trailing colon, are skipped rather than failing the whole list.
                    var parts = s.Split('-');
                    if (parts.Length != 2)
                        return null;

                    return new { ptn = parts[0], bet = parts[1] };
                })
                .Where(w => w != null)
                .FirstOrDefault(p => Regex.IsMatch(shoe, p.ptn + "$"))?.bet;
        }

        /// <summary>
        /// Picks the side for game gid and queues the bet for VerifyBett. A repeat call for the
        /// same gid, a shoe that matches no pattern, or an error returns a null state, and the
        /// description gives the 1-based step.
        /// </summary>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                // Same game as the last call, so it returns without placing a second bet.
                if (prgid == gid)
                    return (null, $"단계:{LevStep + 1}");
                var tn = Utils.Tn(tid);
                // Drops any bet still waiting for VerifyBett, so at most one bet is ever pending.
                BetsHist.Clear();

                var shoe = opt.ValueAs("Shoe", "");
                // The amount is taken before the side is chosen and depends only on LevStep and
                // LevLayer.
                var num = this.NextAmount;

                // Ties are removed from the shoe so that a tie between results does not break a
                // run.
                var bet = GetNextBet(shoe.Replace("T",""));
                // Reversing swaps P and B; any other result, including null, stays without a bet.
                if (this.Reverse)
                {
                    switch (bet)
                    {
                        case "P":
                            bet = "B";
                            break;
                        case "B":
                            bet = "P";
                            break;
                        default:
                            bet = null;
                            break;
                    }
                }
                // Only P and B produce a bet state.
                var bss = bet switch
                {
                    "P" => BetsState.CreatePlayer(num),
                    "B" => BetsState.CreateBanker(num),
                    _ => null
                };

                if (bss == null)
                {
                    // Marks the game as handled even without a bet, so later calls for it return
                    // at once.
                    prgid = gid;
                    return (null, $"단계:{LevStep + 1}");
                }

                // IsReal comes from the caller's options and defaults to false.
                bss.IsReal = opt.ValueAs<bool>("IsReal", false);
                bss.Betting = bet;
                prgid = gid;

                Console.WriteLine($"[ {tn} ] {Utils.VtPBT(bet)} {bet} Betting => {num} \u001B[33m({PatternName})");
                // Queued so that the next VerifyBett can settle it.
                BetsHist.Enqueue(bss);

                return (bss, $"단계:{LevStep + 1}");

            }
            catch (Exception err)
            {
                Console.WriteLine($"[ ERROR - CanBetting ] {err}");
            }

            // Reached only after an exception; the game is still marked as handled.
            prgid = gid;
            return (null, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");
        }

        /// <summary>
        /// Settles the oldest pending bet against dealt, adds its profit, and moves through the
        /// table: wins push onto WinLayer or reset, and losses pop a win or advance the step.
        /// Returns (true, false) when done or when nothing was pending, and (false, false) after an
        /// exception.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            try
            {
                var blvt = false;
                if (this.BetsHist.Count == 0)
                    return (true, false);
                var tn = Utils.Tn(tid);

                var bss = BetsHist.Dequeue();
                bss.Verify(dealt);

                // Null and tie results return before profit and step are touched, so the position
                // stays the same.
                switch (bss.Result)
                {
                    case null:
                        return (true, false);

                    case 0:
                        Console.WriteLine($"[ {tn} ] \u001B[100m>>> Tie");
                        return (true, false);

                    case 1:
                        blvt = true;
                        Console.WriteLine($"[ {tn} ] \u001B[32m>>> Win!! {bss.Amount} => {bss.Payoff} ({PatternName})");
                        break;
                    case -1:
                        blvt = false;
                        Console.WriteLine($"[ {tn} ] \u001B[31m>>> Lose... {bss.Amount} => 0 ({PatternName})");
                        break;
                    // Any other result is handled as a loss.
                    default:
                        blvt = false;
                        Console.WriteLine($"[ ERROR ]\u001B[37;41m 베팅결과를 확인 할 수 없습니다.");
                        break;
                }

                // Net result of the bet: a 1000 stake paid 2000 adds 1000 to Profit, and a stake
                // with no payoff subtracts the whole stake.
                var prft = bss.Payoff - bss.Amount;
                this.Profit += prft;

                Console.WriteLine($"[ ! {tn} ] 손익 = {this.Profit} | {PatternName}");

                if (blvt)
                {
                    // With IsPlusProftBet, any win while the overall game profit is positive goes
                    // back to step 0.
                    if (IsPlusProftBet && Utils.GameProfit > 0)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} | 목표달성 ] \u001B[46;37m 단계 초기화 {LevStep + 1}");
                    }
                    else
                    {
                        // Records one win on WinLayer; a later loss in this step can pop it again.
                        WinLayer.Push(true);
                        Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");
                        // Once the layer reaches the number of usable cells in this step's row,
                        // the step is complete and the table restarts at step 0.
                        if (LevLayer >= MaxLayer)
                        {

                            WinLayer.Clear();
                            LevStep = 0;
                            Console.WriteLine($"[ {tn} | 목표달성 ] \u001B[46;37m 단계 초기화 {LevStep + 1}");
                        }
                    }
                }
                else
                {
                    // With StepLoss, earlier wins in this step are discarded so the loss always
                    // advances the step.
                    if (this.StepLoss)
                        WinLayer.Clear();


                    // With no wins to undo, the loss moves to the next step; otherwise it only
                    // takes back the latest win. For example, after one win at step 2 a loss pops
                    // it and the step stays 2, and a second loss then moves to step 3.
                    if (WinLayer.Count == 0)
                    {
                        this.LevStep += 1;
                        Console.WriteLine($"[ {tn} | 미적 ] \u001B[31m▲\u001B[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        WinLayer.Pop();
                        Console.WriteLine($"[ {tn} | 미적 ] \u001B[34m▼\u001B[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }

                    // Past the last row the table starts over; with three rows, a loss at step
                    // index 2 gives 3, which resets to 0.
                    if (this.LevStep >= this.MaxLevStep)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]\u001B[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }

                Console.WriteLine($"[ {tn} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{this.MaxLevStep}) ");
                return (true, false);
            }
            catch (Exception err)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {err}");
            }
            return (false, false);
        }

        /// <summary>
        /// On a shoe change, Round, the step and the wins are reset only when the options ask for
        /// it through ResetWhenBurn; otherwise the position carries into the new shoe.
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
        {
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");
            if (opt.ValueAs<bool>("ResetWhenBurn", false))
            {
                this.Round = 0;
                this.LevStep = 0;
                this.WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }

        /// <summary>
        /// Opens the settings on a separate view model and copies the edited values into model only
        /// when the dialog returns true; the dialog result is passed back to the caller.
        /// </summary>
        public override bool? ShowOptionDialog()
        {
            var viewModel = new TaltalinViewModel
            {
                PtnPb = model.PtnPb,
                Amounts = model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
                StepLoss = model.StepLoss,
                Reverse = model.Reverse,
                IsPlusProftBet = model.IsPlusProftBet,
            };

            var app = Application.Current;
            // The dialog uses the application's resources and its main window as owner, with tabs
            // hidden; FindResource throws if the background resource is missing.
            var dlg = new PropertyDialog
            {
                PropertyControl = { ControlFactory = CustomControlFactory.Instance, TabVisibility = TabVisibility.Collapsed, SelectedObject = viewModel },
                Title = this.PatternName,
                Owner = app.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Resources = Application.Current.Resources,
                Background = app.FindResource("MaterialDesignPaper") as Brush,
                MinWidth = 300,
                Width = 300
            };

            var ret = dlg.ShowDialog();
            if (ret == true)
            {
                model.PtnPb = viewModel.PtnPb;
                // Rows with no value at all are dropped, so an empty row added in the grid does
                // not become a step that always stakes 0.
                model.Amounts = viewModel.Amounts.Where(w => w.Items.Any(b => b != null)).ToList();
                model.StepLoss = viewModel.StepLoss;
                model.Reverse = viewModel.Reverse;
                model.IsPlusProftBet = viewModel.IsPlusProftBet;
            }
            return ret;
        }


    }
}
