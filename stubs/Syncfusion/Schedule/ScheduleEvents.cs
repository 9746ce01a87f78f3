// Stand-in for Syncfusion.Blazor.Schedule.ScheduleEvents<TValue> and ScheduleEventSettings<TValue>: the schedule's
// event callbacks, and where its events come from (the SfDataManager child, read with Query plus the visible range).
using System;
using Microsoft.AspNetCore.Components;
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

    /// <summary>
    /// Syncfusion's ScheduleEventSettings also takes a DataSource list; this stub has none, so
    /// events come only through its data manager.
    /// </summary>
    public class ScheduleEventSettings<TValue> : DataManagerHost
    {
        [CascadingParameter] internal SfSchedule<TValue> Schedule { get; set; }

        [Parameter] public bool EnableTooltip { get; set; }

        protected override void Attach()
        {
            if (Schedule != null)
            {
                Schedule.EventSettings = this;
            }
        }

        protected override void Reload() => Schedule?.Reload();
    }
}
