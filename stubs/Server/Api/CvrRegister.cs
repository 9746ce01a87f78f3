// Stand-in for the company register (the Danish CVR), an outside service: its tables are kept in the stand-in's
// store (CvrVirksomheder, CvrDeltagere, CvrBrancher, seeded from seed.json). The register routes search, count and
// filter them; the import commands copy register companies into the CRM's companies, contacts and NACE codes.
using System.Globalization;
using System.Security.Claims;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    internal static class CvrRegister
    {
        /// <summary>
        /// The most hits a name or number search answers; the page takes exactly this many as "refine the search".
        /// </summary>
        private const int MaxHits = 100;

        public static void MapCvrRegister(this RouteGroupBuilder api)
        {
            api.MapGet("/cvrGetContactsOnCompanyResults", (string ID, CrmStore store) =>
                Results.Json(store.CvrDeltagere.AsNoTracking().Where(d => d.Virksomhed == ParseId(ID)).OrderBy(d => d.deltagernummer).ToList()));
            api.MapGet("/cvrGetTradeOnCompanyResults", (string ID, CrmStore store) =>
                Results.Json(store.CvrBrancher.AsNoTracking().Where(b => b.Virksomhed == ParseId(ID)).OrderByDescending(b => b.primaer).ThenBy(b => b.branche_kode).ToList()));
            // The count takes the employee bands as EmployeeCountGroup1..3 (the grid sends NoOfEmployees1..3).
            api.MapGet("/cvrgetsegmentcountresults", (HttpRequest request, CrmStore store) =>
                Results.Json(new[] { new CVRGetSegmentCountResult { SegmentCount = Segment(store, Filter.Of(name => request.Query[name].LastOrDefault(), "EmployeeCountGroup")).Count() } }));

            Commands.On("importsinglefromcvr", ImportSingle);
            Commands.On("combinesinglefromcvr", CombineSingle);
            Commands.On("importsegmentfromcvr", ImportSegment);
        }

        /// <summary>
        /// odata/odcvrfindcompaniesresult: SearchText is a CVR or production unit number (its first digits) or
        /// part of the name; at most MaxHits, by name.
        /// </summary>
        public static IQueryable<cvrFindCompaniesResult> FindCompanies(ODataParams p)
        {
            IEnumerable<cvrVirksomhed> rows = p.Store.CvrVirksomheder.AsNoTracking().AsEnumerable();
            if (p.Text("SearchText")?.Trim() is string text && text.Length > 0)
            {
                rows = text.All(char.IsDigit)
                    ? rows.Where(v => v.cvrnr.ToString(CultureInfo.InvariantCulture).StartsWith(text) || (v.produktionsenhed?.ToString(CultureInfo.InvariantCulture).StartsWith(text) ?? false))
                    : rows.Where(v => v.navn_tekst != null && v.navn_tekst.Contains(text, StringComparison.OrdinalIgnoreCase));
            }
            return rows.OrderBy(v => v.navn_tekst).Take(MaxHits).Select(v => new cvrFindCompaniesResult
            {
                ID = v.ID,
                cvrnr = v.cvrnr,
                produktionsenhed = v.produktionsenhed,
                reklamebeskyttelse = v.reklamebeskyttelse,
                navn_tekst = v.navn_tekst,
                beliggenhedsadresse_vejnavn = v.beliggenhedsadresse_vejnavn,
                beliggenhedsadresse_postnr = v.beliggenhedsadresse_postnr,
                beliggenhedsadresse_postdistrikt = v.beliggenhedsadresse_postdistrikt,
                beliggenhedsadresse_coNavn = v.beliggenhedsadresse_coNavn,
                virksomhedsform_kode = v.virksomhedsform_kode,
                virksomhedsform_tekst = v.virksomhedsform_tekst,
                telefonnummer = v.telefonnummer,
                antal_ansatte_interval = v.antal_ansatte_interval,
                hovedafdeling = v.hovedafdeling,
                ajourfoeringsdato = v.ajourfoeringsdato,
                lovsforloeb_ophoersdato = v.lovsforloeb_ophoersdato
            }).AsQueryable();
        }

        /// <summary>
        /// odata/odcvrgetsegmentresults: the register companies of the segment the parameters describe, in the
        /// order of their ids (a stable random sample).
        /// </summary>
        public static IQueryable<CVRGetSegmentResult> SegmentResults(ODataParams p)
        {
            return Segment(p.Store, Filter.Of(p.Text, "NoOfEmployees")).OrderBy(v => v.ID).Select(v => new CVRGetSegmentResult
            {
                ID = v.ID,
                cvrnr = v.cvrnr,
                produktionsenhed = v.produktionsenhed,
                livsforloeb_startdato = v.livsforloeb_startdato,
                lovsforloeb_ophoersdato = v.lovsforloeb_ophoersdato,
                ajourfoeringsdato = v.ajourfoeringsdato,
                reklamebeskyttelse = v.reklamebeskyttelse,
                navn_tekst = v.navn_tekst,
                beliggenhedsadresse_vejnavn = v.beliggenhedsadresse_vejnavn,
                beliggenhedsadresse_postnr = v.beliggenhedsadresse_postnr,
                beliggenhedsadresse_postdistrikt = v.beliggenhedsadresse_postdistrikt,
                beliggenhedsadresse_coNavn = v.beliggenhedsadresse_coNavn,
                virksomhedsform_kode = v.virksomhedsform_kode,
                virksomhedsform_tekst = v.virksomhedsform_tekst,
                telefonnummer = v.telefonnummer,
                telefax = v.telefax,
                email = v.email,
                antal_ansatte_interval = v.antal_ansatte_interval,
                hovedafdeling = v.hovedafdeling,
                kommunekode = v.kommunekode,
                vejkode = v.vejkode,
                husnr = v.husnr
            }).AsQueryable();
        }

        /// <summary>
        /// A segment: zip ranges, trade code ranges and employee bands (each list any-of, empty = all), phone
        /// only, updated since. Ranges compare as text, as the page orders them.
        /// </summary>
        private class Filter
        {
            public List<(string From, string To)> Zips = new List<(string, string)>();
            public List<(string From, string To)> Trades = new List<(string, string)>();
            public List<string> Bands = new List<string>();
            public bool PhoneOnly;
            public DateTime? UpdatedSince;

            /// <summary>
            /// From request parameters (empty ones count as not given); the bands are named band1..3.
            /// </summary>
            public static Filter Of(Func<string, string> value, string band)
            {
                var filter = new Filter
                {
                    PhoneOnly = bool.TryParse(value("HasPhoneOnly"), out bool phoneOnly) && phoneOnly,
                    UpdatedSince = DateTime.TryParseExact(value("UpdateDateFrom"), "yyyyMMdd", CultureInfo.InvariantCulture,
                        DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime since) ? since : null
                };
                for (int i = 1; i <= 3; i++)
                {
                    filter.Range(filter.Zips, value($"Zip{i}From"), value($"Zip{i}To"));
                    filter.Range(filter.Trades, value($"Trade{i}From"), value($"Trade{i}To"));
                    if (!string.IsNullOrEmpty(value(band + i)))
                    {
                        filter.Bands.Add(value(band + i));
                    }
                }
                return filter;
            }

            public static Filter Of(CVRSegment segment)
            {
                var values = new Dictionary<string, string>
                {
                    ["HasPhoneOnly"] = segment.HasPhoneOnly.ToString(),
                    ["UpdateDateFrom"] = segment.updateDateFrom?.ToString("yyyyMMdd", CultureInfo.InvariantCulture),
                    ["Zip1From"] = segment.Zip1From, ["Zip1To"] = segment.Zip1To,
                    ["Zip2From"] = segment.Zip2From, ["Zip2To"] = segment.Zip2To,
                    ["Zip3From"] = segment.Zip3From, ["Zip3To"] = segment.Zip3To,
                    ["Trade1From"] = segment.Trade1From, ["Trade1To"] = segment.Trade1To,
                    ["Trade2From"] = segment.Trade2From, ["Trade2To"] = segment.Trade2To,
                    ["Trade3From"] = segment.Trade3From, ["Trade3To"] = segment.Trade3To,
                    ["NoOfEmployees1"] = segment.NoOfEmployees1,
                    ["NoOfEmployees2"] = segment.NoOfEmployees2,
                    ["NoOfEmployees3"] = segment.NoOfEmployees3
                };
                return Of(name => values.GetValueOrDefault(name), "NoOfEmployees");
            }

            private void Range(List<(string, string)> ranges, string from, string to)
            {
                if (!string.IsNullOrEmpty(from) || !string.IsNullOrEmpty(to))
                {
                    ranges.Add((string.IsNullOrEmpty(from) ? null : from, string.IsNullOrEmpty(to) ? null : to));
                }
            }

            public static bool Within(string value, (string From, string To) range)
            {
                return value != null && (range.From == null || string.CompareOrdinal(value, range.From) >= 0) && (range.To == null || string.CompareOrdinal(value, range.To) <= 0);
            }
        }

        /// <summary>
        /// The register companies in the segment. A company without an employee figure is in band "-1".
        /// </summary>
        private static IEnumerable<cvrVirksomhed> Segment(CrmStore store, Filter filter)
        {
            ILookup<Guid, string> trades = store.CvrBrancher.AsNoTracking().ToLookup(b => b.Virksomhed, b => b.branche_kode);
            return store.CvrVirksomheder.AsNoTracking().AsEnumerable().Where(v =>
                (!filter.PhoneOnly || !string.IsNullOrWhiteSpace(v.telefonnummer))
                && (filter.UpdatedSince == null || v.ajourfoeringsdato >= filter.UpdatedSince)
                && (filter.Zips.Count == 0 || filter.Zips.Any(zip => Filter.Within(v.beliggenhedsadresse_postnr, zip)))
                && (filter.Trades.Count == 0 || filter.Trades.Any(range => trades[v.ID].Any(code => Filter.Within(code, range))))
                && (filter.Bands.Count == 0 || filter.Bands.Contains(string.IsNullOrEmpty(v.antal_ansatte_interval) ? "-1" : v.antal_ansatte_interval)));
        }

        /// <summary>
        /// importsinglefromcvr (Parameters: the register id): a new company with the register's id, answered with
        /// that id; when the company is there already (that id, or the same CVR and production unit number),
        /// "companyId;registerId". Contacts the page posted under the register id go to the company.
        /// </summary>
        private static async Task<string> ImportSingle(Command command, CrmStore store, ClaimsPrincipal user)
        {
            cvrVirksomhed register = store.CvrVirksomheder.Find(ParseId(command.Parameters));
            if (register == null)
            {
                return "";
            }
            Company existing = Existing(store, register);
            if (existing != null)
            {
                MoveContacts(store, register.ID, existing.ID);
                await store.SaveChangesAsync();
                return existing.ID + ";" + register.ID;
            }
            Company company = Copy(store, register, new Company { ID = register.ID, CreatedBy = user.Identity?.Name });
            store.Companies.Add(company);
            await store.SaveChangesAsync();
            return company.ID.ToString();
        }

        /// <summary>
        /// combinesinglefromcvr (Parameters: "registerId;companyId"): the company is overwritten with the
        /// register's data and gets the contacts the page posted under the register id.
        /// </summary>
        private static async Task<string> CombineSingle(Command command, CrmStore store, ClaimsPrincipal user)
        {
            string[] ids = (command.Parameters ?? "").Split(';');
            cvrVirksomhed register = store.CvrVirksomheder.Find(ParseId(ids[0]));
            Company company = ids.Length > 1 ? store.Companies.Find(ParseId(ids[1])) : null;
            if (register == null || company == null)
            {
                return "";
            }
            Copy(store, register, company);
            company.UpdatedBy = user.Identity?.Name;
            MoveContacts(store, register.ID, company.ID);
            await store.SaveChangesAsync();
            return company.ID.ToString();
        }

        /// <summary>
        /// importsegmentfromcvr (Parameters: the segment id): every company of the segment not yet in the CRM is
        /// made, with its participants (persons) as contacts. "anotherrunning" while another segment is running;
        /// otherwise the number of companies made.
        /// </summary>
        private static async Task<string> ImportSegment(Command command, CrmStore store, ClaimsPrincipal user)
        {
            CVRSegment segment = store.CVRSegments.Find(ParseId(command.Parameters));
            if (segment == null)
            {
                return "";
            }
            if (store.CVRSegments.Any(s => s.Running && s.ID != segment.ID))
            {
                return "anotherrunning";
            }
            segment.Running = true;
            await store.SaveChangesAsync();
            int made = 0;
            foreach (cvrVirksomhed register in Segment(store, Filter.Of(segment)).ToList())
            {
                if (Existing(store, register) != null)
                {
                    continue;
                }
                Company company = Copy(store, register, new Company { ID = register.ID, CreatedBy = user.Identity?.Name });
                store.Companies.Add(company);
                foreach (cvrDeltager person in store.CvrDeltagere.AsNoTracking().Where(d => d.Virksomhed == register.ID && d.oplysninger_deltagertype == "person" && d.oplysninger_navn != null).ToList())
                {
                    string name = person.oplysninger_navn.Trim();
                    int last = name.LastIndexOf(' ');
                    store.Contacts.Add(new Contact
                    {
                        ID = Guid.NewGuid(),
                        FirstNames = last < 0 ? name : name[..last],
                        LastNames = last < 0 ? null : name[(last + 1)..],
                        FullName = name,
                        Title = person.rolle,
                        EmployingCompany = company.ID,
                        CreatedBy = user.Identity?.Name
                    });
                }
                await store.SaveChangesAsync();
                made++;
            }
            segment.Running = false;
            segment.LastRun = DateTime.UtcNow;
            await store.SaveChangesAsync();
            return made.ToString();
        }

        /// <summary>
        /// The CRM company made from this register company before, or holding its CVR and production unit number.
        /// </summary>
        private static Company Existing(CrmStore store, cvrVirksomhed register)
        {
            string cvr = register.cvrnr.ToString(CultureInfo.InvariantCulture);
            string pno = register.produktionsenhed?.ToString(CultureInfo.InvariantCulture);
            return store.Companies.FirstOrDefault(c => c.ID == register.ID || (c.VAT == cvr && c.PNo == pno));
        }

        /// <summary>
        /// Writes the register's name, address, numbers and trades onto the company; phone, fax and mail only
        /// where the register has them.
        /// </summary>
        private static Company Copy(CrmStore store, cvrVirksomhed register, Company company)
        {
            company.Name = register.navn_tekst;
            company.Street = register.beliggenhedsadresse_vejnavn;
            company.Zip = register.beliggenhedsadresse_postnr;
            company.City = register.beliggenhedsadresse_postdistrikt;
            company.Country = "DK";
            company.Phone = register.telefonnummer ?? company.Phone;
            company.Fax = register.telefax ?? company.Fax;
            company.Mail = register.email ?? company.Mail;
            company.VAT = register.cvrnr.ToString(CultureInfo.InvariantCulture);
            company.PNo = register.produktionsenhed?.ToString(CultureInfo.InvariantCulture);
            company.AdProtection = register.reklamebeskyttelse;
            foreach (cvrBranche trade in store.CvrBrancher.AsNoTracking().Where(b => b.Virksomhed == register.ID).ToList())
            {
                if (!store.CompanyNaces.Any(n => n.Company == company.ID && n.Code == trade.branche_kode))
                {
                    store.CompanyNaces.Add(new CompanyNace { Company = company.ID, Code = trade.branche_kode, Text = trade.branche_tekst, PrimaryCode = trade.primaer });
                }
            }
            return company;
        }

        private static void MoveContacts(CrmStore store, Guid from, Guid to)
        {
            if (from == to)
            {
                return;
            }
            foreach (Contact contact in store.Contacts.Where(c => c.EmployingCompany == from))
            {
                contact.EmployingCompany = to;
            }
        }

        private static Guid ParseId(string text)
        {
            return Guid.TryParse(text?.Trim().Trim('{', '}'), out Guid id) ? id : Guid.Empty;
        }
    }
}
