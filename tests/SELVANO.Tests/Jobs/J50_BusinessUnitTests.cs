/*
 * Covers the business unit browse page. One test runs the shared add, edit and delete helper plus
 * an empty-name save, then checks the stored units. The other seeds a unit and checks that the
 * grid turns stored country codes into country names. As the assertions show, both start from a
 * store that already holds a unit named Head office.
 */
using System;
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
    public class J50_BusinessUnitTests
    {
        [Fact]
        public async Task J50_BusinessUnits_add_two_edit_one_delete_one_and_refuse_an_empty_name()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("businessunit/browse");

            // After this call, the unit renamed to "Aarhus branch" keeps the city set by the edit
            // callback, and the other added unit is gone.
            await AddEditDeleteAsync(app, "input[value='AddBusinessUnit']", new[] { "Aarhus", "Odense" }, "Aarhus branch",
                confirm: ".e-dlg-container .btn-primary", edit: () => Change(app, "#city", "Aarhus C"));
            // Saving with no name must show the required-field message and store nothing.
            await SaveEmptyAsync(app, "input[value='AddBusinessUnit']", "The UnitName field is required.");

            // Ordering by UnitName puts "Aarhus branch" before "Head office". The seeded unit has
            // no city, and concatenating a null or empty string leaves its trailing space.
            Assert.Equal(new[] { "Aarhus branch Aarhus C", "Head office " },
                server.ReadStore(s => s.BusinessUnits.OrderBy(u => u.UnitName).Select(u => u.UnitName + " " + u.City).ToArray()));
        }

        [Fact]
        public async Task J50_BusinessUnits_the_grid_shows_each_unit_s_country()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s => s.BusinessUnits.Add(new BusinessUnit { ID = Guid.NewGuid(), UnitName = "Malmö", Country = "SE" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("businessunit/browse");

            app.WaitForAssertion(() => Assert.Contains("Malmö", app.Find("#Grid").TextContent), Wait);
            string[] rows = app.FindAll("#Grid tbody tr").Select(r => r.TextContent).ToArray();
            // Rows are matched by content, not position, so grid sort order does not matter; the
            // stored code "SE" must render as "Sweden".
            Assert.Contains(rows, r => r.Contains("Head office") && r.Contains("Denmark"));
            Assert.Contains(rows, r => r.Contains("Malmö") && r.Contains("Sweden"));
        }
    }
}
