// Stand-in for the settings components of Syncfusion.Blazor.Diagram.SfDiagramComponent: DataSourceSettings (the
// SfDataManager child, its Query, and the ID/ParentID fields that make the tree), Layout and SnapSettings (accepted;
// the stand-in always shows the tree as a nested list).
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Diagram
{
    public class DataSourceSettings : ComponentBase, IDataManagerHost
    {
        [CascadingParameter] internal SfDiagramComponent Diagram { get; set; }

        [Parameter] public string ID { get; set; }
        [Parameter] public string ParentID { get; set; }
        [Parameter] public Query Query { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal SfDataManager Manager { get; private set; }

        private Query shownQuery;

        protected override void OnInitialized()
        {
            if (Diagram != null)
            {
                Diagram.DataSource = this;
            }
            shownQuery = Query;
        }

        protected override void OnParametersSet()
        {
            // A new Query makes the diagram read its data again.
            if (!ReferenceEquals(shownQuery, Query))
            {
                shownQuery = Query;
                Diagram?.Reload();
            }
        }

        void IDataManagerHost.SetDataManager(SfDataManager manager)
        {
            if (Manager != manager)
            {
                Manager = manager;
                Diagram?.Reload();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<IDataManagerHost>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }
    }

    public class Layout : ComponentBase
    {
        [Parameter] public double HorizontalSpacing { get; set; }
        [Parameter] public double VerticalSpacing { get; set; }
        [Parameter] public LayoutType Type { get; set; }
        [Parameter] public Func<IDiagramObject, TreeInfo, TreeInfo> GetLayoutInfo { get; set; }
    }

    public class SnapSettings : ComponentBase
    {
        [Parameter] public SnapConstraints Constraints { get; set; }
    }
}
