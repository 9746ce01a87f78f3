/*
 * Seeds activities straight into the store and reads them back through the command, OData and
 * merge routes. StartAsync gives each test its own server, a client signed in as the current user,
 * that user's employee id and a second visible employee. Act builds the seeds, and CommandAsync
 * posts a command and returns its raw text answer. ExampleAsync supplies a sample document and
 * BodyText reads its paragraphs back, both for the merge test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;

namespace SELVANO.Tests.Server
{
    /// <summary>
    /// The rules the activity jobs rest on: the to-do commands act on the caller's own activities only, the to-do
    /// periods, the calendar's window and parties, and the document merge.
    /// </summary>
    public class ActivityRouteTests
    {
        /// <summary>
        /// Shared by every test; each StartAsync adds an employee with this id to its own new
        /// store, so reusing it causes no clash.
        /// </summary>
        private static readonly Guid Other = Guid.NewGuid();

        /// <summary>
        /// The current user's employee is fetched before the second employee is added, so the
        /// returned id is the signed-in user's. The caller owns the server and must dispose it.
        /// </summary>
        private static async Task<(ServerFixture Server, HttpClient Api, Guid Me)> StartAsync()
        {
            var server = new ServerFixture();
            HttpClient api = server.CreateApiClient(await server.SignInAsync());
            Employee me = await api.GetFromJsonAsync<Employee>("api/employees/GetCurrentUser");
            server.ChangeStore(s => s.Employees.Add(new Employee { ID = Other, FirstNames = "Ole", LastNames = "Hansen", FullName = "Ole Hansen", IsVisible = true }));
            return (server, api, me.ID);
        }

        /// <summary>
        /// Finish is Start plus the given hours, so the hours set where a seed ends and whether it
        /// overlaps a window; a 09:00 start with hours 2 finishes at 11:00.
        /// </summary>
        private static Activity Act(string subject, DateTime start, Guid owner, double hours = 1) =>
            new Activity { ID = Guid.NewGuid(), Subject = subject, Start = start, Finish = start.AddHours(hours), Owner = owner, Type = 1 };

        /// <summary>
        /// Fails the test on any non-success status. Otherwise the body comes back as plain text,
        /// which for close and postpone here is the count of activities that were not the caller's,
        /// or empty when there were none.
        /// </summary>
        private static async Task<string> CommandAsync(HttpClient api, string id, string body, string parameters = null)
        {
            HttpResponseMessage answer = await api.PostAsJsonAsync("api/commands", new Command { CommandId = id, Body = body, Parameters = parameters });
            answer.EnsureSuccessStatusCode();
            return await answer.Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task Close_and_postpone_change_only_the_callers_own_activities_and_answer_how_many_were_not()
        {
            var (server, api, me) = await StartAsync();
            // A deconstructed tuple cannot be declared with using, so the server is disposed
            // through a discard variable.
            using var _ = server;
            var start = new DateTime(2026, 3, 2, 9, 0, 0, DateTimeKind.Utc);
            Activity mine = Act("Mine", start, me, 2), other = Act("Other", start, Other), second = Act("Second", start, me);
            server.ChangeStore(s => s.Activities.AddRange(mine, other, second));

            // Two ids are sent but only the caller's own activity is closed, and the answer 1
            // counts the one that was not.
            Assert.Equal("1", await CommandAsync(api, "closeactivities", $"{mine.ID};{other.ID};"));
            Assert.Equal("", await CommandAsync(api, "postponeactivities", $"{mine.ID};", "1;2;1;0;"));
            // The other employee's id, even in upper case, still answers 1 and leaves that
            // activity where it was.
            Assert.Equal("1", await CommandAsync(api, "postponeactivities", $"{other.ID.ToString().ToUpperInvariant()};", "0;1;0;0;"));
            // With now as the last parameter part, the start lands within a minute of the current
            // UTC time.
            Assert.Equal("", await CommandAsync(api, "postponeactivities", $"{second.ID};", "0;0;0;0;now"));

            Activity[] stored = server.ReadStore(s => s.Activities.OrderBy(a => a.Subject).ToArray());
            Assert.Equal(new[] { true, false, false }, stored.Select(a => a.Completed));
            // Worked value: the two-hour activity starting at 09:00 moves one hour and nine days
            // later, and its finish keeps the two-hour length.
            Assert.Equal(start.AddHours(1).AddDays(9), stored[0].Start);
            Assert.Equal(stored[0].Start.AddHours(2), stored[0].Finish);
            Assert.Equal(start, stored[1].Start);
            Assert.True((DateTime.UtcNow - stored[2].Start).Duration() < TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// Each row pairs a period and the Mine flag with the subjects expected in start order. The
        /// completed activity never appears, and Mine drops the one owned by the other employee.
        /// </summary>
        [Theory]
        [InlineData("1", false, "Overdue,Today")]
        [InlineData("2", false, "Today")]
        [InlineData("3", false, "Today,Tomorrow")]
        [InlineData("4", false, "Today,Tomorrow,In five days")]
        [InlineData("6", false, "Today,Tomorrow,In five days,In two months")]
        [InlineData("6", true, "Today,In five days,In two months")]
        public async Task The_to_do_list_holds_the_open_activities_of_the_period(string period, bool mine, string expected)
        {
            var (server, api, me) = await StartAsync();
            using var _ = server;
            DateTime today = DateTime.UtcNow.Date;
            Activity done = Act("Done today", today, me);
            done.Completed = true;
            // Adding the current UTC hour to midnight keeps the Today seed on today's date and no
            // later than now.
            server.ChangeStore(s => s.Activities.AddRange(
                Act("Overdue", today.AddDays(-3), me),
                Act("Today", today.AddHours(DateTime.UtcNow.Hour), me),
                done,
                Act("Tomorrow", today.AddDays(1).AddHours(10), Other),
                Act("In five days", today.AddDays(5), me),
                Act("In two months", today.AddMonths(2), me)));

            JsonElement read = await api.GetFromJsonAsync<JsonElement>($"odata/odactivities/GetToDo()?$orderby=Start&Period={period}&Mine={mine}");

            Assert.Equal(expected, string.Join(",", read.GetProperty("value").EnumerateArray().Select(a => a.GetProperty("Subject").GetString())));
        }

        [Fact]
        public async Task The_calendar_holds_the_activities_that_overlap_its_window_with_their_employees()
        {
            var (server, api, me) = await StartAsync();
            using var _ = server;
            var monday = new DateTime(2026, 3, 2, 0, 0, 0, DateTimeKind.Utc);
            Activity meeting = Act("Meeting", monday.AddHours(10), me);
            server.ChangeStore(s =>
            {
                // Before ends one hour before the window opens. Into the week starts one hour
                // before the window but runs three hours, so it overlaps. Next week starts exactly
                // at the window's end.
                s.Activities.AddRange(Act("Before", monday.AddHours(-2), me), Act("Into the week", monday.AddHours(-1), Other, 3), meeting, Act("Next week", monday.AddDays(7), me));
                s.ActivityParties.Add(new ActivityParty { ID = Guid.NewGuid(), Activity = meeting.ID, Employee = Other, PartyType = 1 });
            });

            JsonElement read = await api.GetFromJsonAsync<JsonElement>("odata/odcalevents?StartDate=2026-03-02T00%3A00%3A00.000Z&EndDate=2026-03-09T00%3A00%3A00.000Z&culture=da-DK&$orderby=Start");

            var events = read.GetProperty("value").EnumerateArray().ToArray();
            // Overlap is what counts: an activity that starts before the window is kept if its
            // finish falls inside, and one starting exactly at the end date is left out.
            Assert.Equal(new[] { "Into the week", "Meeting" }, events.Select(e => e.GetProperty("Subject").GetString()));
            // The owner is listed among the party ids even without a party row.
            Assert.Equal(new[] { Other.ToString() }, events[0].GetProperty("PartyIds").EnumerateArray().Select(p => p.GetString()));
            // The meeting's parties are its owner plus the added party; ordering on p != me puts
            // the owner first because false sorts before true.
            Assert.Equal(new[] { me.ToString(), Other.ToString() }, events[1].GetProperty("PartyIds").EnumerateArray().Select(p => p.GetString()).OrderBy(p => p != me.ToString()));
            Assert.Equal(meeting.ID.ToString(), events[1].GetProperty("ID").GetString());
        }

        [Fact]
        public async Task A_word_merge_fills_the_fields_with_the_records_data_and_an_outlook_template_comes_back_as_stored()
        {
            var (server, api, me) = await StartAsync();
            using var _ = server;
            var company = new Company { ID = Guid.NewGuid(), Name = "Acme A/S", City = "Aarhus" };
            var contact = new Contact { ID = Guid.NewGuid(), FirstNames = "Lise", LastNames = "Holm", EmployingCompany = company.ID };
            Activity meeting = Act("Meeting", DateTime.UtcNow, me);
            meeting.Contact = contact.ID;
            byte[] letter = await ExampleAsync(api, "wordletter");
            var word = new MergeTemplate { ID = Guid.NewGuid(), Name = "Letter", DocumentType = "word", Template = letter, Documentnaming = "Letter to «Contact.FullName»" };
            var mail = new MergeTemplate { ID = Guid.NewGuid(), Name = "Mail", DocumentType = "omail", Template = new byte[] { 1, 2, 3 } };
            server.ChangeStore(s =>
            {
                s.Companies.Add(company);
                s.Contacts.Add(contact);
                s.Activities.Add(meeting);
                s.MergeTemplates.AddRange(word, mail);
            });

            var id = Guid.NewGuid();
            (await api.PostAsJsonAsync("api/doctomerges", new DocToMerge { ID = id, TemplateID = word.ID, Activity = meeting.ID, DocumentType = "word", DocumentFilename = "" })).EnsureSuccessStatusCode();
            // The merged record is fetched by its id in upper case, so the lookup does not depend
            // on the letter case of the id.
            DocToMerge merged = await api.GetFromJsonAsync<DocToMerge>("api/doctomerges/" + id.ToString().ToUpperInvariant());
            (await api.PostAsJsonAsync("api/docmsgtomerges", new DocMsgToMerge { ID = id, TemplateID = mail.ID, Contact = contact.ID, DocumentFilename = "" })).EnsureSuccessStatusCode();
            // The message merge reuses the Word merge's id and is read from its own route.
            DocMsgToMerge msg = await api.GetFromJsonAsync<DocMsgToMerge>("api/docmsgtomerges/" + id);

            string text = BodyText(merged.Doc);
            Assert.Contains("Acme A/S", text);
            Assert.Contains("Dear Lise,", text);
            Assert.Contains("Kim Berg", text);
            // No field markers remain in the merged body while the example letter still holds
            // them, which shows that the fields were filled.
            Assert.DoesNotContain("«", text);
            Assert.Contains("«Contact.FirstNames»", BodyText(letter));
            // The file name comes from the template's naming pattern and holds the contact's full
            // name, although the seed set only first and last names.
            Assert.Equal(("word", "Letter to Lise Holm"), (merged.DocumentType, merged.DocumentFilename));
            // The mail template's bytes come back unchanged instead of being merged.
            Assert.Equal(new byte[] { 1, 2, 3 }, msg.Doc);
        }

        /// <summary>
        /// Asks the server for a built-in example document named by ident and returns its bytes, so
        /// the merge test needs no template file.
        /// </summary>
        private static async Task<byte[]> ExampleAsync(HttpClient api, string ident)
        {
            var id = Guid.NewGuid();
            (await api.PostAsJsonAsync("api/doctomerges", new DocToMerge { ID = id, ExampleIdent = ident, DocumentType = "word" })).EnsureSuccessStatusCode();
            return (await api.GetFromJsonAsync<DocToMerge>("api/doctomerges/" + id)).Doc;
        }

        /// <summary>
        /// Opens the document read-only from memory and joins the text of the body's top-level
        /// paragraphs with newlines; text inside tables is not collected.
        /// </summary>
        private static string BodyText(byte[] docx)
        {
            using WordprocessingDocument document = WordprocessingDocument.Open(new MemoryStream(docx), false);
            return string.Join("\n", document.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(p => p.InnerText));
        }
    }
}
