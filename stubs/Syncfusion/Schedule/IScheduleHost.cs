// Part of the stand-in for Syncfusion.Blazor.Schedule.SfSchedule: what the schedule's settings children hand to it.
using System.Collections.Generic;

namespace Syncfusion.Blazor.Schedule
{
    internal interface IScheduleHost
    {
        void AddView(ScheduleView view);
        void RemoveView(ScheduleView view);
        void SetField(string role, string name);
        void AddResource(IScheduleResource resource);
        void RemoveResource(IScheduleResource resource);
        void SetGroup(ScheduleGroup group);
        /// <summary>Draw again from the settings as they are now.</summary>
        void Redraw();
    }

    internal interface IScheduleResource
    {
        string Name { get; }
        string Title { get; }
        string Field { get; }
        IEnumerable<(string Id, string Text)> Items();
    }
}
