/*
 * Edits, creates or deletes one accept reason through REST calls to /api/opportunityacceptreasons,
 * with IsVisible switching the editor on and off. ShowEditor must run first: it sets
 * SalesAcceptReasonId and loads the record or a blank one. The id "new" then selects create mode
 * for both submit and delete. After a successful save or delete, DataChanged is raised so the
 * parent can react; a failed response leaves the editor open without any message.
 */
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.Navigations;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Services;
using System.Net.Http.Json;
using System.Text.Json;
using Syncfusion.Blazor.Popups;
using BlazorDialog;

namespace SELVANO.Client.Pages.Setup.SalesAcceptReasonSetup;

public partial class SalesAcceptReasonEditDlg
{
    [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }

    [Inject] IBlazorDialogService dialogService { get; set; }

    [Inject] NavigationManager navigationManager { get; set; }

    [Inject]
    AppData appData { get; set; }

    [Inject]
    HttpClient Http { get; set; }

    OpportunityAcceptReason salesAcceptReason = new OpportunityAcceptReason();

    bool IsVisible;

    [Parameter]
    public EventCallback DataChanged { get; set; }
    public string SalesAcceptReasonId {  get; set; }  

    public async Task ShowEditor(string id)
    {
        if (id != "new")
        {
            SalesAcceptReasonId = id;
            // The id is upper-cased before it goes into the URL. GetFromJsonAsync throws on a
            // non-success status, so a failed load leaves the previous record in place and
            // IsVisible unchanged.
            salesAcceptReason = await Http.GetFromJsonAsync<OpportunityAcceptReason>("/api/opportunityacceptreasons/" + SalesAcceptReasonId.ToUpper());      
        }
        else
        {
            this.SalesAcceptReasonId = id;
            salesAcceptReason = new OpportunityAcceptReason();
        }
        IsVisible = true;
        StateHasChanged();
    }
    protected async Task ValidSubmit()
    {
        // A "new" id means the record has no server id yet, so it is POSTed to the collection; any
        // other id is PUT to its own URL.
        if (SalesAcceptReasonId != "new")
        {
            var response = await Http.PutAsJsonAsync("/api/opportunityacceptreasons/" + SalesAcceptReasonId.ToUpper(), salesAcceptReason);
            if (!response.IsSuccessStatusCode)
            {
                // Returning here skips the hiding below, so the editor stays open with the user's
                // edits after a failed save.
                return;
            }
            await DataChanged.InvokeAsync();
        }
        else
        {
            string target = "api/opportunityacceptreasons";
            var response = await Http.PostAsJsonAsync(target, salesAcceptReason);
            if (!response.IsSuccessStatusCode)
            {
                return;
            }
            await DataChanged.InvokeAsync();
        }
        IsVisible = false;
        StateHasChanged();
    }

    protected async Task deleteAcceptReason()
    {
        // An unsaved record has nothing on the server to delete, so the method does nothing.
        if (SalesAcceptReasonId != "new")
        {
            var confirm = await dialogService.ShowDialog<string>("confirm-dialog", $"{Loc["Areyousureyouwanttodelete"]} '{salesAcceptReason.Reason}'?;{Loc["Confirm"]}");
            // Only the reply "ok" goes on to delete; any other result cancels.
            if (confirm != "ok")
            {
                return;
            }
            var response = await Http.DeleteAsync("/api/opportunityacceptreasons/" + SalesAcceptReasonId.ToUpper());
            if (!response.IsSuccessStatusCode)
            {
                return;
            }
            await DataChanged.InvokeAsync();
            IsVisible = false;
        }
    }
    void cancel()
    {
        IsVisible = false;
        StateHasChanged();
    }


}
