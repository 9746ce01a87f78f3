// Stand-in for the CRM server's campaign routes: the commands that add and remove campaign targets and set their
// phoners, computed from the store. The company register's routes are in CvrRegister.cs.
using System.Security.Claims;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    public static class CampaignEndpoints
    {
        public static void MapCampaignApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();
            Commands.On("addcompaniestocampaign", AddCompanies);
            Commands.On("removecompaniesfromcampaign", (command, store, user) => Remove(command, store, t => t.Company, ";"));
            Commands.On("addcontactstocampaign", AddContacts);
            Commands.On("removecontactsfromcampaign", (command, store, user) => Remove(command, store, t => t.Contact, ""));
            Commands.On("changephonertokam", PhonerToKam);
            Commands.On("removephonerfortargets", (command, store, user) => SetPhoner(store, command.Body, null));
            Commands.On("changephonerfortargets", ChangePhoner);
            api.MapCvrRegister();
        }

        /// <summary>
        /// The ids of a command body ("id;id;"), plain or in braces.
        /// </summary>
        internal static List<Guid> Ids(string body)
        {
            return (body ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(text => Guid.TryParse(text.Trim('{', '}'), out Guid id) ? id : Guid.Empty)
                .Where(id => id != Guid.Empty)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// The stored campaign the command's Parameters name; null when there is none.
        /// </summary>
        private static Campaign CampaignOf(Command command, CrmStore store)
        {
            return Ids(command.Parameters).FirstOrDefault() is Guid id && id != Guid.Empty ? store.Campaigns.Find(id) : null;
        }

        /// <summary>
        /// A target for each company the campaign has no target for yet: "inserted;already".
        /// </summary>
        private static async Task<string> AddCompanies(Command command, CrmStore store, ClaimsPrincipal user)
        {
            Campaign campaign = CampaignOf(command, store);
            if (campaign == null)
            {
                return "";
            }
            int inserted = 0, already = 0;
            foreach (Guid company in Ids(command.Body).Where(id => store.Companies.Any(c => c.ID == id)))
            {
                if (store.CampaignTargets.Any(t => t.Campaign == campaign.ID && t.Company == company))
                {
                    already++;
                    continue;
                }
                store.CampaignTargets.Add(new CampaignTarget { ID = Guid.NewGuid(), Campaign = campaign.ID, Company = company });
                await store.SaveChangesAsync();
                inserted++;
            }
            return inserted + ";" + already;
        }

        /// <summary>
        /// A target for each contact the campaign has none for: a target of the contact's company without a
        /// contact is given the contact (changed), otherwise a new one is made. "added;already;changed".
        /// </summary>
        private static async Task<string> AddContacts(Command command, CrmStore store, ClaimsPrincipal user)
        {
            Campaign campaign = CampaignOf(command, store);
            if (campaign == null)
            {
                return "";
            }
            int added = 0, already = 0, changed = 0;
            foreach (Guid id in Ids(command.Body))
            {
                Contact contact = store.Contacts.Find(id);
                if (contact == null)
                {
                    continue;
                }
                if (store.CampaignTargets.Any(t => t.Campaign == campaign.ID && t.Contact == id))
                {
                    already++;
                    continue;
                }
                CampaignTarget companyTarget = contact.EmployingCompany == null ? null
                    : store.CampaignTargets.FirstOrDefault(t => t.Campaign == campaign.ID && t.Company == contact.EmployingCompany && t.Contact == null);
                if (companyTarget != null)
                {
                    companyTarget.Contact = id;
                    changed++;
                }
                else
                {
                    store.CampaignTargets.Add(new CampaignTarget { ID = Guid.NewGuid(), Campaign = campaign.ID, Company = contact.EmployingCompany, Contact = id });
                    added++;
                }
                await store.SaveChangesAsync();
            }
            return added + ";" + already + ";" + changed;
        }

        /// <summary>
        /// Deletes the campaign's targets whose company (or contact) is in the body: the count removed, then
        /// <paramref name="end"/>.
        /// </summary>
        private static async Task<string> Remove(Command command, CrmStore store, Func<CampaignTarget, Guid?> key, string end)
        {
            Campaign campaign = CampaignOf(command, store);
            if (campaign == null)
            {
                return "";
            }
            List<Guid> ids = Ids(command.Body);
            var targets = store.CampaignTargets.Where(t => t.Campaign == campaign.ID).AsEnumerable()
                .Where(t => key(t) is Guid id && ids.Contains(id)).ToList();
            store.CampaignTargets.RemoveRange(targets);
            await store.SaveChangesAsync();
            return targets.Count + end;
        }

        /// <summary>
        /// Each target's phoner becomes the KAM of its contact, or of its company when the contact has none.
        /// </summary>
        private static async Task<string> PhonerToKam(Command command, CrmStore store, ClaimsPrincipal user)
        {
            List<Guid> ids = Ids(command.Body);
            var targets = store.CampaignTargets.Where(t => ids.Contains(t.ID)).ToList();
            foreach (CampaignTarget target in targets)
            {
                Guid? contactKam = target.Contact == null ? null : store.Contacts.Where(c => c.ID == target.Contact).Select(c => c.KAM).FirstOrDefault();
                Guid? companyKam = target.Company == null ? null : store.Companies.Where(c => c.ID == target.Company).Select(c => c.KAM).FirstOrDefault();
                target.ActionOwner = contactKam ?? companyKam;
            }
            await store.SaveChangesAsync();
            return targets.Count.ToString();
        }

        /// <summary>
        /// The targets get the employee the Parameters name as phoner; nothing changes for an unknown employee.
        /// </summary>
        private static Task<string> ChangePhoner(Command command, CrmStore store, ClaimsPrincipal user)
        {
            Guid employee = Ids(command.Parameters).FirstOrDefault();
            return store.Employees.Any(e => e.ID == employee) ? SetPhoner(store, command.Body, employee) : Task.FromResult("0");
        }

        private static async Task<string> SetPhoner(CrmStore store, string body, Guid? phoner)
        {
            List<Guid> ids = Ids(body);
            var targets = store.CampaignTargets.Where(t => ids.Contains(t.ID)).ToList();
            foreach (CampaignTarget target in targets)
            {
                target.ActionOwner = phoner;
            }
            await store.SaveChangesAsync();
            return targets.Count.ToString();
        }
    }
}
