// Part of the stand-in for Syncfusion.Blazor.Navigations.SfMenu: what a MenuItem asks of the menu it belongs to.
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Navigations
{
    internal interface IMenuHost
    {
        void Add(MenuItem item);
        void Remove(MenuItem item);
        bool IsOpen(MenuItem item);
        void Toggle(MenuItem item);
        Task SelectAsync(MenuItem item);
    }
}
