// Stand-in for the plain model classes of Syncfusion.Blazor.Grids that the client creates or reads.
using System.Collections.Generic;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    public class FilterSettings
    {
        public Operator Operator { get; set; }
        public FilterType Type { get; set; }
    }

    public class PredicateModel
    {
        public object Value { get; set; }
    }

    public class ExcelExportProperties
    {
        public string FileName { get; set; }
        public bool IncludeHeaderRow { get; set; } = true;
        public bool IncludeTemplateColumn { get; set; }
        public object DataSource { get; set; }
        public List<GridColumn> Columns { get; set; }
    }

    public class PdfExportProperties
    {
        public string FileName { get; set; }
        public bool IncludeHeaderRow { get; set; } = true;
        public object DataSource { get; set; }
        public PageOrientation PageOrientation { get; set; }
    }

    /// <summary>
    /// Empty in this stub, while Syncfusion's ExcelTheme carries Header, Record and Caption styles
    /// for the exported sheet.
    /// </summary>
    public class ExcelTheme
    {
    }

    public class ExcelCell
    {
        public object Value { get; set; }
    }

    public class CellDOM
    {
        internal List<string> Classes { get; } = new List<string>();
        internal List<string> Styles { get; } = new List<string>();

        public void AddClass(string[] classNames) => Classes.AddRange(classNames);

        public void AddStyle(string[] styles) => Styles.AddRange(styles);
    }

    public class RowDOM
    {
        internal List<string> Classes { get; } = new List<string>();

        public void AddClass(string[] classNames) => Classes.AddRange(classNames);
    }

    public class ContextMenuItemModel
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public List<MenuItem> Items { get; set; }
    }

    public class CommandButtonOptions
    {
        public string CssClass { get; set; }
    }

    public class EmptyRecordTemplateContext
    {
    }
}
