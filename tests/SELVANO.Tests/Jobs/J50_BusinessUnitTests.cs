using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J50_BusinessUnitTests
    {
        [Fact]
        public async Task J50_BusinessUnits_add_two_edit_one_delete_one_and_refuse_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("businessunit/browse");

            await AddEditDeleteAsync(app, "input[value='AddBusinessUnit']", new[] { "Aarhus", "Odense" }, "Aarhus branch",
                confirm: ".e-dlg-container .btn-primary", edit: () => Change(app, "#city", "Aarhus C"));
            await SaveEmptyAsync(app, "input[value='AddBusinessUnit']", "The UnitName field is required.");

            Assert.Equal(new[] { "Aarhus branch Aarhus C", "Head office " },
                server.ReadStore(s => s.BusinessUnits.OrderBy(u => u.UnitName).Select(u => u.UnitName + " " + u.City).ToArray()));
        }
    }
}
