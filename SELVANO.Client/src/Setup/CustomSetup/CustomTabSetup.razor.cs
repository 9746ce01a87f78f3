/*
 * A Blazor admin page that lists, creates, edits and deletes custom tab records through the
 * api/customtabs HTTP endpoints. The rows are shown in a Syncfusion grid, and results are reported
 * in a toast. Clicking a row or the add action fills selectedTab and opens the tab dialog. SaveTab
 * sends that record, and Delete then ConfirmDelete remove it. After each successful change,
 * RefreshGrid fetches the whole list again.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using System.Text.Json.Serialization;
using SELVANO.Client.Resources;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Notifications;
using Microsoft.AspNetCore.Authorization;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using SELVANO.Client.Services;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Buttons;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Setup.CustomSetup
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/customsetup/tabs")]
    public partial class CustomTabSetup
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        AppData AppData { get; set; }
        [Inject]
        NavigationManager navigationManager { get; set; }
        [Inject]
        HttpClient Http { get; set; }
        /// <summary>
        /// Grid instance bound from the markup; RefreshGrid calls Refresh on it after replacing the
        /// data array.
        /// </summary>
        private SfGrid<SELVANO.Shared.Models.CustomTabs> GridCustomTab { get; set; }

        /// <summary>
        /// Grid rows, replaced as a whole array on every fetch rather than edited in place.
        /// </summary>
        private SELVANO.Shared.Models.CustomTabs[] allCustomTabs { get; set; }
        private SELVANO.Shared.Models.CustomTabs customTab { get; set; } = new SELVANO.Shared.Models.CustomTabs();
        private List<string> tabPlacementOptions { get; set; } = new List<string> { "Firma", "Person", "Salgsmulighed", "Projekt", "StartScreen" };

        private SfDialog deleteConfirmationDialog { get; set; }
        private bool isDeleteConfirmationVisible { get; set; } = false;
        private int deleteConfirmationTabId { get; set; } = 0;
        private SELVANO.Shared.Models.CustomTabs selectedTab { get; set; }
        private SfToast ToastObj;
        private string ToastContent;
        private bool ShowTabDialog = false;
        /// <summary>
        /// Id of the tab awaiting delete confirmation, with 0 meaning none pending. Delete sets it,
        /// and CancelDelete or a successful ConfirmDelete clears it.
        /// </summary>
        private int tabToDeleteID { get; set; } = 0;
        private SfDialog AddDialog;
        private bool ShowAddDialog = false;
        private string CssClass;


        /// <summary>
        /// Loads the tab list once; if the response body deserializes to null, an error toast is
        /// shown instead of assigning the rows.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Fetch custom tabs
            var fetchedTabs1 = await Http.GetFromJsonAsync<SELVANO.Shared.Models.CustomTabs[]>("api/customtabs");
            if(fetchedTabs1 != null)
                allCustomTabs = fetchedTabs1;
            else
            {
                ToastObj.Content = "Error";
                this.CssClass = CssClass = "e-toast-danger";
                await this.ToastObj.ShowAsync();
            }
            // RefreshGrid is async void and is not awaited, so initialization completes before
            // this second fetch finishes.
            this.RefreshGrid();
        }

        protected void Back()
        {
            navigationManager.NavigateTo("setup");
        }

        /// <summary>
        /// Fetches the full list again, swaps in the new array, then refreshes the grid and
        /// re-renders. Being async void, callers cannot await it or observe its exceptions.
        /// </summary>
        protected async void RefreshGrid()
        {
            var fetchedCustomTabs = await Http.GetFromJsonAsync<SELVANO.Shared.Models.CustomTabs[]>("api/CustomTabs");
            allCustomTabs = fetchedCustomTabs;
            await this.GridCustomTab.Refresh();
            StateHasChanged();
        }

        /// <summary>
        /// Chooses the request by TabId: 0 marks a new record and is POSTed to api/customtabs, any
        /// other id is PUT. The dialog flag is cleared before the request, whatever its outcome.
        /// </summary>
        protected async Task SaveTab()
        {
            ShowTabDialog = false;
            if (selectedTab.TabId != 0)
            {
                // For example, editing tab 7 sends PUT api/customtabs/7 with the edited fields as
                // JSON.
                var response = await Http.PutAsJsonAsync($"api/customtabs/{selectedTab.TabId}", selectedTab);
                if (response.IsSuccessStatusCode)
                {
                    this.ToastObj.Content = "Successfully updated: " + selectedTab.TabName;
                    this.ToastObj.CssClass = "e-toast-success";
                    await this.ToastObj.ShowAsync();
                    // RefreshGrid runs without being awaited, so the grid may update after the
                    // toast appears.
                    RefreshGrid();
                    StateHasChanged();
                    this.ShowTabDialog = false;
                }
                else
                {

                    ToastObj.CssClass = "e-toast-danger";
                    ToastObj.Content = "Error" + response.Content.ToString();
                    await ToastObj.ShowAsync();
                }
            }
            else
            {
                var response = await Http.PostAsJsonAsync("api/customtabs", selectedTab);
                if (response.IsSuccessStatusCode)
                {
                    this.ToastObj.CssClass = "e-toast-success";
                    this.ToastObj.Content = "Success";
                    await this.ToastObj.ShowAsync();
                    RefreshGrid();
                }
                else
                {
                    ToastObj.CssClass = "e-toast-danger";
                    ToastObj.Content = "Error" + response.Content.ToString();
                    await ToastObj.ShowAsync();
                }
            }
        }

        /// <summary>
        /// Deletes by tabToDeleteID, not by selectedTab.TabId, so Delete must have run first to set
        /// it. The name is read from selectedTab only for the toast text.
        /// </summary>
        protected async Task ConfirmDelete()
        {
            string name = selectedTab.TabName;
            var res = await Http.DeleteAsync("/api/customtabs/" + tabToDeleteID.ToString());
            if (res.IsSuccessStatusCode)
            {
                ToastObj.CssClass = "e-toast-success";
                ToastObj.Content = "Successfully deleted: " + name;
                await ToastObj.ShowAsync();
                isDeleteConfirmationVisible = false; // Close the delete confirmation dialog
                tabToDeleteID = 0; // Reset the tab ID
                RefreshGrid();
                StateHasChanged();
                ShowTabDialog = false;
            }
            else
            {
                ToastObj.CssClass = "e-toast-danger";
                // On failure the dialogs stay open and tabToDeleteID is kept, so the delete can be
                // confirmed again.
                ToastObj.Content = res?.ReasonPhrase?.ToString();
                await ToastObj.ShowAsync();
            }
        }

        protected void OpenAddDialog()
        {
            // A fresh record has TabId 0, which makes SaveTab POST it as a new tab.
            selectedTab = new CustomTabs();
            this.ShowTabDialog = true;
        }

        public async Task RecordClickHandlerAsync(RecordClickEventArgs<SELVANO.Shared.Models.CustomTabs> args)
        {
            // Waits 200 ms before copying the row and opening the dialog.
            await Task.Delay(200);

            // Copies the row so dialog edits do not change the grid's row object before saving.
            // Only these four fields are carried over.
            selectedTab = new CustomTabs
            {
                TabId = args.RowData.TabId,
                TabName = args.RowData.TabName,
                TabPlacement = args.RowData.TabPlacement,
                Url = args.RowData.Url,
            };

            ShowTabDialog = true;
        }

        protected void Delete()
        {
            // Remembers the selected tab's id for ConfirmDelete, then starts a background reload
            // of the list.
            tabToDeleteID = selectedTab.TabId;
            isDeleteConfirmationVisible = true; // Show the delete confirmation dialog
            RefreshGrid();
        }

        protected void CancelDelete()
        {
            // Clearing the id leaves no pending delete, so a later ConfirmDelete cannot reuse this
            // id.
            tabToDeleteID = 0;
            isDeleteConfirmationVisible = false; // Hide the delete confirmation dialog
        }
    }
}
