/*
 * Decides, for each hand of a live baccarat shoe, whether to bet player or banker and how much,
 * then books the outcome and moves through a stake table. CanBetting and VerifyBett both load the
 * tie-free shoe from the Shoe2 option and call UpdatePB, which rebuilds the static _data from the
 * whole shoe: Next0 pairs each hand with its opposite side, Code0 packs four of its hit flags at a
 * time, Next1 turns those into the per-hand side that GetNextBet reads, and Next2 holds Next1's
 * opposite. The hit flags of Next1's last complete group of three decide, per position in a block
 * of three hands, whether that side is swapped before betting. CanBetting queues at most one bet
 * per game id in BetsHist; VerifyBett dequeues it, adds its profit and moves LevStep and WinLayer,
 * and NextAmount then reads the stake at row LevStep, column LevLayer. ShowOptionDialog edits the
 * settings in a PropertyTools dialog.
 */
using Evolution.EvoTypes.Common;
using Newtonsoft.Json;
using PropertyTools;
using PropertyTools.DataAnnotations;
using PropertyTools.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace Evolution
{
  /// <summary>
  /// All settings live in the nested model; the public properties below only pass through to it.
  /// </summary>
  public class BettPatternMirror : BettPatternBase, IBettPattern
  {
    /// <summary>
    /// Width of every amount row and number of grid columns; the thirty N01..N30 properties index
    /// Items directly, so this must stay at least 30.
    /// </summary>
    static internal int LSize = 30;

    public const string PT = "3매복제";
    public override string PatternType => PT;

    /// <summary>
    /// Stake at row LevStep, column LevLayer of the amount table. Returns 0 once LevStep is past
    /// the last row, when the row has fewer leading values than LevLayer+1, or on any exception
    /// such as a negative index. Example: rows [[1000,2000],[3000]]; LevStep 0, LevLayer 1 gives
    /// 2000; LevStep 1, LevLayer 1 gives 0.
    /// </summary>
    public override double NextAmount
    {
      get
      {
        try
        {
          if (MaxLevStep <= LevStep) return 0;
          var lstep = model.Amounts[LevStep];
          if (lstep.Count <= LevLayer) return 0;
          return lstep[LevLayer].GetValueOrDefault();
        }
        catch(Exception e)
        {
          Console.WriteLine($"[ ERROR ] {e}");
          return 0;
        }
      }
    }

    #region SubClasses -----------------------------------------------------------

    /// <summary>
    /// Editable settings shown by ShowOptionDialog; every setter goes through Observable.SetValue.
    /// Defaults allow bets from hand 7 through 60 except 12, 13 and 14, only while the win rate
    /// lies between 30 and 50, with the alarm at step 8.
    /// </summary>
    public class TaltalinViewModel : Observable
    {
      /// <summary>
      /// One TaltalinViewAmt per stake step (row); its columns are the layers within that step.
      /// </summary>
      [Category("설정")]
      [DisplayName("금액")]
      [Height(500.0, 300, 900)]
      [ColumnsProperty(nameof(AmtColumns))]
      public List<TaltalinViewAmt> Amounts
      {
        get => amounts;
        set => SetValue(ref amounts, value);
      }
      List<TaltalinViewAmt> amounts = new List<TaltalinViewAmt>();

      [Category("설정")]
      [DisplayName("미적중시 다음단계")]
      public bool StepLoss
      {
        get => stepLoss;
        set => SetValue(ref stepLoss, value);
      }
      private bool stepLoss;

      [Category("설정")]
      [DisplayName("역베팅")]
      public bool Reverse
      {
        get => reverse;
        set => SetValue(ref reverse, value);
      }
      private bool reverse;

      [Category("설정")]
      [DisplayName("시작판수")]
      public int StartCnt
      {
        get => startCnt;
        set => SetValue(ref startCnt, value);
      }
      private int startCnt = 7;

      [Category("설정")]
      [DisplayName("종료판수")]
      public int FinishCnt
      {
        get => finishCnt;
        set => SetValue(ref finishCnt, value);
      }
      private int finishCnt = 60;

      /// <summary>
      /// Comma-separated hand counts on which no bet is placed; parsed by the outer ExceptCnt
      /// property.
      /// </summary>
      [Category("설정")]
      [DisplayName("제외판수")]
      public string ExceptCnt
      {
        get => exceptCnt;
        set => SetValue(ref exceptCnt, value);
      }
      private string exceptCnt = "12,13,14";

      /// <summary>
      /// Inclusive lower bound, compared in CanBetting with _data.WinRate, which is a whole
      /// percent.
      /// </summary>
      [Category("설정")]
      [DisplayName("정배승률 이상(%)")]
      public double WinRateS
      {
        get => winRateS;
        set => SetValue(ref winRateS, value);
      }
      private double winRateS = 30;

      /// <summary>
      /// Inclusive upper bound; a band with WinRateS above WinRateF never lets a bet through.
      /// </summary>
      [Category("설정")]
      [DisplayName("정배승률 이하(%)")]
      public double WinRateF
      {
        get => winRateF;
        set => SetValue(ref winRateF, value);
      }
      private double winRateF = 50;

      /// <summary>
      /// When set, UpdatePB turns toBett off for the rest of a block of three hands once a bet in
      /// that block has won.
      /// </summary>
      [Category("설정")]
      [DisplayName("적중시 다음 3매까지 휴식")]
      public bool IsBreak
      {
        get => isBreak;
        set => SetValue(ref isBreak, value);
      }
      private bool isBreak;

      /// <summary>
      /// Upper bound for the rest drawn after a loss: Random.Next(1, LossAfterRest) gives
      /// 1..LossAfterRest-1 skipped bets, exactly 1 when this is 1, and 0 turns resting off.
      /// </summary>
      [Category("설정")]
      [DisplayName("미적중 후 랜덤쉬기")]
      public int LossAfterRest
      {
        get => lossAfterRest;
        set => SetValue(ref lossAfterRest, value);
      }
      private int lossAfterRest = 0;

      /// <summary>
      /// 1-based step at which VerifyBett speaks an alert; it fires on the loss that moves LevStep
      /// to AlramLev-1.
      /// </summary>
      [Category("설정")]
      [DisplayName("마틴알람")]
      public int AlramLev
      {
        get => alramLev;
        set => SetValue(ref alramLev, value);
      }
      private int alramLev = 8;

      /// <summary>
      /// One grid column per slot, N01..N30, headed 1차..30차, right-aligned with the given number
      /// format.
      /// </summary>
      [Browsable(false)]
      public IEnumerable<Column> AmtColumns { get; } = Enumerable.Range(1, LSize).Select(i => new Column($"N{i:00}", $"{i}차", "#,##0.##########", "80", 'R', false, $"N{i:00}")).ToArray();
    }

    /// <summary>
    /// One row of up to LSize nullable stakes. Only the run of values before the first null counts:
    /// with Items {1000, null, 3000}, Count is 1 and this[2] is null, so a row whose first cell is
    /// empty has Count 0 and NextAmount returns 0 for it.
    /// </summary>
    public class TaltalinViewAmt : Observable
    {
      internal double?[] Items { get; private set; }

      [Browsable(false)]
      public int Count => Items.TakeWhile(w=>w!=null).Count();

      [Browsable(false)]
      public double? this[int index] => index >= Count ? null : Items[index];

      public TaltalinViewAmt()
      {
        Items = new double?[LSize];
      }

      /// <summary>
      /// Copies the first LSize values and pads the rest with null, so a 35-item array keeps items
      /// 0..29 and a 2-item array leaves 28 nulls.
      /// </summary>
      public TaltalinViewAmt(double?[] items)
      {
        Items = new double?[LSize];
        for (int i = 0; i < LSize; i++)
        {
          if (items.Length > i)
            Items[i] = items[i];
          else
            Items[i] = null;
        }
      }

      /// <summary>
      /// Each Nxx property views one Items slot; its setter also raises the matching NxxColor
      /// change so the cell colour follows the value.
      /// </summary>
      [DisplayName("1차")]
      public double? N01
      {
        get => Items[0];
        set { SetValue(ref Items[0], value, nameof(N01)); RaisePropertyChanged(nameof(N01Color)); }
      }

      [DisplayName("2차")]
      public double? N02
      {
        get => Items[1];
        set { SetValue(ref Items[1], value, nameof(N02)); RaisePropertyChanged(nameof(N02Color)); }
      }

      [DisplayName("3차")]
      public double? N03
      {
        get => Items[2];
        set { SetValue(ref Items[2], value, nameof(N03)); RaisePropertyChanged(nameof(N03Color)); }
      }

      [DisplayName("4차")]
      public double? N04
      {
        get => Items[3];
        set { SetValue(ref Items[3], value, nameof(N04)); RaisePropertyChanged(nameof(N04Color)); }
      }

      [DisplayName("5차")]
      public double? N05
      {
        get => Items[4];
        set { SetValue(ref Items[4], value, nameof(N05)); RaisePropertyChanged(nameof(N05Color)); }
      }

      [DisplayName("6차")]
      public double? N06
      {
        get => Items[5];
        set { SetValue(ref Items[5], value, nameof(N06)); RaisePropertyChanged(nameof(N06Color)); }
      }

      [DisplayName("7차")]
      public double? N07
      {
        get => Items[6];
        set { SetValue(ref Items[6], value, nameof(N07)); RaisePropertyChanged(nameof(N07Color)); }
      }

      [DisplayName("8차")]
      public double? N08
      {
        get => Items[7];
        set { SetValue(ref Items[7], value, nameof(N08)); RaisePropertyChanged(nameof(N08Color)); }
      }

      [DisplayName("9차")]
      public double? N09
      {
        get => Items[8];
        set { SetValue(ref Items[8], value, nameof(N09)); RaisePropertyChanged(nameof(N09Color)); }
      }

      [DisplayName("10차")]
      public double? N10
      {
        get => Items[9];
        set { SetValue(ref Items[9], value, nameof(N10)); RaisePropertyChanged(nameof(N10Color)); }
      }

      [DisplayName("11차")]
      public double? N11
      {
        get => Items[10];
        set { SetValue(ref Items[10], value, nameof(N11)); RaisePropertyChanged(nameof(N11Color)); }
      }

      [DisplayName("12차")]
      public double? N12
      {
        get => Items[11];
        set { SetValue(ref Items[11], value, nameof(N12)); RaisePropertyChanged(nameof(N12Color)); }
      }

      [DisplayName("13차")]
      public double? N13
      {
        get => Items[12];
        set { SetValue(ref Items[12], value, nameof(N13)); RaisePropertyChanged(nameof(N13Color)); }
      }

      [DisplayName("14차")]
      public double? N14
      {
        get => Items[13];
        set { SetValue(ref Items[13], value, nameof(N14)); RaisePropertyChanged(nameof(N14Color)); }
      }

      [DisplayName("15차")]
      public double? N15
      {
        get => Items[14];
        set { SetValue(ref Items[14], value, nameof(N15)); RaisePropertyChanged(nameof(N15Color)); }
      }

      [DisplayName("16차")]
      public double? N16
      {
        get => Items[15];
        set { SetValue(ref Items[15], value, nameof(N16)); RaisePropertyChanged(nameof(N16Color)); }
      }

      [DisplayName("17차")]
      public double? N17
      {
        get => Items[16];
        set { SetValue(ref Items[16], value, nameof(N17)); RaisePropertyChanged(nameof(N17Color)); }
      }

      [DisplayName("18차")]
      public double? N18
      {
        get => Items[17];
        set { SetValue(ref Items[17], value, nameof(N18)); RaisePropertyChanged(nameof(N18Color)); }
      }

      [DisplayName("19차")]
      public double? N19
      {
        get => Items[18];
        set { SetValue(ref Items[18], value, nameof(N19)); RaisePropertyChanged(nameof(N19Color)); }
      }

      [DisplayName("20차")]
      public double? N20
      {
        get => Items[19];
        set { SetValue(ref Items[19], value, nameof(N20)); RaisePropertyChanged(nameof(N20Color)); }
      }

      [DisplayName("21차")]
      public double? N21
      {
        get => Items[20];
        set { SetValue(ref Items[20], value, nameof(N21)); RaisePropertyChanged(nameof(N21Color)); }
      }

      [DisplayName("22차")]
      public double? N22
      {
        get => Items[21];
        set { SetValue(ref Items[21], value, nameof(N22)); RaisePropertyChanged(nameof(N22Color)); }
      }

      [DisplayName("23차")]
      public double? N23
      {
        get => Items[22];
        set { SetValue(ref Items[22], value, nameof(N23)); RaisePropertyChanged(nameof(N23Color)); }
      }

      [DisplayName("24차")]
      public double? N24
      {
        get => Items[23];
        set { SetValue(ref Items[23], value, nameof(N24)); RaisePropertyChanged(nameof(N24Color)); }
      }

      [DisplayName("25차")]
      public double? N25
      {
        get => Items[24];
        set { SetValue(ref Items[24], value, nameof(N25)); RaisePropertyChanged(nameof(N25Color)); }
      }

      [DisplayName("26차")]
      public double? N26
      {
        get => Items[25];
        set { SetValue(ref Items[25], value, nameof(N26)); RaisePropertyChanged(nameof(N26Color)); }
      }

      [DisplayName("27차")]
      public double? N27
      {
        get => Items[26];
        set { SetValue(ref Items[26], value, nameof(N27)); RaisePropertyChanged(nameof(N27Color)); }
      }

      [DisplayName("28차")]
      public double? N28
      {
        get => Items[27];
        set { SetValue(ref Items[27], value, nameof(N28)); RaisePropertyChanged(nameof(N28Color)); }
      }

      [DisplayName("29차")]
      public double? N29
      {
        get => Items[28];
        set { SetValue(ref Items[28], value, nameof(N29)); RaisePropertyChanged(nameof(N29Color)); }
      }

      [DisplayName("30차")]
      public double? N30
      {
        get => Items[29];
        set { SetValue(ref Items[29], value, nameof(N30)); RaisePropertyChanged(nameof(N30Color)); }
      }

      /// <summary>
      /// Cell colour: Lavender for an empty slot, Honeydew for a value below 1000, White otherwise.
      /// </summary>
      public Brush N01Color => N01 == null ? System.Windows.Media.Brushes.Lavender : N01 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N02Color => N02 == null ? System.Windows.Media.Brushes.Lavender : N02 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N03Color => N03 == null ? System.Windows.Media.Brushes.Lavender : N03 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N04Color => N04 == null ? System.Windows.Media.Brushes.Lavender : N04 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N05Color => N05 == null ? System.Windows.Media.Brushes.Lavender : N05 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N06Color => N06 == null ? System.Windows.Media.Brushes.Lavender : N06 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N07Color => N07 == null ? System.Windows.Media.Brushes.Lavender : N07 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N08Color => N08 == null ? System.Windows.Media.Brushes.Lavender : N08 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N09Color => N09 == null ? System.Windows.Media.Brushes.Lavender : N09 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N10Color => N10 == null ? System.Windows.Media.Brushes.Lavender : N10 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N11Color => N11 == null ? System.Windows.Media.Brushes.Lavender : N11 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N12Color => N12 == null ? System.Windows.Media.Brushes.Lavender : N12 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N13Color => N13 == null ? System.Windows.Media.Brushes.Lavender : N13 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N14Color => N14 == null ? System.Windows.Media.Brushes.Lavender : N14 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N15Color => N15 == null ? System.Windows.Media.Brushes.Lavender : N15 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N16Color => N16 == null ? System.Windows.Media.Brushes.Lavender : N16 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N17Color => N17 == null ? System.Windows.Media.Brushes.Lavender : N17 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N18Color => N18 == null ? System.Windows.Media.Brushes.Lavender : N18 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N19Color => N19 == null ? System.Windows.Media.Brushes.Lavender : N19 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N20Color => N20 == null ? System.Windows.Media.Brushes.Lavender : N20 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N21Color => N21 == null ? System.Windows.Media.Brushes.Lavender : N21 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N22Color => N22 == null ? System.Windows.Media.Brushes.Lavender : N22 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N23Color => N23 == null ? System.Windows.Media.Brushes.Lavender : N23 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N24Color => N24 == null ? System.Windows.Media.Brushes.Lavender : N24 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N25Color => N25 == null ? System.Windows.Media.Brushes.Lavender : N25 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N26Color => N26 == null ? System.Windows.Media.Brushes.Lavender : N26 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N27Color => N27 == null ? System.Windows.Media.Brushes.Lavender : N27 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N28Color => N28 == null ? System.Windows.Media.Brushes.Lavender : N28 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N29Color => N29 == null ? System.Windows.Media.Brushes.Lavender : N29 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
      public Brush N30Color => N30 == null ? System.Windows.Media.Brushes.Lavender : N30 < 1000 ? System.Windows.Media.Brushes.Honeydew : System.Windows.Media.Brushes.White;
    }

    #endregion SubClasses --------------------------------------------------------

    #region Properties -----------------------------------------------------------

    /// <summary>
    /// Usable stakes in the current step's row, or 0 when LevStep is past the last row; VerifyBett
    /// resets the step once LevLayer reaches this after a win.
    /// </summary>
    [JsonIgnore]
    public override int MaxLayer => model.Amounts.Count <= LevStep ? 0 : model.Amounts[LevStep].Count;

    /// <summary>
    /// Row count; NextAmount returns 0 and VerifyBett wraps LevStep to 0 when LevStep reaches it.
    /// </summary>
    internal int MaxLevStep => model.Amounts.Count;

    /// <summary>
    /// Flat form of the stake table: the getter trims each row at its first null and the setter
    /// rebuilds rows padded to LSize, so values after a gap are lost on a round trip.
    /// </summary>
    public double?[][] Amounts
    {
      get => (from s in model.Amounts select s.Items.TakeWhile(w=>w!=null).ToArray()).ToArray();
      set => model.Amounts = (from s in value select new TaltalinViewAmt(s)).ToList();
    }

    public bool StepLoss
    {
      get => model.StepLoss;
      set => model.StepLoss = value;
    }

    public override bool Reverse
    {
      get => model.Reverse;
      set => model.Reverse = value;
    }

    public int StartCnt
    {
      get => model.StartCnt;
      set => model.StartCnt = value;
    }

    public int FinishCnt
    {
      get => model.FinishCnt;
      set => model.FinishCnt = value;
    }

    public bool IsBreak
    {
      get => model.IsBreak;
      set => model.IsBreak = value;
    }

    public double WinRateS
    {
      get => model.WinRateS;
      set => model.WinRateS = value;
    }

    public double WinRateF
    {
      get => model.WinRateF;
      set => model.WinRateF = value;
    }

    public int LossAfterRest
    {
      get => model.LossAfterRest;
      set => model.LossAfterRest = value;
    }

    public int AlramLev
    {
      get => model.AlramLev;
      set => model.AlramLev = value;
    }

    /// <summary>
    /// Any piece that is not an integer parses as 0, e.g. "12,x,14" gives [12,0,14]; setting joins
    /// the array back with commas.
    /// </summary>
    public int[] ExceptCnt
    {
      get => (from s in model.ExceptCnt.Split(',') select int.TryParse(s, out var i) ? i : 0).ToArray();
      set => model.ExceptCnt = string.Join(",", value);
    }

    #endregion Properties --------------------------------------------------------

    #region Members --------------------------------------------------------------

    /// <summary>
    /// Single store for all settings, shared by the pass-through properties and the dialog.
    /// </summary>
    private readonly TaltalinViewModel model = new TaltalinViewModel();

    /// <summary>
    /// Game id of the last call that reached a bet decision; CanBetting returns nothing for the
    /// same id again. Calls stopped by the filters or by an exception leave it unchanged, so that
    /// game is evaluated again.
    /// </summary>
    private string prgid = "";

    /// <summary>
    /// Hands in the shoe with ties removed, refreshed by CanBetting and VerifyBett before UpdatePB.
    /// </summary>
    private int GameCount;

    /// <summary>
    /// Passing calls to skip before betting; cleared by a win and redrawn by each loss.
    /// </summary>
    private int RandomAfterRest;

    private int RestCount;

    /// <summary>
    /// Outcome of this strategy's own bets at positions 0, 1 and 2 of the current block of three
    /// hands; UpdatePB clears it whenever GameCount is a multiple of 3.
    /// </summary>
    List<bool?> WinList = Enumerable.Repeat((bool?)null, 3).ToList();

    /// <summary>
    /// Hit flags of Next1's latest complete scored group of three; starts all true, so no side is
    /// swapped until a group has been scored.
    /// </summary>
    List<bool> PrevWinList = Enumerable.Repeat(true, 3).ToList();

    public BettPatternMirror(string patternName) : base(patternName)
    {
    }

    /// <summary>
    /// Next1 starts at shoe position 3, so Next1[GameCount-6] is position GameCount-3, whose side
    /// is scored against Shoe[GameCount], the hand about to be dealt. Reads GameCount and _data as
    /// left by the last UpdatePB. Example: 9 hands gives Next1[3], position 6. An item without a
    /// side yields an empty string, which CanBetting turns into no bet.
    /// </summary>
    public string GetNextBet(string shoe)
    {
      // Below 6 hands there is no Next1 item at position GameCount-3.
      if (GameCount < 6)
        return null;

      return _data.Next1[GameCount - 6].pb.ToString();
    }

    /// <summary>
    /// Filters run in order: repeated game id, toBett, hand window, win-rate band, rest; only then
    /// is the side chosen and swapped. Returns the bet (or null) and a status text: win rate, rest
    /// progress or swap marker.
    /// </summary>
    public override (BetsState,string) CanBetting(string tid, string gid, Dictionary<string, object> opt)
    {
      try
      {
        if (prgid == gid)
          return (null,"");

        var name = Utils.Tn(tid);

        // A bet queued for an earlier game and never settled is dropped here, so BetsHist holds at
        // most the bet made by this call.
        BetsHist.Clear();

        // Ties are removed, so GameCount and every Shoe index count only P and B hands; any other
        // character makes pb2pb throw in UpdatePB, which ends in the catch below.
        var shoe = opt.ValueAs<string>("Shoe2", "").Replace("T", "");
        GameCount = shoe.Length;
        _data.Shoe = shoe.ToList();
        UpdatePB();

        var wl = String.Concat(PrevWinList.Select( b=>b?"O":"X"));

        Console.WriteLine("     >>>>>>>>>>>>>>  Result:" + wl);

        // toBett is recomputed by UpdatePB on every call.
        if (!toBett)
          return (null, $"승율:{_data.WinRate}%");

        // Hand window; with the defaults, hand counts 6 and 13 are skipped while 7 and 60 are
        // allowed.
        if ((StartCnt > GameCount) || (FinishCnt < GameCount) || ExceptCnt.Contains(GameCount))
          return (null, $"승율:{_data.WinRate}%");

        if (!(WinRateS <= _data.WinRate && WinRateF >= _data.WinRate))
          return (null, $"승율:{_data.WinRate}%");

        // With RandomAfterRest 2, two passing calls return 쉼:1/2 and 쉼:2/2 and the third bets.
        // RestCount goes back to 0 here while RandomAfterRest is cleared only by a win, so the
        // rest repeats before every bet until one wins.
        if (RandomAfterRest > 0)
        {
          if (RestCount < RandomAfterRest)
          {
            RestCount++;
            return (null, $"쉼:{RestCount}/{RandomAfterRest}");
          }
        }
        RestCount = 0;

        var amt = NextAmount;

        var bzType = GetNextBet(shoe);

        // Position of the upcoming hand (shoe index GameCount) in its block of three, the same
        // slot PrevWinList scored for that position.
        var seq = GameCount % 3;
        var isWin = PrevWinList[seq];

        Console.WriteLine($">>>>>>>> PrevWinList: {GameCount} | {seq} |{isWin}");

        // A miss at this position in the last scored group swaps the side, and Reverse swaps it
        // once more, so both together bet Next1's own side. Example: Next1 says P,
        // PrevWinList[seq] false, Reverse off gives B.
        if (!isWin)
        {
          bzType = bzType switch
          {
            "P" => "B",
            "B" => "P",
            _ => null,
          };
        }

        if (Reverse)
        {
          bzType = bzType switch
          {
            "P" => "B",
            "B" => "P",
            _ => null,
          };
        }

        // An empty or null side makes no bet; prgid is still set so this game is not evaluated
        // again.
        var bets = bzType switch
        {
          "P" => BetsState.CreatePlayer(amt),
          "B" => BetsState.CreateBanker(amt),
          _ => null,
        };

        if (bets != null) bets.WinRate = _data?.WinRate;

        if (bets == null)
        {
          prgid = gid;
          return (null, $"승율:{_data.WinRate}%");
        }

        // IsReal comes straight from the IsReal option, false when absent.
        bets.IsReal = opt.ValueAs<bool>("IsReal", false);
        bets.Betting = bzType;

        prgid = gid;
        Console.WriteLine($"[ {name} ] {Utils.VtPBT(bzType)} {bzType} Betting => {amt} \x1b[33m({PatternName})");

        BetsHist.Enqueue(bets);

        // Status text marks the swaps: 역베 for the PrevWinList swap and 역베+역베 when Reverse also
        // applies; Reverse alone keeps the win-rate text.
        string msg = null;
        if (!isWin) msg = "역베";
        if (!isWin && Reverse)
        {
          msg += "+역베";
        }
        if (msg != null)
          return (bets, msg ?? "");
        return (bets, $"승율:{_data.WinRate}%");
      }
      catch (Exception e)
      {
        // Any error gives no bet and leaves prgid, so the same game can be tried on the next call.
        Console.WriteLine($"[ ERROR - CanBetting ] {e}");
      }
      return (null, $"승율:{_data.WinRate}%");
    }

    /// <summary>
    /// Opposite side; any key other than P or B throws.
    /// </summary>
    static Dictionary<char, char> pb2pb = new Dictionary<char, char>() { { 'P', 'B' }, { 'B', 'P' } };
    /// <summary>
    /// Lookup from each 4-character Code0 entry to the two characters used for positions 1 and 2 of
    /// a block in Next1.
    /// </summary>
    static Dictionary<string, string> d42d2 = new Dictionary<string, string>() { { "0000", "00" }, { "0001", "11" }, { "0010", "01" }, { "0011", "10" }, { "0100", "10" }, { "0101", "01" }, { "0110", "11" }, { "0111", "00" }, { "1000", "11" }, { "1001", "00" }, { "1010", "10" }, { "1011", "01" }, { "1100", "01" }, { "1101", "10" }, { "1110", "00" }, { "1111", "11" } };
    /// <summary>
    /// Combines a side with one d42d2 character: 1 keeps the side, 0 swaps it.
    /// </summary>
    static Dictionary<string, char> pxbx = new Dictionary<string, char>() { { "P1", 'P' }, { "P0", 'B' }, { "B0", 'P' }, { "B1", 'B' } };

    /// <summary>
    /// Static, so all instances share one Data, and each UpdatePB replaces its lists.
    /// </summary>
    static Data _data = new Data();

    /// <summary>
    /// ab is a hand and ba its opposite (Next0 only); pb is a chosen side; ox is O or X once the
    /// hand three places later is in the shoe, else null.
    /// </summary>
    class NextItem
    {
      public char ab { get; set; }

      public char ba { get; set; }

      public char? ox { get; set; }

      public char? pb { get; set; }
    }

    class Data
    {
      /// <summary>
      /// Only scored items count. WinRate is hits over scored times 100, rounded by Math.Round,
      /// which takes halves to even: 7 of 12 gives 58, 1 of 8 gives 12; with nothing scored it is
      /// 0.
      /// </summary>
      public double TotalCount => Next1.Where(w => w.ox != null).Count();

      public double WinCount => Next1.Where(w => w.ox == 'O').Count();

      public double WinRate
      {
        get
        {
          if (TotalCount == 0)
            return 0;

          return Math.Round(WinCount / TotalCount * 100, 0);
        }
      }

      public List<char> Shoe { get; set; } = new List<char>();

      public List<NextItem> Next0 { get; set; } = new List<NextItem>();

      /// <summary>
      /// Wltv lists hold one entry per block of three: 승 if any item in the block hit, else 패.
      /// </summary>
      public List<string> Wltv0 { get; set; } = new List<string>();

      public List<string> Code0 { get; set; } = new List<string>();

      public List<NextItem> Next1 { get; set; } = new List<NextItem>();

      public List<string> Wltv1 { get; set; } = new List<string>();

      public List<NextItem> Next2 { get; set; } = new List<NextItem>();

      public List<string> Wltv2 { get; set; } = new List<string>();

    }

    /// <summary>
    /// Set by UpdatePB; CanBetting bets only while it is true.
    /// </summary>
    bool toBett = false;

    /// <summary>
    /// Rebuilds every _data list from _data.Shoe, then updates PrevWinList and toBett. Both
    /// CanBetting and VerifyBett run it right after loading the shoe, and GetNextBet depends on its
    /// result.
    /// </summary>
    private void UpdatePB()
    {
      var shcnt = _data.Shoe.Count;
      var d0 = new List<NextItem>();
      // One item per hand with the hand and its opposite side.
      for (int i = 0; i < shcnt; i++)
      {
        var c = _data.Shoe[i];
        var pb = pb2pb[c];
        d0.Add(new NextItem() { ab = c, ba = pb });
      }
      var z = d0.Count;
      // Scores each hand against the hand three places later: O when that hand is the opposite
      // side. Example: shoe P,B,B,B,P,B gives item 0 (P, opposite B) against Shoe[3]=B, so O. The
      // last three hands stay unscored.
      for (int i = 0; i < z; i++)
      {
        if (i + 3 < shcnt)
        {
          d0[i] = new NextItem() { ab = d0[i].ab, ba = d0[i].ba, ox = _data.Shoe[i + 3] == d0[i].ba ? 'O' : 'X' };
        }
      }

      _data.Next0 = d0;

      var wltv0 = new List<string>();
      // blk0 counts full blocks of three; the last full block is left out because its items may
      // not be scored yet. Example: 9 hands gives blk0 3 and covers blocks 0 and 1, items 0..5,
      // all scored since 5+3 < 9.
      var rem0 = z % 3;
      var blk0 = (z - rem0) / 3;
      for (int j = 0; j < blk0-1; j++)
      {
        var win = Enumerable.Range(0, 3).Any(i => 'O' == d0[j * 3 + i].ox); //다음차수가 하나라도 맞으면 승리
        wltv0.Add(win ? "승" : "패");
      }
      _data.Wltv0 = wltv0;

      var d1 = new List<string>();
      // One code per block from the third on: the flags of items i-6..i-3 (the block two back plus
      // the first item of the previous block), 1 for a hit (O). All four are always
      // scored because (i-3)+3 < shcnt. Example: i=6 uses items 0, 1, 2, 3.
      for (int i = 6; i < shcnt; i += 3)
      {
        var b4 = from k in Enumerable.Range(0, 4) select d0[i - 3 + k - 3].ox == 'O' ? '1' : '0';
        d1.Add(string.Join("", b4));
      }
      _data.Code0 = d1;

      var d1nn = new List<NextItem>();
      // Next1[n] is position n+3. j selects the code built three positions after the block start,
      // e.g. i=7 gives j=1, Code0[1] from items 3..6; when that code is not built yet, positions 1
      // and 2 of the block get no side.
      for (int i = 3; i < z; i++)
      {
        var j = (i - i % 3 - 3) / 3;

        var ff = d1.Count > j ? d1[j]: null;

        var fff = string.IsNullOrEmpty(ff) ? null : d42d2[ff];

        char? pb = null;
        char? ox = null;
        // The first position of each block takes the opposite of hand i; the other two apply
        // character k of the looked-up code to that opposite through pxbx. Example: hand i is P,
        // character 0 gives B0, so P.
        if (i % 3 == 0)
        {
          pb = d0[i].ba;
        }
        else
        {
          var k = i % 3 - 1;

          if (fff != null)
          {
            var f = d0[i].ba.ToString() + fff[k];
            pb = pxbx[f];
          }
        }
        // Scored only once Shoe[i+3] exists; items without a side stay unscored.
        if (pb != null)
        {
          if (i + 3 < shcnt)
          {
            var o = _data.Shoe[i + 3];
            ox = o == pb ? 'O' : 'X';
          }
        }

        d1nn.Add(new NextItem() { pb = pb, ox = ox });
      }

      _data.Next1 = d1nn;

      var wltv1 = new List<string>();
      // Next1 begins three positions later than Next0, so two fewer blocks are scored than blk0.
      var blk1a = blk0 - 2;
      for (int j = 0; j < blk1a; j++)
      {
        var win = Enumerable.Range(0, 3).Any(i => 'O' == d1nn[j * 3 + i].ox); //다음차수가 하나라도 맞으면 승리
        wltv1.Add(win ? "승" : "패");
      }
      _data.Wltv1 = wltv1;

      // Next2 is Next1 with each side swapped; Shoe[i+6] is the hand three places after its
      // position i+3.
      var d2nn = new List<NextItem>();
      var z2 = d1nn.Count;

      for (int i = 0; i <z2; i++)
      {
        char? pb = null;
        char? ox = null;

        var c = d1nn[i].pb;
        if (c!=null)
          pb = pb2pb[(char)c];

        if (i + 6 < shcnt)
        {
          var o = _data.Shoe[i + 6];
          if (pb != null)
          {
            ox = o == pb ? 'O' : 'X';
          }
        }

        d2nn.Add(new NextItem() { pb = pb, ox = ox });
      }

      _data.Next2 = d2nn;

      var wltv2 = new List<string>();
      var blk2a = blk0 - 2;
      for (int j = 0;  j < blk2a; j++)
      {
        var win = Enumerable.Range(0, 3).Any(i => 'O' == d2nn[j * 3 + i].ox); //다음차수가 하나라도 맞으면 승리
        wltv2.Add(win ? "승" : "패");
      }
      _data.Wltv2 = wltv2;

      // Takes the scored Next1 items in order, groups them three at a time by their rank among
      // scored items and keeps the flags (true for O) of the last full group. When every position
      // from 3 on is scored, slot n matches positions whose index % 3 is n. With no full group the
      // previous PrevWinList stays.
      var pp = (from w in d1nn.Where(w => w.ox != null).Select((s, i) => (s.ox != 'X', i)).GroupBy(g => g.i / 3, (k, v) => (k, v.Select(s => s.Item1).ToList())) where w.Item2.Count==3 select w.Item2).LastOrDefault();

      if (pp != null) PrevWinList = pp;

      // A new block (GameCount a multiple of 3) always allows betting and clears WinList; inside a
      // block, IsBreak stops betting after a win in that block.
      toBett = false;
      if (GameCount % 3 == 0)
      {
        toBett = true;
        for (int i = 0; i < WinList.Count; i++)
        {
          WinList[i] = null;
        }
      }
      else
      {
        if(IsBreak)
          toBett = !WinList.Any(s => s == true);
        else
          toBett = true;
      }
    }

    /// <summary>
    /// Reloads the shoe, then settles the oldest queued bet. Returns (true, false) when nothing is
    /// settled, i.e. no pending bet, a null result or a tie, which all leave the staking state
    /// unchanged, and (false, false) only when an exception is caught.
    /// </summary>
    public override (bool, bool) VerifyBett(string tid, string gid, BetsState sts, string dealt, Dictionary<string, object> opt)
    {
      try
      {
        var recovered = false;

        var shoe = opt.ValueAs<string>("Shoe2", "").Replace("T", "");
        GameCount = shoe.Length;
        _data.Shoe = shoe.ToList();
        UpdatePB();

        if (BetsHist.Count == 0)
          return (true, false);

        var name = Utils.Tn(tid);

        var bets = BetsHist.Dequeue();

        bets.Verify(dealt);

        if (bets.Result == null)
          return (true, false);

        // Result is read as 1 win, -1 loss, 0 tie; any other value is booked as a loss.
        if (bets.Result == 0)
        {
          Console.WriteLine($"[ {name} ] \x1b[100m>>> Tie");
          return (true, false);
        }

        var seq = GameCount % 3;
        bool isWin;

        if (bets.Result == 1)
        {
          isWin = true;
          Console.WriteLine($"[ {name} ] \x1b[32m>>> Win!! {bets.Amount} => {bets.Payoff} ({PatternName})");

        }
        else if(bets.Result == -1)
        {
          isWin = false;
          Console.WriteLine($"[ {name} ] \x1b[31m>>> Lose... {bets.Amount} => 0 ({PatternName})");
        }
        else
        {
          isWin = false;
          Console.WriteLine($"[ ERROR ]\x1b[37;41m 베팅결과를 확인 할 수 없습니다.");
        }

        // Profit changes by Payoff minus Amount; e.g. stake 1000 with payoff 2000 adds 1000.
        var hap = bets.Payoff - bets.Amount;
        Profit += hap;
        Console.WriteLine($"[ ! {name} ] 손익 = {Profit} | {PatternName}");

        // The settled bet was on the hand just added, index GameCount-1, so its slot is
        // (GameCount-1) % 3 written without a negative operand. Example: bet at 8 hands (slot 2),
        // now 9 hands gives (0+2)%3 = 2.
        seq = (GameCount % 3 + 2) % 3;
        WinList[seq] = isWin;

        // A win resets the step when Utils.GameProfit is positive; otherwise it records one more
        // win at this step and resets once LevLayer reaches MaxLayer.
        if (isWin)
        {
          if (Utils.GameProfit > 0)
          {
            WinLayer.Clear();
            LevStep = 0;
            Console.WriteLine($"[ {name} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
          }
          else
          {
            WinLayer.Push(true);
            Console.WriteLine($"[ {name} | 적중 ] 단계 {LevStep + 1} | {LevLayer + 1}차");
            if (LevLayer >= MaxLayer)
            {
              WinLayer.Clear();
              LevStep = 0;
              Console.WriteLine($"[ {name} | 목표달성 ] \x1b[46;37m 단계 초기화 {LevStep + 1}");
            }
          }
          RandomAfterRest = 0; //승리 시 랜덤쉬기 초기화
        }
        else
        {
          // StepLoss clears the win record so every loss raises the step; otherwise a loss first
          // takes back one recorded win and raises the step only when none are left.
          if (StepLoss)
          {
            WinLayer.Clear();
          }
          if (WinLayer.Count == 0)
          {
            LevStep++;
            // Compared 1-based: with AlramLev 8 the alert speaks when LevStep becomes 7.
            if (LevStep + 1 == AlramLev)
            {
              Utils.Speak($"{name} {AlramLev} 마틴 알림");
            }
            Console.WriteLine($"[ {name} | 미적 ] \x1b[31m▲\x1b[0m 단계 증가 | {LevStep + 1} | 1차");
          }
          else
          {
            WinLayer.Pop();
            Console.WriteLine($"[ {name} | 미적 ] \x1b[34m▼\x1b[0m 차수 감소 | {LevStep + 1} | {LevLayer + 1}차");
          }

          // Running past the last row wraps to step 0; e.g. with 5 rows, a loss at LevStep 4 gives
          // 5, then 0.
          if (LevStep >= MaxLevStep)
          {
            WinLayer.Clear();
            LevStep = 0;
            Console.WriteLine($"[ {name} ! 미적 ]\x1b[31m 최대단계 도달로 리셋 {LevStep + 1}");
          }

          // A negative LossAfterRest makes Next throw, which ends in the catch and returns (false,
          // false).
          Random rnd = new Random();
          RandomAfterRest = LossAfterRest == 0 ? 0 : rnd.Next(1, LossAfterRest);
        }

        Console.WriteLine($"[ {name} ] 게임단계 =>> {LevStep + 1}단\t (MAX:{MaxLevStep}) ");

        return (true, recovered);
      }
      catch (Exception e)
      {
        Console.WriteLine($"[ ERROR - VerifyBett ] {e}");
      }
      return (false, false);
    }

    /// <summary>
    /// Runs on a shoe change. Only when the ResetWhenBurn option is true are Round, LevStep and
    /// WinLayer reset; Profit, PrevWinList and the rest counters carry over.
    /// </summary>
    public override void Burned(string tid, string gid, Dictionary<string, object> opt = null)
    {
        Console.WriteLine("[ Burned ] " + Utils.Tn(tid) + " - 슈교체");
        
        // 슈교체 시 초기화 옵션 처리
        bool resetWhenBurn = opt.ValueAs<bool>("ResetWhenBurn", false);
        if (resetWhenBurn)
        {
            Round = 0;
            LevStep = 0;
            WinLayer.Clear();
            Console.WriteLine($"{tid} - [슈교체] 슈교체로 초기화합니다.");
        }
    }

    /// <summary>
    /// Edits a copy of the settings in a PropertyTools dialog and writes them back only when
    /// ShowDialog returns true. The copy holds its own Amounts list and row objects.
    /// </summary>
    public override bool? ShowOptionDialog()
    {
      var m = new TaltalinViewModel()
      {
        Amounts = model.Amounts.Select(s => new TaltalinViewAmt(s.Items)).ToList(),
        StepLoss = model.StepLoss,
        Reverse = model.Reverse,
        StartCnt = model.StartCnt,
        FinishCnt = model.FinishCnt,
        IsBreak = model.IsBreak,
        WinRateS = model.WinRateS,
        WinRateF = model.WinRateF,
        AlramLev = model.AlramLev,
        ExceptCnt = model.ExceptCnt,
        LossAfterRest = model.LossAfterRest,
      };

      var app = Application.Current;

      var diag = new PropertyDialog()
      {
        Title = PatternName,
        Owner = app.MainWindow,
        WindowStartupLocation = WindowStartupLocation.CenterScreen,
        Resources = Application.Current.Resources,
        Background = app.FindResource("MaterialDesignPaper") as Brush,
        MinWidth = 300,
        Width = 300,

        PropertyControl =
        {
          ControlFactory = CustomControlFactory.Instance,
          TabVisibility = TabVisibility.Collapsed,
          SelectedObject = m,
        }
      };

      var bret = diag.ShowDialog();

      if (bret == true)
      {
        // Rows with no value at all are dropped; a row with values but an empty first cell is kept
        // and has Count 0.
        model.Amounts = (from w in m.Amounts where w.Items.Any(b=>b!=null) select w).ToList();
        model.StepLoss = m.StepLoss;
        model.Reverse = m.Reverse;
        model.StartCnt = m.StartCnt;
        model.FinishCnt = m.FinishCnt;
        model.WinRateS = m.WinRateS;
        model.WinRateF = m.WinRateF;
        model.IsBreak = m.IsBreak;
        model.AlramLev = m.AlramLev;
        model.ExceptCnt = m.ExceptCnt;
        model.LossAfterRest = m.LossAfterRest;
      }

      return bret;
    }

    #endregion Members -----------------------------------------------------------
  }
}
