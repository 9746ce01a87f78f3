/*
 * End-to-end tests of the company pages. Each test builds its own ServerFixture, seeds its store
 * through ChangeStore or CompanySteps, signs in a client, renders App at a route and drives it
 * through CSS selectors. It then reads the store back with ReadStore to check what was saved.
 * Renders and server round trips finish asynchronously, so every check that depends on them is
 * retried through WaitForAssertion with the shared Wait limit. No state carries between tests,
 * because each creates and disposes its own server and client.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using SELVANO.Client;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J01_CompanyTests
    {
        [Fact]
        public async Task J01_Companies_add_one_whose_city_comes_from_its_post_code()
        {
            // Declared before the client, so with using declarations the client is disposed first
            // and the server last.
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("company/browse");

            Click(app, "a.dropdown-item", "Add Company");
            // The new company is ready when its KAM shows the signed-in employee.
            app.WaitForAssertion(() => Assert.Equal("Kim Berg", app.Find("#employeefullnameid").GetAttribute("value")), Wait);
            Change(app, "#companyname", "Acme A/S");
            Change(app, "input[placeholder='Zip']", "8000");
            // Only the blur is relied on to fill in the city, and it runs through InvokeAsync so
            // the handler is dispatched on the renderer; FindAll(...)[0] takes the first Zip input
            // found.
            await app.InvokeAsync(() => app.FindAll("input[placeholder='Zip']")[0].BlurAsync(new FocusEventArgs()));
            app.WaitForAssertion(() => Assert.Equal("Aarhus C", app.FindAll("input[placeholder='City']")[0].GetAttribute("value")), Wait);
            await ClickAndWaitAsync(app, "button[type='submit']");

            // Joining name, zip and city into one string checks all three fields in one
            // comparison, and Assert.Single also fails if more than one company was stored.
            app.WaitForAssertion(() => Assert.Single(server.ReadStore(s => s.Companies.Select(c => c.Name + " " + c.Zip + " " + c.City).ToArray()), "Acme A/S 8000 Aarhus C"), Wait);
        }

        [Fact]
        public async Task J01_Companies_a_company_without_a_name_is_not_saved()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("company/edit/new");
            // The new company is ready when its KAM shows the signed-in employee.
            app.WaitForAssertion(() => Assert.Equal("Kim Berg", app.Find("#employeefullnameid").GetAttribute("value")), Wait);

            // Submitted with the name left empty, using a plain Click because no save is expected
            // to finish.
            Click(app, "button[type='submit']");

            app.WaitForAssertion(() => Assert.Contains("The Name field is required.", app.Find(".validation-message").TextContent), Wait);
            // Runs only after the validation message has appeared, so an empty store at this point
            // means the invalid form was not saved.
            Assert.Empty(server.ReadStore(s => s.Companies.ToArray()));
        }

        [Fact]
        public async Task J01_Companies_change_the_KAM_of_the_ticked_rows()
        {
            using var server = new ServerFixture();
            // A second visible employee gives the KAM dialog someone to pick other than the
            // signed-in one, whose KAM the companies are compared against below.
            Guid other = Guid.NewGuid();
            server.ChangeStore(s => s.Employees.Add(new Employee { ID = other, FirstNames = "Lis", LastNames = "Dahl", FullName = "Lis Dahl", IsVisible = true }));
            CompanySteps.AddCompany(server, "Acme A/S");
            CompanySteps.AddCompany(server, "Beta ApS");
            // Three companies with only two ticked, so Beta ApS staying out of the result shows
            // that unticked rows keep their KAM.
            CompanySteps.AddCompany(server, "Gamma");
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("company/browse");

            // Advanced settings is checked before rows are ticked, as the bulk action below
            // follows it.
            CompanySteps.Check(app, "Advanced settings");
            CompanySteps.Tick(app, "#GridCompanyBrowse", "Acme A/S");
            CompanySteps.Tick(app, "#GridCompanyBrowse", "Gamma");
            Click(app, "button.dropdown-item", "Change KAM on selected companies");
            ClickCell(app, ".e-dialog", "Lis Dahl");
            Click(app, ".e-dlg-container .btn-primary");

            // Names are ordered so the comparison does not depend on store order; the exact
            // two-element array also fails if Beta ApS was changed.
            app.WaitForAssertion(() => Assert.Equal(new[] { "Acme A/S", "Gamma" },
                server.ReadStore(s => s.Companies.Where(c => c.KAM == other).Select(c => c.Name).OrderBy(n => n).ToArray())), Wait);
        }

        [Fact]
        public async Task J01_Companies_the_store_stamps_CreatedOn_on_insert_and_UpdatedOn_on_each_save()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("company/edit/new");
            app.WaitForAssertion(() => Assert.Equal("Kim Berg", app.Find("#employeefullnameid").GetAttribute("value")), Wait);
            Change(app, "#companyname", "Acme A/S");
            await ClickAndWaitAsync(app, "button[type='submit']");
            Company made = null;
            // The assignment sits inside the retried lambda, so made is set once Single finds
            // exactly one saved company.
            app.WaitForAssertion(() => made = server.ReadStore(s => s.Companies.Single()), Wait);

            // Reopens the saved company for editing through its new ID.
            await app.InvokeAsync(() => client.Services.GetRequiredService<NavigationManager>().NavigateTo("company/edit/" + made.ID));
            // Waiting for the loaded name ensures the following change applies to the loaded
            // company rather than to a form still being filled.
            app.WaitForAssertion(() => Assert.Equal("Acme A/S", app.Find("#companyname").GetAttribute("value")), Wait);
            Change(app, "#companyname", "Acme Nord A/S");
            await ClickAndWaitAsync(app, "button[type='submit']");
            app.WaitForAssertion(() => Assert.Equal("Acme Nord A/S", server.ReadStore(s => s.Companies.Single().Name)), Wait);

            Company saved = server.ReadStore(s => s.Companies.Single());
            // CreatedOn must survive the second save unchanged, while UpdatedOn must be strictly
            // later than after the first save.
            Assert.Equal(made.CreatedOn, saved.CreatedOn);
            Assert.True(saved.UpdatedOn > made.UpdatedOn);
            await app.InvokeAsync(() => client.Services.GetRequiredService<NavigationManager>().NavigateTo("company/browse"));
            // The browse grid must show the creation date, formatted here with the short date
            // pattern of the current culture.
            app.WaitForAssertion(() => Assert.Contains(saved.CreatedOn.Value.ToString("d"), app.Find("#GridCompanyBrowse tbody").TextContent), Wait);
        }

        [Fact]
        public async Task J01_Companies_change_the_relation_of_the_ticked_rows()
        {
            using var server = new ServerFixture();
            Guid partner = Guid.NewGuid();
            // The seeded relation is what the dialog offers as Partner, and its Id is matched
            // against RelationPrim below.
            server.ChangeStore(s => s.Relations.Add(new Relation { Id = partner, Name = "Partner" }));
            CompanySteps.AddCompany(server, "Acme A/S");
            CompanySteps.AddCompany(server, "Beta ApS");
            CompanySteps.AddCompany(server, "Gamma");
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("company/browse");

            CompanySteps.Check(app, "Advanced settings");
            CompanySteps.Tick(app, "#GridCompanyBrowse", "Acme A/S");
            CompanySteps.Tick(app, "#GridCompanyBrowse", "Gamma");
            Click(app, "button.dropdown-item", "Change Relation on selected companies");
            ClickCell(app, ".e-dialog", "Partner");
            Click(app, ".e-dlg-container .btn-primary");

            app.WaitForAssertion(() => Assert.Equal(new[] { "Acme A/S", "Gamma" },
                server.ReadStore(s => s.Companies.Where(c => c.RelationPrim == partner).Select(c => c.Name).OrderBy(n => n).ToArray())), Wait);
        }

        [Fact]
        public async Task J01_Companies_a_company_from_a_lead_opens_with_its_custom_fields_and_saves()
        {
            using var server = new ServerFixture();
            // One custom field is seeded so the edit form has a section to show under Additional
            // Information.
            server.ChangeStore(s => s.CustomFields.Add(new CustomFields { FieldID = 1, FieldName = "Size", FieldPlacement = "Firma", FieldType = "String01", FieldList = "" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("company/browse");
            // The lead's name is placed on the shared AppData before navigating, and the edit/lead
            // route is expected to prefill the form from it.
            client.Services.GetRequiredService<AppData>().comFromLeads.Name = "Nordlys ApS";
            await app.InvokeAsync(() => client.Services.GetRequiredService<NavigationManager>().NavigateTo("company/edit/lead"));

            app.WaitForAssertion(() => Assert.Equal("Nordlys ApS", app.Find("#companyname").GetAttribute("value")), Wait);
            app.WaitForAssertion(() => Assert.Contains("Additional Information", app.Find("form").TextContent), Wait);
            await ClickAndWaitAsync(app, "button[type='submit']");

            // Single also proves the lead-based save produced exactly one company.
            app.WaitForAssertion(() => Assert.Equal("Nordlys ApS", server.ReadStore(s => s.Companies.Single().Name)), Wait);
        }

        [Fact]
        public async Task J01_Companies_the_parent_company_link_shows_the_parent()
        {
            using var server = new ServerFixture();
            Guid parent = CompanySteps.AddCompany(server, "Nordlys Holding");
            Guid child = CompanySteps.AddCompany(server, "Nordlys ApS");
            // Find looks the child up by its key, and setting ParentCompany links it to the
            // holding company.
            server.ChangeStore(s => s.Companies.Find(child).ParentCompany = parent);
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("company/view/" + child);
            AppData appData = client.Services.GetRequiredService<AppData>();
            // The null-conditional keeps the check retrying while crmContext.company is still
            // unset during the first load.
            app.WaitForAssertion(() => Assert.Equal(child, appData.crmContext.company?.ID), Wait);

            // The link stays on the same page, which only gets the new id.
            await app.InvokeAsync(() => client.Services.GetRequiredService<NavigationManager>().NavigateTo("company/view/" + parent));

            // Success means the same page reloaded its context for the parent's id.
            app.WaitForAssertion(() => Assert.Equal(parent, appData.crmContext.company?.ID), Wait);
        }

        [Fact]
        public async Task J01_Companies_the_parent_picker_recent_tab_lists_only_companies()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("company/edit/new");
            app.WaitForAssertion(() => Assert.Equal("Kim Berg", app.Find("#employeefullnameid").GetAttribute("value")), Wait);

            // The history is shared by every picker: a contact visited before sits beside the company.
            AppData appData = client.Services.GetRequiredService<AppData>();
            // A contact entry is added before the company entry, so the recent tab must filter by
            // kind rather than show all history.
            appData.AddToHistory("contact", Guid.NewGuid(), "Ann Olsen");
            appData.AddToHistory("company", Guid.NewGuid(), "Acme A/S");
            // Opens the parent picker from the company field and then switches it to the recent
            // tab.
            Click(app, "#companyField button.btn-arrow");
            Click(app, "#recent-tab");

            app.WaitForAssertion(() => Assert.Contains("Acme A/S", app.Find("#GridRecentPick").TextContent), Wait);
            // No wait is needed here, because the grid has already rendered the company entry.
            Assert.DoesNotContain("Ann Olsen", app.Find("#GridRecentPick").TextContent);
        }
    }
}
