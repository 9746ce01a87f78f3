/*
 * Edits one incoming-mail lead rule, chosen by the numeric route id, together with its list of
 * capture commands, which the rule stores as a JSON string. Initialization loads the employees and
 * the tenant's rules, and loads the lead sources only once per shared app data. It then picks the
 * matching rule and deserializes its commands into the captures list shown in the grid. A row
 * click or Add puts a working copy in curcapture and opens the capture dialog, whose Save copies
 * the fields back into captures by ID. Only the page's Save serializes captures and PUTs the rule,
 * while Test runs the captures against the stored e-mail template to fill leadInfo for a preview
 * dialog that can post a marked test lead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Helpers;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Setup.LeadIncomingSetup
{
    /// <summary>
    /// The {id} segment fills Id. OnInitializedAsync parses it as an int to find the rule, while
    /// Delete puts the raw text into the DELETE URL.
    /// </summary>
    [Route("/leadincoming/edit/{id}")]
    public class LeadIncomingEdit : ComponentBase
    {
        [Inject] private IStringLocalizer<Resources.GlobalRes>? Loc { get; set; }
        [Inject] private SfDialogService? dialogService { get; set; }
        [Inject] private NavigationManager? navigationManager { get; set; } 
        /// <summary>
        /// Raw route text. It must parse as an int once any rule exists, because int.Parse throws
        /// FormatException on other input.
        /// </summary>
        [Parameter] public string? Id { get; set; }
		/// <summary>
		/// Shared application state, read here for the lead source cache, the current tenant id
		/// used to fetch rules, and the current employee.
		/// </summary>
		[Inject] private Services.AppData? appData { get; set; }
		[Inject] private HttpClient? Http { get; set; }

        /// <summary>
        /// Every rule of the current tenant. Only the one whose Id matches the route value is
        /// edited.
        /// </summary>
        private List<LeadIncomingMail> IncomingMails { get; set; } = new List<LeadIncomingMail>();

        /// <summary>
        /// The capture commands being edited. The grid, the capture dialog and Test all work on
        /// this list, and it reaches the server only when Save serializes it into curincoming.
        /// </summary>
        private List<CaptureCommand> captures { get; set; } = new List<CaptureCommand>();
        /// <summary>
        /// Data source of the Employee combo. The chosen employee's FullName becomes the capture's
        /// value.
        /// </summary>
        private List<Employee> employees { get; set; } = new List<Employee>();
        /// <summary>
        /// The rule loaded for Id, or null when no rule matches. Save writes the edited fields back
        /// into this object and PUTs it.
        /// </summary>
        private LeadIncomingMail? curincoming { get; set; } 
        /// <summary>
        /// HTML body of the sample e-mail. It is shown on the page, and GetSearchValue,
        /// SearchCapValue and the lead conversion scan it.
        /// </summary>
        private string emailtemplate { get; set; } = "";
        /// <summary>
        /// Display only: the rule's handle joined to a fixed mail domain.
        /// </summary>
        private string emailaddress { get; set; } = "";
        private string emailboxname { get; set; } = "";
        /// <summary>
        /// Status text shown beside the buttons after Save.
        /// </summary>
        private string message { get; set; } = "";
        /// <summary>
        /// Set by AddComponentReferenceCapture during rendering, so it stays null until the grid
        /// has rendered once.
        /// </summary>
        private SfGrid<CaptureCommand>? DataGrid;
        private CaptureCommandEdit? CaptureCommandEdit;
        /// <summary>
        /// Keys a capture can fill. These are the same sixteen names, in the same order, as the
        /// rows of the test preview table.
        /// </summary>
        private List<string> capturefields = new List<string>
        {"contactname", "contactmail", "contactphone", "contacttitle", "companyname", "companystreet", "companyzip", "companycity", "companystate", "companycountry", "companyvat", "companyean", "leadsource", "owner", "notes", "infotags" };

        /// <summary>
        /// Options for the command combo. The strings must match the == checks in
        /// BuildCaptureContent exactly, because those checks choose which inputs the dialog shows.
        /// </summary>
        private List<string> command = new List<string>
        {"Search", "Leadsource", "Employee" };

        /// <summary>
        /// Working copy edited in the capture dialog. It must be set before ShowCaptureDialog
        /// becomes true, because BuildCaptureContent dereferences it.
        /// </summary>
        private CaptureCommand? curcapture { get; set; }
        /// <summary>
        /// Result of the last Test or createLead conversion. BuildLeadInfoContent reads its fields.
        /// </summary>
        private LeadInfo? leadInfo { get; set; }
        private Guid Ownerguid { get; set; }
        /// <summary>
        /// Bound two-way to the capture dialog's Visible, so closing the dialog with its icon also
        /// clears this flag.
        /// </summary>
        private bool ShowCaptureDialog { get; set; }
        /// <summary>
        /// Bound two-way to the preview dialog's Visible. Test sets it, and closeleadinfo,
        /// CloseCaptureDialog and createLead clear it.
        /// </summary>
        private bool ShowCaptureTestDialog { get; set; }
        protected override async Task OnInitializedAsync() // lifecycle event
		{
			await base.OnInitializedAsync();
			// Lead sources are fetched only while the shared cache is empty, so later page visits
			// reuse the first result.
			if (appData.LeadSourceCache == null)
				appData.LeadSourceCache = await Http!.GetFromJsonAsync<LeadSource[]>($"api/leadsource");
			// Employees and rules are fetched on every initialization. The rules request is scoped
			// by the current tenant id.
			List<Employee>? emp = await Http?.GetFromJsonAsync<List<Employee>>($"api/Employees")!;
            employees = emp!;
            List<LeadIncomingMail>? mails = await Http?.GetFromJsonAsync<List<LeadIncomingMail>>($"/api/leadincoming/" + appData.CurrentTenantId)!;
            IncomingMails = mails!;
            Ownerguid = appData.CurrentEmployee.ID;
            // int.Parse runs inside the predicate, so it runs once per rule, and not at all when
            // the tenant has no rules. With no match, FirstOrDefault gives null and every field
            // below keeps its empty default.
            curincoming = IncomingMails.Where(s => s.Id.Equals(int.Parse(Id!))).FirstOrDefault();


            if (curincoming != null)
            {
                // The address is only displayed on the page and never sent back.
                emailaddress = curincoming.Emailhandle + "@mail.inbox.example";
                emailboxname = curincoming.emailboxname;
                emailtemplate = curincoming.EmailTemplate;

                // A null column means no commands were stored, since Save writes null for an empty
                // list. Deserializing "[]" gives an empty list, so the grid and Test receive a
                // list in both cases.
                if (curincoming.CaptureCommands != null)
                {
                    captures = JsonConvert.DeserializeObject<List<CaptureCommand>>(curincoming.CaptureCommands);
                }
                else
                {
                    captures = JsonConvert.DeserializeObject<List<CaptureCommand>>("[]");
                }

            }
            // Requests a render now that the loaded values are in the fields.
            StateHasChanged();
        }

        public async Task RecordClickHandlerAsync(RecordClickEventArgs<CaptureCommand> args) 
        {
			await Task.Delay(200);
			// Copies the clicked row instead of keeping a reference to it. Dialog edits therefore
			// leave the grid row untouched until Savecapture writes them back, and closing the
			// dialog discards them. The copied ID is what Savecapture and Removecapture use to
			// find the row again.
			curcapture = new CaptureCommand()
			{
				ID = args.RowData.ID,
				capturekey = args.RowData.capturekey,
				command = args.RowData.command,
				postfix = args.RowData.postfix,
				prefix = args.RowData.prefix,
				value = args.RowData.value,
			};

            ShowCaptureDialog = true;
        }
		public async Task Delete()
		{
			// Nothing happens when Id is the empty string.
			if (Id != "")
			{
				// Declining the confirmation returns before any request is sent.
				if (await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " this Lead Rule ?")== false)
				return;
				// The rule is deleted by its route id, and the page then goes back to the browse
				// list without inspecting the response.
				await Http?.DeleteAsync($"/api/leadincoming/" + Id!)!;
				navigationManager!.NavigateTo("/leadincoming/browse", false, false);
			}
		}
		protected async Task createLead()
		{
			List<LeadInfo> leadInfos = new List<LeadInfo>();
			// Converts again from the current captures and template rather than reusing the
			// preview's leadInfo, so edits made since Test are included.
			leadInfo = Leadhandler.ConvertMailToLead(captures, emailtemplate!);

			// When the conversion gives null, nothing is posted and the preview dialog stays open.
			if (leadInfo != null)
			{
				// Marks the lead as a test. For example, contactname "Jane Doe" becomes "Jane Doe
				// - test", and notes get a leading test notice.
				leadInfo.notes = "This is a test !!! - " + leadInfo.notes;
				leadInfo.contactname = leadInfo.contactname + " - test";
				leadInfo.companyname = leadInfo.companyname + " - test";
				leadInfos.Add(leadInfo);
				// The endpoint takes a list, so a single-element list is sent.
				await Http?.PostAsJsonAsync($"/api/leads/createleadinternal", leadInfos)!;
				await Task.Delay(200);
				// The confirm dialog serves only as a notice, and its result is ignored.
				await dialogService.ConfirmAsync(Loc!["Lead created"]);
				ShowCaptureTestDialog = false;
			}
		}
		public async Task Test()
        {
            // Fills leadInfo from the current, possibly unsaved, captures. The preview dialog
            // opened below renders from it.
            leadInfo = Leadhandler.ConvertMailToLead(captures, emailtemplate!);
            await Task.Delay(200);
            ShowCaptureTestDialog = true;
        }
        private void closeleadinfo()
        {
            ShowCaptureTestDialog = false;
        }
        public async void Save()
        {
            // Serializes first and then replaces the result with null when the list is empty, so
            // an empty rule is stored as null rather than "[]". OnInitializedAsync handles both
            // forms.
            curincoming!.CaptureCommands = JsonConvert.SerializeObject(captures);
            // Only the mailbox name and the commands are copied into the rule. The template and
            // the handle are sent back as they were loaded.
            curincoming.emailboxname = emailboxname;
			if (captures.Count == 0)
				curincoming.CaptureCommands = null;
			await Http?.PutAsJsonAsync($"/api/leadincoming/{curincoming.Id}", curincoming);
            // Sets the status text and clears it again 300 ms later.
            message = Loc["Saved"];
            await Task.Delay(300);
            message = Loc[""];
        }
        public void AddCapture()
        {
            // Savecapture treats an ID equal to Guid.Empty as a new entry and Removecapture
            // ignores it, so this object is added to captures only through Savecapture.
            curcapture = new CaptureCommand();
            ShowCaptureDialog = true;
        }
        public void Back()
        {
            navigationManager.NavigateTo(@"/leadincoming/browse"); 
        }
        
        public void Savecapture()
        {
            // A new entry gets a fresh Guid and is added as this same object, so the copy below
            // writes each field onto itself. For a copy made in RecordClickHandlerAsync, the copy
            // below is what applies the dialog's changes to the list element.
            if (curcapture.ID == Guid.Empty)
            {
                curcapture.ID = Guid.NewGuid();
                captures.Add(curcapture);
            }
            // FindIndex returns -1 when no element has this ID, and indexing with -1 throws
            // ArgumentOutOfRangeException.
            int index = captures.FindIndex(x => x.ID == curcapture.ID);
            captures[index].capturekey = curcapture.capturekey;
            captures[index].command = curcapture.command;
            captures[index].prefix = curcapture.prefix;
            captures[index].postfix = curcapture.postfix;
            captures[index].value = curcapture.value;
            
            ShowCaptureDialog = false;
            // The list is changed in place, so the grid is told to refresh as well as the page
            // render. DataGrid must already have been captured.
            StateHasChanged();
            DataGrid.Refresh();
        }
        public void Removecapture()
        {
            // A command that was never saved still has ID Guid.Empty and is not in the list, so
            // only the dialog closes.
            if (curcapture.ID != Guid.Empty)
            {
                int index = captures.FindIndex(x => x.ID == curcapture.ID);
                captures.RemoveAt(index);
            }

            ShowCaptureDialog = false;
            StateHasChanged();
            DataGrid.Refresh();
        }

        /// <summary>
        /// Derives prefix and postfix from a sample value: the 4 characters before and up to 4 after its
        /// first occurrence in the template. With template "Name: Jane Doe&lt;br&gt;" and value
        /// "Jane Doe" (found at 6), prefix becomes "me: " and postfix "&lt;br&gt;".
        /// </summary>
        public void GetSearchValue()
        {
            int Startindex = 0;
            if (curcapture.value != null)
            {
                string findstring = curcapture.value.ToString()!;
                // An empty value keeps Startindex at 0, which the check below rejects.
                if (findstring.Length > 0)
                    Startindex = emailtemplate!.IndexOf(findstring);
                // Only a match at index 5 or later sets prefix and postfix. A match at 0 to 4, no
                // match (-1) or an empty value leaves both unchanged.
                if (Startindex > 4)
                {
                    curcapture.prefix = emailtemplate.Substring(Startindex - 4, 4);
                    // The postfix length is clamped to what remains after the value. For example,
                    // with a 20-character template and a value ending at index 18, only 2
                    // characters are taken.
                    curcapture.postfix = emailtemplate.Substring(Startindex + findstring.Length, Math.Min(4, emailtemplate.Length - Startindex - findstring.Length));
                }
                StateHasChanged();

            }
        }
        /// <summary>
        /// Cuts the template after the first prefix and takes the text up to the next postfix. With
        /// template "Name: Jane Doe&lt;br&gt;", prefix "me: " and postfix "&lt;br&gt;", the prefix
        /// is at 2, the remainder is "Jane Doe&lt;br&gt;", the postfix is at 8, and value becomes
        /// "Jane Doe".
        /// </summary>
        public string SearchCapValue()
        {
            int findindex=0;
            int endindex = 0;
            string maildoc = emailtemplate!;
            // Prefix and postfix must be non-null, since string.IndexOf throws
            // ArgumentNullException on null. An empty prefix matches at 0.
            findindex=maildoc.IndexOf(curcapture.prefix);
            // A negative index means the prefix was not found. If prefix or postfix is missing,
            // value keeps its old content.
            if(findindex>=0)
            {
				maildoc = maildoc.Substring(findindex+curcapture.prefix.Length);
                endindex = maildoc.IndexOf(curcapture.postfix);
			}
            // An endindex of 0 means the postfix comes right after the prefix. That case also
            // leaves value unchanged, so an empty capture is never written here.
            if (endindex > 0)
            {
                curcapture.value = maildoc.Substring(0,endindex);
            }
            return curcapture.value;
        }
        
        public void CloseCaptureDialog()
        {
            // Clears the preview flag, doing the same as closeleadinfo.
            ShowCaptureTestDialog = false;
            StateHasChanged();
        }

        /// <summary>
        /// Sequence numbers are fixed per call site so the renderer can diff frames. Each helper
        /// call reserves a block: for example, AddButton at 15 uses 15 to 20, so the next literal
        /// is 21.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Lead Incoming (Edit)</h3>\n");
            builder.AddMarkupContent(1, "<h5>Add capture fields in the grid below</h5>\n");
            builder.OpenElement(2, "p");
            builder.AddContent(3, "E-mailbox name: ");
            builder.OpenComponent<SfTextBox>(4);
            builder.AddAttribute(5, "Width", "250px");
            builder.AddAttribute(6, "Placeholder", Loc!["<name you inbox>"].Value);
            builder.AddAttribute(7, "Value", emailboxname);
            // Value, ValueChanged and ValueExpression together bind emailboxname both ways. Typed
            // text reaches the server only through Save.
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => emailboxname = value));
            builder.AddAttribute(9, "ValueExpression", (Expression<Func<string>>)(() => emailboxname));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(10, "\n");
            builder.OpenElement(11, "p");
            builder.AddContent(12, "E-mail is: ");
            builder.AddContent(13, emailaddress);
            builder.CloseElement();
            builder.AddMarkupContent(14, "\n");
            AddButton(builder, 15, Loc!["Delete"].Value, EventCallback.Factory.Create<MouseEventArgs>(this, Delete), "btn btn-primary");
            builder.AddMarkupContent(21, "\n");
            AddButton(builder, 22, Loc!["Back"].Value, EventCallback.Factory.Create<MouseEventArgs>(this, Back), "btn btn-primary");
            builder.AddMarkupContent(28, "\n<br>\n");

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "row");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "col-4");
            builder.OpenComponent<SfGrid<CaptureCommand>>(33);
            builder.AddAttribute(34, "ID", "Grid");
            // The grid receives the captures list itself, so in-place changes show only after
            // DataGrid.Refresh.
            builder.AddAttribute(35, "DataSource", captures);
            builder.AddAttribute(36, "AllowPaging", true);
            builder.AddAttribute(37, "Height", "415");
            builder.AddAttribute(38, "Width", "500");
            builder.AddAttribute(39, "ChildContent", new RenderFragment(grid =>
            {
                grid.OpenComponent<GridEvents<CaptureCommand>>(40);
                // A row click starts editing a copy of that row.
                grid.AddAttribute(41, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<CaptureCommand>>(this, RecordClickHandlerAsync));
                grid.CloseComponent();
                grid.AddMarkupContent(42, "\n");
                grid.OpenComponent<GridColumns>(43);
                grid.AddAttribute(44, "ChildContent", new RenderFragment(columns =>
                {
                    columns.OpenComponent<GridColumn>(45);
                    // Columns bind by property name through nameof, so renaming a CaptureCommand
                    // property keeps them in step. Prefix and postfix have no column.
                    columns.AddAttribute(46, "Field", nameof(CaptureCommand.capturekey));
                    columns.AddAttribute(47, "HeaderText", "Capture Key");
                    columns.AddAttribute(48, "Width", "120");
                    columns.CloseComponent();
                    columns.AddMarkupContent(49, "\n");
                    columns.OpenComponent<GridColumn>(50);
                    columns.AddAttribute(51, "Field", nameof(CaptureCommand.command));
                    columns.AddAttribute(52, "HeaderText", "Command");
                    columns.AddAttribute(53, "Width", "80");
                    columns.AddAttribute(54, "TextAlign", TextAlign.Left);
                    columns.CloseComponent();
                    columns.AddMarkupContent(55, "\n");
                    columns.OpenComponent<GridColumn>(56);
                    columns.AddAttribute(57, "Field", nameof(CaptureCommand.value));
                    columns.AddAttribute(58, "HeaderText", "Value");
                    columns.AddAttribute(59, "Width", "150");
                    columns.AddAttribute(60, "TextAlign", TextAlign.Left);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Stores the grid instance in DataGrid after rendering, where Savecapture and
            // Removecapture use it to call Refresh.
            builder.AddComponentReferenceCapture(61, reference => DataGrid = (SfGrid<CaptureCommand>)reference);
            builder.CloseComponent();
            builder.AddMarkupContent(62, "\n");
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "form-inline");
            // Add and Test only change local state, while Save is the one button that sends the
            // rule to the server.
            AddButton(builder, 65, Loc!["Add"].Value, EventCallback.Factory.Create<MouseEventArgs>(this, AddCapture), "btn btn-primary");
            builder.AddMarkupContent(71, "\n");
            AddButton(builder, 72, Loc!["Save"].Value, EventCallback.Factory.Create<MouseEventArgs>(this, Save), "btn btn-primary");
            builder.AddMarkupContent(78, "\n");
            AddButton(builder, 79, Loc!["Test"].Value, EventCallback.Factory.Create<MouseEventArgs>(this, Test), "btn btn-secondary");
            builder.AddMarkupContent(85, "\n");
            builder.AddContent(86, message);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(87, "\n");
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "col-8");
            builder.AddMarkupContent(90, "<h5>Here is the E-mail body in HTMl to help you identify the different fields to capture</h5>\n");
            builder.OpenElement(91, "code");
            builder.AddAttribute(92, "style", "font-family: monospace;");
            // Added as text, so the e-mail body appears as its HTML markup instead of being
            // rendered. This lets the user copy exact prefixes and postfixes.
            builder.AddContent(93, emailtemplate);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(94, "\n\n");

            // Capture dialog: an outer SfDialog whose content is a second SfDialog holding the
            // form. Both show and hide with ShowCaptureDialog.
            builder.OpenComponent<SfDialog>(95);
            builder.AddAttribute(96, "Width", "400px");
            builder.AddAttribute(97, "ShowCloseIcon", true);
            builder.AddAttribute(98, "AllowDragging", true);
            builder.AddAttribute(99, "EnableResize", true);
            builder.AddAttribute(100, "IsModal", true);
            builder.AddAttribute(101, "Visible", ShowCaptureDialog);
            builder.AddAttribute(102, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCaptureDialog = value));
            builder.AddAttribute(103, "ChildContent", new RenderFragment(outerDialog =>
            {
                outerDialog.OpenComponent<DialogTemplates>(104);
                outerDialog.AddAttribute(105, "Header", new RenderFragment(header => header.AddContent(106, "Commands")));
                outerDialog.AddAttribute(107, "Content", new RenderFragment(outerContent =>
                {
                    outerContent.OpenComponent<SfDialog>(108);
                    outerContent.AddAttribute(109, "Width", "400px");
                    outerContent.AddAttribute(110, "ShowCloseIcon", true);
                    outerContent.AddAttribute(111, "AllowDragging", true);
                    outerContent.AddAttribute(112, "EnableResize", true);
                    outerContent.AddAttribute(113, "IsModal", true);
                    outerContent.AddAttribute(114, "Visible", ShowCaptureDialog);
                    outerContent.AddAttribute(115, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCaptureDialog = value));
                    outerContent.AddAttribute(116, "ChildContent", new RenderFragment(innerDialog =>
                    {
                        innerDialog.OpenComponent<DialogTemplates>(117);
                        innerDialog.AddAttribute(118, "Header", new RenderFragment(header => header.AddContent(119, "Commands")));
                        // The form reads curcapture, so this dialog may become visible only after
                        // AddCapture or a row click has set it.
                        innerDialog.AddAttribute(120, "Content", new RenderFragment(BuildCaptureContent));
                        innerDialog.CloseComponent();
                        innerDialog.AddMarkupContent(121, "\n");
                        innerDialog.OpenComponent<DialogPositionData>(122);
                        innerDialog.AddAttribute(123, "X", "center");
                        innerDialog.AddAttribute(124, "Y", "center");
                        innerDialog.CloseComponent();
                    }));
                    outerContent.CloseComponent();
                }));
                outerDialog.CloseComponent();
                outerDialog.AddMarkupContent(125, "\n");
                outerDialog.OpenComponent<DialogPositionData>(126);
                outerDialog.AddAttribute(127, "X", "center");
                outerDialog.AddAttribute(128, "Y", "center");
                outerDialog.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(129, "\n\n");

            // Preview dialog, shown by Test after leadInfo is filled.
            builder.OpenComponent<SfDialog>(130);
            builder.AddAttribute(131, "Width", "600px");
            builder.AddAttribute(132, "ShowCloseIcon", true);
            builder.AddAttribute(133, "AllowDragging", true);
            builder.AddAttribute(134, "EnableResize", true);
            builder.AddAttribute(135, "IsModal", true);
            builder.AddAttribute(136, "Visible", ShowCaptureTestDialog);
            builder.AddAttribute(137, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCaptureTestDialog = value));
            builder.AddAttribute(138, "ChildContent", new RenderFragment(testDialog =>
            {
                testDialog.OpenComponent<DialogTemplates>(139);
                testDialog.AddAttribute(140, "Header", new RenderFragment(header => header.AddContent(141, "Commands")));
                testDialog.AddAttribute(142, "Content", new RenderFragment(BuildLeadInfoContent));
                testDialog.CloseComponent();
                testDialog.AddMarkupContent(143, "\n");
                testDialog.OpenComponent<DialogPositionData>(144);
                testDialog.AddAttribute(145, "X", "center");
                testDialog.AddAttribute(146, "Y", "center");
                testDialog.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(147, "\n\n");
            // Page-wide table styling, applied to the preview table.
            builder.AddMarkupContent(148, "<style>\n    table {\n        border-collapse: collapse;\n        width: 100%;\n    }\n\n    td, th {\n        border: 1px solid black;\n        padding: 4px;\n        text-align: left;\n    }\n\n    th {\n        background-color: #f2f2f2;\n    }\n</style>\n\n;\n");
        }

        /// <summary>
        /// Builds the capture form. Each input writes straight into curcapture, and the command
        /// value decides which extra inputs appear. The three branches exclude each other, but each
        /// still uses its own sequence range.
        /// </summary>
        private void BuildCaptureContent(RenderTreeBuilder content)
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "form-group form-group-narrow");
            AddLabel(content, 2, Loc!["CaptureKey"].Value);
            content.AddMarkupContent(6, "\n");
            content.OpenComponent<SfComboBox<string, string>>(7);
            content.AddAttribute(8, "PopupWidth", "300px");
            content.AddAttribute(9, "Autofill", true);
            content.AddAttribute(10, "DataSource", capturefields);
            // The chosen key names the lead field that this capture fills.
            content.AddAttribute(11, "Value", curcapture!.capturekey);
            content.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => curcapture!.capturekey = value));
            content.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => curcapture!.capturekey));
            content.AddAttribute(14, "ChildContent", new RenderFragment(combo =>
            {
                combo.OpenComponent<ComboBoxFieldSettings>(15);
                combo.AddAttribute(16, "Text", "name");
                combo.AddAttribute(17, "Value", "string");
                combo.CloseComponent();
                combo.AddMarkupContent(18, "\n");
                combo.OpenComponent<ComboBoxTemplates<string>>(19);
                combo.CloseComponent();
            }));
            content.CloseComponent();
            content.CloseElement();
            content.AddMarkupContent(20, "\n");

            content.OpenElement(21, "div");
            content.AddAttribute(22, "class", "form-group form-group-narrow");
            AddLabel(content, 23, Loc!["CaptureCommand"].Value);
            content.AddMarkupContent(27, "\n");
            content.OpenComponent<SfComboBox<string, string>>(28);
            content.AddAttribute(29, "PopupWidth", "300px");
            content.AddAttribute(30, "Autofill", true);
            content.AddAttribute(31, "DataSource", command);
            content.AddAttribute(32, "Value", curcapture!.command);
            // Changing the command rerenders the form, which swaps the inputs below.
            content.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => curcapture!.command = value));
            content.AddAttribute(34, "ValueExpression", (Expression<Func<string>>)(() => curcapture!.command));
            content.AddAttribute(35, "ChildContent", new RenderFragment(combo =>
            {
                combo.OpenComponent<ComboBoxFieldSettings>(36);
                combo.AddAttribute(37, "Text", "name");
                combo.AddAttribute(38, "Value", "id");
                combo.CloseComponent();
                combo.AddMarkupContent(39, "\n");
                combo.OpenComponent<ComboBoxTemplates<string>>(40);
                combo.CloseComponent();
            }));
            content.CloseComponent();
            content.CloseElement();

            // Search captures the text between prefix and postfix in the template. Find derives
            // prefix and postfix from a sample value typed here.
            if (curcapture!.command == "Search")
            {
                content.OpenElement(41, "div");
                content.AddAttribute(42, "class", "form-group form-group-narrow");
                AddLabel(content, 43, Loc!["Value"].Value);
                content.AddMarkupContent(47, "\n");
                content.OpenComponent<SfTextBox>(48);
                content.AddAttribute(49, "Placeholder", "<value>");
                content.AddAttribute(50, "Value", curcapture!.value);
                content.AddAttribute(51, "ValueChanged", EventCallback.Factory.Create<string>(this, value => curcapture!.value = value));
                content.AddAttribute(52, "ValueExpression", (Expression<Func<string>>)(() => curcapture!.value));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(53, "\n");

                content.OpenElement(54, "div");
                content.AddAttribute(55, "class", "form-group form-group-narrow");
                AddLabel(content, 56, Loc!["Prefix"].Value);
                content.AddMarkupContent(60, "\n");
                content.OpenComponent<SfTextBox>(61);
                content.AddAttribute(62, "Placeholder", "<prefix>");
                content.AddAttribute(63, "Value", curcapture!.prefix);
                content.AddAttribute(64, "ValueChanged", EventCallback.Factory.Create<string>(this, value => curcapture!.prefix = value));
                content.AddAttribute(65, "ValueExpression", (Expression<Func<string>>)(() => curcapture!.prefix));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(66, "\n");

                content.OpenElement(67, "div");
                content.AddAttribute(68, "class", "form-group form-group-narrow");
                AddLabel(content, 69, Loc!["Postfix"].Value);
                content.AddMarkupContent(73, "\n");
                content.OpenComponent<SfTextBox>(74);
                content.AddAttribute(75, "Placeholder", "<postfix>");
                content.AddAttribute(76, "Value", curcapture!.postfix);
                content.AddAttribute(77, "ValueChanged", EventCallback.Factory.Create<string>(this, value => curcapture!.postfix = value));
                content.AddAttribute(78, "ValueExpression", (Expression<Func<string>>)(() => curcapture!.postfix));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(79, "\n");
                AddButton(content, 80, Loc!["Find"].Value, EventCallback.Factory.Create<MouseEventArgs>(this, GetSearchValue), "btn btn-primary");
            }
            // Leadsource stores a lead source's name as value. The combo maps both text and value
            // to the name field.
            if (curcapture!.command == "Leadsource")
            {
                content.OpenElement(86, "div");
                content.AddAttribute(87, "class", "form-group form-group-narrow");
                AddLabel(content, 88, Loc!["LeadSource"].Value);
                content.AddMarkupContent(92, "\n");
                content.OpenComponent<SfComboBox<string, LeadSource>>(93);
                content.AddAttribute(94, "PopupWidth", "300px");
                content.AddAttribute(95, "Autofill", true);
                // The cache filled in OnInitializedAsync.
                content.AddAttribute(96, "DataSource", appData!.LeadSourceCache);
                content.AddAttribute(97, "Value", curcapture!.value);
                content.AddAttribute(98, "ValueChanged", EventCallback.Factory.Create<string>(this, value => curcapture!.value = value));
                content.AddAttribute(99, "ValueExpression", (Expression<Func<string>>)(() => curcapture!.value));
                content.AddAttribute(100, "ChildContent", new RenderFragment(combo =>
                {
                    combo.OpenComponent<ComboBoxFieldSettings>(101);
                    combo.AddAttribute(102, "Text", "name");
                    combo.AddAttribute(103, "Value", "name");
                    combo.CloseComponent();
                    combo.AddMarkupContent(104, "\n");
                    combo.OpenComponent<ComboBoxTemplates<LeadSource>>(105);
                    combo.AddAttribute(106, "ItemTemplate", new RenderFragment<LeadSource>(ComboContext => item =>
                    {
                        item.OpenElement(107, "div");
                        item.AddAttribute(108, "class", "name");
                        item.AddAttribute(109, "title", ComboContext.name);
                        item.AddContent(110, ComboContext.name);
                        item.CloseElement();
                    }));
                    combo.CloseComponent();
                }));
                content.CloseComponent();
                content.CloseElement();
            }
            // Employee stores the chosen employee's FullName as value.
            if (curcapture!.command == "Employee")
            {
                content.OpenElement(111, "div");
                content.AddAttribute(112, "class", "form-group form-group-narrow");
                AddLabel(content, 113, Loc!["Employee"].Value);
                content.AddMarkupContent(117, "\n");
                content.OpenComponent<SfComboBox<string, Employee>>(118);
                content.AddAttribute(119, "PopupWidth", "300px");
                content.AddAttribute(120, "Autofill", true);
                content.AddAttribute(121, "DataSource", employees);
                content.AddAttribute(122, "Value", curcapture!.value);
                content.AddAttribute(123, "ValueChanged", EventCallback.Factory.Create<string>(this, value => curcapture!.value = value));
                content.AddAttribute(124, "ValueExpression", (Expression<Func<string>>)(() => curcapture!.value));
                content.AddAttribute(125, "ChildContent", new RenderFragment(combo =>
                {
                    combo.OpenComponent<ComboBoxFieldSettings>(126);
                    combo.AddAttribute(127, "Text", "FullName");
                    combo.AddAttribute(128, "Value", "FullName");
                    combo.CloseComponent();
                    combo.AddMarkupContent(129, "\n");
                    combo.OpenComponent<ComboBoxTemplates<Employee>>(130);
                    combo.AddAttribute(131, "ItemTemplate", new RenderFragment<Employee>(ComboContext => item =>
                    {
                        item.OpenElement(132, "div");
                        item.AddAttribute(133, "class", "name");
                        item.AddAttribute(134, "title", ComboContext.FullName);
                        item.AddContent(135, ComboContext.FullName);
                        item.CloseElement();
                    }));
                    combo.CloseComponent();
                }));
                content.CloseComponent();
                content.CloseElement();
            }
            // Save and Remove appear for every command type.
            AddButton(content, 136, Loc!["Save"].Value, EventCallback.Factory.Create<MouseEventArgs>(this, Savecapture), "btn btn-primary");
            content.AddMarkupContent(142, "\n");
            AddButton(content, 143, Loc!["Remove"].Value, EventCallback.Factory.Create<MouseEventArgs>(this, Removecapture), "btn btn-primary");
        }

        /// <summary>
        /// Shows each field of leadInfo in a two-column table, one AddLeadRow per field, stepping
        /// the sequence by 5 because each row uses five numbers. leadInfo must be non-null when
        /// this renders.
        /// </summary>
        private void BuildLeadInfoContent(RenderTreeBuilder content)
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "container");
            content.AddAttribute(2, "style", "font-family: monospace;");
            content.OpenElement(3, "table");
            content.AddAttribute(4, "border", "1");
            content.AddMarkupContent(5, "<thead><tr><th>Fieldname</th>\n                        <th>Value</th></tr></thead>\n");
            content.OpenElement(6, "tbody");
            AddLeadRow(content, 10, "Contact Name: ", leadInfo!.contactname);
            AddLeadRow(content, 15, "Contact Mail: ", leadInfo!.contactmail);
            AddLeadRow(content, 20, "Contact Phone: ", leadInfo!.contactphone);
            AddLeadRow(content, 25, "Contact Title: ", leadInfo!.contacttitle);
            AddLeadRow(content, 30, "Companyname: ", leadInfo!.companyname);
            AddLeadRow(content, 35, "Companystreet: ", leadInfo!.companystreet);
            AddLeadRow(content, 40, "Companyzip: ", leadInfo!.companyzip);
            AddLeadRow(content, 45, "Companycity: ", leadInfo!.companycity);
            AddLeadRow(content, 50, "Companystate: ", leadInfo!.companystate);
            AddLeadRow(content, 55, "Companycountry: ", leadInfo!.companycountry);
            AddLeadRow(content, 60, "Company VAT: ", leadInfo!.companyvat);
            AddLeadRow(content, 65, "Company EAN: ", leadInfo!.companyean);
            AddLeadRow(content, 70, "Leadsource: ", leadInfo!.leadsource);
            AddLeadRow(content, 75, "Owner: ", leadInfo!.owner);
            AddLeadRow(content, 80, "Notes: ", leadInfo!.notes);
            AddLeadRow(content, 85, "Infotags: ", leadInfo!.infotags);
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(90, "\n            <br>\n            ");
            content.OpenElement(91, "div");
            content.AddAttribute(92, "class", "form-inline");
            AddButton(content, 93, Loc!["Close"].Value, EventCallback.Factory.Create<MouseEventArgs>(this, closeleadinfo), "btn btn-primary");
            content.AddMarkupContent(99, "\n");
            // Posts a real lead, marked as a test, built from the current captures.
            AddButton(content, 100, Loc!["Create Test Lead"].Value, EventCallback.Factory.Create<MouseEventArgs>(this, createLead), "btn btn-secondary");
            content.CloseElement();
        }

        /// <summary>
        /// Renders an input of type button. It uses sequence to sequence+5, so callers must leave
        /// six numbers, for example 65 to 70 before the next literal 71.
        /// </summary>
        private static void AddButton(RenderTreeBuilder builder, int sequence, string text, EventCallback<MouseEventArgs> onclick, string cssClass)
        {
            builder.OpenElement(sequence, "input");
            builder.AddAttribute(sequence + 1, "style", "margin-top:10px");
            builder.AddAttribute(sequence + 2, "type", "button");
            builder.AddAttribute(sequence + 3, "value", text);
            // Passing the EventCallback as onclick ties the click to this component, which
            // rerenders after the handler runs.
            builder.AddAttribute(sequence + 4, "onclick", onclick);
            builder.AddAttribute(sequence + 5, "class", cssClass);
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequence to sequence+2. Callers step by four, for example 2 and then 6, which
        /// leaves one number unused.
        /// </summary>
        private static void AddLabel(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "class", "control-label control-label-narrow");
            builder.AddContent(sequence + 2, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequence to sequence+4, five numbers, which matches the step of 5 in
        /// BuildLeadInfoContent.
        /// </summary>
        private static void AddLeadRow(RenderTreeBuilder builder, int sequence, string label, object? value)
        {
            builder.OpenElement(sequence, "tr");
            // The label is added as raw markup, so it must be valid HTML. The value below is added
            // as text and gets encoded.
            builder.AddMarkupContent(sequence + 1, "<td>" + label + "</td>\n");
            builder.OpenElement(sequence + 2, "td");
            builder.AddContent(sequence + 3, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(sequence + 4, "\n");
        }
    }
}
