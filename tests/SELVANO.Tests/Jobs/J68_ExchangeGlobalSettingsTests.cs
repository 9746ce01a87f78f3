/*
 * Covers the setup/exchangeglobalsettings page and its API. A complete app id, secret and tenant
 * are saved and pass the connection test. An incomplete set is refused by the page, and the test
 * endpoint reports which fields are missing. Reading the settings back returns the secret as a
 * fixed mask with the entry property null.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J68_ExchangeGlobalSettingsTests
    {
        [Fact]
        public async Task J68_ExchangeGlobal_the_connection_is_saved_and_tested()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup/exchangeglobalsettings");
            // The stored settings (none yet: an empty tenant) are read before anything is typed.
            app.WaitForAssertion(() => Assert.Equal("", app.Find("input[placeholder='Enter the Tenant name']").GetAttribute("value")), Wait);

            // Each box is found by its placeholder, so the order of the boxes on the page does not
            // matter.
            Change(app, "input[placeholder='Enter the App Id']", "app-42");
            Change(app, "input[placeholder='Enter the App Secret']", "s3cret!");
            Change(app, "input[placeholder='Enter the Tenant name']", "contoso.example");
            Click(app, "button", "Save");
            app.WaitForAssertion(() => Assert.Contains("Values Submitted Successfully!", app.Markup), Wait);
            // Find(1) looks the row up by key 1, so the page's save lands on that row.
            Assert.Equal("app-42 s3cret! contoso.example", server.ReadStore(s => { var g = s.ExchangeGlobalSettings.Find(1); return g.AppId + " " + g.AppSecret + " " + g.Tenant; }));

            Click(app, "button", "Test Connection");
            // With all three values stored, the test reports success.
            app.WaitForAssertion(() => Assert.Contains("Connection passed ok", app.Markup), Wait);
        }

        [Fact]
        public async Task J68_ExchangeGlobal_an_incomplete_connection_is_refused_and_the_secret_comes_back_masked()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup/exchangeglobalsettings");
            app.WaitForAssertion(() => Assert.Equal("", app.Find("input[placeholder='Enter the Tenant name']").GetAttribute("value")), Wait);

            Change(app, "input[placeholder='Enter the App Id']", "app-42");
            Click(app, "button", "Save");
            // The page refuses the save when the secret and tenant are empty.
            app.WaitForAssertion(() => Assert.Contains("All fields above should contain values", app.Markup), Wait);

            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            HttpResponseMessage test = await api.GetAsync("api/ExchangeGlobalSettings/test");
            // With nothing stored, the test endpoint answers 400 and names all three missing
            // fields.
            Assert.Equal(HttpStatusCode.BadRequest, test.StatusCode);
            Assert.Contains("no app id, app secret, tenant", await test.Content.ReadAsStringAsync());

            (await api.PutAsJsonAsync("api/ExchangeGlobalSettings/0", new ExchangeGlobalSetting { AppIdEnter = "app-42", AppSecretEnter = "s3cret!" })).EnsureSuccessStatusCode();
            // Once app id and secret are stored, only the tenant is reported missing.
            Assert.Contains("no tenant", await (await api.GetAsync("api/ExchangeGlobalSettings/test")).Content.ReadAsStringAsync());
            ExchangeGlobalSetting read = await api.GetFromJsonAsync<ExchangeGlobalSetting>("api/ExchangeGlobalSettings");
            // The secret is returned masked and the entry property is not echoed back.
            Assert.Equal("**********", read.AppSecret);
            Assert.Null(read.AppSecretEnter);
        }
    }
}
