// Stand-in for the settings components of Syncfusion.Blazor.Schedule.SfSchedule: work hours and time scale
// (accepted, not drawn), views, group, resources, and the event field names. Each hands itself to the schedule.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Charts;

namespace Syncfusion.Blazor.Schedule
{
    public class ScheduleWorkHours : ComponentBase
    {
        [Parameter] public bool Highlight { get; set; }
        [Parameter] public string Start { get; set; }
        [Parameter] public string End { get; set; }
    }

    public class ScheduleTimeScale : ComponentBase
    {
        [Parameter] public double Interval { get; set; }
    }

    public class ScheduleViews : ChildContentHost
    {
    }

    /// <summary>A view the schedule offers in its view list.</summary>
    public class ScheduleView : ComponentBase, IDisposable
    {
        [CascadingParameter] internal IScheduleHost Host { get; set; }

        [Parameter] public View Option { get; set; }

        protected override void OnInitialized() => Host?.AddView(this);

        public void Dispose() => Host?.RemoveView(this);
    }

    /// <summary>The resources (by Name) the schedule groups its events by.</summary>
    public class ScheduleGroup : ComponentBase
    {
        [CascadingParameter] internal IScheduleHost Host { get; set; }

        [Parameter] public bool EnableCompactView { get; set; }
        [Parameter] public bool AllowGroupEdit { get; set; }
        [Parameter] public string[] Resources { get; set; }

        protected override void OnParametersSet() => Host?.SetGroup(this);
    }

    public class ScheduleResources : ChildContentHost
    {
    }

    /// <summary>A resource: its DataSource items (IdField, TextField) and the event Field that names them.</summary>
    public class ScheduleResource<TItem, TValue> : ComponentBase, IScheduleResource, IDisposable
    {
        [CascadingParameter] internal IScheduleHost Host { get; set; }

        [Parameter] public IEnumerable<TItem> DataSource { get; set; }
        [Parameter] public string Field { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Name { get; set; }
        /// <summary>
        /// Syncfusion's ScheduleResource also takes ColorField; this stub reads only IdField and
        /// TextField from each item.
        /// </summary>
        [Parameter] public string TextField { get; set; }
        [Parameter] public string IdField { get; set; }
        [Parameter] public bool AllowMultiple { get; set; }

        private IEnumerable<TItem> shown;

        protected override void OnInitialized() => Host?.AddResource(this);

        protected override void OnParametersSet()
        {
            if (!ReferenceEquals(shown, DataSource))
            {
                shown = DataSource;
                Host?.Redraw();
            }
        }

        IEnumerable<(string Id, string Text)> IScheduleResource.Items()
        {
            return (DataSource ?? Enumerable.Empty<TItem>())
                .Select(item => (FieldReader.Text(item, IdField), FieldReader.Text(item, TextField)));
        }

        public void Dispose() => Host?.RemoveResource(this);
    }

    /// <summary>The event's id field, and its other fields through FieldSubject, FieldStartTime, ...</summary>
    public class ScheduleField : ComponentBase
    {
        [CascadingParameter] internal IScheduleHost Host { get; set; }

        [Parameter] public string Id { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void OnParametersSet()
        {
            if (!string.IsNullOrEmpty(Id))
            {
                Host?.SetField("Id", Id);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    /// <summary>
    /// Each field here takes only Name; Syncfusion's field components such as FieldSubject also
    /// take Title and Default, which this stub lacks.
    /// </summary>
    public abstract class ScheduleFieldName : ComponentBase
    {
        [CascadingParameter] internal IScheduleHost Host { get; set; }

        [Parameter] public string Name { get; set; }

        internal abstract string Role { get; }

        protected override void OnParametersSet()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                Host?.SetField(Role, Name);
            }
        }
    }

    public class FieldSubject : ScheduleFieldName
    {
        internal override string Role => "Subject";
    }

    public class FieldLocation : ScheduleFieldName
    {
        internal override string Role => "Location";
    }

    public class FieldStartTime : ScheduleFieldName
    {
        internal override string Role => "StartTime";
    }

    public class FieldEndTime : ScheduleFieldName
    {
        internal override string Role => "EndTime";
    }

    public class FieldIsAllDay : ScheduleFieldName
    {
        internal override string Role => "IsAllDay";
    }
}
