/*
 * Renders the page at /leadincoming/browse, which lists the current tenant's incoming lead
 * mailboxes in a Syncfusion grid. LoadIncomingMailBoxes fetches LeadIncomingMail records from the
 * API and turns each one into a Leadmailbox row. Initialisation, the Add Mailbox button and the
 * Refresh button all repeat the same steps: load the rows, call StateHasChanged, then refresh the
 * grid through the DataGrid reference. Clicking a row either shows a dialog or opens the mailbox's
 * edit page, depending on whether the mailbox has an e-mail template.
 */
using BlazorDialog;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;


namespace SELVANO.Client.Pages.Setup.LeadIncomingSetup
{
    [Route("/leadincoming/browse")]
    public class LeadIncomingBrowser : ComponentBase
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }


        [Inject] BlazorDialog.IBlazorDialogService dialogService { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Supplies CurrentTenantId and CurrentUserName. CurrentTenantId is put into URLs as text
        /// and is also parsed with int.Parse, so it must hold integer text or adding a mailbox
        /// throws FormatException.
        /// </summary>
        [Inject] AppData appData { get; set; }
		[Inject] HttpClient Http { get; set; }
		/// <summary>
		/// Raw API records. Each load replaces this list with a new instance.
		/// </summary>
		private List<LeadIncomingMail> IncomingMails { get; set; } = new List<LeadIncomingMail>();
		private string leademail { get; set; } = "";
        /// <summary>
        /// The grid's DataSource. The same list instance is cleared and refilled on each load, so
        /// the reference handed to the grid in BuildRenderTree stays current.
        /// </summary>
        List<Leadmailbox> leadmailboxes { get; set; } = new List<Leadmailbox>();

		/// <summary>
		/// Assigned by the component reference capture in BuildRenderTree when the grid renders.
		/// </summary>
		private SfGrid<Leadmailbox> DataGrid;
		protected override async Task OnInitializedAsync()
		{
			await base.OnInitializedAsync();
			await LoadIncomingMailBoxes();
			StateHasChanged();
			await DataGrid.Refresh();
		}

		public async Task LoadIncomingMailBoxes()
		{
            // This Clear empties the previous list, and the assignment on the next line then
            // replaces the list anyway.
            IncomingMails.Clear();
			// For a tenant id of "7" the request goes to "/api/leadincoming/7". GetFromJsonAsync
			// throws HttpRequestException on a non-success status, so the rows are left as they
			// were.
			IncomingMails = await Http.GetFromJsonAsync<List<LeadIncomingMail>>("/api/leadincoming/" + appData.CurrentTenantId.ToString());
			leadmailboxes.Clear();

			foreach (var Mail in IncomingMails)
			{
				leadmailboxes.Add(new Leadmailbox { Id = Mail.Id, Leademail = Mail.Emailhandle + "@mail.example", Leadmailboxname = Mail.emailboxname, CaptureCommands = (!String.IsNullOrEmpty(Mail.CaptureCommands)), EmailTemplate = (!String.IsNullOrEmpty(Mail.EmailTemplate)), Lastused = Mail.LastUsed });
            }
		}
        

        /// <summary>
        /// Runs on a grid row click. RowData is the clicked Leadmailbox, whose EmailTemplate flag
        /// was derived during loading.
        /// </summary>
        public async Task RecordClickHandlerAsync(RecordClickEventArgs<Leadmailbox> args)
        {
            if (!args.RowData.EmailTemplate)
            {
               // Tells the user which address to forward a mail to. The dialog's string result is
               // awaited but not used.
               await dialogService.ShowDialog<string>("message-dialog", "No E-mail template found. Forward an E-mail to " + args.RowData.Leademail + " and try again.");
            }
            else
            {
                // For Id 12 this goes to "/leadincoming/edit/12".
                navigationManager.NavigateTo("/leadincoming/edit/" + args.RowData.Id.ToString());
            }
        }
        /// <summary>
        /// Creates a mailbox that holds only tenant and audit fields, then reloads so the new row
        /// appears.
        /// </summary>
        public async Task addMailboxAsync()
        {
            var mailbox = new LeadIncomingMail()
            {
                TenantId = int.Parse(appData.CurrentTenantId),
                TenantURL = navigationManager.BaseUri.ToString(),
                createdby = appData.CurrentUserName,
                createddate = DateTime.Now
            };
            // The POST response is not inspected, so the reload below runs whatever the server
            // returns.
            await Http.PostAsJsonAsync("/api/leadincoming", mailbox);
            await LoadIncomingMailBoxes();
            StateHasChanged();
            await DataGrid.Refresh();
        }

        /// <summary>
        /// Bound to the Refresh button. It repeats the reload, re-render and grid refresh steps
        /// used after adding a mailbox.
        /// </summary>
        protected async Task RefreshGrid()
        {
            await LoadIncomingMailBoxes();
            StateHasChanged();
            await DataGrid.Refresh();
        }

        public void Back()
        {
            navigationManager.NavigateTo("/setup");
        }

        /// <summary>
        /// Hand-written render tree. The sequence numbers are fixed constants in source order so
        /// Blazor can diff renders, which means renumbering or reordering them changes how updates
        /// are matched.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "control-section main-padded");
            builder.AddMarkupContent(2, "<br>\n    ");
            builder.AddMarkupContent(3, "<h3>Lead Incoming mailboxes</h3>\n    <br>\n    ");
            builder.AddMarkupContent(4, "<h5>Click on the inbox below you want to extract lead fields from.</h5>\n    ");

            builder.OpenComponent<SfGrid<Leadmailbox>>(5);
            builder.AddAttribute(6, "ID", "Grid");
            // Passes the leadmailboxes instance itself, which is why LoadIncomingMailBoxes refills
            // it in place.
            builder.AddAttribute(7, "DataSource", leadmailboxes);
            builder.AddAttribute(8, "AllowSorting", true);
            builder.AddAttribute(9, "Height", "215");
            builder.AddAttribute(10, "Width", "900");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Leadmailbox>>(12);
                // Wires row clicks to RecordClickHandlerAsync.
                gridContent.AddAttribute(13, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Leadmailbox>>(this, RecordClickHandlerAsync));
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(14, "\n        ");

                gridContent.OpenComponent<GridColumns>(15);
                gridContent.AddAttribute(16, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(17);
                    // Field strings must match Leadmailbox property names exactly, or the column
                    // shows nothing.
                    columns.AddAttribute(18, "Field", "Id");
                    columns.AddAttribute(19, "HeaderText", "ID");
                    columns.AddAttribute(20, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(21, "AutoFit", true);
                    // The hidden Id column is the grid's primary key. The same Id is used for the
                    // edit route.
                    columns.AddAttribute(22, "IsPrimaryKey", true);
                    columns.AddAttribute(23, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(24);
                    columns.AddAttribute(25, "Field", "Leadmailboxname");
                    columns.AddAttribute(26, "HeaderText", "Inbox name");
                    columns.AddAttribute(27, "Width", "150");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(28);
                    columns.AddAttribute(29, "Field", "Leademail");
                    columns.AddAttribute(30, "HeaderText", "Inbox e-mail");
                    columns.AddAttribute(31, "AutoFit", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(32);
                    columns.AddAttribute(33, "Field", "EmailTemplate");
                    columns.AddAttribute(34, "HeaderText", "Has Template");
                    columns.AddAttribute(35, "AutoFit", true);
                    columns.AddAttribute(36, "TextAlign", TextAlign.Center);
                    // Shows the boolean EmailTemplate flag as a checkbox rather than as text.
                    columns.AddAttribute(37, "DisplayAsCheckBox", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(38);
                    columns.AddAttribute(39, "Field", "CaptureCommands");
                    columns.AddAttribute(40, "HeaderText", "Hast Capture Fields");
                    columns.AddAttribute(41, "AutoFit", true);
                    columns.AddAttribute(42, "TextAlign", TextAlign.Center);
                    columns.AddAttribute(43, "DisplayAsCheckBox", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(44);
                    columns.AddAttribute(45, "Field", "Lastused");
                    columns.AddAttribute(46, "HeaderText", "Last used");
                    // "d" is the short date format. A null Lastused leaves the cell empty.
                    columns.AddAttribute(47, "Format", "d");
                    columns.AddAttribute(48, "TextAlign", TextAlign.Right);
                    columns.AddAttribute(49, "AutoFit", true);
                    columns.AddAttribute(50, "Type", ColumnType.Date);
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid in DataGrid, which the load methods then use to call
            // Refresh.
            builder.AddComponentReferenceCapture(51, grid => DataGrid = (SfGrid<Leadmailbox>)grid);
            builder.CloseComponent();
            builder.AddMarkupContent(52, "\n    ");

            builder.OpenElement(53, "input");
            builder.AddAttribute(54, "style", "margin-top:10px");
            builder.AddAttribute(55, "type", "button");
            builder.AddAttribute(56, "value", "Add Mailbox");
            // Runs addMailboxAsync, which posts a new mailbox and reloads the grid.
            builder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, addMailboxAsync));
            builder.AddAttribute(58, "class", "btn btn-primary");
            builder.CloseElement();
            builder.AddMarkupContent(59, "\n    ");

            builder.OpenElement(60, "input");
            builder.AddAttribute(61, "style", "margin-top:10px");
            builder.AddAttribute(62, "type", "button");
            builder.AddAttribute(63, "value", "Refresh");
            builder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshGrid));
            builder.AddAttribute(65, "class", "btn btn-primary");
            builder.CloseElement();
            builder.AddMarkupContent(66, "\n    ");

            builder.OpenElement(67, "input");
            builder.AddAttribute(68, "style", "margin-top:10px");
            builder.AddAttribute(69, "type", "button");
            builder.AddAttribute(70, "value", "Back");
            // Back goes to /setup.
            builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
            builder.AddAttribute(72, "class", "btn btn-primary");
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(73, "\n\n");
            // Inline styles that narrow the control-section margins from 20% to 10% on screens up
            // to 1024px wide.
            builder.AddMarkupContent(74, "<style>\n\t.ulstyle {\n\tmargin: 0px;\n\tpadding-left: 20px;\n\tdisplay: inline-block;\n\t}\n\t.list {\n\tfloat: left;\n\tline-height: 20px;\n\tmargin: 10px;\n\tmin-width: 200px;\n\t}\n\n    .control-section {\n        margin: 0 20% 0 20%;\n        font-size: 13px;\n        font-family: 'Roboto', sans-serif;\n    }\n\n    @media screen and (max-width: 1024px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }

        /// <summary>
        /// Grid row model. It holds the built address and two booleans that record whether the
        /// template and capture commands exist, not their content.
        /// </summary>
        public class Leadmailbox

        {
            public int Id { get; set; }
            public string Leademail { get; set; }
            public string Leadmailboxname { get; set; }
            public bool EmailTemplate { get; set; }
            public bool CaptureCommands { get; set; }
            /// <summary>
            /// Nullable because a mailbox may never have been used.
            /// </summary>
            public DateTime? Lastused { get; set; }
        }
    }
}
