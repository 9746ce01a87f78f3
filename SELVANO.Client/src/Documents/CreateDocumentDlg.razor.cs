/*
 * Backs a modal dialog that builds a document from a merge template chosen in a grid, for a set of
 * record ids that the caller supplies. ShowDlg stores those ids, opens the modal, loads the
 * template categories into the shared AppData cache once, and builds the grid filter. Merge sends
 * a merge request under a new Guid, reads the result back under the same Guid, and starts a
 * browser download through JavaScript interop. For Word or Excel output with no activity id, Merge
 * instead saves the file as a new activity with an attached document and then navigates to that
 * activity.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using System.Net.Http;
using System.Net.Http.Json;
using Syncfusion.Blazor.Popups;
using System.Collections.Generic;
using System.Text.Json;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Documents
{
    public partial class CreateDocumentDlg : ComponentBase    {
        /// <summary>
        /// Merge reads the selected rows from this grid reference, so the grid must be rendered and
        /// bound before Merge runs.
        /// </summary>
        private SfGrid<MergeTemplate> Grid;
		/// <summary>
		/// SetGridQuery rebuilds this query, which carries the optional DocType and
		/// TemplateCategory parameters to the grid's data request.
		/// </summary>
		public Syncfusion.Blazor.Data.Query GridQuery;

		/// <summary>
		/// Merge recognizes "word", "excel" and "omail", and GetTitle recognizes the same values;
		/// any other value makes Merge skip both output branches.
		/// </summary>
		private string docType="";
		string ModalDisplay = "none";
		string ModalClass = "";
		private bool IsInitialRender = false;
		bool IsVisible = false;
		bool SpinnerVisible = false;
        private Guid? EmpId { get; set; }
        private Guid? ActId { get; set; }
        private Guid? CompanyId { get; set; }
        private Guid? ContId { get; set; }
        private Guid? CampId { get; set; }
        private Guid? TargetId { get; set; }
        private Guid? ProjId { get; set; }
        private Guid? OppId { get; set; }

        private Guid? PartyId { get; set; }
		/// <summary>
		/// A null category adds no category filter to the grid query.
		/// </summary>
		private Guid? TemplateCategory = null;
        private string AttachList { get; set; }
		private bool IsLoadingSave = false;

		private DocumentStore DocStore { get; set; } = new();

        [Inject]
        IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
		[Inject]
		SfDialogService dialogService { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private AppData appData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        /// <summary>
        /// Showing happens in two steps: the element is displayed first, and the "show" class is
        /// added 100 ms later.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }
        /// <summary>
        /// Closing reverses OpenModal: the "show" class is removed first, and the element is hidden
        /// 250 ms later.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();

        }

		/// <summary>
		/// Merge reads every id stored here, so ShowDlg must run first; any id may be null.
		/// </summary>
		public async Task ShowDlg(string documentType, Guid? employeeId, Guid? activityId, Guid? companyId, Guid? contactId, Guid? campaignId, Guid? campaignTargetId, Guid? projectId, Guid? opportunityId, Guid? activityParty,string attachmentList)
		{
			docType = documentType;
			EmpId = employeeId;
			ActId = activityId;
			CompanyId = companyId;
			ContId = contactId;
			CampId = campaignId;
			TargetId = campaignTargetId;
			ProjId = projectId;
			OppId = opportunityId;
			PartyId = activityParty;
			AttachList = attachmentList;
			await OpenModal(); 
			// The category list lives on the shared AppData instance and is fetched only while it
			// is null, so later dialogs reuse it.
			if (appData.MergeTemplateCategoryCache==null)
				appData.MergeTemplateCategoryCache = await Http.GetFromJsonAsync<MergeTemplateCategory[]>("api/mergetemplatecategories");
			// The query is built after docType is assigned, so the grid filters by the new type.
			SetGridQuery();
            IsInitialRender = true;
			StateHasChanged();
		}

        /// <summary>
        /// The OData path and its select and expand options are appended straight to the HttpClient
        /// base address.
        /// </summary>
        private string GetOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odmergetemplates?$select=ID,Name,Language,Category,Description,DocumentType,CategoryNavigation&$expand=categorynavigation";
        }

        /// <summary>
        /// Example: with docType "word" and TemplateCategory null, the query carries only
        /// DocType=word; with a null or empty docType it carries no DocType parameter.
        /// </summary>
        private void SetGridQuery()
        {
            Syncfusion.Blazor.Data.Query q = new Syncfusion.Blazor.Data.Query();
			if (docType!=null && docType!="")
            {
				q = q.AddParams("DocType",docType);
			}
			if (TemplateCategory != null)
            {
				q=q.AddParams("TemplateCategory",TemplateCategory);
			}
			GridQuery = q;
		}

        /// <summary>
        /// Ignores its arguments and rebuilds the query from the current field values.
        /// </summary>
        public void CategoryChanged(ChangeEventArgs<Guid?, MergeTemplateCategory> args)
        {
            SetGridQuery();
        }
        public void TypeChanged(ListBoxChangeEventArgs<string,AppData.DocumentType> args)
        {
            SetGridQuery();
        }

        public void RecordClickHandler(RecordClickEventArgs<MergeTemplate> args)
		{
			Guid data = args.RowData.ID;
		}

		/// <summary>
		/// Checks run in order: a template must be selected, then a company or contact must be set,
		/// then an existing email-type activity may prompt for PDF output.
		/// </summary>
		private async Task Merge()
		{

            // Only the first selected record is used further down.
            List<MergeTemplate> SelectedRec = await Grid.GetSelectedRecordsAsync();
			string topdf = "";
            if(SelectedRec.Count == 0)
            {
				await dialogService.AlertAsync(Loc["Please choose a Document Template"]);
            }
            else
            {
            if(CompanyId==null && ContId==null)
            {
                    await dialogService.AlertAsync(Loc["Nobody to send e-mail to !"]);
			}
            else
			{
                    if(ActId!=null)
                {
                    Activity act = new Activity();
                    act = await Http.GetFromJsonAsync<Activity>($"/api/activities/{ActId}");
                    // For activity type 4, confirming the prompt sets topdf to "PDF", and that
                    // value is sent as DocumentFilename in the request.
                    if(act.Type==4)
                        {
						if (await dialogService.ConfirmAsync(Loc["Attach Document as PDF ?"]))
						{
							topdf = "PDF";
						}
					}
				}
				SpinnerVisible = true;
				IsLoadingSave = true;
            // MergeId is both the ID of the posted request and the key used to read the merged
            // result; the GET uses the upper-case string form of the Guid.
            Guid MergeId = Guid.NewGuid();
            // Outlook message branch: the merged bytes are downloaded with a .msg extension.
            if(docType=="omail")
			{
                 IsLoadingSave = true;
                    DocMsgToMerge docmsg = new DocMsgToMerge();
					DocToMerge doc = new DocToMerge();
                    docmsg.ID = MergeId;
                    docmsg.Activity = ActId;
                    docmsg.Employee = EmpId;
                    docmsg.Campaign = CampId;
                    docmsg.CampaignTarget = TargetId;
                    docmsg.Company = CompanyId;
                    docmsg.Contact = ContId;
                    docmsg.Opportunity = OppId;
                    docmsg.Project = ProjId;
                    docmsg.TemplateID = SelectedRec[0].ID;
                    docmsg.TimeZoneId = TimeZoneInfo.Local.Id;
                    docmsg.DocumentFilename = topdf;
                    await Http.PostAsJsonAsync("api/docmsgtomerges", docmsg);
                    docmsg = await Http.GetFromJsonAsync<DocMsgToMerge>("/api/docmsgtomerges/" + MergeId.ToString().ToUpper());
                    byte[] bytes = docmsg.Doc;
                    var ExtensionName = "msg";
                    var fileName = SelectedRec[0].Name;
                    // A DocumentFilename returned by the server replaces the template name as the
                    // base file name.
                    if(docmsg.DocumentFilename != null)
                    {
						fileName = docmsg.DocumentFilename;
					}
					// These replacements remove the listed extensions anywhere in the name,
					// ignoring case; for example "Offer.DOCX" becomes "Offer".
					fileName = fileName.Replace(".docx", "", StringComparison.InvariantCultureIgnoreCase);
					fileName = fileName.Replace(".xlsx", "", StringComparison.InvariantCultureIgnoreCase);
					fileName = fileName.Replace(".pptx", "", StringComparison.InvariantCultureIgnoreCase);
					fileName = fileName.Replace(".msg", "", StringComparison.InvariantCultureIgnoreCase);
					// Each character that is invalid in file names is replaced with an underscore;
					// for example "A/B" becomes "A_B".
					foreach (var invalidChar in Path.GetInvalidFileNameChars())
					{
						fileName = fileName.Replace(invalidChar, '_');
					}

					if (ExtensionName != "")
                    { 
                        // The JavaScript function receives the bytes, the final file name and a
                        // content type.
                        await JSRuntime.InvokeVoidAsync("downloadFromByteArray",
                            new
                            {
                                ByteArray = (bytes),
                                FileName = fileName + "." + ExtensionName,
                                ContentType = "xml"
                            });
                    }
                    IsLoadingSave = false;
                    SpinnerVisible = false;
                    await CloseModal();
                    StateHasChanged();
                }

            // Word and Excel branch: the extension comes from the DocumentType on the returned
            // record, with "word" giving docx and "excel" giving xlsx.
            if(docType=="word" || docType=="excel")
                {
                IsLoadingSave = true;
                DocToMerge doc = new DocToMerge();
                doc.ID = MergeId;
                doc.Activity = ActId;
                doc.Employee = EmpId;
                doc.Campaign = CampId;
                doc.CampaignTarget = TargetId;
                doc.Company = CompanyId;
                doc.Contact = ContId;
                doc.DocumentType = docType;
                doc.Opportunity = OppId;
                doc.Project = ProjId;
                doc.TemplateID = SelectedRec[0].ID;
                doc.TimeZoneId = TimeZoneInfo.Local.Id;
                doc.DocumentFilename = topdf;
                var addr = "api/doctomerges";
                await Http.PostAsJsonAsync(addr, doc);
                doc = await Http.GetFromJsonAsync<DocToMerge>("/api/doctomerges/" + MergeId.ToString().ToUpper());
                byte[] bytes = doc.Doc;
                var ExtensionName = "";
                 if (doc.DocumentType == "word") { ExtensionName = "docx"; }
                 if (doc.DocumentType == "excel") { ExtensionName = "xlsx"; }
                 var fileName = SelectedRec[0].Name;
                 if (doc.DocumentFilename != null)
                 {
                    fileName = doc.DocumentFilename;
                 }
				fileName = fileName.Replace(".docx", "", StringComparison.InvariantCultureIgnoreCase);
				fileName = fileName.Replace(".xlsx", "", StringComparison.InvariantCultureIgnoreCase);
				fileName = fileName.Replace(".pptx", "", StringComparison.InvariantCultureIgnoreCase);
				fileName = fileName.Replace(".msg", "", StringComparison.InvariantCultureIgnoreCase);
				foreach (var invalidChar in Path.GetInvalidFileNameChars())
				{
					fileName = fileName.Replace(invalidChar, '_');
				}

				// With no activity id, the file is stored as a new completed outgoing activity of
				// type 4 that has the document attached.
				if (ActId == null)
                    {
						Activity activity = new Activity();
						activity.ID = Guid.NewGuid();
						activity.Company = CompanyId;
						activity.Contact = ContId;
						activity.Project = ProjId;
						activity.Opportunity = OppId;
						activity.Owner = EmpId;
						activity.Subject = "";
						// Start and Finish are the same UTC moment, which matches the zero
						// duration.
						activity.Start = DateTime.UtcNow;
						activity.Finish = activity.Start;
						activity.Duration = 0;
						activity.Type = 4;
						activity.Direction = "O";
						activity.Completed = true;
						activity.HasDocument = true;
						// The 255-character cut applies to _subject, and _subject is used only in
						// the opportunity-prefixed subject below.
						string _subject = fileName;
						if (_subject.Length > 255)
                        {
							_subject = _subject.Substring(0, 255);
						}
						activity.Subject = fileName;
						if (OppId != null)
                        {
							Opportunity oppor = await Http.GetFromJsonAsync<Opportunity>("/api/opportunities/{" + OppId.ToString() + "}");
							// Example: opportunity "Renewal" and file name "Offer" give the
							// subject "Renewal (Offer)".
							activity.Subject = oppor.Name + " (" + _subject + ")";
						}
						// The store ID and activity ID are generated on the client, so the
						// Document record can point to both before any of the three records is
						// posted.
						DocStore = new DocumentStore();
						DocStore.ID = Guid.NewGuid();
						DocStore.FileData = bytes;
						DocStore.Type = ExtensionName;
						Document document = new Document();
						document.DocumentStore = DocStore.ID;
						document.Activity = activity.ID;
						document.Name = fileName;
						document.FileType = ExtensionName;
						// The activity and the store are posted before the document that
						// references them.
						addr = "api/activities";
						await Http.PostAsJsonAsync(addr, activity);
						addr = "api/documentstores";
						await Http.PostAsJsonAsync(addr, DocStore);
						addr = "api/documents";
						await Http.PostAsJsonAsync(addr, document);
						IsLoadingSave = false;
						SpinnerVisible = false;
						await CloseModal();
						// Opens the editor for the activity just created.
						navigationManager.NavigateTo("/activity/edit/" + activity.ID.ToString(), replace: false);
					}
                // Also reached after the activity save, so the spinner and loading flags are reset
                // on both paths.
                SpinnerVisible = false;
                IsLoadingSave = false;
                await CloseModal(); 
                StateHasChanged(); 
                }
				}
            }
           
        }

        /// <summary>
        /// Returns an empty title for any doc type other than the three it knows.
        /// </summary>
        private string GetTitle()
        {
            switch(docType)
            {
                case "word":
                    return Loc["CreateWordDocument"].ToString();
                case "excel":
                    return Loc["CreateExcelDocument"].ToString();
                case "omail":
                    return Loc["CreateOutlookMail"].ToString();
            }

            return "";
        }
        /// <summary>
        /// Closes the dialog without merging or saving anything.
        /// </summary>
        private async Task Cancel()
		{
			await CloseModal();
			StateHasChanged();
		}

	}
}
