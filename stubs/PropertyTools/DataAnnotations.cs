/*
 * Stands in for PropertyTools.DataAnnotations: the attributes that lay out properties in the
 * property grid. Each keeps only its arguments.
 */
using System;

namespace PropertyTools.DataAnnotations
{
    public enum HorizontalAlignment { Left, Center, Right, Stretch }

    [AttributeUsage(AttributeTargets.All)]
    public class CategoryAttribute : Attribute
    {
        public CategoryAttribute(string category) { Category = category; }
        public string Category { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string displayName) { DisplayName = displayName; }
        public string DisplayName { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string description) { Description = description; }
        public string Description { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class BrowsableAttribute : Attribute
    {
        public BrowsableAttribute(bool browsable) { Browsable = browsable; }
        public bool Browsable { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class VisibleByAttribute : Attribute
    {
        public VisibleByAttribute(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FormatStringAttribute : Attribute
    {
        public FormatStringAttribute(string formatString) { FormatString = formatString; }
        public string FormatString { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class HorizontalAlignmentAttribute : Attribute
    {
        public HorizontalAlignmentAttribute(HorizontalAlignment horizontalAlignment) { HorizontalAlignment = horizontalAlignment; }
        public HorizontalAlignment HorizontalAlignment { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ItemsSourcePropertyAttribute : Attribute
    {
        public ItemsSourcePropertyAttribute(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayMemberPathAttribute : Attribute
    {
        public DisplayMemberPathAttribute(string path) { Path = path; }
        public string Path { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SelectedValuePathAttribute : Attribute
    {
        public SelectedValuePathAttribute(string path) { Path = path; }
        public string Path { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ReadOnlyAttribute : Attribute
    {
        public ReadOnlyAttribute(bool isReadOnly) { IsReadOnly = isReadOnly; }
        public bool IsReadOnly { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class HeightAttribute : Attribute
    {
        public HeightAttribute(double height, double minimumHeight, double maximumHeight)
        {
            Height = height;
            MinimumHeight = minimumHeight;
            MaximumHeight = maximumHeight;
        }
        public double Height { get; }
        public double MinimumHeight { get; }
        public double MaximumHeight { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnsPropertyAttribute : Attribute
    {
        public ColumnsPropertyAttribute(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoUpdateTextAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FontAttribute : Attribute
    {
        public FontAttribute() { }
        public FontAttribute(string fontFamily, double fontSize = double.NaN, int fontWeight = 500)
        {
            FontFamily = fontFamily;
            FontSize = fontSize;
            FontWeight = fontWeight;
        }
        public string FontFamily { get; set; }
        public double FontSize { get; set; } = double.NaN;
        public int FontWeight { get; set; } = 500;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class LabelAttribute : Attribute
    {
        public LabelAttribute(string label) { Label = label; }
        public string Label { get; }
    }

    /// <summary>
    /// One column of a list-valued property's grid; alignment is 'L', 'C' or 'R'.
    /// </summary>
    public class Column
    {
        public Column(string propertyName, string header, string formatString = null, string width = null,
            char alignment = 'L', bool isReadOnly = false, string bindingPath = null)
        {
            PropertyName = propertyName;
            Header = header;
            FormatString = formatString;
            Width = width;
            Alignment = alignment;
            IsReadOnly = isReadOnly;
            BindingPath = bindingPath;
        }
        public string PropertyName { get; }
        public string Header { get; }
        public string FormatString { get; }
        public string Width { get; }
        public char Alignment { get; }
        public bool IsReadOnly { get; }
        public string BindingPath { get; }
    }
}
