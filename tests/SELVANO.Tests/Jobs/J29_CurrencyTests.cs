/*
 * Tests the currency browse page, which uses its own dialog fields rather than the shared
 * add-edit-delete helper. One test adds NOK and SEK, changes NOK's rate and deletes SEK, then
 * checks the seeded and new codes and the stored decimal rate. The other enters an already stored
 * code and expects an alert with the stored rate unchanged.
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
    public class J29_CurrencyTests
    {
        /// <summary>
        /// The currency code is the dialog's form-control input that is not a number field. Rate
        /// below picks the dialog's number input.
        /// </summary>
        private const string Code = ".e-dialog input.form-control:not([type='number'])";
        private const string Rate = ".e-dialog input[type='number']";

        [Fact]
        public async Task J29_Currencies_add_two_edit_one_delete_one()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("currency/browse");

            foreach (string code in new[] { "NOK", "SEK" })
            {
                Click(app, "input[value='AddCurrency']");
                Change(app, Code, code);
                Change(app, Rate, "65.5");
                await ClickAndWaitAsync(app, "input[type='submit']");
                // The next add starts only after the saved code shows up in the grid.
                app.WaitForAssertion(() => Assert.Contains(code, app.Find("#Grid").TextContent), Wait);
            }

            // Clicking a cell opens the NOK record for editing.
            ClickCell(app, "#Grid", "NOK");
            // The test waits for the code field to show NOK, so the rate change goes into the
            // loaded record and not into an empty form.
            app.WaitForAssertion(() => Assert.Equal("NOK", app.Find(Code).GetAttribute("value")), Wait);
            Change(app, Rate, "66.125");
            await ClickAndWaitAsync(app, "input[type='submit']");
            // NOK is already in the grid text, so waiting on the grid would prove nothing. The
            // test waits for the dialog to close instead.
            app.WaitForAssertion(() => Assert.Empty(app.FindAll(".e-dialog")), Wait);

            ClickCell(app, "#Grid", "SEK");
            app.WaitForAssertion(() => Assert.Equal("SEK", app.Find(Code).GetAttribute("value")), Wait);
            Click(app, "input[value='Delete']");
            Click(app, "#confirm-dialog .btn-primary");
            app.WaitForAssertion(() => Assert.DoesNotContain("SEK", app.Find("#Grid").TextContent), Wait);

            // DKK, EUR and USD come from the fixture's seed. Sorting removes any reliance on store
            // order. The list holds NOK and not SEK.
            Assert.Equal(new[] { "DKK", "EUR", "NOK", "USD" }, server.ReadStore(s => s.Currencies.Select(c => c.Currency1).OrderBy(c => c).ToArray()));
            // The stored rate keeps all three decimals of 66.125, not 65.5 from the add.
            Assert.Equal(66.125m, server.ReadStore(s => s.Currencies.Single(c => c.Currency1 == "NOK").Rate));
        }

        [Fact]
        public async Task J29_Currencies_a_code_already_stored_is_refused_with_an_alert()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("currency/browse");

            Click(app, "input[value='AddCurrency']");
            Change(app, Code, "EUR");
            Change(app, Rate, "1");
            // The submit is a plain click here because the expected outcome is an alert, not a
            // saved row.
            Click(app, "input[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("Please ensure unique value for Currency Code.", app.Find("#alert-dialog").TextContent), Wait);
            // EUR's seeded rate of 746 is unchanged, so the refused duplicate with rate 1 did not
            // overwrite it.
            Assert.Equal(746m, server.ReadStore(s => s.Currencies.Single(c => c.Currency1 == "EUR").Rate));
        }
    }
}
