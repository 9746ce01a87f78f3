/*
 * Renders a routed edit form for a company, used for an existing company, for a new one, or for a
 * company created from a lead, depending on the route value. During initialisation it loads the
 * custom field definitions placed on companies. It then loads or creates the separate custom-field
 * value record keyed by the company ID, loads the company, and fills the country and relation
 * caches kept in AppData. The render tree is built in code: an EditForm bound to the company holds
 * accordion cards, and helper methods fill each card with inputs, labels and validation messages.
 * On submit, custom values are copied from Field objects back into the value record by reflection,
 * then the record and the company are saved with PUT or POST and the page navigates on.
 */
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using static System.Net.WebRequestMethods;

namespace SELVANO.Client.Pages.Editors.CompanyViews
{
    /// <summary>
    /// Only users in the "User" role reach this page. CompanyId takes the last URL segment, which
    /// is either a company GUID or one of the literal values "new" or "lead".
    /// </summary>
    [Authorize(Roles = "User")]
    [Route("/company/edit/{CompanyId}")]
    public class CompanyEdit : ComponentBase
    {
        /// <summary>
        /// Holds a GUID string for an existing company, "new" for a blank company, or "lead" for a
        /// company taken from AppData.comFromLeads. Several methods branch on these literal values,
        /// and the GUID case goes through Guid.Parse when the value record is missing.
        /// </summary>
        [Parameter] public string CompanyId { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private BlazorDialog.IBlazorDialogService dialogService { get; set; }
        [Inject] NavigationManager navigationManager { get; set; } = default!;
        [Inject] private AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }
        // The post-code service's address (PostCodes:Address in wwwroot/appsettings.json).
        [Inject] private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        /// <summary>
        /// Helper instance, used only to call GetUdefValues, which turns the value record plus the
        /// field definitions into the editable Field list.
        /// </summary>
        private Field fields = new Field();

        /// <summary>
        /// Set through AddComponentReferenceCapture on the company name input in
        /// RenderBasicInformation.
        /// </summary>
        private InputText startfield;
        /// <summary>
        /// Custom field definitions whose placement is "Firma". It stays null when the API returns
        /// null, and then the Additional Information card is not rendered.
        /// </summary>
        private List<CustomFields>? CompanyCustomFields;
        /// <summary>
        /// Value record for the custom fields. On submit its properties are looked up by name, so
        /// each Field's UdefFieldType must match one of its property names.
        /// </summary>
        private CompanyUdef companyUdefValues;
        /// <summary>
        /// Editable copies of the custom values. It starts as an empty list so that ValidSubmit's
        /// loop has something to iterate even when no value record was loaded.
        /// </summary>
        private List<Field>? companyCustomFieldsWithValues;

        /// <summary>
        /// The EditForm model. It is replaced during initialisation, so the form shows an empty
        /// company until loading finishes.
        /// </summary>
        private Company company = new Company();

        /// <summary>
        /// Holds the client-generated ID of a new company while its value record is created and
        /// read back.
        /// </summary>
        private Guid guid;
        /// <summary>
        /// True while ValidSubmit runs. During that time the Save button shows a spinner instead of
        /// its label.
        /// </summary>
        private bool IsLoadingSave;

        /// <summary>
        /// The definitions must be loaded first, because every branch below passes
        /// CompanyCustomFields to GetUdefValues. The route cases are separate ifs, but at most one
        /// matches: the first excludes "new" and "lead", and those two exclude each other.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            companyCustomFieldsWithValues = new List<Field>();

            //Load custom fields related to company
            CustomFields[] AllCustomFields = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
            if(AllCustomFields != null)
            {
                // The placement string must match exactly. Definitions with any other placement
                // are left out of this form.
                CompanyCustomFields = AllCustomFields.Where(field => field.FieldPlacement == "Firma").ToList();
            }

            // Existing company: the value record and then the company itself are fetched by the
            // route ID.
            if (CompanyId != "new" && CompanyId != "lead")
            {

                //Load custom field values
                try
                {
                    // If the record doesn't exist, this request throws, and that exception is what
                    // sends control to the catch block that creates it.
                    CompanyUdef CompanyUdefValues = await Http.GetFromJsonAsync<CompanyUdef>("api/companyudef/" + CompanyId);

                    if (CompanyUdefValues != null)
                    {
                        companyUdefValues = CompanyUdefValues;
                        companyCustomFieldsWithValues = fields.GetUdefValues<CompanyUdef>(companyUdefValues, CompanyCustomFields);
                    }
                }
                catch
                {
                    //CompanyUdef doesnt exist, create a new record
                    CompanyUdef newRecord = new CompanyUdef();
                    // Guid.Parse throws on a route value that isn't a GUID, and nothing in this
                    // catch block handles that exception.
                    newRecord.CompanyId = Guid.Parse(CompanyId);
                    // The POST result isn't checked. The GET below reads the record back and
                    // throws if it still can't be fetched.
                    await Http.PostAsJsonAsync<CompanyUdef>("api/companyudef", newRecord);

                    //Load the newly created CompanyUdef
                    CompanyUdef CompanyUdefValues = await Http.GetFromJsonAsync<CompanyUdef>("api/companyudef/" + CompanyId);

                    if (CompanyUdefValues != null)
                    {
                        companyUdefValues = CompanyUdefValues;
                        companyCustomFieldsWithValues = fields.GetUdefValues<CompanyUdef>(companyUdefValues, CompanyCustomFields);
                    }
                }

                //Load company
                Company Company = await Http.GetFromJsonAsync<Company>("/api/Companies/{" + CompanyId + "}");
                // The loaded company replaces the blank default and becomes the form model on the
                // next render.
                company = Company;
                // Adds this page's URI to AppData's history. Only the existing-company path
                // records itself; the new and lead paths do not.
                appData.AddPageToHistory(navigationManager.Uri);
            }

            if (CompanyId == "lead")
            {
                // Lead case: the company prepared in AppData gets a fresh ID and is assigned to
                // the current employee as KAM.
                company = appData.comFromLeads;
                company.ID = Guid.NewGuid();
                company.KAM = appData.CurrentEmployee.ID;
                // KAMNavigation is set along with KAM so the employee picker can show the name
                // without another request.
                company.KAMNavigation = appData.CurrentEmployee;
                // No custom field record exists yet, so the fields start empty.
                companyUdefValues = new CompanyUdef { CompanyId = company.ID };
                // Nothing is posted for the lead case here. If the PUT in ValidSubmit doesn't
                // succeed for this new ID, its fallback POST creates the record.
                companyCustomFieldsWithValues = fields.GetUdefValues<CompanyUdef>(companyUdefValues, CompanyCustomFields);
            }

            if (CompanyId == "new")
            {
                // The ID is generated on the client so that the value record can be created before
                // the company itself has been saved.
                company = new Company { AdProtection = false, ID = Guid.NewGuid(), KAM = appData.CurrentEmployee.ID, KAMNavigation = appData.CurrentEmployee };

                //Create the CompanyUdef record for the new company
                guid = company.ID;
                CompanyUdef newRecord = new CompanyUdef();
                newRecord.CompanyId = guid;
                // The value record is created right away, before the company is saved. Its POST
                // result isn't checked.
                await Http.PostAsJsonAsync<CompanyUdef>("api/companyudef", newRecord);

                // The record is read back from the server. That copy is the one edited in the form
                // and sent with PUT on submit.
                var x = await Http.GetFromJsonAsync<CompanyUdef>("api/companyudef/" + guid);

                if (x != null)
                {
                    companyUdefValues = x;
                    companyCustomFieldsWithValues = fields.GetUdefValues<CompanyUdef>(companyUdefValues, CompanyCustomFields);
                }
            }

            // Countries and relations are fetched only while AppData's cache is null, so later
            // visits to this page reuse the same arrays for the select lists.
            if (appData.CountryCache == null)
            {
                appData.CountryCache = await Http.GetFromJsonAsync<Country[]>("api/Countries");
            }


            if (appData.RelationsCache == null)
            {
                appData.RelationsCache = await Http.GetFromJsonAsync<Relation[]>("api/Relations");
            }
        }

        /// <summary>
        /// Runs when the Zip field loses focus. It fills City from the post-code service only when
        /// City is empty, so a city already entered is never overwritten. Example: Zip "8000" and
        /// an empty City give a GET to {PostCodes:Address}?nr=8000, and City becomes the navn of
        /// the first result; an empty result leaves City as it was.
        /// </summary>
        protected async Task CitylookupAsync()
        {
            if (company.City == null || company.City == "")
            {
                if (company.Zip != null || company.Zip != "")
                {
                    // This inner check is what actually separates a filled Zip from an empty or
                    // null one.
                    if (!string.IsNullOrEmpty(company.Zip))
                    {
                        // The Zip text is appended to the query string as typed, with no URL
                        // encoding.
                        var adresser = await Http.GetFromJsonAsync<Zipcode[]>(Configuration["PostCodes:Address"] + "?nr=" + company.Zip);
                        if (adresser != null && adresser.Length > 0)
                        {
                            // When the service returns several matches, only the first one is
                            // used.
                            company.City = adresser[0].navn;
                        }
                    }
                    else
                    {
                        // An empty Zip sets City to "", so a null City becomes an empty string.
                        company.City = "";
                    }
                    // Requests a render so the filled-in value shows in the input.
                    StateHasChanged();

                }
            }
        }

        /// <summary>
        /// Mirror of CitylookupAsync, run when the City field loses focus. It searches by city name
        /// with ?q= and fills Zip from the nr of the first result, but only while Zip is empty.
        /// </summary>
        protected async Task ZiplookupAsync()
        {
            if (company.Zip == null || company.Zip == "")
            {
                if (company.City != null || company.City != "")
                {
                    // This inner check is what actually separates a filled City from an empty or
                    // null one.
                    if (!string.IsNullOrEmpty(company.City))
                    {
                        var adresser = await Http.GetFromJsonAsync<Zipcode[]>(Configuration["PostCodes:Address"] + "?q=" + company.City);
                        if (adresser != null && adresser.Length > 0)
                        {
                            // When the search returns several matches, only the first result's
                            // post code is taken.
                            company.Zip = adresser[0].nr;
                        }
                    }
                    else
                    {
                        // An empty City sets Zip to "", so a null Zip becomes an empty string.
                        company.Zip = "";
                    }

                    // Requests a render so the filled-in Zip shows in the input.
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Returns the item names of the AppData custom list called listname, in stored order, or
        /// an empty list when no list has that name. ListValues holds the items as a JSON array of
        /// CustomListItem. It is parsed again on every call, which means on every render of every
        /// list-backed field.
        /// </summary>
        protected List<string> GetUdefListValues(string listname)
        {
            List<string> result = new List<string>();
            List<CustomListItem> values = new List<CustomListItem>();

            CustomLists list = new CustomLists();
            // Only the first list with a matching name is used if several share it.
            list = appData.CustomLists.FirstOrDefault(u => u.ListName == listname);

            if (list != null)
            {
                values = JsonConvert.DeserializeObject<List<CustomListItem>>(list.ListValues);
                foreach (var item in values)
                {
                    result.Add(item.Itemname);
                }
            }

            return result;
        }

        /// <summary>
        /// Called by EditForm only after data-annotation validation of the company passes. It
        /// copies the custom values into the value record, saves the record, then saves the company
        /// and navigates. The spinner flag is cleared at the end.
        /// </summary>
        protected async Task ValidSubmit()
        {
            IsLoadingSave = true;

            // Each Field names its target property in UdefFieldType; for example, a Field with
            // UdefFieldType "String01" writes to companyUdefValues.String01. A Field whose type
            // has no matching property is skipped.
            foreach (Field f in companyCustomFieldsWithValues)
            {
                PropertyInfo prop = companyUdefValues.GetType().GetProperty(f.UdefFieldType);
                if (prop != null)
                {
                    //Enforced empty string instead of null as String must always store a value
                    if (f.UdefFieldType.StartsWith("Str"))
                    {
                        // Because "" isn't null, a string field always takes the first branch
                        // below, so its value is written even after the user clears it.
                        if (string.IsNullOrEmpty(f.UdefValueString))
                        {
                            f.UdefValueString = "";
                        }
                    }

                    // The first non-null of the four typed values wins. If all four are null, the
                    // property keeps its previous value.
                    if (f.UdefValueString != null)
                    {
                        prop.SetValue(companyUdefValues, f.UdefValueString);
                    }
                    else if (f.UdefValueInt != null)
                    {
                        prop.SetValue(companyUdefValues, f.UdefValueInt);
                    }
                    else if (f.UdefValueFloat != null)
                    {
                        // Field holds the value as a double. It is narrowed to Single here because
                        // reflection's SetValue doesn't convert a boxed double to a float
                        // property.
                        prop.SetValue(companyUdefValues, (Single)f.UdefValueFloat);
                    }
                    else if (f.UdefValueDateTime != null)
                    {
                        prop.SetValue(companyUdefValues, f.UdefValueDateTime);
                    }

                }
            }

            // An update is tried first. If the PUT doesn't succeed, the record is created with
            // POST, which covers the lead case where no record was created during initialisation.
            // The POST result isn't checked.
            if (!(await Http.PutAsJsonAsync<CompanyUdef>("/api/companyudef/" + company.ID.ToString(), companyUdefValues)).IsSuccessStatusCode)
            {
                await Http.PostAsJsonAsync<CompanyUdef>("/api/companyudef", companyUdefValues);
            }


            // Existing companies are updated with PUT; both "new" and "lead" are created with
            // POST.
            if (CompanyId != "new" && CompanyId != "lead")
            {
                var putResponse = await Http.PutAsJsonAsync<Company>($"/api/Companies/{company.ID}", company);
                if (putResponse.IsSuccessStatusCode)
                {
                    // Navigation happens only on a successful PUT. Otherwise the form stays open
                    // and the spinner is cleared.
                    navigationManager.NavigateTo(appData.GetGoBackPage(), false);
                }
            }
            else
            {
                var url = "api/companies";

                var response = await Http.PostAsJsonAsync<Company>(url, company);
                // The body is read before the status check. On success it should hold the new
                // company's ID as a JSON string.
                string jsonstring = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // Removes the JSON quotes so that the Guid constructor gets the bare value. A
                    // body that isn't a GUID after this makes the constructor throw.
                    jsonstring=jsonstring.Replace("\"","");
                   
                    Guid companyGuid = new Guid(jsonstring);

                    // While AppData's leadsCompanyList has entries, the user is sent to the lead
                    // conversion route for appData.CurrentLead. Otherwise they go to the view page
                    // of the created company.
                    if (appData.leadsCompanyList.Count > 0)
                    {
                        navigationManager.NavigateTo("setup/convertlead/" + appData.CurrentLead, false);
                    }
                    else
                    {
                        navigationManager.NavigateTo("company/view/" + companyGuid.ToString(), false);
                    }
                }
                else
                {
                    // A failed create goes back to the previous page rather than staying on the
                    // form.
                    navigationManager.NavigateTo(appData.GetGoBackPage(), false);
                }
            }

            // Also reached after navigation, because NavigateTo doesn't stop the rest of the
            // method.
            IsLoadingSave = false;
        }

        /// <summary>
        /// Asks for confirmation through the dialog service, deletes by the route ID and goes back.
        /// The Delete button that calls this is rendered only when CompanyId isn't "new".
        /// </summary>
        protected async Task deleteCompany()
        {
            if (CompanyId != "")
            {
                // The question and the confirm label are passed as one string joined by ";". Only
                // the result "ok" continues to the delete.
                string confirmResult = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + company.Name + "'?;"+ Loc["Confirm"]);
                if (confirmResult != "ok")
                {
                    return;
                }

                // The DELETE response isn't checked; the page navigates back either way.
                await Http.DeleteAsync("/api/companies/" + CompanyId);
                // Pops AppData's history before reading the go-back page, whereas cancel reads it
                // directly without popping.
                appData.PopBackPage();
                navigationManager.NavigateTo(appData.GetGoBackPage(), false);
            }

        }

        /// <summary>
        /// Leaves without saving; any edits to company are not sent.
        /// </summary>
        void cancel()
        {
            navigationManager.NavigateTo(appData.GetGoBackPage(), false);



        }

        /// <summary>
        /// Hand-written render tree: a JsInitializer component, the page wrapper, a heading and the
        /// EditForm. Blazor's diff matches frames by sequence number, so each call site keeps a
        /// fixed, unique number within this method. The two heading branches use different numbers
        /// so they are never mistaken for each other.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "content-wrapper");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container-xxl flex-grow-1 container-p-y");
            // New companies get the "Add" heading. Every other route value, including "lead",
            // shows "Edit: " followed by the company name.
            if (CompanyId == "new")
            {
                builder.AddMarkupContent(5, "<h4 class=\"py-0 mb-3\"><span class=\"text-muted fw-light\">Companies /</span> Add</h4>");
            }
            else
            {
                builder.OpenElement(6, "h4");
                builder.AddAttribute(7, "class", "py-0 mb-3");
                builder.AddContent(8, "Edit: ");
                builder.AddContent(9, company.Name);
                builder.CloseElement();
            }
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-md-12");
            builder.OpenComponent<EditForm>(14);
            builder.AddAttribute(15, "Model", company);
            // Because this is OnValidSubmit, EditForm runs the validation set up by the
            // DataAnnotationsValidator in the form content and calls ValidSubmit only when it
            // passes.
            builder.AddAttribute(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext argument is ignored; the same RenderFormContent method is used as
            // the content for every context.
            builder.AddAttribute(17, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Inline styles for the narrow label and form-group classes used in the form.
            builder.AddMarkupContent(18, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n</style>");
        }

        /// <summary>
        /// Lays out the four fixed accordion cards, the optional custom field card and the row of
        /// buttons. Each card's content is a RenderFragment, so each helper has its own sequence
        /// numbering.
        /// </summary>
        private void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.AddContent(1, RenderAccordionCard("divBasicInfoAccordionParent", "divBasicInfoAccordion", Loc["Basic"] + " Information", "accordion-body pt-0", RenderBasicInformation));
            builder.AddContent(2, RenderAccordionCard("divSegmentInfoAccordionParent", "divSegmentInfoAccordion", Loc["Segment Information"], "accordion-body pt-1", RenderSegmentInformation));
            builder.AddContent(3, RenderAccordionCard("divContactInfoAccordionParent", "divContactInfoAccordion", Loc["Contact Information"], "accordion-body pt-0", RenderContactInformation));
            builder.AddContent(4, RenderAccordionCard("divFinanceInfoAccordionParent", "divFinanceInfoAccordion", "Financial Department", "accordion-body pt-0", RenderFinanceInformation));
            // The custom field card appears only when the definitions have loaded.
            if (CompanyCustomFields != null)
            {
                builder.AddContent(5, RenderAccordionCard("divAddionalInfoAccordionParent", "divAdditionalInfoAccordion", Loc["Additional Information"], "accordion-body pt-0", RenderAdditionalInformation));
            }

            builder.OpenElement(6, "div");
            // For "new", the buttons are right-aligned, since there is no Delete button to place
            // on the left.
            builder.AddAttribute(7, "class", "d-flex justify-content-" + (CompanyId == "new" ? "end" : "between"));
            if (CompanyId != "new")
            {
                builder.OpenElement(8, "button");
                builder.AddAttribute(9, "type", "button");
                // Delete is a plain button rather than a submit, so it skips form validation.
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteCompany));
                builder.AddAttribute(11, "class", "btn btn-warning me-2");
                builder.AddContent(12, (string)Loc["Delete"]);
                builder.CloseElement();
            }
            builder.OpenElement(13, "div");
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "type", "submit");
            builder.AddAttribute(16, "class", "btn btn-primary me-2");
            // While saving, the spinner replaces the Save label. The button itself stays enabled.
            if (IsLoadingSave)
            {
                builder.AddMarkupContent(17, "<div style=\"width: 36px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(18, "div");
                builder.AddContent(19, (string)Loc["Save"]);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            // Cancel is type "button", so clicking it doesn't submit the form.
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddAttribute(23, "class", "btn btn-outline-secondary");
            builder.AddContent(24, (string)Loc["Cancel"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Returns a fragment for one Bootstrap accordion card. The card has a toggle button that
        /// targets bodyId and a body that starts expanded and wraps the given content. parentId
        /// becomes the id of the accordion container.
        /// </summary>
        private RenderFragment RenderAccordionCard(string parentId, string bodyId, string title, string bodyClass, RenderFragment content) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card mb-4");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "accordion");
            builder.AddAttribute(4, "id", parentId);
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "accordion-item active");
            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "type", "button");
            builder.AddAttribute(9, "class", "accordion-button");
            builder.AddAttribute(10, "data-bs-toggle", "collapse");
            // Bootstrap's collapse plugin finds the body through this selector, so each bodyId
            // must be unique on the page.
            builder.AddAttribute(11, "data-bs-target", "#" + bodyId);
            builder.AddAttribute(12, "aria-expanded", "true");
            builder.AddAttribute(13, "aria-controls", bodyId);
            builder.OpenElement(14, "h4");
            builder.AddAttribute(15, "class", "card-header");
            builder.AddContent(16, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "id", bodyId);
            builder.AddAttribute(19, "class", "accordion-collapse collapse show");
            builder.AddAttribute(20, "data-bs-parent", "#" + bodyId + "Parent");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", bodyClass);
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "card-body pt-0 mt-0");
            builder.AddContent(25, content);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Name, department, street, zip and city with lookups, country, and parent company. Name
        /// is built inline instead of through RenderTextInput because it needs an id, stops keydown
        /// propagation and captures the component reference.
        /// </summary>
        private void RenderBasicInformation(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row mt-0");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-6 pb-3");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputText>(6);
            builder.AddAttribute(7, "id", "companyname");
            builder.AddAttribute(8, "name", "companyname");
            builder.AddAttribute(9, "placeholder", (string)Loc["Name"]);
            builder.AddAttribute(10, "class", "form-control");
            // Stops keydown events in the name input from propagating to parent elements.
            builder.AddEventStopPropagationAttribute(11, "onkeydown", true);
            builder.AddAttribute(12, "Value", company.Name);
            builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<string>(this, newValue => company.Name = newValue));
            builder.AddAttribute(14, "ValueExpression", (Expression<Func<string>>)(() => company.Name));
            builder.AddComponentReferenceCapture(15, reference => startfield = (InputText)reference);
            builder.CloseComponent();
            builder.OpenElement(16, "label");
            builder.AddAttribute(17, "for", "companyname");
            builder.AddAttribute(18, "class", "control-label control-label-narrow");
            builder.AddContent(19, (string)Loc["Name"]);
            builder.CloseElement();
            RenderValidationMessage(builder, 20, () => company.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "col-md-6 pb-3");
            RenderTextInput(builder, 23, "Department", company.Department, newValue => company.Department = newValue, () => company.Department);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row mt-0");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-md-6 pb-3");
            RenderTextArea(builder, 28, "form-control", "Street", company.Street, newValue => company.Street = newValue, () => company.Street);
            builder.CloseElement();
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "col-md-6");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "row");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "col-md-12 pb-3");
            // Leaving Zip runs CitylookupAsync and leaving City runs ZiplookupAsync, so whichever
            // field is filled first completes the other.
            RenderTextInput(builder, 35, "Zip", company.Zip, newValue => company.Zip = newValue, () => company.Zip, CitylookupAsync);
            builder.CloseElement();
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "col-md-12 pb-3");
            RenderTextInput(builder, 38, "City", company.City, newValue => company.City = newValue, () => company.City, ZiplookupAsync);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "row mt-0");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "col-md-6 pb-3");
            RenderCountrySelect(builder, 43, company.Country, newValue => company.Country = newValue, () => company.Country);
            builder.CloseElement();
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "col-md-6 pb-3");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "form-floating form-floating-outline");
            builder.OpenComponent<CompanyPick>(48);
            // Shows the parent's name from the loaded navigation property. Picking a parent
            // updates only the ParentCompany ID.
            builder.AddAttribute(49, "CompanyName", company.ParentCompanyNavigation?.Name);
            builder.AddAttribute(50, "LabelName", (string)Loc["Parent Company"]);
            builder.AddAttribute(51, "CompanyId", company.ParentCompany);
            builder.AddAttribute(52, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, newValue => company.ParentCompany = newValue));
            builder.CloseComponent();
            RenderValidationMessage(builder, 53, () => company.ParentCompany);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Primary and secondary relation selects fed from RelationsCache, the KAM picker, and
        /// three text fields for keys and VAT.
        /// </summary>
        private void RenderSegmentInformation(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row mt-0");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-6 pb-3");
            RenderRelationSelect(builder, 4, "primrel", "PrimRelation", company.RelationPrim, newValue => company.RelationPrim = newValue, () => company.RelationPrim);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-md-6 pb-3");
            RenderRelationSelect(builder, 7, "secrel", "SecRelation", company.RelationSec, newValue => company.RelationSec = newValue, () => company.RelationSec);
            builder.CloseElement();
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-md-6 pb-3");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "form-floating form-floating-outline");
            builder.OpenComponent<EmployeePick>(12);
            builder.AddAttribute(13, "LabelName", (string)Loc["KAM"]);
            builder.AddAttribute(14, "EmployeeFullName", company.KAMNavigation?.FullName);
            builder.AddAttribute(15, "EmployeeId", company.KAM);
            // The picker updates only company.KAM. KAMNavigation keeps the employee it held
            // before.
            builder.AddAttribute(16, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, newValue => company.KAM = newValue));
            builder.CloseComponent();
            RenderValidationMessage(builder, 17, () => company.KAM);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-md-6 pb-3");
            RenderTextInput(builder, 20, "VAT", company.VAT, newValue => company.VAT = newValue, () => company.VAT);
            builder.CloseElement();
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "col-md-6 pb-3");
            RenderTextInput(builder, 23, "Finance#", company.FinanceKey, newValue => company.FinanceKey = newValue, () => company.FinanceKey);
            builder.CloseElement();
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "col-md-6 pb-3");
            RenderTextInput(builder, 26, "Other#", company.OtherKey, newValue => company.OtherKey = newValue, () => company.OtherKey);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Web address plus phone and mail fields, both general and for the finance department.
        /// </summary>
        private void RenderContactInformation(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row mt-0");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-12 pb-3");
            RenderTextInput(builder, 4, "Web", company.Web, newValue => company.Web = newValue, () => company.Web);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-md-6 pb-3");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "input-group input-group-merge");
            RenderTextInput(builder, 9, "Phone", company.Phone, newValue => company.Phone = newValue, () => company.Phone);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-md-6 pb-3");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "input-group input-group-merge");
            RenderTextInput(builder, 14, "Finance Phone", company.FinancePhone, newValue => company.FinancePhone = newValue, () => company.FinancePhone);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "col-md-6 pb-3");
            RenderTextInput(builder, 17, "Mail", company.Mail, newValue => company.Mail = newValue, () => company.Mail);
            builder.CloseElement();
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-md-6 pb-3");
            RenderTextInput(builder, 20, "Finance Mail", company.FinanceMail, newValue => company.FinanceMail = newValue, () => company.FinanceMail);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Finance address. Its Zip field gets no onBlur handler, so no lookup runs here, unlike
        /// the basic address.
        /// </summary>
        private void RenderFinanceInformation(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row mt-0");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-6 pb-3");
            RenderTextInput(builder, 4, "Finance Department", company.FinanceDepartment, newValue => company.FinanceDepartment = newValue, () => company.FinanceDepartment);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-md-6 pb-3");
            RenderTextInput(builder, 7, "City", company.FinanceCity, newValue => company.FinanceCity = newValue, () => company.FinanceCity);
            builder.CloseElement();
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-md-6 pb-3");
            RenderTextArea(builder, 10, "form-control h-px-100", "Street", company.FinanceStreet, newValue => company.FinanceStreet = newValue, () => company.FinanceStreet);
            builder.CloseElement();
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "col-md-6");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "row");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "col-md-12 pb-3");
            RenderTextInput(builder, 17, "Zip", company.FinanceZip, newValue => company.FinanceZip = newValue, () => company.FinanceZip);
            builder.CloseElement();
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-md-12 pb-3");
            RenderCountrySelect(builder, 20, company.FinanceCountry, newValue => company.FinanceCountry = newValue, () => company.FinanceCountry);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// One column per custom field definition, matched to its value where UdefName equals
        /// FieldName. A definition with no matching value gets a new Field, and edits to it stay in
        /// that object, which isn't part of companyCustomFieldsWithValues.
        /// </summary>
        private void RenderAdditionalInformation(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row mt-0");
            foreach (CustomFields field in CompanyCustomFields)
            {
                Field value = companyCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == field.FieldName);
                // Every loop iteration reuses the same sequence numbers. Frames are therefore
                // matched by position, since no key is set.
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "col-md-6 pb-3");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "form-floating form-floating-outline");
                if (value != null)
                {
                    // The two branches use different region sequences, 6 and 7, so a field
                    // switching between them gets a new input.
                    RenderCustomFieldInput(builder, 6, field, value, "select2 form-select", "");
                }
                else
                {
                    RenderCustomFieldInput(builder, 7, field, new Field(), null, "ww");
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Picks the input from the prefix of the definition's FieldType. A String with an empty
        /// FieldList gets a text input, and a String with a list gets a Syncfusion combo box filled
        /// by GetUdefListValues. Int, Float and Datetime get typed number or date inputs. Any other
        /// type renders nothing. Every binding writes straight into the given Field.
        /// </summary>
        private void RenderCustomFieldInput(RenderTreeBuilder builder, int sequence, CustomFields field, Field value, string? comboCssClass, string comboPlaceholder)
        {
            builder.OpenRegion(sequence);
            if (field.FieldType.StartsWith("String"))
            {
                // Only an exact empty string counts as "no list"; any other FieldList value goes
                // to the combo box branch.
                if (field.FieldList == "")
                {
                    RenderValueInput<InputText, string>(builder, 0, Loc[field.FieldName], value.UdefValueString, newValue => value.UdefValueString = newValue, () => value.UdefValueString);
                    RenderValidationMessage(builder, 1, () => companyUdefValues.String01);
                    RenderLabel(builder, 2, Loc[field.FieldName]);
                }
                else
                {
                    // Combo box over string items. The definition's AllowFreeText is passed as
                    // AllowCustom, which decides whether values outside the list are accepted.
                    builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<string, string>>(3);
                    // When comboCssClass is null, CssClass isn't set and the component keeps its
                    // default.
                    if (comboCssClass != null)
                    {
                        builder.AddAttribute(4, "CssClass", comboCssClass);
                    }
                    builder.AddAttribute(5, "PopupWidth", "300px");
                    builder.AddAttribute(6, "Placeholder", comboPlaceholder);
                    builder.AddAttribute(7, "Autofill", true);
                    builder.AddAttribute(8, "DataSource", (IEnumerable<string>)GetUdefListValues(field.FieldList));
                    builder.AddAttribute(9, "AllowCustom", field.AllowFreeText);
                    builder.AddAttribute(10, "Value", value.UdefValueString);
                    builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, newValue => value.UdefValueString = newValue));
                    builder.AddAttribute(12, "ValueExpression", (Expression<Func<string>>)(() => value.UdefValueString));
                    // Field settings and an empty templates component are passed as the combo
                    // box's child content.
                    builder.AddAttribute(13, "ChildContent", (RenderFragment)(settings =>
                    {
                        settings.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxFieldSettings>(0);
                        settings.AddAttribute(1, "Text", "name");
                        settings.AddAttribute(2, "Value", "string");
                        settings.CloseComponent();
                        settings.OpenComponent<Syncfusion.Blazor.DropDowns.ComboBoxTemplates<string>>(3);
                        settings.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.OpenElement(14, "label");
                    builder.AddContent(15, (string)Loc[field.FieldName]);
                    builder.CloseElement();
                }
            }
            else if (field.FieldType.StartsWith("Int"))
            {
                // InputNumber over int? leaves a cleared input as null, so ValidSubmit's int
                // branch doesn't write it.
                RenderValueInput<InputNumber<int?>, int?>(builder, 16, Loc[field.FieldName], value.UdefValueInt, newValue => value.UdefValueInt = newValue, () => value.UdefValueInt);
                RenderValidationMessage(builder, 17, () => companyUdefValues.Int01);
                RenderLabel(builder, 18, Loc[field.FieldName]);
            }
            else if (field.FieldType.StartsWith("Float"))
            {
                // Bound as double?; ValidSubmit narrows it to Single when writing it into the
                // record.
                RenderValueInput<InputNumber<double?>, double?>(builder, 19, Loc[field.FieldName], value.UdefValueFloat, newValue => value.UdefValueFloat = newValue, () => value.UdefValueFloat);
                RenderValidationMessage(builder, 20, () => companyUdefValues.Float01);
                RenderLabel(builder, 21, Loc[field.FieldName]);
            }
            else if (field.FieldType.StartsWith("Datetime"))
            {
                // InputDate binds a nullable DateTime, so an empty date stays null.
                RenderValueInput<InputDate<DateTime?>, DateTime?>(builder, 22, Loc[field.FieldName], value.UdefValueDateTime, newValue => value.UdefValueDateTime = newValue, () => value.UdefValueDateTime);
                RenderValidationMessage(builder, 23, () => companyUdefValues.Datetime01);
                RenderLabel(builder, 24, Loc[field.FieldName]);
            }
            builder.CloseRegion();
        }

        /// <summary>
        /// Shared floating-label text input: an InputText, its label and its validation message
        /// inside one wrapper div. It opens its own region, so each caller passes a single sequence
        /// number. An optional onBlur handler is attached to the input's blur event.
        /// </summary>
        private void RenderTextInput(RenderTreeBuilder builder, int sequence, string labelKey, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression, Func<Task>? onBlur = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputText>(2);
            if (onBlur != null)
            {
                // Only attached when onBlur is given; here that is the basic section's Zip and
                // City fields.
                builder.AddAttribute(3, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, onBlur));
            }
            builder.AddAttribute(4, "class", "form-control");
            builder.AddAttribute(5, "placeholder", (string)Loc[labelKey]);
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            RenderLabel(builder, 9, Loc[labelKey]);
            RenderValidationMessage(builder, 10, valueExpression);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same layout as RenderTextInput, but with a four-row InputTextArea, a CSS class chosen by
        /// the caller and no blur handler.
        /// </summary>
        private void RenderTextArea(RenderTreeBuilder builder, int sequence, string cssClass, string labelKey, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputTextArea>(2);
            builder.AddAttribute(3, "rows", "4");
            builder.AddAttribute(4, "class", cssClass);
            builder.AddAttribute(5, "placeholder", (string)Loc[labelKey]);
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            RenderLabel(builder, 9, Loc[labelKey]);
            RenderValidationMessage(builder, 10, valueExpression);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Country dropdown built from CountryCache, with a leading "Select Country" option that
        /// has an empty value. Each option's value is the country's ID, and the bound string
        /// receives it when an option is chosen.
        /// </summary>
        private void RenderCountrySelect(RenderTreeBuilder builder, int sequence, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputSelect<string>>(2);
            builder.AddAttribute(3, "id", "country");
            builder.AddAttribute(4, "class", "select2 form-select");
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(options =>
            {
                options.AddMarkupContent(0, "<option value>Select Country</option>");
                // If the cache is still null, only the placeholder option is shown.
                if (appData.CountryCache != null)
                {
                    foreach (Country country in appData.CountryCache)
                    {
                        options.OpenElement(1, "option");
                        options.AddAttribute(2, "value", country.ID);
                        options.AddContent(3, country.CountryName);
                        options.CloseElement();
                    }
                }
            }));
            builder.CloseComponent();
            builder.OpenElement(9, "label");
            builder.AddAttribute(10, "for", "country");
            builder.AddAttribute(11, "class", "control-label control-label-narrow");
            builder.AddContent(12, (string)Loc["Country"]);
            builder.CloseElement();
            RenderValidationMessage(builder, 13, valueExpression);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Guid? dropdown of relations from RelationsCache, with the label tied to the select
        /// through the id given by the caller. Unlike the country select, it has no empty first
        /// option.
        /// </summary>
        private void RenderRelationSelect(RenderTreeBuilder builder, int sequence, string id, string labelKey, Guid? value, Action<Guid?> valueChanged, Expression<Func<Guid?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputSelect<Guid?>>(2);
            builder.AddAttribute(3, "id", id);
            builder.AddAttribute(4, "class", "select2 form-select");
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, valueChanged));
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(options =>
            {
                if (appData.RelationsCache != null)
                {
                    foreach (Relation relation in appData.RelationsCache)
                    {
                        options.OpenElement(0, "option");
                        // The relation ID becomes the option value; InputSelect<Guid?> parses it
                        // back into a Guid when the selection changes.
                        options.AddAttribute(1, "value", (object)relation.Id);
                        options.AddContent(2, relation.Name);
                        options.CloseElement();
                    }
                }
            }));
            builder.CloseComponent();
            builder.OpenElement(9, "label");
            builder.AddAttribute(10, "for", id);
            builder.AddAttribute(11, "class", "control-label control-label-narrow");
            builder.AddContent(12, (string)Loc[labelKey]);
            builder.CloseElement();
            RenderValidationMessage(builder, 13, valueExpression);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Generic input for a single component that takes Value, ValueChanged and ValueExpression
        /// for TValue, for example InputNumber&lt;int?&gt; with int?. TComponent and TValue must
        /// match, because the parameters are set by name with no type check at compile time.
        /// </summary>
        private void RenderValueInput<TComponent, TValue>(RenderTreeBuilder builder, int sequence, string placeholder, TValue value, Action<TValue> valueChanged, Expression<Func<TValue>> valueExpression) where TComponent : IComponent
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TComponent>(0);
            builder.AddAttribute(1, "class", "form-control");
            builder.AddAttribute(2, "placeholder", placeholder);
            builder.AddAttribute(3, "Value", value);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<TValue>(this, valueChanged));
            builder.AddAttribute(5, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Label with the narrow style and no "for" attribute, unlike the Name, Country and
        /// relation labels.
        /// </summary>
        private static void RenderLabel(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "control-label control-label-narrow");
            builder.AddContent(2, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows validation messages for the field named by the expression. It relies on the
        /// EditContext cascaded by EditForm, so it only works inside the form.
        /// </summary>
        private static void RenderValidationMessage<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<T>>(0);
            builder.AddAttribute(1, "For", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
