/*
 * Customises how PropertyTools property grids build their editors. CustomControlFactory lets int
 * and double text boxes take their content alignment from a HorizontalAlignment attribute. It
 * builds list-valued properties as unsortable data grids whose cells come from
 * CustomCellDefinitionFactory. That factory binds each cell's background to whatever property a
 * BgCol attribute names on the row object. Both factories are used as shared single instances.
 */
using PropertyTools.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Evolution
{
    /// <summary>
    /// Placed on a row type's property. The string names another property on the same row, and that
    /// property is used as the binding path for the cell's background.
    /// </summary>
    public class BgColAttribute : Attribute
    {
        public string BgColPropName { get; set; }

        public BgColAttribute(string PropertyName)
        {
            BgColPropName = PropertyName;
        }
    }
    public class CustomControlFactory : PropertyGridControlFactory
    {
        public static CustomControlFactory Instance { get; } = new CustomControlFactory();

        /// <summary>
        /// The base factory builds the control first, and only text boxes are changed, so a numeric
        /// property edited through another control type comes back untouched. If several alignment
        /// attributes are present, the last one read wins.
        /// </summary>
        public override FrameworkElement CreateControl(PropertyItem property, PropertyControlFactoryOptions options)
        {
            var element = base.CreateControl(property, options);
            if(property.Is(typeof(int)) || property.Is(typeof(double)))
            {
                if(element is TextBox textBox)
                {
                    foreach(var attr in property.Descriptor.Attributes)
                    {
                        if(attr is PropertyTools.DataAnnotations.HorizontalAlignmentAttribute alignment)
                        {
                            textBox.HorizontalContentAlignment = ConvertHorizontalAlignment(alignment.HorizontalAlignment);
                        }
                    }
                }
                return element;
            }
            return element;

        }

        /// <summary>
        /// Columns come from the property's column definitions. A column with an empty PropertyName
        /// gets the list-item source, sorting is switched off on every column, and a ReadOnly
        /// attribute set to true turns off insert, delete and clear.
        /// </summary>
        protected override FrameworkElement CreateGridControl(PropertyItem property)
        {
            var grid = new PropertyTools.Wpf.DataGrid
            {
                Background = Brushes.White,
                AutoGenerateColumns = false,
                DefaultRowHeight = new GridLength(22.0),
                HorizontalAlignment = HorizontalAlignment.Left
            };

            foreach (PropertyTools.Wpf.ColumnDefinition columnDef in property.Columns)
            {
                if (columnDef.PropertyName == string.Empty && property.ListItemItemsSource != null)
                {
                    columnDef.ItemsSource = property.ListItemItemsSource;
                }

                columnDef.CanSort = false;
                grid.ColumnDefinitions.Add(columnDef);
            }

            var attribute = property.GetAttribute<PropertyTools.DataAnnotations.ReadOnlyAttribute>();
            if (attribute != null && attribute.IsReadOnly)
            {
                grid.CanInsert = false;
                grid.CanDelete = false;
                grid.CanClear = false;
            }

            // PropertyChanged pushes edits to the source as they are typed rather than when focus
            // leaves.
            grid.SetBinding(PropertyTools.Wpf.DataGrid.ItemsSourceProperty, property.CreateBinding(UpdateSourceTrigger.PropertyChanged, true));
            // This assignment is what makes BgCol attributes on row properties take effect.
            grid.CellDefinitionFactory = CustomCellDefinitionFactory.Instance;
            return grid;
        }
    }
    public class CustomCellDefinitionFactory : CellDefinitionFactory
    {
        public static CustomCellDefinitionFactory Instance = new CustomCellDefinitionFactory();
        /// <summary>
        /// After the base settings, a BgCol attribute sets the background binding path. The binding
        /// source is set on every cell, including cells without BgCol, so the path resolves against
        /// the same row object as the cell.
        /// </summary>
        protected override void ApplyProperties(CellDefinition cd, CellDescriptor d)
        {
            base.ApplyProperties(cd, d);
            foreach (var attr in d.Attributes)
            {
                if (attr is BgColAttribute bgcol)
                {
                    cd.BackgroundBindingPath = bgcol.BgColPropName;
                }
            }
            cd.BackgroundBindingSource = d.BindingSource;
            return;
        }
    }
}
