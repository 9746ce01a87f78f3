/*
 * End-to-end tests of the activity pages. Each test starts its own ServerFixture, signs in with
 * ClientContext.SignInAsync, renders the App at a route and drives it with the shared Click,
 * Change, ClickCell and ClickAndWaitAsync helpers. Markup is polled with WaitForAssertion up to
 * the shared Wait timeout, and the server's store is read directly with ReadStore. Seed data goes
 * in with ChangeStore before the page opens, so the page's first read already sees it. Calls the
 * page makes into JavaScript, such as the grid module's download and the browser's alert, are
 * recorded by bUnit's JSInterop and checked afterwards.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client.Pages.Documents;
using SELVANO.Client;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J03_ActivityTests
    {
        /// <summary>
        /// Adds two activities from the list, renames one and deletes the other, then checks the
        /// store directly rather than trusting the grid alone.
        /// </summary>
        [Fact]
        public async Task J03_Activities_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("activity/browse");
            // Saving returns to the page history's last entry, which the list sets as it opens.
            AppData appData = client.Services.GetRequiredService<AppData>();
            // EndsWith lets the check ignore whatever base address comes before the route in the
            // stored page.
            StoreWait.Until(() => Assert.EndsWith("activity/browse", appData.GetGoBackPage(true)));

            // Each pass starts from the list's menu and waits for the new subject to appear in the
            // grid before the next pass, so the second Add is made from the list again.
            foreach (string subject in new[] { "Kickoff Acme", "Call Beta" })
            {
                Click(app, "a.dropdown-item", "Add Activity");
                // The new activity is ready when its start shows.
                app.WaitForAssertion(() => Assert.NotEmpty(app.Find("input.e-datetimepicker").GetAttribute("value") ?? ""), Wait);
                Change(app, "#name", subject);
                await ClickAndWaitAsync(app, "#activities-tab-pane button[type='submit']");
                app.WaitForAssertion(() => Assert.Contains(subject, app.Find("#GridActivityBrowse").TextContent), Wait);
            }

            // ClickCell opens the row holding that text in the form. The name field's value
            // confirms that the right record has loaded before it is changed.
            ClickCell(app, "#GridActivityBrowse", "Kickoff Acme");
            app.WaitForAssertion(() => Assert.Equal("Kickoff Acme", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#name", "Kickoff Acme (agenda)");
            await ClickAndWaitAsync(app, "#activities-tab-pane button[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("Kickoff Acme (agenda)", app.Find("#GridActivityBrowse").TextContent), Wait);

            ClickCell(app, "#GridActivityBrowse", "Call Beta");
            app.WaitForAssertion(() => Assert.Equal("Call Beta", app.Find("#name").GetAttribute("value")), Wait);
            // Delete asks for confirmation in a dialog. Its primary button confirms, and the row
            // must then leave the grid.
            Click(app, "#activities-tab-pane button.btn-warning", "Delete");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("Call Beta", app.Find("#GridActivityBrowse").TextContent), Wait);

            // The owner is looked up by the normalized user name, which is upper case, to get the
            // signed-in employee's ID.
            Guid me = server.ReadStore(s => s.Employees.Single(e => e.NormalizedUserName == "KIM.BERG@EXAMPLE.COM").ID);
            // Comparing the whole sequence of (subject, owner, type) tuples checks several things
            // at once. Exactly one activity must remain, it must carry the new subject, it must
            // belong to the signed-in employee, and it must have the Task type, cast to int
            // because the store keeps the type as a number.
            Assert.Equal(new[] { ("Kickoff Acme (agenda)", (Guid?)me, (int)SELVANO.Shared.Enum.enumActivityType.Task) },
                server.ReadStore(s => s.Activities.Select(a => new { a.Subject, a.Owner, a.Type }).ToArray()).Select(a => (a.Subject, a.Owner, a.Type)));
        }

        /// <summary>
        /// The edit route with "new" is opened directly, so no owner comes from a list. The saved
        /// activity must still carry Kim as its owner.
        /// </summary>
        [Fact]
        public async Task J03_Activities_a_new_activity_opened_without_an_owner_is_saved_with_the_signed_in_employee_as_owner()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("activity/edit/new");
            app.WaitForAssertion(() => Assert.NotEmpty(app.Find("input.e-datetimepicker").GetAttribute("value") ?? ""), Wait);
            Change(app, "#name", "Call Beta");
            await ClickAndWaitAsync(app, "#activities-tab-pane button[type='submit']");

            // Single also fails the test if anything other than exactly one activity was stored.
            Assert.Equal(("Call Beta", (Guid?)Kim), server.ReadStore(s => s.Activities.Select(a => new { a.Subject, a.Owner }).ToArray()).Select(a => (a.Subject, a.Owner)).Single());
        }

        /// <summary>
        /// Uploads a text file to a seeded activity, then tries an over-long subject. The document
        /// must be stored with its bytes and linked to the activity, and the subject must stay as
        /// seeded.
        /// </summary>
        [Fact]
        public async Task J03_Activities_a_document_uploaded_to_an_activity_is_stored_with_it_and_the_form_refuses_a_too_long_subject()
        {
            using var server = new ServerFixture();
            var activity = new Activity { ID = Guid.NewGuid(), Subject = "Offer meeting", Start = DateTime.UtcNow, Finish = DateTime.UtcNow.AddHours(1), Type = 1 };
            server.ChangeStore(s => s.Activities.Add(activity));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("activity/edit/" + activity.ID);
            app.WaitForAssertion(() => Assert.Equal("Offer meeting", app.Find("#name").GetAttribute("value")), Wait);

            Click(app, "a.dropdown-item", "Upload");
            var upload = app.FindComponent<UploadDocumentDlg>();
            // The dialog renders its file input anew as it opens: the file goes to the one it shows.
            upload.WaitForAssertion(() => upload.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("Agenda", "agenda.txt")), Wait);
            upload.WaitForAssertion(() => Assert.Equal("agenda.txt", upload.Find("input.form-control").GetAttribute("value")), Wait);
            // The submit is clicked through the dialog's own InvokeAsync, which runs the handler
            // on the renderer's dispatcher and awaits it.
            await upload.InvokeAsync(() => upload.Find("button[type='submit']").ClickAsync(new MouseEventArgs()));
            app.WaitForAssertion(() => Assert.Contains("agenda.txt", app.Find("#GridDocs").TextContent), Wait);

            // 256 characters is one more than the 255 that the expected validation message names.
            Change(app, "#name", new string('x', 256));
            // A plain Click is used because validation should stop the save, so there is no server
            // round trip to wait for.
            Click(app, "#activities-tab-pane button[type='submit']");
            app.WaitForAssertion(() => Assert.Contains("The field Subject must be a string with a maximum length of 255.", app.Find(".validation-message").TextContent), Wait);

            // Each document is joined to its file row by its DocumentStore ID. Single fails unless
            // exactly one document was stored.
            var stored = server.ReadStore(s => s.Documents.Select(d => new { d.Name, d.Activity, Data = s.DocumentStores.Single(f => f.ID == d.DocumentStore).FileData }).Single());
            // The stored bytes are decoded as UTF-8 and must give back the uploaded text.
            Assert.Equal(("agenda.txt", activity.ID, "Agenda"), (stored.Name, stored.Activity, System.Text.Encoding.UTF8.GetString(stored.Data)));
            Assert.True(server.ReadStore(s => s.Activities.Single().HasDocument));
            // The seeded subject is unchanged, which shows the 256-character subject never reached
            // the store.
            Assert.Equal("Offer meeting", server.ReadStore(s => s.Activities.Single().Subject));
        }

        /// <summary>
        /// A file the test treats as over the size limit must be refused with a browser alert.
        /// Neither a Document row nor a DocumentStore row may be written for it.
        /// </summary>
        [Fact]
        public async Task J03_Activities_a_file_over_the_size_limit_is_refused_and_no_empty_document_is_stored()
        {
            using var server = new ServerFixture();
            var activity = new Activity { ID = Guid.NewGuid(), Subject = "Offer meeting", Start = DateTime.UtcNow, Finish = DateTime.UtcNow.AddHours(1), Type = 1 };
            server.ChangeStore(s => s.Activities.Add(activity));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("activity/edit/" + activity.ID);
            app.WaitForAssertion(() => Assert.Equal("Offer meeting", app.Find("#name").GetAttribute("value")), Wait);

            Click(app, "a.dropdown-item", "Upload");
            var upload = app.FindComponent<UploadDocumentDlg>();
            // Only the length of the array matters here; its bytes are all zero.
            upload.WaitForAssertion(() => upload.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[8000001], "scan.pdf")), Wait);
            upload.WaitForAssertion(() => Assert.Equal("scan.pdf", upload.Find("input.form-control").GetAttribute("value")), Wait);
            // Nothing is awaited in the grid, since no document should appear there.
            await upload.InvokeAsync(() => upload.Find("button[type='submit']").ClickAsync(new MouseEventArgs()));

            Assert.Empty(server.ReadStore(s => s.Documents.ToArray()));
            Assert.Empty(server.ReadStore(s => s.DocumentStores.ToArray()));
            // Invocations["alert"] holds the alert calls that bUnit recorded, and at least one
            // must exist.
            Assert.NotEmpty(client.JSInterop.Invocations["alert"]);
        }

        [Fact]
        public async Task J03_Activities_the_export_downloads_as_Activities_xlsx()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s => s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Kickoff Acme", Owner = Kim, Start = DateTime.UtcNow, Finish = DateTime.UtcNow.AddHours(1), Type = 1 }));
            await using ClientContext client = await SignInAsync(server);
            // "Mine" kept in the browser narrows the list, which offers the export.
            client.JSInterop.Setup<string>("localStorage.getItem", "ActiSearchMine").SetResult("True");
            // Registering the grid's JavaScript module means its calls, including download, are
            // recorded in grid.Invocations.
            BunitJSModuleInterop grid = client.JSInterop.SetupModule("./_content/Syncfusion.Blazor/sfgrid.js");
            IRenderedComponent<App> app = client.OpenPage("activity/browse");
            app.WaitForAssertion(() => Assert.Contains("Kickoff Acme", app.Find("#GridActivityBrowse").TextContent), Wait);

            Click(app, "button.dropdown-item", "Export to Excel");
            // The first argument of the single recorded download is the file name.
            app.WaitForAssertion(() => Assert.Equal("Activities.xlsx", grid.Invocations["download"].Single().Arguments[0]), Wait);
        }

        /// <summary>
        /// Chooses a second employee as owner and checks that the exported workbook holds only that
        /// employee's activity.
        /// </summary>
        [Fact]
        public async Task J03_Activities_the_export_holds_only_the_chosen_owners_activities()
        {
            using var server = new ServerFixture();
            var ole = new Employee { ID = Guid.NewGuid(), FirstNames = "Ole", LastNames = "Hansen", FullName = "Ole Hansen", IsVisible = true };
            server.ChangeStore(s =>
            {
                s.Employees.Add(ole);
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Kickoff Acme", Owner = Kim, Start = DateTime.UtcNow, Finish = DateTime.UtcNow.AddHours(1), Type = 1 });
                s.Activities.Add(new Activity { ID = Guid.NewGuid(), Subject = "Visit Beta", Owner = ole.ID, Start = DateTime.UtcNow, Finish = DateTime.UtcNow.AddHours(1), Type = 1 });
            });
            await using ClientContext client = await SignInAsync(server);
            BunitJSModuleInterop grid = client.JSInterop.SetupModule("./_content/Syncfusion.Blazor/sfgrid.js");
            IRenderedComponent<App> app = client.OpenPage("activity/browse");
            app.WaitForAssertion(() => Assert.Contains("Kickoff Acme", app.Find("#GridActivityBrowse").TextContent), Wait);

            // Picks the other employee in the first picker. The signed-in employee's activity
            // leaving the grid shows the filter was applied before the export.
            OrganisationSteps.PickEmployee(app, 0, "Ole Hansen");
            app.WaitForAssertion(() => Assert.DoesNotContain("Kickoff Acme", app.Find("#GridActivityBrowse").TextContent), Wait);
            Click(app, "button.dropdown-item", "Export to Excel");

            app.WaitForAssertion(() => Assert.Single(grid.Invocations["download"]), Wait);
            // The third download argument is the file's bytes. An xlsx file is a zip archive, so
            // it is opened as one.
            using var xlsx = new ZipArchive(new MemoryStream((byte[])grid.Invocations["download"].Single().Arguments[2]));
            // The text of all entries is concatenated, so a subject is found wherever the workbook
            // stores its strings, without parsing any cells.
            string cells = string.Concat(xlsx.Entries.Select(e => new StreamReader(e.Open()).ReadToEnd()));
            Assert.Contains("Visit Beta", cells);
            Assert.DoesNotContain("Kickoff Acme", cells);
        }
    }
}
