// Stand-in for the settings components of Syncfusion.Blazor.Diagram.SfDiagramComponent: DataSourceSettings (the
// SfDataManager child, its Query, and the ID/ParentID fields that make the tree), Layout and SnapSettings (accepted;
// the stand-in always shows the tree as a nested list).
using System;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Diagram
{
    public class DataSourceSettings : DataManagerHost
    {
        [CascadingParameter] internal SfDiagramComponent Diagram { get; set; }

        [Parameter] public string ID { get; set; }
        [Parameter] public string ParentID { get; set; }

        protected override void Attach()
        {
            if (Diagram != null)
            {
                Diagram.DataSource = this;
            }
        }

        protected override void Reload() => Diagram?.Reload();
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
