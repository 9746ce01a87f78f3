/*
 * Lists the campaign reject reasons in a Syncfusion grid and hands editing to a separate dialog
 * component. On initialisation the whole list is fetched once from api/campaignrejectreasons.
 * Adding a record or clicking a row opens the dialog with either "new" or that row's ID.
 * RefreshGrid fetches the list again after the dialog reports a change. Grid and
 * rejectReasonEditDlg are not assigned in this code, so they must be set before any handler runs.
 */
using Blazored.LocalStorage;
using SELVANO.Client.Services;
using SELVANO.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;
using System.Runtime.InteropServices;

namespace SELVANO.Client.Pages.Setup.CampaignRejectReasonSetup
{

    [Authorize(Roles = "Admin,Config")]
    [Route("/rejectreason/browse")]

    public partial class RejectReasonBrowse : ComponentBase
    {
        [Inject]
        IStringLocalizer<Resources.GlobalRes> Loc { get; set; }

        [Inject]
        protected AppData AppData { get; set; }

        [Inject]
        protected HttpClient Http { get; set; }

        [Inject]
        protected NavigationManager NavigationManager { get; set; }

        private SfGrid<CampaignRejectReason> Grid;

        private CampaignRejectReason[] campaignRejectReasons;


        private RejectReasonEditDlg rejectReasonEditDlg;

        protected async Task RefreshGrid()
        {
            // The array is replaced and the component is re-rendered first, so that Grid.Refresh
            // works from the newly bound data.
            campaignRejectReasons = await Http.GetFromJsonAsync<CampaignRejectReason[]>($"api/campaignrejectreasons");
            StateHasChanged();
            await Grid.Refresh();
            return;
        }

        public void Back()
        {
            NavigationManager.NavigateTo("setup");
        }
        protected async Task addRejectReason()
        {
            // "new" is the marker the dialog uses to start a blank record and later POST it
            // instead of PUT.
            await rejectReasonEditDlg.ShowEditor("new");
        }
        public async Task RecordClickHandler(RecordClickEventArgs<CampaignRejectReason> args)
        {
            Guid id = args.RowData.ID;
            // The Guid is passed as a string, and the dialog upper-cases it when building request
            // URLs.
            await rejectReasonEditDlg.ShowEditor(id.ToString());
        }

        protected override async Task OnInitializedAsync()
        {
            // Until this request completes, campaignRejectReasons stays null.
            campaignRejectReasons = await Http.GetFromJsonAsync<CampaignRejectReason[]>($"api/campaignrejectreasons");
        }

    }
}
