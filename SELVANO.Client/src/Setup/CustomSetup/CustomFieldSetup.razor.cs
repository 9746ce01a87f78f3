/*
 * Lets an administrator define custom fields. It loads the existing fields and the available lists
 * from the HTTP API and shows the fields in a grid. One field at a time is edited in a modal
 * dialog and sent back with PUT when it has an ID, or POST when its ID is 0. selectedField is the
 * shared working copy: OpenAddDialog or a row click fills it, the dialog inputs bind straight to
 * it, and SaveField, Delete and ConfirmDelete read it. The type drop-down offers only storage
 * slots not already taken by another field in the same placement. It is rebuilt from
 * allCustomFields whenever the placement or the selected row changes. BuildRenderTree builds the
 * markup by hand and captures the toast and grid references that the handlers later call.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;

using SELVANO.Shared.Models;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor;

using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.DropDowns;
using System.Net.Http.Json;
using Microsoft.JSInterop;
using SELVANO.Client.Resources;
using Microsoft.Extensions.Localization;  // Provides interfaces and utilities for retrieving localized resources based on culture.
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SELVANO.Client.Services;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components.Forms;
using SELVANO.Client.Pages;

namespace SELVANO.Client.Pages.Setup.CustomSetup
{
    /// <summary>
    /// Access is limited to users holding the Admin or Config role; the page is reached at the
    /// route given below.
    /// </summary>
    [Authorize(Roles = "Admin,Config")]
    [Route("/customsetup/fields")]
    public class CustomFieldSetup : ComponentBase
    {
        #region // Injected
        /// <summary>
        /// Used only to call the page's copyToClipboard JavaScript function when a template-code
        /// cell is clicked.
        /// </summary>
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// Shows the confirmation message after a template variable name has been copied to the
        /// clipboard.
        /// </summary>
        [Inject]
        private SfDialogService dialogService { get; set; }

        /// <summary>
        /// Supplies the localized texts for the heading, column headers, placeholders and buttons;
        /// the toast and delete-confirmation texts are written directly in English instead.
        /// </summary>
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        /// <summary>
        /// During initialization the merged list of custom lists is stored here, and the list names
        /// offered in the dialog are then read back from this service.
        /// </summary>
        [Inject]
        private SELVANO.Client.Services.AppData AppData { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Every load, save, clean-up and delete on this page goes through this client, using
        /// relative api/ paths.
        /// </summary>
        [Inject]
        private HttpClient Http { get; set; }
        #endregion

        #region // variable Fields
        private AspNetUser[] aspNetUsers { get; set; }
        /// <summary>
        /// Set by the reference capture in BuildRenderTree; RefreshGrid calls Refresh on it, so the
        /// grid must have rendered before that call.
        /// </summary>
        private SfGrid<CustomFields> GridCustomField { get; set; }
        /// <summary>
        /// The grid's data source and the basis for filtering field types; RefreshGrid replaces the
        /// whole array instead of editing entries in place.
        /// </summary>
        private CustomFields[] allCustomFields { get; set; }
        private CustomFields customField { get; set; } = new CustomFields();

        private SfDialog deleteConfirmationDialog { get; set; }
        /// <summary>
        /// Drives the delete confirmation dialog. Delete sets it, while CancelDelete, a successful
        /// ConfirmDelete and the dialog's own close icon clear it.
        /// </summary>
        private bool isDeleteConfirmationVisible { get; set; } = false;
        private int deleteConfirmationFieldId { get; set; }
        /// <summary>
        /// Working copy bound to the edit dialog. For a clicked row it is a fresh copy, so the grid
        /// row itself stays unchanged until a save and refresh.
        /// </summary>
        private CustomFields selectedField { get; set; }
        /// <summary>
        /// Assigned through AddComponentReferenceCapture during rendering, so it is null until the
        /// first render has run.
        /// </summary>
        private SfToast ToastObj { get; set; }
        private string ToastContent { get; set; }
        /// <summary>
        /// Bound to the edit dialog's Visible parameter; the dialog's VisibleChanged callback
        /// writes it back when the user closes the dialog.
        /// </summary>
        private bool ShowFieldDialog { get; set; } = false;
        /// <summary>
        /// Holds the ID taken when Delete is pressed; ConfirmDelete sends it to the API, and both a
        /// successful delete and CancelDelete reset it to 0.
        /// </summary>
        private int FieldToDeleteID { get; set; }
        private SfDialog AddDialog { get; set; }
        private bool ShowAddDialog { get; set; } = false;
        private string CssClass { get; set; }
        /// <summary>
        /// Type slots offered in the Field Type combo box, rebuilt by OnFieldPlacementChange and
        /// UpdateFilteredFieldTypeOptions.
        /// </summary>
        private List<string> FilteredFieldTypeOptions { get; set; } = new();
        /// <summary>
        /// Names of the lists a string field may be tied to; filled once in OnInitializedAsync and
        /// only ever added to.
        /// </summary>
        private List<string> FilteredListsOptions { get; set; } = new();
        /// <summary>
        /// Scratch strings for the derived template variable: templatevariable is overwritten by
        /// each grid cell as it renders, and tempvar by the click handler.
        /// </summary>
        private string templatevariable { get; set; } = "";
        private string tempvar { get; set; } = "";

        /// <summary>
        /// All custom lists fetched at load time plus the separately fetched emp list; this same
        /// List instance is also assigned to AppData.CustomLists.
        /// </summary>
        private List<CustomLists> customlists { get; set; } = new();
        private CustomLists empcustomlists { get; set; } = new();
        //Custumfields in customlist come with selection of Int, String etc, 
        //but needs as well a field for the list.
        private List<CustomFields> customListFields { get; set; } = new();
        #endregion

        #region // List options
        /// <summary>
        /// Seven placement values are offered. The template-variable switches handle only five of
        /// them, so "ProjektDeltager" and "Kontrakt" fields get an empty variable.
        /// </summary>
        private List<string> FieldPlacementOptions { get; set; } = new List<string>
        {
        "Firma",
        "Person",
        "Salgsmulighed",
        "Projekt",
        "ProjektDeltager",
        "Produkt",
        "Kontrakt"
        };
        /// <summary>
        /// Sixty storage slots: 20 Int, 20 String, 10 Float and 10 Datetime. A field claims one
        /// slot, and within one placement the filtering hides slots already in use.
        /// </summary>
        private List<string> FieldTypeOptions { get; set; } = new List<string>
        {
        "Int01", "Int02", "Int03", "Int04", "Int05", "Int06", "Int07", "Int08", "Int09",
                    "Int10", "Int11", "Int12", "Int13", "Int14", "Int15", "Int16", "Int17", "Int18", "Int19", "Int20",
                    "String01", "String02", "String03", "String04", "String05", "String06", "String07", "String08", "String09",
                    "String10", "String11", "String12", "String13", "String14", "String15", "String16", "String17", "String18",
                    "String19", "String20",
                    "Float01", "Float02", "Float03", "Float04", "Float05", "Float06", "Float07", "Float08", "Float09", "Float10",
                    "Datetime01", "Datetime02", "Datetime03", "Datetime04", "Datetime05", "Datetime06", "Datetime07", "Datetime08",
                    "Datetime09", "Datetime10"
        };


        #endregion
        #region // Onload


        /// <summary>
        /// Loads fields, then lists, merges the emp list in, and clears references to lists that no
        /// longer exist. It then fills the list options and finally reloads the grid. The clean-up
        /// must run after the lists are loaded, because it checks field list names against them.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var resultCustomField = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
            if (resultCustomField != null)
            {
                allCustomFields = resultCustomField;
            }
            else
            {
                // A null field result produces an error toast instead of loading data.
                ToastObj.Content = "Error";
                CssClass = CssClass = "e-toast-danger";
                await this.ToastObj.ShowAsync();
            }

            // The list of custom lists is fetched first and becomes customlists directly.
            var resultlist = await Http.GetFromJsonAsync<List<CustomLists>>("/api/CustomLists");
            customlists = resultlist;

            // The emp list comes from its own endpoint and is appended. This puts it among the
            // list options and makes it count as an existing list in the check below.
            var resultemplist = await Http.GetFromJsonAsync<CustomLists>("/api/CustomLists/emplist");
            empcustomlists = resultemplist;
            customlists.Add(empcustomlists);
            AppData.CustomLists = customlists;

            // Only fields that name a list are checked; fields with a null or empty FieldList are
            // left alone.
            customListFields = allCustomFields.Where(s => !string.IsNullOrEmpty(s.FieldList)).ToList();
            foreach (var field in customListFields)
            {
                // Matching is by exact ListName. For example, a field whose FieldList is "Regions"
                // when no list has that name gets FieldList "" and is PUT back to
                // api/customFields/{FieldID}; the response is not inspected.
                if (!customlists.Exists(c => c.ListName == field.FieldList))
                {
                    field.FieldList = "";
                    await Http.PutAsJsonAsync($"api/customFields/{field.FieldID}", field);
                }
            }
            // Reads from AppData.CustomLists, which is the same list as customlists, so the emp
            // list's name is included.
            foreach (var item in AppData.CustomLists)
            {
                FilteredListsOptions.Add(item.ListName);
            }
            // Each clean-up PUT is awaited before this call, so the reloaded grid shows the fields
            // after their FieldList values have been cleared.
            await RefreshGrid();
        }

        /// <summary>
        /// The event value is not read; the new placement is taken from
        /// selectedField.FieldPlacement, which the combo box's ValueChanged binding writes. A slot
        /// is kept only when no existing field in that placement uses it. For example, with "Firma"
        /// fields on Int01 and String01, every slot except those two is offered.
        /// </summary>
        private void OnFieldPlacementChange(object value)
        {
            FilteredFieldTypeOptions.Clear();

            if (selectedField != null)
            {
                FilteredFieldTypeOptions.AddRange(FieldTypeOptions.Where(typeOption =>
               !allCustomFields.Any(field =>
               field.FieldPlacement == selectedField.FieldPlacement && field.FieldType == typeOption)));
            }
            // Forces a render so the Field Type combo box receives the rebuilt list.
            StateHasChanged();
        }
        /// <summary>
        /// Shows or hides the list selection and free-text checkbox, which apply only to String
        /// slots.
        /// </summary>
        private bool showListOptions { get; set; } = false;
        /// <summary>
        /// Any type whose name starts with "String" shows the list options, and every other type
        /// hides them. A null type leaves the current setting as it is.
        /// </summary>
        private void OnFieldTypeChange(object value)
        {
            if (selectedField.FieldType != null)
            {
                if (selectedField.FieldType.StartsWith("String"))
                {
                    showListOptions = true;
                }
                else
                {
                    showListOptions = false;
                }
            }
        }
        #endregion
        #region//methods

        /// <summary>
        /// Navigates to the relative "setup" route; false means the page is not force-reloaded.
        /// </summary>
        protected void Back()
        {
            navigationManager.NavigateTo("setup", false);
        }

        /// <summary>
        /// Fetches all fields again, swaps the array in as the grid's data, then refreshes the grid
        /// and re-renders. Every successful save or delete ends here.
        /// </summary>
        protected async Task RefreshGrid()
        {
            var resultField = await Http.GetFromJsonAsync<CustomFields[]>("api/CustomFields");

            allCustomFields = resultField;

            await GridCustomField.Refresh();
            StateHasChanged();
        }

        /// <summary>
        /// Creates or updates selectedField depending on its ID, reports the result in a toast, and
        /// reloads the grid on success. Afterwards it posts a CompanyUdef record for each company.
        /// </summary>
        protected async Task SaveField()
        {
            // An unset list becomes an empty string, so the server always receives a string for
            // FieldList.
            if (selectedField.FieldList == null)
            {
                selectedField.FieldList = "";
            }
            // The dialog is closed before the request is sent, so on failure only the toast
            // reports the error and the edits are no longer shown.
            ShowFieldDialog = false;
            // An ID of 0 marks a field that does not exist on the server yet; any other value is
            // updated in place through PUT.
            if (selectedField.FieldID != 0)
            {
                var result = await Http.PutAsJsonAsync($"api/customFields/{selectedField.FieldID}", selectedField);
                if (result.IsSuccessStatusCode)
                {
                    ToastObj.Content = "Successfully updated: " + selectedField.FieldName;
                    ToastObj.CssClass = "e-toast-success";
                    await this.ToastObj.ShowAsync();
                    await RefreshGrid();
                    StateHasChanged();
                    ShowFieldDialog = false;
                }
                else
                {
                    ToastObj.CssClass = "e-toast-danger";
                    ToastObj.Content = "Error" + result.Content.ToString();
                    await this.ToastObj.ShowAsync();
                }

            }
            else
            {
                // New fields are posted without an ID; the server's copy appears in the grid only
                // after RefreshGrid reloads the list.
                var result = await Http.PostAsJsonAsync("api/customFields", selectedField);
                if (result.IsSuccessStatusCode)
                {
                    ToastObj.CssClass = "e-toast-success";
                    ToastObj.Content = "Success";
                    await this.ToastObj.ShowAsync();
                    await RefreshGrid();
                }
                else
                {
                    ToastObj.CssClass = "e-toast-danger";
                    ToastObj.Content = "Error" + result.Content.ToString();
                    await this.ToastObj.ShowAsync();
                }
            }
            //Added fields and added it on all companies.
            var companies = await Http.GetFromJsonAsync<List<SELVANO.Shared.Models.Company>>("api/companies");
            // Runs after both the update and create branches, whatever their status. For every
            // company returned, a new CompanyUdef carrying only that company's ID is posted; with
            // three companies that means three POSTs, whose responses are not checked.
            foreach (var company in companies)
            {
                var custCompany = new CompanyUdef();
                custCompany.CompanyId = company.ID;
                await Http.PostAsJsonAsync("api/companyudef", custCompany);
            }
        }

        /// <summary>
        /// Deletes the field whose ID Delete stored in FieldToDeleteID. The name is read from
        /// selectedField first so the success toast can mention it. On failure the reason phrase is
        /// shown, and the dialog and ID are kept so Yes can be pressed again.
        /// </summary>
        protected async Task ConfirmDelete()
        {
            var fieldname = selectedField.FieldName;
            var result = await Http.DeleteAsync("/api/customFields/" + FieldToDeleteID.ToString());
            if (result.IsSuccessStatusCode)
            {
                ToastObj.CssClass = "e-toast-success";
                ToastObj.Content = "Successfully deleted: " + fieldname;
                await this.ToastObj.ShowAsync();
                isDeleteConfirmationVisible = false;
                FieldToDeleteID = 0;
                await RefreshGrid();
                StateHasChanged();
                ShowFieldDialog = false;
            }
            else
            {
                ToastObj.CssClass = "e-toast-danger";
                ToastObj.Content = result?.ReasonPhrase?.ToString();
                await this.ToastObj.ShowAsync();
            }

        }

        /// <summary>
        /// Starts a new field: it resets the list options, replaces selectedField with a fresh
        /// object, rebuilds the type slots for it, and opens the dialog.
        /// </summary>
        protected void OpenAddDialog()
        {
            showListOptions = false;
            selectedField = new CustomFields();
            // The fresh object's own FieldType is passed in; UpdateFilteredFieldTypeOptions
            // appends it only when it is non-empty.
            UpdateFilteredFieldTypeOptions(selectedField.FieldType);

            ShowFieldDialog = true;
        }
        /// <summary>
        /// A click on the template-code cell copies the derived variable name to the clipboard; a
        /// click on any other cell opens that row in the edit dialog. The handler waits 200 ms
        /// before acting.
        /// </summary>
        public async Task RecordClickHandlerAsync(RecordClickEventArgs<CustomFields> args)
        {
            await Task.Delay(200);


            // Counting the declared columns from zero, including the hidden FieldID column, the
            // template-code column is the sixth, index 5. Adding or reordering columns changes
            // this index.
            if (args.CellIndex == 5)        //Template variable is 5 now.
            {
                tempvar = "";

                // Letters are lowercased and everything else is removed. For example, "Sales Area
                // 2" becomes "salesarea", and a "Firma" field then yields
                // "0companyudefsalesarea0". This must match the derivation in the grid's template
                // column.
                var templatefieldname = Regex.Replace(args.RowData.FieldName.ToLower(), "[^a-zA-Z]", "");
                // A placement without a case here leaves tempvar empty, so an empty string is
                // copied.
                switch (args.RowData.FieldPlacement)
                {

                    case "Firma":
                        tempvar = "0companyudef" + templatefieldname + "0";
                        break;
                    case "Person":
                        tempvar = "0contactudef" + templatefieldname + "0";
                        break;
                    case "Salgsmulighed":
                        tempvar = "0opportunityudef" + templatefieldname + "0";
                        break;
                    case "Projekt":
                        tempvar = "0projectudef" + templatefieldname + "0";
                        break;
                    case "Produkt":
                        tempvar = "0productudef" + templatefieldname + "0";
                        break;
                }


                // copyToClipboard is a JavaScript function called by name and must be defined on
                // the page.
                await JSRuntime.InvokeVoidAsync("copyToClipboard", tempvar);
                // Waits for the user to acknowledge the localized message; the title argument is
                // null.
                await dialogService.ConfirmAsync(Loc["Variablenamecopiedtoclipboard"], null);

            }
            else
            {
                showListOptions = false;
                // Only these six properties are copied from the row, so the dialog edits a
                // separate object and the grid row changes only after a save and refresh.
                selectedField = new CustomFields
                {
                    FieldID = args.RowData.FieldID,
                    FieldName = args.RowData.FieldName,
                    FieldPlacement = args.RowData.FieldPlacement,
                    FieldType = args.RowData.FieldType,
                    FieldList = args.RowData.FieldList,
                    AllowFreeText = args.RowData.AllowFreeText
                };

                // Adds the row's own type back, since the filter drops it as already used in this
                // placement.
                UpdateFilteredFieldTypeOptions(args.RowData.FieldType);
                // Mirrors OnFieldTypeChange, so a String field opens with its list options
                // visible.
                if (selectedField.FieldType != null)
                {
                    if (selectedField.FieldType.StartsWith("String"))
                    {
                        showListOptions = true;
                    }
                    else
                    {
                        showListOptions = false;
                    }
                }
                ShowFieldDialog = true;
            }
        }
        /// <summary>
        /// Rebuilds the type slots for selectedField's placement, then appends currentfieldtype if
        /// it has one. For example, when editing the Int01 field of "Firma" and String01 is also
        /// taken there, Int01 is excluded by the filter and then added back at the end, while
        /// String01 stays hidden.
        /// </summary>
        protected void UpdateFilteredFieldTypeOptions(string currentfieldtype)
        {
            FilteredFieldTypeOptions.Clear();
            FilteredFieldTypeOptions.AddRange(FieldTypeOptions.Where(typeOption =>
                !allCustomFields.Any(field =>
                    field.FieldPlacement == selectedField.FieldPlacement && field.FieldType == typeOption)));

            if (!string.IsNullOrEmpty(currentfieldtype))
            {
                FilteredFieldTypeOptions.Add(currentfieldtype);
            }
        }

        /// <summary>
        /// Records the selected field's ID and opens the confirmation dialog; the actual delete
        /// waits for ConfirmDelete.
        /// </summary>
        protected async Task Delete()
        {
            FieldToDeleteID = selectedField.FieldID;
            isDeleteConfirmationVisible = true;
            await RefreshGrid();
        }

        /// <summary>
        /// Dismisses the confirmation and clears the stored ID without calling the API.
        /// </summary>
        protected void CancelDelete()
        {
            FieldToDeleteID = 0;
            isDeleteConfirmationVisible = false;
        }

        #endregion

        #region // Layout

        /// <summary>
        /// Builds the toast, the delete confirmation dialog, the heading, the grid, the edit dialog
        /// and the Add and Back buttons. Sequence numbers are fixed per call site so the renderer
        /// can compare frames between renders. Each RenderFragment lambda starts its own numbering
        /// at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Response toast
            builder.OpenComponent<SfToast>(0);
            builder.AddAttribute(1, "Title", "Response");
            // ToastContent and CssClass are passed as parameters, while the handlers write Content
            // and CssClass directly onto the captured ToastObj before calling ShowAsync.
            builder.AddAttribute(2, "Content", ToastContent);
            builder.AddAttribute(3, "Timeout", 2000);
            builder.AddAttribute(4, "ShowCloseButton", true);
            builder.AddAttribute(5, "CssClass", CssClass);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(toast =>
            {
                toast.OpenComponent<ToastPosition>(0);
                toast.AddAttribute(1, "X", "Right");
                toast.AddAttribute(2, "Y", "Bottom");
                toast.CloseComponent();
            }));
            // Stores the toast instance that every handler uses to report results.
            builder.AddComponentReferenceCapture(7, value => ToastObj = (SfToast)value);
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "container");

            // Delete confirmation dialog
            builder.OpenComponent<SfDialog>(11);
            builder.AddAttribute(12, "Width", "300px");
            builder.AddAttribute(13, "IsModal", true);
            builder.AddAttribute(14, "ShowCloseIcon", true);
            // Places this dialog within the element whose Id is FieldDialog, which is the edit
            // dialog declared further down.
            builder.AddAttribute(15, "Target", "#FieldDialog");
            builder.AddAttribute(16, "Visible", isDeleteConfirmationVisible);
            // Keeps isDeleteConfirmationVisible in step when the user closes the dialog with its
            // close icon.
            builder.AddAttribute(17, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool visible) => isDeleteConfirmationVisible = visible));
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(0);
                dialog.AddAttribute(1, "Header", (RenderFragment)(header =>
                {
                    header.AddMarkupContent(0, "<h4>Delete Confirmation</h4>");
                }));
                dialog.AddAttribute(2, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(0, "div");
                    content.AddAttribute(1, "style", "text-align: center; margin: 20px;");
                    content.AddMarkupContent(2, "<p>Are you sure you want to delete this Field?</p>\n");
                    content.OpenElement(3, "div");
                    content.AddAttribute(4, "style", "display: flex; justify-content: space-around;");

                    content.OpenComponent<SfButton>(5);
                    // Yes runs ConfirmDelete, and No runs CancelDelete.
                    content.AddAttribute(6, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ConfirmDelete));
                    content.AddAttribute(7, "IsPrimary", true);
                    content.AddAttribute(8, "ChildContent", (RenderFragment)(label => label.AddContent(0, "Yes")));
                    content.CloseComponent();
                    content.AddMarkupContent(9, "\n");

                    content.OpenComponent<SfButton>(10);
                    content.AddAttribute(11, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CancelDelete));
                    content.AddAttribute(12, "ChildContent", (RenderFragment)(label => label.AddContent(0, "No")));
                    content.CloseComponent();

                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(19, value => deleteConfirmationDialog = (SfDialog)value);
            builder.CloseComponent();
            builder.AddMarkupContent(20, "\n\n");

            builder.OpenElement(21, "h3");
            builder.AddContent(22, Loc["Current custom Fields"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(23, "\n");

            // Grid of existing fields
            builder.OpenComponent<SfGrid<CustomFields>>(24);
            builder.AddAttribute(25, "ID", "GridCustomField");
            // Bound to allCustomFields, which RefreshGrid replaces before calling Refresh on the
            // grid.
            builder.AddAttribute(26, "DataSource", allCustomFields);
            builder.AddAttribute(27, "AllowPaging", true);
            builder.AddAttribute(28, "AllowSorting", true);
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEditSettings>(0);
                grid.AddAttribute(1, "AllowAdding", true);
                grid.AddAttribute(2, "AllowEditing", true);
                grid.AddAttribute(3, "AllowDeleting", true);
                grid.CloseComponent();
                grid.AddMarkupContent(4, "\n");

                grid.OpenComponent<GridTemplates>(5);
                // Shown in place of rows when allCustomFields is empty.
                grid.AddAttribute(6, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                {
                    empty.OpenElement(0, "span");
                    empty.AddAttribute(1, "style", "text-align: center");
                    empty.AddContent(2, Loc["No Fields added yet"].Value);
                    empty.CloseElement();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(7, "\n");

                grid.OpenComponent<GridColumns>(8);
                grid.AddAttribute(9, "ChildContent", (RenderFragment)(columns =>
                {
                    // Routes every record click to RecordClickHandlerAsync, which decides by cell
                    // index between copying and editing.
                    columns.OpenComponent<GridEvents<CustomFields>>(0);
                    columns.AddAttribute(1, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<CustomFields>>(this, RecordClickHandlerAsync));
                    columns.CloseComponent();
                    columns.AddMarkupContent(2, "\n");

                    columns.OpenComponent<GridColumn>(3);
                    // Hidden primary key column; it still counts when column positions are counted
                    // for the click handler.
                    columns.AddAttribute(4, "Field", "FieldID");
                    columns.AddAttribute(5, "IsPrimaryKey", true);
                    columns.AddAttribute(6, "Visible", false);
                    columns.AddAttribute(7, "HeaderText", "No");
                    columns.AddAttribute(8, "Width", "20");
                    columns.CloseComponent();
                    columns.AddMarkupContent(9, "\n");

                    columns.OpenComponent<GridColumn>(10);
                    columns.AddAttribute(11, "Field", "FieldName");
                    columns.AddAttribute(12, "HeaderText", Loc["Name"].Value);
                    columns.AddAttribute(13, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(14, "\n");

                    columns.OpenComponent<GridColumn>(15);
                    columns.AddAttribute(16, "Field", "FieldPlacement");
                    columns.AddAttribute(17, "HeaderText", Loc["Field Placement"].Value);
                    columns.AddAttribute(18, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(19, "\n");

                    columns.OpenComponent<GridColumn>(20);
                    columns.AddAttribute(21, "Field", "FieldType");
                    columns.AddAttribute(22, "HeaderText", Loc["Type"].Value);
                    columns.AddAttribute(23, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(24, "\n");

                    columns.OpenComponent<GridColumn>(25);
                    columns.AddAttribute(26, "Field", "FieldList");
                    columns.AddAttribute(27, "HeaderText", Loc["List"].Value);
                    columns.AddAttribute(28, "Width", "100");
                    columns.CloseComponent();
                    columns.AddMarkupContent(29, "\n");

                    columns.OpenComponent<GridColumn>(30);
                    // Shows a value derived from FieldName and FieldPlacement, followed by a copy
                    // icon; clicking this cell copies the value instead of opening the editor.
                    columns.AddAttribute(31, "Field", "templatevariable");
                    columns.AddAttribute(32, "HeaderText", Loc["Templatecode"].Value);
                    columns.AddAttribute(33, "Width", "150");
                    columns.AddAttribute(34, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var row = context as CustomFields;
                        // Uses the same derivation as RecordClickHandlerAsync; the two switches
                        // must stay in step so the text shown matches the text copied.
                        templatevariable = "";
                        var fieldname = Regex.Replace(row.FieldName.ToLower(), "[^a-zA-Z]", "");
                        switch (row.FieldPlacement)
                        {
                            case "Firma":
                                templatevariable = "0companyudef" + fieldname + "0";
                                break;
                            case "Person":
                                templatevariable = "0contactudef" + fieldname + "0";
                                break;
                            case "Salgsmulighed":
                                templatevariable = "0opportunityudef" + fieldname + "0";
                                break;
                            case "Projekt":
                                templatevariable = "0projectudef" + fieldname + "0";
                                break;
                            case "Produkt":
                                templatevariable = "0productudef" + fieldname + "0";
                                break;
                        }
                        cell.AddContent(0, templatevariable);
                        cell.AddMarkupContent(1, " <i class=\"mdi mdi-content-copy\"></i>");
                    }));
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(30, value => GridCustomField = (SfGrid<CustomFields>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(31, "\n\n");

            // Field edit dialog
            builder.OpenComponent<SfDialog>(32);
            // This Id is the target that the delete confirmation dialog uses.
            builder.AddAttribute(33, "Id", "FieldDialog");
            builder.AddAttribute(34, "Width", "400px");
            builder.AddAttribute(35, "ShowCloseIcon", true);
            builder.AddAttribute(36, "AllowDragging", false);
            builder.AddAttribute(37, "EnableResize", true);
            builder.AddAttribute(38, "IsModal", true);
            builder.AddAttribute(39, "Visible", ShowFieldDialog);
            // Keeps ShowFieldDialog in step when the dialog is closed with its close icon.
            builder.AddAttribute(40, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool visible) => ShowFieldDialog = visible));
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(0);
                dialog.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, "Custom Field")));
                dialog.AddAttribute(2, "Content", (RenderFragment)(content =>
                {
                    // Name
                    content.OpenElement(0, "div");
                    content.AddAttribute(1, "class", "form-group form-group-narrow");
                    content.OpenElement(2, "label");
                    content.AddAttribute(3, "class", "control-label control-label-narrow");
                    content.AddContent(4, Loc["Name"].Value);
                    content.CloseElement();
                    content.AddMarkupContent(5, "\n");
                    content.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(6);
                    content.AddAttribute(7, "Placeholder", Loc["Insert name of field"].Value);
                    content.AddAttribute(8, "Value", selectedField.FieldName);
                    content.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => selectedField.FieldName = value));
                    content.AddAttribute(10, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => selectedField.FieldName));
                    content.CloseComponent();
                    content.CloseElement();
                    content.AddMarkupContent(11, "\n");

                    // Field placement
                    content.OpenElement(12, "div");
                    content.AddAttribute(13, "class", "form-group form-group-narrow");
                    content.AddAttribute(14, "style", "margin-top:3px;");
                    content.OpenElement(15, "label");
                    content.AddAttribute(16, "class", "control-label control-label-narrow");
                    content.AddContent(17, Loc["Field Placement"].Value);
                    content.CloseElement();
                    content.AddMarkupContent(18, "\n");
                    // Placement is limited to FieldPlacementOptions because custom values are not
                    // allowed.
                    content.OpenComponent<SfComboBox<string, string>>(19);
                    content.AddAttribute(20, "PopupWidth", "300px");
                    content.AddAttribute(21, "Placeholder", Loc["Choose field placement"].Value);
                    content.AddAttribute(22, "Autofill", true);
                    content.AddAttribute(23, "DataSource", FieldPlacementOptions);
                    content.AddAttribute(24, "AllowCustom", false);
                    content.AddAttribute(25, "Value", selectedField.FieldPlacement);
                    content.AddAttribute(26, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => selectedField.FieldPlacement = value));
                    content.AddAttribute(27, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => selectedField.FieldPlacement));
                    content.AddAttribute(28, "ChildContent", (RenderFragment)(combo =>
                    {
                        combo.OpenComponent<ComboBoxEvents<string, string>>(0);
                        // After a placement change, the type slots are rebuilt for the new
                        // placement.
                        combo.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string>>(this, (Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string> args) => OnFieldPlacementChange(args)));
                        combo.CloseComponent();
                        combo.AddMarkupContent(2, "\n\n");
                        combo.OpenComponent<ComboBoxFieldSettings>(3);
                        combo.AddAttribute(4, "Text", "name");
                        combo.AddAttribute(5, "Value", "string");
                        combo.CloseComponent();
                        combo.AddMarkupContent(6, "\n");
                        combo.OpenComponent<ComboBoxTemplates<string>>(7);
                        combo.CloseComponent();
                    }));
                    content.CloseComponent();
                    content.CloseElement();
                    content.AddMarkupContent(29, "\n");

                    // Field type
                    content.OpenElement(30, "div");
                    content.AddAttribute(31, "class", "form-group form-group-narrow");
                    content.AddAttribute(32, "style", "margin-top:3px;");
                    content.OpenElement(33, "label");
                    content.AddAttribute(34, "class", "control-label control-label-narrow");
                    content.AddContent(35, Loc["Field Type"].Value);
                    content.CloseElement();
                    content.AddMarkupContent(36, "\n");
                    content.OpenComponent<SfComboBox<string, string>>(37);
                    content.AddAttribute(38, "PopupWidth", "300px");
                    content.AddAttribute(39, "Placeholder", Loc["Choose field type"].Value);
                    content.AddAttribute(40, "Autofill", true);
                    // Offers only the slots left free by UpdateFilteredFieldTypeOptions or
                    // OnFieldPlacementChange.
                    content.AddAttribute(41, "DataSource", FilteredFieldTypeOptions);
                    content.AddAttribute(42, "AllowCustom", false);
                    content.AddAttribute(43, "Value", selectedField.FieldType);
                    content.AddAttribute(44, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => selectedField.FieldType = value));
                    content.AddAttribute(45, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => selectedField.FieldType));
                    content.AddAttribute(46, "ChildContent", (RenderFragment)(combo =>
                    {
                        combo.OpenComponent<ComboBoxEvents<string, string>>(0);
                        // Re-evaluates whether the list options apply to the newly chosen type.
                        combo.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string>>(this, (Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string> args) => OnFieldTypeChange(args)));
                        combo.CloseComponent();
                        combo.AddMarkupContent(2, "\n");
                        combo.OpenComponent<ComboBoxFieldSettings>(3);
                        combo.AddAttribute(4, "Text", "name");
                        combo.AddAttribute(5, "Value", "string");
                        combo.CloseComponent();
                        combo.AddMarkupContent(6, "\n");
                        combo.OpenComponent<ComboBoxTemplates<string>>(7);
                        combo.CloseComponent();
                    }));
                    content.CloseComponent();
                    content.CloseElement();

                    // List and free text, only for string fields
                    if (showListOptions)
                    {
                        // These frames are emitted only while showListOptions is true. Their
                        // sequence numbers stay fixed whether or not the block renders, so the
                        // following Save and Delete frames keep their own numbers.
                        content.OpenElement(47, "div");
                        content.AddAttribute(48, "class", "form-group form-group-narrow");
                        content.AddAttribute(49, "style", "margin-top:3px;");
                        content.OpenElement(50, "label");
                        content.AddAttribute(51, "class", "control-label control-label-narrow");
                        content.AddContent(52, Loc["List"].Value);
                        content.CloseElement();
                        content.AddMarkupContent(53, "\n");
                        content.OpenComponent<SfComboBox<string, string>>(54);
                        content.AddAttribute(55, "PopupWidth", "300px");
                        content.AddAttribute(56, "Placeholder", Loc["Choose list"].Value);
                        content.AddAttribute(57, "Autofill", true);
                        // Offers the list names collected at load time, including the emp list.
                        content.AddAttribute(58, "DataSource", FilteredListsOptions);
                        content.AddAttribute(59, "AllowCustom", false);
                        content.AddAttribute(60, "Value", selectedField.FieldList);
                        content.AddAttribute(61, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => selectedField.FieldList = value));
                        content.AddAttribute(62, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => selectedField.FieldList));
                        content.AddAttribute(63, "ChildContent", (RenderFragment)(combo =>
                        {
                            combo.OpenComponent<ComboBoxFieldSettings>(0);
                            combo.AddAttribute(1, "Text", "name");
                            combo.AddAttribute(2, "Value", "string");
                            combo.CloseComponent();
                            combo.AddMarkupContent(3, "\n");
                            combo.OpenComponent<ComboBoxTemplates<string>>(4);
                            combo.CloseComponent();
                        }));
                        content.CloseComponent();
                        content.CloseElement();
                        content.AddMarkupContent(64, "\n");

                        content.OpenElement(65, "div");
                        content.AddAttribute(66, "class", "form-inline");
                        content.OpenElement(67, "label");
                        content.AddAttribute(68, "for", "isstrict");
                        content.AddAttribute(69, "class", "control-label");
                        content.AddContent(70, Loc["Allow free text"].Value);
                        content.CloseElement();
                        content.AddMarkupContent(71, "\n");
                        // Bound to AllowFreeText on the working copy and saved with the rest of
                        // the field.
                        content.OpenComponent<SfCheckBox<bool>>(72);
                        content.AddAttribute(73, "Checked", selectedField.AllowFreeText);
                        content.AddAttribute(74, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => selectedField.AllowFreeText = value));
                        content.AddAttribute(75, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => selectedField.AllowFreeText));
                        content.CloseComponent();
                        content.CloseElement();
                    }

                    // Save and delete
                    content.OpenElement(76, "div");
                    content.AddAttribute(77, "style", "margin-top: 10px;");
                    content.OpenComponent<SfButton>(78);
                    content.AddAttribute(79, "Type", "button");
                    // Save runs SaveField; Type "button" keeps the click from acting as a form
                    // submit.
                    content.AddAttribute(80, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SaveField));
                    content.AddAttribute(81, "IsPrimary", true);
                    content.AddAttribute(82, "ChildContent", (RenderFragment)(label => label.AddContent(0, Loc["Save"].Value)));
                    content.CloseComponent();
                    content.AddMarkupContent(83, "\n");
                    content.OpenComponent<SfButton>(84);
                    content.AddAttribute(85, "Type", "button");
                    // Delete only opens the confirmation dialog through Delete; nothing is removed
                    // until Yes is pressed.
                    content.AddAttribute(86, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Delete));
                    content.AddAttribute(87, "IsPrimary", true);
                    content.AddAttribute(88, "ChildContent", (RenderFragment)(label => label.AddContent(0, Loc["Delete"].Value)));
                    content.CloseComponent();
                    content.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(42, "\n");

            // Add and back
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "style", "margin-top: 10px;");
            builder.OpenComponent<SfButton>(45);
            builder.AddAttribute(46, "IsPrimary", true);
            // Opens an empty edit dialog through OpenAddDialog.
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OpenAddDialog));
            builder.AddAttribute(48, "ChildContent", (RenderFragment)(label => label.AddContent(0, Loc["Add"].Value)));
            builder.CloseComponent();
            builder.AddMarkupContent(49, "\n");
            builder.OpenComponent<SfButton>(50);
            builder.AddAttribute(51, "Type", "button");
            // Leaves the page through Back.
            builder.AddAttribute(52, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Back));
            builder.AddAttribute(53, "IsPrimary", true);
            builder.AddAttribute(54, "ChildContent", (RenderFragment)(label => label.AddContent(0, Loc["Back"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.AddMarkupContent(55, "\n\n");
            // Page-level styles for the control-section class, with narrower side margins on
            // screens up to 768px wide.
            builder.AddMarkupContent(56, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n        font-size: 13px;\n        font-family: 'Roboto', sans-serif;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n\n</style>");
        }

        #endregion
    }
}
