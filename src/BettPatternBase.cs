/*
 * Holds the state every betting pattern shares: step and layer counters, the queue of bets waiting
 * for a result, profit, the reverse flag and a per-round amount array. Subclasses supply the
 * stake, the bet choice in CanBetting and the result handling in VerifyBett. The base gives a
 * shoe-change hook that does nothing, an empty OK/Cancel dialog and a Clone that copies through
 * JSON.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evolution.EvoTypes.Betting;
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;

namespace Evolution
{
    public abstract class BettPatternBase : IBettPattern
    {
        private string _patternName;
        /// <summary>
        /// 베팅필드의 배수 level
        /// </summary>
        private int _levStep;

        protected object LockObject = new object();

        public BettPatternBase(string patternName)
        {
            _patternName = patternName;
            // MaxRound sizes the array and must be at least 1, as ClearRoundAmt writes index 0;
            // with the default of 1 the array holds only the first amount.
            RoundAmt = new double[MaxRound];
            ClearRoundAmt(0d);
        }

        public abstract string PatternType { get; }


        public virtual int MaxRound { get; set; } = 1;

        public virtual int MaxLayer { get; } = 1;

        /// <summary>
        /// One entry per win in a row at the current step; only its count is read, as LevLayer.
        /// </summary>
        [JsonIgnore]
        public Stack<bool> WinLayer { get; set; } = new();

        [JsonIgnore]
        public virtual double[] RoundAmt { get; set; } = new double[1];

        [JsonIgnore]
        public abstract double NextAmount { get; }

        /// <summary>
        /// Bets placed but not yet judged: subclasses enqueue them in CanBetting and dequeue them
        /// in VerifyBett.
        /// </summary>
        [JsonIgnore]
        public Queue<BetsState> BetsHist { get; } = new Queue<BetsState>();

        [JsonIgnore]
        public Queue<GameBett> Observer { get; } = new Queue<GameBett>();

        public string PatternName
        {
            get { return _patternName; }
            set { _patternName = value; }
        }

        [JsonIgnore]
        public double Profit { get; set; }

        public virtual bool Reverse { get; set; }

        [JsonIgnore]
        public int LevLayer => WinLayer.Count;

        [JsonIgnore]
        public int LevStep
        {
            get => _levStep;
            // HighStep only ever rises here, so resetting LevStep keeps the highest step reached;
            // e.g. LevStep set to 0, 2 and then 0 leaves HighStep at 2.
            set
            {
                _levStep = value;
                if (_levStep > HighStep)
                {
                    HighStep = _levStep;
                }
            }
        }

        /// <summary>
        /// 스탭 최고 기록
        /// </summary>
        [JsonIgnore]
        public int HighStep { get; set; }

        [JsonIgnore]
        public int Round { get; set; }

        /// <summary>
        /// 슈가 교체될 경우 실행 처리
        /// </summary>
        public virtual void Burned(string tid, string gid, Dictionary<string, dynamic> opt = null)
        {

        }

        /// <summary>
        /// Every slot but the first is set to negative infinity, so only slot 0 holds an amount;
        /// e.g. length 3 with first 1000 gives [1000, -Infinity, -Infinity].
        /// </summary>
        public virtual void ClearRoundAmt(double first)
        {
            // -Infinity 값으로 배열을 채웁니다.
            for (int i = 0; i < RoundAmt.Length; i++)
            {
                RoundAmt[i] = double.NegativeInfinity;
            }
            RoundAmt[0] = first;
        }

        public virtual bool? ShowOptionDialog()
        {
            // Create the dialog window
            var dlg = new Window
            {
                Title = $"[{PatternType}] - {PatternName}",
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                WindowStyle = WindowStyle.ToolWindow,
                Width = 600,
                Height = 600,
            };

            // Window content
            dlg.Content = EasyWpf.Grid(new UIElement[] {
                    EasyWpf.Border(null, self => {
                    }, name: "body"),

                // Dialog buttons.
                EasyWpf.Button("OK", btn1 => {
                    btn1.Margin = new Thickness(15, 5, 15, 5);
                }, (s, e) => dlg.DialogResult = true, name: "btnOk"),

                EasyWpf.Button("Cancel", btn2 => {
                    btn2.Margin = new Thickness(15, 5, 15, 5);
                }, (s, e) => dlg.DialogResult = false, Brushes.OrangeRed, name: "btnCancel"),
                },

                // 전체 그리드 요소
                grid =>
                {
                    // The empty body fills the spare height over both columns, and OK and Cancel
                    // share the bottom row.
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions.Add(new ColumnDefinition());

                    EasyWpf.SetGrid(grid, "body", 0, 0, 1, 2);
                    EasyWpf.SetGrid(grid, "btnOk", 1, 0, 1, 1);
                    EasyWpf.SetGrid(grid, "btnCancel", 1, 1, 1, 1);
                }
            );

            // Show the dialog
            return dlg.ShowDialog();
        }

        public virtual void ShowDetails(string title)
        {
            // nop
        }

        /// <summary>
        /// 딥카피본을 생성한다.
        /// </summary>
        /// <returns></returns>
        public virtual IBettPattern Clone()
        {
            var tp = this.GetType();
            // Only members without JsonIgnore go through the JSON round trip, so the copy gets the
            // name and Reverse, while its counters, profit, queues and win stack start fresh.
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this), tp) as IBettPattern;
        }

        public abstract (BetsState, string) CanBetting(string tid, string gid, Dictionary<string, dynamic> opt);

        public abstract (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, dynamic> opt);

    }
}
