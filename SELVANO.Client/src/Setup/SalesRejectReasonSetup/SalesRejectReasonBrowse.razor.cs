/*
 * Lets a user browse the sales reject reasons fetched from api/opportunityRejectReasons and open
 * an edit dialog for one. The list is loaded once at initialization and reloaded by RefreshGrid.
 * Adding passes the literal "new" to the dialog, while a row click passes that row's ID. Back
 * returns to the setup page.
 */
using BlazorDialog;
using SELVANO.Client.Pages.Setup.SalesRejectReasonSetup;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;
using Action = System.Action;

namespace SELVANO.Client.Pages.Setup.SalesRejectReasonSetup
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/salesrejectreason/browse")]
    public partial class SalesRejectReasonBrowse
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private AppData AppData { set; get; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private NavigationManager NavigationManager { set; get; }

        private SfGrid<OpportunityRejectReason> Grid;
        private OpportunityRejectReason[] opportunityRejectReasons;
        private SalesRejectReasonEditDlg salesrejectReasonEditDlg;

        protected async Task RefreshGrid()
        {
            // Re-fetches the whole list instead of patching the local array, so the grid shows
            // server state after any add, edit or delete.
            opportunityRejectReasons = await Http.GetFromJsonAsync<OpportunityRejectReason[]>("api/opportunityRejectReasons");
            // Re-renders with the new array before the grid itself is told to refresh.
            StateHasChanged();
            await this.Grid.Refresh();
        }

        protected async Task addRejectReason()
        {
            // "new" is the value the dialog checks to choose create mode instead of loading a
            // stored record.
            await salesrejectReasonEditDlg.ShowEditor("new");
        }

        public void Back()
        {
            NavigationManager.NavigateTo($"setup", false, false);
        }

        public async Task RecordClickHandler(RecordClickEventArgs<OpportunityRejectReason> args)
        {
            // The Guid is passed in string form, and the dialog builds its request URL from that
            // text.
            Guid id = args.RowData.ID;
            await salesrejectReasonEditDlg.ShowEditor($"{id}");
        }

        protected override async Task OnInitializedAsync()
        {
            // Populates the array once on first initialization. Later reloads go through
            // RefreshGrid.
            opportunityRejectReasons = await Http.GetFromJsonAsync<OpportunityRejectReason[]>("api/opportunityRejectReasons");
        }
    }
}
