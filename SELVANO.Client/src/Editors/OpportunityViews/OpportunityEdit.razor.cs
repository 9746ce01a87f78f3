/*
 * Loads one opportunity, or builds a blank one with default values when the route id is "new", and
 * lets the user edit, save or delete it along with its row of user-defined ("udef") values.
 * OnInitializedAsync fetches lookup data (currencies, the default price list, sales stages and
 * custom field definitions). It also makes sure a udef row exists on the server before the form is
 * used: it creates one for a new record, or when fetching one for an existing record throws.
 * BuildRenderTree and BuildFormContent build the form by hand, using AddBinding,
 * AddValidationMessage, AddLabel and RenderCustomField for repeated pieces, each of which takes a
 * fixed block of sequence numbers. On submit, ValidSubmit copies edited udef values into the udef
 * object by reflection, writes that row, then saves the opportunity and navigates away. Caches,
 * page history, the current CRM context and sequence settings are shared through the injected
 * AppData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Shared.Models;
using SELVANO.Client.Services;
using Syncfusion.Blazor.RichTextEditor;
using SELVANO.Client.Pages.Selectors;
using BlazorDialog;
using Syncfusion.Blazor.Popups;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Reflection;
using Syncfusion.Blazor.DropDowns;
using Microsoft.AspNetCore.Components.Forms;
using System.Net.Http;

namespace SELVANO.Client.Pages.Editors.OpportunityViews
{
    /// <summary>
    /// Lets you add and edit opportunities
    /// </summary>
    [Route("/opportunity/edit/{OpportunityId}")]
    public class OpportunityEdit : ComponentBase
    {
        /// <summary>
        /// The identifier for the entity being 
        /// viewed or edited (new for new blank entity)
        /// </summary>
        [Parameter] public string OpportunityId { get; set; }

        /// <summary>
        /// Used only in OnAfterRenderAsync, to move focus to the name input through a JavaScript
        /// function.
        /// </summary>
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// Resolves labels, placeholders and dialog texts, and also custom field names used as
        /// keys. With IStringLocalizer, a key that has no entry comes back as the key text itself,
        /// so an untranslated field name still shows.
        /// </summary>
        [Inject] // localisation
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        /// <summary>
        /// A syncfusion message dialog
        /// </summary>
        [Inject]
        SfDialogService dialogService { get; set; }

        /// <summary>
        /// Points the browser at another page
        /// </summary>
        [Inject]
        private NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Shared across pages. It supplies the sales stage and reason caches, custom lists, page
        /// history, the current company/contact/project context, the sequence settings and the
        /// current employee, all of which this page reads or fills.
        /// </summary>
        [Inject] //application wide services and data for the component
        private AppData appData { get; set; }
        /// <summary>
        /// Oppotunity data from the caltato database
        /// </summary>
        Opportunity opportunity = new();
        /// <summary>
        /// http client - used to make web api calls to the server
        /// </summary>
        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// List of user defined fields for this table
        /// </summary>
        List<CustomFields> OpportunityCustomFields;
        /// <summary>
        /// The actual udef values
        /// </summary>
        OpportunityUdef opportunityUdefValues;
        /// <summary>
        /// Custom fields with their actual values for binding to the UI
        /// </summary>
        List<Field> opportunityCustomFieldsWithValues;
        /// <summary>
        /// A single udef field
        /// </summary>
        readonly Field fields = new();
        /// <summary>
        /// A list of currencies in caltato
        /// </summary>
        private List<Currency> currency;
        /// <summary>
        /// The default pricelist for this enterprise
        /// </summary>
        private Pricelist defaultpricelist;
        /// <summary>
        /// Used to pick a company
        /// </summary>
        CompanyPick companyPick;
        /// <summary>
        ///  Used to pick a contact
        /// </summary>
        ContactPick contactPick;
        /// <summary>
        /// Used to pick a project
        /// </summary>
        ProjectPick projectPick;
        /// <summary>
        /// Captured during rendering from the SfTooltip next to the close date field, so
        /// OnStageClose can close the stage description tooltip when the stage dropdown closes.
        /// </summary>
        SfTooltip TooltipObj;
        /// <summary>
        /// The identifier of a newly added opportunity
        /// </summary>
        Guid guid;

        /// <summary>
        /// Runs when the component is initialized
        /// </summary>
        /// <returns></returns>
        protected async override Task OnInitializedAsync()
        {
            // fetch currencies
            currency = await Http.GetFromJsonAsync<List<Currency>>("api/currencies");
           

            // fetch pricelists
            defaultpricelist = await Http.GetFromJsonAsync<Pricelist>("api/pricelists/getdefaultpricelist");


            // The stage list is cached in AppData, so only the first page that finds it null
            // requests it. Later visits reuse the cached array without a request. The creation
            // defaults and the stage combo's DataSource read it from here.
            if (appData.SalesModelStageCache == null)
            {
                // Stages are needed before the "new" branch below, which takes its default stage
                // and weight from this array.
                appData.SalesModelStageCache = await Http.GetFromJsonAsync<SalesModelStage[]>("api/salesmodelstages");
            }
            
            // fetch udefs
            opportunityCustomFieldsWithValues = new List<Field>();
            // Every custom field definition is fetched, and only the ones for this table are kept
            // below. If the response is null, OpportunityCustomFields stays null, and
            // BuildFormContent checks for that before drawing the extra fields.
            CustomFields[] _sCustomFields = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");

            if (_sCustomFields != null)
            {
                // Keeps only definitions whose FieldPlacement equals this exact literal, so fields
                // placed on other tables do not appear on this form.
                OpportunityCustomFields = _sCustomFields.Where(field => field.FieldPlacement == "Salgsmulighed").ToList();
            }

            // opportunity
            if (OpportunityId != "new")
            {
                // fetch udef values
                try {
                    // GetFromJsonAsync throws when the server returns a non-success status. A
                    // missing udef row therefore falls into the catch below, where a blank row is
                    // created and fetched again.
                    OpportunityUdef? __opportunityUdefValues = await Http.GetFromJsonAsync<OpportunityUdef?>("api/opportunityUdef/" + OpportunityId);
                    // A null body leaves opportunityCustomFieldsWithValues as the empty list made
                    // above, so no custom field values are bound.
                    if(__opportunityUdefValues != null)
                    {
                        // The fetched object is kept because ValidSubmit writes edited values back
                        // into it by reflection and then sends it to the server.
                        opportunityUdefValues = __opportunityUdefValues;
                        // Pairs each definition with its stored value so the form can bind to a
                        // Field per custom field. The result is what RenderCustomField edits and
                        // what ValidSubmit reads back.
                        opportunityCustomFieldsWithValues = fields.GetUdefValues<OpportunityUdef>(opportunityUdefValues,OpportunityCustomFields);
                    }
                }
                catch {
                    // no udef values exist for this record, create them
                    OpportunityUdef _opportunityUdefValues = new()
                    {
                        OpportunityId = Guid.Parse(OpportunityId),
                    };
                    // Only the OpportunityId is set, so the server receives a row with no values
                    // for this opportunity. The result is not checked; the GET that follows
                    // decides whether values get bound.
                    await Http.PostAsJsonAsync("api/opportunityUdef", _opportunityUdefValues);
                    // fetch udef values
                    OpportunityUdef? __opportunityUdefValues = await Http.GetFromJsonAsync<OpportunityUdef?>("api/opportunityUdef/" + OpportunityId);
                    // Same handling as in the try block: values are bound only when the second
                    // fetch returns a non-null row.
                    if(__opportunityUdefValues != null)
                    {
                        opportunityUdefValues = __opportunityUdefValues;
                        opportunityCustomFieldsWithValues = fields.GetUdefValues<OpportunityUdef>(opportunityUdefValues,OpportunityCustomFields);
                    }
                }

                
                // The record is fetched after the udef handling, so the udef row exists (or has
                // been requested) before the opportunity form is filled. The id is put between
                // braces in the request path exactly as written.
                Opportunity? _opportunity = await Http.GetFromJsonAsync<Opportunity>("/api/opportunities/{" + OpportunityId + "}");
                opportunity = _opportunity;

                // Only existing records are added to the history. After saving, ValidSubmit
                // navigates to GetGoBackPage, and a delete pops an entry before doing the same.
                appData.AddPageToHistory(navigationManager.Uri);
            }

            // add the new opportunity
            if (OpportunityId == "new")
            {
                // A new record gets its ID on the client at once so a udef row can be created for
                // it before the opportunity itself is saved.
                opportunity = new Opportunity();
                opportunity.ID = Guid.NewGuid();

                // When the sequence setting is on, the opportunity number is requested from the
                // server instead of being typed.
                if (appData.UseSequence.UseInOpportunity)
                {
                    // get next sequence
                    Command myCommand = new();
                    // The generic commands endpoint is given a command id and the table name in
                    // Parameters, with an empty body.
                    myCommand.CommandId = "getnextsequence";
                    myCommand.Body = "";
                    myCommand.Parameters = "opportunity";
                    var response = await Http.PostAsJsonAsync("api/commands", myCommand);

                    // The response body is used as the number exactly as read. On a failed request
                    // the number stays unset, and the user can only enter one when
                    // AllowEditOpportunitySeq shows the number field.
                    if (response.IsSuccessStatusCode)
                        opportunity.OpportunityNumber = await response.Content.ReadAsStringAsync();
                }

                // Requires at least one currency flagged IsBase. The same entry supplies both the
                // Currency1 value bound to the currency combo and the navigation object.
                opportunity.Currency = currency.Find(c => c.IsBase.Equals(true)).Currency1;
                opportunity.CurrencyNavigation = currency.Find(c => c.IsBase.Equals(true));

                // The default price list fetched above becomes both the id and the navigation
                // object, so PricelistPick can show its Identifier at once.
                opportunity.Pricelist = defaultpricelist.ID;
                opportunity.PricelistNavigation = defaultpricelist;

                // Takes the first stage shown in the pipeline chart as the default stage and
                // copies its weight, so the weight matches the stage that is shown. This requires
                // at least one such stage with a Weight value.
                opportunity.SalesStage = appData.SalesModelStageCache.FirstOrDefault(s => s.InPipelineChart.Equals(true)).ID;
                opportunity.Weight = appData.SalesModelStageCache.FirstOrDefault(s => s.InPipelineChart.Equals(true)).Weight.Value;
                

                // Kept separately so the udef creation below, and its follow-up fetch, use the
                // same id as the opportunity.
                guid = opportunity.ID;
                

                // Each of company, contact and project is filled from the current CRM context only
                // when that part is set, with both the id and the navigation object so the pickers
                // show a name.
                if (appData.crmContext.company != null)
                {
                    opportunity.Company = appData.crmContext.company.ID;
                    opportunity.CompanyNavigation = appData.crmContext.company;
                }
                if (appData.crmContext.contact != null)
                {
                    opportunity.Contact = appData.crmContext.contact.ID;
                    opportunity.ContactNavigation = appData.crmContext.contact;
                }
                if (appData.crmContext.project != null)
                {
                    opportunity.Project = appData.crmContext.project.ID;
                    opportunity.ProjectNavigation = appData.crmContext.project;
                }

                // For a new record the udef row is always created here, before the opportunity is
                // saved. Because of this, the PUT in ValidSubmit can normally update an existing
                // row.
                OpportunityUdef _opportunityUdefValues = new()
                {
                    OpportunityId = guid
                };
                await Http.PostAsJsonAsync("api/opportunityUdef", _opportunityUdefValues);

                // fetch udef values
                OpportunityUdef? __opportunityUdefValues = await Http.GetFromJsonAsync<OpportunityUdef?>("api/opportunityUdef/" + guid.ToString());
                // As for existing records, values are bound only if the created row can be read
                // back.
                if(__opportunityUdefValues != null)
                {
                    opportunityUdefValues = __opportunityUdefValues;
                    opportunityCustomFieldsWithValues = fields.GetUdefValues<OpportunityUdef>(opportunityUdefValues,OpportunityCustomFields);
                }
                

                // The signed-in employee becomes the key account manager, and the close date
                // defaults to the current local date and time.
                opportunity.KAM = appData.CurrentEmployee.ID;
                opportunity.KAMNavigation = appData.CurrentEmployee;
                opportunity.CloseDate = DateTime.Now;

            }

            // Written to the browser console once loading has finished.
            Console.WriteLine("Finish loading sales...");

        }

        /// <summary>
        /// Runs when the component is rendered. Focuses to the opportunity name after rendering
        /// </summary>
        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            // Only on the first render, so later re-renders, such as after a dropdown change, do
            // not pull focus back to the name.
            if (firstRender)
            {
                // "opportunityname" is the id given to the name InputText in BuildFormContent.
                // Changing either one breaks the autofocus.
                await JSRuntime.InvokeVoidAsync("focusElement", "opportunityname");
            }
        }

        /// <summary>
        /// Returns a list of strings containing the list items for user defined lists (combo box)
        /// </summary>
        /// <param name="listname"></param>
        /// <returns></returns>
        protected List<string> GetUdefListValues(string listname)
        {
            // Returns the item names of the custom list with this name, in stored order, or an
            // empty list when AppData has no list by that name. RenderCustomField calls it for
            // list-bound string fields each time the form renders, so the JSON is deserialized
            // again every time.
            List<string> listvalues = new();
            List<CustomListItem> CustomListItems = new();

            CustomLists customList = new();
            // The first list with a matching name wins. Names are compared with ==, which is case
            // sensitive.
            customList = appData.CustomLists.FirstOrDefault(u => u.ListName == listname);
            if (customList != null)
            {
                // ListValues holds a JSON array of list items. Only each item's Itemname is
                // returned, so a JSON array of two items gives a two-string list.
                CustomListItems = JsonConvert.DeserializeObject<List<CustomListItem>>(customList.ListValues);
                foreach (CustomListItem cli in CustomListItems)
                {
                    listvalues.Add(cli.Itemname);
                }
            }

            return listvalues;
        }

        #region Add methods

        /// <summary>
        /// User clicks the Save button
        /// </summary>
        /// <returns></returns>
        protected async Task ValidSubmit()
        {
            // Switches the Save button to a spinner. The render after the first await below shows
            // it while the requests run.
            IsLoadingSave = true;

            // update the udef fields in case they were set
            foreach (var field in opportunityCustomFieldsWithValues)
            {
                // UdefFieldType names the property on OpportunityUdef that stores this field. A
                // name with no matching property is skipped, leaving that field unsaved.
                PropertyInfo propertyInfo = opportunityUdefValues.GetType().GetProperty(field.UdefFieldType);
                if(propertyInfo != null)
                {
                    // Empty string-type fields are stored as "" rather than null. That also sends
                    // them into the string branch below, so a cleared text field overwrites the
                    // old value.
                    if (field.UdefFieldType.StartsWith("Str") && String.IsNullOrEmpty(field.UdefValueString))
                    {
                        field.UdefValueString = "";
                    }
                    // Only the first kind of value found is written, checked in the order string,
                    // int, float, date. A field whose values are all null leaves the property
                    // unchanged. For example, a field named "String01" holding "Blue" sets
                    // String01 to "Blue".
                    if(field.UdefValueString != null)
                    {
                        propertyInfo.SetValue(opportunityUdefValues, field.UdefValueString);
                    }
                    else if (field.UdefValueInt.HasValue)
                    {
                        propertyInfo.SetValue(opportunityUdefValues, field.UdefValueInt);
                    }
                    else if (field.UdefValueFloat.HasValue)
                    {
                        // PropertyInfo.SetValue does not convert between numeric types, so the
                        // value is narrowed to float to match the type this code stores. As a
                        // float, 2.125 stays exact, while 0.1 becomes the nearest float.
                        propertyInfo.SetValue(opportunityUdefValues, (float)field.UdefValueFloat);
                    }
                    else if (field.UdefValueDateTime.HasValue)
                    {
                        propertyInfo.SetValue(opportunityUdefValues, field.UdefValueDateTime.Value);
                    }
                }

            }

            // update udef values in case they were changed
            if (!(await Http.PutAsJsonAsync<OpportunityUdef>("/api/opportunityudef/" + opportunity.ID.ToString(), opportunityUdefValues)).IsSuccessStatusCode)
                await Http.PostAsJsonAsync("/api/opportunityudef", opportunityUdefValues);;

            // At this point the udef row has been updated by PUT, or created by POST if the PUT
            // failed. The opportunity itself is saved second, with PUT for existing records and
            // POST for new ones.
            if (OpportunityId != "new")
            {
                // The status of the update is not read. The user is sent back to the page recorded
                // in AppData's history either way.
                await Http.PutAsJsonAsync($"/api/opportunities/{opportunity.ID}", opportunity);
                navigationManager.NavigateTo(appData.GetGoBackPage());
            }
            else
            {
                var url = "api/opportunities";
                // For a new record, the body is read before the status is checked, so it is
                // available whichever way the request went.
                HttpResponseMessage response = await Http.PostAsJsonAsync(url, opportunity);
                string stringId = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // remove "" from stringId
                    stringId = stringId.Replace("\"", "");
                    // The server returns the new id as a JSON string, so the quotes are removed
                    // before parsing. A body that is not a GUID after this makes the Guid
                    // constructor throw.
                    Guid newId = new Guid(stringId);

                    // Go to view page for new opportunity
                    navigationManager.NavigateTo("opportunity/view/" + newId.ToString());
                }
                else
                    navigationManager.NavigateTo("/");
            }

            // Reached only after NavigateTo has been called, so the reset matters only if this
            // component is still shown afterwards.
            IsLoadingSave = false;
        }

        #endregion
        #region Toggle methods

        /// <summary>
        /// Triggered when the sales stage has changed
        /// </summary>
        /// <param name="args"></param>
        public void OnStageChange(Syncfusion.Blazor.DropDowns.ChangeEventArgs<Guid?, SalesModelStage> args)
        {
            // ItemData is null when the combo is cleared. In that case weight and lost flag are
            // left as they were.
            if (args.ItemData != null)
            {
                // The stage's own weight replaces the current weight, so picking a stage
                // overwrites any weight typed before. Stages with no weight leave it unchanged.
                if (args.ItemData.Weight.HasValue)
                {
                    opportunity.Weight = args.ItemData.Weight.Value;
                }

                // A stage marked as lost sets Lost but not Closed. Because of this, the
                // lost-reason combo stays hidden until Closed is also ticked.
                if (args.ItemData.EqualsLost == true)
                {
                    opportunity.Lost = true;
                }
            }
        }

        /// <summary>
        /// Triggered when the closing a sale is toggled / changed
        /// If the opportunity is not lost, then the weight is set to 0,1
        /// </summary>
        /// <param name="args"></param>
        private void OnClosedValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            // Ticking Closed on an opportunity that is not lost sets the weight to 0.1, which the
            // P0-formatted weight box shows as 10%. Unticking changes nothing.
            if (args.Checked && opportunity.Lost == false)
            {
                opportunity.Weight = (decimal)0.1;
            }
        }

        /// <summary>
        /// Triggered when losing a sale is toggled / changed
        /// If the opportunity is lost, then the weight is set to 0, and the opportunity is closed
        /// </summary>
        /// <param name="args"></param>
        private void OnLostValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            // Only ticking Lost has an effect. Unticking leaves Weight at 0 and Closed set.
            if (args.Checked == true)
            {
                opportunity.Weight = 0;
                opportunity.Closed = true;
            }
        }
        /// <summary>
        /// Set when the stage popup opens.
        /// </summary>
        public bool isOpen { get; set; }
        public void OnStageOpen(Syncfusion.Blazor.DropDowns.PopupEventArgs args)
        {
            
            isOpen = true;
        }

        public void OnStageClose(Syncfusion.Blazor.DropDowns.PopupEventArgs args)
        {
            
           // Closes the stage description tooltip so it does not stay on screen once the list is
           // closed.
           TooltipObj.CloseAsync();

        }
        #endregion
        #region Delete methods

        /// <summary>
        /// Deletes the opportunity, prompting the user first
        /// </summary>
        /// <returns></returns>
        protected async Task deleteOpportunity()
        {
            // The route id is never empty on this page, so the check always passes. The Delete
            // button is rendered only for existing records.
            if (OpportunityId != "")
            {
                // Stays null, and so allows deletion, when the quote lookup fails, returns a
                // non-success status or returns an object with an empty ID.
                Quote? quote = null;

                try
                {
                    // Asks the server for a quote linked to this opportunity. Only the response
                    // status and the returned object's ID are used.
                    var response = await Http.GetAsync($"api/quotes/byopportunity/{OpportunityId}");
                    if (response.IsSuccessStatusCode)
                    {
                        quote = await response.Content.ReadFromJsonAsync<Quote>();
                        // A null body or an all-empty ID is treated as "no quote", so deletion can
                        // go ahead.
                        if (quote == null || quote.ID == Guid.Empty)
                        {
                            // No quote was found, so allow deletion
                            quote = null;
                        }
                    }
                }
                catch (HttpRequestException ex)
                {
                    // A network error is only written to the console. Because quote is still null,
                    // deletion is then offered.
                    Console.WriteLine("An error occurred while fetching the quote: " + ex.Message);
                }

               

                // An opportunity with a quote is never deleted here. The user is told to remove
                // the quotes first.
                if (quote != null)
                {
                    await dialogService.AlertAsync(Loc["There are Quotes on this sale. Please delete them and try again."]);
                }else
                {
                    // The confirm text is the localized question followed by the opportunity name
                    // in quotes. Nothing is deleted unless the user confirms.
                    if (await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + opportunity.Name + "'?"))
                    {
                        await Http.DeleteAsync("/api/opportunities/" + OpportunityId);

                        // go back  // pop one off the return stack as we're deleting one:
                        appData.PopBackPage();
                        // Navigates to the page left after the pop, so the user does not return to
                        // the deleted record.
                        navigationManager.NavigateTo(appData.GetGoBackPage());
                    }
                     
                }

            }
        }

         #endregion
        #region Exit methods

        /// <summary>
        /// Goes back to the list of opportunities
        /// </summary>
        private void cancel()
        {
            // Always goes to the opportunity list without saving, unlike save and delete, which
            // use the page history.
            navigationManager.NavigateTo("/opportunity/browse");
        }
        #region Variables
        /// <summary>
        /// Read by the render code to swap the Save text for a spinner.
        /// </summary>
        bool IsLoadingSave = false;
        /// <summary>
        /// Gives both multiline text boxes a height of 12 rows.
        /// </summary>
        private Dictionary<string, object>? htmlAttribute = new Dictionary<string, object>() { { "rows", "12" } };
        #endregion
       

        #endregion
        #region Render methods

        /// <summary>
        /// Builds the page layout
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The first frame on the page. The form and the style block follow it.
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "content-wrapper");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container-xxl flex-grow-1 container-p-y");
            // The heading depends on the route id: "Add" for new records, and "Edit:" followed by
            // the name for existing ones. The two branches use different sequence numbers.
            if (OpportunityId == "new")
            {
                builder.AddMarkupContent(6, "<h4 class=\"py-0 mb-3\"><span class=\"text-muted fw-light\">Opportunity /</span> Add</h4>");
            }
            else
            {
                builder.AddMarkupContent(7, "<h4 class=\"py-0 mb-3\">Edit:&nbsp</h4>");
                // The number appears in the heading only when sequences are used for
                // opportunities.
                if (appData.UseSequence.UseInOpportunity)
                {
                    builder.OpenElement(8, "h4");
                    builder.AddAttribute(9, "class", "py-0 mb-3");
                    builder.AddContent(10, opportunity.OpportunityNumber);
                    builder.AddMarkupContent(11, "&nbsp ");
                    builder.AddContent(12, opportunity.Name);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(13, "h4");
                    builder.AddAttribute(14, "class", "py-0 mb-3");
                    builder.AddContent(15, opportunity.Name);
                    builder.CloseElement();
                }
            }
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-md-12");
            // EditForm uses opportunity as its model. OnValidSubmit runs ValidSubmit only after
            // the form's validation passes.
            builder.OpenComponent<EditForm>(20);
            builder.AddAttribute(21, "Model", opportunity);
            builder.AddAttribute(22, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext passed in is not used. BuildFormContent is given as the child
            // content, so the whole form body is built there.
            builder.AddAttribute(23, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // These sequence numbers continue after the highest one used in BuildFormContent
            // (619).
            builder.AddMarkupContent(620, "\n\n");
            builder.AddMarkupContent(621, "<style>\n\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n</style>");
        }

        /// <summary>
        /// Builds the content of the edit form
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Lets the form validate opportunity against its data annotations. The
            // ValidationMessage components placed after each input show the errors for that field.
            builder.OpenComponent<DataAnnotationsValidator>(24);
            builder.CloseComponent();
            builder.AddMarkupContent(25, "\n");

            // basic information
            builder.OpenElement(26, "div");
            // First card: a Bootstrap accordion holding the main opportunity fields.
            builder.AddAttribute(27, "class", "card mb-4");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "accordion");
            builder.AddAttribute(30, "id", "divBasicInfoAccordionParent");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "accordion-item active");
            // The button toggles the collapse panel with id divBasicInfoAccordion, which starts
            // open because its classes include "show".
            builder.AddMarkupContent(33, "<button type=\"button\" class=\"accordion-button\" data-bs-toggle=\"collapse\" data-bs-target=\"#divBasicInfoAccordion\" aria-expanded=\"true\" aria-controls=\"divBasicInfoAccordion\"></button>\n");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "id", "divBasicInfoAccordion");
            builder.AddAttribute(36, "class", "accordion-collapse collapse show");
            builder.AddAttribute(37, "data-bs-parent", "#divBasicInfoAccordionParent");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "accordion-body pt-0");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "card-body pt-0 mt-0");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "row mt-0");

            // name
            builder.OpenElement(44, "div");
            // Name field. It is a floating-label input, and the label comes after the input.
            builder.AddAttribute(45, "class", "col-md-6 pb-3");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputText>(48);
            // This id is the target of the autofocus call in OnAfterRenderAsync.
            builder.AddAttribute(49, "id", "opportunityname");
            builder.AddAttribute(50, "class", "form-control");
            builder.AddAttribute(51, "placeholder", (string)Loc["Opportunity Name"]);
            // AddBinding uses three sequence numbers (52 to 54), so the next frame starts at 55.
            AddBinding(builder, 52, "Value", opportunity.Name, __value => opportunity.Name = __value, () => opportunity.Name);
            builder.CloseComponent();
            builder.AddMarkupContent(55, "\n");
            builder.OpenElement(56, "label");
            builder.AddAttribute(57, "for", "opportunityname");
            builder.AddAttribute(58, "class", "control-label control-label-narrow");
            builder.AddContent(59, (string)Loc["Opportunity Name"]);
            builder.CloseElement();
            builder.AddMarkupContent(60, "\n");
            AddValidationMessage(builder, 61, () => opportunity.Name);
            builder.CloseElement();
            builder.CloseElement();

            // number
            if (appData.UseSequence.AllowEditOpportunitySeq)
            {
                // The number field is shown only when AllowEditOpportunitySeq is set. Otherwise a
                // sequence-assigned number can be seen only in the heading. Frames 63 to 80 exist
                // only when this branch runs.
                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "col-md-6 pb-3");
                builder.OpenElement(65, "div");
                builder.AddAttribute(66, "class", "form-floating form-floating-outline");
                builder.OpenComponent<InputText>(67);
                builder.AddAttribute(68, "id", "OpportunityNumber");
                builder.AddAttribute(69, "class", "form-control");
                builder.AddAttribute(70, "placeholder", (string)Loc["Opportunity Number"]);
                AddBinding(builder, 71, "Value", opportunity.OpportunityNumber, __value => opportunity.OpportunityNumber = __value, () => opportunity.OpportunityNumber);
                builder.CloseComponent();
                builder.AddMarkupContent(74, "\n");
                builder.OpenElement(75, "label");
                builder.AddAttribute(76, "for", "OpportunityNumber");
                builder.AddAttribute(77, "class", "control-label control-label-narrow");
                builder.AddContent(78, (string)Loc["Opportunity Number"]);
                builder.CloseElement();
                builder.AddMarkupContent(79, "\n");
                AddValidationMessage(builder, 80, () => opportunity.OpportunityNumber);
                builder.CloseElement();
                builder.CloseElement();
            }

            // company
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "col-md-6 pb-3");
            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "form-floating form-floating-outline");
            // The picker gets the company's display name from the navigation object and the id
            // from opportunity.Company. Its change callback writes back only the id.
            builder.OpenComponent<CompanyPick>(86);
            builder.AddAttribute(87, "CompanyName", opportunity.CompanyNavigation?.Name);
            builder.AddAttribute(88, "LabelName", (string)Loc["Company"]);
            builder.AddAttribute(89, "CompanyId", opportunity.Company);
            builder.AddAttribute(90, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, __value => opportunity.Company = __value));
            // Stores the rendered picker in companyPick when rendering.
            builder.AddComponentReferenceCapture(91, __value => companyPick = (CompanyPick)__value);
            builder.CloseComponent();
            builder.AddMarkupContent(92, "\n");
            AddValidationMessage(builder, 93, () => opportunity.Company);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(95, "\n");

            // contact
            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", "col-md-6 pb-3");
            builder.OpenElement(98, "div");
            builder.AddAttribute(99, "class", "form-floating form-floating-outline");
            // The contact picker is also given the company id and a callback that can change it,
            // so picking a contact may update opportunity.Company.
            builder.OpenComponent<ContactPick>(100);
            builder.AddAttribute(101, "LabelName", (string)Loc["Contact"]);
            builder.AddAttribute(102, "ContactName", opportunity.ContactNavigation?.FullName);
            builder.AddAttribute(103, "ContactId", opportunity.Contact);
            builder.AddAttribute(104, "ContactIdChanged", EventCallback.Factory.Create<Guid?>(this, __value => opportunity.Contact = __value));
            builder.AddAttribute(105, "CompanyId", opportunity.Company);
            builder.AddAttribute(106, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, __value => opportunity.Company = __value));
            builder.AddComponentReferenceCapture(107, __value => contactPick = (ContactPick)__value);
            builder.CloseComponent();
            builder.AddMarkupContent(108, "\n");
            AddValidationMessage(builder, 109, () => opportunity.Contact);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(111, "\n");

            // supplier
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "col-md-6 pb-3");
            builder.OpenElement(114, "div");
            builder.AddAttribute(115, "class", "form-floating form-floating-outline");
            // The supplier uses a company picker, bound to the Supplier id and showing the
            // SupplierNavigation name.
            builder.OpenComponent<CompanyPick>(116);
            builder.AddAttribute(117, "CompanyName", opportunity.SupplierNavigation?.Name);
            builder.AddAttribute(118, "LabelName", (string)Loc["Supplier"]);
            builder.AddAttribute(119, "CompanyId", opportunity.Supplier);
            builder.AddAttribute(120, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, __value => opportunity.Supplier = __value));
            // This capture also writes to companyPick, the same field as the company picker's
            // capture.
            builder.AddComponentReferenceCapture(121, __value => companyPick = (CompanyPick)__value);
            builder.CloseComponent();
            builder.AddMarkupContent(122, "\n");
            AddValidationMessage(builder, 123, () => opportunity.Supplier);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(125, "\n");

            // project
            builder.OpenElement(126, "div");
            builder.AddAttribute(127, "class", "col-md-6 pb-3");
            builder.OpenElement(128, "div");
            builder.AddAttribute(129, "class", "form-floating form-floating-outline");
            builder.OpenComponent<ProjectPick>(130);
            builder.AddAttribute(131, "LabelName", (string)Loc["Project"]);
            builder.AddAttribute(132, "ProjectName", opportunity.ProjectNavigation?.Name);
            builder.AddAttribute(133, "ProjectId", opportunity.Project);
            builder.AddAttribute(134, "ProjectIdChanged", EventCallback.Factory.Create<Guid?>(this, __value => opportunity.Project = __value));
            builder.AddComponentReferenceCapture(135, __value => projectPick = (ProjectPick)__value);
            builder.CloseComponent();
            builder.AddMarkupContent(136, "\n");
            AddValidationMessage(builder, 137, () => opportunity.Project);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(139, "\n");

            // key account manager
            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "col-md-6 pb-3");
            builder.OpenElement(142, "div");
            builder.AddAttribute(143, "class", "form-floating form-floating-outline");
            // The key account manager picker writes the chosen employee id to opportunity.KAM.
            builder.OpenComponent<EmployeePick>(144);
            builder.AddAttribute(145, "EmployeeFullName", opportunity.KAMNavigation?.FullName);
            builder.AddAttribute(146, "LabelName", (string)Loc["KAM"]);
            builder.AddAttribute(147, "EmployeeId", opportunity.KAM);
            builder.AddAttribute(148, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, __value => opportunity.KAM = __value));
            builder.CloseComponent();
            builder.AddMarkupContent(149, "\n");
            AddValidationMessage(builder, 150, () => opportunity.KAM);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(152, "\n");

            // currency
            builder.OpenElement(153, "div");
            builder.AddAttribute(154, "class", "col-md-2 pb-3");
            builder.OpenElement(155, "div");
            builder.AddAttribute(156, "class", "form-floating form-floating-outline");
            // The combo's Text and Value both use the Currency1 property, so the value bound to
            // opportunity.Currency is the same string shown in the list and set as the default in
            // OnInitializedAsync.
            builder.OpenComponent<SfComboBox<string, Currency>>(157);
            builder.AddAttribute(158, "CssClass", "select2 form-select");
            builder.AddAttribute(159, "PopupWidth", "100px");
            builder.AddAttribute(160, "Autofill", true);
            builder.AddAttribute(161, "DataSource", currency);
            AddBinding(builder, 162, "Value", opportunity.Currency, __value => opportunity.Currency = __value, () => opportunity.Currency);
            builder.AddAttribute(165, "ChildContent", (RenderFragment)(comboBuilder =>
            {
                comboBuilder.OpenComponent<ComboBoxFieldSettings>(166);
                comboBuilder.AddAttribute(167, "Text", "Currency1");
                comboBuilder.AddAttribute(168, "Value", "Currency1");
                comboBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(169, "\n");
            // AddLabel uses sequence numbers 170 to 172, so the next frame starts at 173.
            AddLabel(builder, 170, Loc["Currency"]);
            builder.AddMarkupContent(173, "\n");
            AddValidationMessage(builder, 174, () => opportunity.Currency);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(176, "\n");

            // price list
            builder.OpenElement(177, "div");
            builder.AddAttribute(178, "class", "col-md-4 pb-3");
            builder.OpenElement(179, "div");
            builder.AddAttribute(180, "class", "form-floating form-floating-outline");
            // The price list picker shows the price list's Identifier and writes the chosen id to
            // opportunity.Pricelist.
            builder.OpenComponent<PricelistPick>(181);
            builder.AddAttribute(182, "LabelName", (string)Loc["Price List"]);
            builder.AddAttribute(183, "PricelistName", opportunity.PricelistNavigation?.Identifier);
            builder.AddAttribute(184, "PricelistId", opportunity.Pricelist);
            builder.AddAttribute(185, "PricelistIdChanged", EventCallback.Factory.Create<Guid?>(this, __value => opportunity.Pricelist = __value));
            builder.CloseComponent();
            builder.AddMarkupContent(186, "\n");
            AddValidationMessage(builder, 187, () => opportunity.Pricelist);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(189, "\n");

            // close date
            builder.OpenElement(190, "div");
            builder.AddAttribute(191, "class", "col-md-6 pb-3");
            builder.OpenElement(192, "div");
            builder.AddAttribute(193, "class", "form-floating form-floating-outline");
            // Uses a non-nullable DateTime, matching opportunity.CloseDate, which is set to the
            // current time for new records.
            builder.OpenComponent<InputDate<DateTime>>(194);
            builder.AddAttribute(195, "class", "form-control");
            builder.AddAttribute(196, "placeholder", (string)Loc["CloseDate"]);
            AddBinding(builder, 197, "Value", opportunity.CloseDate, __value => opportunity.CloseDate = __value, () => opportunity.CloseDate);
            builder.CloseComponent();
            builder.AddMarkupContent(200, "\n");
            AddLabel(builder, 201, Loc["CloseDate"]);
            builder.AddMarkupContent(204, "\n");
            AddValidationMessage(builder, 205, () => opportunity.CloseDate);
            builder.AddMarkupContent(207, "\n\n");
            // Its Target selector matches the div with class "name" and a title that the stage
            // item template renders. Hovering a stage in the open list therefore shows that
            // stage's Description.
            builder.OpenComponent<SfTooltip>(208);
            builder.AddAttribute(209, "ID", "Tooltip");
            builder.AddAttribute(210, "Target", ".e-list-item .name[title]");
            builder.AddComponentReferenceCapture(211, __value => TooltipObj = (SfTooltip)__value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(212, "\n\n");

            // sales stage
            builder.OpenElement(213, "div");
            builder.AddAttribute(214, "class", "col-md-6 pb-3");
            builder.OpenElement(215, "div");
            builder.AddAttribute(216, "class", "form-floating form-floating-outline");
            // The stage combo lists the cached stages, displays Name and stores ID in
            // opportunity.SalesStage.
            builder.OpenComponent<SfComboBox<Guid?, SalesModelStage>>(217);
            builder.AddAttribute(218, "CssClass", "select2 form-select");
            builder.AddAttribute(219, "PopupWidth", "300px");
            builder.AddAttribute(220, "Autofill", true);
            builder.AddAttribute(221, "DataSource", appData.SalesModelStageCache);
            AddBinding(builder, 222, "Value", opportunity.SalesStage, __value => opportunity.SalesStage = __value, () => opportunity.SalesStage);
            builder.AddAttribute(225, "ChildContent", (RenderFragment)(comboBuilder =>
            {
                comboBuilder.OpenComponent<ComboBoxFieldSettings>(226);
                comboBuilder.AddAttribute(227, "Text", "Name");
                comboBuilder.AddAttribute(228, "Value", "ID");
                comboBuilder.CloseComponent();
                comboBuilder.AddMarkupContent(229, "\n");
                comboBuilder.OpenComponent<ComboBoxTemplates<SalesModelStage>>(230);
                // Each list item is rendered as a div with class "name" and a title set to the
                // stage description, which is what the tooltip above targets.
                comboBuilder.AddAttribute(231, "ItemTemplate", (RenderFragment<SalesModelStage>)(ComboContext => itemBuilder =>
                {
                    itemBuilder.OpenElement(232, "div");
                    itemBuilder.AddAttribute(233, "class", "name");
                    itemBuilder.AddAttribute(234, "title", ComboContext.Description);
                    itemBuilder.AddContent(235, ComboContext.Name);
                    itemBuilder.CloseElement();
                }));
                comboBuilder.CloseComponent();
                comboBuilder.AddMarkupContent(236, "\n");
                comboBuilder.OpenComponent<ComboBoxEvents<Guid?, SalesModelStage>>(237);
                // Choosing a stage runs OnStageChange, which copies the stage weight and may set
                // Lost. Opening and closing the popup run the open and close handlers.
                comboBuilder.AddAttribute(238, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<Guid?, SalesModelStage>>(this, OnStageChange));
                comboBuilder.AddAttribute(239, "Opened", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.PopupEventArgs>(this, OnStageOpen));
                comboBuilder.AddAttribute(240, "OnClose", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.PopupEventArgs>(this, OnStageClose));
                comboBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(241, "\n");
            AddLabel(builder, 242, Loc["Sales Stage"]);
            builder.AddMarkupContent(245, "\n");
            AddValidationMessage(builder, 246, () => opportunity.SalesStage);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(248, "\n");

            // weight
            builder.OpenElement(249, "div");
            builder.AddAttribute(250, "class", "col-md-6 pb-3");
            builder.OpenElement(251, "div");
            builder.AddAttribute(252, "class", "form-floating form-floating-outline");
            // Weight is a fraction from 0 to 1 in steps of 0.1, shown as a whole percentage. For
            // example, 0.35 displays as 35%.
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<decimal>>(253);
            builder.AddAttribute(254, "CssClass", "form-control");
            builder.AddAttribute(255, "Step", 0.1m);
            builder.AddAttribute(256, "Max", 1.0m);
            builder.AddAttribute(257, "Min", 0.0m);
            builder.AddAttribute(258, "Format", "P0");
            builder.AddAttribute(259, "Placeholder", (string)Loc["Weight"]);
            AddBinding(builder, 260, "Value", opportunity.Weight, __value => opportunity.Weight = __value, () => opportunity.Weight);
            builder.CloseComponent();
            builder.AddMarkupContent(263, "\n");
            AddLabel(builder, 264, Loc["Weight"]);
            builder.AddMarkupContent(267, "\n");
            AddValidationMessage(builder, 268, () => opportunity.Weight);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(270, "\n");

            // closed and lost
            builder.OpenElement(271, "div");
            builder.AddAttribute(272, "class", "col-md-6 pb-3");
            builder.OpenElement(273, "div");
            builder.AddAttribute(274, "class", "form-floating form-floating-outline");
            // The checkbox has both a two-way binding and a ValueChange handler. The handler
            // reacts only to ticking Closed.
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(275);
            builder.AddAttribute(276, "Label", (string)Loc["Closed"]);
            builder.AddAttribute(277, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, OnClosedValueChange));
            AddBinding(builder, 278, "Checked", opportunity.Closed, __value => opportunity.Closed = __value, () => opportunity.Closed);
            builder.CloseComponent();
            builder.AddMarkupContent(281, "\n");
            AddValidationMessage(builder, 282, () => opportunity.Closed);
            builder.AddMarkupContent(284, "\n");
            // Ticking Lost sets the weight to 0 and marks the opportunity closed through
            // OnLostValueChange.
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(285);
            builder.AddAttribute(286, "Label", (string)Loc["Lost"]);
            builder.AddAttribute(287, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, OnLostValueChange));
            AddBinding(builder, 288, "Checked", opportunity.Lost, __value => opportunity.Lost = __value, () => opportunity.Lost);
            builder.CloseComponent();
            builder.AddMarkupContent(291, "\n");
            AddValidationMessage(builder, 292, () => opportunity.Lost);
            builder.CloseElement();
            builder.CloseElement();

            // reason for winning
            if (opportunity.Closed && !opportunity.Lost)
            {
                // The accept reason appears only for a closed opportunity that is not lost. Its
                // options come from the AppData reason cache, and the chosen ID is stored in
                // AcceptReason.
                builder.OpenElement(294, "div");
                builder.AddAttribute(295, "class", "col-md-6 pb-3");
                builder.OpenElement(296, "div");
                builder.AddAttribute(297, "class", "form-floating form-floating-outline");
                builder.OpenComponent<SfComboBox<Guid?, OpportunityAcceptReason>>(298);
                builder.AddAttribute(299, "id", "raccept");
                builder.AddAttribute(300, "CssClass", "select2 form-select");
                builder.AddAttribute(301, "Autofill", true);
                builder.AddAttribute(302, "DataSource", appData.OpportunityAcceptReasonCache);
                AddBinding(builder, 303, "Value", opportunity.AcceptReason, __value => opportunity.AcceptReason = __value, () => opportunity.AcceptReason);
                builder.AddAttribute(306, "ChildContent", (RenderFragment)(comboBuilder =>
                {
                    comboBuilder.OpenComponent<ComboBoxFieldSettings>(307);
                    comboBuilder.AddAttribute(308, "Text", "Reason");
                    comboBuilder.AddAttribute(309, "Value", "ID");
                    comboBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(310, "\n");
                AddLabel(builder, 311, Loc["Reason Accept"]);
                builder.AddMarkupContent(314, "\n");
                AddValidationMessage(builder, 315, () => opportunity.AcceptReason);
                builder.CloseElement();
                builder.CloseElement();
            }

            // reason for losing
            if (opportunity.Lost && opportunity.Closed)
            {
                // The reject reason appears only when the opportunity is both lost and closed. A
                // lost but still open opportunity shows neither reason combo.
                builder.OpenElement(317, "div");
                builder.AddAttribute(318, "class", "col-md-6 pb-3");
                builder.OpenElement(319, "div");
                builder.AddAttribute(320, "class", "form-floating form-floating-outline");
                builder.OpenComponent<SfComboBox<Guid?, OpportunityRejectReason>>(321);
                builder.AddAttribute(322, "id", "rreject");
                builder.AddAttribute(323, "CssClass", "select2 form-select");
                builder.AddAttribute(324, "Autofill", true);
                builder.AddAttribute(325, "DataSource", appData.OpportunityRejectReasonCache);
                AddBinding(builder, 326, "Value", opportunity.RejectReason, __value => opportunity.RejectReason = __value, () => opportunity.RejectReason);
                builder.AddAttribute(329, "ChildContent", (RenderFragment)(comboBuilder =>
                {
                    comboBuilder.OpenComponent<ComboBoxFieldSettings>(330);
                    comboBuilder.AddAttribute(331, "Text", "Reason");
                    comboBuilder.AddAttribute(332, "Value", "ID");
                    comboBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(333, "\n");
                AddLabel(builder, 334, Loc["Reason Lost"]);
                builder.AddMarkupContent(337, "\n");
                AddValidationMessage(builder, 338, () => opportunity.RejectReason);
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the seven elements of the first card, opened from the outer card div down to
            // the row div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(340, "\n");

            // texts and additional information
            builder.OpenElement(341, "div");
            // Second card: two tabbed multiline text fields, and next to them the custom fields.
            builder.AddAttribute(342, "class", "row");
            builder.OpenElement(343, "div");
            builder.AddAttribute(344, "class", "col-md-12");
            builder.OpenElement(345, "div");
            builder.AddAttribute(346, "class", "card mb-4");
            builder.OpenElement(347, "div");
            builder.AddAttribute(348, "class", "accordion");
            builder.AddAttribute(349, "id", "divFinanceInfoAccordionParent");
            builder.OpenElement(350, "div");
            builder.AddAttribute(351, "class", "accordion-item active");
            builder.AddMarkupContent(352, "<button type=\"button\" class=\"accordion-button\" data-bs-toggle=\"collapse\" data-bs-target=\"#divFinanceInfoAccordion\" aria-expanded=\"true\" aria-controls=\"divFinanceInfoAccordion\"></button>\n");
            builder.OpenElement(353, "div");
            builder.AddAttribute(354, "id", "divFinanceInfoAccordion");
            builder.AddAttribute(355, "class", "accordion-collapse collapse show");
            builder.AddAttribute(356, "data-bs-parent", "#divFinanceInfoAccordionParent");
            builder.OpenElement(357, "div");
            builder.AddAttribute(358, "class", "accordion-body pt-0");
            builder.OpenElement(359, "div");
            builder.AddAttribute(360, "class", "card-body pt-0 mt-0");
            builder.OpenElement(361, "div");
            builder.AddAttribute(362, "class", "row mt-0");
            builder.OpenElement(363, "div");
            builder.AddAttribute(364, "class", "col-lg-6");
            builder.OpenElement(365, "div");
            builder.AddAttribute(366, "class", "row");
            builder.OpenElement(367, "div");
            builder.AddAttribute(368, "class", "col-md-12");
            builder.OpenElement(369, "ul");
            builder.AddAttribute(370, "class", "nav nav-tabs");
            builder.AddAttribute(371, "id", "modalTabs");
            builder.AddAttribute(372, "role", "tablist");
            builder.OpenElement(373, "li");
            builder.AddAttribute(374, "class", "nav-item");
            builder.AddAttribute(375, "role", "presentation");
            // Bootstrap tab buttons. The first is marked active, and its pane starts with "show
            // active", so Text 1 is visible at first.
            builder.OpenElement(376, "button");
            builder.AddAttribute(377, "class", "nav-link active w-100");
            builder.AddAttribute(378, "id", "oppo-text-1-tab");
            builder.AddAttribute(379, "data-bs-toggle", "tab");
            builder.AddAttribute(380, "data-bs-target", "#oppo-text-1-tab-pane");
            builder.AddAttribute(381, "type", "button");
            builder.AddAttribute(382, "role", "tab");
            builder.AddAttribute(383, "aria-controls", "oppo-text-1-tab-pane");
            builder.AddAttribute(384, "aria-selected", "true");
            builder.OpenElement(385, "span");
            builder.AddContent(386, (string)Loc["Text"] + " 1");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(387, "\n");
            builder.OpenElement(388, "li");
            builder.AddAttribute(389, "class", "nav-item");
            builder.AddAttribute(390, "role", "presentation");
            builder.OpenElement(391, "button");
            builder.AddAttribute(392, "class", "nav-link w-100");
            builder.AddAttribute(393, "id", "oppo-text-2-tab");
            builder.AddAttribute(394, "data-bs-toggle", "tab");
            builder.AddAttribute(395, "data-bs-target", "#oppo-text-2-tab-pane");
            builder.AddAttribute(396, "type", "button");
            builder.AddAttribute(397, "role", "tab");
            builder.AddAttribute(398, "aria-controls", "oppo-text-2-tab-pane");
            builder.AddAttribute(399, "aria-selected", "false");
            builder.OpenElement(400, "span");
            builder.AddContent(401, (string)Loc["Text"] + " 2");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(402, "\n");
            builder.OpenElement(403, "div");
            builder.AddAttribute(404, "class", "m-0 tab-content p-0");
            builder.AddAttribute(405, "id", "modalTabContent");
            builder.OpenElement(406, "div");
            builder.AddAttribute(407, "class", "tab-pane show active");
            builder.AddAttribute(408, "id", "oppo-text-1-tab-pane");
            builder.AddAttribute(409, "role", "tabpanel");
            builder.AddAttribute(410, "aria-labelledby", "oppo-text-1-tab");
            builder.AddAttribute(411, "tabindex", "0");
            // Multiline text box for BodyText1, given 12 rows by htmlAttribute.
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(412);
            builder.AddAttribute(413, "Multiline", true);
            builder.AddAttribute(414, "HtmlAttributes", htmlAttribute);
            AddBinding(builder, 415, "Value", opportunity.BodyText1, __value => opportunity.BodyText1 = __value, () => opportunity.BodyText1);
            builder.CloseComponent();
            builder.AddMarkupContent(418, "\n");
            AddValidationMessage(builder, 419, () => opportunity.BodyText1);
            builder.CloseElement();
            builder.AddMarkupContent(421, "\n");
            builder.OpenElement(422, "div");
            // The second pane starts hidden, with class "fade" and without "show", until its tab
            // is clicked.
            builder.AddAttribute(423, "class", "tab-pane fade");
            builder.AddAttribute(424, "id", "oppo-text-2-tab-pane");
            builder.AddAttribute(425, "role", "tabpanel");
            builder.AddAttribute(426, "aria-labelledby", "oppo-text-2-tab");
            builder.AddAttribute(427, "tabindex", "0");
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(428);
            builder.AddAttribute(429, "Multiline", true);
            builder.AddAttribute(430, "HtmlAttributes", htmlAttribute);
            AddBinding(builder, 431, "Value", opportunity.BodyText2, __value => opportunity.BodyText2 = __value, () => opportunity.BodyText2);
            builder.CloseComponent();
            builder.AddMarkupContent(434, "\n");
            AddValidationMessage(builder, 435, () => opportunity.BodyText2);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(437, "\n");
            builder.OpenElement(438, "div");
            builder.AddAttribute(439, "class", "col-md-6");
            builder.OpenElement(440, "h4");
            builder.AddAttribute(441, "class", "card-header");
            builder.AddContent(442, (string)Loc["Additional Information"]);
            builder.CloseElement();
            // Custom fields are drawn only when definitions were loaded. Each one is matched to
            // its value by name.
            if (OpportunityCustomFields != null)
            {
                foreach (var field in OpportunityCustomFields)
                {
                    // Matches the value by UdefName against the definition's FieldName. If nothing
                    // matches, value is null.
                    Field value = opportunityCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == field.FieldName);
                    // The same sequence numbers are used on every pass of the loop, as a loop in
                    // markup would produce. Blazor then compares the frames by position.
                    builder.OpenElement(443, "div");
                    builder.AddAttribute(444, "class", "col-md-12 pb-3");
                    builder.OpenElement(445, "div");
                    builder.AddAttribute(446, "class", "form-floating form-floating-outline");
                    // The two branches pass different bases. RenderCustomField uses offsets 0 to
                    // 75, so the branches cover 447 to 522 and 523 to 598, which do not overlap
                    // and stay below the 599 used after the loop.
                    if (value != null)
                    {
                        RenderCustomField(builder, 447, field, value);
                    }
                    else
                    {
                        RenderCustomField(builder, 523, field, value);
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            // Closes the ten elements of the second card, opened from the row div down to the
            // custom-field column.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(599, "\n");

            // buttons
            builder.OpenElement(600, "div");
            // New records have no Delete button, so Save and Cancel are pushed to the right.
            // Existing records spread the buttons, with Delete on the left.
            builder.AddAttribute(601, "class", "d-flex justify-content-" + (OpportunityId == "new" ? "end" : "between"));
            if (OpportunityId != "new")
            {
                builder.OpenElement(602, "button");
                builder.AddAttribute(603, "type", "button");
                // The type is "button", so clicking Delete does not submit the form. It runs
                // deleteOpportunity, which checks for quotes and asks for confirmation.
                builder.AddAttribute(604, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteOpportunity));
                builder.AddAttribute(605, "class", "btn btn btn-warning me-2");
                builder.AddContent(606, (string)Loc["Delete"]);
                builder.CloseElement();
            }
            builder.OpenElement(607, "div");
            builder.OpenElement(608, "button");
            // A submit button, so EditForm runs validation and then ValidSubmit.
            builder.AddAttribute(609, "type", "submit");
            builder.AddAttribute(610, "class", "btn btn-primary");
            // While a save is running, a spinner of fixed size replaces the Save text.
            if (IsLoadingSave)
            {
                builder.AddMarkupContent(611, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(612, "div");
                builder.AddContent(613, (string)Loc["Save"]);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(614, "\n");
            builder.OpenElement(615, "button");
            builder.AddAttribute(616, "type", "button");
            // The type is "button", so Cancel does not submit and only navigates to the list.
            builder.AddAttribute(617, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddAttribute(618, "class", "btn btn-outline-secondary");
            builder.AddContent(619, (string)Loc["Cancel"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the input for a single user defined field
        /// </summary>
        private void RenderCustomField(RenderTreeBuilder builder, int sequence, CustomFields field, Field value)
        {
            // The editor is chosen by the start of FieldType: String, Int, Float or Datetime. Any
            // other type renders nothing. Each branch uses its own range of offsets from sequence.
            if (field.FieldType.StartsWith("String"))
            {
                // Only an empty FieldList gives a plain text input. Any other value, null
                // included, goes to the list combo.
                if (field.FieldList == "")
                {
                    builder.OpenComponent<InputText>(sequence);
                    builder.AddAttribute(sequence + 1, "class", "form-control");
                    builder.AddAttribute(sequence + 2, "placeholder", (string)Loc[field.FieldName]);
                    // Binds to the Field object, not to the udef object. ValidSubmit later copies
                    // the value into the udef property named by UdefFieldType.
                    AddBinding(builder, sequence + 3, "Value", value.UdefValueString, __value => value.UdefValueString = __value, () => value.UdefValueString);
                    builder.CloseComponent();
                    builder.AddMarkupContent(sequence + 6, "\n");
                    AddValidationMessage(builder, sequence + 7, () => opportunityUdefValues.String01);
                    builder.AddMarkupContent(sequence + 9, "\n");
                    AddLabel(builder, sequence + 10, Loc[field.FieldName]);
                }
                else
                {
                    // The combo's offsets start at 13, just after the text branch's last offset
                    // (the label at 10 to 12).
                    builder.OpenComponent<SfComboBox<string, string>>(sequence + 13);
                    builder.AddAttribute(sequence + 14, "CssClass", "select2 form-select");
                    builder.AddAttribute(sequence + 15, "PopupWidth", "300px");
                    builder.AddAttribute(sequence + 16, "Placeholder", "");
                    builder.AddAttribute(sequence + 17, "Autofill", true);
                    builder.AddAttribute(sequence + 18, "DataSource", GetUdefListValues(field.FieldList));
                    // AllowFreeText decides whether the user may type a value that is not in the
                    // custom list.
                    builder.AddAttribute(sequence + 19, "AllowCustom", field.AllowFreeText);
                    AddBinding(builder, sequence + 20, "Value", value.UdefValueString, __value => value.UdefValueString = __value, () => value.UdefValueString);
                    builder.AddAttribute(sequence + 23, "ChildContent", (RenderFragment)(comboBuilder =>
                    {
                        comboBuilder.OpenComponent<ComboBoxFieldSettings>(sequence + 24);
                        comboBuilder.AddAttribute(sequence + 25, "Text", "name");
                        comboBuilder.AddAttribute(sequence + 26, "Value", "string");
                        comboBuilder.CloseComponent();
                        comboBuilder.AddMarkupContent(sequence + 27, "\n");
                        comboBuilder.OpenComponent<ComboBoxTemplates<string>>(sequence + 28);
                        comboBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(sequence + 29, "\n");
                    builder.OpenElement(sequence + 30, "label");
                    builder.AddContent(sequence + 31, (string)Loc[field.FieldName]);
                    builder.CloseElement();
                }
            }
            else if (field.FieldType.StartsWith("Int"))
            {
                // Integer editor: N0 format, no spin buttons, and a nullable value, so an empty
                // box binds null.
                builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<int?>>(sequence + 32);
                builder.AddAttribute(sequence + 33, "CssClass", "form-control");
                builder.AddAttribute(sequence + 34, "Format", "N0");
                builder.AddAttribute(sequence + 35, "ValidateDecimalOnType", true);
                builder.AddAttribute(sequence + 36, "ShowSpinButton", false);
                AddBinding(builder, sequence + 37, "Value", value.UdefValueInt, __value => value.UdefValueInt = __value, () => value.UdefValueInt);
                builder.CloseComponent();
                builder.AddMarkupContent(sequence + 40, "\n");
                AddLabel(builder, sequence + 41, Loc[field.FieldName]);
                builder.AddMarkupContent(sequence + 44, "\n");
                AddValidationMessage(builder, sequence + 45, () => opportunityUdefValues.Int01);
            }
            else if (field.FieldType.StartsWith("Float"))
            {
                // Decimal editor: two decimals, with ValidateDecimalOnType limiting typed input to
                // that precision. For example, typing 3.14159 stops at 3.14.
                builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<double?>>(sequence + 47);
                builder.AddAttribute(sequence + 48, "CssClass", "form-control");
                builder.AddAttribute(sequence + 49, "Format", "N2");
                builder.AddAttribute(sequence + 50, "ValidateDecimalOnType", true);
                builder.AddAttribute(sequence + 51, "Decimals", (int?)2);
                builder.AddAttribute(sequence + 52, "ShowSpinButton", false);
                AddBinding(builder, sequence + 53, "Value", value.UdefValueFloat, __value => value.UdefValueFloat = __value, () => value.UdefValueFloat);
                builder.CloseComponent();
                builder.AddMarkupContent(sequence + 56, "\n");
                AddLabel(builder, sequence + 57, Loc[field.FieldName]);
                builder.AddMarkupContent(sequence + 60, "\n");
                AddValidationMessage(builder, sequence + 61, () => opportunityUdefValues.Float01);
            }
            else if (field.FieldType.StartsWith("Datetime"))
            {
                // Nullable date editor, so a cleared date binds null and ValidSubmit skips it.
                builder.OpenComponent<InputDate<DateTime?>>(sequence + 63);
                builder.AddAttribute(sequence + 64, "class", "form-control");
                builder.AddAttribute(sequence + 65, "placeholder", (string)Loc[field.FieldName]);
                AddBinding(builder, sequence + 66, "Value", value.UdefValueDateTime, __value => value.UdefValueDateTime = __value, () => value.UdefValueDateTime);
                builder.CloseComponent();
                builder.AddMarkupContent(sequence + 69, "\n");
                AddLabel(builder, sequence + 70, Loc[field.FieldName]);
                builder.AddMarkupContent(sequence + 73, "\n");
                AddValidationMessage(builder, sequence + 74, () => opportunityUdefValues.Datetime01);
            }
        }

        /// <summary>
        /// Adds a two way binding (value, changed callback and expression) to the open component
        /// </summary>
        private void AddBinding<T>(RenderTreeBuilder builder, int sequence, string name, T value, Action<T> setter, Expression<Func<T>> expression)
        {
            // Adds the three attributes that a two-way binding uses: the value, its Changed
            // callback and its Expression. It takes three sequence numbers, from sequence to
            // sequence + 2, and the expression lets EditForm link validation messages to the
            // field.
            builder.AddAttribute(sequence, name, value);
            builder.AddAttribute(sequence + 1, name + "Changed", EventCallback.Factory.Create<T>(this, setter));
            builder.AddAttribute(sequence + 2, name + "Expression", expression);
        }

        /// <summary>
        /// Adds a validation message for a field
        /// </summary>
        private static void AddValidationMessage<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field)
        {
            // Shows the validation errors for the field the expression points to. It takes two
            // sequence numbers.
            builder.OpenComponent<ValidationMessage<T>>(sequence);
            builder.AddAttribute(sequence + 1, "For", field);
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds a narrow label
        /// </summary>
        private static void AddLabel(RenderTreeBuilder builder, int sequence, string text)
        {
            // Draws a label with the narrow label style defined in the page style block. It takes
            // three sequence numbers.
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "class", "control-label control-label-narrow");
            builder.AddContent(sequence + 2, text);
            builder.CloseElement();
        }

        #endregion
    }
}
