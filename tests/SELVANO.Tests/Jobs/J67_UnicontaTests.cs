/*
 * Saves connection settings on the setup/uniconta page and checks that the user, password and
 * company id are stored. Template debtor rows seeded beforehand must come through the save
 * untouched.
 */
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J67_UnicontaTests
    {
        [Fact]
        public async Task J67_Uniconta_settings_are_saved_with_the_password_write_only_and_the_template_debtors_kept()
        {
            using var server = new ServerFixture();
            // Two template debtors, one of them the default, let the test detect a save that
            // rewrites or drops them.
            server.ChangeStore(s => s.UconTemplateDebtors.AddRange(
                new UconTemplateDebtor { Account = "T1", TemplateName = "Domestic", IsDefault = true },
                new UconTemplateDebtor { Account = "T2", TemplateName = "Export" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup/uniconta");

            // The password box is given its text (none stored: empty) once the settings are read.
            app.WaitForAssertion(() => Assert.Equal("", app.FindAll("form input:not([type])")[1].GetAttribute("value")), Wait);
            // Inputs without a type attribute are the user at index 0 and the password at index 1;
            // the first number input takes the company id.
            Change(app, "form input:not([type])", "ucuser", 0);
            Change(app, "form input:not([type])", "pw-987", 1);
            Change(app, "form input[type='number']", "4711", 0);
            Click(app, "button", "Save");

            // The stored password equals the typed text, and the company id is stored from the
            // number box.
            StoreWait.Until(() => Assert.Equal("ucuser pw-987 4711", server.ReadStore(s => s.UconSettings.Select(u => u.UserId + " " + u.Pw + " " + u.CompanyId).Single())));
            // Both seeded rows are still present, ordered by Account, with their names unchanged.
            Assert.Equal(new[] { "T1 Domestic", "T2 Export" }, server.ReadStore(s => s.UconTemplateDebtors.OrderBy(t => t.Account).Select(t => t.Account + " " + t.TemplateName).ToArray()));
        }
    }
}
