/*
 * Tests the merge-template page with a real Word file built in memory. The first test picks the
 * Word type, uploads the file, expects the name field to fill with the file name, saves, then
 * renames the template. It checks the stored name, the lowercase document type and that the stored
 * bytes equal the uploaded ones. The second test expects a template without a name to be refused.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.AspNetCore.Components.Forms;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J45_MergeTemplateTests
    {
        [Fact]
        public async Task J45_MergeTemplates_upload_a_word_template_then_rename_it()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("mergetemplate/browse");
            // The bytes are kept so they can be compared with what the server stored.
            byte[] file = Letter();

            await ClickAndWaitAsync(app, "input[value='AddMergeTemplate']");
            // Opens the document-type dropdown in the dialog and chooses the item whose text is
            // Word.
            Click(app, ".e-dialog button.e-dropdownlist");
            Click(app, ".e-dialog li.e-list-item", "Word");
            // Uploads through the page's InputFile component, under the file name letter.docx.
            app.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(file, "letter.docx"));
            // The name field is expected to fill in from the uploaded file name.
            app.WaitForAssertion(() => Assert.Equal("letter.docx", app.Find(".e-dialog input[type='text']").GetAttribute("value")), Wait);
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("letter.docx", app.Find("#Grid").TextContent), Wait);

            ClickCell(app, "#Grid", "letter.docx");
            // The test waits for the dialog to load the saved name before typing the new one over
            // it.
            app.WaitForAssertion(() => Assert.Equal("letter.docx", app.Find(".e-dialog input[type='text']").GetAttribute("value")), Wait);
            Change(app, ".e-dialog input[type='text']", "Customer letter");
            await ClickAndWaitAsync(app, "input[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Customer letter", app.Find("#Grid").TextContent), Wait);

            var stored = server.ReadStore(s => s.MergeTemplates.Single());
            // The type chosen as Word is stored as lowercase "word".
            Assert.Equal(("Customer letter", "word"), (stored.Name, stored.DocumentType));
            // The stored template must match the uploaded file byte for byte.
            Assert.Equal(file, stored.Template);
        }

        [Fact]
        public async Task J45_MergeTemplates_form_refuses_a_template_without_a_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("mergetemplate/browse");

            await SaveEmptyAsync(app, "input[value='AddMergeTemplate']", "The Name field is required.");
            Assert.Empty(server.ReadStore(s => s.MergeTemplates.ToArray()));
        }

        /// <summary>
        /// Builds a minimal .docx with one paragraph holding a MERGEFIELD for Company.Name. The
        /// displayed text is the field's placeholder.
        /// </summary>
        private static byte[] Letter()
        {
            var stream = new MemoryStream();
            // Disposing the document at the end of the using block writes the package into the
            // stream. Because of this, ToArray must come after the block.
            using (WordprocessingDocument document = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                document.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new SimpleField(new Run(new Text("«Company.Name»"))) { Instruction = " MERGEFIELD Company.Name " })));
            }
            return stream.ToArray();
        }
    }
}
