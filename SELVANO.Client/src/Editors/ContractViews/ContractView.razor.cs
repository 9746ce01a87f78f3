/*
 * Shows one contract read-only and lets the user jump to related screens. On initialization it
 * loads, one awaited GET after another, the contract from the route id, the linked company,
 * contacts and employees, the activities that belong to this contract, and the contract custom
 * fields with their stored values. When reading the value record throws, it creates that record
 * first. The markup is built in code: a menu sets a view string, and only the details view draws
 * content. Buttons navigate away, hand a prefilled activity to shared AppData, or open an upload
 * dialog that is captured at render, after which activities are reloaded and the grid refreshed.
 */
using SELVANO.Client.Pages.Documents;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Editors.ContractViews
{

    /// <summary>
    /// Only users in the Admin or Config role reach this page, and the last route segment is bound
    /// to ContractId.
    /// </summary>
    [Authorize(Roles = "Admin,Config")]
    [Route("/contract/view/{ContractId}")]
    public class ContractView : ComponentBase
    {
        /// <summary>
        /// Kept as text and put straight into request URLs; it is parsed as a Guid only in the
        /// fallback that creates a value record.
        /// </summary>
        [Parameter]
        public string ContractId { get; set; }
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        /// <summary>
        /// AddActivity leaves a prefilled activity in newContractActivity on this injected object
        /// just before it navigates to the new-activity editor.
        /// </summary>
        [Inject]
        private AppData appData { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// Helper instance used only for GetUdefValues, which merges the stored value record with
        /// the custom field definitions.
        /// </summary>
        private Field fields = new();
        private List<CustomTabs> ContractCustomTabs;
        /// <summary>
        /// The stored custom value record for this contract and the merged list derived from it;
        /// the list stays null until a record has been read.
        /// </summary>
        private ContractUdef contractUdefValues;
        private List<Field> contractCustomFieldsWithValues;
        // Contract details        
        private Contract contract = new();
        /// <summary>
        /// Related entities start as empty instances so the render can read Name or FullName before
        /// loading finishes or when a link is missing, showing a blank instead.
        /// </summary>
        private List<Activity> activities = new();
        private Employee owner = new();
        private Employee signedEmployee = new();
        private Contact signedContact = new();
        private Contact contact = new();
        private Company company = new();
        private List<InfoTag> infoTags = new();
        /// <summary>
        /// Custom field definitions whose FieldPlacement is "Kontrakt"; while this is null the
        /// custom field column renders empty.
        /// </summary>
        private List<CustomFields> ContractCustomFields;
        /// <summary>
        /// Either "details" or "infotags", set by MenuSelected; BuildRenderTree draws the details
        /// panel only for "details".
        /// </summary>
        private string selectedView { get; set; } = "details";
        private SfGrid<InfoTag> InfotagGrid;
        /// <summary>
        /// Replaced by the grid instance captured in BuildRenderTree once the details grid has
        /// rendered; Upload refreshes whichever instance is held.
        /// </summary>
        private SfGrid<Activity> Grid = new();
        private SfMenu<MenuItem> MenuObj;
        /// <summary>
        /// Captured on every render, because the dialog sits outside the view branch.
        /// </summary>
        private UploadDocumentDlg UploadDlg;
        /// <summary>
        /// Each optional link is fetched only when its id on the contract is non-null, and a null
        /// response keeps the empty default. For example, a contract with a Company but no Owner
        /// costs one company request and leaves the owner row blank.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Only the value record fetch below is wrapped in try, so an exception from this or
            // any of the following requests ends initialization.
            var contractResponse = await Http.GetFromJsonAsync<Contract>($"api/contracts/{ContractId}");
            if (contractResponse != null)
            {
                contract = contractResponse;
                // Activities are read as one full list and filtered on the client to those whose
                // Contract equals this contract's id; an empty id skips the request.
                if (contract.Id != Guid.Empty)
                {
                    var activitiesResponse = await Http.GetFromJsonAsync<List<Activity>>($"api/activities");
                    if (activitiesResponse != null)
                        activities = activitiesResponse.Where(act => act.Contract == contract.Id).ToList();
                }
                // The linked id is turned into text with ToString for the URL segment.
                if (contract.Company != null)
                {
                    var companyResponse = await Http.GetFromJsonAsync<Company>($"api/companies/{contract.Company.ToString()}");
                    if (companyResponse != null)
                    {
                        company = companyResponse;

                    }
                }
                if (contract.Contact != null)
                {
                    var contactResponse = await Http.GetFromJsonAsync<Contact>($"api/contacts/{contract.Contact.ToString()}");
                    if (contactResponse != null)
                    {
                        contact = contactResponse;
                    }
                }
                // The customer-side signer is a contact and the own-side signer below is an
                // employee, so they go to different endpoints.
                if (contract.SignedByContact != null)
                {
                    var signedResponse = await Http.GetFromJsonAsync<Contact>($"api/contacts/{contract.SignedByContact.ToString()}");
                    if (signedResponse != null)
                    {
                        signedContact = signedResponse;
                    }
                }
                if (contract.SignedByUser != null)
                {
                    var signedByResponse = await Http.GetFromJsonAsync<Employee>($"api/employees/{contract.SignedByUser.ToString()}");
                    if (signedByResponse != null)
                    {
                        signedEmployee = signedByResponse;
                    }
                }
                if (contract.Owner != null)
                {
                    var ownerResponse = await Http.GetFromJsonAsync<Employee>($"api/employees/{contract.Owner.ToString()}");
                    if (ownerResponse != null)
                        owner = ownerResponse;
                }

                // All definitions are fetched and only those placed on contracts are kept; other
                // placements are dropped here.
                var customFieldResponse = await Http.GetFromJsonAsync<CustomFields[]>($"api/customfields");
                if (customFieldResponse != null)
                    ContractCustomFields = customFieldResponse.Where(field => field.FieldPlacement == "Kontrakt").ToList();

                // Any exception from the GET, such as a non-success status when no value record
                // exists yet, lands in the catch, which posts an empty record and reads it back.
                try
                {
                    var contractUdefResponse = await Http.GetFromJsonAsync<ContractUdef>($"api/contractudef/{ContractId}");
                    if (contractUdefResponse != null)
                    {
                        contractUdefValues = contractUdefResponse;
                        // Merges stored values with the definitions; the result is what the custom
                        // field column searches by UdefName.
                        contractCustomFieldsWithValues = fields.GetUdefValues(contractUdefValues, ContractCustomFields);
                    }
                }
                catch
                {
                    // Guid.Parse throws a FormatException for route text that is not a Guid, and
                    // nothing catches that here.
                    ContractUdef data = new()
                    {
                        ContractId = Guid.Parse(ContractId)
                    };
                    // The post result is not inspected; whether values appear depends only on the
                    // GET that follows.
                    await Http.PostAsJsonAsync("api/contractudef", data);
                    var contractUdefResponse = await Http.GetFromJsonAsync<ContractUdef>($"api/contractudef/{ContractId}");
                    if (contractUdefResponse != null)
                    {
                        contractUdefValues = contractUdefResponse;
                        contractCustomFieldsWithValues = fields.GetUdefValues(contractUdefValues, ContractCustomFields);
                    }
                }
            }


            // Requests a render with everything loaded so far.
            StateHasChanged();
        }

        public void Edit()
        {
            // The relative path is resolved against the app's base URI.
            navigationManager.NavigateTo($"contract/edit/{ContractId}");
        }
        /// <summary>
        /// Called from the Go to button in each grid row with that row's activity id.
        /// </summary>
        public async Task OpenAct(Guid id)
        {
            navigationManager.NavigateTo($"activity/edit/{id}");
        }
        public void Back()
        {
            // forceLoad is false, so this stays a client-side navigation without reloading the
            // app.
            navigationManager.NavigateTo($"browse/contracts", false);
        }
        /// <summary>
        /// Copies contact, company, description, owner and this contract's id into a fresh activity
        /// on AppData, then opens the editor in its "new" mode.
        /// </summary>
        public void AddActivity()
        {
            appData.newContractActivity = new Activity();
            appData.newContractActivity.Contact = contract.Contact;
            appData.newContractActivity.Company = contract.Company;
            appData.newContractActivity.Description = contract.Description;
            appData.newContractActivity.Owner = contract.Owner;
            appData.newContractActivity.Contract = contract.Id;

            navigationManager.NavigateTo($"/activity/edit/new", false);
        }
        /// <summary>
        /// Passed to RenderButton as a plain Action. It waits until the upload dialog's ShowDlg
        /// completes, then reloads and filters activities exactly as initialization does, refreshes
        /// the grid and re-renders.
        /// </summary>
        private async void Upload()
        {


            // Only the contract's company, contact and id are supplied; every other position is
            // null.
            await UploadDlg.ShowDlg(null, contract.Company, contract.Contact, null, null, null, contract.Id);
            var activitiesResponse = await Http.GetFromJsonAsync<List<Activity>>($"api/activities");
            if (activitiesResponse != null)
                activities = activitiesResponse.Where(act => act.Contract == contract.Id).ToList();

            await Grid.Refresh();
            StateHasChanged();
        }
        /// <summary>
        /// Maps the chosen menu item's Id onto selectedView; any other Id leaves the view
        /// unchanged. The callback is created with this component as receiver, so the component
        /// re-renders afterward.
        /// </summary>
        private void MenuSelected(MenuEventArgs<MenuItem> args)
        {
            switch (args.Item.Id)
            {
                case "details":
                    selectedView = "details";
                    return;
                case "infotags":
                    selectedView = "infotags";
                    return;
            }

        }

        /// <summary>
        /// Sequence numbers are fixed literals per source position so the diff can match frames
        /// between renders. Each helper opens a region, which restarts numbering at 0 inside it,
        /// and nested RenderFragment lambdas use their own builders with their own numbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");
            builder.OpenElement(2, "h3");
            builder.AddContent(3, contract.Subject);
            builder.CloseElement();

            builder.OpenComponent<SfMenu<MenuItem>>(4);
            // The menu's child content carries both the ItemSelected event binding and the two
            // items.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<MenuEvents<MenuItem>>(0);
                menu.AddAttribute(1, "ItemSelected", EventCallback.Factory.Create<MenuEventArgs<MenuItem>>(this, MenuSelected));
                menu.CloseComponent();
                menu.OpenComponent<MenuItems>(2);
                menu.AddAttribute(3, "ChildContent", (RenderFragment)(items =>
                {
                    RenderMenuItem(items, 0, Loc["Contract Details"], "details");
                    RenderMenuItem(items, 1, Loc["Infotags"], "infotags");
                }));
                menu.CloseComponent();
            }));
            // Stores the rendered menu instance in MenuObj each time it renders.
            builder.AddComponentReferenceCapture(6, value => MenuObj = (SfMenu<MenuItem>)value);
            builder.CloseComponent();

            if (selectedView == "details")
            {
                builder.AddMarkupContent(7, "<h3>Contract details</h3>");
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "row");
                builder.AddAttribute(10, "style", "margin-top: 5px; padding-bottom: 20px;");

                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "col-3");
                // Values go through AddContent as objects, so dates and numbers render as their
                // ToString text in the current culture.
                RenderTextRow(builder, 13, Loc["Subject"], contract.Subject);
                RenderTextRow(builder, 14, Loc["Start date"], contract.StartDate);
                RenderTextRow(builder, 15, Loc["End date"], contract.EndDate);
                RenderTextRow(builder, 16, Loc["Renewal date"], contract.RenewalDate);
                RenderTextRow(builder, 17, Loc["Price adjustment"], contract.PriceAdjustment);
                RenderTextRow(builder, 18, Loc["Description"], contract.Description);
                builder.CloseElement();

                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "col-3");
                RenderTextRow(builder, 21, Loc["Company"], company.Name);
                RenderTextRow(builder, 22, Loc["Contact"], contact.FullName);
                RenderTextRow(builder, 23, Loc["Customer signed"], signedContact.FullName);
                RenderTextRow(builder, 24, Loc["Owner"], owner.FullName);
                RenderTextRow(builder, 25, Loc["Self signed"], signedEmployee.FullName);
                builder.CloseElement();

                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "col-3");
                // The checkboxes are disabled, so the setters and expressions only satisfy the
                // component's two-way binding parameters.
                RenderCheckBoxRow(builder, 28, Loc["Master agreement"], contract.MasterAgreement, value => contract.MasterAgreement = value, () => contract.MasterAgreement);
                RenderCheckBoxRow(builder, 29, Loc["NDA"], contract.HasNda, value => contract.HasNda = value, () => contract.HasNda);
                RenderCheckBoxRow(builder, 30, Loc["Warranty"], contract.HasWarranty, value => contract.HasWarranty = value, () => contract.HasWarranty);
                RenderCheckBoxRow(builder, 31, Loc["GDPR"], contract.Gdpr, value => contract.Gdpr = value, () => contract.Gdpr);
                RenderCheckBoxRow(builder, 32, Loc["Terminated"], contract.Terminated, value => contract.Terminated = value, () => contract.Terminated);
                builder.CloseElement();

                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "col-3");
                if (ContractCustomFields != null)
                {
                    // Definitions are laid out two per row. With five definitions, i = 0 pairs 0
                    // and 1, i = 2 pairs 2 and 3, and i = 4 renders 4 alone because 5 is not below
                    // the count.
                    for (int i = 0; i < ContractCustomFields.Count; i += 2)
                    {
                        // Matches on the definition's FieldName against the merged field's
                        // UdefName; no match gives null, which GetValue shows as an empty string.
                        var firstField = contractCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == ContractCustomFields[i].FieldName);
                        Field? secondField = null;
                        if (i + 1 < ContractCustomFields.Count)
                        {
                            secondField = contractCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == ContractCustomFields[i + 1].FieldName);
                        }
                        builder.OpenElement(35, "div");
                        builder.AddAttribute(36, "class", "row");
                        RenderCustomField(builder, 37, ContractCustomFields[i].FieldName, firstField);
                        // The second cell is drawn only when its merged field was found, whereas
                        // the first is drawn even with no match.
                        if (secondField != null)
                        {
                            RenderCustomField(builder, 38, ContractCustomFields[i + 1].FieldName, secondField);
                        }
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(39, "h6");
                builder.AddContent(40, (string)Loc["Activities"]);
                builder.CloseElement();

                builder.OpenComponent<SfGrid<Activity>>(41);
                builder.AddAttribute(42, "AllowFiltering", true);
                // The grid binds to the list reference held at this render; Upload replaces the
                // list, then refreshes and re-renders so the new list is passed in.
                builder.AddAttribute(43, "DataSource", (IEnumerable<Activity>)activities);
                builder.AddAttribute(44, "AllowSorting", true);
                builder.AddAttribute(45, "AllowReordering", true);
                builder.AddAttribute(46, "AllowResizing", true);
                builder.AddAttribute(47, "AllowPaging", true);
                builder.AddAttribute(48, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<GridEditSettings>(0);
                    grid.AddAttribute(1, "AllowAdding", true);
                    grid.CloseComponent();

                    grid.OpenComponent<GridFilterSettings>(2);
                    grid.AddAttribute(3, "EnableCaseSensitivity", true);
                    grid.CloseComponent();

                    grid.OpenComponent<GridTemplates>(4);
                    // Shown in place of rows when the filtered activity list is empty.
                    grid.AddAttribute(5, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                    {
                        empty.OpenElement(0, "span");
                        empty.AddAttribute(1, "style", "text-align: center");
                        empty.AddContent(2, (string)Loc["No Activitys added yet"]);
                        empty.CloseElement();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<GridColumns>(6);
                    grid.AddAttribute(7, "ChildContent", (RenderFragment)(columns =>
                    {
                        // Hidden column that gives the grid a primary key for row identity.
                        columns.OpenComponent<GridColumn>(0);
                        columns.AddAttribute(1, "Field", "ID");
                        columns.AddAttribute(2, "IsPrimaryKey", true);
                        columns.AddAttribute(3, "Visible", false);
                        columns.AddAttribute(4, "HeaderText", "No");
                        columns.AddAttribute(5, "Width", "20");
                        columns.CloseComponent();

                        RenderGridColumn(columns, 6, "Type", Loc["Type"]);
                        RenderGridColumn(columns, 7, "Start", Loc["Start"]);
                        RenderGridColumn(columns, 8, "Subject", Loc["Subject"]);
                        // Dotted field paths read nested values through the activity's navigation
                        // objects.
                        RenderGridColumn(columns, 9, "OwnerNavigation.FullName", Loc["Owner"]);
                        RenderGridColumn(columns, 10, "ContactNavigation.FullName", Loc["Contact"]);
                        RenderGridColumn(columns, 11, "CompanyNavigation.Name", Loc["Company"]);
                        RenderGridColumn(columns, 12, "Location", Loc["Location"]);
                        RenderGridColumn(columns, 13, "ProjectNavigation.Name", Loc["Project"]);
                        RenderGridColumn(columns, 14, "OpportunityNavigation.Name", Loc["Opportunity"]);

                        columns.OpenComponent<GridColumn>(15);
                        columns.AddAttribute(16, "Field", "Completed");
                        columns.AddAttribute(17, "DisplayAsCheckBox", true);
                        columns.AddAttribute(18, "HeaderText", (string)Loc["Finished"]);
                        columns.AddAttribute(19, "Width", "50");
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(20);
                        columns.AddAttribute(21, "Field", "Documents");
                        columns.AddAttribute(22, "HeaderText", (string)Loc["Docs"]);
                        columns.AddAttribute(23, "Width", "50");
                        // The template context is the row object, cast to Activity so its ID can
                        // be passed to OpenAct.
                        columns.AddAttribute(24, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            var act = context as Activity;
                            cell.OpenComponent<SfButton>(0);
                            cell.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await OpenAct(act.ID)));
                            cell.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)Loc["Go to"])));
                            cell.CloseComponent();
                        }));
                        columns.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                builder.AddComponentReferenceCapture(49, value => Grid = (SfGrid<Activity>)value);
                builder.CloseComponent();

                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "row");
                // Edit is the only primary button; all four wrap their Action through
                // RenderButton.
                RenderButton(builder, 52, "e-info", Edit, true, Loc["Edit"]);
                RenderButton(builder, 53, "e-warning", Back, false, Loc["Back"]);
                RenderButton(builder, 54, "e-success", AddActivity, false, Loc["New activity"]);
                RenderButton(builder, 55, "e-success", Upload, false, Loc["Upload"]);
                builder.CloseElement();
            }

            // Rendered outside the details branch so Upload has a dialog reference whichever view
            // is selected.
            builder.OpenComponent<UploadDocumentDlg>(56);
            builder.AddComponentReferenceCapture(57, value => UploadDlg = (UploadDocumentDlg)value);
            builder.CloseComponent();
            builder.CloseElement();
            // Global style block appended after the container; it colours every span on the page
            // black.
            builder.AddMarkupContent(58, "<style>\n    span {\n        color: black;\n    }\n\n    .button-container {\n        margin: 5px; /* Add 5px margin around each button */\n    }\n</style>");
        }

        /// <summary>
        /// Wraps one menu item in a region so callers can place it by a single sequence number.
        /// </summary>
        private void RenderMenuItem(RenderTreeBuilder builder, int sequence, string text, string id)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MenuItem>(0);
            builder.AddAttribute(1, "Text", text);
            builder.AddAttribute(2, "Id", id);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a labelled row; value may be null, in which case the span is empty.
        /// </summary>
        private void RenderTextRow(RenderTreeBuilder builder, int sequence, string label, object? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.AddAttribute(2, "style", "margin-top: 10px;");
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", "description");
            builder.AddContent(5, label);
            builder.CloseElement();
            builder.OpenElement(6, "span");
            builder.AddContent(7, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a labelled SfCheckBox that is always disabled, with Checked, CheckedChanged and
        /// CheckedExpression supplied together as the binding set.
        /// </summary>
        private void RenderCheckBoxRow(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.AddAttribute(2, "style", "margin-top: 10px;");
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", "description");
            builder.AddContent(5, label);
            builder.CloseElement();
            builder.OpenComponent<SfCheckBox<bool>>(6);
            builder.AddAttribute(7, "Disabled", true);
            builder.AddAttribute(8, "Checked", value);
            builder.AddAttribute(9, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddAttribute(10, "CheckedExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one half-width cell with the definition name as label and the value text from
        /// GetValue below it.
        /// </summary>
        private void RenderCustomField(RenderTreeBuilder builder, int sequence, string fieldName, Field? field)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-6");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "description");
            builder.AddContent(4, fieldName);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");
            builder.AddContent(7, GetValue(field));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Every column made here gets the same width of 50; only the field path and header vary.
        /// </summary>
        private void RenderGridColumn(RenderTreeBuilder builder, int sequence, string field, string headerText)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", headerText);
            builder.AddAttribute(3, "Width", "50");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps the Action in an EventCallback with this component as receiver, so a click
        /// triggers a re-render after the handler runs.
        /// </summary>
        private void RenderButton(RenderTreeBuilder builder, int sequence, string cssClass, System.Action onClick, bool isPrimary, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-1 button-container");
            builder.OpenComponent<SfButton>(2);
            builder.AddAttribute(3, "Type", "button");
            builder.AddAttribute(4, "CssClass", cssClass);
            builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(6, "IsPrimary", isPrimary);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns the first non-null of the string, integer and float values, in that order. A
        /// field with a null string and an integer of 42 yields "42", and a null field or one with
        /// all three values null yields an empty string.
        /// </summary>
        private string GetValue(Field field)
        {
            if (field is not null)
            {
                if (field.UdefValueString != null)
                {
                    return field.UdefValueString;
                }
                else if (field.UdefValueInt != null)
                {
                    return field.UdefValueInt.ToString();
                }
                else if (field.UdefValueFloat != null)
                {
                    return field.UdefValueFloat.ToString();
                }
            }
            return string.Empty;
        }

    }
}
