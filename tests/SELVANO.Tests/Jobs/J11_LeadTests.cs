/*
 * Tests leads in the UI: adding one from the browse page, and converting one on the conversion
 * page. There, the lead's company name finds the matching company, picking it lists its contacts,
 * and picking a contact writes the company and contact onto the lead and closes it. The last test
 * first creates the contact from the lead and checks that it is employed by the picked company.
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
    public class J11_LeadTests
    {
        [Fact]
        public async Task J11_Leads_add_a_lead_from_the_browse_page()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("lead/browse");

            Click(app, "button#add");
            // The first form input takes the contact's name and the second the email.
            Change(app, "input.form-control", "Anna Holm", index: 0);
            Change(app, "input.form-control", "anna@nordlys.dk", index: 1);
            await ClickAndWaitAsync(app, "button.e-success[type='submit']");

            // The new lead's email must appear in the grid as well as in the store.
            app.WaitForAssertion(() => Assert.Contains("anna@nordlys.dk", app.Find(".sf-grid tbody").TextContent), Wait);
            Lead lead = server.ReadStore(s => s.Leads.Single());
            Assert.Equal(("Anna Holm", "anna@nordlys.dk"), (lead.contactname, lead.contactmail));
        }

        [Fact]
        public async Task J11_Leads_conversion_offers_the_companies_matching_by_name_and_writes_the_chosen_company_and_contact()
        {
            using var server = new ServerFixture();
            Guid nordlys = Guid.NewGuid(), lead = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Companies.AddRange(new Company { ID = nordlys, Name = "Nordlys ApS" }, new Company { ID = Guid.NewGuid(), Name = "Havn Consult" });
                s.Contacts.AddRange(
                    new Contact { ID = Guid.NewGuid(), FirstNames = "Anna", LastNames = "Holm", FullName = "Anna Holm", Email1 = "anna@nordlys.dk", EmployingCompany = nordlys },
                    new Contact { ID = Guid.NewGuid(), FirstNames = "Bo", LastNames = "Lund", FullName = "Bo Lund", EmployingCompany = nordlys });
                // The lead's company name differs in case, and its contact name matches no contact
                // exactly.
                s.Leads.Add(new Lead { id = lead, contactname = "A. Holm", companyname = "NORDLYS ApS" });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup/convertlead/" + lead);

            // The lead's company name, in any case, finds the stored company and only that one.
            app.WaitForAssertion(() => Assert.Contains("Nordlys ApS", app.FindAll(".sf-grid")[0].TextContent), Wait);
            Assert.DoesNotContain("Havn Consult", app.Markup);
            ClickCell(app, ".sf-grid", "Nordlys ApS");
            // The second grid lists the picked company's contacts.
            app.WaitForAssertion(() => Assert.Contains("Bo Lund", app.FindAll(".sf-grid")[1].TextContent), Wait);
            // Picking Anna rather than Bo decides which contact is written to the lead.
            ClickCell(app, ".sf-grid", "Anna Holm");
            await ClickAndWaitAsync(app, "button.e-success");

            Lead converted = server.ReadStore(s => s.Leads.Single());
            // The lead takes the picked company's id and name and the picked contact's name and
            // email, replacing A. Holm, and is closed.
            Assert.Equal((nordlys, "Nordlys ApS", "Anna Holm", "anna@nordlys.dk", true), (converted.companyid.Value, converted.companyname, converted.contactname, converted.contactmail, converted.closed.Value));
            // The converter is recorded by normalized user name.
            Assert.Equal("KIM.BERG@EXAMPLE.COM", converted.convertedby);
        }

        [Fact]
        public async Task J11_Leads_the_contact_created_from_the_lead_works_at_the_company_picked_for_it()
        {
            using var server = new ServerFixture();
            // The company comes with Bo Lund, who is listed once it is picked; Anna has no contact
            // yet.
            Guid nordlys = CompanySteps.AddCompany(server, "Nordlys ApS", "Bo Lund"), lead = Guid.NewGuid();
            server.ChangeStore(s => s.Leads.Add(new Lead { id = lead, contactname = "Anna Holm", contactmail = "anna@nordlys.dk", companyname = "Nordlys ApS" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("setup/convertlead/" + lead);

            ClickCell(app, ".sf-grid", "Nordlys ApS");
            app.WaitForAssertion(() => Assert.Contains("Bo Lund", app.FindAll(".sf-grid")[1].TextContent), Wait);
            // Opens a contact editor filled from the lead; submitting it stores the contact.
            Click(app, "button", "Create contact from lead");
            await ClickAndWaitAsync(app, "button.btn-primary[type='submit']");

            // Back on the conversion page, the new contact is listed under the company and can be converted.
            ClickCell(app, ".sf-grid", "Anna Holm");
            await ClickAndWaitAsync(app, "button.e-success");
            // The new contact, found by the lead's email, works at the company picked before it
            // was made.
            Assert.Equal(nordlys, server.ReadStore(s => s.Contacts.Single(c => c.Email1 == "anna@nordlys.dk").EmployingCompany));
            Lead converted = server.ReadStore(s => s.Leads.Single());
            Assert.Equal((nordlys, "Anna Holm", true), (converted.companyid.Value, converted.contactname, converted.closed.Value));
        }
    }
}
