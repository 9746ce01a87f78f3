/*
 * Switches one module on from the modules page and saves. It then checks that the store holds
 * exactly that module enabled and four module rows in total.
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
    public class J54_ModuleTests
    {
        [Fact]
        public async Task J54_Modules_switch_one_on_and_save()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("modules/browse");

            ClickCell(app, ".main-padded", "TimeTrack");
            await ClickAndWaitAsync(app, ".main-padded .text-right button");

            Assert.Equal(new[] { "TimeTrack" }, server.ReadStore(s => s.Modules.Where(m => m.Enabled).Select(m => m.ModuleName).ToArray()));
            // The total count guards against the save adding a row instead of enabling the
            // existing one.
            Assert.Equal(4, server.ReadStore(s => s.Modules.Count()));
        }
    }
}
