/*
 * Lets Admin and Config users list, add, edit and delete custom labels in a Syncfusion grid backed
 * by the api/customlabels endpoints. The list is loaded on initialization and reloaded by
 * RefreshGrid after each successful change. Clicking a row copies it into selectedLabel and opens
 * the label dialog, while OpenAddDialog starts from a blank label. SaveLabel posts or puts
 * selectedLabel depending on its id. Deletion runs in two steps: Delete records the id and shows
 * the confirmation, then ConfirmDelete or CancelDelete finishes it, with save and delete results
 * reported through the shared toast.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.CustomSetup
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/customsetup/labels")]
    public partial class CustomLabelSetup
    {

        [Inject]
        AppData AppData { get; set; } = null!;

        [Inject]
        NavigationManager navigationManager { get; set; } = null!;

        [Inject]
        HttpClient Http { get; set; } = null!;

        private SfGrid<CustomLabels> GridCustomLabel { get; set; }

        CustomLabels? customLabel { get; set; } = new CustomLabels();

        private CustomLabels[] allCustomLabels { get; set; }

        private SfDialog deleteConfirmationDialog { get; set; }
        private bool isDeleteConfirmationVisible { get; set; }
        private int deleteConfirmationLabelId { get; set; }

        /// <summary>
        /// Working copy bound to the label dialog: a fresh label with LabelId 0 when adding, or a
        /// copy of the clicked row when editing.
        /// </summary>
        private CustomLabels selectedLabel { get; set; }

        private SfToast ToastObj { get; set; }
        private string ToastContent { get; set; }

        private bool ShowLabelDialog { get; set; } = false;

        /// <summary>
        /// Set by Delete and sent by ConfirmDelete; 0 means no delete is pending.
        /// </summary>
        private int labelToDeleteID { get; set; }

        private SfDialog AddDialog { get; set; }
        private bool ShowAddDialog { get; set; } = false;

        private string CssClass { get; set; }

        protected override async Task OnInitializedAsync()
        {
            //get list of all labels for GridCustomLabel using http

            CustomLabels[]? result = await Http.GetFromJsonAsync<CustomLabels[]?>($"api/customlabels");

            // A null body leads to the error toast; allCustomLabels stays unset until RefreshGrid
            // reloads the list.
            if (result != null)
            {
                allCustomLabels = result;

            }
            else
            {
                ToastObj.Content = $"Error";
                CssClass = CssClass = "e-toast-danger";
                await this.ToastObj.ShowAsync();
            }

            RefreshGrid();
        }

        protected void Back()
        {
            navigationManager.NavigateTo("setup", false, false);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it: the fetch, grid refresh and re-render
        /// finish after the caller has already moved on.
        /// </summary>
        protected async void RefreshGrid()
        {
            CustomLabels[]? result = await Http.GetFromJsonAsync<CustomLabels[]?>($"api/CustomLabels");
            allCustomLabels = result!;

            await this.GridCustomLabel.Refresh();

            this.StateHasChanged();

        }

        protected async Task SaveLabel()
        {
            // The dialog is closed before the request is sent, so it stays closed even when the
            // save fails.
            ShowLabelDialog = false;

            // LabelId 0 marks a label not yet stored, so it is posted; any other id, for example
            // 7, is sent as PUT api/customlabels/7.
            if (selectedLabel.LabelId != 0)
            {
                var x = await Http.PutAsJsonAsync($"api/customlabels/{selectedLabel.LabelId}", selectedLabel);

                if (x.IsSuccessStatusCode)
                {
                    ToastObj.Content = "Successfully updated: " + selectedLabel.LabelName;
                    ToastObj.CssClass = "e-toast-success";
                    await this.ToastObj.ShowAsync();

                    RefreshGrid();
                    this.StateHasChanged();

                    ShowLabelDialog = false;
                }
                else
                {
                    ToastObj.CssClass = "e-toast-danger";
                    ToastObj.Content = "Error" + x.Content.ToString();
                    await this.ToastObj.ShowAsync();
                }
            }
            else 
            {

                var result = await Http.PostAsJsonAsync($"api/customlabels", selectedLabel);


                if (result.IsSuccessStatusCode)
                {
                    ToastObj.CssClass = "e-toast-success";
                    ToastObj.Content = "Success";
                    await this.ToastObj.ShowAsync();

                    RefreshGrid();
                }
                else
                {
                    ToastObj.CssClass = "e-toast-danger";
                    ToastObj.Content = "Error" + result.Content.ToString();
                    await this.ToastObj.ShowAsync();
                }   
            }
            
        }

        protected async Task ConfirmDelete()
        {
            // The name shown in the toast comes from selectedLabel, while the id sent is
            // labelToDeleteID as recorded by Delete.
            string deleteLabelName = selectedLabel.LabelName;
            var response = await Http.DeleteAsync("/api/customlabels/" + labelToDeleteID.ToString());
            if (response.IsSuccessStatusCode)
            {
                ToastObj.CssClass = "e-toast-success";
                ToastObj.Content = "Successfully deleted: " + deleteLabelName;
                await this.ToastObj.ShowAsync();

                isDeleteConfirmationVisible = false;
                labelToDeleteID = 0;

                RefreshGrid();
                this.StateHasChanged();

                ShowLabelDialog = false;
            }
            else
            {
                // On failure the confirmation stays open and labelToDeleteID is kept, so the
                // delete can be confirmed again.
                ToastObj.CssClass = "e-toast-danger";
                ToastObj.Content = response?.ReasonPhrase?.ToString();
                await this.ToastObj.ShowAsync();
            }
        }

        protected void OpenAddDialog()
        {
            selectedLabel = new CustomLabels();
            ShowLabelDialog = true;
        }

        public async Task RecordClickHandlerAsync(RecordClickEventArgs<CustomLabels> args)
        {
            await Task.Delay(200);

            // Copying the four fields means dialog edits change only selectedLabel and not the
            // grid's row object, until a save and refresh replace the list.
            selectedLabel = new CustomLabels()
            {
                LabelId = args.RowData.LabelId,
                LabelName = args.RowData.LabelName,
                LabelValue = args.RowData.LabelValue,
                NewValue = args.RowData.NewValue
            };

            ShowLabelDialog = true;
        }

        protected void Delete()
        {
            // Takes the id from the label open in the dialog; ConfirmDelete relies on this having
            // run first, otherwise it sends id 0.
            labelToDeleteID = selectedLabel.LabelId;
            isDeleteConfirmationVisible = true;
            RefreshGrid();
        }

        protected void CancelDelete()
        {
            // Resetting to 0 clears the pending delete.
            labelToDeleteID = 0;
            isDeleteConfirmationVisible = false;
        }
    }
}
