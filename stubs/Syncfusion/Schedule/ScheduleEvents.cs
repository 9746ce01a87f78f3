// Stand-in for Syncfusion.Blazor.Schedule.ScheduleEvents<TValue> and ScheduleEventSettings<TValue>: the schedule's
// event callbacks, and where its events come from (the SfDataManager child, read with Query plus the visible range).
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Schedule
{
    public class ScheduleEvents<TValue> : ComponentBase
    {
        [CascadingParameter] internal SfSchedule<TValue> Schedule { get; set; }

        [Parameter] public EventCallback<EventClickArgs<TValue>> OnEventClick { get; set; }
        [Parameter] public EventCallback<EventClickArgs<TValue>> OnEventDoubleClick { get; set; }
        [Parameter] public EventCallback<PopupOpenEventArgs<TValue>> OnPopupOpen { get; set; }
        [Parameter] public EventCallback<EventRenderedArgs<TValue>> EventRendered { get; set; }
        [Parameter] public EventCallback<NavigatingEventArgs> Navigating { get; set; }

        protected override void OnParametersSet()
        {
            if (Schedule != null)
            {
                Schedule.Events = this;
            }
        }
    }

    public class ScheduleEventSettings<TValue> : ComponentBase, IDataManagerHost
    {
        [CascadingParameter] internal SfSchedule<TValue> Schedule { get; set; }

        [Parameter] public bool EnableTooltip { get; set; }
        [Parameter] public Query Query { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal SfDataManager Manager { get; private set; }

        private Query shownQuery;

        protected override void OnInitialized()
        {
            if (Schedule != null)
            {
                Schedule.EventSettings = this;
            }
            shownQuery = Query;
        }

        protected override void OnParametersSet()
        {
            // A new Query makes the schedule read its events again.
            if (!ReferenceEquals(shownQuery, Query))
            {
                shownQuery = Query;
                Schedule?.Reload();
            }
        }

        void IDataManagerHost.SetDataManager(SfDataManager manager)
        {
            if (Manager != manager)
            {
                Manager = manager;
                Schedule?.Reload();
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
