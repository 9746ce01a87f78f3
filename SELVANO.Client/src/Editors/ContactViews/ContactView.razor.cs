/*
 * Shows one contact's page: on first load it fetches the contact, the custom tabs and custom
 * fields placed on persons, the contact's custom-field values and the current employee's Outlook
 * sync flag over HTTP, then builds all markup by hand in BuildRenderTree. Each render helper opens
 * a region, so it numbers its own frames from zero and can be called at any sequence number. The
 * popup editors are captured into fields while rendering; the Edit methods open them while a
 * loading flag swaps the pencil for a spinner, and each editor's DataChanged re-fetches data
 * through RefreshDetails. The switches and the description Save button write back with PUT calls,
 * and the Add methods pass the contact to other pages through the shared AppData context before
 * navigating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Helpers;
using SELVANO.Client.Pages.Documents;
using SELVANO.Client.Pages.Frames;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared;
using SELVANO.Shared.Enum;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Schedule;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;

namespace SELVANO.Client.Pages.Editors.ContactViews
{
    /// <summary>
    /// Routed page for a single contact, reachable only by users in the User role; the ContactId
    /// route segment is the key used in every API call the page makes.
    /// </summary>
    [Authorize(Roles = "User")]
    [Route("/contact/view/{ContactId}")]
    public class ContactView : ComponentBase
    {
        /// <summary>
        /// Custom tabs whose placement is Person, with their Url already run through UrlParser;
        /// stays null when the tab request returns nothing, and the tab list and panes then skip
        /// them.
        /// </summary>
        List<CustomTabs> ContactCustomTabs;
        /// <summary>
        /// Row of custom-field values for this contact, as returned by api/contactudef.
        /// </summary>
        ContactUdef? contactUdefValues;
        /// <summary>
        /// Custom fields merged with this contact's values by GetUdefValues; RenderAdditional looks
        /// each field up here by UdefName.
        /// </summary>
        List<SELVANO.Shared.Models.Field> contactCustomFieldsWithValues;
        /// <summary>
        /// Custom field definitions placed on persons; their list order decides the order and
        /// pairing of fields in the Additional card.
        /// </summary>
        List<CustomFields> ContactCustomFields;
        [Parameter]
        public string ContactId { get; set; }

        /// <summary>
        /// Each IsLoading flag belongs to one card; while it is true RenderCard draws a spinner
        /// instead of that card's pencil button.
        /// </summary>
        bool IsLoadingBasic = false;
        bool IsLoadingEditAdditionalSegment = false;
        bool IsLoadingEditContactInformation = false;
        bool IsLoadingEditAdditional = false;
        /// <summary>
        /// Local copies bound two-way to the two switches; the ValueChange handlers send whatever
        /// these hold to the server.
        /// </summary>
        bool Osync;
        bool Retired;
        SfSwitch<bool> SwitchObj;
        SfMenu<MenuItem> MenuObj;
        SfTab Tabs;
        /// <summary>
        /// Set by the reference captures in RenderEditors, so they are null until the first render
        /// has run.
        /// </summary>
        ContactBasicPopEdit contactBasicPopEdit;
        ContactAdditionalPopEdit contactAdditionalPopEdit;
        ContactContactPopEdit contactContactPopEdit;
        ContactSegmentPopEdit contactSegmentPopEdit;
        ContactDescriptionPopEdit contactDescriptionPopEdit;
        CreateDocumentDlg createDocumentDlg;

        /// <summary>
        /// Is called when the Page is Loadad for the first time
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
           
            // Sequential awaits: the contact must be loaded before UrlParser below runs, because
            // the tab URLs are filled with its fields.
            contact = await Http.GetFromJsonAsync<Contact>("/api/contacts/" + ContactId);
            var response = await Http.GetFromJsonAsync<CustomTabs[]>("api/CustomTabs");
            var customFields = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");

            // A null tab response leaves ContactCustomTabs null, which RenderTabList and
            // RenderTabPanes treat as no custom tabs.
            if(response!=null)
            {
                // Filter custom tabs uses in contact (Person)
                ContactCustomTabs = response.Where(tab => tab.TabPlacement == "Person").ToList();
                // Parse the textfield()
                foreach (var tab in ContactCustomTabs)
                {
                    // UrlParser writes the filled URL back onto the tab object itself, so later
                    // renders use the replaced text.
                    UrlParser(tab, tab.Url);
                }
            }

            // A null field response leaves ContactCustomFields null, and RenderAdditional then
            // draws nothing.
            if (customFields != null)
            {
                ContactCustomFields = customFields.Where(field => field.FieldPlacement == "Person").ToList();
            }

            // Get the customfields values for the specific contact
            try
            {
                // GetFromJsonAsync throws on a non-success status, so a missing value row sends
                // control to the catch block below.
                var udef = await Http.GetFromJsonAsync<ContactUdef>("api/contactudef/" + ContactId);
                if (udef != null)
                {
                    contactUdefValues = udef;
                    contactCustomFieldsWithValues = fields.GetUdefValues<ContactUdef>(contactUdefValues, ContactCustomFields);
                }
            }
            catch
            {
                // contact udef table werent created when the infotags was created
                // this only happens for the first contact created after the infotags was created
                // so here we will make the second try for the customfields after having inserted an empty contact udef object
                var newUdef = new ContactUdef();
                // Guid.Parse throws FormatException when ContactId is not a GUID, and that
                // exception is not caught here.
                newUdef.ContactId = Guid.Parse(ContactId);
                // The POST result is not checked; only the following GET decides whether values
                // are shown, and a failure of that retry is not caught.
                await Http.PostAsJsonAsync<ContactUdef>("api/contactudef", newUdef);
                var udef = await Http.GetFromJsonAsync<ContactUdef>("api/contactudef/" + ContactId);
                if (udef != null)
                {
                    contactUdefValues = udef;
                    contactCustomFieldsWithValues = fields.GetUdefValues<ContactUdef>(contactUdefValues, ContactCustomFields);
                }
            }

            // The sync flag is stored per employee and contact, so the current employee's ID is
            // part of the URL.
            var osync = await Http.GetFromJsonAsync<bool>($"api/contactsync/{appData.CurrentEmployee.ID}/{ContactId}");
            Osync = osync;
            // Retired is copied out of the contact so the switch can bind to a plain field.
            Retired = contact.Retired;
            // Delay to retrieve contact (for some reason it is sometimes not ready yet here)
            await Task.Delay(250);

        }

        /// <summary>
        /// Adds the contact and the page to the navigation history
        /// </summary>
        protected override void OnParametersSet()
        {
            
            // ComponentBase calls this only after OnInitializedAsync has finished, so contact here
            // is the loaded one rather than the empty placeholder.
            appData.AddToHistory("contact", contact.ID, contact.FullName);
            appData.AddPageToHistory(navigationManager.Uri);
        }

        //Get the contact and customfields each time you make change to them in the contact
        protected async Task RefreshDetails()
        {
            // Get the updated contact for the page
            contact = await Http.GetFromJsonAsync<Contact>("/api/contacts/{" + ContactId + "}");

            // Get the updated customfield values for the contact page
            var udef = await Http.GetFromJsonAsync<ContactUdef>("api/contactudef/{" + ContactId + "}");
            // Values are assigned without a null check, so a null response leaves
            // contactUdefValues null when it is passed to GetUdefValues.
            contactUdefValues = udef;
            // Re-merges with the same field definitions loaded at initialization; the field list
            // itself is not fetched again.
            contactCustomFieldsWithValues = fields.GetUdefValues<ContactUdef>(contactUdefValues, ContactCustomFields);
        }

        /// <summary>
        /// ValueChange event for outlook sync. Updates the outlook sync row for the contact in the database
        /// </summary>
        private async Task OnOutlookSyncValueChange()
        {
            // Same per-employee URL that OnInitializedAsync reads the flag from.
            string url = $"api/contactsync/{appData.CurrentEmployee.ID}/{ContactId}";
            // The bool goes out as the JSON string "True" or "False", since bool.ToString is
            // serialized rather than the bool itself.
            await Http.PutAsJsonAsync(url, Osync.ToString());
            // The task completes a second later, so the re-render that follows the event callback
            // waits that long.
            await Task.Delay(1000);
        }

        /// <summary>
        /// ValueChange event for retired contact. Updates the retired boolean value in the database
        /// </summary>
        private async Task OnRetiredSyncValueChange()
        {
            string url = $"api/contacts/retired/{ContactId}";
            // Sends Retired as "True" or "False" in a JSON string, the same way the sync handler
            // does.
            await Http.PutAsJsonAsync(url, Retired.ToString());
            await Task.Delay(1000);
        }

        /// <summary>
        /// Open the popup window for edit basic and wait for it to close before refreshing the contact
        /// </summary>
        protected async Task EditBasic()
        {
            // The flag stays true for as long as ShowEditor's task is pending; the event callback
            // re-renders once when the handler first yields and again when it finishes, so the
            // spinner shows during that time.
            IsLoadingBasic = true;
            // Relies on contactBasicPopEdit having been captured by a prior render; the data
            // refresh comes from the editor's DataChanged callback, not from this method.
            await contactBasicPopEdit.ShowEditor(ContactId);
            IsLoadingBasic = false;
        }

        /// <summary>
        /// Open the popup window for edit contact and wait for it to close before refreshing the contact
        /// </summary>
        protected async Task EditContact()
        {
            // Same spinner pattern as EditBasic, for the Contact Information card.
            IsLoadingEditContactInformation = true;
            await contactContactPopEdit.ShowEditor(ContactId);
            IsLoadingEditContactInformation = false;
        }

        /// <summary>
        /// Open the popup window for edit additional and wait for it to close before refreshing the contact
        /// </summary>
        protected async Task EditAdditional()
        {
            // Same spinner pattern, for the Additional card; also reached from MenuSelected with
            // "editadditional".
            IsLoadingEditAdditional = true;
            await contactAdditionalPopEdit.ShowEditor(ContactId);
            IsLoadingEditAdditional = false;
        }

        /// <summary>
        /// Open the popup window for edit segment and wait for it to close before refreshing the contact
        /// </summary>
        protected async Task EditSegment()
        {
            // Same spinner pattern, for the Segment information card.
            IsLoadingEditAdditionalSegment = true;
            await contactSegmentPopEdit.ShowEditor(ContactId);
            IsLoadingEditAdditionalSegment = false;
        }

        /// <summary>
        /// Open the popup window for edit description
        /// </summary>
        public async Task EditDescription()
        {
            // No loading flag is set here, so no spinner is shown for this editor.
            await contactDescriptionPopEdit.ShowEditor(ContactId);
        }

        /// <summary>
        /// Adds a new Project for the current Contact
        /// </summary>
        internal void AddProject()
        {
            // A fresh CrmContext replaces any earlier one, so values left by a previous page do
            // not carry over into the new project.
            appData.crmContext = new CrmContext();
            appData.crmContext.contact = contact;
            appData.crmContext.company = contact.EmployingCompanyNavigation;
            // The new-project page is entered with the contact and its employing company already
            // set in the shared context.
            navigationManager.NavigateTo("project/edit/new");
        }

        /// <summary>
        /// Navigate to the manager for the selected contact if a manager exists
        /// </summary>
        protected void navigateToManager()
        {

            // With no manager nothing happens; otherwise the manager value is appended to the
            // contact view route.
            if (contact.Manager != null)
                navigationManager.NavigateTo("contact/view/" + contact.Manager);
        }

        /// <summary>
        /// Adds a new Opportunity for the current Contact
        /// </summary>
        internal void AddOpportunity()
        {
            // Same hand-off as AddProject, but the target is the new-opportunity editor.
            appData.crmContext = new CrmContext();
            appData.crmContext.contact = contact;
            appData.crmContext.company = contact.EmployingCompanyNavigation;
            navigationManager.NavigateTo("opportunity/edit/new");
        }

        /// <summary>
        /// Adds a new Activity for the current Contact
        /// </summary>
        public void AddActivity()
        {
            // Prefills a meeting for the current employee with this contact and company; duration
            // 0 and the start time come from the values set here.
            appData.crmContext = new CrmContext();
            appData.crmContext.activityType = enumActivityType.Meeting;
            // The start is taken from Utils.GetNextHalfHourSlotStart applied to the local clock at
            // the moment of the call.
            appData.crmContext.activityLocalStart = Utils.GetNextHalfHourSlotStart(DateTime.Now);
            appData.crmContext.activityDuration = 0;
            appData.crmContext.employee = appData.CurrentEmployee;
            appData.crmContext.contact = contact;
            appData.crmContext.company = contact.EmployingCompanyNavigation;
            navigationManager.NavigateTo("activity/edit/new");
        }

        /// <summary>
        /// Parse the customtabs url for textfield
        /// </summary>
        /// <param name="c">The customtab object</param>
        /// <param name="url">The url in string format</param>
        protected void UrlParser(CustomTabs c, string url)
        {
            // Placeholders are replaced only when both the tab and the contact exist; otherwise
            // the URL is written back unchanged.
            if (c != null && contact != null)
            {

                url = url.Replace("0contactfirstnames0", contact.FirstNames, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contactlastnames0", contact.LastNames, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contactean0", contact.EAN, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contacttitle0", contact.Title, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contactspouse0", contact.Spouse, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contactsalutation0", contact.Salutation, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contactphonedirect0", contact.PhoneDirect, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contactphonemobile0", contact.PhoneMobile, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contactphonehome0", contact.PhoneHome, StringComparison.OrdinalIgnoreCase);
                // The email tokens end in 10 and 20 so that each carries the 0 suffix after the
                // digit.
                url = url.Replace("0contactemail10", contact.Email1, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contactemail20", contact.Email2, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contactemailpersonal0", contact.EmailPersonal, StringComparison.OrdinalIgnoreCase);
                url = url.Replace("0contactfriendlyname0", contact.FriendlyName, StringComparison.OrdinalIgnoreCase);
            }
            // Writes back onto the tab object, which is the Url the custom tab iframe later loads.
            c.Url = url;
        }

        /// <summary>
        /// Dispatches toolbar and menu keys; keys not listed fall through to default and do
        /// nothing.
        /// </summary>
        private async Task MenuSelected(string args)
        {

            switch (args)
            {
                case "back":
                    // GetGoBackPage on AppData supplies the target, the same one the title's arrow
                    // uses.
                    navigationManager.NavigateTo(appData.GetGoBackPage());
                    break;
                case "editall":
                    // Leaves this page for the full contact editor.
                    navigationManager.NavigateTo("contact/edit/" + contact.ID.ToString());
                    break;
                case "editadditional":
                    await EditAdditional();
                    break;
                case "merge":

                    // Opens the document dialog with the "omail" key, passing the contact's KAM,
                    // its employing company and its ID and leaving the other slots null with an
                    // empty last argument.
                    await createDocumentDlg.ShowDlg("omail", contact.KAM, null, contact.EmployingCompany, contact.ID, null, null, null, null, null, "");
                    break;
                case "refresh":
                    // Reloads the contact and its custom-field values without leaving the page.
                    await RefreshDetails();

                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Confirmation text shown after the Save button in the description tab.
        /// </summary>
        string saveoktext { get; set; } = string.Empty;
        async Task BodyTextSave()
        {
            // Set and rendered before the PUT is sent, so the message appears even if the request
            // afterwards fails.
            saveoktext = "Text is saved !";
            StateHasChanged();
            // PUTs the whole contact object, whose Description is kept current by the text box's
            // two-way binding.
            await Http.PutAsJsonAsync<Contact>($"/api/contacts/{contact.ID}", contact);
            // Re-reads the contact after the save, so the page shows what the server returns.
            await RefreshDetails();
        }

        /// <summary>
        /// Builds the page: toolbar, the four information cards, the popup editors and the tabs
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The page title is drawn from the pageTitle field, not from the contact.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, pageTitle)));
            builder.CloseComponent();

            // This outer div is not closed before the second section below; the nine closes at the
            // end close it together with the inner containers.
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "main-padded");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container-xxl flex-grow-1 container-p-y");
            RenderToolbar(builder, 6);
            RenderTitle(builder, 7);
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row row-gap-3");
            // The four cards are drawn in this order, each with its own loading flag, edit handler
            // and body renderer.
            RenderCard(builder, 10, Loc["Basic Information"].Value, IsLoadingBasic, EditBasic, RenderBasicInformation);
            RenderCard(builder, 11, Loc["Segment information"].Value, IsLoadingEditAdditionalSegment, EditSegment, RenderSegmentInformation);
            RenderCard(builder, 12, Loc["Contact Information"].Value, IsLoadingEditContactInformation, EditContact, RenderContactInformation);
            RenderCard(builder, 13, Loc["Additional"].Value, IsLoadingEditAdditional, EditAdditional, RenderAdditional);
            // These two closes end the row and the container; the main-padded div is still open.
            builder.CloseElement();
            builder.CloseElement();

            // The second section holds the hidden popup editors and the tab strip inside one card.
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "content-wrapper");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "container-xxl flex-grow-1 container-p-y pt-0");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "row");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col-md-12");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "card mb-3 h-100");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "card-body pt-0");
            // The editors are rendered before the tabs; rendering them is what assigns the editor
            // fields the Edit methods use.
            RenderEditors(builder, 26);
            builder.AddMarkupContent(27, "<br>");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "row");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "col-md-12");
            RenderTabList(builder, 32);
            RenderTabPanes(builder, 33);
            // Nine closes end the eight elements opened in this section plus the main-padded div
            // from the top.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The ids targeted here match the ids given to the two switch wrappers in
            // RenderSegmentInformation.
            builder.AddMarkupContent(34, "<style>\n    #retired {\n        text-align: center;\n    }\n    #retired div {\n        margin: 2% 40%;\n    }\n    #outlooksync{\n        text-align: center;\n    }\n    #outlooksync div{\n        margin: 2% 40%;\n    }\n</style>");
        }

        /// <summary>
        /// Builds the right-aligned button row: Edit and Refresh buttons plus a More dropdown whose
        /// only item opens the document dialog.
        /// </summary>
        private void RenderToolbar(RenderTreeBuilder builder, int sequence)
        {
            // The region lets the frames inside start again at 0 while the caller places the whole
            // block at its own sequence number.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "dt-action-buttons text-end pt-3 pt-md-0 mb-2");
            builder.AddAttribute(4, "style", "display:flex;justify-content:end;");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-sm-12");
            builder.AddAttribute(7, "style", "display:flex;justify-content:end;");
            // Each button sends its key to MenuSelected: editall navigates, refresh reloads in
            // place.
            RenderMenuButton(builder, 8, "editall", Loc["Edit"].Value);
            RenderMenuButton(builder, 9, "refresh", Loc["refresh"].Value);
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "btn-group me-2 bg-white");
            builder.AddAttribute(12, "role", "group");
            builder.AddAttribute(13, "aria-label", "Basic example");
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "type", "button");
            builder.AddAttribute(16, "class", "btn btn-outline-secondary");
            builder.AddContent(17, Loc["More"].Value);
            builder.CloseElement();
            // The toggle button is plain markup; Bootstrap opens the sibling dropdown-menu through
            // data-bs-toggle.
            builder.AddMarkupContent(18, "<button class=\"btn btn-outline-secondary dropdown-toggle btn-dropdown\" type=\"button\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\"></button>");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "dropdown-menu");
            builder.OpenElement(21, "a");
            builder.AddAttribute(22, "class", "dropdown-item");
            builder.AddAttribute(23, "href", "javascript:void(0);");
            // The only dropdown entry sends "merge", which opens the create document dialog.
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MenuSelected("merge")));
            builder.AddContent(25, Loc["Create Document/E-mail"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// One outlined button whose click passes menuItem to MenuSelected; the lambda captures
        /// menuItem, so each button keeps its own key.
        /// </summary>
        private void RenderMenuButton(RenderTreeBuilder builder, int sequence, string menuItem, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "me-2 bg-white");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-outline-secondary");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MenuSelected(menuItem)));
            builder.AddContent(6, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Heading with a back arrow and the contact's first and last names joined by a space.
        /// </summary>
        private void RenderTitle(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "h4");
            builder.AddAttribute(1, "class", "py-0 mb-3");
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "back-icon");
            builder.OpenElement(4, "i");
            builder.AddAttribute(5, "class", "mdi mdi-arrow-left");
            // The arrow goes back to the page AppData reports, the same target as the "back" menu
            // key.
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => navigationManager.NavigateTo(appData.GetGoBackPage())));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddContent(7, " ");
            // During the first render, before loading finishes, this shows the empty placeholder
            // contact, which is why contact starts as an instance instead of null.
            builder.AddContent(8, contact.FirstNames + " " + contact.LastNames);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a card with a title, an optional edit button (or a spinner while loading) and the given body
        /// </summary>
        private void RenderCard(RenderTreeBuilder builder, int sequence, string title, bool isLoading, Func<Task> onEdit, RenderFragment body)
        {
            // Several cards are drawn side by side; the region keeps each card's frames from
            // clashing with the others.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            // Quarter width on large screens and half on medium; the More pane reuses the same
            // column class.
            builder.AddAttribute(1, "class", "col-md-6 col-lg-3");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card mb-3 h-100");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body");
            builder.OpenElement(6, "h6");
            builder.AddAttribute(7, "class", "card-title header-text");
            builder.OpenElement(8, "span");
            // With a handler, a click on the title also opens the editor, the same as the pencil.
            if (onEdit != null)
                builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onEdit));
            builder.AddContent(10, title);
            builder.CloseElement();
            // A null onEdit, as in the More pane, leaves out both the spinner and the pencil.
            if (onEdit != null)
            {
                builder.OpenElement(11, "span");
                builder.AddAttribute(12, "style", "float:right");
                // While loading, the pencil is replaced so the editor cannot be opened again until
                // the previous call finishes.
                if (isLoading)
                {
                    builder.AddMarkupContent(13, "<div class=\"spinner-border text-primary\" role=\"status\" style=\"color:grey !important ; height: 20px; width: 20px; font-size: 14px;\"></div>");
                }
                else
                {
                    builder.OpenElement(14, "button");
                    builder.AddAttribute(15, "type", "button");
                    builder.AddAttribute(16, "class", "btn p-0");
                    builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onEdit));
                    builder.AddMarkupContent(18, "<i class=\"mdi mdi-pencil-outline\"></i>");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            // Closes the h6; the body is then added inside card-body, below the title.
            builder.CloseElement();
            builder.AddContent(19, body);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Two-column rows are used for pairs of short fields and single paragraphs for the longer
        /// ones.
        /// </summary>
        private void RenderBasicInformation(RenderTreeBuilder builder)
        {
            RenderColumns(builder, 0, null, columns =>
            {
                RenderTextColumn(columns, 0, Loc["First Names"].Value, contact.FirstNames);
                RenderTextColumn(columns, 1, Loc["Last Names"].Value, contact.LastNames);
            });
            // The company link uses the employing company ID even when the navigation object is
            // missing; the ?. then yields null and the link text is empty.
            RenderLinkField(builder, 1, Loc["Company"].Value, "company/view/" + contact.EmployingCompany, contact.EmployingCompanyNavigation?.Name, false);
            // The department shown is the employing company's, not a field of the contact.
            RenderTextField(builder, 2, Loc["Department"].Value, contact.EmployingCompanyNavigation?.Department);
            RenderTextField(builder, 3, Loc["Sub Department"].Value, contact.SubDepartment);
            RenderColumns(builder, 4, null, columns =>
            {
                RenderTextColumn(columns, 0, Loc["Title"].Value, contact.Title);
                RenderTextColumn(columns, 1, Loc["Salutation"].Value, contact.Salutation);
            });
            RenderTextField(builder, 5, Loc["Job Description"].Value, contact.JobDescription);
            RenderColumns(builder, 6, null, columns =>
            {
                RenderTextColumn(columns, 0, Loc["Friendly Name"].Value, contact.FriendlyName);
                RenderTextColumn(columns, 1, Loc["Spouse"].Value, contact.Spouse);
            });
            // Same pattern as the company link: the route uses the manager value and the text uses
            // the manager's full name when loaded.
            RenderLinkField(builder, 7, Loc["Manager"].Value, "contact/view/" + contact.Manager, contact.ManagerNavigation?.FullName, false);
        }

        private void RenderSegmentInformation(RenderTreeBuilder builder)
        {
            // The KAM's full name is shown only when the navigation object is loaded; otherwise
            // the value renders empty.
            RenderTextField(builder, 0, Loc["KAM"].Value, contact.KAMNavigation?.FullName);
            builder.AddMarkupContent(1, "<br>");
            // Each switch gets the current value, a setter, the expression for the binding and the
            // handler that saves the new value.
            RenderSwitch(builder, 2, "outlooksync", "Sync To Outlook", Loc["Contact will synced to your contacts in Outlook"].Value,
                Osync, value => Osync = value, () => Osync, OnOutlookSyncValueChange);
            builder.AddMarkupContent(3, "<br>");
            RenderSwitch(builder, 4, "retired", "Contact retired", Loc["Contact is not longer employeed"].Value,
                Retired, value => Retired = value, () => Retired, OnRetiredSyncValueChange);
        }

        /// <summary>
        /// Phone numbers become tel: links and mail addresses mailto: links; both open in a new
        /// window.
        /// </summary>
        private void RenderContactInformation(RenderTreeBuilder builder)
        {
            RenderColumns(builder, 0, null, columns =>
            {
                RenderLinkColumn(columns, 0, Loc["PhoneMobile"].Value, "tel:" + contact.PhoneMobile, contact.PhoneMobile);
                RenderLinkColumn(columns, 1, Loc["PhoneDirect"].Value, "tel:" + contact.PhoneDirect, contact.PhoneDirect);
            });
            RenderColumns(builder, 1, null, columns =>
            {
                RenderLinkColumn(columns, 0, Loc["PhoneHome"].Value, "tel:" + contact.PhoneHome, contact.PhoneHome);
                // The Social value goes through WebLinkHref, so only web or relative addresses
                // become the link target.
                RenderLinkColumn(columns, 1, Loc["Social"].Value, WebLinkHref(contact.Social), contact.Social);
            });
            builder.OpenElement(2, "p");
            builder.AddAttribute(3, "class", "card-text");
            // Both work addresses share one Mail label, each on its own row.
            RenderLabel(builder, 4, Loc["Mail"].Value);
            RenderLink(builder, 5, "mailto:" + contact.Email1, contact.Email1, true);
            RenderLink(builder, 6, "mailto:" + contact.Email2, contact.Email2, true);
            builder.CloseElement();
            RenderLinkField(builder, 7, Loc["Mail Personal"].Value, "mailto:" + contact.EmailPersonal, contact.EmailPersonal, true);
            RenderTextField(builder, 8, Loc["EAN"].Value, contact.EAN);
        }

        /// <summary>
        /// Lays custom fields out two per row, in the order of ContactCustomFields.
        /// </summary>
        private void RenderAdditional(RenderTreeBuilder builder)
        {
            // No field definitions means the Additional card body stays empty.
            if (ContactCustomFields == null)
                return;

            // Custom fields are shown two per row
            for (int i = 0; i < ContactCustomFields.Count; i += 2)
            {
                var first = ContactCustomFields[i];
                // Matches the definition to its value by FieldName against UdefName; no match
                // gives null, which GetValue shows as empty text.
                var firstValue = contactCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == first.FieldName);
                CustomFields second = null;
                SELVANO.Shared.Models.Field secondValue = null;
                // Guards the odd final field so i + 1 does not run past the list.
                if (i + 1 < ContactCustomFields.Count)
                {
                    second = ContactCustomFields[i + 1];
                    secondValue = contactCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == second.FieldName);
                }
                // Every row uses sequence 0; each call opens its own region, so rows in the loop
                // do not share frame numbers.
                RenderColumns(builder, 0, "card-text", columns =>
                {
                    RenderTextColumn(columns, 0, first.FieldName, GetValue(firstValue));
                    // The second column is drawn only when a value entry was found for it, while
                    // the first is always drawn.
                    if (secondValue != null)
                        RenderTextColumn(columns, 1, second.FieldName, GetValue(secondValue));
                });
            }
        }

        private void RenderSwitch(RenderTreeBuilder builder, int sequence, string id, string label, string tooltip, bool value,
            Action<bool> setValue, System.Linq.Expressions.Expression<Func<bool>> valueExpression, Func<Task> onChange)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            // The id ties the wrapper to the centring rules in the style block at the end of
            // BuildRenderTree.
            builder.AddAttribute(1, "id", id);
            builder.OpenElement(2, "label");
            builder.AddContent(3, label);
            builder.CloseElement();
            builder.OpenComponent<SfTooltip>(4);
            builder.AddAttribute(5, "Content", tooltip);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<SfSwitch<bool>>(0);
                // onChange runs on the switch's ValueChange, separately from the CheckedChanged
                // setter that updates the bound field.
                content.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, onChange));
                content.AddAttribute(2, "OnLabel", "ON");
                content.AddAttribute(3, "OffLabel", "OFF");
                content.AddAttribute(4, "CssClass", "e-large");
                content.AddAttribute(5, "Checked", value);
                // Writes the new state back to the page field through the setter the caller passes
                // in.
                content.AddAttribute(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
                // The expression names the bound field, as the Checked binding pattern expects.
                content.AddAttribute(7, "CheckedExpression", valueExpression);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the hidden popup editors and captures each instance into its field, which is how
        /// the Edit methods reach them.
        /// </summary>
        private void RenderEditors(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ContactBasicPopEdit>(0);
            // After an editor reports changed data, RefreshDetails reloads the contact and field
            // values; the same callback is wired to every editor.
            builder.AddAttribute(1, "DataChanged", EventCallback.Factory.Create(this, RefreshDetails));
            builder.AddComponentReferenceCapture(2, component => contactBasicPopEdit = (ContactBasicPopEdit)component);
            builder.CloseComponent();
            builder.OpenComponent<ContactAdditionalPopEdit>(3);
            builder.AddAttribute(4, "DataChanged", EventCallback.Factory.Create(this, RefreshDetails));
            builder.AddComponentReferenceCapture(5, component => contactAdditionalPopEdit = (ContactAdditionalPopEdit)component);
            builder.CloseComponent();
            builder.OpenComponent<ContactContactPopEdit>(6);
            builder.AddAttribute(7, "DataChanged", EventCallback.Factory.Create(this, RefreshDetails));
            builder.AddComponentReferenceCapture(8, component => contactContactPopEdit = (ContactContactPopEdit)component);
            builder.CloseComponent();
            builder.OpenComponent<ContactSegmentPopEdit>(9);
            builder.AddAttribute(10, "DataChanged", EventCallback.Factory.Create(this, RefreshDetails));
            builder.AddComponentReferenceCapture(11, component => contactSegmentPopEdit = (ContactSegmentPopEdit)component);
            builder.CloseComponent();
            builder.OpenComponent<ContactDescriptionPopEdit>(12);
            builder.AddAttribute(13, "DataChanged", EventCallback.Factory.Create(this, RefreshDetails));
            builder.AddComponentReferenceCapture(14, component => contactDescriptionPopEdit = (ContactDescriptionPopEdit)component);
            builder.CloseComponent();
            // The document dialog has no DataChanged, so nothing reloads after it closes.
            builder.OpenComponent<CreateDocumentDlg>(15);
            builder.AddComponentReferenceCapture(16, component => createDocumentDlg = (CreateDocumentDlg)component);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Tab headers: nine fixed tabs, then one per custom tab, each pointing at the pane with
        /// the matching id.
        /// </summary>
        private void RenderTabList(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "nav nav-tabs");
            builder.AddAttribute(2, "id", "modalTabs");
            builder.AddAttribute(3, "role", "tablist");
            // Only Activities starts active, matching the pane rendered with "show active".
            RenderTabButton(builder, 4, "activities", Loc["Activities"].Value, true);
            RenderTabButton(builder, 5, "description", Loc["Description"].Value, false);
            RenderTabButton(builder, 6, "infotags", Loc["Infotags"].Value, false);
            RenderTabButton(builder, 7, "opportunities", Loc["Opportunities"].Value, false);
            RenderTabButton(builder, 8, "sales", Loc["Sales"].Value, false);
            RenderTabButton(builder, 9, "campaigns", Loc["Campaigns"].Value, false);
            RenderTabButton(builder, 10, "projects", Loc["Projects"].Value, false);
            RenderTabButton(builder, 11, "contracts", Loc["Contracts"].Value, false);
            RenderTabButton(builder, 12, "more", Loc["More"].Value, false);
            if (ContactCustomTabs != null)
            {
                foreach (var tab in ContactCustomTabs)
                {
                    // Custom tabs use TabName both as id stem and as caption; every loop item
                    // shares sequence 13 but has its own region.
                    RenderTabButton(builder, 13, tab.TabName, tab.TabName, false);
                }
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one Bootstrap tab button; its data-bs-target and aria-controls hold
        /// "&lt;name&gt;-tab-pane", the id RenderTabPane gives the matching pane.
        /// </summary>
        private void RenderTabButton(RenderTreeBuilder builder, int sequence, string name, string title, bool active)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "nav-item");
            builder.AddAttribute(2, "role", "presentation");
            builder.OpenElement(3, "button");
            // The active flag sets both the CSS class and aria-selected, so the two stay
            // consistent.
            builder.AddAttribute(4, "class", active ? "nav-link active w-100" : "nav-link w-100");
            builder.AddAttribute(5, "id", name + "-tab");
            builder.AddAttribute(6, "data-bs-toggle", "tab");
            builder.AddAttribute(7, "data-bs-target", "#" + name + "-tab-pane");
            builder.AddAttribute(8, "type", "button");
            builder.AddAttribute(9, "role", "tab");
            builder.AddAttribute(10, "aria-controls", name + "-tab-pane");
            builder.AddAttribute(11, "aria-selected", active ? "true" : "false");
            builder.OpenElement(12, "span");
            builder.AddContent(13, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Tab contents, one pane per header in the same order; most panes host a list frame
        /// filtered by this contact.
        /// </summary>
        private void RenderTabPanes(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "m-0 tab-content p-0");
            builder.AddAttribute(2, "id", "modalTabContent");

            // The frames get different flags: some also receive this page and some the contact's
            // display name, depending on what each frame takes.
            RenderTabPane(builder, 3, "activities", "tab-pane show active", pane => RenderFrame<ActivitiesFrame>(pane, true, false));
            // The description pane edits contact.Description in place; nothing is saved until the
            // Save button runs BodyTextSave.
            RenderTabPane(builder, 4, "description", "tab-pane fade", pane =>
            {
                pane.OpenComponent<SfTextBox>(0);
                pane.AddAttribute(1, "Readonly", false);
                pane.AddAttribute(2, "Multiline", true);
                // htmlAttribute sets the multiline box to nine rows.
                pane.AddAttribute(3, "HtmlAttributes", htmlAttribute);
                pane.AddAttribute(4, "Value", contact.Description);
                pane.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => contact.Description = value));
                pane.AddAttribute(6, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => contact.Description));
                pane.CloseComponent();
                pane.OpenElement(7, "button");
                pane.AddAttribute(8, "type", "button");
                pane.AddAttribute(9, "class", "btn btn-outline-secondary");
                pane.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BodyTextSave));
                pane.AddContent(11, Loc["Save"].Value);
                pane.CloseElement();
                // Shows the confirmation text after the button; it is empty until the first save.
                pane.AddContent(12, saveoktext);
            });
            RenderTabPane(builder, 5, "infotags", "tab-pane fade", pane => RenderFrame<InfoTagsFrame>(pane, false, false));
            RenderTabPane(builder, 6, "opportunities", "tab-pane fade", pane => RenderFrame<OpportunitiesFrame>(pane, true, true));
            // A null content draws an empty pane, so the Sales and Contracts tabs show nothing.
            RenderTabPane(builder, 7, "sales", "tab-pane fade", null);
            RenderTabPane(builder, 8, "campaigns", "tab-pane fade", pane => RenderFrame<CampaignsFrame>(pane, false, false));
            RenderTabPane(builder, 9, "projects", "tab-pane fade", pane => RenderFrame<ProjectsFrame>(pane, true, true));
            RenderTabPane(builder, 10, "contracts", "tab-pane fade", null);
            RenderTabPane(builder, 11, "more", "tab-pane fade", RenderMorePane);

            if (ContactCustomTabs != null)
            {
                foreach (var tab in ContactCustomTabs)
                {
                    // Each custom tab loads its placeholder-filled Url in a fixed 500-pixel-high
                    // iframe.
                    RenderTabPane(builder, 12, tab.TabName, "tab-pane fade", pane =>
                    {
                        pane.OpenElement(0, "iframe");
                        pane.AddAttribute(1, "src", tab.Url);
                        pane.AddAttribute(2, "style", "height:500px;width:100%;");
                        pane.AddAttribute(3, "frameborder", "0");
                        pane.CloseElement();
                    });
                }
            }

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one pane with the id and aria attributes that pair it with its tab button.
        /// </summary>
        private void RenderTabPane(RenderTreeBuilder builder, int sequence, string name, string cssClass, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, "id", name + "-tab-pane");
            builder.AddAttribute(3, "role", "tabpanel");
            builder.AddAttribute(4, "aria-labelledby", name + "-tab");
            builder.AddAttribute(5, "tabindex", "0");
            // A null fragment leaves the pane without content.
            if (content != null)
                builder.AddContent(6, content);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one of the frames that list items belonging to the contact
        /// </summary>
        private void RenderFrame<TFrame>(RenderTreeBuilder builder, bool withParentView, bool withDisplayName) where TFrame : IComponent
        {
            builder.OpenComponent<TFrame>(0);
            // Attributes are matched to the frame's parameters by name, so each frame is told its
            // parent is a contact.
            builder.AddAttribute(1, "ParentType", "contact");
            if (withParentView)
                builder.AddAttribute(2, "parentView", this);
            builder.AddAttribute(3, "ParentId", ContactId);
            // Two-way binding: a change reported by the frame replaces this page's ContactId.
            builder.AddAttribute(4, "ParentIdChanged", EventCallback.Factory.Create<string>(this, value => ContactId = value));
            if (withDisplayName)
            {
                // Display name is passed only to frames that declare it; changes flow back onto
                // contact.FullName.
                builder.AddAttribute(5, "ParentDisplayName", contact.FullName);
                builder.AddAttribute(6, "ParentDisplayNameChanged", EventCallback.Factory.Create<string>(this, value => contact.FullName = value));
            }
            builder.CloseComponent();
        }

        /// <summary>
        /// Two cards without edit buttons: record history and employment dates.
        /// </summary>
        private void RenderMorePane(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            builder.AddAttribute(2, "style", "margin-top: 20px");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row pt-2");
            // A null onEdit makes RenderCard leave out both the pencil and the spinner; both cards
            // carry the localized "History" title.
            RenderCard(builder, 5, Loc["History"].Value, false, null, RenderRecordHistory);
            RenderCard(builder, 6, Loc["History"].Value, false, null, RenderEmploymentHistory);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderRecordHistory(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "card-text");
            RenderLabel(builder, 2, Loc["Created"].Value);
            // Dates are converted to local time; a null date renders as empty content.
            RenderValue(builder, 3, contact.CreatedOn?.ToLocalTime());
            RenderValue(builder, 4, contact.CreatedBy);
            builder.CloseElement();
            builder.OpenElement(5, "p");
            builder.AddAttribute(6, "class", "card-text");
            RenderLabel(builder, 7, Loc["Updated"].Value);
            RenderValue(builder, 8, contact.UpdatedOn?.ToLocalTime());
            RenderValue(builder, 9, contact.UpdatedBy);
            builder.CloseElement();
        }

        private void RenderEmploymentHistory(RenderTreeBuilder builder)
        {
            // A null date makes ?. yield null, so the value shows empty instead of a date string.
            RenderTextField(builder, 0, Loc["Employment"].Value + " " + Loc["Start"].Value, contact.EmploymentStart?.ToLocalTime().ToShortDateString());
            RenderTextField(builder, 1, Loc["Employment"].Value + " " + Loc["End"].Value, contact.EmploymentEnd?.ToLocalTime().ToShortDateString());
        }

        /// <summary>
        /// Muted label span; static, because it uses only its parameters.
        /// </summary>
        private static void RenderLabel(RenderTreeBuilder builder, int sequence, string label)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "text-muted field-text");
            builder.AddContent(2, label);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Takes object so dates and strings can be passed straight in; null renders nothing.
        /// </summary>
        private static void RenderValue(RenderTreeBuilder builder, int sequence, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "card-text d-block");
            builder.AddContent(2, value);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The link is wrapped in a row div, so each link takes its own line.
        /// </summary>
        private static void RenderLink(RenderTreeBuilder builder, int sequence, string href, string text, bool newWindow)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "a");
            // target is added only when asked; otherwise the link opens in the same tab.
            if (newWindow)
                builder.AddAttribute(3, "target", "_blank");
            builder.AddAttribute(4, "href", href);
            builder.AddContent(5, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Label followed by value inside one card-text paragraph.
        /// </summary>
        private static void RenderTextField(RenderTreeBuilder builder, int sequence, string label, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "card-text");
            RenderLabel(builder, 2, label);
            RenderValue(builder, 3, value);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same as RenderTextField but with a link in place of the value.
        /// </summary>
        private static void RenderLinkField(RenderTreeBuilder builder, int sequence, string label, string href, string text, bool newWindow)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "card-text");
            RenderLabel(builder, 2, label);
            RenderLink(builder, 3, href, text, newWindow);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Half-width column for use inside RenderColumns.
        /// </summary>
        private static void RenderTextColumn(RenderTreeBuilder builder, int sequence, string label, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-6");
            RenderTextField(builder, 2, label, value);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Half-width column whose link always opens in a new window.
        /// </summary>
        private static void RenderLinkColumn(RenderTreeBuilder builder, int sequence, string label, string href, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-6");
            RenderLinkField(builder, 2, label, href, text, true);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns the address to use as the Social link target, or null when it is not a web or
        /// relative address; a null href is not written, so the text shows without a target.
        /// </summary>
        private static string WebLinkHref(string url)
        {
            // Null, empty and whitespace-only input is returned unchanged, giving an empty or
            // missing href.
            if (string.IsNullOrWhiteSpace(url))
                return url;
            var trimmed = url.Trim();
            if (Uri.TryCreate(trimmed, UriKind.Absolute, out var uri))
                return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps ? trimmed : null;
            return trimmed.Contains(':') ? null : trimmed;
        }

        /// <summary>
        /// Wraps a fragment of columns in a paragraph and a Bootstrap row; a null cssClass leaves
        /// the paragraph without a class.
        /// </summary>
        private static void RenderColumns(RenderTreeBuilder builder, int sequence, string cssClass, RenderFragment columns)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            if (cssClass != null)
                builder.AddAttribute(1, "class", cssClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.AddContent(4, columns);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Returns the value of a custom field as text
        /// </summary>
        private string GetValue(SELVANO.Shared.Models.Field field)
        {
            if (field != null)
            {
                // Checks string, then integer, then float, so a field with a null string and
                // UdefValueInt 5 returns "5".
                if (field.UdefValueString != null)
                    return field.UdefValueString;
                if (field.UdefValueInt.HasValue)
                    return field.UdefValueInt.ToString();
                if (field.UdefValueFloat.HasValue)
                    return field.UdefValueFloat.ToString();
            }
            // Reached both for a null field and for a field with no value set.
            return string.Empty;
        }

        /// <summary>
        /// Row count for the multiline description box.
        /// </summary>
        Dictionary<string, object> htmlAttribute = new Dictionary<string, object>() { { "rows", "9" } };
        string pageTitle = "ChannelCRM";

        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        [Inject]
        AppData appData { get; set; }

        [Inject]
        HttpClient Http { get; set; }

        /// <summary>
        /// Instance used only to call GetUdefValues, which merges the value row with the field
        /// definitions.
        /// </summary>
        SELVANO.Shared.Models.Field fields = new SELVANO.Shared.Models.Field();
        /// <summary>
        /// Starts as an empty instance so the first render, before loading finishes, can read its
        /// properties without a null reference.
        /// </summary>
        SELVANO.Shared.Models.Contact contact = new SELVANO.Shared.Models.Contact();
    }
}
