/*
 * Lists accept reasons in a grid and opens the edit dialog for a new record or for a clicked row.
 * OnInitializedAsync loads the array once, and RefreshGrid fetches the same endpoint again, then
 * redraws the grid.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;

namespace SELVANO.Client.Pages.Setup.SalesAcceptReasonSetup;

[Authorize(Roles = "Admin,Config")]
[Route("/salesacceptreason/browse")]
public partial class SalesAcceptReasonBrowse
{
    /// <summary>
    /// Grid and salesacceptReasonEditDlg are component references that are set at render time, so
    /// they are null until the page has rendered.
    /// </summary>
    SfGrid<OpportunityAcceptReason>? Grid;
    OpportunityAcceptReason[]? OpportunityAcceptReasons;

    [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }

    [Inject]
    AppData AppData { get; set; }

    [Inject]
    HttpClient Http { get; set; }

    [Inject]
    NavigationManager NavigationManager { get; set; }

    SalesAcceptReasonEditDlg salesacceptReasonEditDlg;

    protected async Task RefreshGrid()
    {
        OpportunityAcceptReasons = await Http.GetFromJsonAsync<OpportunityAcceptReason[]>("api/opportunityacceptreasons");
        // A render is queued with the new array before the grid is asked to refresh.
        StateHasChanged();
        await Grid.Refresh();
    }
    protected async Task addAcceptReason()
    {
        await salesacceptReasonEditDlg.ShowEditor("new");
    }
    public void Back()
    {
        NavigationManager.NavigateTo("setup");
    }

    public async Task RecordClickHandler(RecordClickEventArgs<OpportunityAcceptReason> args)
    {
        // The row's Guid is passed as a string, which never equals "new", so the dialog opens in
        // edit mode and loads that record.
        Guid? cID = args.RowData.ID;
        await salesacceptReasonEditDlg.ShowEditor(cID.ToString());
    }

    protected override async Task OnInitializedAsync()
    {
        OpportunityAcceptReasons = await Http.GetFromJsonAsync<OpportunityAcceptReason[]>("api/opportunityacceptreasons");
    }

}
