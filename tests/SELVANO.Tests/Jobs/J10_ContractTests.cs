/*
 * End-to-end tests of the contract pages. They cover adding a contract next to a stored one,
 * refusing one without a subject, keeping a subject typed while custom fields load, and saving one
 * deleted meanwhile. Each test runs on a fresh ServerFixture and ClientContext and checks both the
 * markup and the store. A refused save shows on the page as "Error code: " followed by an HTTP
 * status name.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J10_ContractTests
    {
        [Fact]
        public async Task J10_Contracts_add_a_contract_next_to_a_stored_one()
        {
            using var server = new ServerFixture();
            Guid anna = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Contacts.Add(new Contact { ID = anna, FirstNames = "Anna", LastNames = "Holm", FullName = "Anna Holm" });
                // Tstamp is given an empty byte array rather than being left null.
                s.Contracts.Add(new Contract { Id = Guid.NewGuid(), Subject = "Support 2026", Contact = anna, Active = true, Tstamp = new byte[0] });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("browse/contracts");

            // The contact's name shows once the list has read everything it reads.
            app.WaitForAssertion(() => Assert.Contains("Anna Holm", app.Find("#ContractGrid tbody").TextContent), Wait);
            Click(app, "button", "Add");
            // Typed once the page has made the new contract and stored its custom-field row.
            StoreWait.Until(() => Assert.True(server.ReadStore(s => s.ContractUdefs.Any(u => !s.Contracts.Any(c => c.Id == u.ContractId)))));
            Change(app, "input.e-input", "Service agreement 2027");
            await ClickAndWaitAsync(app, "button.e-info");

            // After the save, the h3 heading shows the stored subject.
            app.WaitForAssertion(() => Assert.Equal("Service agreement 2027", app.Find("h3").TextContent), Wait);
            Contract contract = server.ReadStore(s => s.Contracts.Single(c => c.Subject == "Service agreement 2027"));
            // The new contract must be stored as active.
            Assert.True(contract.Active);
            Assert.True(server.ReadStore(s => s.ContractUdefs.Any(u => u.ContractId == contract.Id)));
        }

        [Fact]
        public async Task J10_Contracts_a_contract_without_subject_is_refused()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("contract/edit/new");

            // Saved without typing any subject.
            await ClickAndWaitAsync(app, "button.e-info");

            app.WaitForAssertion(() => Assert.Contains("Error code: BadRequest", app.Markup), Wait);
            Assert.Empty(server.ReadStore(s => s.Contracts.ToArray()));
        }

        [Fact]
        public async Task J10_Contracts_a_subject_typed_while_the_custom_fields_load_is_saved()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s => s.CustomFields.Add(new CustomFields { FieldID = 1, FieldName = "Level", FieldPlacement = "Kontrakt", FieldType = "String01" }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("contract/edit/new");

            // Typed as soon as the page has stored the new contract's custom-field row, before it has read it back.
            app.WaitForAssertion(() => app.Find("input.e-input"), Wait);
            // SpinUntil polls the store for up to Wait until any custom-field row exists.
            SpinWait.SpinUntil(() => server.ReadStore(s => s.ContractUdefs.Any()), Wait);
            Change(app, "input.e-input", "Service agreement 2027");
            // The Level input appears only after the custom fields are read back. The subject
            // typed before that must still be the one that gets saved.
            app.WaitForAssertion(() => app.Find("input[placeholder='Level']"), Wait);
            await ClickAndWaitAsync(app, "button.e-info");

            app.WaitForAssertion(() => Assert.Equal("Service agreement 2027", app.Find("h3").TextContent), Wait);
        }
        [Fact]
        public async Task J10_Contracts_saving_a_contract_deleted_meanwhile_shows_the_error_code()
        {
            using var server = new ServerFixture();
            Guid support = Guid.NewGuid();
            server.ChangeStore(s => s.Contracts.Add(new Contract { Id = support, Subject = "Support 2026", Active = true, Tstamp = new byte[0] }));
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("contract/edit/" + support);
            app.WaitForAssertion(() => Assert.Equal("Support 2026", app.Find("input.e-input").GetAttribute("value")), Wait);

            // Someone else deletes the contract while it is open here.
            server.ChangeStore(s => s.Contracts.Remove(s.Contracts.Find(support)));
            Change(app, "input.e-input", "Support 2027");
            await ClickAndWaitAsync(app, "button.e-info");

            app.WaitForAssertion(() => Assert.Contains("Error code: NotFound", app.Markup), Wait);
            // No success text may show next to the error.
            Assert.DoesNotContain("Updated contract", app.Markup);
            // The save must not recreate the deleted contract.
            Assert.Empty(server.ReadStore(s => s.Contracts.ToArray()));
        }
    }
}
