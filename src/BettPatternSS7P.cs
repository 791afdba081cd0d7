/*
 * Runs a stake-progression betting strategy. On each new game, CanBetting reads the letter at the
 * current position of the sequence, swaps Player and Banker when Reverse is set, stakes the amount
 * for the current step and layer, and queues that bet. VerifyBett later dequeues the bet, scores
 * it against the dealt result and adds its gain or loss to Profit. It also advances the sequence
 * position on every decided, non-tie result and moves the step and win-layer stack up or back. All
 * settings live in one Ss7pViewModel whose Amounts rows each hold up to seven layer stakes;
 * ShowOptionDialog edits them in a property grid and writes them back only when the dialog is
 * confirmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Evolution.EvoTypes.Common;
using Utils = Evolution.Utils;
using System.Windows.Media;
using System.Windows;
using PropertyTools;
using PropertyTools.DataAnnotations;
using PropertyTools.Wpf;

namespace Evolution
{
    public class BettPatternSS7P : BettPatternBase, IBettPattern
    {
        /// <summary>
        /// Value returned by PatternType as this strategy's type key.
        /// </summary>
        public const string PT = "순서패턴-7단크루즈";

        public BettPatternSS7P(string patternName) : base(patternName)
        {
        }

        /// <summary>
        /// Single holder of every setting; the public properties below only forward to it.
        /// </summary>
        readonly Ss7pViewModel model = new Ss7pViewModel();

        public override string PatternType
        {
            get { return PT; }
        }

        // Lev-Layer
        public override double NextAmount
        {
            get
            {
                try
                {
                    // A step index past the last Amounts row yields a zero stake rather than an
                    // exception.
                    if (MaxLevStep <= LevStep) return 0;
                    var layer = model.Amounts[LevStep];
                    // Count covers only the leading filled cells, so with row {10, 20, empty, 40}
                    // and LevLayer 2 this returns 0 even though a later cell has a value.
                    if (layer.Count <= LevLayer) return 0;
                    return layer[LevLayer].GetValueOrDefault();
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[ ERROR ] {ex}");
                    return 0;
                }
            }
        }

        /// <summary>
        /// Derived from the current step, so it is left out of JSON.
        /// </summary>
        [JsonIgnore]
        public override int MaxLayer
        {
            get
            {
                // Reports 0 layers once LevStep runs past the rows, matching NextAmount's zero
                // stake there.
                if (model.Amounts.Count <= LevStep) return 0;
                return model.Amounts[LevStep].Count;
            }
        }

        internal int MaxLevStep { get => model.Amounts.Count; }
        public double?[][] Amounts
        {
            // Each row is cut at its first empty cell, so {10, empty, 30} comes out as {10}.
            get => model.Amounts
                .Select(s => s.Items.TakeWhile(w => w.HasValue).ToArray())
                .ToArray();
            // Every array is padded with empty cells or cut to exactly seven slots by Ss7pViewAmt.
            set => model.Amounts = value.Select(s => new Ss7pViewAmt(s)).ToList();
        }

        public string PtnPb
        {
            get => model.PtnPb;
            set => model.PtnPb = value;
        }

        public override bool Reverse
        {
            get => model.Reverse;
            set => model.Reverse = value;
        }
        public bool StepLoss
        {
            get => model.StepLoss;
            set => model.StepLoss = value;
        }

        // ===============
        // * Base Method *
        // ===============

        string prgid = "";
        /// <summary>
        /// pos indexes PtnPb and only VerifyBett moves it; prgid holds the last game id seen, so
        /// one game gets at most one bet.
        /// </summary>
        int pos = 0;
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
        {
            try
            {
                // A repeat call for the same game places nothing and only reports the step.
                if (prgid == gid) return (null, $"단계:{LevStep + 1}");
                else prgid = gid;

                var gc = Utils.Tn(tid);
                // Dropping any bet still queued means VerifyBett only ever scores the bet made for
                // the latest game.
                BetsHist.Clear();

                var amt = NextAmount;
                // PtnPb is stored upper-cased, so only "P" and "B" map to a bet; an empty pattern
                // throws here and ends in the catch with no bet. pos wraps, so a pattern shortened
                // past pos still gives a letter.
                var pb = PtnPb[pos % PtnPb.Length].ToString();
                // Any other letter becomes null, and the check below then skips betting.
                if (Reverse) pb = pb switch
                {
                    "P" => "B",
                    "B" => "P",
                    _ => null
                };

                var bets = pb switch
                {
                    "P" => BetsState.CreatePlayer(amt),
                    "B" => BetsState.CreateBanker(amt),
                    _ => null
                };

                if (bets is null) return (null, $"단계:{LevStep + 1}");

                // The real-money flag comes from the options and defaults to false when absent.
                bets.IsReal = opt.ValueAs("IsReal", false);
                bets.Betting = pb;

                Console.WriteLine($"[ {gc} ] {Utils.VtPBT(pb)} {pb} Betting => {amt} \x1b[33m({PatternName})");
                BetsHist.Enqueue(bets);
                return (bets, $"단계:{LevStep + 1}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - CanBetting ] {ex}");
            }
            return (null, $"단계:{LevStep + 1}");
        }

        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
        {
            try
            {
                // No queued bet means nothing to score, so step, layer and Profit stay as they
                // are.
                if (BetsHist.Count == 0) return (true, false);
                var gc = Utils.Tn(tid);
                var q = BetsHist.Dequeue();
                q.Verify(dealt);
                // A bet the dealt result does not settle is already dequeued, and nothing else
                // changes.
                if (q.Result is null) return (true, false);

                // On a tie, pos does not advance, so the next game bets the same letter again.
                if (q.Result == 0)
                {
                    Console.WriteLine($"[ {gc} ] " + "\x1b[100m" + ">>> Tie");
                    return (true, false);
                }
                // Wraps around the pattern: with "PBB" and pos 2 the next position is 0.
                pos = ++pos % PtnPb.Length;

                bool? bWin;
                if (q.Result == 1)
                {
                    bWin = true;
                    Console.WriteLine($"[ {gc} ] \x1b[32m>>> Win!! {q.Amount} => {q.Payoff} ({PatternName})");
                }
                else if (q.Result == -1)
                {
                    bWin = false;
                    Console.WriteLine($"[ {gc} ] \x1b[31m>>> Lose... {q.Amount} => 0 ({PatternName})");
                }
                else
                {
                    bWin = false;
                    Console.WriteLine($"[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }
                // If Payoff is 0 on a loss, a 10 stake takes 10 off Profit.
                var lastProfit = q.Payoff - q.Amount;
                Profit += lastProfit;
                Console.WriteLine($"[ ! {gc} ] 손익 = {Profit} | {PatternName}");

                if (bWin == true)
                {
                    WinLayer.Push(true);
                    Console.WriteLine($"[ {gc} | 적중 ] 단계 {LevStep + 1} | {LevLayer}차");
                    // Reaching the last filled layer of the step counts as the goal: the stack is
                    // cleared and betting restarts at step 1.
                    if (LevLayer >= MaxLayer)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {gc} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                }
                else
                {
                    // With StepLoss on, the stack is emptied first, so every loss moves up a whole
                    // step.
                    if (StepLoss) WinLayer.Clear();

                    // With no wins stacked, the loss moves up to the next step; otherwise one
                    // stacked win is removed.
                    if (WinLayer.Count == 0)
                    {
                        WinLayer.Clear();
                        LevStep++;
                        Console.WriteLine($"[ {gc} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1} | 1차");
                    }
                    else
                    {
                        WinLayer.Pop();
                        Console.WriteLine($"[ {gc} | 미적 ] \x1b[34m▼\x1b[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
                    }

                    // Going past the last row wraps back to step 1 with an empty stack, so
                    // NextAmount never runs off the table.
                    if (LevStep >= MaxLevStep)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {gc} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }

                Console.WriteLine($"[ {gc} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");
                return (true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {ex}");
            }
            // Reached only after an exception; step and Profit may then be partly updated.
            return (false, false);
        }

        // ===============
        // *  Options    *
        // ===============

        public override bool? ShowOptionDialog()
        {
            // The dialog edits this separate view model; its values reach model only if the user
            // confirms.
            var tvm = new Ss7pViewModel()
            {
                PtnPb = model.PtnPb,
                Amounts = model.Amounts.Select(s => new Ss7pViewAmt(s.Items)).ToList(),
                Reverse = model.Reverse,
                StepLoss = model.StepLoss,
            };
            var win = Application.Current;
            var dlg = new PropertyDialog()
            {
                Title = PatternName,
                Owner = win.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Resources = Application.Current.Resources,
                Background = win.FindResource("MaterialDesignPaper") as Brush,
                MinWidth = 300,
                Width = 300,
                PropertyControl =
                {
                    ControlFactory = CustomControlFactory.Instance,
                    TabVisibility = TabVisibility.Collapsed,
                    SelectedObject = tvm
                }
            };
            var dr = dlg.ShowDialog();
            if (dr == true)
            {
                model.PtnPb = tvm.PtnPb;
                // Rows with no value in any cell are dropped, so MaxLevStep counts only rows with
                // a stake. A row whose first cell is empty is kept but has Count 0, and NextAmount
                // gives 0 at that step.
                model.Amounts = tvm.Amounts
                    .Where(w => w.Items.Any(b => b.HasValue))
                    .ToList();
                model.Reverse = tvm.Reverse;
                model.StepLoss = tvm.StepLoss;
            }
            return dr;
        }

        // Ss7pView
        public class Ss7pViewModel : Observable
        {
            string ptnPb = "PB";

            [DisplayName("패턴")]
            [Category("설정")]
            [AutoUpdateText]
            [Font("Arial", double.NaN, 500, FontSize = 16)]
            public string PtnPb
            {
                get => ptnPb;
                // Upper-casing lets lower-case input still match the "P"/"B" checks in CanBetting;
                // null stays null.
                set => SetValue(ref ptnPb, value?.ToUpper());
            }

            List<Ss7pViewAmt> amounts = new List<Ss7pViewAmt>();

            [DisplayName("금액")]
            [Category("설정")]
            [ColumnsProperty("AmtColumns")]
            public List<Ss7pViewAmt> Amounts
            {
                get => amounts;
                set => SetValue(ref amounts, value);
            }

            /// <summary>
            /// Grid columns bound to N1–N7, one per layer slot, so a row can show at most seven
            /// layers.
            /// </summary>
            [Browsable(false)]
            public IEnumerable<Column> AmtColumns { get; } = new Column[]
            {
                new Column("N1", "1차", "#,##0.##########", "120", 'R', false, "N1"),
                new Column("N2", "2차", "#,##0.##########", "120", 'R', false, "N2"),
                new Column("N3", "3차", "#,##0.##########", "120", 'R', false, "N3"),
                new Column("N4", "4차", "#,##0.##########", "120", 'R', false, "N4"),
                new Column("N5", "5차", "#,##0.##########", "120", 'R', false, "N5"),
                new Column("N6", "6차", "#,##0.##########", "120", 'R', false, "N6"),
                new Column("N7", "7차", "#,##0.##########", "120", 'R', false, "N7"),
            };

            bool reverse;
            [DisplayName("역베팅")]
            [Category("설정")]
            public bool Reverse
            {
                get => reverse;
                set => SetValue(ref reverse, value);
            }
            bool stepLoss;
            [DisplayName("미적중시 다음단계")]
            [Category("설정")]
            public bool StepLoss
            {
                get => stepLoss;
                set => SetValue(ref stepLoss, value);
            }
        }

        public class Ss7pViewAmt : Observable
        {
            public Ss7pViewAmt()
            {
                this.Items = new double?[7];
            }
            /// <summary>
            /// Copies at most seven values and fills the rest with null, so Items always has length
            /// 7.
            /// </summary>
            public Ss7pViewAmt(double?[] items)
            {
                this.Items = new double?[7];
                for (int i = 0; i < 7; i++)
                {
                    if (items.Length > i) this.Items[i] = items[i];
                    else this.Items[i] = null;
                }
            }

            [DisplayName("1차")]
            public double? N1 { get => Items[0]; set => SetValue(ref Items[0], value); }
            [DisplayName("2차")]
            public double? N2 { get => Items[1]; set => SetValue(ref Items[1], value); }
            [DisplayName("3차")]
            public double? N3 { get => Items[2]; set => SetValue(ref Items[2], value); }
            [DisplayName("4차")]
            public double? N4 { get => Items[3]; set => SetValue(ref Items[3], value); }
            [DisplayName("5차")]
            public double? N5 { get => Items[4]; set => SetValue(ref Items[4], value); }
            [DisplayName("6차")]
            public double? N6 { get => Items[5]; set => SetValue(ref Items[5], value); }
            [DisplayName("7차")]
            public double? N7 { get => Items[6]; set => SetValue(ref Items[6], value); }

            internal double?[] Items { get; private set; }
            [Browsable(false)]
            public int Count => Items.TakeWhile(w => w.HasValue).Count();
            [Browsable(false)]
            public double? this[int index] => index >= Count ? null : Items[index];
        }
    }
}
