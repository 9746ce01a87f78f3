/*
 * Opens the remote support page and checks that it renders the join box and calls the JavaScript
 * that starts joining. It then follows a support link that carries a session id. That id must be
 * stored in the shared app data while the app sends the browser to its root.
 */
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client;
using SELVANO.Client.Services;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J74_RemoteSupportTests
    {
        [Fact]
        public async Task J74_RemoteSupport_shows_the_join_box_and_a_support_link_records_the_session()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("remote");

            app.WaitForAssertion(() => Assert.NotNull(app.Find("#isl-connectbox")), Wait);
            // The interop call may come after the first render, so its check is retried like the
            // markup check above it.
            app.WaitForAssertion(() => client.JSInterop.VerifyInvoke("initializeISLOnlineJoin"), Wait);

            NavigationManager navigation = client.Services.GetRequiredService<NavigationManager>();
            await app.InvokeAsync(() => navigation.NavigateTo("support?SupportID=SUP-778"));
            // The redirect to the root is awaited first, so the session id is read only after the
            // support route has handled the link.
            app.WaitForAssertion(() => Assert.Equal("http://localhost/", navigation.Uri), Wait);
            Assert.Equal("SUP-778", client.Services.GetRequiredService<AppData>().SupportSessionID);
        }
    }
}
