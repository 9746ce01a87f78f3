/*
 * Fetches a document record and its stored file from the API, writes the document's activity and
 * store IDs into the custom properties of Word or Excel files, and hands the resulting bytes to
 * one of two delivery paths. GetDocument does all of this in one pass. It first asks the doc
 * handler service whether to use it, then loads the Document and the DocumentStore it points to.
 * Next it builds a file name and extension and rewrites Word and Excel content. Finally it either
 * posts a FileData payload to the server or calls a browser download function.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.XlsIO;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace SELVANO.Client.Pages.Documents
{
	[Authorize(Roles = "User")]
    public partial class DownloadDocument
	{



		[Inject] LocalDocHandler dochandler { get; set; }
		[Inject] private AppData appData { get; set; }

		[Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
		[Inject] private IJSRuntime JSRuntime { get; set; }
		[Inject] HttpClient Http { get; set; }
		[Inject] NavigationManager NavigationManager { get; set; }


		private string DocType { get; set; } = "";
		private string DocumentId { get; set; } = "";


		public async Task GetDocument(string id)
		{
			// Read before any fetch; the result only decides the delivery branch at the end.
			bool usedochandler = await dochandler.GetDocHandler();
			string ext = "";
			WordDocument wordDocument = null;
			Document doc = await Http.GetFromJsonAsync<Document>("/api/documents/" + id);
			byte[] byteArray;
			// The store is looked up by the document's DocumentStore GUID, uppercased in the URL.
			DocumentStore docstore = await Http.GetFromJsonAsync<DocumentStore>("/api/documentstores/" + doc.DocumentStore.ToString().ToUpper());
			byteArray = docstore.FileData;
			// Stored types may come with or without a leading dot, so "docx" becomes ".docx" and
			// ".docx" stays as it is.
			if (!docstore.Type.StartsWith("."))
			{
				ext = "." + docstore.Type;
			}
			else
			{
				ext = docstore.Type;
			}
			string filename = doc.Name;
			// The name's own extension is dropped and the store's type is used instead. For
			// example, "Offer.v2.pdf" becomes "Offer.v2", then "Offer.v2.docx".
			filename = Path.GetFileNameWithoutExtension(filename);

			// Each character that the platform forbids in file names becomes '_'.
			foreach (char invalidChar in Path.GetInvalidFileNameChars())
			{
				filename = filename.Replace(invalidChar, '_');
			}
			var stream = new MemoryStream(docstore.FileData);
			// The prefix match covers .doc, .docx, .docm and similar. Only these and .xls* files
			// get re-saved bytes; every other type is delivered as the raw FileData.
			if (ext.ToLower().StartsWith(".doc"))
			{
				wordDocument = new WordDocument(stream, FormatType.Automatic);
				CustomDocumentProperties customProperties = wordDocument.CustomDocumentProperties;
				// Overwriting an existing property instead of always adding one keeps repeated
				// downloads from stacking duplicate entries.
				if (customProperties["CALTATOActivityID"] != null)
				{
					customProperties["CALTATOActivityID"].Value = doc.Activity.ToString();
				}
				else
				{
					wordDocument.CustomDocumentProperties.Add("CALTATOActivityID", doc.Activity.ToString());
				}
				if (customProperties["CALTATODocumentStoreID"] != null)
				{
					customProperties["CALTATODocumentStoreID"].Value = doc.DocumentStore.ToString();
				}
				else
				{
					wordDocument.CustomDocumentProperties.Add("CALTATODocumentStoreID", doc.DocumentStore.ToString());
				}
				Stream stream1 = new MemoryStream();
				try
				{
					wordDocument.Save(stream1, FormatType.Automatic);
				}  		
				catch
				{ }
				stream1.Position = 0;
				byteArray = ((MemoryStream)stream1).ToArray();

			}
			if (ext.ToLower().StartsWith(".xls"))
			{
				ExcelEngine excelEngine = new ExcelEngine();
				IApplication application = excelEngine.Excel;
				IWorkbook workbook = excelEngine.Excel.Workbooks.Open(stream);
				ICustomDocumentProperties customProperties = workbook.CustomDocumentProperties;
				customProperties["CALTATOActivityID"].Text = doc.Activity.ToString();
				customProperties["CALTATODocumentStoreID"].Text = doc.DocumentStore.ToString();
				Stream stream1 = new MemoryStream();
				try
				{
					workbook.SaveAs(stream1);
				}
				catch
				{ }
				stream1.Position = 0;
				byteArray = ((MemoryStream)stream1).ToArray();
			}
			// The server path sends the bytes as JSON to /api/documents/download. The browser path
			// passes them to the JS function downloadFromByteArray.
			if (usedochandler)
			{
				Console.WriteLine("We try to call the dochandler application."); 
  
                var Value = JsonSerializer.Serialize(new FileData()
				{ ByteArray = byteArray, FileName = filename + ext, ContentType = "application/xml"});
				var HttpContent = new StringContent(Value, Encoding.UTF8, "application/json");

				var content = await Http.PostAsync("/api/documents/download", HttpContent);
			}
			else
			{ 
			await JSRuntime.InvokeVoidAsync(
						"downloadFromByteArray",
						new
						{
							ByteArray = byteArray,
							FileName = filename + ext,
							ContentType = "xml"
						});
			}
			StateHasChanged();

		}

		/// <summary>
		/// The JSON payload shape posted to the download endpoint.
		/// </summary>
		public class FileData
		{

			public byte[] ByteArray { get; set; }
			public string FileName { get; set; }
			public string ContentType { get; set; }
		}
		}
}
