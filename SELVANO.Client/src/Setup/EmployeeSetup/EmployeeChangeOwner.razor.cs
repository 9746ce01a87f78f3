/*
 * A Blazor page for Admin or Config users that moves records of a chosen area from one employee to
 * another. On load it fetches the employee list, which the two pick handlers search to turn a
 * picked ID into a display name. Picking the source employee fetches that employee's per-area
 * counts, and picking the target turns on the transfer cards. Each card's button calls TakeAction
 * with an area key, which sends a PUT naming source, target and area; on success, the server's
 * answer replaces the counts so the cards rerender with them. The render tree is built by hand,
 * with each card in its own region.
 */
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Setup.EmployeeSetup
{
    /// <summary>
    /// The comma-separated list admits a user who holds either role.
    /// </summary>
    [Authorize(Roles = "Admin,Config")]
    [Route("/employee/changeowner")]
    public class EmployeeChangeOwner: ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData AppData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }


		/// <summary>
		/// Shown in the card sentences; null until a pick matches an entry in the employee list.
		/// </summary>
		public string FromKAMname;
		public string ToKAMname;
		/// <summary>
		/// Both IDs go into the PUT path, and TakeAction sends nothing until both are set.
		/// </summary>
		private Guid? FromKAM;
		private Guid? ToKAM;
        /// <summary>
        /// Stays false until a target is picked, so no card renders before then.
        /// </summary>
        public bool showCards { get; set; }

		List<Employee> employees = new List<Employee>();
		/// <summary>
		/// Replaced as a whole, either by the count request for the source or by the PUT answer.
		/// </summary>
		public EmployeeChangeCount employeeChangeCount = new EmployeeChangeCount();

        protected override async Task OnInitializedAsync()
		{
		// The pick handlers search this list to turn an ID into a name.
		employees = await Http.GetFromJsonAsync<List<Employee>>("api/employees");

			// Zeroed so that cards shown before any source is picked read 0.
			employeeChangeCount.NoOpenAct = 0;
			employeeChangeCount.NoOpenActPart = 0;
			employeeChangeCount.NoOpenCamp = 0;
			employeeChangeCount.NoCompanies = 0;
			employeeChangeCount.NoCompanyTeams = 0;
			employeeChangeCount.NoContacts = 0;
			employeeChangeCount.NoContactTeams = 0;
			employeeChangeCount.NoOpportunities = 0;
			employeeChangeCount.NoOpenLeads = 0;
			employeeChangeCount.NoProjects = 0;
			employeeChangeCount.NoContracts = 0;
		}
        /// <summary>
        /// This is async void, so the count request runs after the callback that Blazor awaits has
        /// returned. The method asks for a rerender itself once the request ends, and writes
        /// request errors to the console.
        /// </summary>
        public async void OnChangeFromKAM(Guid? employeeId)
        {
            // Find returns null when no entry matches, so the name becomes null rather than
            // throwing, as with a cleared picker.
            FromKAMname = employees.Find(x => x.ID==employeeId)?.FullName;         
            FromKAM = employeeId;
			// A null ID skips the request, so the cards keep the counts from the previous source.
			if (employeeId!=null)
			{
				try
				{
					// On failure, the old counts stay in place.
					employeeChangeCount = await Http.GetFromJsonAsync<EmployeeChangeCount>($"api/employees/count/{employeeId}");
				}
				catch (Exception ex)
				{
					Console.WriteLine("Count request failed: " + ex.Message);
				}
				StateHasChanged();
			}
		}
		/// <summary>
		/// Because it is invoked through an EventCallback, the component rerenders after it
		/// returns, which is what makes the cards appear.
		/// </summary>
		public void OnChangeToKAM(Guid? employeeId)
		{
			ToKAMname = employees.Find(x => x.ID == employeeId)?.FullName;
			ToKAM = employeeId;
            showCards = true;
		}
		/// <summary>
		/// Only the two activity keys are handled; any other key is logged and nothing is sent.
		/// </summary>
		public async Task TakeAction(string action)
		{
			switch (action)
			{
				case "NoOpenAct":
				case "NoOpenActPart":
					// With either side unpicked, a click does nothing.
					if (FromKAM == null || ToKAM == null)
						break;
					// The server moves the area's records and answers the source's counts after the move.
					var response = await Http.PutAsync($"api/employees/changeowner/{FromKAM}/{ToKAM}/{action}", null);
					// A non-success status leaves the counts unchanged and logs nothing. Once the
					// task ends, the EventCallback rerenders with whatever counts are current.
					if (response.IsSuccessStatusCode)
						employeeChangeCount = await response.Content.ReadFromJsonAsync<EmployeeChangeCount>();
					break;
				default:
					Console.WriteLine("Unknown action: " + action);
					break;
			}
        }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match nodes between renders;
        /// they must stay constant per call site.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "content-wrapper");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container-xxl flex-grow-1 container-p-y");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-6");
            builder.OpenElement(6, "h4");
            builder.AddAttribute(7, "class", "py-0 mb-3");
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", "back-icon");
            builder.OpenElement(10, "i");
            builder.AddAttribute(11, "class", "mdi mdi-arrow-left");
            // Navigates within the app to the setup page without a full reload, adding a history
            // entry.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo("/setup", false, false)));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddContent(13, (string)Loc["EmployeeChangeOwner"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(14, "\n        ");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "card");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "card-datatable table-responsive pt-0");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "id", "DataTables_Table_0_wrapper");
            builder.AddAttribute(21, "class", "dataTables_wrapper dt-bootstrap5 no-footer");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "card-header flex-column flex-md-row content");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row");

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-12 col-sm-6 col-lg-3");
            // The handler passed as EmployeeIdChanged is the only path by which the source ID and
            // counts are set.
            builder.OpenComponent<EmployeePick>(28);
            builder.AddAttribute(29, "EmployeeFullName", "<choose Employee>");
            builder.AddAttribute(30, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, OnChangeFromKAM));
            builder.AddAttribute(31, "LabelName", (string)Loc["From KAM"]);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(32, "\n                            ");

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "col-12 col-sm-6 col-lg-3");
            // Feeds OnChangeToKAM, which sets the target and turns the cards on.
            builder.OpenComponent<EmployeePick>(35);
            builder.AddAttribute(36, "EmployeeFullName", "<choose Employee>");
            builder.AddAttribute(37, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, OnChangeToKAM));
            builder.AddAttribute(38, "LabelName", (string)Loc["To KAM"]);
            builder.CloseComponent();
            builder.CloseElement();

            // Closes the row and the card header opened at sequences 24 and 22.
            builder.CloseElement();
            builder.CloseElement();

            if (showCards)
            {
                // Each card takes its own outer sequence, 39 to 42, plus its count, the two text
                // pieces around the names, and the key passed to TakeAction.
                RenderTransferCard(builder, 39, employeeChangeCount.NoOpenAct, " open aktivities from ", " to ", "NoOpenAct");
                RenderTransferCard(builder, 40, employeeChangeCount.NoOpenActPart, " activities from ", " is a participant to ", "NoOpenActPart");
                RenderTransferCard(builder, 41, employeeChangeCount.NoOpenActPart, " activities from ", " is a participant to ", "NoOpenActPart");
                RenderTransferCard(builder, 42, employeeChangeCount.NoOpenActPart, " activities from ", " is a participant to ", "NoOpenActPart");
            }

            // Closes, in order, the table wrapper, datatable div, card, container and content
            // wrapper.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(43, "\n\n");
            // Defines the divider class that each card's hr uses.
            builder.AddMarkupContent(44, "<style>\n\n    /* Add this to your CSS file */\n    .custom-divider {\n        border: 1px solid #ccc;\n        margin: 20px 0;\n    }\n\n</style>");
        }

        /// <summary>
        /// Count is typed object so AddContent renders any count type as text. OpenRegion gives
        /// each call its own sequence space, so the inner numbers can restart at 0 across repeated
        /// calls.
        /// </summary>
        private void RenderTransferCard(RenderTreeBuilder builder, int sequence, object count, string fromText, string toText, string action)
        {
            builder.OpenRegion(sequence);
            builder.AddMarkupContent(0, "<hr class=\"custom-divider\">\n                    ");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "card");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container");
            builder.OpenElement(5, "p");
            builder.OpenElement(6, "b");
            builder.AddContent(7, "Transfer ");
            builder.AddContent(8, count);
            builder.AddContent(9, fromText);
            builder.AddContent(10, FromKAMname);
            builder.AddContent(11, toText);
            builder.AddContent(12, ToKAMname);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(13, "\n                            ");
            builder.OpenComponent<SfButton>(14);
            // The lambda captures this card's action, so each button posts its own area key.
            builder.AddAttribute(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TakeAction(action)));
            builder.AddAttribute(16, "IsPrimary", true);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)Loc["Take Action"])));
            builder.CloseComponent();
            // Closes the card div opened at sequence 1, so the button sits inside the card.
            builder.CloseElement();
            builder.CloseRegion();
        }
	}
}
