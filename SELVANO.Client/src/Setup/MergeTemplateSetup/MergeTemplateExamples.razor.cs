/*
 * Offers buttons that each have the server produce a sample merged Word document and then download
 * it in the browser. Each button handler calls MergeExample with an example name and a document
 * type. MergeExample posts a new merge record keyed by a freshly generated GUID, awaits that post,
 * reads the same record back by the GUID to get the produced bytes, derives a file name and
 * extension, and passes the bytes to a JavaScript download function. Back returns to the setup
 * page.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Setup.MergeTemplateSetup
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/mergetemplate/examples")]
    public class MergeTemplateExamples : ComponentBase
    {
        [Inject] private AppData appData { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }

        string docType { get; set; } = "";

        private async Task GetWordAllFields()
        {
            await this.MergeExample("WordAllFields", "word");
        }

        private async Task GetWordLetter()
        {
            await this.MergeExample("WordLetter", "word");
        }

        private async Task GetWordQuote()
        {
            await this.MergeExample("WordQuote", "word");
        }

        public void Back()
        {
            NavigationManager.NavigateTo("setup");
        }

        /// <summary>
        /// Only "word" and "excel" are handled; any other docType returns without making a request.
        /// </summary>
        private async Task MergeExample(string ExampleName, string docType)
        {
            if (docType == "word" || docType == "excel")
            {
                // Generated on the client so the record can be fetched back by this ID after the
                // post.
                Guid newDictID = Guid.NewGuid();

                // ExampleIdent is lower-cased, so "WordLetter" is sent as "wordletter"; every
                // entity link and TemplateID is null, leaving the example identifier and type as
                // the values set.
                var docToMerge = new DocToMerge
                {
                    ExampleIdent = ExampleName.ToLower(),
                    DocumentType = docType,
                    Activity = null,
                    Campaign = null,
                    CampaignTarget = null,
                    Company = null,
                    Contact = null,
                    Opportunity = null,
                    Project = null,
                    TemplateID = null,
                    ID = newDictID
                };

                var response = await this.Http.PostAsJsonAsync("api/doctomerges", docToMerge);
                // Reads the record back using the upper-case text form of the GUID; the returned
                // object replaces the local one, so Doc and DocumentType below come from the
                // server.
                docToMerge = await this.Http.GetFromJsonAsync<DocToMerge>($"/api/doctomerges/{newDictID.ToString().ToUpper()}");

                byte[] output = docToMerge.Doc;

                // Extension follows the server's DocumentType; any other value leaves it empty,
                // and the download below is skipped.
                string fileType = "";
                if (docToMerge.DocumentType == "word") { fileType = "docx"; }
                if (docToMerge.DocumentType == "excel") { fileType = "xlsx"; }

                // File name is the example name with any .docx, .xlsx, .pptx or .msg removed,
                // case-insensitively; for example "WordLetter" with type "word" downloads as
                // "WordLetter.docx".
                string filename = ExampleName;
                filename = filename.Replace(".docx", "", StringComparison.InvariantCultureIgnoreCase);
                filename = filename.Replace(".xlsx", "", StringComparison.InvariantCultureIgnoreCase);
                filename = filename.Replace(".pptx", "", StringComparison.InvariantCultureIgnoreCase);
                filename = filename.Replace(".msg", "", StringComparison.InvariantCultureIgnoreCase);

                // Replaces each character the runtime reports as invalid in file names with '_'.
                foreach (var c in Path.GetInvalidFileNameChars())
                {
                    filename = filename.Replace(c, '_');
                }

                if (fileType != "")
                {
                    // The anonymous object is serialized to JavaScript with the bytes, the final
                    // file name and a content type.
                    await JSRuntime.InvokeVoidAsync("downloadFromByteArray", new { ByteArray = output, FileName = $"{filename}.{fileType}", ContentType = "xml" });
                }

                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are constants per call site so Blazor can diff the markup between
            // renders.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "main-padded");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "control-section");
            builder.OpenElement(4, "h3");
            builder.AddContent(5, Loc["MergeTemplateExamples"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n        ");

            builder.OpenElement(7, "div");
            builder.OpenElement(8, "input");
            builder.AddAttribute(9, "type", "button");
            builder.AddAttribute(10, "style", "margin-top:10px; width:400px");
            builder.AddAttribute(11, "width", "400px");
            builder.AddAttribute(12, "value", Loc["TemplateWordLetter"].Value);
            // Each button is bound to a handler that passes a fixed example name and "word" to
            // MergeExample.
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GetWordLetter));
            builder.AddAttribute(14, "class", "btn btn-primary");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n        ");

            builder.OpenElement(16, "div");
            builder.OpenElement(17, "input");
            builder.AddAttribute(18, "type", "button");
            builder.AddAttribute(19, "style", "margin-top:10px; width:400px");
            builder.AddAttribute(20, "width", "400px");
            builder.AddAttribute(21, "value", Loc["TemplateWordQuote"].Value);
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GetWordQuote));
            builder.AddAttribute(23, "class", "btn btn-primary");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(24, "\n        ");

            builder.OpenElement(25, "div");
            builder.OpenElement(26, "input");
            builder.AddAttribute(27, "type", "button");
            builder.AddAttribute(28, "style", "margin-top:10px; width:400px");
            builder.AddAttribute(29, "width", "400px");
            builder.AddAttribute(30, "value", Loc["TemplateWordAllFields"].Value);
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GetWordAllFields));
            builder.AddAttribute(32, "class", "btn btn-primary");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(33, "\n        <br>\n        ");

            builder.OpenElement(34, "input");
            builder.AddAttribute(35, "type", "button");
            builder.AddAttribute(36, "style", "margin-top:10px");
            builder.AddAttribute(37, "value", Loc["Back"].Value);
            builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
            builder.AddAttribute(39, "class", "btn btn-primary");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(40, "\n\n");
            // Same inline style as the category page: narrower side margins on screens 768px wide
            // or less.
            builder.AddMarkupContent(41, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }
    }
}
