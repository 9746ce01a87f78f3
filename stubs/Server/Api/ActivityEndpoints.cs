// Stand-in for the CRM server's activity and document routes, computed from the store: a company's activities, an
// activity's parties, the calendar's events (odcalevents), the to-do commands closeactivities / postponeactivities,
// the local document handler (documents/download) and the document merge service (doctomerges / docmsgtomerges).
using System.Globalization;
using System.Security.Claims;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    /// <summary>
    /// Maps authorized /api routes that read the store without tracking, parsing ids with ParseId,
    /// which drops braces and yields null for text that is no Guid. /doctomerges renders a named
    /// example with type word or, like /docmsgtomerges, fills a stored template with the linked
    /// records' values; both stamp UTC time and caller, and Keep answers 409 when the non-empty id
    /// is taken. The close and postpone commands go through Commands.On to OwnActivities, which
    /// changes only activities the caller owns, saves once and answers the skipped count.
    /// </summary>
    public static class ActivityEndpoints
    {
        public static void MapActivityApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();

            api.MapGet("/activities/GetCompanyActivities/{id}", (string id, CrmStore store) =>
            {
                Guid? company = ParseId(id);
                return Results.Json(store.Activities.AsNoTracking()
                    .Include(a => a.OwnerNavigation).Include(a => a.ContactNavigation).Include(a => a.CategoryNavigation)
                    .Where(a => a.Company == company).OrderByDescending(a => a.Start).ToList());
            });

            api.MapGet("/activityparties/partiesforactivity/{id}", (string id, CrmStore store) =>
            {
                Guid? activity = ParseId(id);
                return Results.Json(store.ActivityParties.AsNoTracking()
                    .Include(p => p.CompanyNavigation).Include(p => p.ContactNavigation).Include(p => p.EmployeeNavigation)
                    .Where(p => p.Activity == activity).OrderBy(p => p.PartyType).ToList());
            });

            // The local document handler on the user's machine: it is handed the file; the stand-in answers what it got.
            api.MapPost("/documents/download", async (HttpRequest request) =>
            {
                var file = await request.ReadFromJsonAsync<HandedFile>();
                return file?.FileName == null ? Results.BadRequest("No file.") : Results.Text(file.FileName + ";" + (file.ByteArray?.Length ?? 0));
            });

            api.MapPost("/doctomerges", async (DocToMerge merge, CrmStore store, ClaimsPrincipal user) =>
            {
                if (merge.ExampleIdent != null)
                {
                    merge.Doc = DocumentMerge.Example(merge.ExampleIdent);
                    if (merge.Doc == null)
                    {
                        return Results.BadRequest("Unknown example.");
                    }
                    merge.DocumentType = "word";
                    merge.DocumentFilename = null;
                }
                else
                {
                    MergeTemplate template = store.MergeTemplates.AsNoTracking().FirstOrDefault(t => t.ID == merge.TemplateID);
                    if (template == null)
                    {
                        return Results.BadRequest("The template is missing.");
                    }
                    var values = DocumentMerge.Values(store, merge.Activity, merge.Company, merge.Contact, merge.Project, merge.Opportunity, merge.Campaign, merge.Employee);
                    merge.DocumentType = template.DocumentType;
                    merge.Doc = DocumentMerge.Merge(template, values);
                    merge.DocumentFilename = DocumentMerge.FileName(template, values);
                }
                merge.CreatedOn = DateTime.UtcNow;
                merge.CreatedBy = user.Identity?.Name;
                return await Keep(store, store.DocToMerges, merge, merge.ID);
            });
            api.MapGet("/doctomerges/{id}", (string id, CrmStore store) =>
                store.DocToMerges.AsNoTracking().FirstOrDefault(m => m.ID == ParseId(id)) is DocToMerge found ? Results.Json(found) : Results.NotFound());

            api.MapPost("/docmsgtomerges", async (DocMsgToMerge merge, CrmStore store, ClaimsPrincipal user) =>
            {
                MergeTemplate template = store.MergeTemplates.AsNoTracking().FirstOrDefault(t => t.ID == merge.TemplateID);
                if (template == null)
                {
                    return Results.BadRequest("The template is missing.");
                }
                var values = DocumentMerge.Values(store, merge.Activity, merge.Company, merge.Contact, merge.Project, merge.Opportunity, merge.Campaign, merge.Employee);
                merge.Doc = DocumentMerge.Merge(template, values);
                merge.DocumentFilename = DocumentMerge.FileName(template, values);
                merge.CreatedOn = DateTime.UtcNow;
                merge.CreatedBy = user.Identity?.Name;
                return await Keep(store, store.DocMsgToMerges, merge, merge.ID);
            });
            api.MapGet("/docmsgtomerges/{id}", (string id, CrmStore store) =>
                store.DocMsgToMerges.AsNoTracking().FirstOrDefault(m => m.ID == ParseId(id)) is DocMsgToMerge found ? Results.Json(found) : Results.NotFound());

            Commands.On("closeactivities", CloseActivities);
            Commands.On("postponeactivities", PostponeActivities);
        }

        /// <summary>
        /// Stores the merge request with its result under the id the client made (a new one when empty).
        /// </summary>
        private static async Task<IResult> Keep<T>(CrmStore store, DbSet<T> set, T row, Guid id) where T : class
        {
            if (id != Guid.Empty && await set.FindAsync(id) != null)
            {
                return Results.Conflict();
            }
            set.Add(row);
            await store.SaveChangesAsync();
            return Results.Ok();
        }

        /// <summary>
        /// The calendar's events: the activities that overlap the window StartDate–EndDate (UTC), each with the
        /// ids of its employees (owner and employee parties) in PartyIds, by which the calendar groups them.
        /// </summary>
        internal static IQueryable<CalEvent> CalEvents(ODataParams p)
        {
            IQueryable<Activity> rows = p.Store.Activities.AsNoTracking();
            if (Time(p.Text("StartDate")) is DateTime from)
            {
                rows = rows.Where(a => a.Finish >= from);
            }
            if (Time(p.Text("EndDate")) is DateTime to)
            {
                rows = rows.Where(a => a.Start < to);
            }
            var parties = p.Store.ActivityParties.AsNoTracking().Where(x => x.Employee != null && rows.Any(a => a.ID == x.Activity))
                .Select(x => new { x.Activity, x.Employee }).ToList();
            return rows.Include(a => a.CategoryNavigation).Include(a => a.CompanyNavigation).Include(a => a.ContactNavigation)
                .Include(a => a.OpportunityNavigation).Include(a => a.ProjectNavigation).Include(a => a.OwnerNavigation)
                .ToList()
                .Select(a => new CalEvent
                {
                    ID = a.ID.ToString(),
                    Subject = a.Subject,
                    Start = a.Start,
                    Finish = a.Finish,
                    StartTimezone = a.StartTimezone,
                    FinishTimezone = a.FinishTimezone,
                    Party = a.OwnerNavigation?.FullName,
                    Category = a.Category,
                    CategoryName = a.CategoryNavigation?.Name,
                    Color = a.CategoryNavigation?.Color,
                    Location = a.Location,
                    Type = a.Type,
                    CompanyName = a.CompanyNavigation?.Name,
                    ContactName = a.ContactNavigation?.FullName,
                    OpportunityName = a.OpportunityNavigation?.Name,
                    ProjectName = a.ProjectNavigation?.Name,
                    Completed = a.Completed,
                    AllDay = a.AllDay,
                    Recommendation = a.Recommendation,
                    PartyIds = parties.Where(x => x.Activity == a.ID).Select(x => x.Employee).Prepend(a.Owner)
                        .Where(e => e != null).Select(e => e.ToString()).Distinct().ToArray()
                })
                .AsQueryable();
        }

        /// <summary>
        /// Marks the caller's own activities in the body ("id;id;") completed; answers how many were not, as
        /// another's, or "" when none.
        /// </summary>
        private static async Task<string> CloseActivities(Command command, CrmStore store, ClaimsPrincipal user)
        {
            return await OwnActivities(command, store, user, a => a.Completed = true);
        }

        /// <summary>
        /// Moves the caller's own activities in the body by Parameters "hours;days;weeks;months;relative" (relative
        /// "now": to now, "next": to the next full hour; the length stays); answers how many were not moved, as
        /// another's, or "" when none.
        /// </summary>
        private static async Task<string> PostponeActivities(Command command, CrmStore store, ClaimsPrincipal user)
        {
            string[] parts = (command.Parameters ?? "").Split(';');
            int Part(int i) => i < parts.Length && int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : 0;
            string relative = parts.Length > 4 ? parts[4].Trim().ToLowerInvariant() : "";
            DateTime now = DateTime.UtcNow;
            return await OwnActivities(command, store, user, a =>
            {
                TimeSpan length = a.Finish - a.Start;
                a.Start = relative switch
                {
                    "now" => now,
                    "next" => new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc).AddHours(1),
                    _ => a.Start.AddHours(Part(0)).AddDays(Part(1) + 7 * Part(2)).AddMonths(Part(3))
                };
                a.Finish = a.Start + length;
            });
        }

        private static async Task<string> OwnActivities(Command command, CrmStore store, ClaimsPrincipal user, Action<Activity> change)
        {
            Guid? me = store.FindEmployee(user.Identity?.Name)?.ID;
            var ids = (command.Body ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Select(ParseId).Where(id => id != null).ToList();
            int skipped = 0;
            foreach (Activity activity in store.Activities.Where(a => ids.Contains(a.ID)).ToList())
            {
                if (me != null && activity.Owner == me)
                {
                    change(activity);
                    activity.ChangedOn = DateTime.UtcNow;
                    activity.ChangedBy = user.Identity?.Name;
                }
                else
                {
                    skipped++;
                }
            }
            await store.SaveChangesAsync();
            return skipped == 0 ? "" : skipped.ToString(CultureInfo.InvariantCulture);
        }

        private static DateTime? Time(string text) =>
            DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime time) ? time : null;

        /// <summary>
        /// Ids come plain, in upper case or in braces.
        /// </summary>
        private static Guid? ParseId(string text) => Guid.TryParse(text?.Trim().Trim('{', '}'), out Guid id) ? id : null;

        /// <summary>
        /// What DownloadDocument hands the local document handler.
        /// </summary>
        private class HandedFile
        {
            public byte[] ByteArray { get; set; }
            public string FileName { get; set; }
            public string ContentType { get; set; }
        }
    }
}
