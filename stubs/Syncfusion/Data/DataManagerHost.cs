// Stand-in plumbing for the Syncfusion components that read an SfDataManager child and a Query (the schedule's
// ScheduleEventSettings and the diagram's DataSourceSettings): a new Query or a new manager makes the owner read again.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Data
{
    public abstract class DataManagerHost : ComponentBase, IDataManagerHost
    {
        [Parameter] public Query Query { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal SfDataManager Manager { get; private set; }

        private Query shownQuery;

        /// <summary>Tells the owning component where its data comes from.</summary>
        protected abstract void Attach();

        /// <summary>Makes the owning component read its data again.</summary>
        protected abstract void Reload();

        protected override void OnInitialized()
        {
            Attach();
            shownQuery = Query;
        }

        protected override void OnParametersSet()
        {
            if (!ReferenceEquals(shownQuery, Query))
            {
                shownQuery = Query;
                Reload();
            }
        }

        void IDataManagerHost.SetDataManager(SfDataManager manager)
        {
            if (Manager != manager)
            {
                Manager = manager;
                Reload();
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
}
