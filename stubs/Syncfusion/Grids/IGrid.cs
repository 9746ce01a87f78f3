// Internal link between SfGrid<TValue> and its non-generic child components (columns, settings, templates).
namespace Syncfusion.Blazor.Grids
{
    internal interface IGrid
    {
        void Register(object part);
        void Unregister(object part);
        void PartChanged();
    }
}
