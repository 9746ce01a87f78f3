/*
 * Edits the global settings page: it locks editing of old activities, sets the support mail
 * address and saves. It then reads the single stored settings row back.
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
    public class J55_GlobalSettingsTests
    {
        [Fact]
        public async Task J55_GlobalSettings_lock_old_activities_set_the_support_mail_and_save()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("globalsettings/settings");

            // Waiting for the loaded language makes the edits land after the stored settings have
            // filled the form.
            app.WaitForAssertion(() => Assert.Equal("en", app.Find(".e-combobox input").GetAttribute("value")), Wait);
            // The switch is set to true, which the store later shows as
            // DisallowEditingOldActivities.
            Change(app, "input.e-switch", true);
            Change(app, "input[placeholder='Enter Sale support mail']", "support@example.com");
            Click(app, "button.action-button", "Save");

            // Single requires exactly one settings row; the tax percent, not edited here, must
            // come through the save unchanged.
            app.WaitForAssertion(() => Assert.Equal("True support@example.com 0.25",
                server.ReadStore(s => s.SettingsGlobals.Select(g => g.DisallowEditingOldActivities + " " + g.InternalSupport + " " + g.DefaultTaxPercent).Single())), Wait);
        }
    }
}
