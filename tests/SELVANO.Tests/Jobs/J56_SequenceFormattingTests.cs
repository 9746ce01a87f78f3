/*
 * Turns on project numbering on the sequence format page with a start number and a format, then
 * saves. It checks the stored format row and the next id of each area.
 */
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J56_SequenceFormattingTests
    {
        [Fact]
        public async Task J56_SequenceFormatting_use_project_numbers_from_1050_and_save()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("globalsettings/sequenceformat");

            // The first input shows the stored next number once it has loaded, so the edits below
            // land after loading.
            app.WaitForAssertion(() => Assert.Equal("1", app.FindAll(".main-padded input.e-input")[0].GetAttribute("value")), Wait);
            Change(app, ".main-padded input.e-switch", true);
            // Input 0 takes the next project number and input 1 takes the format; "{0}" is typed
            // literally.
            Change(app, ".main-padded input.e-input", "1050", 0);
            Change(app, ".main-padded input.e-input", "P-{0}", 1);
            Click(app, ".main-padded button", "Save");

            app.WaitForAssertion(() => Assert.Contains("Values Submitted Successfully!", app.Find(".main-padded").TextContent), Wait);
            Assert.Equal("True P-{0}", server.ReadStore(s => s.SequenceFormats.Select(f => f.UseProjectNumber + " " + f.ProjectFormat).Single()));
            // Areas sort alphabetically as opportunity, project, quote. Only the project area's
            // nextid moves to 1050, and the other two stay at 1.
            Assert.Equal(new[] { "opportunity 1", "project 1050", "quote 1" },
                server.ReadStore(s => s.SequenceNumbers.OrderBy(n => n.area).Select(n => n.area + " " + n.nextid).ToArray()));
        }
    }
}
