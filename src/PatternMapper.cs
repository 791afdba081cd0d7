/*
 * Keeps one PatternCollection per live table, keyed by table id, and provides the windows that
 * edit and monitor those collections. UpdateTable brings the dictionary in line with the current
 * table list, and it should run before Show or ShowDetail, because both windows draw only the
 * tables already in the dictionary. Show is a modal editor that adds patterns to every table, to a
 * single table, or clears them. Every add goes through the GetPatterns picker, which offers the
 * shared BettPatterns list; a Clone of each picked pattern is what gets stored. ShowDetail is a
 * non-modal monitor that rebuilds its GetBlock rows whenever it is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;

namespace Evolution;

/// <summary>
/// Owns the pattern templates and the per-table assignments; all of its windows read and change
/// TablePatterns directly, with no copy in between.
/// </summary>
public class PatternMapper
{
    /// <summary>
    /// Template patterns listed in the GetPatterns picker. The picker returns these instances
    /// themselves, so callers clone them before storing them on a table.
    /// </summary>
    public List<IBettPattern> BettPatterns { get; set; } = [];

    CancellationTokenSource cts = new CancellationTokenSource(); 
    /// <summary>
    /// Table id to that table's assigned patterns. Entries are created and removed only by
    /// UpdateTable; the windows change the collections inside the entries, never the key set.
    /// </summary>
    public Dictionary<string, PatternCollection> TablePatterns { get; set; } = [];

    public PatternMapper()
    {
    }

    /// <summary>
    /// Adds a collection for each incoming id that has none and drops each stored id that is not in
    /// tableIds. Ids present on both sides keep their existing collection, patterns, profit and
    /// stored name. For example, keys {A, B} with incoming {B, C} adds C, removes A, and leaves B
    /// untouched. A null tableIds throws.
    /// </summary>
    public void UpdateTable(List<(string Id, string Name)> tableIds)
    {
        // 기존에 저장된 백업 테이블들
        var origin_ids = TablePatterns.Keys.ToList();
        // Except yields distinct ids, so a duplicated incoming id is added only once, and Find
        // then takes the first tuple with that id for the name.
        var updated_ids = tableIds.Select(s => s.Id).ToList();

        // 추가된 테이블
        var add_ids = updated_ids.Except(origin_ids);

        // 삭제된 테이블
        var remove_ids = origin_ids.Except(updated_ids).ToList();

        // Adding to the dictionary inside this loop is allowed because add_ids is computed from
        // the two materialised id lists, not from the dictionary itself.
        foreach (var add in add_ids)
        {
            var updated = tableIds.Find(s => s.Id == add);
            // TableId is taken from the matched tuple, so it always equals the dictionary key.
            TablePatterns.Add(add, new PatternCollection { TableId = updated.Id, TableName = updated.Name });
        }

        // Forces a full garbage collection after the removed collections are released.
        foreach (var remove in remove_ids)
            TablePatterns.Remove(remove);

        GC.Collect();
    }

    /// <summary>
    /// Opens the modal mapping editor and blocks until it closes. Each change is applied to
    /// TablePatterns immediately, so closing the window does not need to commit anything.
    /// </summary>
    public void Show()
    {
        // Captured by the closures below. It stays null until the Border callback in the content
        // builder assigns it, which happens before any button can be clicked.
        System.Windows.Controls.Border? tables = null;

        var dlg = new System.Windows.Window
        {
            Title = "테이블 패턴 매핑",
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
            WindowStyle = System.Windows.WindowStyle.ToolWindow,
            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 48, 48, 48)),
            SizeToContent = SizeToContent.WidthAndHeight,
            MinWidth = 100,
            MinHeight = 100,
            Width = 360,
            Height = 500,
            MaxHeight = 900,
            MaxWidth = 1200
        };

        // Builds the row with bulk add, clear all, and confirm. Their handlers change
        // TablePatterns and then redraw the full list through UpdateTablePatterns.
        UIElement AddButtons()
        {
            return EasyWpf.WrapPanel(
                        EasyWpf.New(
                            EasyWpf.Button("일괄 추가", self => {
                                self.Margin = new Thickness(0, 0, 10, 0);
                            }, (s, e) =>
                            {
                                // One picker session serves every table. Cancelling it returns an
                                // empty list, so the loops below add nothing.
                                var ptns = GetPatterns();
                                foreach (var tp in TablePatterns)
                                {
                                    foreach (var bp in ptns)
                                    {
                                        // A pattern is skipped for a table when the table's id
                                        // equals the pattern's name.
                                        if (tp.Key == bp.PatternName)
                                            continue;

                                        // Every table receives its own Clone, not the picked
                                        // template instance.
                                        tp.Value.AddPattern(bp.Clone());
                                    }
                                }

                                UpdateTablePatterns();
                            }),
                            EasyWpf.Button("모두 삭제", self => {
                                self.Margin = new Thickness(0, 0, 10, 0);
                                self.BorderBrush = System.Windows.Media.Brushes.OrangeRed;
                                self.Background = System.Windows.Media.Brushes.OrangeRed;
                            }, (s, e) =>
                            {
                                // Clears each table's list directly without going through
                                // AddPattern; the dictionary entries themselves stay.
                                foreach (var tp in TablePatterns)
                                    tp.Value.BettPatterns.Clear();

                                UpdateTablePatterns();
                            }),
                            EasyWpf.Button("확인 (닫기)", self => {
                                self.Margin = new Thickness(0, 0, 10, 0);
                                self.BorderBrush = System.Windows.Media.Brushes.DodgerBlue;
                                self.Background = System.Windows.Media.Brushes.DodgerBlue;
                            }, (s, e) =>
                            {
                                try
                                {
                                    var jsonString = JsonConvert.SerializeObject(TablePatterns.Select(b => new { 
                                                                                                                    tableid = b.Key,
                                                                                                                    patterns = b.Value.BettPatterns.Select(x => new
                                                                                                                               { PatternType = x.PatternType, PatternName = x.PatternName }).ToList()
                                                                                                                    }).ToList());
                                }
                                catch { }


                                // Assigning DialogResult on a window opened with ShowDialog closes
                                // it, which lets ShowDialog return true.
                                dlg.DialogResult = true;
                            })
                        ),
                        self => {
                            self.Margin = new Thickness(3);
                        });
        }

        // Replaces the child of the captured border with a freshly built block for each table.
        // This drops any per-table "+" refreshes and shows the current dictionary contents.
        void UpdateTablePatterns()
        {
            if (tables != null)
            {
                tables.Child = EasyWpf.StackPanel(
                             TablePatterns.Select(s => GetPatternBlocks(s.Value)).ToArray()
                         );
            }

            GC.Collect();
        }

        // The button row comes first, then the named border whose child UpdateTablePatterns later
        // replaces. The border's callback hands the border to the tables variable.
        dlg.Content = EasyWpf.ScrollViewer(
                            EasyWpf.StackPanel(
                                EasyWpf.New(
                                    AddButtons(),
                                    EasyWpf.Border(
                                        EasyWpf.StackPanel(
                                            TablePatterns.Select(s => GetPatternBlocks(s.Value)).ToArray()
                                        ), bdr => tables = bdr, name: "tables")
                                )
                            )
                        );

        dlg.ShowDialog();
    }

    /// <summary>
    /// Opens the status window without blocking and returns at once. Its refreshes read live values
    /// from TablePatterns and from each pattern every time they run.
    /// </summary>
    public void ShowDetail()
    {
        // Assigned by the value TextBlock's callback while the button row is built.
        // PrintPatternSummary writes the total into it.
        System.Windows.Controls.TextBlock? totalProfit = null;
        // Counts the auto-refresh loops started; only the latest one keeps running.
        int autoRun = 0;

        var dlg = new System.Windows.Window
        {
            Title = "게임 현황 테이블",
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
            WindowStyle = System.Windows.WindowStyle.ToolWindow,
            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 48, 48, 48)),
            SizeToContent = SizeToContent.WidthAndHeight,
            MinWidth = 100,
            MinHeight = 100,
            Width = 360,
            Height = 500,
            MaxHeight = 900,
            MaxWidth = 1200
        };

        // Builds the refresh, close, and auto-refresh controls, plus a right-aligned label and
        // value pair for the overall profit.
        UIElement AddButtons()
        {
            return EasyWpf.StackPanel(
                        EasyWpf.New(
                            EasyWpf.Button("새로고침", self =>
                                {
                                    self.Margin = new Thickness(10, 5, 10, 5);
                                }, (s, e) =>
                                {
                                    PrintPatternSummary();
                                }),
                            EasyWpf.Button("닫기", self =>
                                {
                                    self.Margin = new Thickness(0, 5, 10, 5);
                                    self.BorderBrush = System.Windows.Media.Brushes.OrangeRed;
                                    self.Background = System.Windows.Media.Brushes.OrangeRed;
                                }, (s, e) =>
                                {
                                    dlg.Close();
                                }),
                            EasyWpf.CheckBox("자동새로고침", self =>
                                {
                                    self.Margin = new Thickness(10, 5, 10, 5);
                                    self.IsChecked = false;
                                    self.Foreground = System.Windows.Media.Brushes.White;
                                }, (s, e) =>
                                {
                                    try
                                    {
                                        // Each time this handler fires, it queues a new loop on
                                        // the UI dispatcher. Because the loop started there, every
                                        // await resumes on the UI thread, so PrintPatternSummary
                                        // can touch controls. Each pass waits one second; the loop
                                        // ends once the box is unchecked, the window is closed or a
                                        // newer loop has started.
                                        var run = ++autoRun;
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                                        {
                                            while (true)
                                            {
                                                await Task.Delay(1000);
                                                if (run != autoRun || s.IsChecked != true || !dlg.IsVisible)
                                                    break;
                                                PrintPatternSummary();
                                            }
                                        }));
                                    } catch
                                    {
                                        // This catch covers only the queueing call; anything
                                        // thrown inside the async loop after its first await is
                                        // not caught here.
                                        s.IsChecked = false;
                                    }
                                }),
                            EasyWpf.StackPanel(
                                EasyWpf.New(
                                    EasyWpf.TextBlock("총패턴손익:", self => {
                                        self.Margin = new Thickness(10, 5, 10, 5);
                                        self.Foreground = System.Windows.Media.Brushes.White;
                                    }),
                                    EasyWpf.TextBlock("0", self => {
                                        self.Margin = new Thickness(10, 5, 10, 5);
                                        self.Foreground = System.Windows.Media.Brushes.SkyBlue;
                                        totalProfit = self;
                                    })
                                ), self => 
                                {
                                    self.Orientation = Orientation.Horizontal;
                                    self.VerticalAlignment = VerticalAlignment.Center;
                                    self.HorizontalAlignment = HorizontalAlignment.Right;
                                })
                        ), self => self.Orientation = Orientation.Horizontal);
        }

        // Looks up the border named "tables" in the window and replaces its content with one
        // GetBlock per table. Then it writes the sum of the table profits into the total label. It
        // returns early and changes nothing if the border is not found.
        void PrintPatternSummary()
        {
            var tables = EasyWpf.FindByName(dlg, "tables") as System.Windows.Controls.Border;
            if (tables == null)
                return;

            tables.Child = EasyWpf.StackPanel(
                             TablePatterns.Select(s => GetBlock(s.Value)).ToArray()
                         );

            if (totalProfit != null)
            {
                // The sum of the collections' Profit values is formatted with "#,##0", so 1234567
                // shows as "1,234,567" and -1500 shows as "-1,500". An empty dictionary shows "0".
                var total = TablePatterns.Sum(s => s.Value.Profit);
                totalProfit!.Text = total.ToString("#,##0");
            }
        }

        // The border starts empty and the first PrintPatternSummary call fills it.
        dlg.Content = EasyWpf.ScrollViewer(
                                    EasyWpf.StackPanel(
                                        EasyWpf.New(
                                            AddButtons(),
                                            EasyWpf.Border(null, name: "tables")
                                        )
                                    )
                                );

        // Fills the rows before the window is shown, so the window opens with the current data.
        PrintPatternSummary();
        dlg.Show();
    }

    /// <summary>
    /// Builds one editable table row: the table name on the left, a "+" button docked right, and
    /// the pattern list filling the rest. The DockPanel gives its last child the space that
    /// remains. The "+" button refreshes only this row's list, in place.
    /// </summary>
    System.Windows.UIElement GetPatternBlocks(PatternCollection pc)
    {
        var tbTable = EasyWpf.Label(pc.TableName, self => {
            self.Foreground = System.Windows.Media.Brushes.DodgerBlue;
            self.FontWeight = System.Windows.FontWeights.Bold;
            self.BorderBrush = System.Windows.Media.Brushes.White;
            self.BorderThickness = new Thickness(0, 0, 1, 0);
            self.Padding = new Thickness(5, 0, 10, 0);
        });

        // Captured by the "+" handler and set by the StackPanel callback when the list is built.
        System.Windows.Controls.StackPanel? ptns = null;
        var btnTable = EasyWpf.Border(EasyWpf.Button("+", self => {
                self.Width = 24;
                self.Height = 24;
                self.Padding = new Thickness(2);
                self.Margin = new Thickness(3, 1, 1, 1);
            }, (s, e) =>
            {
                // Picked templates are cloned and added to this table only. A cancelled picker
                // adds nothing, but the list below is still rebuilt.
                var newPtns = GetPatterns();
                foreach (var ptn in newPtns)
                    pc.AddPattern(ptn.Clone());

                if (ptns != null) 
                {
                    // Rebuilds the child rows from the updated collection and swaps them into the
                    // existing panel, so the rest of the window is not redrawn.
                    var update_ptns = GetReadOnlyPatternBlocks(pc);
                    ptns.Children.Clear();
                    foreach (var pt in update_ptns)
                        ptns.Children.Add(pt);
                }
            }), OnCreated: self => {
                self.BorderBrush = System.Windows.Media.Brushes.White;
                self.BorderThickness = new Thickness(1, 0, 0, 0);
                DockPanel.SetDock(self, Dock.Right);
            }, name: null);

        var grdPtn = EasyWpf.StackPanel(GetReadOnlyPatternBlocks(pc),
                        self => {
                            ptns = self;
                        }, name: "ptns");

        var dp = EasyWpf.DockPanel(
                    EasyWpf.New(
                        tbTable, btnTable, grdPtn
                    )
                );
        return EasyWpf.Border(dp, OnCreated: self => {
                            self.Padding = new Thickness(3);
                            self.Margin = new Thickness(1);
                            self.BorderBrush = System.Windows.Media.Brushes.White;
                            self.BorderThickness = new Thickness(1);
                            self.MinWidth = 100;
                        }, name: null);
    }

    /// <summary>
    /// Produces one read-only row per assigned pattern, in the collection's order: the type, a
    /// marker whose text and colour (OrangeRed or DodgerBlue) follow Reverse, and the name. An
    /// empty collection gives an empty array.
    /// </summary>
    UIElement[] GetReadOnlyPatternBlocks(PatternCollection pc)
    {
        var blockPatterns = pc.BettPatterns.Select(bp =>
            EasyWpf.Border(
                EasyWpf.DockPanel(
                    EasyWpf.New(
                        EasyWpf.Label(bp.PatternType, self => {
                            self.BorderBrush = System.Windows.Media.Brushes.DimGray;
                            self.BorderThickness = new Thickness(0, 0, 1, 0);
                        }),
                        EasyWpf.Label(bp.Reverse ? "역베" : "정베", self => {
                            self.Foreground = bp.Reverse ? System.Windows.Media.Brushes.OrangeRed : System.Windows.Media.Brushes.DodgerBlue;
                            self.BorderBrush = System.Windows.Media.Brushes.DimGray;
                            self.BorderThickness = new Thickness(0, 0, 1, 0);
                        }),
                        EasyWpf.Label(bp.PatternName)
                )))).ToArray();

        return blockPatterns;
    }

    /// <summary>
    /// Returns the collection for tableId, or null when UpdateTable has not added that id.
    /// </summary>
    public PatternCollection? GetPattern(string tableId)
    {
        if (TablePatterns.ContainsKey(tableId))
            return TablePatterns[tableId];
        return null;
    }

    /// <summary>
    /// Builds one status block per table. A header holds the name and the table profit, and below
    /// it is one row per pattern showing round, step, highest step, layer, next stake and profit.
    /// It is static and reads only from pc, so it depends on no window state.
    /// </summary>
    internal static UIElement GetBlock(PatternCollection pc)
    {
        // Profit is read once, so the header's text and colour come from the same value.
        var profit = pc.Profit;
        var linkTable = EasyWpf.Border(EasyWpf.DockPanel(
                            EasyWpf.New(
                                EasyWpf.StackPanel(
                                    EasyWpf.New(
                                        EasyWpf.Label(pc.TableName, self => {
                                            self.MinWidth = 180;
                                            self.FontWeight = System.Windows.FontWeights.Bold;
                                            self.Foreground = System.Windows.Media.Brushes.Goldenrod;
                                        }),
                                        EasyWpf.Label(string.Format("개별손익: {0:#,##0}", profit), self => {
                                            self.HorizontalContentAlignment = HorizontalAlignment.Right;
                                            // The colour is LightGray for zero, DodgerBlue for a
                                            // gain, and OrangeRed for a loss; the pattern profit
                                            // label below uses the same rule.
                                            self.Foreground = profit == 0 ? System.Windows.Media.Brushes.LightGray : profit > 0 ? System.Windows.Media.Brushes.DodgerBlue : System.Windows.Media.Brushes.OrangeRed;
                                        })
                                    )   
                                ),
                            
                                EasyWpf.StackPanel(
                                    pc.BettPatterns.Select(bp => EasyWpf.Border(
                                                                    EasyWpf.DockPanel(
                                                                        EasyWpf.New(
                                                                            EasyWpf.Label(bp.PatternName, self => {
                                                                                self.MinWidth = 180;
                                                                                self.BorderBrush = System.Windows.Media.Brushes.DimGray;
                                                                                self.BorderThickness = new Thickness(1, 0, 0, 1);
                                                                                self.Foreground = bp.Reverse ? System.Windows.Media.Brushes.OrangeRed : System.Windows.Media.Brushes.DodgerBlue;
                                                                                // Double-clicking a pattern name opens that
                                                                                // pattern's own detail view for this table.
                                                                                self.MouseDoubleClick += (object s, System.Windows.Input.MouseButtonEventArgs e) =>
                                                                                {
                                                                                    bp.ShowDetails(pc.TableName);
                                                                                };
                                                                            }),
                                                                            EasyWpf.Label(string.Format("{0}라운드", bp.Round + 1), self => {
                                                                                // The round label is collapsed when MaxRound is 1 or
                                                                                // less, because then only one round can exist. The
                                                                                // layer label below follows the same rule with
                                                                                // MaxLayer.
                                                                                self.Visibility = bp.MaxRound > 1 ? Visibility.Visible : Visibility.Collapsed;
                                                                                self.BorderBrush = System.Windows.Media.Brushes.DimGray;
                                                                                self.BorderThickness = new Thickness(1, 0, 0, 1);
                                                                            }),
                                                                            EasyWpf.Label(string.Format("{0}단", bp.LevStep + 1), self => {
                                                                                self.BorderBrush = System.Windows.Media.Brushes.DimGray;
                                                                                self.BorderThickness = new Thickness(1, 0, 0, 1);
                                                                            }),
                                                                            EasyWpf.Label(string.Format("Max:{0}", bp.HighStep + 1), self => {
                                                                                self.BorderBrush = System.Windows.Media.Brushes.DimGray;
                                                                                self.Foreground = System.Windows.Media.Brushes.OrangeRed;
                                                                                self.BorderThickness = new Thickness(1, 0, 0, 1);
                                                                            }),
                                                                            EasyWpf.Label(string.Format("{0}차", bp.LevLayer + 1), self => {
                                                                                self.Visibility = bp.MaxLayer > 1 ? Visibility.Visible : Visibility.Collapsed;
                                                                                self.BorderBrush = System.Windows.Media.Brushes.DimGray;
                                                                                self.BorderThickness = new Thickness(1, 0, 0, 1);
                                                                            }),
                                                                            EasyWpf.Label(string.Format("다음베팅: {0:#,##0}", bp.NextAmount), self => {
                                                                                self.BorderBrush = System.Windows.Media.Brushes.DimGray;
                                                                                self.BorderThickness = new Thickness(1, 0, 0, 1);
                                                                                self.HorizontalContentAlignment = HorizontalAlignment.Right;
                                                                            }),
                                                                            EasyWpf.Label(string.Format("손익: {0:#,##0}", bp.Profit), self => {
                                                                                self.BorderBrush = System.Windows.Media.Brushes.DimGray;
                                                                                self.BorderThickness = new Thickness(1, 0, 0, 1);
                                                                                self.HorizontalContentAlignment = HorizontalAlignment.Right;
                                                                                self.Foreground = bp.Profit == 0 ? System.Windows.Media.Brushes.LightGray : bp.Profit > 0 ? System.Windows.Media.Brushes.DodgerBlue : System.Windows.Media.Brushes.OrangeRed;
                                                                            })
                                                                )))).ToArray())
                                    )
                                ), OnCreated: self => {
                                    self.BorderBrush = System.Windows.Media.Brushes.White;
                                    self.BorderThickness = new Thickness(1);
                                    self.Margin = new Thickness(0, 1, 0, 5);
                                });


        return linkTable;
    }

    /// <summary>
    /// Shows a modal picker over BettPatterns and returns the rows selected when confirmed.
    /// Cancelling, or closing the window by its frame, returns an empty list. The returned items
    /// are the template instances themselves, not copies.
    /// </summary>
    List<IBettPattern> GetPatterns()
    {
        var ret = new List<IBettPattern>();
        var pop = new System.Windows.Window
        {
            Title = "패턴 선택",
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
            WindowStyle = System.Windows.WindowStyle.ToolWindow,
            Background = new System.Windows.Media.LinearGradientBrush(System.Windows.Media.Color.FromArgb(255, 48, 48, 48), System.Windows.Media.Color.FromArgb(255, 32, 32, 32), 45),
            SizeToContent = SizeToContent.WidthAndHeight,
            MinWidth = 100,
            MinHeight = 100,
            MaxWidth = 800,
            MaxHeight = 600
        };

        pop.Content = EasyWpf.StackPanel(
                        EasyWpf.New(
                            EasyWpf.Border(
                            EasyWpf.DataGrid(BettPatterns, self => {
                                    // The grid is read-only, so the picker cannot change template
                                    // values.
                                    self.IsReadOnly = true;
                                    self.CanUserAddRows = false;
                                    self.CanUserDeleteRows = false;
                                    self.AutoGenerateColumns = false;
                                    self.Columns.Add(new DataGridTextColumn { Header = "방식", Binding = new System.Windows.Data.Binding("PatternType"), Width = new DataGridLength(1, DataGridLengthUnitType.Auto) });
                                    self.Columns.Add(new DataGridCheckBoxColumn { Header = "역배", Binding = new System.Windows.Data.Binding("Reverse"), Width = new DataGridLength(1, DataGridLengthUnitType.Auto) });
                                    self.Columns.Add(new DataGridTextColumn { Header = "이름", Binding = new System.Windows.Data.Binding("PatternName"), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
                                    self.Columns.Add(new DataGridTextColumn { Header = "시작금액", Binding = new System.Windows.Data.Binding("NextAmount"), Width = new DataGridLength(1, DataGridLengthUnitType.Auto) });
                                    self.Columns.Add(new DataGridTextColumn { Header = "최대라운드", Binding = new System.Windows.Data.Binding("MaxRound"), Width = new DataGridLength(1, DataGridLengthUnitType.Auto) });
                                    self.Columns.Add(new DataGridTextColumn { Header = "최대회차", Binding = new System.Windows.Data.Binding("MaxLayer"), Width = new DataGridLength(1, DataGridLengthUnitType.Auto) });
                                    self.MaxHeight = 450;
                        }, (s, e) => {
                                // Every selection callback replaces ret with the current
                                // selection, so only the selection at confirm time counts. OfType
                                // drops any item that is not an IBettPattern.
                                ret = s.SelectedItems.OfType<IBettPattern>().ToList();
                        })),
                            EasyWpf.Border(
                                EasyWpf.Grid(
                                    EasyWpf.New(
                                        EasyWpf.Button("선택 (추가)", self => {
                                            self.Margin = new Thickness(15, 5, 15, 5);
                                        }, (s, e) => {
                                            // Setting DialogResult to true closes the picker and
                                            // makes ShowDialog return true. The cancel button
                                            // below sets false, which also closes it.
                                            pop.DialogResult = true;
                                        }),
                                        EasyWpf.Button("취소 (닫기)", self => {
                                            self.Margin = new Thickness(15, 5, 15, 5);
                                        }, (s, e) =>
                                        {
                                            pop.DialogResult = false;
                                        }, System.Windows.Media.Brushes.OrangeRed)
                                    ),
                                    self => {
                                        // Two equal columns hold the confirm and cancel buttons
                                        // side by side.
                                        self.ColumnDefinitions.Add(new ColumnDefinition());
                                        self.ColumnDefinitions.Add(new ColumnDefinition());
                                        EasyWpf.SetGrid(self, 0, 0, 0, 1, 1);
                                        EasyWpf.SetGrid(self, 1, 0, 1, 1, 1);
                                    }
                            )
                        )
                    ));

        // ShowDialog returns true only through the confirm button; false or null both fall through
        // to the empty result.
        if (pop.ShowDialog() == true)
            return ret;

        return [];
    }
}
