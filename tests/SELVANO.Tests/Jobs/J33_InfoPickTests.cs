/*
 * Drives the info pick page, where each tab keeps its own list of infotag texts for companies,
 * contacts, projects, opportunities and activities. The first two tests seed InfoTag rows whose
 * texts match the entries about to be added. They then run AddEditDeleteAsync on the company grid
 * and check that the edit renamed the matching tags and the delete removed them. The last test
 * adds one entry through each of the other tabs and checks that each entry lands only in its own
 * store set.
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
    public class J33_InfoPickTests
    {
        [Fact]
        public async Task J33_InfoPicks_add_two_edit_one_delete_one_and_their_infotags_follow()
        {
            using var server = new ServerFixture();
            // Infotags that carry the entries' texts: renaming or deleting an entry renames or deletes them.
            server.ChangeStore(s =>
            {
                // VIP appears twice to show that a rename touches every tag with that text, and
                // Other matches no entry, so it must stay untouched.
                foreach (string text in new[] { "VIP", "VIP", "Old", "Other" })
                {
                    s.InfoTags.Add(new InfoTag { ID = Guid.NewGuid(), Text = text });
                }
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("infopick/browse");

            // Traced on this data: VIP and Old are added, VIP is renamed to Key account, and Old
            // is deleted after the confirm dialog. That turns the tags VIP, VIP, Old, Other into
            // Key account, Key account, Other.
            await AddEditDeleteAsync(app, "input[value='Add Infotag']", new[] { "VIP", "Old" }, "Key account", grid: "#GridCompany", confirm: ".e-dlg-container .btn-primary");

            Assert.Equal(new[] { "Key account" }, server.ReadStore(s => s.InfoPickCompanies.Select(p => p.Text).ToArray()));
            // Ordering the texts makes the comparison independent of the store's order.
            Assert.Equal(new[] { "Key account", "Key account", "Other" }, server.ReadStore(s => s.InfoTags.Select(t => t.Text).OrderBy(t => t).ToArray()));
        }

        [Fact]
        public async Task J33_InfoPicks_a_name_with_a_slash_or_question_mark_is_renamed_and_deleted_with_its_infotags()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s =>
            {
                // A slash and a question mark carry meaning in a URL path and query, so these
                // texts check that the rename and the delete still reach the right entries and
                // tags.
                foreach (string text in new[] { "A/B", "C?D", "Other" })
                {
                    s.InfoTags.Add(new InfoTag { ID = Guid.NewGuid(), Text = text });
                }
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("infopick/browse");

            await AddEditDeleteAsync(app, "input[value='Add Infotag']", new[] { "A/B", "C?D" }, "Key account", grid: "#GridCompany", confirm: ".e-dlg-container .btn-primary");

            Assert.Equal(new[] { "Key account" }, server.ReadStore(s => s.InfoPickCompanies.Select(p => p.Text).ToArray()));
            // A/B became Key account, and C?D was deleted together with its tag.
            Assert.Equal(new[] { "Key account", "Other" }, server.ReadStore(s => s.InfoTags.Select(t => t.Text).OrderBy(t => t).ToArray()));
        }

        [Fact]
        public async Task J33_InfoPicks_each_other_list_adds_through_its_own_tab()
        {
            using var server = new ServerFixture();
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("infopick/browse");

            // Each pair names a tab header and the grid on that tab where the new entry must
            // appear.
            foreach (var (tab, grid) in new[] { ("Contacts", "#GridContact"), ("Projects", "#GridProject"), ("Opportunities", "#GridOpportunity"), ("Activities", "#GridActivity") })
            {
                Click(app, ".e-tab-header button", tab);
                Click(app, "input[value='Add Infotag']");
                Change(app, "#name", "Tag for " + tab);
                await ClickAndWaitAsync(app, "input[type='submit']");
                // The next tab is opened only after this grid shows the entry, so the adds never
                // overlap.
                app.WaitForAssertion(() => Assert.Contains("Tag for " + tab, app.Find(grid).TextContent), Wait);
            }

            // Each set holds exactly its own tab's text, so no tab wrote into another tab's list.
            Assert.Equal(new[] { "Tag for Contacts" }, server.ReadStore(s => s.InfoPickContacts.Select(p => p.Text).ToArray()));
            Assert.Equal(new[] { "Tag for Projects" }, server.ReadStore(s => s.InfoPickProjects.Select(p => p.Text).ToArray()));
            Assert.Equal(new[] { "Tag for Opportunities" }, server.ReadStore(s => s.InfoPickOpportunities.Select(p => p.Text).ToArray()));
            Assert.Equal(new[] { "Tag for Activities" }, server.ReadStore(s => s.InfoPickActivities.Select(p => p.Text).ToArray()));
        }
    }
}
