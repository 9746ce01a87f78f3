/*
 * Code-behind for a contact picker: a text box shows the chosen contact's name, and a modal offers
 * a contact grid, a recent-history grid and a new-contact model. Each pick is recorded in appData
 * history under "contact" and reported to the parent through ContactIdChanged, and sometimes
 * CompanyIdChanged. The modal is shown and hidden by toggling ModalDisplay and ModalClass with
 * short delays. A set CompanyId narrows the contact grid through a query parameter.
 */
namespace SELVANO.Client.Pages.Selectors
{
	using System;
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Net.Http.Json;
	using System.Threading.Tasks;
	using Newtonsoft.Json;
	using SELVANO.Client.Resources;
	using SELVANO.Client.Services;
	using SELVANO.Shared.Models;
	using Syncfusion.Blazor.Data;
	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Components.Web;
	using Syncfusion.Blazor.Buttons;
	using Syncfusion.Blazor.Grids;
	using Syncfusion.Blazor.Inputs;
	using Syncfusion.Blazor.Navigations;
	using Syncfusion.Blazor.Popups;
	using Microsoft.Extensions.Localization;

	public partial class ContactPick : ComponentBase
	{
		[Inject]
		private IStringLocalizer<GlobalRes> Loc { get; set; }

		[Inject]
		private HttpClient Http { get; set; }

		[Inject]
		private AppData appData { get; set; }

		[Parameter]
		public string LabelName { get; set; }

		[Parameter]
		public string ContactName { get; set; }

		[Parameter]
		public Guid? ContactId { get; set; }

		[Parameter]
		public EventCallback<Guid?> ContactIdChanged { get; set; }

		[Parameter]
		public Guid? CompanyId { get; set; }

		[Parameter]
		public EventCallback<Guid?> CompanyIdChanged { get; set; }

		private SfTab tabs { get; set; }

		private SfTextBox contPick { get; set; }
		private SfDialog PickDlg { get; set; }

		public bool ShowPickDialog { get; set; }

		private SfGrid<Contact> GridContactPick { get; set; }

		private SfGrid<History> GridRecentPick { get; set; }


		private bool IsInitialRender { get; set; }
		private string DisplayContactName { get; set; }

		public Query GridQuery { get; set; }

		private SfButton ExpandBtn { get; set; }
		private bool DisableExpandBtn { get; set; }
		private bool ExpandBtnDisabled { get; set; }

		private string contactString { get; set; } = "contact";

		Dictionary<string, object> btnAttributes = new Dictionary<string, object>() { { "type", "button" }, { "style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px" } };
		/// <summary>
		/// Sets display first, waits 100 ms, then adds "show", so the two changes land as separate
		/// states.
		/// </summary>
		public async Task OpenModal()
		{
			ModalDisplay = "block;";
			await Task.Delay(100);
			ModalClass = "show";
			StateHasChanged();
		}

		/// <summary>
		/// Reverses OpenModal: drops "show", waits 250 ms, then hides the element.
		/// </summary>
		public async Task CloseModal()
		{
			ModalClass = "";
			await Task.Delay(250);
			ModalDisplay = "none;";
			StateHasChanged();
		}
		private string ModalDisplay = "none";
		private string ModalClass = "";

		private string SelectedTab = "contact";


		protected override void OnInitialized()
		{
			// ContactName is copied only here, so later changes to that parameter do not update
			// the shown name.
			DisplayContactName = ContactName;
		}

		private async Task OnInput(Microsoft.AspNetCore.Components.ChangeEventArgs args)
		{
			// Clearing the text clears the selection in the parent; any other input opens the
			// picker on the first tab.
			if ((string)args.Value == "")
			{
				await ContactIdChanged.InvokeAsync(null);
				DisplayContactName = "";
			}
			else
			{
				IsInitialRender = true;
				// tabs stays null until the tab control has been rendered.
				if (tabs != null)
				{
					await tabs.SelectAsync(0);
				}
				
				await OpenModal();

			}
		}

		private async Task OnButtonClick(MouseEventArgs args)
		{
			if (CompanyId != null)
			{
				// With CompanyId set, the grid query carries it as a "CompanyId" parameter;
				// otherwise the query is unfiltered.
				GridQuery = new Query().AddParams("CompanyId", CompanyId);
			}
			else
			{
				GridQuery = new Query();
			}
			IsInitialRender = true;
			await OpenModal();
			await Task.Delay(200);
			// Once true it stays true; a null CompanyId also makes it true.
			DisableExpandBtn = !CompanyId.HasValue || DisableExpandBtn;
		}

		public void DisableExpandButton()
		{
			DisableExpandBtn = true;
		}
		private async Task OnClearButtonClick(MouseEventArgs args)
		{
			await ContactIdChanged.InvokeAsync(null);
			DisplayContactName = "";
			await CloseModal();
		}

		private bool GetHiddenExpand()
		{
			// Returns true when no company is set.
			if (CompanyId != null)
				return false;
			else
				return true;
		}
		private async Task OnCloseButtonClick(MouseEventArgs args)
		{
			await CloseModal();
		}

		private async Task Cancel()
		{
			contact = new Contact();
			await CloseModal();
		}

		/// <summary>
		/// Saves the new contact under the current CompanyId. The response body is a quoted GUID,
		/// so quotes are stripped before parsing, and a non-GUID body makes the Guid constructor
		/// throw. On a failed status nothing is reset and the modal stays open.
		/// </summary>
		protected async Task ValidSubmit()
		{
			contact.EmployingCompany = CompanyId;
			HttpResponseMessage result = await Http.PostAsJsonAsync("api/contacts", contact);
			var res = await result.Content.ReadAsStringAsync();
			if (result.IsSuccessStatusCode)
			{
				res = res.Replace("\"", "");
				Guid id = new Guid(res);
				appData.AddToHistory("contact", id, contact.FirstNames + " " + contact.LastNames);
				DisplayContactName = contact.FirstNames + " " + contact.LastNames;
				await ContactIdChanged.InvokeAsync(id);

				contact = new Contact();

				await CloseModal();
			}

		}

		private void OnSelectAllButtonClick(MouseEventArgs args)
		{
			// Drops the company filter so every contact is listed, and disables the expand button.
			GridQuery = new Query();
			ExpandBtnDisabled = true;
		}

		public async Task RecordClickHandler(RecordClickEventArgs<Contact> args)
		{
			appData.AddToHistory("contact", args.RowData.ID, args.RowData.FullName);
			DisplayContactName = args.RowData.FullName;
			await ContactIdChanged.InvokeAsync(args.RowData.ID);
			// CompanyIdChanged fires only when the picked contact's employer differs from the
			// current CompanyId.
			if (args.RowData.EmployingCompany != CompanyId)
			{
				await CompanyIdChanged.InvokeAsync(args.RowData.EmployingCompany);
			}
			await CloseModal();
		}
		public async Task RecordRecentClickHandler(RecordClickEventArgs<History> args)
		{
			appData.AddToHistory("contact", args.RowData.TargetID, args.RowData.TargetText);
			await ContactIdChanged.InvokeAsync(args.RowData.TargetID);
			// History rows hold no employer, so the contact is fetched by its upper-cased ID to
			// read EmployingCompany.
			var employer = await Http.GetFromJsonAsync<Contact>("/api/contacts/" + args.RowData.TargetID.ToString().ToUpper());
			await CompanyIdChanged.InvokeAsync(employer.EmployingCompany);
			DisplayContactName = args.RowData.TargetText;
			await GridRecentPick.Refresh();
			await CloseModal();
		}

		public async Task OverlayClick(OverlayModalClickEventArgs args)
		{
			await CloseModal();
		}
		private string GetOdataAddress()
		{
			// Built from the HttpClient base address, expanding kamnavigation and
			// EmployingCompanyNavigation.
			return Http.BaseAddress.AbsoluteUri + "odata/odcontacts/GetCompanyContacts()?$expand=kamnavigation,EmployingCompanyNavigation";
		}

		public void SetDisplayName(string name)
		{
			DisplayContactName = name;
		}

		/// <summary>
		/// Replaced with a fresh instance after a successful save or a cancel.
		/// </summary>
		Contact contact { get; set; } = new Contact();
	}
}
