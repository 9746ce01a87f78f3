// Stand-in for Syncfusion.Blazor.Navigations.ClickEventArgs/ItemModel: the clicked toolbar item, read by its Id.
namespace Syncfusion.Blazor.Navigations
{
    public class ClickEventArgs
    {
        public ItemModel Item { get; set; }
    }

    public class ItemModel
    {
        public string Id { get; set; }
    }
}
