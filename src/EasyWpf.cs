/*
 * Builds WPF controls in code through static factory methods. Each method creates the control,
 * sets its name and content, and hooks change events to callbacks that receive the control itself.
 * It then calls an optional OnCreated callback for final adjustments and returns the control.
 * Container methods take child arrays, usually built with New, so a whole window can be nested as
 * one expression. LTextBox and LTextBlock combine Border, DockPanel, Label and a text control and
 * derive child names from the given name, so FindByName and SetGrid can look those children up
 * later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Evolution
{
    public static class EasyWpf
    {
        /// <summary>
        /// Returns the same array it is given, so a params list of elements can go where the
        /// container methods expect a UIElement[], as in DockPanel(New(lb, tb)).
        /// </summary>
        public static UIElement[] New(params UIElement[] elements)
        {
            return elements;
        }

        #region "Containers"
        /// <summary>
        /// Each optional Thickness is applied only when supplied, so an omitted one keeps the
        /// Border default; OnCreated runs last and can override anything set here.
        /// </summary>
        public static Border Border(UIElement child = null, Action<Border> OnCreated = null
            , Brush borderBrush = null, Thickness? borderThickness = null, Thickness? margin = null, Thickness? padding = null
            , string name = null)
        {
            var brd = new Border() { Child = child, BorderBrush = borderBrush, Name = name };
            if (borderThickness != null) brd.BorderThickness = borderThickness.Value;
            if (margin != null) brd.Margin = margin.Value;
            if (padding != null) brd.Padding = padding.Value;
            OnCreated?.Invoke(brd);
            return brd;
        }
        public static ScrollViewer ScrollViewer(UIElement child, Action<ScrollViewer> OnCreated = null, string name = null)
        {
            var sv = new ScrollViewer
            {
                Name = name,
                Content = child,
            };
            OnCreated?.Invoke(sv);
            return sv;
        }
        /// <summary>
        /// Children are added in array order, which is the stacking order here and in the
        /// DockPanel, WrapPanel and Grid methods below; a null array throws when enumerated, and
        /// WPF rejects a child that already has a parent.
        /// </summary>
        public static StackPanel StackPanel(UIElement[] children, Action<StackPanel> OnCreated = null, string name = null)
        {
            var sp = new StackPanel() { Name = name };
            foreach (var child in children)
            {
                sp.Children.Add(child);
            }
            OnCreated?.Invoke(sp);
            return sp;
        }
        /// <summary>
        /// Order matters in a DockPanel: with LastChildFill at its default of true, the last child
        /// takes whatever space the docked children leave.
        /// </summary>
        public static DockPanel DockPanel(UIElement[] children, Action<DockPanel> OnCreated = null, string name = null)
        {
            var dk = new DockPanel() { Name = name };
            foreach (var child in children)
            {
                dk.Children.Add(child);
            }
            OnCreated?.Invoke(dk);
            return dk;
        }
        public static WrapPanel WrapPanel(UIElement[] children, Action<WrapPanel> OnCreated = null, string name = null)
        {
            var wp = new WrapPanel() { Name = name };
            foreach (var child in children)
            {
                wp.Children.Add(child);
            }
            OnCreated?.Invoke(wp);
            return wp;
        }
        /// <summary>
        /// Children all start in row 0, column 0 until SetGrid places them; row and column
        /// definitions must be added to the grid, for example in OnCreated, for positions to
        /// differ.
        /// </summary>
        public static Grid Grid(UIElement[] children, Action<Grid> OnCreated = null, string name = null)
        {
            var gd = new Grid() { Name = name };
            foreach (var child in children)
            {
                gd.Children.Add(child);
            }
            OnCreated?.Invoke(gd);
            return gd;
        }
        /// <summary>
        /// Writes the four Grid attached properties, which only affect layout once the element's
        /// parent is a Grid.
        /// </summary>
        public static void SetGrid(UIElement element, int row = 0, int col = 0, int rowSpan = 1, int colSpan = 1)
        {
            System.Windows.Controls.Grid.SetRow(element, row);
            System.Windows.Controls.Grid.SetColumn(element, col);
            System.Windows.Controls.Grid.SetRowSpan(element, rowSpan);
            System.Windows.Controls.Grid.SetColumnSpan(element, colSpan);
        }
        /// <summary>
        /// The index must lie within grid.Children, because the collection indexer throws for an
        /// index outside it.
        /// </summary>
        public static void SetGrid(Grid grid, int index, int row = 0, int col = 0, int rowSpan = 1, int colSpan = 1)
        {
            if (grid.Children[index] != null)
            {
                SetGrid(grid.Children[index], row, col, rowSpan, colSpan);
            }
        }
        public static void SetGrid(Grid grid, string name, int row = 0, int col = 0, int rowSpan = 1, int colSpan = 1)
        {
            // Only direct children are searched, not nested ones; SingleOrDefault throws if two
            // direct children share the name, and no match leaves the grid unchanged.
            var child = grid.Children.OfType<FrameworkElement>().SingleOrDefault(w => w.Name == name);
            if (child != null)
            {
                SetGrid(child, row, col, rowSpan, colSpan);
            }
        }
        #endregion
        #region "Basics"
        public static Label Label(object Content, Action<Label> OnCreated = null, string name = null)
        {
            var label = new Label
            {
                Content = Content,
                Name = name,
            };
            OnCreated?.Invoke(label);
            return label;
        }
        public static Button Button(object Content, Action<Button> OnCreated = null,
            Action<Button, RoutedEventArgs> OnPressed = null, Brush BgCol = null,
            string name = null)
        {
            var b = new Button
            {
                Content = Content,
                Name = name,
            };
            // One brush paints both background and border, so the button shows no outline in a
            // separate colour.
            if (BgCol != null)
            {
                b.Background = BgCol;
                b.BorderBrush = BgCol;
            }
            // The lambda passes the button itself as sender; with no OnPressed a click does
            // nothing, and OnCreated can still add further Click handlers.
            b.Click += (_, e) => OnPressed?.Invoke(b, e);
            OnCreated?.Invoke(b);
            return b;
        }
        public static CheckBox CheckBox(string label = "", Action<CheckBox> OnCreated = null, Action<CheckBox, RoutedEventArgs> OnChanged = null, string name = null)
        {
            var checkBox = new CheckBox { Content = label, Name = name };
            // With Checked, Unchecked and Click all forwarded, a user's click that toggles the box
            // calls OnChanged twice, while setting IsChecked in code calls it once; read
            // checkBox.IsChecked in the callback rather than counting calls.
            checkBox.Checked += (_, e) => OnChanged?.Invoke(checkBox, e);
            checkBox.Unchecked += (_, e) => OnChanged?.Invoke(checkBox, e);
            checkBox.Click += (_, e) => OnChanged?.Invoke(checkBox, e);
            OnCreated?.Invoke(checkBox);
            return checkBox;
        }
        public static TextBox TextBox(string text = "", Action<TextBox> OnCreated = null, Action<TextBox, TextChangedEventArgs> OnChanged = null, string name = null)
        {
            // Text is set in the initializer before TextChanged is hooked, so the starting text
            // never reaches OnChanged, but a Text set later, even inside OnCreated, does.
            var textBox = new TextBox { Text = text, Name = name };
            textBox.TextChanged += (_, e) => OnChanged?.Invoke(textBox, e);
            OnCreated?.Invoke(textBox);
            return textBox;
        }

        public static TextBlock TextBlock(string text = "", Action<TextBlock> OnCreated = null, string name = null)
        {
            var tb = new TextBlock { Text = text, Name = name };
            OnCreated?.Invoke(tb);
            return tb;
        }

        public static ComboBox ComboBox(System.Collections.IEnumerable source, Action<ComboBox> OnCreated = null, Action<ComboBox, SelectionChangedEventArgs> OnChanged = null, string name = null)
        {
            // ItemsSource is set before SelectionChanged is hooked and the combo starts with
            // nothing selected; setting SelectedIndex in OnCreated already raises OnChanged.
            var combo = new ComboBox { ItemsSource = source, Name = name };
            combo.SelectionChanged += (_, e) => OnChanged?.Invoke(combo, e);
            OnCreated?.Invoke(combo);
            return combo;
        }
        #endregion

        /// <summary>
        /// Produces a rounded row with a bold label on the left and a text box filling the rest.
        /// For name "age" the children are named "age_Label" and "age_TextBox"; with no name they
        /// become "_Label" and "_TextBox", so unnamed rows share these names and FindByName returns
        /// the first one.
        /// </summary>
        public static Border LTextBox(string label
            , string text = "", Action<Border, Label, TextBox> OnCreated = null, Action<TextBox, TextChangedEventArgs> OnChanged = null
            , string name = null)
        {
            var bd = new Border
            {
                Name = name,
                BorderThickness = new Thickness(1.5),
                BorderBrush = Brushes.LightGray,
                CornerRadius = new CornerRadius(8),
                Background = Brushes.Honeydew,
                Padding = new Thickness(5, 0, 5, 0),
            };
            var lb = new Label
            {
                Content = label,
                Name = name + "_Label",
                Foreground = Brushes.DodgerBlue,
                FontWeight = FontWeights.Bold,
                BorderBrush = Brushes.LightGray,
                BorderThickness = new Thickness(0, 0, 1.5, 0),
                VerticalContentAlignment = VerticalAlignment.Center,
            };
            var tb = new TextBox
            {
                Text = text,
                Name = name + "_TextBox",
                Margin = new Thickness(5, 2, 5, 2),
                VerticalContentAlignment = VerticalAlignment.Center,
            };
            // Only text changes are forwarded, and OnChanged receives the inner TextBox, not the
            // returned Border.
            tb.TextChanged += (_, ev) => OnChanged?.Invoke(tb, ev);
            // The DockPanel helper runs this callback after both children are added; docking the
            // label left while LastChildFill is on lets the text box take the remaining width.
            bd.Child = DockPanel(New(
                lb,
                tb
            ), dp =>
            {
                dp.LastChildFill = true;
                System.Windows.Controls.DockPanel.SetDock(lb, Dock.Left);
            });
            // Apart from FindByName, OnCreated is the only direct handle on the inner Label and
            // TextBox.
            OnCreated?.Invoke(bd, lb, tb);
            return bd;
        }
        /// <summary>
        /// Read-only counterpart with the same layout and naming scheme, using the suffix
        /// "_TextBlock"; there is no change callback, so updates mean setting Text on the TextBlock
        /// obtained from OnCreated or by name.
        /// </summary>
        public static Border LTextBlock(string label
            , string text = "", Action<Border, Label, TextBlock> OnCreated = null
            , string name = null)
        {
            var bd = new Border
            {
                Name = name,
                BorderThickness = new Thickness(1.5),
                BorderBrush = Brushes.LightGray,
                CornerRadius = new CornerRadius(8),
                Background = Brushes.Honeydew,
                Padding = new Thickness(5, 0, 5, 0),
            };
            var lb = new Label
            {
                Content = label,
                Name = name + "_Label",
                Foreground = Brushes.DodgerBlue,
                FontWeight = FontWeights.Bold,
                BorderBrush = Brushes.LightGray,
                BorderThickness = new Thickness(0, 0, 1.5, 0),
                VerticalContentAlignment = VerticalAlignment.Center,
            };
            var tb = new TextBlock
            {
                Text = text,
                Name = name + "_TextBlock",
                Margin = new Thickness(5, 2, 5, 2),
                Padding = new Thickness(3, 5, 3, 5),
                VerticalAlignment = VerticalAlignment.Center,
            };
            bd.Child = DockPanel(New(
                lb,
                tb
            ), dp =>
            {
                dp.LastChildFill = true;
                System.Windows.Controls.DockPanel.SetDock(lb, Dock.Left);
            });
            OnCreated?.Invoke(bd, lb, tb);
            return bd;
        }

        #region "Data Views"
        public static DataGrid DataGrid(System.Collections.IEnumerable source, Action<DataGrid> OnCreated = null, Action<DataGrid, SelectionChangedEventArgs> OnSelectionChanged = null, Action<DataGrid, DataGridCellEditEndingEventArgs> OnCellEdited = null, string name = null)
        {
            var dg = new DataGrid { ItemsSource = source, Name = name };
            dg.SelectionChanged += (_, e) => OnSelectionChanged?.Invoke(dg, e);
            // CellEditEnding fires before the edited value is committed to the bound item, so
            // inside OnCellEdited the item still holds the old value, the new one sits in
            // e.EditingElement, and setting e.Cancel discards the edit.
            dg.CellEditEnding += (_, e) => OnCellEdited?.Invoke(dg, e);
            OnCreated?.Invoke(dg);
            return dg;
        }

        public static ListView ListView(System.Collections.IEnumerable source, Action<ListView> OnCreated = null, Action<ListView, SelectionChangedEventArgs> OnSelectionChanged = null, string name = null)
        {
            var lv = new ListView { ItemsSource = source, Name = name };
            lv.SelectionChanged += (_, e) => OnSelectionChanged?.Invoke(lv, e);
            OnCreated?.Invoke(lv);
            return lv;
        }

        #endregion

        #region "Childs"
        /// <summary>
        /// Lazily yields descendants depth-first, each element before its own descendants,
        /// following only ContentControl.Content, Panel.Children and Decorator.Child. The source
        /// itself is not yielded, and templates or ItemsControl items are never reached. For an
        /// LTextBox border it yields the DockPanel, then the Label, whose string content ends that
        /// branch, then the TextBox.
        /// </summary>
        public static IEnumerable<FrameworkElement> FindAll(FrameworkElement source)
        {
            if (source == null)
            {
                yield break;
            }
            switch (source)
            {
                case ContentControl cc:
                    if (cc.Content is FrameworkElement fe)
                    {
                        yield return fe;
                        foreach (var child in FindAll(fe))
                            yield return child;
                    }
                    break;

                case Panel panel:
                    // Because the walk is lazy, adding or removing a panel's children while the
                    // sequence is being enumerated makes this enumerator throw.
                    foreach (var child1 in panel.Children)
                    {
                        if (child1 is FrameworkElement fe2)
                        {
                            yield return fe2;
                            foreach (var child2 in FindAll(fe2))
                                yield return child2;
                        }
                    }
                    break;

                case Decorator decorator when decorator.Child is FrameworkElement fe3:
                    yield return fe3;
                    foreach (var child3 in FindAll(fe3))
                        yield return child3;
                    break;
            }
        }
        /// <summary>
        /// Tests source itself first, then walks depth-first in the same order as FindAll and
        /// returns the first match, or null. Example: searching an LTextBox named "age" for
        /// "age_TextBox" passes the Border and the DockPanel, checks "age_Label" and its string
        /// content, then matches the TextBox.
        /// </summary>
        public static FrameworkElement FindByName(FrameworkElement source, string name)
        {
            if (source == null)
                return null;

            if (source.Name == name)
                return source;

            switch (source)
            {
                case ContentControl cc:
                    if (cc.Content is FrameworkElement fe)
                    {
                        if (fe.Name == name) return fe;
                        var result = FindByName(fe, name);
                        if (result != null)
                            return result;
                    }
                    break;

                case Panel panel:
                    foreach (var child in panel.Children)
                    {
                        if (child is FrameworkElement fe2)
                        {
                            if (fe2.Name == name) return fe2;
                            var result = FindByName(fe2, name);
                            if (result != null)
                                return result;
                        }
                    }
                    break;

                case Decorator decorator:
                    {
                        if (decorator.Child is FrameworkElement fe3)
                        {
                            if (fe3.Name == name) return fe3;
                            var result = FindByName(fe3, name);
                            if (result != null) return result;
                        }
                    }
                    break;
            }
            return null;
        }

        #endregion
    }
}
