/*
 * Backs a Blazor page that lists contacts in a Syncfusion grid, with the data coming from an OData
 * endpoint that also expands the KAM and employing company. On initialization it restores the last
 * search settings from the shared app data and loads custom field definitions and user-defined
 * values from the API. It then reads the "search mine" flag from browser local storage and builds
 * the grid query. Every change to the search criteria goes through SetGridQuery, which rebuilds
 * the query parameters, writes the settings back to the app data and refreshes the grid. Row
 * clicks store the contact and its row index in the shared CRM context, which OnDataBound uses to
 * reselect that row later. Bulk actions on the selected rows add info tags, change the KAM, add
 * contacts to a campaign or pass the selection to a merge page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using SELVANO.Client.Helpers;
using SELVANO.Shared.Models;
using SELVANO.Client.Services;
using SELVANO.Client.Services.Toasts;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Pages.Editors;
using SELVANO.Client.Resources;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;

namespace SELVANO.Client.Pages.Browse
{
    [Authorize(Roles = "User")]
    [Route("/contact/browse")]
    public partial class ContactBrowse
    {
        #region Page Variables

        /// <summary>
        /// User-defined values of the contact being looked at, replaced by FindUdef and by the
        /// fallback path in OnInitializedAsync.
        /// </summary>
        private ContactUdef contactUdefValues = new();
        /// <summary>
        /// Cache of all udef records loaded at initialization; FindUdef searches it and appends
        /// placeholders to it.
        /// </summary>
        private List<ContactUdef> udefValuesList = new();
        private Field fields = new();
        private List<CustomFields>? ContactCustomFields;
        /// <summary>
        /// Custom fields paired with their values, produced by fields.GetUdefValues from
        /// contactUdefValues and ContactCustomFields.
        /// </summary>
        private List<Field> contactCustomFieldsWithValues = new();
        [Inject] private SfToastService? toastService { get; set; }
        [Inject] private SfDialogService? dialogService { get; set; }
        [Inject] IStringLocalizer<GlobalRes>? Loc { get; set; }
        [Inject] AppData? appData { get; set; }
        [Inject] HttpClient? Http { get; set; }
        [Inject] NavigationManager? navigationManager { get; set; }
        /// <summary>
        /// Set once the custom field loading in OnInitializedAsync has finished, whether the
        /// requests succeeded or the catch path ran.
        /// </summary>
        public bool ColumnsLoaded = false;
        public SfGrid<Contact>? Grid;
        public Query? GridQuery;
        public string? SearchText = null;
        public string? SearchInfoText = null;
        public bool SearchMine = false;
        public bool ShowRetired = false;

        /// <summary>
        /// Template tag set by SelectInfoTag; AddInfoTag copies it once per selected contact.
        /// </summary>
        private InfoTag InfoTag { get; set; } = new();

        #endregion

        [Inject] public IJSRuntime? JsRuntime { get; set; }

        /// <summary>
        /// Runs the "showToolTips" script only after the first render, when the page's elements
        /// exist, and not on later re-renders.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Activate tooltip search icon
                await JsRuntime!.InvokeVoidAsync("showToolTips");
            }
        }

        private string GetOdataAddress()
        {
            // Built from the HttpClient base address, so the OData path always resolves against
            // the same host as the API calls.
            return Http!.BaseAddress!.AbsoluteUri + "odata/odcontacts" + "?$expand=kamnavigation,EmployingCompanyNavigation";
        }

        #region Events

        public void RecordClickHandler(RecordClickEventArgs<Contact> args)
        {
            // Clicks in the checkbox column only toggle selection; clicks in any other column open
            // the contact view.
            if (args.Column.Type != ColumnType.CheckBox)
            {
                Guid guid = args.RowData.ID;

                // The row index is kept so OnDataBound can reselect this row when the user returns
                // to the browse page.
                appData!.crmContext.selectedrowindex = args.RowIndex;
                appData!.crmContext.contact = args.RowData;

                navigationManager!.NavigateTo("/contact/view/" + guid, false);
            }
        }

        #endregion

        protected override async Task OnInitializedAsync()
        {
            // Restores the criteria from the previous visit, so SetGridQuery at the end rebuilds
            // the same query.
            SearchText = appData!.ContactSearchText;
            SearchInfoText = appData!.ContactSearchInfoText;
            SearchMine = appData!.ContactSearchMine;

            // Reset page history
            appData!.ClearPageHistory();
            // After the reset, this page is the only entry in the page history.
            appData!.AddPageToHistory(navigationManager!.Uri);

            contactCustomFieldsWithValues = new List<Field>();

            // Get custom fields and values
            try
            {
                var Fields = await Http!.GetFromJsonAsync<CustomFields[]>("api/customfields");
                if (Fields != null)
                {
                    // Only fields whose placement is "Person" apply to contacts.
                    ContactCustomFields = Fields.Where(field => field.FieldPlacement == "Person").ToList();
                }

                // Get udef values
                var UdefValues = await Http!.GetFromJsonAsync<ContactUdef[]>("api/contactudef");
                if (UdefValues != null)
                {
                    udefValuesList = UdefValues.ToList();
                }
            }
            catch
            {
                ContactUdef newUdef = new();
                // Reached if either request above throws: a blank udef record is posted, fetched
                // back by the ContactId of the new object, and its values are mapped onto the
                // contact custom fields.
                await Http!.PostAsJsonAsync("api/contactudef", newUdef);

                var value = await Http!.GetFromJsonAsync<ContactUdef>("api/contactudef/" + newUdef.ContactId);
                if (value != null)
                {
                    contactUdefValues = value;
                    contactCustomFieldsWithValues = fields.GetUdefValues(contactUdefValues, ContactCustomFields!);
                }
            }

            // Set after the try/catch so the flag is raised on both paths.
            ColumnsLoaded = true;

            // Load current search mine setting from local storage
            try
            {
                // OnSearchMineChange stores bool.ToString(), so the value is "True" or "False" and
                // Convert.ToBoolean parses it back. A missing or empty value gives false, and an
                // unparsable one throws and also gives false. This result replaces the flag
                // restored from the app data.
                string result = await JsRuntime!.InvokeAsync<string>("localStorage.getItem", "ContSearchMine");
                Console.WriteLine("Result from localStorage: " + result);
                if (string.IsNullOrEmpty(result))
                    SearchMine = false;
                else
                    SearchMine = Convert.ToBoolean(result);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                SearchMine = false;
            }


            // Runs last so the query includes both the restored text criteria and the local
            // storage flag.
            SetGridQuery();
        }

        private bool advanced = false;
        public void advancedChecked(ChangeEventArgs<bool> args)
        {
            advanced = args.Checked;
        }



        /// <summary>
        /// Find udef in list or create & return
        /// </summary>
        public void FindUdef(Guid id)
        {
            // Looks up the cached record for the id; FirstOrDefault yields null when none matches.
            contactUdefValues = udefValuesList.FirstOrDefault(u => u.ContactId == id)!;

            if (contactUdefValues == null)
            {
                // No record exists yet: a placeholder with this id is used at once and added to
                // the cache.
                ContactUdef newUdef = new()
                {
                    ContactId = id
                };

                contactUdefValues = newUdef;
                udefValuesList.Add(newUdef);

                // The background task posts the placeholder, reads the stored record back and
                // replaces the placeholder at its position in the cache. InvokeAsync is needed
                // because this code runs off the renderer's context. contactUdefValues keeps
                // pointing at the placeholder.
                _ = Task.Run(async () =>
                {
                    await Http!.PostAsJsonAsync("api/contactudef", newUdef);

                    var value = await Http!.GetFromJsonAsync<ContactUdef>("api/contactudef/" + id);
                    if (value != null)
                    {
                        udefValuesList[udefValuesList.IndexOf(newUdef)] = value;
                        await InvokeAsync(StateHasChanged);
                    }
                });
            }

            // The field mapping is recomputed on both paths, for either the cached record or the
            // new placeholder.
            contactCustomFieldsWithValues = fields.GetUdefValues(contactUdefValues, ContactCustomFields!);
        }

        /// <summary>
        /// Returns the first value that is set, checked in the order string, int, float. For
        /// example, a null string with an int of 42 gives "42". A null field, or all three values
        /// null, gives an empty string.
        /// </summary>
        public string GetValue(Field? field)
        {
            if (field != null)
            {

                if (field.UdefValueString != null)
                {
                    return field.UdefValueString;
                }
                if (field.UdefValueInt != null)
                {
                    return field.UdefValueInt.ToString()!;
                }
                if (field.UdefValueFloat != null)
                {
                    return field.UdefValueFloat.ToString()!;
                }
            }

            return string.Empty;
        }


        /// <summary>
        /// Reselects the remembered row only when a contact is in the CRM context; the stored index
        /// is the row index from RecordClickHandler.
        /// </summary>
        public async Task OnDataBound(object args)
        {
            // Reselect contact
            if (appData!.crmContext.contact != null)
            {
                await Grid!.SelectRowAsync(appData!.crmContext.selectedrowindex!.Value, null);
            }
        }

        public void SearchTextChanged()
        {
            SetGridQuery();
        }

        /// <summary>
        /// Saves the flag to local storage as "True" or "False" before the query is rebuilt, so
        /// OnInitializedAsync can read it on the next visit.
        /// </summary>
        public async void OnSearchMineChange(ChangeEventArgs<bool> args)
        {
            if (args.Checked)
                SearchMine = true;
            else
                SearchMine = false;

            await JsRuntime!.InvokeVoidAsync("localStorage.setItem", "ContSearchMine", SearchMine.ToString());

            SetGridQuery();
        }

        /// <summary>
        /// ShowRetired is not saved to the app data or to local storage, so it is false again
        /// whenever the page is initialized.
        /// </summary>
        public void OnRetiredChange(ChangeEventArgs<bool> args)
        {
            if (args.Checked)
                ShowRetired = true;
            else
                ShowRetired = false;

            SetGridQuery();
        }

        private void SetGridQuery()
        {
            // Starts a fresh query each time, so criteria that were cleared do not carry over.
            Query query = new();

            // Text criteria are added only when non-empty and are URL-escaped; for example "a b"
            // is sent as "a%20b". Flags that are false are left out entirely.
            if (SearchText != null && SearchText != "")
                query = query.AddParams("SearchText", Uri.EscapeDataString(SearchText));

            if (SearchInfoText != null && SearchInfoText != "")
                query = query.AddParams("SearchInfoText", Uri.EscapeDataString(SearchInfoText));

            if (SearchMine == true)
                query = query.AddParams("SearchMine", SearchMine);

            // Show retired contacts
            if (ShowRetired == true)
                query = query.AddParams("ShowRetired", ShowRetired);

            GridQuery = query;

            // Save last search settings
            appData!.ContactSearchText = SearchText;
            appData!.ContactSearchInfoText = SearchInfoText;
            appData!.ContactSearchMine = SearchMine;

            // Enable export toolbar buttons
            if (!string.IsNullOrEmpty(SearchText) || !string.IsNullOrEmpty(SearchInfoText) || SearchMine)
                ExportCheck = true;
            else
                ExportCheck = false;

            // Grid is null while OnInitializedAsync runs before the first render, so the refresh
            // is skipped then.
            if (Grid != null)
            {
                Grid!.Refresh();
            }
        }

        public void Refresh()
        {
            Grid!.Refresh();
        }

        public void AddContact()
        {
            // Clear crm context
            appData!.crmContext = new();

            // Go To new Contact editor
            navigationManager!.NavigateTo("contact/edit/new", false);
        }

        /// <summary>
        /// Clears the text criteria and the "mine" flag, rebuilds the query and clears grid
        /// filtering; ShowRetired is left as it is.
        /// </summary>
        public void ClearCriteria()
        {
            SearchText = null;
            SearchInfoText = null;
            SearchMine = false;

            SetGridQuery();

            // Clear filtering
            Grid!.ClearFilteringAsync();
        }

        public void ToolbarClicked(string args)
        {
            // Dispatches the custom toolbar commands by name; names not listed here do nothing.
            switch (args)
            {
                // Refresh grid
                case "refresh":
                    Refresh();
                    break;
                // Add new contact
                case "add":
                    AddContact();
                    break;
                // Clear criteria
                case "clearcriteria":
                    ClearCriteria();
                    break;
                // Select Columns
                case "columns":
                    Grid!.OpenColumnChooserAsync(400, 20);
                    StateHasChanged();
                    break;
            }
        }

        public void ToolbarClick(ClickEventArgs args)
        {
            // Matches the grid toolbar item ids for Excel and CSV export; both exports include a
            // header row.
            if (args.Item.Id == "Grid_excelexport")
            {
                ExcelExportProperties excellExportProperties = new ExcelExportProperties();
                excellExportProperties.FileName = ("Contacts.xlsx");
                excellExportProperties.IncludeHeaderRow = true;
                Grid!.ExportToExcelAsync(excellExportProperties);
            }
            if (args.Item.Id == "Grid_csvexport")
            {
                ExcelExportProperties excellExportProperties = new ExcelExportProperties();
                excellExportProperties.FileName = ("Contacts.csv");
                excellExportProperties.IncludeHeaderRow = true;
                Grid!.ExportToCsvAsync(excellExportProperties);
            }
        }

        bool MergeCheck = false;
        bool ExportCheck = false;

        private async Task PerformMailMerge()
        {
        }

        bool ExportingToExcel = false;
        bool ExportingToCsv = false;
        /// <summary>
        /// Uses the same export settings as the Excel toolbar item.
        /// </summary>
        private async Task ExportToExcel()
        {
            // Contact excel export
            ExcelExportProperties excellExportProperties = new ExcelExportProperties();
            excellExportProperties.FileName = ("Contacts.xlsx");
            excellExportProperties.IncludeHeaderRow = true;
            Grid!.ExportToExcelAsync(excellExportProperties);
        }

        /// <summary>
        /// Uses the same export settings as the CSV toolbar item.
        /// </summary>
        private async Task ExportToCsv()
        {
            // Contact csv export
            ExcelExportProperties excellExportProperties = new ExcelExportProperties();
            excellExportProperties.FileName = ("Contacts.csv");
            excellExportProperties.IncludeHeaderRow = true;
            Grid!.ExportToCsvAsync(excellExportProperties);
        }

        private async Task MergeContacts()
        {
            // Pass contact to be merged
            appData!.ContactsToMerge = await Grid!.GetSelectedRecordsAsync();

            // Redirect to merge page
            appData!.AddPageToHistory(navigationManager!.Uri);
            navigationManager!.NavigateTo("MergeContacts", false);
        }

        bool SelectCheck = false;

        private void SelectHandler()
        {
            // Merge needs exactly two rows, while export and selection actions need at least one.
            // For example, three selected rows give MergeCheck false and ExportCheck and
            // SelectCheck true.
            if (Grid!.SelectedRecords.Count > 0)
            {
                if (Grid!.SelectedRecords.Count == 2)
                    MergeCheck = true;
                else
                    MergeCheck = false;

                ExportCheck = true;
                SelectCheck = true;
            }
            else
            {
                MergeCheck = false;
                ExportCheck = false;
                SelectCheck = false;
            }
        }


        #region Selections

        private InfoPick? InfoTagSelectDialog { get; set; }

        private void SelectInfoTag(InfoPickItem infoPick)
        {
            // A null pick is ignored; otherwise a new tag carrying only the picked text is opened
            // in the editor.
            if (infoPick != null)
            {
                InfoTag = new InfoTag() { Text = infoPick.Text };
                EditInfoTag();
            }
        }

        private InfoTagEdit? InfoTagEdit { get; set; }
        private void EditInfoTag()
        {
            InfoTagEdit!.ShowEditor();
        }

        private async Task AddInfoTag()
        {
            // Nothing is changed unless the user confirms.
            if (await dialogService!.ConfirmAsync("Are you sure you want to add this InfoTag?", "Add InfoTag") == true)
            {
                var selectedrows = await Grid!.GetSelectedRecordsAsync();
                List<InfoTag> updates = new();
                foreach (var row in selectedrows)
                {
                    // The JSON round-trip gives each contact its own copy of the template, so
                    // setting Contact does not overwrite the other copies. All the tags are then
                    // sent in one POST.
                    var tag = JsonSerializer.Deserialize<InfoTag>(JsonSerializer.Serialize(InfoTag))!;
                    tag.Contact = row.ID;
                    updates.Add(tag);
                }

                var updateResponse = await Http!.PostAsJsonAsync("api/InfoTags/AddInfoTags", updates);

                toastService!.ShowToast(new ToastOptions() { Title = Loc!["Add InfoTag"], Content = Loc!["Added InfoTag to contacts..."] });
                // Clears the selection and refreshes the grid so the bulk change shows up.
                await Grid!.ClearSelectionAsync();
                await Grid.Refresh();
            }
        }

        #endregion Selections

        #region KAM

        // Change KAM

        private EmployeeSelectDlg? KAMSelectDialog { get; set; }

        private async Task UpdateContactsKAM(Guid? guid)
        {
            // A null id from the picker is ignored.
            if (guid != null)
            {
                if (await dialogService!.ConfirmAsync("Are you sure you want to change this KAM?", "KAM change") == true)
                {
                    // The picker is closed before the selected rows are sent.
                    KAMSelectDialog!.ShowPickDialog = false;
                    var selectedrows = await Grid!.GetSelectedRecordsAsync();

                    // The doubled braces in the interpolated string produce literal braces, so the
                    // guid is sent wrapped in "{" and "}". All selected contact records go in the
                    // request body.
                    await Http!.PutAsJsonAsync($"api/contacts/UpdateContacts/{{{guid}}}", selectedrows);

                    toastService!.ShowToast(new ToastOptions() { Title = Loc!["Change KAM"], Content = Loc!["Changed KAM on contacts..."] });
                    await Grid!.ClearSelectionAsync();
                    await Grid.Refresh();
                }
            }
        }

        private async Task AddContactsToCampaign(Guid? campaignId, List<Contact> contacts)
        {

            // Each id is followed by a semicolon, so two contacts give "id1;id2;" and an empty
            // list gives an empty body.
            string contacIdFilter = "";
            if (contacts.Count > 0)
            {
                foreach (var contact in contacts)
                {
                    contacIdFilter = contacIdFilter + contact.ID.ToString() + ";";
                }
            }

            Command newCommand = new Command();
            newCommand.CommandId = "addcontactstocampaign";
            newCommand.Body = contacIdFilter;
            // A null campaign id is sent as an empty parameter string.
            newCommand.Parameters = (campaignId == null) ? "" : campaignId.ToString();
            string apiUrl = $"api/commands";
            await Http!.PostAsJsonAsync(apiUrl, newCommand);

        }

        private CampaignSelectDlg? CampaignSelectDlg { get; set; }
        private async Task UpdateCampaignWithContact(Guid? guid)
        {
            if (guid != null)
            {
                // Adds the selected rows to the chosen campaign through AddContactsToCampaign, but
                // only after confirmation and only when a campaign id was picked.
                if (await dialogService!.ConfirmAsync("Are you sure you want to add contacts to the companign ?", "") == true)
                {
                    CampaignSelectDlg!.ShowPickDialog = false;
                    var selectedrows = await Grid!.GetSelectedRecordsAsync();

                    await AddContactsToCampaign(guid, selectedrows);

                    toastService!.ShowToast(new ToastOptions() { Title = Loc!["Add Contact"], Content = Loc!["Added Contact to Campaign..."] });
                    await Grid!.ClearSelectionAsync();
                    await Grid.Refresh();
                }
            }
        }

        #endregion KAM

    }
}
