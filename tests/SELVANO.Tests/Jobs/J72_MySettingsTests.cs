/*
 * Covers the personal settings page and the browser storage it relies on, with every browser call
 * observed or answered through bUnit's JavaScript interop double. The page shows the signed-in
 * employee and writes the picked start screen to local storage. It sets culture, UI culture and
 * time zone through separate JavaScript calls. The home route reads the stored start screen back
 * to choose where to go.
 */
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J72_MySettingsTests
    {
        [Fact]
        public async Task J72_MySettings_shows_me_and_keeps_the_start_screen_picked()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("mysettings");

            app.WaitForAssertion(() => Assert.Contains("Employeename: Kim Berg", app.Find(".control-section").TextContent), Wait);
            // The fourth select on the page, at index 3, is the start screen picker, and the last
            // setItem call must carry the key and the picked value.
            Change(app, ".control-section select", "Companies", 3);

            Assert.Equal(new object[] { "startscreen", "Companies" }, client.JSInterop.Invocations["localStorage.setItem"].Last().Arguments);
        }

        [Fact]
        public async Task J72_The_start_screen_kept_in_the_browser_is_where_home_leads()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            // The getItem call is answered before the page opens, so the home route finds
            // Companies stored on its first read.
            client.JSInterop.Setup<string>("localStorage.getItem", "startscreen").SetResult("Companies");

            IRenderedComponent<App> app = client.OpenPage("/");

            NavigationManager navigation = client.Services.GetRequiredService<NavigationManager>();
            app.WaitForAssertion(() => Assert.Equal("http://localhost/company/browse", navigation.Uri), Wait);
        }

        [Fact]
        public async Task J72_A_culture_or_time_zone_picked_is_kept_in_the_browser_and_the_app_reloads_to_use_it()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("mysettings");
            var navigation = (BunitNavigationManager)client.Services.GetRequiredService<NavigationManager>();

            Change(app, ".control-section select", "da", 0);
            Assert.Equal("da", client.JSInterop.Invocations["cultureInfo.set"].Single().Arguments[0]);
            // Only the first navigation is checked: a culture change must force a full reload back
            // to the settings page.
            Assert.True(navigation.History.First().Options.ForceLoad);
            Assert.EndsWith("/mysettings", navigation.History.First().Uri);

            // The UI culture and time zone selects each raise their own call exactly once, as
            // Single shows.
            Change(app, ".control-section select", "da", 1);
            Assert.Equal("da", client.JSInterop.Invocations["cultureUIInfo.set"].Single().Arguments[0]);
            Change(app, ".control-section select", "Europe/Berlin", 2);
            Assert.Equal("Europe/Berlin", client.JSInterop.Invocations["timeZoneInfo.set"].Single().Arguments[0]);
        }
    }
}
