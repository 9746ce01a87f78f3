// Stand-in for Syncfusion.Blazor.Grids.GridColumn: one column; the grid renders it, this component only registers.
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Grids
{
    /// <summary>
    /// This stub takes a subset of Syncfusion's GridColumn parameters. A parameter it lacks, such
    /// as CustomAttributes, HeaderTemplate or EditTemplate, has no property to bind to here, so
    /// passing it fails when the column renders.
    /// </summary>
    public class GridColumn : ComponentBase, IDisposable
    {
        private bool? pageVisible;
        private string snapshot;

        [CascadingParameter] internal IGrid Grid { get; set; }

        [Parameter] public string Field { get; set; }
        [Parameter] public string HeaderText { get; set; }
        [Parameter] public TextAlign TextAlign { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string MinWidth { get; set; }
        [Parameter] public string MaxWidth { get; set; }
        [Parameter] public bool IsPrimaryKey { get; set; }
        [Parameter] public string Format { get; set; }
        [Parameter] public bool DisplayAsCheckBox { get; set; }
        [Parameter] public bool AllowFiltering { get; set; } = true;
        [Parameter] public bool AllowSorting { get; set; } = true;
        [Parameter] public bool AllowEditing { get; set; } = true;
        [Parameter] public bool AllowSearching { get; set; } = true;
        [Parameter] public bool ShowInColumnChooser { get; set; } = true;
        [Parameter] public bool AutoFit { get; set; }
        [Parameter] public ColumnType Type { get; set; }
        [Parameter] public EditType EditType { get; set; }
        [Parameter] public ClipMode ClipMode { get; set; }
        [Parameter] public FilterSettings FilterSettings { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }
        [Parameter] public RenderFragment<object> FilterTemplate { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public bool Visible { get; set; } = true;

        // The column chooser's choice wins until the page passes a different Visible.
        private bool? chooserVisible;

        public int? Index { get; internal set; }

        internal List<GridCommandColumn> Commands { get; } = new List<GridCommandColumn>();

        internal void ToggleFromChooser()
        {
            chooserVisible = Visible = !Visible;
        }

        internal virtual object GetDisplayValue(object row) => GridData.GetValue(row, Field);

        protected override void OnInitialized()
        {
            Grid?.Register(this);
        }

        protected override void OnParametersSet()
        {
            if (pageVisible != Visible)
            {
                pageVisible = Visible;
                chooserVisible = null;
            }
            else if (chooserVisible.HasValue)
            {
                Visible = chooserVisible.Value;
            }
            var current = string.Join("|", Field, HeaderText, Visible, Width, Format, Type, TextAlign, DisplayAsCheckBox, AllowFiltering, AllowSorting);
            if (snapshot != null && snapshot != current)
            {
                Grid?.PartChanged();
            }
            snapshot = current;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<GridColumn>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }

        public void Dispose()
        {
            Grid?.Unregister(this);
        }
    }
}
