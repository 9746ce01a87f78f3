// Part of the stand-in for Syncfusion.Blazor.Kanban.SfKanban: what the board's settings children hand to it.
namespace Syncfusion.Blazor.Kanban
{
    internal interface IKanbanHost
    {
        void AddColumn(KanbanColumn column);
        void RemoveColumn(KanbanColumn column);
        void SetCardSettings(KanbanCardSettings settings);
        void SetSwimlaneSettings(KanbanSwimlaneSettings settings);
        void SetTemplates(KanbanTemplates templates);
        void SettingsChanged();
    }
}
