// Stand-in for Syncfusion.Blazor.Navigations.MenuEvents<TValue>: hands its ItemSelected callback to the enclosing SfMenu.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations
{
    public class MenuEvents<TValue> : ComponentBase
    {
        [CascadingParameter] internal SfMenu<TValue> Menu { get; set; }

        [Parameter] public EventCallback<MenuEventArgs<TValue>> ItemSelected { get; set; }

        protected override void OnParametersSet()
        {
            if (Menu != null)
            {
                Menu.Events = this;
            }
        }
    }

    /// <summary>Stand-in for Syncfusion.Blazor.Navigations.MenuEventArgs: the selected item.</summary>
    public class MenuEventArgs<TValue>
    {
        public TValue Item { get; set; }
    }
}
