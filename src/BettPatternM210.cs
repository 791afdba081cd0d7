/*
 * Decides bets for a live two-sided card game from the results of the current shoe, and settles
 * each bet afterwards. Both CanBetting and VerifyBett reload the shoe string from the options and
 * rebuild the derived tables in UpdatePB. CanBetting then turns the most recent group of three
 * prediction hits and misses into a two-character code, and GetNextBet matches that code against a
 * rule table chosen by the current stake entry. Each placed bet is queued in BetsHist. VerifyBett
 * dequeues it, moves the stake step or layer according to the result, and Burned re-enables
 * betting when the shoe is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using WebSocketSharp;
using Evolution;
using static Evolution.EvoExtensions;
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;

namespace Evolution
{
    /// <summary>
    /// Stake plan and switches live on the instance, but the derived shoe tables sit in the static
    /// _data, which every instance of this class shares and rewrites on each call.
    /// </summary>
    public class BettPatternM210 : BettPatternBase, IBettPattern
    {
        public const string PT = "기본패턴(정/역)-3매묶음";
        public override string PatternType => PT;
        /// <summary>
        /// One entry per stake step. An entry may hold several '/'-separated layers, each
        /// "amount:code", where the code picks the rule table in GetNextBet. Each default entry has
        /// a single layer.
        /// </summary>
        public List<string> PtnLine { get; set; } = ["10000:3","20000:3","40000:3","80000:2","16000:2","33000:2"];
        public override double NextAmount
        {
            get
            {
                try
                {
                    // Reads the amount before ':' in the current layer. It returns 0 when the
                    // layer index is past the last layer or the amount is not a number, for
                    // example 0 when StepLine is empty.
                    return double.TryParse(LevLayer < MaxLayer ? StepLine[LevLayer].Split(':').FirstOrDefault() : "", out double d) ? d : 0d;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[ ERROR ] {ex}");
                    return 0d;
                }
            }
        }
        /// <summary>
        /// Layers of the current step. When LevStep is past the last entry this is empty, which
        /// makes MaxLayer 0.
        /// </summary>
        public string[] StepLine => PtnLine.Count > LevStep ? PtnLine[LevStep].Split('/').ToArray() : [];
        public override int MaxLayer => StepLine.Length;

        /// <summary>
        /// StartCnt and FinishCnt bound the number of non-tie hands in the shoe between which
        /// betting is allowed. BetLine selects how the hit/miss code is formed in CanBetting, and
        /// AlramLev is the 1-based step that triggers a spoken alert.
        /// </summary>
        public int StartCnt { get; set; } = 7;
        public int FinishCnt { get; set; } = 60;
        public int BetLine { get; set; } = 3;
        public int AlramLev { get; set; } = 8;
        
        internal static int LSize = 30;
        private string prgid = "";
        /// <summary>
        /// Cleared after a completed step when NextShoeWait is set, and restored only by Burned, so
        /// betting pauses until the shoe changes.
        /// </summary>
        private bool toBett = true;
        /// <summary>
        /// PrevWinList holds the last complete group of three Next1 outcomes and WinLoseList the
        /// last group even if partial (true = hit). Both start as three hits and keep their old
        /// values when UpdatePB finds no settled outcome.
        /// </summary>
        private List<bool> PrevWinList = Enumerable.Repeat(true, 3).ToList();
        private List<bool> WinLoseList = Enumerable.Repeat(true, 3).ToList();
        
        
        public bool NextShoeWait { get; set; }
        /// <summary>
        /// Number of non-tie hands in the current shoe, refreshed from "Shoe2" on every CanBetting
        /// and VerifyBett call.
        /// </summary>
        private int GameCount;

        public BettPatternM210(string patternName) : base(patternName) { }

        /// <summary>
        /// Returns (side, rule) for the next hand, or (null, null). The rule is "O" to back the
        /// side Next1 predicts and "X" to back the other one.
        /// </summary>
        public (string? bet, string? typ) GetNextBet(string wlist)
        {
            try
            {
                // Next1 has GameCount - 3 entries, so the index GameCount - 6 used below exists
                // only from six hands on.
                if (GameCount < 6) return (null, null);
                var ptn = StepLine[LevLayer].Split(':').ToList();
                // The layer must carry a code after ':'. An out-of-range LevLayer throws here and
                // ends in the catch below.
                if ((ptn?.Count ?? 0) < 2) return (null,null);
                
                // Any code other than "3" or "2" leaves pl null, so the Split below throws and the
                // catch returns (null, null).
                var pl = ptn[1] switch
                {
                    "3" => "OO-O:XX-X:XO-X:OX-O",
                    "2" => "OO-X:XX-O:XO-O:OX-X",
                    _ => null,
                };
                // The anchored regex means wlist must equal a whole pattern. For example, with
                // code "3" and wlist "XO" the match is "XO-X", giving "X", while an empty wlist
                // matches nothing and rx is null.
                var rx = pl
                    .Split(':')
                    .ToList()
                    .Select(s => s.Split('-'))
                    .Select(s => s.Length == 2 ? new { ptn = s[0], bet = s[1] } : null)
                    .Where(w => w != null)
                    .Where(p => Regex.IsMatch(wlist, $"^{p.ptn}$"))
                    .FirstOrDefault()
                    ?.bet;
                // Next1 entry GameCount - 6 belongs to shoe position GameCount - 3, and its
                // prediction is scored against Shoe[GameCount], the hand about to be dealt.
                var pb = _data.Next1[GameCount - 6].pb;
                Console.WriteLine($">>>>> CanBetting LevStep={LevStep} rx={rx} pb={pb}");
                // "X" backs the opposite side of pb. With "O" a null pb yields an empty string,
                // which creates no bet later.
                return rx == "O" ? (pb.ToString(), rx) :
                       rx == "X" ? pb == 'P' ? ("B", rx) :
                                   pb == 'B' ? ("P", rx) :
                                   (null, null) :
                       (null, null);
            }
            catch
            {
                return (null, null);
            }
        }

        /// <summary>
        /// Runs its logic once per game id. prgid is set only once a decision is reached, so an
        /// out-of-window return or an exception leaves the same game open to another evaluation.
        /// </summary>
        public override (BetsState?, string) CanBetting(string tid, string gid, Dictionary<string, object>? opt)
        {
            if (prgid != gid)
            {
                try
                {
                    var te = Utils.Tn(tid);
                    BetsHist.Clear();
                    // Ties ("T") are stripped, so GameCount and every index in UpdatePB count only
                    // non-tie hands.
                    var shoe2 = opt.ValueAs<string>("Shoe2", "").Replace("T", "");
                    GameCount = shoe2.Length;
                    _data.Shoe = shoe2.ToList();
                    UpdatePB();
                    var p = string.Concat(PrevWinList.Select(b => b ? "O" : "X"));
                    var l = string.Concat(WinLoseList.Select(b => b ? "O" : "X"));
                    Console.WriteLine($"     >>>>>>>>>>>>>>  WinLoseList:{p} length={p.Length} {l} length={l.Length}");
                    // Outside the StartCnt to FinishCnt window nothing is bet. Next, BetLine turns
                    // the hit/miss groups into a two-character code: 3 uses the partial group when
                    // it holds two results. 2 joins the last result of the previous group with a
                    // lone new one, for example "X" + "O" gives "XO". 1 takes the last two of a
                    // just-completed group. Any other combination gives "", which matches no rule.
                    if (StartCnt > GameCount || FinishCnt < GameCount) return (null, "베팅없음");
                    // 패턴 BettLine에 의해 재조합. (베팅 전처리)
                    l = BetLine switch
                    {
                        3 when l.Length == 2 => l,
                        2 when p.Length == 3 && l.Length == 1 => $"{p.Substring(2, 1)}{l[0]}",
                        1 when p.Length == 3 && l.Length == 3 => p.Substring(1,2),
                        _ => ""
                    };
                    if (!toBett) return (null, "배팅없음");
                    // 베팅금액, 픽, 텍스트 구함.
                    var amt = NextAmount;
                    // GetNextBet returns (side, rule), so here typ receives the side "P"/"B" and
                    // sel the rule "O"/"X", which the next line maps to the label returned to the
                    // caller.
                    var (typ, sel) = GetNextBet(l);
                    Console.WriteLine($">>>> CanBetting LevStep={LevStep} amt={amt}");
                    sel = sel switch { "O" => "정", "X" => "역", _ => "베팅없음" };
                    if (sel is null)
                    {
                        prgid = gid;
                        return (null, sel ?? "");
                    }
                    // 페이보릿 형태의 베팅객체를 생성.
                    if (Reverse) typ = typ switch { "P" => "B", "B" => "P", _ => null };
                    var sts = typ switch
                    {
                        "P" => BetsState.CreatePlayer(amt),
                        "B" => BetsState.CreateBanker(amt),
                        _ => null
                    };
                    // 베팅객체에 기타 정보 쓰기.
                    if (sts != null && sel != null)
                    {
                        // "IsReal" defaults to false when missing from the options.
                        sts.IsReal = opt.ValueAs("IsReal", false);
                        sts.Betting = typ;
                        prgid = gid;
                        Console.WriteLine($"[ {te} ] {Utils.VtPBT(typ)} {typ} Betting => {amt} \x1b[33m({PatternName})");
                        // Queued so that VerifyBett can settle bets in the order they were placed.
                        BetsHist.Enqueue(sts);
                        return (sts, sel ?? "");
                    }
                    prgid = gid;
                    return (null, sel ?? "");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[ ERROR - CanBetting ] {ex}");
                }
            }
            // Reached when the game id was already handled or an exception was caught.
            return (null, "");
        }

        /// <summary>
        /// Settles the oldest queued bet against the dealt result. The shoe is refreshed first so
        /// that the derived lists also include this hand.
        /// </summary>
        public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object>? opt)
        {
            try
            {
                var usermsg = false;
                var shoe2 = opt.ValueAs<string>("Shoe2", "").Replace("T", "");
                GameCount = shoe2.Length;
                _data.Shoe = shoe2.ToList();
                UpdatePB();
                // With no queued bet there is nothing to settle, and the call still reports
                // success.
                if(BetsHist.Count == 0) return (true, false);
                var te = Utils.Tn(tid);
                var wls = BetsHist.Dequeue();
                wls.Verify(dealt);
                // Verify fills Result. A null Result means the bet could not be scored and is
                // dropped unchanged. A tie (0) returns the stake and leaves step and layer
                // untouched.
                if (wls.Result is null) return (true, false);       // 쓰레기 객체는 즉시 종료
                if (wls.Result == 0) 
                {
                    Console.WriteLine($"[ {te} ] \x1b[100m>>> Tie");
                    return (true, false);
                }       // 베팅금액은 돌려 받아 정상 변화 없음.
                bool win = false;
                if (wls.Result == 1)
                {
                    win = true;
                    Console.WriteLine($"[ {te} ] \x1b[32m>>> Win!! {wls.Amount} => {wls.Payoff} ({PatternName})");
                }
                else if (wls.Result == -1)
                {
                    win = false;
                    Console.WriteLine($"[ {te} ] \x1b[31m>>> Lose... {wls.Amount} => 0 ({PatternName})");
                }
                else
                {
                    win = false;
                    Console.WriteLine($"[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
                }
                // Net for this bet: Payoff minus Amount. On a loss Payoff is expected to be 0, so
                // Profit falls by the stake.
                var amt = wls.Payoff - wls.Amount;
                Profit += amt;
                Console.WriteLine($"[ ! {te} ] 손익 = {Profit} | {PatternName}");
                // 승리시 레벨 처리 (+기록 처리)
                if (win)
                {
                    WinLayer.Push(true);
                    Console.WriteLine($"[ {te} | 적중 ] 단계 {LevStep + 1} | {LevLayer}승");
                    // A step is complete once its layer count is reached. For example, a
                    // single-layer step such as "10000:3" completes on its first win and returns
                    // the plan to step 0.
                    if(LevLayer >= MaxLayer)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {te} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
                        // Pauses betting until Burned resets toBett.
                        if (NextShoeWait)
                        {
                            toBett = false;
                        }
                    }
                }
                else  // 실패시 레벨 처리 (+기록 처리)
                {
                    WinLayer.Clear();
                    // Any loss clears the won layers and moves to the next stake step. When the
                    // 1-based step equals AlramLev, an alert is spoken.
                    LevStep += 1;
                    if (LevStep + 1 == AlramLev) Utils.Speak($"{te} {AlramLev} 마틴 알림");
                    Console.WriteLine($"[ {te} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1}");
                    // Past the last entry the plan wraps to step 0. With the six default entries,
                    // a loss on step 6 returns to step 1.
                    if (LevStep >= PtnLine.Count)
                    {
                        WinLayer.Clear();
                        LevStep = 0;
                        Console.WriteLine($"[ {te} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
                    }
                }
                Console.WriteLine($"[ {te} ] 게임단계 =>> {LevStep + 1}단, {LevLayer}승\t (MAX:{PtnLine.Count} / {MaxLayer}) ");
                return (true, usermsg);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[ ERROR - VerifyBett ] {ex}");
            }
            return (false, false);
        }

        /// <summary>
        /// Called when the shoe is replaced. It always re-enables betting, and it resets the round
        /// and stake progress only when "ResetWhenBurn" is true in the options.
        /// </summary>
        public override void Burned(string tid, string gid, Dictionary<string, object>? opt = null)
        {
            if (!toBett) toBett = true;
            Console.WriteLine($"[ Burned ] {Utils.Tn(tid)} - 슈교체");
            if (opt.ValueAs<bool>("ResetWhenBurn", false))
            {
                Round = 0;
                LevStep = 0;
                WinLayer.Clear();
                Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
            }
        }
        
        /// <summary>
        /// Modal editor for the stake plan and settings. The plan text is written back only by OK.
        /// </summary>
        public override bool? ShowOptionDialog()
        {
            var dlg = new Window
            {
                Title = $"[{PatternType}] - {PatternName}",
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                WindowStyle = WindowStyle.ToolWindow,
                Background = new SolidColorBrush(Color.FromArgb(255, 48, 48, 48)),
                Width = 400, Height = 700,
            };
            TextBox txtPtn = null;
            // Each plan entry is shown on its own line and read back per line in the OK handler.
            var ptn = string.Join("\r\n", PtnLine);
            dlg.Content = EasyWpf.Grid(
                [
                EasyWpf.Border(EasyWpf.StackPanel([
                        EasyWpf.LTextBox("패턴", ptn, (b, l, t) =>
                        {
                            txtPtn = t;
                            b.Margin = new(1);
                            t.FontSize = 16;
                            t.MaxLines = 30;
                            t.MinLines = 15;
                            t.AcceptsReturn = true;
                            t.AcceptsTab = true;
                            t.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                            t.VerticalContentAlignment = VerticalAlignment.Top;
                            t.HorizontalContentAlignment = HorizontalAlignment.Left;
                            t.Cursor = Cursors.IBeam;
                        })
                     ]),
                     self => { self.Padding = new Thickness(5); },
                     name: "body"
                ),
                EasyWpf.StackPanel(
                    EasyWpf.New(
                        EasyWpf.CheckBox("역베팅",self => 
                        {
                            self.Foreground = Brushes.White;
                            self.Margin = new Thickness(5,3,5,15);
                            // Each option here is stored by its control's own handler, not by OK,
                            // so Cancel does not undo it. Text that does not parse as an int keeps
                            // the previous value.
                            self.IsChecked = Reverse;
                        }, (s,e) => { Reverse = s.IsChecked ?? false; }),
                        EasyWpf.LTextBox("시작판수", $"{StartCnt}", (b, l, t) =>
                        {
                            b.Margin = new(5, 3, 5, 15);
                            t.FontSize = 14;
                            t.MaxLines = 1;
                            t.MinLines = 1;
                            t.AcceptsReturn = false;
                            t.AcceptsTab = false;
                            t.VerticalContentAlignment = VerticalAlignment.Center;
                            t.HorizontalContentAlignment = HorizontalAlignment.Left;
                            t.Cursor = Cursors.IBeam;
                        }, (s, e) => { if (int.TryParse(s.Text.Trim(), out int a)) StartCnt = a; }),
                        EasyWpf.LTextBox("종료판수", $"{FinishCnt}", (b, l, t) =>
                        {
                            b.Margin = new(5, 3, 5, 15);
                            t.FontSize = 14;
                            t.MaxLines = 1;
                            t.MinLines = 1;
                            t.AcceptsReturn = false;
                            t.AcceptsTab = false;
                            t.VerticalContentAlignment = VerticalAlignment.Center;
                            t.HorizontalContentAlignment = HorizontalAlignment.Left;
                            t.Cursor = Cursors.IBeam;
                        }, (s, e) => { if (int.TryParse(s.Text.Trim(), out int a)) FinishCnt = a; }),
                        EasyWpf.LTextBox("베팅줄", $"{BetLine}", (b, l, t) =>
                        {
                            b.Margin = new(5, 3, 5, 15);
                            t.FontSize = 14;
                            t.MaxLines = 1;
                            t.MinLines = 1;
                            t.AcceptsReturn = false;
                            t.AcceptsTab = false;
                            t.VerticalContentAlignment = VerticalAlignment.Center;
                            t.HorizontalContentAlignment = HorizontalAlignment.Left;
                            t.Cursor = Cursors.IBeam;
                        }, (s, e) => { if (int.TryParse(s.Text.Trim(), out int a)) BetLine = a; }),
                        EasyWpf.CheckBox("적중시 다음슈 대기", self =>
                        {
                            self.Foreground = Brushes.White;
                            self.Margin = new Thickness(5, 3, 5, 15);
                            self.IsChecked = NextShoeWait;
                        }, (s, e) => { NextShoeWait = s.IsChecked ?? false; }),
                        EasyWpf.LTextBox("마틴알람", $"{AlramLev}", (b, l, t) =>
                        {
                            b.Margin = new(5, 3, 5, 15);
                            t.FontSize = 14;
                            t.MaxLines = 1;
                            t.MinLines = 1;
                            t.AcceptsReturn = false;
                            t.AcceptsTab = false;
                            t.VerticalContentAlignment = VerticalAlignment.Center;
                            t.HorizontalContentAlignment = HorizontalAlignment.Left;
                            t.Cursor = Cursors.IBeam;
                        }, (s, e) => { if (int.TryParse(s.Text.Trim(), out int a)) AlramLev = a; })
                    )
                ,name: "options"),
                EasyWpf.Button("OK",
                    btn1 =>
                    {
                        btn1.Margin = new Thickness(15, 5, 15, 5);
                    },
                    (s, e) =>
                    {
                        // Replaces the plan with the trimmed, upper-cased lines, dropping blank
                        // ones. CR and LF are split separately, so the empty pieces that CRLF
                        // leaves are removed too. A step or layer that no longer stands in the
                        // new lines starts over from the first line.
                        PtnLine = txtPtn.Text.Trim().ToUpper().Split(new char[] { '\r', '\n' }).Where(w => !string.IsNullOrWhiteSpace(w)).ToList();
                        if (LevLayer >= MaxLayer) { WinLayer.Clear(); LevStep = 0; }
                        dlg.DialogResult = true;
                    }, name: "btnOk"),
                EasyWpf.Button("Cancel",
                    btn2 =>
                    {
                        btn2.Margin = new Thickness(15, 5, 15, 5);
                    },
                    (s, e) =>
                    {
                        dlg.DialogResult = false;
                    }, Brushes.OrangeRed, name: "btnCancel")
                ],
                grid =>
                {
                    // The first row stretches to hold the plan editor across both columns. The
                    // options sit under the first column, and OK and Cancel share the bottom row.
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    EasyWpf.SetGrid(grid, "body", 0, 0, 1, 2);
                    EasyWpf.SetGrid(grid, "options", 1, 0, 1, 1);
                    EasyWpf.SetGrid(grid, "btnOk", 2, 0, 1, 1);
                    EasyWpf.SetGrid(grid, "btnCancel", 2, 1, 1, 1);
                });
            // Returns true for OK and false for Cancel. Closing the window without a button gives
            // false as well.
            return dlg.ShowDialog();
        }
        
        /// <summary>
        /// Rebuilds the derived tables in _data from _data.Shoe. Every hand must be 'P' or 'B',
        /// because pb2pb throws on any other character.
        /// </summary>
        private void UpdatePB()
        {
            var ll = _data.Shoe.Count;
            var ia0 = new List<NextItem>();
            for (int i = 0; i < ll; i++)
            {
                var c0 = _data.Shoe[i];
                // ba is the opposite side of hand i.
                c0 = pb2pb[c0];
                ia0.Add(new() { ab = _data.Shoe[i], ba = c0});
            }
            var l0 = ia0.Count;
            for (int i = 0; i < l0; i++)
            {
                // A hand gets 'O' when the hand three places later equals its opposite. The last
                // three hands have no ox yet.
                if (i + 3 < ll) ia0[i] = new() { ab = ia0[i].ab, ba = ia0[i].ba, ox = (_data.Shoe[i+3] == ia0[i].ba ? 'O' : 'X') };
            }
            _data.Next0 = ia0;
            var l1 = new List<string>();
            // l1n is the number of complete groups of three, for example 10 hands give 3. Wltv0
            // covers one group fewer, and each group counts as a win if any of its hands is 'O'.
            var l1n = (l0 - l0 % 3) / 3;
            for(int s=0; s<l1n-1; s++)
            {
                l1.Add(Enumerable.Range(0, 3).Any(i => ia0[s*3+i].ox == 'O') ? "승" : "패");
            }
            _data.Wltv0 = l1;
            var l2 = new List<string>();
            for (int i = 6; i < ll; i += 3)
            {
                // For i = 6, 9, 12 and so on, takes the ox of ia0[i-6] through ia0[i-3] as a
                // four-digit code ('1' for 'O'), for example ia0[0..3] when i is 6.
                var line = string.Join("", Enumerable.Range(0, 4).Select(k =>
                    ia0[i - 3 + (k - 3)].ox == 'O' ? '1' : '0'
                ));
                l2.Add(line);
            }
            _data.Code0 = l2;
            var ia1 = new List<NextItem>();
            for (int i = 3; i < l0; i++)
            {
                // Maps positions 3-5 to code 0, 6-8 to code 1 and so on. Code j uses
                // ia0[3j..3j+3], so each group reads the code built just before it.
                var j = (i - i % 3 - 3) / 3;
                var l = l2.Count > j ? l2[j] : null;
                var l42 = string.IsNullOrEmpty(l) ? null : d42d2[l];
                char? po = null;
                char? ox = null;
                // The first hand of each group predicts the opposite side directly. The other two
                // combine that opposite side with one digit of the code's d42d2 entry, looked up
                // in pxbx. Without a code, po stays null.
                if (i%3 == 0) po = ia0[i].ba;
                else
                {
                    var k = i % 3 - 1;
                    if (l42 != null)
                    {
                        var key = $"{ia0[i].ba}{l42[k]}";
                        po = pxbx[key];
                    }
                }
                // A prediction is scored only when the hand three places later exists. Next1 entry
                // i-3 thus belongs to shoe position i.
                if(po != null && i+3 < ll)
                {
                    var k = _data.Shoe[i + 3];
                    ox = k == po ? 'O' : 'X';
                }
                ia1.Add(new() { pb = po, ox = ox });
            }
            _data.Next1 = ia1;
            var l3 = new List<string>();
            for (int s = 0; s < l1n - 2; s++)
            {
                l3.Add(Enumerable.Range(0, 3).Any(i => ia1[s * 3 + i].ox == 'O') ? "승" : "패");
            }
            _data.Wltv1 = l3;
            var ia2 = new List<NextItem>();
            for (int i = 0; i < ia1.Count; i++)
            {
                char? ab = null;
                char? ba = null;
                char? ox = null;
                // Next2 takes the opposite of each Next1 prediction. Since Next1 entry i sits at
                // shoe position i+3, it is scored against Shoe[i+6].
                ab = ia1[i].pb;
                if(ab != null)
                {
                    ba = pb2pb[ab.Value];
                    if (i + 6 < ll && ba != null)
                    {
                        var k = _data.Shoe[i + 6];
                        ox = k == ba ? 'O' : 'X';
                    }
                }
                ia2.Add(new() { pb = ba, ox = ox });
            }
            _data.Next2 = ia2;
            var l4 = new List<string>();
            for (int s = 0; s < l1n - 2; s++)
            {
                l4.Add(Enumerable.Range(0, 3).Any(i => ia2[s * 3 + i].ox == 'O') ? "승" : "패");
            }
            _data.Wltv2 = l4;
            // Keeps only scored Next1 entries as booleans and groups them in threes by order.
            // TakeWhile stops at the first group that is short, which can only be the final one,
            // so this yields the last complete group.
            var lpx = _data.Next1.Where(w => w.ox != null)
                .Select(s =>
                {
                    return s.ox != 'X';
                })
                .Select((s, i) => new { s, i })
                .GroupBy(g => g.i/3)
                .Select(s => new {k = s.Key, v = s.Select(s => s.s) })
                .TakeWhile(w => w.v.Count() == 3)
                .Select(s => s.v.ToList())
                .LastOrDefault();
            if(lpx != null) PrevWinList = lpx.ToList();
            var hits = _data.Next1.Where(w => w.ox != null)
                .Select(s =>
                {
                    return s.ox != 'X';
                })
                .ToList();
            // Same grouping without the length filter, so the last group may hold one, two or
            // three results.
            var lpl = hits.Select((s, i) => new { s, i }).Select(g => new { s = g.s, i = g.i / 3 }).GroupBy(g => g.i).Select(s => new {k = s.Key, v = s.Select(s => s.s) }).Select(s => s.v.ToList()).LastOrDefault();
            if(lpl != null) WinLoseList = lpl.ToList();
        }

        /// <summary>
        /// One derived row. Next0 uses ab (hand) and ba (opposite), Next1 and Next2 use pb
        /// (predicted side), and ox is 'O' for a hit, 'X' for a miss, or null when not yet scored.
        /// </summary>
        class NextItem
        {
            public char ab { get; set; }
            public char ba { get; set; }
            public char? ox { get; set; }
            public char? pb { get; set; }
        }
        /// <summary>
        /// Swaps a side with its opposite. Indexing with any other key throws.
        /// </summary>
        static Dictionary<char, char> pb2pb = new() { { 'P', 'B' }, { 'B', 'P' } };
        /// <summary>
        /// Lookup from a four-digit code in Code0 to a two-character string, whose first or second
        /// character is chosen by the position within the group.
        /// </summary>
        static Dictionary<string, string> d42d2 = new() {
        { "0000","00"},{ "0001","11"},{ "0010","01"},{ "0011","10"},{ "0100","10"},{ "0101","01"},{ "0110","11"},{ "0111","00"},
        { "1000","11"},{ "1001","00"},{ "1010","10"},{ "1011","01"},{ "1100","01"},{ "1101","10"},{ "1110","00"},{ "1111","11"}
        };
        /// <summary>
        /// Resolves a side letter plus one code digit into the predicted side.
        /// </summary>
        static Dictionary<string, char> pxbx = new() { { "P1", 'P' }, { "P0", 'B' }, { "B0", 'P' }, { "B1", 'B' } };
        static Data _data = new();

        /// <summary>
        /// Results of the last UpdatePB call. Wltv lists hold the per-group win/loss labels for the
        /// matching Next lists.
        /// </summary>
        class Data
        {
            public List<char> Shoe { get; set; } = new();
            public List<NextItem> Next0 { get; set; } = new();
            public List<string> Wltv0 { get; set; } = new();
            public List<string> Code0 { get; set; } = new();
            public List<NextItem> Next1 { get; set; } = new();
            public List<string> Wltv1 { get; set; } = new();
            public List<NextItem> Next2 { get; set; } = new();
            public List<string> Wltv2 { get; set; } = new();
            public double TotalCount => Next1.Where(w => w.ox != null).Count();
            public double WinCount => Next1.Where(w => w.ox == 'O').Count();
            /// <summary>
            /// Percentage of scored Next1 predictions that hit, rounded to a whole number, for
            /// example 7 hits of 10 gives 70. It is 0 when nothing is scored.
            /// </summary>
            public double WinRate => TotalCount != 0 ? Math.Round(WinCount / TotalCount * 100, 0) : 0;
        }


    }
}
