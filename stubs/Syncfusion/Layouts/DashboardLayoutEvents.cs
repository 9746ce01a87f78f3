// Stand-in for Syncfusion.Blazor.Layouts.DashboardLayoutEvents: hands its callbacks to the enclosing SfDashboardLayout.
// Created is raised after the layout's first render, OnResizeStop after a panel's size buttons; the window is not
// watched, so OnWindowResize is accepted and not raised.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Layouts
{
    public class DashboardLayoutEvents : ComponentBase
    {
        [CascadingParameter] internal SfDashboardLayout Layout { get; set; }

        [Parameter] public EventCallback<object> Created { get; set; }
        [Parameter] public EventCallback<ResizeArgs> OnResizeStop { get; set; }
        [Parameter] public EventCallback<ResizeArgs> OnWindowResize { get; set; }

        protected override void OnParametersSet()
        {
            if (Layout != null)
            {
                Layout.Events = this;
            }
        }
    }
}
