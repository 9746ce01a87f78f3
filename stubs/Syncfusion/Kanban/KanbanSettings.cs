// Stand-in for the settings and events components of Syncfusion.Blazor.Kanban.SfKanban (card settings, swimlanes,
// templates, events): each hands itself to the enclosing board, which reads them when it draws and raises the events.
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Kanban
{
    /// <summary>
    /// Only HeaderField, GrabberField, SelectionType and Template are taken; Syncfusion's
    /// KanbanCardSettings also has ContentField, which this stub lacks.
    /// </summary>
    public class KanbanCardSettings : ComponentBase
    {
        [CascadingParameter] internal IKanbanHost Kanban { get; set; }

        [Parameter] public string HeaderField { get; set; }
        [Parameter] public string GrabberField { get; set; }
        [Parameter] public SelectionType SelectionType { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }

        protected override void OnParametersSet() => Kanban?.SetCardSettings(this);
    }

    /// <summary>
    /// Only KeyField is taken; Syncfusion's KanbanSwimlaneSettings also has TextField, which this
    /// stub lacks.
    /// </summary>
    public class KanbanSwimlaneSettings : ComponentBase
    {
        [CascadingParameter] internal IKanbanHost Kanban { get; set; }

        [Parameter] public string KeyField { get; set; }

        protected override void OnParametersSet() => Kanban?.SetSwimlaneSettings(this);
    }

    public class KanbanTemplates : ComponentBase
    {
        [CascadingParameter] internal IKanbanHost Kanban { get; set; }

        [Parameter] public RenderFragment<object> TooltipTemplate { get; set; }

        protected override void OnParametersSet() => Kanban?.SetTemplates(this);
    }

    public class KanbanEvents<TValue> : ComponentBase
    {
        [CascadingParameter] internal SfKanban<TValue> Kanban { get; set; }

        [Parameter] public EventCallback<CardClickEventArgs<TValue>> CardDoubleClick { get; set; }
        [Parameter] public EventCallback<DragEventArgs<TValue>> DragStart { get; set; }
        [Parameter] public EventCallback<DragEventArgs<TValue>> DragStop { get; set; }
        [Parameter] public EventCallback<DialogOpenEventArgs<TValue>> DialogOpen { get; set; }

        protected override void OnParametersSet()
        {
            if (Kanban != null)
            {
                Kanban.Events = this;
            }
        }
    }

    public enum SelectionType
    {
        None,
        Single,
        Multiple
    }

    /// <summary>The cards a drag moves.</summary>
    public class DragEventArgs<T>
    {
        public List<T> Data { get; set; }
    }

    public class CardClickEventArgs<T>
    {
        public T Data { get; set; }
    }

    public class DialogOpenEventArgs<T>
    {
        public T Data { get; set; }
        public bool Cancel { get; set; }
    }
}
