// Stand-in for the CRM server's company and contact routes, computed from the store: lookups, bulk KAM, merges,
// Outlook sync marks, retired contacts, bulk infotags, the global search, the ERP account of a company (the ERP is
// outside: its stand-in reads the company's finance data and the invoice mirror in the store) and the post-code
// lookup (the public post-code service is outside: its stand-in answers from the Zipcodes table).
using System.Security.Claims;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    public static class CompanyEndpoints
    {
        public static void MapCompanyApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();

            // The company with this CVR number and P-number; 204 when there is none.
            api.MapGet("/Companies/bycvrpno/{cvr}/{pno}", (string cvr, string pno, CrmStore store) =>
            {
                Company found = store.Companies.AsNoTracking().FirstOrDefault(c => c.VAT == cvr && c.PNo == pno);
                return found == null ? Results.NoContent() : Results.Json(found);
            });

            // The companies whose name holds the text (any case): the lead conversion's candidates.
            api.MapGet("/companies/bynamesearch/{name}", (string name, CrmStore store) =>
            {
                string lower = name.ToLowerInvariant();
                return Results.Json(store.Companies.AsNoTracking().Where(c => c.Name != null && c.Name.ToLower().Contains(lower)).OrderBy(c => c.Name).ToList());
            });

            api.MapGet("/contacts/byemployer/{id}", (string id, CrmStore store) =>
            {
                Guid company = Id(id);
                return Results.Json(store.Contacts.AsNoTracking().Where(c => c.EmployingCompany == company).ToList());
            });

            api.MapGet("/contacts/CompanyContacts/{id}", (string id, CrmStore store) =>
            {
                Guid company = Id(id);
                return Results.Json(store.Contacts.AsNoTracking().Where(c => c.EmployingCompany == company).OrderBy(c => c.FullName).ToList());
            });

            // Bulk KAM: every company (contact) in the body gets the employee in the route.
            api.MapPut("/Companies/UpdateCompanies/{kam}", async (string kam, List<Company> companies, CrmStore store) =>
            {
                Guid employee = Id(kam);
                var ids = companies.Select(c => c.ID).ToList();
                foreach (Company company in store.Companies.Where(c => ids.Contains(c.ID)))
                {
                    company.KAM = employee;
                }
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            api.MapPut("/contacts/UpdateContacts/{kam}", async (string kam, List<Contact> contacts, CrmStore store) =>
            {
                Guid employee = Id(kam);
                var ids = contacts.Select(c => c.ID).ToList();
                foreach (Contact contact in store.Contacts.Where(c => ids.Contains(c.ID)))
                {
                    contact.KAM = employee;
                }
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            api.MapDelete("/Companies/MergeCompanies", (string stayingCompany, string redundantCompany, CrmStore store) =>
                Merge<Company>(store, Id(stayingCompany), Id(redundantCompany)));

            api.MapDelete("/Companies/MergeContacts", (string stayingContact, string redundantContact, CrmStore store) =>
                Merge<Contact>(store, Id(stayingContact), Id(redundantContact)));

            // The body "True"/"False" marks the contact as no longer employed or employed again.
            api.MapPut("/contacts/retired/{id}", async (string id, [FromBody] string retired, CrmStore store) =>
            {
                Contact contact = await store.Contacts.FindAsync(Id(id));
                if (contact == null)
                {
                    return Results.NotFound();
                }
                contact.Retired = bool.TryParse(retired, out bool value) && value;
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // Is the contact synced to the employee's Outlook: the last sync command for the two is an add.
            api.MapGet("/contactsync/{employee}/{contact}", (string employee, string contact, CrmStore store) =>
                Results.Json(LastSync(store, Id(employee), Id(contact))?.Command == "add"));

            // "True" records an add command, "False" a remove; the Exchange job outside carries them out.
            api.MapPut("/contactsync/{employee}/{contact}", async (string employee, string contact, [FromBody] string sync, CrmStore store) =>
            {
                Guid user = Id(employee), id = Id(contact);
                string command = bool.TryParse(sync, out bool value) && value ? "add" : "remove";
                if (LastSync(store, user, id)?.Command != command)
                {
                    store.ContactSyncs.Add(new ContactSync { ID = Guid.NewGuid(), CrmUser = user, Contact = id, Command = command, ChangeTime = DateTime.UtcNow });
                    await store.SaveChangesAsync();
                }
                return Results.NoContent();
            });

            // Copies of one tag for many records: each gets a new id.
            api.MapPost("/InfoTags/AddInfoTags", async (List<InfoTag> tags, ClaimsPrincipal user, CrmStore store) =>
            {
                foreach (InfoTag tag in tags)
                {
                    tag.ID = Guid.NewGuid();
                    tag.UpdatedBy = user.Identity?.Name;
                    store.InfoTags.Add(tag);
                }
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            api.MapGet("/GlobalSearch", (string searchValue, bool? searchCompanies, bool? searchContacts, bool? searchActivities, bool? searchProjects,
                bool? searchOpportunities, bool? searchQuotes, bool? searchDocuments, string companyID, CrmStore store) =>
                Results.Json(GlobalSearch(store, searchValue, companyID == null ? null : Id(companyID), searchCompanies == true, searchContacts == true,
                    searchActivities == true, searchProjects == true, searchOpportunities == true, searchQuotes == true, searchDocuments == true)));

            // The company's debtor account: its finance key and address, the balance of its unpaid invoices in the
            // mirror of the enabled ERP. None: 404 with Business Central (its frame checks that), else 204.
            api.MapGet("/companyaccount/{id}", (string id, CrmStore store) =>
            {
                Company company = store.Companies.AsNoTracking().Include(c => c.CountryNavigation).FirstOrDefault(c => c.ID == Id(id));
                if (company == null || string.IsNullOrEmpty(company.FinanceKey))
                {
                    return store.Modules.Any(m => m.ModuleName == "BusinessCentralData" && m.Enabled) ? Results.NotFound() : Results.NoContent();
                }
                string debtor = company.FinanceKey;
                decimal balance = store.EconInvoices.Where(i => i.DebtorNumber == debtor).AsEnumerable().Sum(i => i.Remainder ?? 0)
                    + store.BCInvoices.Where(i => i.DebtorNumber == debtor).AsEnumerable().Sum(i => i.Remainder ?? 0);
                return Results.Json(new CompanyAccount
                {
                    DebtorNumber = debtor,
                    CompanyName = company.Name,
                    Department = company.FinanceDepartment ?? company.Department,
                    Street1 = company.FinanceStreet ?? company.Street,
                    Zip = company.FinanceZip ?? company.Zip,
                    City = company.FinanceCity ?? company.City,
                    Country = company.FinanceCountry ?? company.Country,
                    CountryName = company.CountryNavigation?.CountryName,
                    Phone = company.FinancePhone ?? company.Phone,
                    InvoiceEMail = company.FinanceMail ?? company.Mail,
                    VAT = company.VAT,
                    Balance = balance,
                    IsOpen = true
                });
            });

            // Post codes by number (nr) or by town name (q), as the public post-code service answers them.
            api.MapGet("/postnumre", (string nr, string q, CrmStore store) =>
            {
                IQueryable<Zipcode> codes = store.Zipcodes.AsNoTracking();
                if (!string.IsNullOrEmpty(nr))
                {
                    codes = codes.Where(z => z.nr == nr.Trim());
                }
                if (!string.IsNullOrEmpty(q))
                {
                    string town = q.Trim().ToLower();
                    codes = codes.Where(z => z.navn.ToLower().StartsWith(town) || z.nr == town);
                }
                return Results.Json(codes.OrderBy(z => z.nr).ToList());
            });
        }

        /// <summary>
        /// Ids come plain or in braces.
        /// </summary>
        private static Guid Id(string text)
        {
            return Guid.TryParse(text?.Trim('{', '}'), out Guid id) ? id : Guid.Empty;
        }

        private static ContactSync LastSync(CrmStore store, Guid employee, Guid contact)
        {
            return store.ContactSyncs.Where(s => s.CrmUser == employee && s.Contact == contact).OrderByDescending(s => s.ChangeTime).FirstOrDefault();
        }

        /// <summary>
        /// Every row that refers to the redundant record (any foreign key to its set) refers to the staying one
        /// afterwards; a row keyed by the reference (e.g. the redundant record's custom fields) moves only where the
        /// staying record has no such row, else it goes. Then the redundant record is deleted.
        /// </summary>
        private static async Task<IResult> Merge<T>(CrmStore store, Guid staying, Guid redundant) where T : class
        {
            T keep = await store.Set<T>().FindAsync(staying), drop = await store.Set<T>().FindAsync(redundant);
            if (keep == null || drop == null || staying == redundant)
            {
                return Results.NotFound();
            }
            IEntityType target = store.Model.FindEntityType(typeof(T));
            foreach (IEntityType type in store.Model.GetEntityTypes())
            {
                // The foreign keys to the set, and key parts named after it that have none (e.g. CompanyUdef.CompanyId,
                // CompanyNace.Company).
                var references = type.GetForeignKeys().Where(k => k.PrincipalEntityType == target && k.Properties.Count == 1).Select(k => k.Properties[0])
                    .Concat(type.FindPrimaryKey().Properties.Where(p => p.ClrType == typeof(Guid) && type != target
                        && (p.Name == typeof(T).Name || string.Equals(p.Name, typeof(T).Name + "Id", StringComparison.OrdinalIgnoreCase))))
                    .Distinct();
                foreach (IProperty property in references.ToList())
                {
                    bool inKey = type.FindPrimaryKey().Properties.Contains(property);
                    foreach (object row in await Rows(store, type.ClrType, property.Name, redundant))
                    {
                        if (!inKey)
                        {
                            store.Entry(row).Property(property.Name).CurrentValue = staying;
                            continue;
                        }
                        // A key cannot change: the row is added again under the staying record.
                        store.Remove(row);
                        object[] keyValues = type.FindPrimaryKey().Properties.Select(p => p == property ? staying : store.Entry(row).Property(p.Name).CurrentValue).ToArray();
                        if (store.Find(type.ClrType, keyValues) == null)
                        {
                            object copy = store.Entry(row).CurrentValues.ToObject();
                            property.PropertyInfo.SetValue(copy, property.ClrType == typeof(Guid) ? staying : (Guid?)staying);
                            store.Add(copy);
                        }
                    }
                }
            }
            await store.SaveChangesAsync();
            store.Remove(drop);
            await store.SaveChangesAsync();
            return Results.NoContent();
        }

        /// <summary>
        /// The tracked rows of a set whose Guid property equals the id.
        /// </summary>
        private static async Task<List<object>> Rows(CrmStore store, Type type, string property, Guid id)
        {
            IQueryable<object> rows = (IQueryable<object>)typeof(DbContext).GetMethod(nameof(DbContext.Set), Type.EmptyTypes).MakeGenericMethod(type).Invoke(store, null);
            return await rows.Where(r => EF.Property<Guid?>(r, property) == id).ToListAsync();
        }

        private static List<FullTextSearchResult> GlobalSearch(CrmStore store, string text, Guid? company, bool companies, bool contacts, bool activities,
            bool projects, bool opportunities, bool quotes, bool documents)
        {
            var results = new List<FullTextSearchResult>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return results;
            }
            string s = text.Trim().ToLower();
            bool Has(params string[] fields) => fields.Any(f => f != null && f.ToLower().Contains(s));
            void Add(Guid id, string type, string result, DateTime? date) => results.Add(new FullTextSearchResult { ID = id, Type = type, Result = result, Date = date });

            if (companies)
            {
                foreach (Company c in store.Companies.AsNoTracking().Where(c => company == null || c.ID == company).AsEnumerable()
                    .Where(c => Has(c.Name, c.Department, c.Street, c.City, c.Phone, c.Mail, c.VAT, c.Web, c.Description)))
                {
                    Add(c.ID, "Company", c.Name + (string.IsNullOrEmpty(c.City) ? "" : ", " + c.City), c.UpdatedOn ?? c.CreatedOn);
                }
            }
            if (contacts)
            {
                foreach (Contact c in store.Contacts.AsNoTracking().Where(c => company == null || c.EmployingCompany == company).AsEnumerable()
                    .Where(c => Has(c.FullName, c.FirstNames, c.LastNames, c.Title, c.Email1, c.PhoneDirect, c.PhoneMobile, c.Description)))
                {
                    Add(c.ID, "Contact", c.FullName + (string.IsNullOrEmpty(c.Title) ? "" : ", " + c.Title), c.UpdatedOn ?? c.CreatedOn);
                }
            }
            if (activities)
            {
                foreach (Activity a in store.Activities.AsNoTracking().Where(a => company == null || a.Company == company).AsEnumerable()
                    .Where(a => Has(a.Subject, a.Description, a.Location)))
                {
                    Add(a.ID, "Activity", a.Subject, a.Start);
                }
            }
            if (projects)
            {
                foreach (Project p in store.Projects.AsNoTracking().Where(p => company == null || p.Company == company).AsEnumerable()
                    .Where(p => Has(p.Name, p.ProjectNumber, p.Description)))
                {
                    Add(p.ID, "Project", p.ProjectNumber + " " + p.Name, p.StartDate);
                }
            }
            if (opportunities)
            {
                foreach (Opportunity o in store.Opportunities.AsNoTracking().Where(o => company == null || o.Company == company).AsEnumerable()
                    .Where(o => Has(o.Name, o.OpportunityNumber, o.BodyText1, o.BodyText2)))
                {
                    Add(o.ID, "Opportunity", o.OpportunityNumber + " " + o.Name, o.CloseDate);
                }
            }
            if (quotes)
            {
                var ofCompany = store.Opportunities.Where(o => company == null || o.Company == company).Select(o => (Guid?)o.ID);
                foreach (Quote q in store.Quotes.AsNoTracking().Where(q => company == null || ofCompany.Contains(q.Opportunity)).AsEnumerable()
                    .Where(q => Has(q.Name, q.QuoteNumber, q.BodyText1, q.BodyText2)))
                {
                    Add(q.ID, "Quote", q.QuoteNumber + " " + q.Name, q.CreateDate);
                }
            }
            if (documents)
            {
                // A document opens in its activity's editor: the hit carries the activity's id.
                var ofCompany = store.Activities.Where(a => company == null || a.Company == company).Select(a => a.ID);
                foreach (Document d in store.Documents.AsNoTracking().Where(d => ofCompany.Contains(d.Activity)).AsEnumerable().Where(d => Has(d.Name)))
                {
                    Add(d.Activity, "Document", d.Name, d.UpdatedOn ?? d.CreatedOn);
                }
            }
            return results.OrderByDescending(r => r.Date).ToList();
        }
    }
}
