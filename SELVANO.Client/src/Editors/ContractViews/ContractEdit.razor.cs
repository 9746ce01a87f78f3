/*
 * Blazor page that loads one contract and its row of custom-field values, lets the user edit both
 * in a three-column form with an input for each custom-field definition, and saves both through
 * the web API. OnInitializedAsync fetches the custom-field definitions. It then either loads the
 * contract named in the route or, for the id "new", makes a fresh id and creates an empty value
 * row for it. In every path that succeeds, the value row is read back from the server and turned
 * into the editable list contractCustomFieldsWithValues. BuildRenderTree binds each input directly
 * to a member of contract or of an item in that list, so edits stay in memory until Save.
 * ValidSubmit copies the list back onto the value row by reflection, sends the row with a PUT,
 * then sends the contract with a PUT or POST and reports the result in a toast.
 */
#pragma warning disable 1591

namespace SELVANO.Client.Pages.Editors.ContractViews
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Text.Json;
    using System.Threading.Tasks;
    using BlazorDialog;
    using SELVANO.Client.Pages.Selectors;
    using SELVANO.Client.Resources;
    using SELVANO.Client.Services.Toasts;
    using SELVANO.Shared.Models;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Calendars;
    using Syncfusion.Blazor.Inputs;

    /// <summary>
    /// A user in any one of the three comma-separated roles may open the page. The route segment
    /// fills ContractId, which is either the literal "new" or the id of an existing contract.
    /// </summary>
    [Authorize(Roles = "Admin,Config,SalesMgr")]
    [Route("/contract/edit/{ContractId}")]
    public class ContractEdit : ComponentBase
    {
        /// <summary>
        /// Every label, placeholder and switch caption is looked up here by its English key. A key
        /// with no resource entry comes back as the key text itself.
        /// </summary>
        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        IBlazorDialogService dialogService { get; set; }

        [Inject]
        IJSRuntime JSRuntime { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        [Inject]
        SfToastService toastService { get; set; }

        /// <summary>
        /// All calls below use relative or root-relative paths, which this client resolves against
        /// its base address. GetFromJsonAsync throws on a non-success status, which the catch block
        /// in OnInitializedAsync relies on.
        /// </summary>
        [Inject]
        HttpClient Http { get; set; }

        /// <summary>
        /// Compared case-sensitively with "new". Any other value is used unchanged in API paths
        /// and, in the catch block, parsed as a Guid.
        /// </summary>
        [Parameter]
        public string ContractId { get; set; }

        /// <summary>
        /// Custom-field definitions placed on contracts, in the order the API returned them. The
        /// custom-field section renders one column per entry.
        /// </summary>
        private List<CustomFields> ContractCustomFields;
        /// <summary>
        /// Helper instance used only for its GetUdefValues call, which builds the editable list
        /// from the value row and the definitions.
        /// </summary>
        private Field fields = new Field();
        /// <summary>
        /// Starts as an empty Contract so the first render, which happens before loading finishes,
        /// has a model to bind. It is replaced by the loaded contract for an existing id.
        /// </summary>
        private Contract contract = new Contract();
        /// <summary>
        /// The contract's row of custom-field values. It stays null until a GET of api/contractUdef
        /// returns a row, and ValidSubmit writes onto it by property name.
        /// </summary>
        private ContractUdef contractUdefValues;
        /// <summary>
        /// Editable items matched to definitions by UdefName. Inputs write into these objects in
        /// place, and ValidSubmit reads them back.
        /// </summary>
        private List<Field> contractCustomFieldsWithValues;
        /// <summary>
        /// These three hold the picker instances captured during render. The second contact picker
        /// and the second employee picker overwrite the same fields as the first ones, so each
        /// field ends up holding the picker rendered last.
        /// </summary>
        CompanyPick companyPick;
        ContactPick contactPick;
        EmployeePick employeePick;

        Syncfusion.Blazor.Grids.SfGrid<Activity> Grid = new Syncfusion.Blazor.Grids.SfGrid<Activity>();

        /// <summary>
        /// Blazor renders once at this method's first await and again when it completes. The later
        /// render shows the loaded contract and the custom-field inputs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Both lists must be set before the first await, because the first render enumerates
            // ContractCustomFields and searches contractCustomFieldsWithValues for every
            // definition.
            contractCustomFieldsWithValues = new List<Field>();
            ContractCustomFields = new List<CustomFields>();

            // Not wrapped in try, so a failed definitions request makes initialization throw. A
            // null body keeps the empty list.
            var customFields = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
            if (customFields != null)
            {
                // Exact, case-sensitive match on the placement text. A definition with any other
                // placement never gets an input on this page.
                ContractCustomFields = customFields.Where(field => field.FieldPlacement == "Kontrakt").ToList();
            }

            if (ContractId != "new")
            {
                // A null body leaves the empty placeholder contract in place, and a later save of
                // that would use an all-default Id.
                var contractData = await Http.GetFromJsonAsync<Contract>("api/contracts/" + ContractId);
                if (contractData != null)
                {
                    contract = contractData;
                }

                // The first GET fails (throws) when no value row exists yet for this contract, and
                // the catch then creates one. Any other exception from the GET or from
                // GetUdefValues also lands in the catch.
                try
                {
                    var _contractUdefValues = await Http.GetFromJsonAsync<ContractUdef>("api/contractUdef/" + ContractId);

                    if (_contractUdefValues != null)
                    {
                        contractUdefValues = _contractUdefValues;
                        contractCustomFieldsWithValues = fields.GetUdefValues(contractUdefValues, ContractCustomFields);
                    }
                }
                catch
                {
                    ContractUdef cUdef = new ContractUdef();
                    // Guid.Parse throws FormatException for a route id that is not a GUID. Because
                    // this runs inside the catch, that exception leaves OnInitializedAsync.
                    cUdef.ContractId = Guid.Parse(ContractId);
                    // The POST's response is not checked. The row is read back by the GET that
                    // follows, and that second GET is outside any try, so a second failure
                    // propagates.
                    await Http.PostAsJsonAsync<ContractUdef>("api/contractUdef", cUdef);

                    var _contractUdefValues = await Http.GetFromJsonAsync<ContractUdef>("api/contractUdef/" + ContractId);

                    if (_contractUdefValues != null)
                    {
                        contractUdefValues = _contractUdefValues;
                        contractCustomFieldsWithValues = fields.GetUdefValues(contractUdefValues, ContractCustomFields);
                    }
                }

            }
            else
            {
                // The creation path. The Id is made on the client so that the value row, the later
                // POST of the contract and the navigation after saving all use the same id.
                contract = new Contract();
                contract.Id = System.Guid.NewGuid();
                ContractUdef cUdef = new ContractUdef();
                cUdef.ContractId = contract.Id;
                // The empty value row is created as soon as the page opens, before the user saves
                // anything. Leaving with Back therefore keeps that row on the server.
                await Http.PostAsJsonAsync<ContractUdef>("api/contractUdef", cUdef);

                // The form is bound to the row as the server returns it for the new id, not to the
                // local cUdef object.
                var _contractUdefValues = await Http.GetFromJsonAsync<ContractUdef>("api/contractUdef/" + contract.Id.ToString());

                if (_contractUdefValues != null)
                {
                    contractUdefValues = _contractUdefValues;
                    contractCustomFieldsWithValues = fields.GetUdefValues(contractUdefValues, ContractCustomFields);
                }
            }
        }

        /// <summary>
        /// Runs from the Save button's click handler. The EditForm is given no submit callback, so
        /// this method is not gated on the form's validation state.
        /// </summary>
        protected async Task ValidSubmit()
        {
            foreach (var field in contractCustomFieldsWithValues)
            {
                // Each item's UdefFieldType must equal the name of a public property on the value
                // row. When no property matches, prop is null and the item is skipped without
                // error.
                var t = contractUdefValues.GetType();
                var prop = t.GetProperty(field.UdefFieldType);
                if (prop != null)
                {
                    // For a string-typed item, an empty or null text becomes an empty string, so
                    // the string branch below always wins for it. For example, an item with
                    // UdefFieldType "String03" and UdefValueString null sets String03 to an empty
                    // string instead of leaving the old value.
                    if (field.UdefFieldType.StartsWith("Str") && string.IsNullOrEmpty(field.UdefValueString))
                    { field.UdefValueString = ""; }
                    // The first non-null of string, int, float and date is written, so the order
                    // of these checks decides the value. An int item with UdefValueInt 5 and null
                    // string writes 5. SetValue throws if the value's type cannot be assigned to
                    // the property, and that exception ends the save before the contract is sent.
                    if (field.UdefValueString != null) { prop.SetValue(contractUdefValues, field.UdefValueString); }
                    else if (field.UdefValueInt != null) { prop.SetValue(contractUdefValues, field.UdefValueInt); }
                    else if (field.UdefValueFloat != null) { prop.SetValue(contractUdefValues, field.UdefValueFloat); }
                    else if (field.UdefValueDateTime != null) { prop.SetValue(contractUdefValues, field.UdefValueDateTime); }

                }
            }
            // The value row is sent before the contract, so its PUT is attempted even if the
            // contract save then fails. The PUT's status code is not inspected.
            var response = await Http.PutAsJsonAsync<ContractUdef>("/api/contractudef/" + contract.Id.ToString(), contractUdefValues);

            if (response == null)
            {
                await Http.PostAsJsonAsync<ContractUdef>("/api/contractudef", contractUdefValues);
            }
            // One options object serves whichever toast is shown below. Only Content differs
            // between outcomes.
            ToastOptions options = new ToastOptions();
            options.Title = "response";

            // Every save, whether create or update, marks the contract active and replaces its
            // Tstamp with an empty array before sending it.
            contract.Active = true;
            contract.Tstamp = new byte[0];

            // The edit branch says "Updated contract" only if the PUT succeeds, else its error code.
            if (ContractId != "new")
            {
                // The URL uses the route id, while the body carries contract.Id as loaded from the
                // server.
                var response1 = await Http.PutAsJsonAsync<Contract>("api/contracts/" + ContractId, contract);
                options.Content = response1.IsSuccessStatusCode ? "Updated contract" : "Error code: " + response1.StatusCode;
                toastService.ShowToast(options);

            }
            else
            {
                // The body's Id is the one generated during initialization, which the navigation
                // below reuses.
                var response2 = await Http.PostAsJsonAsync<Contract>("api/contracts", contract);

                if (response2.IsSuccessStatusCode)
                {
                    options.Content = "Added contract";
                    toastService.ShowToast(options);
                    // Keeps the page open for one second after the success toast before leaving.
                    await Task.Delay(1000);
                    // Client-side navigation (forceLoad false) that adds a history entry (replace
                    // false). The same applies to Back.
                    navigationManager.NavigateTo("contract/view/" + contract.Id.ToString(), false, false);
                }
                else
                {
                    options.Content = "Error code: " + response2.StatusCode;
                    toastService.ShowToast(options);
                }
            }
        }

        /// <summary>
        /// Leaves without saving. Edits held in contract and in the custom-field list are discarded
        /// with the component.
        /// </summary>
        public void Back()
        {
            navigationManager.NavigateTo("browse/contracts", false, false);
        }

        /// <summary>
        /// Hand-written render tree. Each sequence number belongs to one call site and should stay
        /// fixed and increasing, because the renderer diffs by these numbers. Inside the
        /// custom-field loop the same numbers repeat on each pass, which is expected for code in a
        /// loop.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h3");
            builder.AddContent(1, Loc["Edit Contracts"].Value);
            builder.CloseElement();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container");
            // EditForm builds its EditContext from this model. When initialization replaces
            // contract with the loaded one, the next render passes the new object and the form's
            // context follows it.
            builder.OpenComponent<EditForm>(5);
            builder.AddAttribute(6, "Model", contract);
            // The EditContext argument is unused. The fragment reads this component's fields each
            // time it runs, so a re-render always shows the current contract and list.
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Checks data-annotation attributes on the contract model. The ValidationMessage
                // components below display its results for the fields they name.
                form.OpenComponent<DataAnnotationsValidator>(8);
                form.CloseComponent();

                // This row holds the left, middle and right col-4 columns and closes after the
                // right one.
                form.OpenElement(10, "div");
                form.AddAttribute(11, "class", "row");
                form.AddAttribute(12, "style", "margin-top: 5px; padding-bottom: 20px;");

                // Left column: subject and dates
                form.OpenElement(13, "div");
                form.AddAttribute(14, "class", "col-4");

                // Each field in the column is its own row: a grey description label followed by an
                // input.
                form.OpenElement(15, "div");
                form.AddAttribute(16, "class", "row");
                form.AddAttribute(17, "style", "margin-top: 10px;");
                form.OpenElement(18, "label");
                form.AddAttribute(19, "class", "description");
                form.AddContent(20, Loc["Subject"].Value);
                form.CloseElement();
                form.OpenComponent<SfTextBox>(22);
                // Manual two-way binding: Value shows the current text, ValueChanged writes the
                // edit back into contract, and ValueExpression names the bound member so the form
                // can attach validation to it.
                form.AddAttribute(23, "Value", contract.Subject);
                form.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => contract.Subject = value));
                form.AddAttribute(25, "ValueExpression", (Expression<Func<string>>)(() => contract.Subject));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(27, "div");
                form.AddAttribute(28, "class", "row");
                form.AddAttribute(29, "style", "margin-top: 10px;");
                form.OpenElement(30, "label");
                form.AddAttribute(31, "class", "description");
                form.AddContent(32, Loc["Start date"].Value);
                form.CloseElement();
                // The nullable type lets a cleared picker store null in the contract rather than a
                // default date.
                form.OpenComponent<SfDatePicker<DateTime?>>(34);
                form.AddAttribute(35, "Value", contract.StartDate);
                form.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => contract.StartDate = value));
                form.AddAttribute(37, "ValueExpression", (Expression<Func<DateTime?>>)(() => contract.StartDate));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(39, "div");
                form.AddAttribute(40, "class", "row");
                form.AddAttribute(41, "style", "margin-top: 10px;");
                form.OpenElement(42, "label");
                form.AddAttribute(43, "class", "description");
                form.AddContent(44, Loc["End date"].Value);
                form.CloseElement();
                form.OpenComponent<SfDatePicker<DateTime?>>(46);
                form.AddAttribute(47, "Value", contract.EndDate);
                form.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => contract.EndDate = value));
                form.AddAttribute(49, "ValueExpression", (Expression<Func<DateTime?>>)(() => contract.EndDate));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(51, "div");
                form.AddAttribute(52, "class", "row");
                form.AddAttribute(53, "style", "margin-top: 10px;");
                form.OpenElement(54, "label");
                form.AddAttribute(55, "class", "description");
                form.AddContent(56, Loc["Renewal date"].Value);
                form.CloseElement();
                form.OpenComponent<SfDatePicker<DateTime?>>(58);
                form.AddAttribute(59, "Value", contract.RenewalDate);
                form.AddAttribute(60, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => contract.RenewalDate = value));
                form.AddAttribute(61, "ValueExpression", (Expression<Func<DateTime?>>)(() => contract.RenewalDate));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(63, "div");
                form.AddAttribute(64, "class", "row");
                form.AddAttribute(65, "style", "margin-top: 10px;");
                form.OpenElement(66, "label");
                form.AddAttribute(67, "class", "description");
                form.AddContent(68, Loc["Price adjustment"].Value);
                form.CloseElement();
                form.OpenComponent<SfDatePicker<DateTime?>>(70);
                form.AddAttribute(71, "Value", contract.PriceAdjustment);
                form.AddAttribute(72, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => contract.PriceAdjustment = value));
                form.AddAttribute(73, "ValueExpression", (Expression<Func<DateTime?>>)(() => contract.PriceAdjustment));
                form.CloseComponent();
                form.CloseElement();

                form.CloseElement();

                // Middle column: company, contacts and employees
                form.OpenElement(75, "div");
                form.AddAttribute(76, "class", "col-4");

                form.OpenElement(77, "div");
                form.AddAttribute(78, "class", "row");
                form.AddAttribute(79, "style", "margin-top: 10px;");
                form.OpenElement(80, "div");
                form.AddAttribute(81, "class", "form-floating form-floating-outline");
                // Each picker gets both a display text and an id, and its change callback writes
                // the chosen id into the contract. On Guid?, ToString gives empty text for a null
                // id and otherwise the id's own text, not a company name.
                form.OpenComponent<CompanyPick>(82);
                form.AddAttribute(83, "LabelName", Loc["Company"].Value);
                form.AddAttribute(84, "CompanyName", contract.Company.ToString());
                form.AddAttribute(85, "CompanyId", contract.Company);
                form.AddAttribute(86, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, value => contract.Company = value));
                // The captured instance is available only after this render completes, not while
                // building the tree.
                form.AddComponentReferenceCapture(87, value => companyPick = (CompanyPick)value);
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<Guid?>>(89);
                form.AddAttribute(90, "For", (Expression<Func<Guid?>>)(() => contract.Company));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(92, "div");
                form.AddAttribute(93, "class", "row");
                form.AddAttribute(94, "style", "margin-top: 10px;");
                form.OpenElement(95, "div");
                form.AddAttribute(96, "class", "form-floating form-floating-outline");
                form.OpenComponent<ContactPick>(97);
                form.AddAttribute(98, "LabelName", Loc["Contact"].Value);
                form.AddAttribute(99, "ContactName", contract.Contact.ToString());
                form.AddAttribute(100, "ContactId", contract.Contact);
                form.AddAttribute(101, "ContactIdChanged", EventCallback.Factory.Create<Guid?>(this, value => contract.Contact = value));
                form.AddComponentReferenceCapture(102, value => contactPick = (ContactPick)value);
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<Guid?>>(104);
                form.AddAttribute(105, "For", (Expression<Func<Guid?>>)(() => contract.Contact));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(107, "div");
                form.AddAttribute(108, "class", "row");
                form.AddAttribute(109, "style", "margin-top: 10px;");
                // This contact picker is not wrapped in a form-floating div, unlike the first one.
                // Its choice goes to SignedByContact, and its message component names
                // contract.Contact.
                form.OpenComponent<ContactPick>(110);
                form.AddAttribute(111, "LabelName", Loc["Customer signed"].Value);
                form.AddAttribute(112, "ContactName", contract.SignedByContact.ToString());
                form.AddAttribute(113, "ContactId", contract.SignedByContact);
                form.AddAttribute(114, "ContactIdChanged", EventCallback.Factory.Create<Guid?>(this, value => contract.SignedByContact = value));
                form.AddComponentReferenceCapture(115, value => contactPick = (ContactPick)value);
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<Guid?>>(117);
                form.AddAttribute(118, "For", (Expression<Func<Guid?>>)(() => contract.Contact));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(120, "div");
                form.AddAttribute(121, "class", "row");
                form.AddAttribute(122, "style", "margin-top: 10px;");
                // The owner and self-sign pickers both write a Guid? onto the contract. Their
                // message components both name contract.Owner.
                form.OpenComponent<EmployeePick>(123);
                form.AddAttribute(124, "LabelName", Loc["Owner"].Value);
                form.AddAttribute(125, "EmployeeFullName", contract.Owner.ToString());
                form.AddAttribute(126, "EmployeeId", contract.Owner);
                form.AddAttribute(127, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, value => contract.Owner = value));
                form.AddComponentReferenceCapture(128, value => employeePick = (EmployeePick)value);
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<Guid?>>(130);
                form.AddAttribute(131, "For", (Expression<Func<Guid?>>)(() => contract.Owner));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(133, "div");
                form.AddAttribute(134, "class", "row");
                form.AddAttribute(135, "style", "margin-top: 10px;");
                form.OpenComponent<EmployeePick>(136);
                form.AddAttribute(137, "LabelName", Loc["Self sign"].Value);
                form.AddAttribute(138, "EmployeeFullName", contract.SignedByUser.ToString());
                form.AddAttribute(139, "EmployeeId", contract.SignedByUser);
                form.AddAttribute(140, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, value => contract.SignedByUser = value));
                form.AddComponentReferenceCapture(141, value => employeePick = (EmployeePick)value);
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<Guid?>>(143);
                form.AddAttribute(144, "For", (Expression<Func<Guid?>>)(() => contract.Owner));
                form.CloseComponent();
                form.CloseElement();

                form.CloseElement();

                // Right column: agreement switches
                form.OpenElement(146, "div");
                form.AddAttribute(147, "class", "col-4");

                form.OpenElement(148, "div");
                form.AddAttribute(149, "class", "row");
                form.AddAttribute(150, "style", "margin-top: 10px;");
                form.OpenElement(151, "label");
                form.AddAttribute(152, "class", "description");
                form.AddContent(153, Loc["Master agreement"].Value);
                form.CloseElement();
                // Each agreement switch binds a non-nullable bool on the contract through Checked,
                // CheckedChanged and CheckedExpression. The "switch" CssClass ties it to the
                // styles appended at the end of the tree.
                form.OpenComponent<SfSwitch<bool>>(155);
                form.AddAttribute(156, "CssClass", "switch");
                form.AddAttribute(157, "OnLabel", Loc["YES"].Value);
                form.AddAttribute(158, "OffLabel", Loc["NO"].Value);
                form.AddAttribute(159, "Checked", contract.MasterAgreement);
                form.AddAttribute(160, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => contract.MasterAgreement = value));
                form.AddAttribute(161, "CheckedExpression", (Expression<Func<bool>>)(() => contract.MasterAgreement));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(163, "div");
                form.AddAttribute(164, "class", "row");
                form.AddAttribute(165, "style", "margin-top: 10px;");
                form.OpenElement(166, "label");
                form.AddAttribute(167, "class", "description");
                form.AddContent(168, Loc["NDA"].Value);
                form.CloseElement();
                form.OpenComponent<SfSwitch<bool>>(170);
                form.AddAttribute(171, "CssClass", "switch");
                form.AddAttribute(172, "OnLabel", Loc["YES"].Value);
                form.AddAttribute(173, "OffLabel", Loc["NO"].Value);
                form.AddAttribute(174, "Checked", contract.HasNda);
                form.AddAttribute(175, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => contract.HasNda = value));
                form.AddAttribute(176, "CheckedExpression", (Expression<Func<bool>>)(() => contract.HasNda));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(178, "div");
                form.AddAttribute(179, "class", "row");
                form.AddAttribute(180, "style", "margin-top: 10px;");
                form.OpenElement(181, "label");
                form.AddAttribute(182, "class", "description");
                form.AddContent(183, Loc["Warranty"].Value);
                form.CloseElement();
                form.OpenComponent<SfSwitch<bool>>(185);
                form.AddAttribute(186, "CssClass", "switch");
                form.AddAttribute(187, "OnLabel", Loc["YES"].Value);
                form.AddAttribute(188, "OffLabel", Loc["NO"].Value);
                form.AddAttribute(189, "Checked", contract.HasWarranty);
                form.AddAttribute(190, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => contract.HasWarranty = value));
                form.AddAttribute(191, "CheckedExpression", (Expression<Func<bool>>)(() => contract.HasWarranty));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(193, "div");
                form.AddAttribute(194, "class", "row");
                form.AddAttribute(195, "style", "margin-top: 10px;");
                form.OpenElement(196, "label");
                form.AddAttribute(197, "class", "description");
                form.AddContent(198, Loc["GDPR"].Value);
                form.CloseElement();
                form.OpenComponent<SfSwitch<bool>>(200);
                form.AddAttribute(201, "CssClass", "switch");
                form.AddAttribute(202, "OnLabel", Loc["YES"].Value);
                form.AddAttribute(203, "OffLabel", Loc["NO"].Value);
                form.AddAttribute(204, "Checked", contract.Gdpr);
                form.AddAttribute(205, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => contract.Gdpr = value));
                form.AddAttribute(206, "CheckedExpression", (Expression<Func<bool>>)(() => contract.Gdpr));
                form.CloseComponent();
                form.CloseElement();

                form.OpenElement(208, "div");
                form.AddAttribute(209, "class", "row");
                form.AddAttribute(210, "style", "margin-top: 10px;");
                form.OpenElement(211, "label");
                form.AddAttribute(212, "class", "description");
                form.AddContent(213, Loc["Terminated"].Value);
                form.CloseElement();
                form.OpenComponent<SfSwitch<bool>>(215);
                form.AddAttribute(216, "CssClass", "switch");
                form.AddAttribute(217, "OnLabel", Loc["YES"].Value);
                form.AddAttribute(218, "OffLabel", Loc["NO"].Value);
                form.AddAttribute(219, "Checked", contract.Terminated);
                form.AddAttribute(220, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => contract.Terminated = value));
                form.AddAttribute(221, "CheckedExpression", (Expression<Func<bool>>)(() => contract.Terminated));
                form.CloseComponent();
                form.CloseElement();

                form.CloseElement();
                form.CloseElement();

                // Custom fields
                form.OpenElement(223, "div");
                form.AddAttribute(224, "class", "row");
                // One col-4 cell per definition, in definition order, all inside a single row that
                // wraps as needed.
                foreach (var customField in ContractCustomFields)
                {
                    // Matched by name. When several items share a name the first wins, and when
                    // none matches the cell gets only its label.
                    var fieldValue = contractCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == customField.FieldName);
                    form.OpenElement(225, "div");
                    form.AddAttribute(226, "class", "col-4");
                    form.OpenElement(227, "div");
                    form.AddAttribute(228, "class", "form-floating form-floating-outline");
                    // Only definitions that have a matching value get a bound input. An unmatched
                    // one, e.g. when the user types before the custom-field row has loaded, gets
                    // only the label.
                    if (fieldValue != null)
                    {
                        // The type prefix selects the input. A definition whose type starts with
                        // none of String, Int or Float gets no input, even though ValidSubmit can
                        // write a date value.
                        if (customField.FieldType.StartsWith("String"))
                        {
                            // InputText requires ValueExpression and throws without it. The
                            // placeholder and label both use the localized field name.
                            form.OpenComponent<InputText>(229);
                            form.AddAttribute(230, "class", "form-control");
                            form.AddAttribute(231, "placeholder", Loc[customField.FieldName].Value);
                            form.AddAttribute(232, "Value", fieldValue.UdefValueString);
                            // The foreach variable is fresh on each pass, so each callback writes
                            // into the Field matched for its own definition.
                            form.AddAttribute(233, "ValueChanged", EventCallback.Factory.Create<string>(this, value => fieldValue.UdefValueString = value));
                            form.AddAttribute(234, "ValueExpression", (Expression<Func<string>>)(() => fieldValue.UdefValueString));
                            form.CloseComponent();
                            form.OpenComponent<ValidationMessage<string>>(236);
                            form.AddAttribute(237, "For", (Expression<Func<string>>)(() => contractUdefValues.String01));
                            form.CloseComponent();
                        }
                        else if (customField.FieldType.StartsWith("Int"))
                        {
                            // InputNumber parses the typed text. Text that does not parse is not
                            // written to UdefValueInt, and the form reports it against the bound
                            // expression instead.
                            form.OpenComponent<InputNumber<int?>>(238);
                            form.AddAttribute(239, "class", "form-control");
                            form.AddAttribute(240, "placeholder", Loc[customField.FieldName].Value);
                            form.AddAttribute(241, "Value", fieldValue.UdefValueInt);
                            form.AddAttribute(242, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => fieldValue.UdefValueInt = value));
                            form.AddAttribute(243, "ValueExpression", (Expression<Func<int?>>)(() => fieldValue.UdefValueInt));
                            form.CloseComponent();
                            form.OpenComponent<ValidationMessage<int?>>(245);
                            form.AddAttribute(246, "For", (Expression<Func<int?>>)(() => contractUdefValues.Int01));
                            form.CloseComponent();
                        }
                        else if (customField.FieldType.StartsWith("Float"))
                        {
                            form.OpenComponent<InputNumber<double?>>(247);
                            form.AddAttribute(248, "class", "form-control");
                            form.AddAttribute(249, "placeholder", Loc[customField.FieldName].Value);
                            form.AddAttribute(250, "Value", fieldValue.UdefValueFloat);
                            form.AddAttribute(251, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => fieldValue.UdefValueFloat = value));
                            form.AddAttribute(252, "ValueExpression", (Expression<Func<double?>>)(() => fieldValue.UdefValueFloat));
                            form.CloseComponent();
                            form.OpenComponent<ValidationMessage<double?>>(254);
                            form.AddAttribute(255, "For", (Expression<Func<double?>>)(() => contractUdefValues.Float01));
                            form.CloseComponent();
                        }
                    }
                    else if (fieldValue == null) { }
                    else if (customField.FieldType.StartsWith("String"))
                    {
                        form.OpenComponent<InputText>(256);
                        form.AddAttribute(257, "class", "form-control");
                        form.AddAttribute(258, "placeholder", Loc[customField.FieldName].Value);
                        form.AddAttribute(259, "Value", fieldValue.UdefValueString);
                        form.AddAttribute(260, "ValueChanged", EventCallback.Factory.Create<string>(this, value => fieldValue.UdefValueString = value));
                        form.AddAttribute(261, "ValueExpression", (Expression<Func<string>>)(() => fieldValue.UdefValueString));
                        form.CloseComponent();
                        form.OpenComponent<ValidationMessage<string>>(263);
                        form.AddAttribute(264, "For", (Expression<Func<string>>)(() => contractUdefValues.String01));
                        form.CloseComponent();
                    }
                    else if (customField.FieldType.StartsWith("Int"))
                    {
                        form.OpenComponent<InputNumber<int?>>(265);
                        form.AddAttribute(266, "class", "form-control");
                        form.AddAttribute(267, "placeholder", Loc[customField.FieldName].Value);
                        form.AddAttribute(268, "Value", fieldValue.UdefValueInt);
                        form.AddAttribute(269, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => fieldValue.UdefValueInt = value));
                        form.AddAttribute(270, "ValueExpression", (Expression<Func<int?>>)(() => fieldValue.UdefValueInt));
                        form.CloseComponent();
                        form.OpenComponent<ValidationMessage<int?>>(272);
                        form.AddAttribute(273, "For", (Expression<Func<int?>>)(() => contractUdefValues.Int01));
                        form.CloseComponent();
                    }
                    else if (customField.FieldType.StartsWith("Float"))
                    {
                        form.OpenComponent<InputNumber<double?>>(274);
                        form.AddAttribute(275, "class", "form-control");
                        form.AddAttribute(276, "placeholder", Loc[customField.FieldName].Value);
                        form.AddAttribute(277, "Value", fieldValue.UdefValueFloat);
                        form.AddAttribute(278, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => fieldValue.UdefValueFloat = value));
                        form.AddAttribute(279, "ValueExpression", (Expression<Func<double?>>)(() => fieldValue.UdefValueFloat));
                        form.CloseComponent();
                        form.OpenComponent<ValidationMessage<double?>>(281);
                        form.AddAttribute(282, "For", (Expression<Func<double?>>)(() => contractUdefValues.Float01));
                        form.CloseComponent();
                    }
                    // The label follows the input inside the form-floating wrapper, which is the
                    // order Bootstrap's floating labels need to position it.
                    form.OpenElement(283, "label");
                    form.AddAttribute(284, "class", "control-label control-label-narrow");
                    form.AddContent(285, Loc[customField.FieldName].Value);
                    form.CloseElement();
                    form.CloseElement();
                    form.CloseElement();
                }
                form.CloseElement();

                // Description
                form.OpenElement(287, "div");
                // Full-width-ish description box below the custom fields, bound to
                // contract.Description the same way as the subject.
                form.AddAttribute(288, "class", "col-9");
                form.AddAttribute(289, "style", "margin-top: 10px;");
                form.OpenElement(290, "label");
                form.AddAttribute(291, "class", "description");
                form.AddContent(292, Loc["Description"].Value);
                form.CloseElement();
                form.OpenComponent<SfTextBox>(294);
                form.AddAttribute(295, "Multiline", true);
                form.AddAttribute(296, "Placeholder", "Describe the contract");
                form.AddAttribute(297, "style", "height: 100px;");
                form.AddAttribute(298, "Value", contract.Description);
                form.AddAttribute(299, "ValueChanged", EventCallback.Factory.Create<string>(this, value => contract.Description = value));
                form.AddAttribute(300, "ValueExpression", (Expression<Func<string>>)(() => contract.Description));
                form.AddAttribute(301, "ChildContent", (RenderFragment)(content => content.AddContent(302, contract.Description)));
                form.CloseComponent();
                form.CloseElement();

                // Buttons
                form.OpenElement(304, "div");
                form.AddAttribute(305, "class", "row");
                form.AddAttribute(306, "style", "margin-top: 10px; padding-left: 0px;");
                form.OpenElement(307, "div");
                form.AddAttribute(308, "class", "col-2");
                form.OpenComponent<SfButton>(309);
                form.AddAttribute(310, "CssClass", "e-info");
                // The click callback awaits ValidSubmit. Because the receiver is this component,
                // it re-renders after the save task finishes.
                form.AddAttribute(311, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ValidSubmit));
                form.AddAttribute(312, "IsPrimary", true);
                form.AddAttribute(313, "ChildContent", (RenderFragment)(content => content.AddContent(314, Loc["Save"].Value)));
                form.CloseComponent();
                form.CloseElement();
                form.OpenElement(316, "div");
                form.AddAttribute(317, "class", "col-2");
                form.OpenComponent<SfButton>(318);
                // Set to "button" so that clicking Back inside the EditForm does not submit the
                // form.
                form.AddAttribute(319, "Type", "button");
                form.AddAttribute(320, "CssClass", "e-warning");
                form.AddAttribute(321, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
                form.AddAttribute(322, "IsPrimary", false);
                form.AddAttribute(323, "ChildContent", (RenderFragment)(content => content.AddContent(324, Loc["Back"].Value)));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Page-level styles appended after the form: the grey small-text description labels
            // and the rounded switch colours for the "switch" class.
            builder.AddMarkupContent(326, "<style>\n    .e-grid .e-altrow {\n        background-color: #fafafa;\n    }\n\n    .control-section {\n        margin: 0 0% 0 0%;\n        font-size: 16px;\n        font-family: 'Segoe UI', Tahoma, Geneva, Verdana, sans-serif;\n    }\n\n    .description {\n        font-size: 11px;\n        color: grey;\n        flex: 0 0 auto;\n        padding-left: 0px;\n    }\n\n    .e-switch-wrapper.switch {\n        width: 58px;\n        height: 24px;\n        border: 1px solid #ccc;\n        overflow: hidden;\n    }\n\n        .e-switch-wrapper.switch .e-switch-inner,\n        .e-switch-wrapper.switch .e-switch-handle {\n            border-radius: 10px;\n        }\n\n        .e-switch-wrapper.switch .e-switch-handle,\n        .e-switch-wrapper.switch:not(.e-switch-disabled):hover .e-switch-handle:not(.e-switch-active) {\n            background-color: white; /* Set background color for the handle when switch is off */\n        }\n\n            .e-switch-wrapper.switch .e-switch-handle.e-switch-active,\n            .e-switch-wrapper.switch:hover .e-switch-handle.e-switch-active {\n                background-color: green; /* Set background color for the handle when switch is off */\n            }\n\n        .e-switch-wrapper.switch .e-switch-on,\n        .e-switch-wrapper.switch:hover .e-switch-inner.e-switch-active .e-switch-on {\n            background-color: darkgreen;\n        }\n\n        .e-switch-wrapper.switch .e-switch-off,\n        .e-switch-wrapper.switch:hover .e-switch-inner:not(.e-switch-active) .e-switch-off {\n            background-color: red;\n        }\n</style>");
        }

    }
}
#pragma warning restore 1591
