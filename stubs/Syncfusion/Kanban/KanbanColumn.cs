// Stand-in for Syncfusion.Blazor.Kanban.KanbanColumns/KanbanColumn: the board's columns; a column holds the cards
// whose KeyField value is in its KeyField list.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Kanban
{
    public class KanbanColumns : ChildContentHost
    {
    }

    public class KanbanColumn : ComponentBase, IDisposable
    {
        [CascadingParameter] internal IKanbanHost Kanban { get; set; }

        [Parameter] public string HeaderText { get; set; }
        [Parameter] public List<string> KeyField { get; set; }
        [Parameter] public bool AllowToggle { get; set; }

        private string shown;

        protected override void OnInitialized()
        {
            Kanban?.AddColumn(this);
        }

        protected override void OnParametersSet()
        {
            var now = HeaderText + "\n" + string.Join("\n", KeyField ?? Enumerable.Empty<string>());
            if (shown != null && shown != now)
            {
                Kanban?.SettingsChanged();
            }
            shown = now;
        }

        public void Dispose()
        {
            Kanban?.RemoveColumn(this);
        }
    }

    /// <summary>A column as a plain object, as the client builds its column list.</summary>
    public class ColumnModel
    {
        public string HeaderText { get; set; }
        public List<string> KeyField { get; set; }
        public bool AllowToggle { get; set; }
        public bool ShowItemCount { get; set; }
    }
}
