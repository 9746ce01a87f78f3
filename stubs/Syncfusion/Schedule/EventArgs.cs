// Stand-in for the event arguments of Syncfusion.Blazor.Schedule the client reads.
using System.Collections.Generic;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>A clicked or double-clicked event.</summary>
    public class EventClickArgs<T>
    {
        public T Event { get; set; }
    }

    /// <summary>An event about to be shown; Attributes are put on its element.</summary>
    public class EventRenderedArgs<T>
    {
        public T Data { get; set; }
        public IDictionary<string, object> Attributes { get; set; }
    }

    /// <summary>The schedule is about to show an event's details; Cancel keeps them closed.</summary>
    public class PopupOpenEventArgs<T>
    {
        public T Data { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>The schedule moves to another date or view.</summary>
    public class NavigatingEventArgs
    {
    }
}
