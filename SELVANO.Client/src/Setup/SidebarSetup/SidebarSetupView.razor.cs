/*
 * Shows a single primary button on the /SidebarSetup route that, once the user confirms, asks the
 * server to reset the current employee's sidebar and then reloads the whole app from the root.
 * Initialization waits until the shared AppData has a current employee, whose ID the reset request
 * sends.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Client.Services;
using System.Net.Http.Json;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Setup.SidebarSetup;
[Route("/SidebarSetup")]
public class SidebarSetupView : ComponentBase
{
    [Inject] NavigationManager navigation { get; set; }
    [Inject] SfDialogService dialogService { get; set; }
    [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] HttpClient http { get; set; }
    [Inject] AppData appData { get; set; }
    protected async Task ResetSidebar()
    {
        if (await dialogService.ConfirmAsync(Loc["Are you sure you want to reset the sidebar?"],
                                             Loc["Sidebar reset"]) == true)
        {
            // The body is just the employee ID as JSON. On a non-success status nothing is shown
            // and the page stays as it is.
            var response = (await http.PutAsJsonAsync<Guid>("api/Sidebar/ResetSidebar", appData.CurrentEmployee.ID));
            if (response.IsSuccessStatusCode)
            {
                await dialogService.AlertAsync(Loc["Sidebar has been reset"], Loc["Sidebar reset"]);
                // forceLoad true makes the browser load the root page again and restart the
                // client, rather than doing an in-app route change.
                navigation .NavigateTo("/", true);
            }
        }
    }
    protected override async Task OnInitializedAsync()
    {
        // Polls once a second with no timeout, so initialization keeps waiting as long as
        // CurrentEmployee stays null.
        while (appData.CurrentEmployee == null)
        {
            await Task.Delay(1000);
        }
    }
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfButton>(0);
        builder.AddAttribute(1, "Content", Loc["Reset sidebar"].Value);
        builder.AddAttribute(2, "IsPrimary", true);
        builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetSidebar));
        builder.CloseComponent();
    }
}
