/*
 * Picks a Player or Banker bet and its stake from user-edited pattern lines, at most one bet per
 * game id, and moves through those lines as bets win or lose. Each line of PtnLine is a step
 * chosen by LevStep. A line splits on '/' into layers chosen by LevLayer, the count of wins in a
 * row, and each layer reads 'amount:pattern-bet:pattern-bet'. CanBetting asks GetNextBet for the
 * side and NextAmount for the stake and queues the bet in BetsHist. VerifyBett then dequeues it,
 * books the profit and moves the layer or step, while ShowOptionDialog edits the lines and the
 * reverse flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evolution.EvoTypes.Betting;
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;

namespace Evolution
{
    /// <summary>
    /// 기본패턴 A200 전용 베팅 (Bacarrat=200)
    /// </summary>
    public class BettPatternA200 : BettPatternBase, IBettPattern
    {
        public const string PT = "기본패턴";
        /// <summary>
        /// The default has two steps: the first has two layers, staking 2000 and then 4000, and the
        /// second has one layer of 3000. In '2000:P-B:B-P', a shoe ending in P bets B and one
        /// ending in B bets P.
        /// </summary>
        public List<string> PtnLine { get; set; } = new() { 
            "2000:P-B:B-P/4000:PB-B:BP-P",
            "3000:PP-B:BB-P"
        };

        /// <summary>
        /// Game id last handled by CanBetting, so a second call for the same game places no new
        /// bet.
        /// </summary>
        string prgid = "";


        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="patternName"></param>
        public BettPatternA200(string patternName) : base(patternName) { }

        public override string PatternType => PT;

        /// <summary>
        /// 다음 번 베팅금액 get
        /// </summary>
        public override double NextAmount
        {
            get
            {
                try
                {
                    // Reads the amount before the first ':' of the current layer, e.g. 4000 from
                    // '4000:PB-B:BP-P'. Past the last layer, or when the amount is not a number,
                    // the stake is 0.
                    return double.TryParse(LevLayer < MaxLayer ? StepLine[LevLayer].Split(':').FirstOrDefault() : "", out var result) ? result : 0d;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[ ERROR ] {ex}");
                    return 0d;
                }
            }
        }

        public string[] StepLine
        {
            get
            {
                // Once LevStep runs past the last line there are no layers, so MaxLayer becomes 0.
                if (PtnLine.Count <= LevStep) return [];
                return PtnLine[LevStep].Split('/').ToArray();
            }
        }

        public override int MaxLayer => StepLine.Length;

        /// <summary>
        /// 베팅정보 조회
        /// </summary>
        /// <returns>P, B</returns>
        public string GetNextBet(string shoe)
        {
            try
            {
                // An index past the end of StepLine, or a pattern that is no regular expression,
                // throws; the catch logs it and returns null, so no bet is made.
                var items = StepLine[LevLayer].Split(':').ToList();
                if ((items?.Count ?? 0) < 2) return null;


                // Fields after the amount are tried in order, and the first whose regular
                // expression matches the end of the shoe gives the bet. E.g. shoe 'BPPB' with
                // 'PB-B:BP-P' skips PB, matches BP and gives P. Fields without exactly one '-' are
                // dropped, and no match gives null.
                string bet = items.Skip(1)
                    .Select(s =>
                    {
                        var parts = s.Split('-');
                        return parts.Length == 2 ? new { ptn = parts[0], bet = parts[1] } : null;
                    })
                    .ToList()
                    .Where(w => w != null)
                    .Where(p => Regex.IsMatch(shoe, p.ptn + "$"))?
                    .FirstOrDefault()?
                .bet;

                // The swap happens after matching; any bet text other than P or B passes through
                // unchanged.
                if (Reverse)
                {
                    switch (bet)
                    {
                        case "P":
                            bet = "B";
                            break;
                        case "B":
                            bet = "P";
                            break;
                    }
                }
                return bet;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - GetNextBet ] {ex}");
                return null;
            }
        }

        /// <summary>
        /// 베팅가능여부
        /// </summary>
        /// <param name="tid"></param>
        /// <param name="gid"></param>
        /// <param name="opt"></param>
        /// <returns></returns>
        public override (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, dynamic> opt)
        {
            try
            {
                // This game id was already handled, so only the current step and layer are
                // reported.
                if (prgid == gid) return (null, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");

                var tn = Utils.Tn(tid);
                // Dropping any earlier bet that was never verified leaves at most one bet queued,
                // the one VerifyBett will judge.
                BetsHist.Clear();

                string shoe = opt.ValueAs<string>("Shoe", "");
                var amt = NextAmount;
                // Ties are removed so the patterns only see P and B results.
                string btt = GetNextBet(shoe.Replace("T", ""));

                var sts = btt switch
                {
                    "P" => BetsState.CreatePlayer(amt),
                    "B" => BetsState.CreateBanker(amt),
                    _ => null,
                };

                if (sts == null)
                {
                    // With no matching pattern the game is still marked as handled, so it is not
                    // tried again.
                    prgid = gid;
                    return (null, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");
                }

                sts.IsReal = opt.ValueAs<bool>("IsReal", false);
                sts.Betting = btt;
                prgid = gid;

                Console.WriteLine($"[ {tn} ] {Utils.VtPBT(btt)} {btt} Betting => {amt} \x1b[33m({PatternName})");

                BetsHist.Enqueue(sts);
                return (sts, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - CanBetting ] {ex}");
            }
            // After an exception the game is marked handled too, and the caller gets no bet.
            prgid = gid;
            return (null, $"단계:{LevStep + 1} 차수:{LevLayer + 1}");
        }


        /// <summary>
        /// 마틴게일 베팅 결과 판정
        /// </summary>
        /// <returns>배팅 완료 여부</returns>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, dynamic> opt)
        {
            try
            {
                // An empty queue means CanBetting placed no bet, so there is nothing to judge.
                if (BetsHist.Count == 0) return (true, false); // 베팅내역 없음

                var tn = Utils.Tn(tid);

                // 큐에서 꺼내 처리
                var sentBetState = BetsHist.Dequeue();
                // 베팅결과 검증
                sentBetState.Verify(dealt);
                if (sentBetState.Result is null) return (true, false);

                // A tie leaves profit, layer and step unchanged, so the same layer is bet on the
                // next game.
                if (sentBetState.Result == 0)
                {
                    Console.WriteLine($"[ {tn} ] \x1b[100m>>> Tie");
                    return (true, false);
                }

                bool successBet;

                if (sentBetState.Result == 1)
                {
                    successBet = true;
                    Console.WriteLine($"[ {tn} ] \x1b[32m>>> Win!! {sentBetState.Amount} => {sentBetState.Payoff} ({PatternName})");
                }
                else if (sentBetState.Result == -1)
                {
                    successBet = false;
                    Console.WriteLine($"[ {tn} ] \x1b[31m>>> Lose... {sentBetState.Amount} => 0 ({PatternName})");
                }
                else
                {
                    // Any other result is handled as a loss below, both for profit and for the
                    // step advance.
                    successBet = false;
                    Console.WriteLine($"[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }

                // Profit keeps the running total of Payoff minus Amount over every judged bet that
                // was not a tie.
                var winloss = sentBetState.Payoff - sentBetState.Amount;
                Profit += winloss;
                Console.WriteLine($"[ ! {tn} ] 손익 = {Profit} | {PatternName}");


                // A win pushes onto WinLayer, which raises LevLayer and moves to the next '/'
                // layer of the same line. With '2000:P-B:B-P/4000:PB-B:BP-P', two wins in a row
                // give LevLayer 2 >= 2, which ends the line and goes back to step 0.
                if (successBet)
                {
                    // 단계+1차
                    WinLayer.Push(true);
                    Console.WriteLine($"[ {tn} | 적중 ] 단계 {LevStep + 1} | {LevLayer}승");
                    if (LevLayer >= MaxLayer)
                    {
                        WinLayer.Clear();
                        LevStep = 0;  // Level clear.
                        Console.WriteLine($"[ {tn} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                    }
                }
                else
                {
                    // 단계1차
                    WinLayer.Clear();                    
                    // A loss drops the layer wins and moves to the next line, so the next bet uses
                    // that line's first layer.
                    LevStep += 1;
                    Console.WriteLine($"[ {tn} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1}");

                    // 최대 단계 도달시 리셋 후 배팅실행
                    if(LevStep >= PtnLine.Count)
                    {
                        // Past the last line the cycle starts over: with the two default lines, a
                        // loss on the second step sets LevStep to 2 and then back to 0, and
                        // HighStep keeps that 2.
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {tn} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }
                Console.WriteLine($"[ {tn} ] 게임단계 =>> {LevStep + 1}단, {LevLayer}승\t (MAX:{PtnLine.Count} / {MaxLayer}) " );

                // isReal is always false here, and completed is true on every path except an
                // exception.
                return (true, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {ex}");
            }

            // An exception reports the bet as not completed.
            return (false, false);

        }


        /// <summary>
        /// 슈가 교체될 경우 실행
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, dynamic> opt = null)
        {
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");
            // Only this option resets anything; Profit, Reverse, the handled game id and any
            // queued bet are kept.
            if (opt.ValueAs<bool>("ResetWhenBurn", false))
            {
                Round = 0;
                LevStep = 0;
                WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");                
            }
        }

        public override bool? ShowOptionDialog()
        {
            // Create the dialog window
            var dlg = new Window
            {
                Title = $"[{PatternType}] - {PatternName}",
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                WindowStyle = WindowStyle.ToolWindow,
                Background = new SolidColorBrush(Color.FromArgb(255, 48, 48, 48)),
                Width = 400,
                Height = 500,
            };

            // Components variables.
            TextBox txtPtn = null;
            var ptnMemo = string.Join("\r\n", PtnLine);

            // Window content
            dlg.Content = EasyWpf.Grid(new UIElement[] {
                EasyWpf.Border(
                    EasyWpf.StackPanel(new UIElement[] {
                        EasyWpf.LTextBox("패턴", ptnMemo, (b, l, t) => {
                            txtPtn = t;
                            b.Margin = new Thickness(1);
                            t.FontSize = 16;
                            t.MaxLines = 30;
                            t.MinLines = 15;
                            t.AcceptsReturn = true;
                            t.AcceptsTab = true;
                            t.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                            t.VerticalContentAlignment = VerticalAlignment.Top;
                            t.HorizontalContentAlignment = HorizontalAlignment.Left;
                            t.Cursor = Cursors.IBeam;
                        }
                    )}), self => {
                        self.Padding = new Thickness(5);
                    }, name: "body"),


                EasyWpf.DockPanel(
                    EasyWpf.New(new UIElement[] {
                        EasyWpf.CheckBox("역베팅", self => {
                            self.Foreground = Brushes.White;
                            self.Margin = new Thickness(5, 3, 5, 15);
                            self.IsChecked = Reverse;
                        }, (s, e) => {
                            // The flag changes as soon as the box is toggled, not on OK, so Cancel
                            // keeps the new value.
                            Reverse = s.IsChecked ?? false;
                        }),
                    }), name: "options"),

                EasyWpf.Button("OK", btn1 => {
                    btn1.Margin = new Thickness(15, 5, 15, 5);
                }, (s, e) =>
                {
                    // Lines are trimmed, uppercased and split on CR and LF with blanks removed, so
                    // CRLF line ends leave no empty steps. Since regex matching in GetNextBet is
                    // case-sensitive, the patterns are stored in uppercase. LevStep and WinLayer
                    // are kept while the current step and layer still stand in the new lines;
                    // otherwise betting starts over from the first line.
                    PtnLine = txtPtn.Text.Trim().ToUpper().Split('\r', '\n').Where(w => { return !string.IsNullOrWhiteSpace(w); }).ToList();
                    if (LevLayer >= MaxLayer) { WinLayer.Clear(); LevStep = 0; }
                    dlg.DialogResult = true;
                }, name: "btnOk"),

                EasyWpf.Button("Cancel", btn2 => {
                    btn2.Margin = new Thickness(15, 5, 15, 5);
                }, (s, e) => dlg.DialogResult = false, Brushes.OrangeRed, name: "btnCancel"),
                },

                grid =>
                {
                    // Row 0 gives the spare height to the pattern box across both columns; the
                    // options row and the button row size to their content.
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions.Add(new ColumnDefinition());

                    EasyWpf.SetGrid(grid, "body", 0, 0, 1, 2);
                    EasyWpf.SetGrid(grid, "options", 1, 0, 1, 1);
                    EasyWpf.SetGrid(grid, "btnOk", 2, 0, 1, 1);
                    EasyWpf.SetGrid(grid, "btnCancel", 2, 1, 1, 1);
                }
            );

            // Show the dialog
            return dlg.ShowDialog();

        }

    }

}
