// Stand-in for the field settings of Syncfusion.Blazor.PivotView (rows, columns, values, format settings and their
// containers): each field hands itself to the enclosing PivotViewDataSourceSettings.
using System;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.PivotView
{
    internal interface IPivotFields
    {
        void Add(object field);
        void Remove(object field);
    }

    public abstract class PivotFieldBase : ComponentBase, IDisposable
    {
        [CascadingParameter] internal IPivotFields Fields { get; set; }

        protected override void OnInitialized() => Fields?.Add(this);

        public void Dispose() => Fields?.Remove(this);
    }

    public class PivotViewRow : PivotFieldBase
    {
        [Parameter] public string Name { get; set; }
    }

    public class PivotViewColumn : PivotFieldBase
    {
        [Parameter] public string Name { get; set; }
    }

    /// <summary>
    /// Syncfusion's PivotViewValue also takes a Type for its summary; here a value takes only Name
    /// and Caption.
    /// </summary>
    public class PivotViewValue : PivotFieldBase
    {
        [Parameter] public string Name { get; set; }
        [Parameter] public string Caption { get; set; }
    }

    public class PivotViewFormatSetting : PivotFieldBase
    {
        [Parameter] public string Name { get; set; }
        [Parameter] public string Format { get; set; }
    }

    public class PivotViewRows : ChildContentHost
    {
    }

    public class PivotViewColumns : ChildContentHost
    {
    }

    public class PivotViewValues : ChildContentHost
    {
    }

    public class PivotViewFormatSettings : ChildContentHost
    {
    }
}
