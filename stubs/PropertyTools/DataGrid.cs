/*
 * Stands in for PropertyTools.Wpf's DataGrid: a WPF DataGrid that shows its ColumnDefinitions as
 * text columns, and lets a CellDefinitionFactory bind each cell's background.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PropertyTools.Wpf
{
    public class ColumnDefinition
    {
        public string PropertyName { get; set; }
        public object Header { get; set; }
        public double Width { get; set; } = double.NaN;
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public bool IsReadOnly { get; set; }
        public bool CanSort { get; set; } = true;
        public IEnumerable ItemsSource { get; set; }
    }

    public class CellDescriptor
    {
        public AttributeCollection Attributes { get; set; }
        public object BindingSource { get; set; }
    }

    public class CellDefinition
    {
        public string BackgroundBindingPath { get; set; }
        public object BackgroundBindingSource { get; set; }
    }

    public class CellDefinitionFactory
    {
        internal CellDefinition CreateCellDefinition(CellDescriptor d)
        {
            var cd = new CellDefinition();
            ApplyProperties(cd, d);
            return cd;
        }

        protected virtual void ApplyProperties(CellDefinition cd, CellDescriptor d)
        {
        }
    }

    public class DataGrid : System.Windows.Controls.DataGrid
    {
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public GridLength DefaultRowHeight { get => new GridLength(RowHeight); set => RowHeight = value.Value; }
        public bool CanInsert { get => CanUserAddRows; set => CanUserAddRows = value; }
        public bool CanDelete { get => CanUserDeleteRows; set => CanUserDeleteRows = value; }
        public bool CanClear { get; set; } = true;
        public CellDefinitionFactory CellDefinitionFactory { get; set; } = new CellDefinitionFactory();

        public DataGrid()
        {
            AutoGenerateColumns = false;
            // Columns are built once every property is set, so a CellDefinitionFactory assigned
            // after ItemsSource still applies.
            Loaded += (s, e) => BuildColumns();
        }

        private void BuildColumns()
        {
            if (Columns.Count > 0)
                return;
            var rowType = ItemsSource?.GetType().GetInterfaces().Concat(new[] { ItemsSource.GetType() })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];
            foreach (var def in ColumnDefinitions)
            {
                var column = new DataGridTextColumn
                {
                    Header = def.Header,
                    IsReadOnly = def.IsReadOnly,
                    CanUserSort = def.CanSort,
                    Binding = new Binding(def.PropertyName) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                };
                if (!double.IsNaN(def.Width))
                    column.Width = def.Width;
                var style = new Style(typeof(TextBlock));
                style.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, def.HorizontalAlignment));
                column.ElementStyle = style;
                var pd = rowType == null ? null : TypeDescriptor.GetProperties(rowType)[def.PropertyName];
                var cd = CellDefinitionFactory.CreateCellDefinition(new CellDescriptor { Attributes = pd?.Attributes ?? new AttributeCollection() });
                if (!string.IsNullOrEmpty(cd.BackgroundBindingPath))
                {
                    var cellStyle = new Style(typeof(DataGridCell));
                    var binding = new Binding(cd.BackgroundBindingPath);
                    if (cd.BackgroundBindingSource != null)
                        binding.Source = cd.BackgroundBindingSource;
                    cellStyle.Setters.Add(new Setter(DataGridCell.BackgroundProperty, binding));
                    column.CellStyle = cellStyle;
                }
                Columns.Add(column);
            }
        }
    }
}
