/*
 * Edit form inside the sales model QQ dialog that loads, creates, updates or deletes one record
 * through the api/salesmodelqqs endpoints. SalesModelQQId decides the mode: an empty string means
 * a new record, and anything else means an existing one. The parent browse page calls
 * SetSalesModelQQ first. Delete, a successful save and cancel each end by calling the parent's
 * CloseEditDialog.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http.Json;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Popups;
using BlazorDialog;

namespace SELVANO.Client.Pages.Setup.SalesModelQQSetup
{
    public partial class SalesModelQQEditForm
    {       
        [Parameter] public string? SalesModelQQId { get; set; }
        [Parameter] public SfDialog? parentDialog { get; set; }
        [Parameter] public SalesModelQQBrowse? SalesModelQQBrowseParent { get; set; }
        private SalesModelQQ salesModelQQ = new SalesModelQQ();

        public async Task SetSalesModelQQ(string? id)
        {
            SalesModelQQId = id;

            // An empty id resets the model to a blank record; otherwise the record is fetched with
            // the id upper-cased.
            if (SalesModelQQId != "")
            {
                salesModelQQ = await Http.GetFromJsonAsync<SalesModelQQ>("/api/salesmodelqqs/" + id.ToUpper());
                StateHasChanged();
            }
            else
                salesModelQQ = new SalesModelQQ();
        }

        protected async Task deleteSalesModelQQ()
        {
            if (SalesModelQQId != "")
            {                                                
                // The prompt text and the Confirm label are sent as one string joined by a
                // semicolon, and any result other than "ok" cancels the delete.
                string result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + Loc["QualifyingQuestion"] + "?;" + Loc["Confirm"]);
                if (result != "ok")
                    return;
                              
                await Http.DeleteAsync("/api/salesmodelqqs/" + SalesModelQQId);                
                SalesModelQQBrowseParent.CloseEditDialog();
            }
        }        

        protected async Task ValidSubmit()
        {
            if (SalesModelQQId != "")
            {
                // The update uses the loaded model's own ID rather than SalesModelQQId.
                var response = await Http.PutAsJsonAsync("/api/salesmodelqqs/" + salesModelQQ.ID.ToString().ToUpper(), salesModelQQ);
                // The dialog stays open if the server rejects the save.
                if (response.IsSuccessStatusCode)
                    SalesModelQQBrowseParent.CloseEditDialog();

            }
            else
            {
                string apiUrl = $"api/salesmodelqqs";
                var response = await Http.PostAsJsonAsync(apiUrl, salesModelQQ);
                if (response.IsSuccessStatusCode)
                    SalesModelQQBrowseParent.CloseEditDialog();
            }
        }

        /// <summary>
        /// Closes the dialog without saving.
        /// </summary>
        void cancel()
        {
            SalesModelQQBrowseParent.CloseEditDialog();
        }

        [Inject] private IBlazorDialogService? dialogService { get; set; }
    }
}
