/*
 * Keeps the user's list of betting patterns, saves it to data/patterns.json under Utils.AppDir,
 * and provides the management dialogs. RegisteredPatterns maps each pattern-type label to a
 * factory that takes the new pattern's name; the add dialog lists these labels, and
 * BettPatternConverter uses them to rebuild saved patterns. AddPattern, DelPattern and EditPattern
 * change the list, save it and then raise OnPatternChanged with a short tag. ShowPatterns opens a
 * modal window with a grid and edit, add, delete and close buttons, and AddNewPtn opens a second
 * modal window to pick a type and a name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace Evolution
{
    public class PatternManager
    {
        /// <summary>
        /// Keys serve as the labels in the add dialog and as the strings looked up from a saved
        /// PatternType. A saved type with no key here loads through the converter's fallback, so
        /// renaming a key changes how existing files load. Each factory receives the pattern name.
        /// </summary>
        public static Dictionary<string, Func<string, IBettPattern>> RegisteredPatterns = new Dictionary<string, Func<string, IBettPattern>>
        {
            ["패턴크루즈"] = (name) => new BettPatternTALTALIN(name),
            ["3매분석"] = (name) => new BettPattern3Martin(name),
            ["4게임 분석"] = (name) => new BettPattern4Game(name),
            ["태종패턴"] = (name) => new BettPatternKing100(name),
            ["영조패턴"] = (name) => new BettPatternKing200(name),
            ["광개토대왕패턴"] = (name) => new BettPatternKing300(name),

            ["3매복제"] = (name) => new BettPatternMirror(name),
            ["g서식"] = (name) => new BettPatternGsheet(name),
            ["G1"] = (name) => new BettPatternG1(name),
            ["G2"] = (name) => new BettPatternG2(name),
            ["G3"] = (name) => new BettPatternG3(name),

            ["물레방아3-초기화"] = (name) => new BettPatternS210(name),
            ["순서패턴-7단크루즈"] = (name) => new BettPatternSS7P(name),

            ["3매분석-테스트"] = (name) => new BettPattern3MartinTest(name),
            ["정/역(OX)패턴"] = (name) => new BettPatternWinLose(name),
            ["기본패턴(정/역)"] = (name) => new BettPatternM200(name),
            ["정/역(OX)패턴-3매묶음"] = (name) => new BettPatternWinLose3(name),
            ["기본패턴(정/역)-3매묶음"] = (name) => new BettPatternM210(name),
            ["기본패턴"] = (name) => new BettPatternA200(name),
        };

        /// <summary>
        /// LoadPatterns replaces this list wholesale. Anything still holding the old list, such as
        /// a grid's ItemsSource, does not see reloaded items.
        /// </summary>
        public List<IBettPattern> BettPatterns { get; set; } = new List<IBettPattern>();
        /// <summary>
        /// Receives "ItemAdded", "ItemDeled" or "ItemUpdated", always after the change has been
        /// saved.
        /// </summary>
        public Action<string> OnPatternChanged { get; set; }

        /// <summary>
        /// Loads from disk on construction. A missing folder or file leaves the empty list.
        /// </summary>
        public PatternManager()
        {
            LoadPatterns();
        }

        public void AddPattern(IBettPattern pattern)
        {
            // The list allows duplicates here. Unlike PatternCollection.AddPattern, no type and
            // name check is made.
            BettPatterns.Add(pattern);
            SavePatterns();
            OnPatternChanged?.Invoke("ItemAdded");
        }

        public void DelPattern(IBettPattern pattern)
        {
            BettPatterns.Remove(pattern);
            SavePatterns();
            OnPatternChanged?.Invoke("ItemDeled");
        }


        public void EditPattern(IBettPattern pattern)
        {
            // The option dialog edits the live object. On cancel, or for a null pattern, the whole
            // list is reloaded from disk to drop partial edits, which swaps in new instances.
            // OnPatternChanged fires in both cases.
            if (pattern?.ShowOptionDialog() == true)
            {
                SavePatterns();
            }
            else
            {
                LoadPatterns();
            }
            OnPatternChanged?.Invoke("ItemUpdated");
        }

        public void SavePatterns()
        {
            // Runs synchronously through the current thread's dispatcher. Serialization and IO
            // errors are logged, not thrown.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                try
                {
                    // ToList serializes a snapshot of the list with default Newtonsoft settings.
                    // No converter is involved on the writing side.
                    var json = JsonConvert.SerializeObject(BettPatterns.ToList());
                    string folderPath = System.IO.Path.Combine(Utils.AppDir, "data");
                    if (!System.IO.Directory.Exists(folderPath))
                        System.IO.Directory.CreateDirectory(folderPath);
                    string filePath = System.IO.Path.Combine(folderPath, "patterns.json");

                    // The previous file is first copied to patterns.json.bak, overwriting any
                    // older backup. A failed copy does not stop the save.
                    if (System.IO.File.Exists(filePath))
                    {
                        try
                        {
                            string backupPath = filePath + ".bak";
                            System.IO.File.Copy(filePath, backupPath, true);
                        }
                        catch { }
                    }

                    // WriteAllText replaces the whole file in one call.
                    System.IO.File.WriteAllText(filePath, json);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("[ ERROR ] " + ex.Message);
                }
            });
        }

        public void LoadPatterns()
        {
            try
            {
                string folderPath = System.IO.Path.Combine(Utils.AppDir, "data");
                // A missing folder or file is not an error. The current list is kept as it is.
                if (!System.IO.Directory.Exists(folderPath))
                    return;

                string filePath = System.IO.Path.Combine(folderPath, "patterns.json");
                if (!System.IO.File.Exists(filePath))
                    return;

                string json = System.IO.File.ReadAllText(filePath);

                // Each element passes through BettPatternConverter. An element it cannot read
                // comes back null and stays in the list. Any exception leaves BettPatterns
                // unchanged.
                var patterns = JsonConvert.DeserializeObject<List<IBettPattern>>(
                    json, new BettPatternConverter()
                );

                BettPatterns = patterns;
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("[ ERROR ] {0}", ex));
            }
        }

        public void ShowPatterns()
        {
            var dlg = new Window
            {
                Title = "패턴 관리자",
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                WindowStyle = WindowStyle.ToolWindow,
                Width = 800,
                Height = 600
            };

            // Both are captured by the handlers below. mg is set when the grid is built, and
            // selptn follows the grid's current selection.
            DataGrid mg = null;
            IBettPattern selptn = null;

            // EasyWpf.New gathers the named elements into the grid, and the layout callback at the
            // end places each one by its name.
            dlg.Content = EasyWpf.Grid(
                EasyWpf.New(
                EasyWpf.Border(
                    EasyWpf.DataGrid(BettPatterns, self =>
                    {
                        mg = self;
                        // Read-only with explicit columns, showing type, name and NextAmount for
                        // each pattern.
                        self.IsReadOnly = true;
                        self.AutoGenerateColumns = false;
                        self.Columns.Add(new DataGridTextColumn { Header = "패턴 방식", Binding = new System.Windows.Data.Binding("PatternType") });
                        self.Columns.Add(new DataGridTextColumn { Header = "패턴 이름", Binding = new System.Windows.Data.Binding("PatternName"), Width = new DataGridLength(1, DataGridLengthUnitType.Auto) });
                        self.Columns.Add(new DataGridTextColumn { Header = "시작 금액", Binding = new System.Windows.Data.Binding("NextAmount"), Width = new DataGridLength(1, DataGridLengthUnitType.Auto) });
                    }, (s1, e1) =>
                    {
                        // The edit and delete buttons are looked up by name, so these strings must
                        // match the names given to the buttons below.
                        var edit = EasyWpf.FindByName(dlg, "btnPtnEdit");
                        var remv = EasyWpf.FindByName(dlg, "btnPtnRem");
                        if (e1.AddedItems.Count > 0)
                        {
                            edit.IsEnabled = true;
                            remv.IsEnabled = true;
                            // Only the first added item that is an IBettPattern becomes the
                            // selection, so a single selection is assumed.
                            selptn = e1.AddedItems.OfType<IBettPattern>().FirstOrDefault();
                        }
                        else
                        {
                            edit.IsEnabled = false;
                            remv.IsEnabled = false;
                            selptn = null;
                        }
                    }),
                    self =>
                    {
                    },
                    null, null, null, null, "body"
                ),
                EasyWpf.Button("패턴 편집", btn0 =>
                {
                    // Starts disabled until a row is selected. The delete button follows the same
                    // rule.
                    btn0.IsEnabled = false;
                    btn0.Margin = new Thickness(15, 5, 15, 5);
                    btn0.Background = Brushes.Goldenrod;
                    btn0.BorderBrush = Brushes.Goldenrod;
                }, (s, e) =>
                {
                    // ItemsSource is set again after EditPattern because a cancelled edit reloads
                    // and replaces BettPatterns with a new list object.
                    mg.ItemsSource = BettPatterns;
                    EditPattern(selptn);
                    mg.ItemsSource = BettPatterns;
                }, name: "btnPtnEdit"),
                EasyWpf.Button("패턴 추가", btn1 =>
                {
                    btn1.Margin = new Thickness(15, 5, 15, 5);
                    btn1.Background = Brushes.DodgerBlue;
                    btn1.BorderBrush = Brushes.DodgerBlue;
                }, (s, e) =>
                {
                    // AddNewPtn adds through AddPattern, which saves and raises OnPatternChanged,
                    // and then refreshes this grid.
                    AddNewPtn(dlg, mg);
                }, name: "btnPtnAdd"),
                EasyWpf.Button("패턴 삭제", btn2 =>
                {
                    btn2.IsEnabled = false;
                    btn2.Margin = new Thickness(15, 5, 15, 5);
                    btn2.Background = Brushes.OrangeRed;
                    btn2.BorderBrush = Brushes.OrangeRed;
                }, (s, e) =>
                {
                    // Asks for confirmation before removing. Deletion goes straight to the list
                    // and SavePatterns, so OnPatternChanged is not raised here, unlike with
                    // DelPattern.
                    if (selptn != null && EvoExtensions.Confirm(selptn.PatternName + "을 삭제할까요?", "패턴 삭제"))
                    {
                        this.BettPatterns.Remove(selptn);
                        Console.WriteLine("[ DELETED! ] " + selptn.PatternName);
                        // Items.Refresh is needed because a plain List raises no change
                        // notifications for the grid.
                        mg.Items.Refresh();
                        SavePatterns();
                    }
                }, name: "btnPtnRem"),
                EasyWpf.Button("닫기", btn3 =>
                {
                    btn3.Margin = new Thickness(15, 5, 15, 5);
                }, (s, e) =>
                {
                    // Setting DialogResult closes the modal window, and ShowPatterns then returns.
                    dlg.DialogResult = false;
                }, name: "btnDismiss")
            ),
            grid =>
            {
                // Row 0 takes all remaining height for the pattern grid and row 1 sizes to the
                // buttons. The grid spans all four columns, with one button in each column below
                // it.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());

                EasyWpf.SetGrid(grid, "body", 0, 0, 1, 4);
                EasyWpf.SetGrid(grid, "btnPtnEdit", 1, 0);
                EasyWpf.SetGrid(grid, "btnPtnAdd", 1, 1);
                EasyWpf.SetGrid(grid, "btnPtnRem", 1, 2);
                EasyWpf.SetGrid(grid, "btnDismiss", 1, 3);
            }
            );

            // Blocks until the window is closed by the close button or its title bar.
            dlg.ShowDialog();
        }

        private void AddNewPtn(Window dlg, DataGrid mg)
        {
            // sel holds the chosen type's factory and subject holds the typed or suggested name.
            // Both are read after the window closes.
            Func<string, IBettPattern> sel = null;
            string subject = null;
            var add = new Window
            {
                Title = "패턴 추가",
                Owner = dlg,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                WindowStyle = WindowStyle.ToolWindow,
                Width = 300,
                Height = 400
            };

            // A copy of the registry keys, in the dictionary's enumeration order.
            var names = RegisteredPatterns.Keys.ToList();
            add.Content = EasyWpf.Grid(
                EasyWpf.New(
                EasyWpf.Border(
                    EasyWpf.DataGrid(names, self =>
                    {
                        self.Margin = new Thickness(5);
                        self.IsReadOnly = true;
                        self.AutoGenerateColumns = false;
                        var col = (new DataGridTextColumn
                        {
                            Header = EasyWpf.TextBlock("패턴 방식", head =>
                            {
                                head.FontWeight = FontWeights.Bold;
                            }),
                            Binding = new System.Windows.Data.Binding("."),
                            Width = new DataGridLength(1, DataGridLengthUnitType.Star)
                        });
                        self.Columns.Add(col);
                    }, (s2, e2) =>
                    {
                        var btnConfirm = EasyWpf.FindByName(add, "btnConfirm");
                        var subject_Input = EasyWpf.FindByName(add, "subject");
                        // Clearing the selection disables the name box and the confirm button and
                        // resets subject to empty.
                        if (e2.AddedItems.Count == 0)
                        {
                            btnConfirm.IsEnabled = false;
                            subject_Input.IsEnabled = false;
                            subject = "";
                            return;
                        }

                        var ns = e2.AddedItems[0] as string;
                        // The label came from RegisteredPatterns.Keys, so the indexer lookup finds
                        // it.
                        sel = RegisteredPatterns[ns];

                        btnConfirm.IsEnabled = true;
                        subject_Input.IsEnabled = true;

                        var subject_TextBox = EasyWpf.FindByName(subject_Input, "subject_TextBox") as TextBox;
                        // Suggests a default name from the type label followed by a two-digit
                        // year, month and day, hour and milliseconds.
                        subject_TextBox.Text = string.Format("{0} {1:yy-MMdd-HH-fff}", ns ?? "새 패턴", DateTime.Now);
                        subject = subject_TextBox.Text;
                        // Selecting all and focusing the box lets the user type over the
                        // suggestion at once.
                        subject_TextBox.SelectAll();
                        System.Windows.Input.FocusManager.SetFocusedElement(add, subject_TextBox);
                    }),
                    null,
                    null, null, null, null, "body"
                ),
                EasyWpf.LTextBox("새 패턴이름", "", (b,l,t)=> { b.IsEnabled = false; b.Margin = new Thickness(10, 5, 10, 5); }, (s2,e2)=> subject = s2.Text, name: "subject"),
                EasyWpf.Button("추가", self =>
                {
                    // Disabled until a type is picked in the list.
                    self.IsEnabled = false;
                    self.Margin = new Thickness(15, 5, 15, 5);
                }, (s2, e2) =>
                {
                    // DialogResult true closes the window and lets AddNewPtn go on to create the
                    // pattern.
                    add.DialogResult = true;
                }, name: "btnConfirm"),
                EasyWpf.Button("취소", self =>
                {
                    self.Margin = new Thickness(15, 5, 15, 5);
                }, (s2, e2) =>
                {
                    // Cancel clears the factory as well as returning false.
                    sel = null;
                    add.DialogResult = false;
                }, Brushes.Tomato,name: "btnDismiss")),
                grid =>
                {
                    // Row 0 fills with the type list, row 1 holds the name box, and row 2 holds
                    // the two buttons side by side.
                    grid.RowDefinitions.Add(new RowDefinition { });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions.Add(new ColumnDefinition());

                    EasyWpf.SetGrid(grid, "body", 0, 0, 1, 2);
                    EasyWpf.SetGrid(grid, "subject", 1, 0, 1, 2);
                    EasyWpf.SetGrid(grid, "btnConfirm", 2, 0);
                    EasyWpf.SetGrid(grid, "btnDismiss", 2, 1);
                }
            );

            // Closing through the title bar also returns here without adding anything.
            if (add.ShowDialog() != true) return;

            // An empty name falls back to a generated one. The "n" format writes the Guid as 32
            // hex digits without dashes.
            var name = string.IsNullOrEmpty(subject) ? string.Format("새 패턴 {0:n}", Guid.NewGuid()) : subject;
            var n = sel?.Invoke(name);
            Console.WriteLine("[ ADD-PATTERN ] " + n.PatternName);
            // AddPattern saves and raises "ItemAdded". The grid is refreshed afterwards because it
            // shows the same List object.
            AddPattern(n);
            mg?.Items.Refresh();
        }

    }
}
