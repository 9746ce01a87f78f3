// Stand-in for Syncfusion.Blazor.Layouts.PanelModel: a panel's id, place, size and state (also stored by the server).
namespace Syncfusion.Blazor.Layouts
{
    public class PanelModel
    {
        public string Id { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public int SizeX { get; set; }
        public int SizeY { get; set; }
        public bool Enabled { get; set; }
    }
}
