/*
 * Shows a modal that creates, edits or deletes one sales reject reason. ShowEditor must run first:
 * it sets CopportunityRejectReasonId to "new" or a record ID and loads or resets the model.
 * ValidSubmit and deleteRejectReason then branch on that ID. A successful save or delete raises
 * DataChanged so the owner can reload. A failed save returns early, and the dialog stays open.
 */
using BlazorDialog;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.SalesRejectReasonSetup
{

    public partial class SalesRejectReasonEditDlg
    {

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private IBlazorDialogService dialogService { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private AppData appData { set; get; }

        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// Starts with an empty instance so the form has a model before ShowEditor is first called.
        /// </summary>
        OpportunityRejectReason opportunityRejectReason = new OpportunityRejectReason();
        bool IsVisible;

        [Parameter]
        public EventCallback DataChanged { get; set; }
        /// <summary>
        /// Holds either "new" or a record ID. This value decides between PUT and POST and whether
        /// delete does anything.
        /// </summary>
        public string CopportunityRejectReasonId { get; set; }

        public async Task ShowEditor(string id)
        {
            if (id != "new")
            {
                CopportunityRejectReasonId = id;
                // The ID is uppercased before it is appended to the URL, and the same form is used
                // for PUT and DELETE.
                opportunityRejectReason = await Http.GetFromJsonAsync<OpportunityRejectReason>("/api/opportunityRejectReasons/" + CopportunityRejectReasonId.ToUpper());
            }
            else
            {
                CopportunityRejectReasonId = id;
                opportunityRejectReason = new OpportunityRejectReason();
            }
            // The dialog is shown only after the model is loaded or reset, so it opens on the
            // chosen record.
            IsVisible = true;
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            if (CopportunityRejectReasonId != "new")
            {
                var response = await Http.PutAsJsonAsync("/api/opportunityRejectReasons/" + CopportunityRejectReasonId.ToUpper(), opportunityRejectReason);
                // On a non-success status, the method returns before hiding the dialog. The user's
                // input stays in the form, and the owner is not notified.
                if (!response.IsSuccessStatusCode)
                {
                    return;
                }
                await DataChanged.InvokeAsync();
            }
            else
            {
                // In create mode, the request goes to the collection URL with no ID appended.
                var response = await Http.PostAsJsonAsync("api/opportunityRejectReasons", opportunityRejectReason);
                if (!response.IsSuccessStatusCode)
                {
                    return;
                }
                await DataChanged.InvokeAsync();
            }

            IsVisible = false;
            StateHasChanged();
        }

        protected async Task deleteRejectReason()
        {
            // In create mode there is no stored record, so delete does nothing.
            if (CopportunityRejectReasonId != "new")
            {
                // The localized question, with the reason in quotes, and the localized Confirm
                // label are joined by a semicolon into one string for the confirm-dialog.
                var result = await dialogService.ShowDialog<string>("confirm-dialog", 
                    $"{Loc["Areyousureyouwanttodelete"]} '{opportunityRejectReason.Reason}'?;{Loc["Confirm"]}");

                // Any result other than "ok", including a dismissed dialog, aborts the delete.
                if (result != "ok")
                {
                    return;
                }

                await Http.DeleteAsync("/api/opportunityRejectReasons/" + CopportunityRejectReasonId.ToUpper());
                
                await DataChanged.InvokeAsync();

                IsVisible = false;
            }
        }

        private void cancel()
        {
            // Hides the dialog without a request. The edited model is kept only until the next
            // ShowEditor reloads or resets it.
            IsVisible = false;
            StateHasChanged();
        }
    }
}
