// Stand-in for Syncfusion.Blazor.Schedule.View: the schedule views the client offers.
namespace Syncfusion.Blazor.Schedule
{
    public enum View
    {
        Day,
        Week,
        WorkWeek,
        Month,
        TimelineDay,
        TimelineWeek
    }
}
