/*
 * A modal dialog that uploads one file as a document tied to an activity, and creates that
 * activity when the caller gives none. ShowDlg must run first: it resets the store and document,
 * generates their IDs on the client, and links the Document to the store and the activity.
 * LoadFile reads the chosen file into DocStore. ValidSubmit then posts the activity (only when
 * new), the store and the document, in that order, so each record's referenced IDs already exist.
 * It stops at the first failed POST and otherwise notifies the parent and closes.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Documents
{
	[Authorize(Roles = "User")]
	public partial class UploadDocumentDlg
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
		[Inject] private IJSRuntime JSRuntime { get; set; }
		[Inject] NavigationManager navigationManager { get; set; }
		[Inject] private AppData appData { get; set; }
		[Inject] HttpClient Http { get; set; }
		/// <summary>
		/// Raised only after all posts in ValidSubmit have succeeded.
		/// </summary>
		[Parameter] public EventCallback DataChanged { get; set; }
		private Document Document { get; set; } = new Document();
		private DocumentStore DocStore { get; set; } = new DocumentStore();
        		
		private Activity Activity { get; set; } = new Activity();
		/// <summary>
		/// Set when ShowDlg receives no activity ID. It is cleared once the activity post succeeds,
		/// so a retry after a later failure does not post the activity again.
		/// </summary>
		private bool DoCreateActivity { get; set; } = false;
		private string DocType { get; set; } = "";

		private Guid? ActId { get; set; }
		private Guid? CompanyId { get; set; }
		private Guid? ContId { get; set; }
		private Guid? ContractId { get; set; }
		private Guid? ProjId { get; set; }
		private Guid? OppId { get; set; }
		private Guid? CampId { get; set; }
		private bool IsVisible { get; set; } = false;
		/// <summary>
		/// ModalDisplay holds a CSS display value and ModalClass a class name. OpenModal and
		/// CloseModal change them in opposite order.
		/// </summary>
		private string ModalDisplay = "none";
		private string ModalClass = "";
		private bool IsLoadingSave = false;


		public async Task OpenModal()
		{
			// The display is switched on 100 ms before "show" is added. CloseModal removes the
			// class and waits 250 ms before hiding.
			ModalDisplay = "block;";
			await Task.Delay(100);
			ModalClass = "show";
			StateHasChanged();
		}

		public async Task CloseModal()
		{
			ModalClass = "";
			await Task.Delay(250);
			ModalDisplay = "none;";
			StateHasChanged();
		}

		public async Task ShowDlg(Guid? activityId, Guid? companyId, Guid? contactId, Guid? projectId, Guid? opportunityId, Guid? campaignId, Guid? contractId)
		{
			ActId = activityId;
			CompanyId = companyId;
			ContId = contactId;
			ContractId = contractId;
			CampId = campaignId;
			ProjId = projectId;
			OppId = opportunityId;
			ContractId = contractId;
			DocStore  = new DocumentStore();
			// The IDs are generated here so the Document can reference the store before either one
			// has been posted.
			DocStore.ID = Guid.NewGuid();
			Document = new Document();
			Document.DocumentStore = DocStore.ID;
			if (ActId == null)
			{
				DoCreateActivity = true;
				Activity = new Activity();
				Activity.ID = Guid.NewGuid();
				ActId = Activity.ID;
				Activity.Company = CompanyId;
				Activity.Contact = ContId;
				Activity.Contract = ContractId;
				Activity.Project = ProjId;
				Activity.Opportunity = OppId;
				Activity.Subject = "";
				Activity.Start = DateTime.UtcNow;
                Activity.Finish = Activity.Start;
				Activity.Duration = 0;
				Activity.Type = 8;
				Activity.Direction = "I";
				Activity.Completed = true;
				Activity.HasDocument = true;
			}
				// ActId is non-null at this point: it is either the caller's value or the new
				// activity's ID.
				Document.Activity = (Guid)ActId;
			await OpenModal();
			
			StateHasChanged();
		}

		private async Task LoadFile(InputFileChangeEventArgs e)
		{
			// Cleared first so that a failed read leaves no data, and ValidSubmit then refuses to
			// save.
			DocStore.FileData = null;
            try
			{ 
			// A name the user already entered is kept.
			if (String.IsNullOrEmpty(Document.Name))
			Document.Name = e.File.Name;
			// Files over 8,000,000 bytes make OpenReadStream throw, and the message is shown in
			// the alert below.
			StreamContent fileContent = new StreamContent(e.File.OpenReadStream(8000000));
			DocStore.FileData = await fileContent.ReadAsByteArrayAsync();
                // GetExtension keeps the dot, for example ".docx". DownloadDocument accepts the
                // type with or without it.
                DocStore.Type = System.IO.Path.GetExtension(e.File.Name);
				Document.FileType = System.IO.Path.GetExtension(e.File.Name);
				if (DoCreateActivity)
				{
					string subject = e.File.Name;
					// The subject is cut to its first 255 characters.
					if (subject.Length > 255)
						subject = subject.Substring(0, 255);
					Activity.Subject = subject;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				await JSRuntime.InvokeVoidAsync("alert", ex.Message);
			}
        }

		protected async Task ValidSubmit()
		{
			if (DocStore.FileData == null)
			{
				await JSRuntime.InvokeVoidAsync("alert", "No file data.");
				return;
			}
			IsLoadingSave = true;
			string url = "";
			
			// The order matters: the activity, then the store, then the document that references
			// both.
			if (DoCreateActivity)
			{
				url = "api/activities";
				if (!await PostChecked(url, Activity))
					return;
				DoCreateActivity = false;
			}
			url = "api/documentstores";
			if (!await PostChecked(url, DocStore))
				return;
			Document.Activity = (Guid)ActId;
			url = "api/documents";
			if (!await PostChecked(url, Document))
				return;
			await DataChanged.InvokeAsync();
			IsLoadingSave = false;
			await CloseModal();
			StateHasChanged();
		}

		/// <summary>
		/// Returns true on a 2xx status. Otherwise it clears the loading flag and alerts the status
		/// code and reason, for example "404 Not Found".
		/// </summary>
		private async Task<bool> PostChecked<T>(string url, T value)
		{
			var response = await Http.PostAsJsonAsync(url, value);
			if (response.IsSuccessStatusCode)
				return true;
			IsLoadingSave = false;
			await JSRuntime.InvokeVoidAsync("alert", $"{(int)response.StatusCode} {response.ReasonPhrase}");
			return false;
		}

		/// <summary>
		/// Nothing is posted. The entered state lasts until the next ShowDlg resets it.
		/// </summary>
		private async Task Cancel()
		{
			await CloseModal();
			StateHasChanged();
		}
	}
}
