/*
 * End-to-end tests of the onboarding wizard. It walks through the business unit, the signed-in
 * employee and relations, storing what is typed at each step. When the server refuses an entry,
 * the user stays where they are and keeps the typed values. Steps advance through the last e-btn
 * button, and relations are added in a dialog whose Save input submits them. Two tests first
 * remove the seeded business units and wait for the wizard's second render, so that Next meets the
 * empty-list state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Client.Pages.Setup;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J62_OnboardingTests
    {
        [Fact]
        public async Task J62_Onboarding_business_unit_yourself_and_a_relation()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("onboarding");

            Click(app, "button.e-btn", "Next");
            // The first step's name is prefilled from the stored business unit.
            app.WaitForAssertion(() => Assert.Equal("Head office", app.Find("#name").GetAttribute("value")), Wait);
            Change(app, "#city", "Aarhus");
            // The last e-btn button advances the wizard and saves the step.
            await ClickAndWaitAsync(app, "button.e-btn:last-child");

            // The employee step is reached once the first name shows, prefilled.
            app.WaitForAssertion(() => Assert.Equal("Kim", app.Find("#fname").GetAttribute("value")), Wait);
            Change(app, "#title", "CEO");
            await ClickAndWaitAsync(app, "button.e-btn:last-child");

            // This input opens the relation dialog.
            await ClickAndWaitAsync(app, "input[value='AddRelation']");
            Change(app, "#name", "Customer");
            Change(app, "#iscustomer", true);
            await ClickAndWaitAsync(app, "input[value='Save']");
            app.WaitForAssertion(() => Assert.Contains("Customer", app.Find("#Grid").TextContent), Wait);
            // Finish is clicked without waiting, since the checks below read what the earlier
            // steps already saved.
            Click(app, "button.e-btn", "Finish");

            // Single also fails if a second business unit was created.
            Assert.Equal("Head office Aarhus", server.ReadStore(s => s.BusinessUnits.Select(u => u.UnitName + " " + u.City).Single()));
            Assert.Equal("Kim Berg CEO", server.ReadStore(s => s.Employees.Select(e => e.FullName + " " + e.JobTitle).Single()));
            Assert.Equal("Customer True", server.ReadStore(s => s.Relations.Select(r => r.Name + " " + r.IsCustomer).Single()));
        }

        [Fact]
        public async Task J62_Onboarding_with_no_business_unit_yet_stores_the_one_typed_in()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s => s.BusinessUnits.RemoveRange(s.BusinessUnits));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("onboarding");
            // Rendered again once it has read the (empty) business-unit list.
            app.WaitForAssertion(() => Assert.True(app.FindComponent<OnboardingSetup>().RenderCount > 1), Wait);

            Click(app, "button.e-btn", "Next");
            // Only the name is typed; the city stays empty.
            Change(app, "#name", "Head office");
            await ClickAndWaitAsync(app, "button.e-btn:last-child");

            app.WaitForAssertion(() => Assert.Equal("Kim", app.Find("#fname").GetAttribute("value")), Wait);
            // The unit typed in is the only one stored.
            Assert.Equal("Head office", server.ReadStore(s => s.BusinessUnits.Select(u => u.UnitName).Single()));
        }

        [Fact]
        public async Task J62_Onboarding_stays_on_the_step_when_the_business_unit_is_refused()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s => s.BusinessUnits.RemoveRange(s.BusinessUnits));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("onboarding");
            // Rendered again once it has read the (empty) business-unit list.
            app.WaitForAssertion(() => Assert.True(app.FindComponent<OnboardingSetup>().RenderCount > 1), Wait);

            Click(app, "button.e-btn", "Next");
            // Only the city is typed and the name is left empty, so the server refuses the unit.
            Change(app, "#city", "Aarhus");
            await ClickAndWaitAsync(app, "button.e-btn:last-child");

            // The wizard stays on step 2 and keeps the typed city.
            Assert.Contains("Step 2 of 4", app.Markup);
            Assert.Equal("Aarhus", app.Find("#city").GetAttribute("value"));
            Assert.False(server.ReadStore(s => s.BusinessUnits.Any()));
        }

        [Fact]
        public async Task J62_Onboarding_a_relation_the_server_refuses_keeps_its_dialog_open()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("onboarding");
            Click(app, "button.e-btn", "Next");
            app.WaitForAssertion(() => Assert.Equal("Head office", app.Find("#name").GetAttribute("value")), Wait);
            // These two advances pass the business-unit and employee steps unchanged.
            await ClickAndWaitAsync(app, "button.e-btn:last-child");
            await ClickAndWaitAsync(app, "button.e-btn:last-child");

            await ClickAndWaitAsync(app, "input[value='AddRelation']");
            // No name is typed, only the customer box is checked, so the server refuses the
            // relation.
            Change(app, "#iscustomer", true);
            await ClickAndWaitAsync(app, "input[value='Save']");

            // The box still being checked shows that the dialog stayed open with its input.
            Assert.True(app.Find("#iscustomer").HasAttribute("checked"));
            Assert.False(server.ReadStore(s => s.Relations.Any()));
        }
    }
}
