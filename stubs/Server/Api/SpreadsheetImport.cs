// Stand-in for the CRM server's spreadsheet imports: reads an uploaded xlsx (ClosedXML) and creates or updates the
// store's companies, contacts and their infotags (file-import jobs), or creates activities.
// A sheet's first row names the columns: a model property (any case, spaces ignored), "Company.<property>" or
// "Contact.<property>" where both have it, and "Infotags" / "Company.Infotags" / "Contact.Infotags" (texts split by ;).
using System.Globalization;
using System.Reflection;
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    public static class SpreadsheetImport
    {
        /// <summary>
        /// The first worksheet's rows below the header row, each as column name -> cell text (empty cells left out).
        /// </summary>
        public static List<Dictionary<string, string>> ReadRows(byte[] xlsx)
        {
            using var workbook = new XLWorkbook(new MemoryStream(xlsx));
            IXLWorksheet sheet = workbook.Worksheets.First();
            var rows = new List<Dictionary<string, string>>();
            IXLRange used = sheet.RangeUsed();
            if (used == null)
            {
                return rows;
            }
            var headers = used.FirstRow().Cells().Select(c => c.GetString().Trim()).ToList();
            foreach (IXLRangeRow row in used.Rows().Skip(1))
            {
                var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < headers.Count; i++)
                {
                    IXLCell cell = row.Cell(i + 1);
                    string text = cell.Value.IsDateTime
                        ? cell.Value.GetDateTime().ToString("s", CultureInfo.InvariantCulture)
                        : cell.Value.IsNumber ? cell.Value.GetNumber().ToString(CultureInfo.InvariantCulture) : cell.GetString().Trim();
                    if (headers[i] != "" && text != "")
                    {
                        values[headers[i].Replace(" ", "")] = text;
                    }
                }
                if (values.Count > 0)
                {
                    rows.Add(values);
                }
            }
            return rows;
        }

        /// <summary>
        /// Runs a file-import job: each row gives a company and/or a contact (as the job's tables say), found by the
        /// job's uniqueness and then updated (AllowUpdate) or, when none is found, inserted (AllowInsert). The job is
        /// marked taken and finished, with its success and a summary (or the error) in Comments.
        /// </summary>
        public static void Run(CrmStore store, FileImport job, string userName)
        {
            job.Taken = true;
            job.StartTime = DateTime.UtcNow;
            int companiesInserted = 0, companiesUpdated = 0, contactsInserted = 0, contactsUpdated = 0, skipped = 0;
            try
            {
                if (job.Input == null || job.Input.Length == 0)
                {
                    throw new InvalidOperationException("The job holds no file.");
                }
                if (!job.TableCompany && !job.TableContact)
                {
                    throw new InvalidOperationException("No destination table is chosen.");
                }
                var rows = ReadRows(job.Input);
                if (rows.Count == 0)
                {
                    throw new InvalidOperationException("The file holds no rows.");
                }
                foreach (var row in rows)
                {
                    Company company = null;
                    if (job.TableCompany)
                    {
                        var values = Values<Company>(row, "Company");
                        company = FindCompany(store, job.UniqueTypeCompany, values);
                        bool insert = company == null;
                        if (insert ? !job.AllowInsert || !values.ContainsKey(nameof(Company.Name)) : !job.AllowUpdate)
                        {
                            skipped++;
                        }
                        else
                        {
                            company = Write(store, company, values, userName);
                            if (insert)
                            {
                                companiesInserted++;
                            }
                            else
                            {
                                companiesUpdated++;
                            }
                            if (job.TableCompanyInfotag)
                            {
                                AddTags(store, Tags(row, "Company"), t => t.Company == company.ID, t => t.Company = company.ID, userName);
                            }
                        }
                    }
                    if (job.TableContact)
                    {
                        var values = Values<Contact>(row, "Contact");
                        if (company != null)
                        {
                            values[nameof(Contact.EmployingCompany)] = company.ID.ToString();
                        }
                        Contact contact = FindContact(store, job.UniqueTypeContact, values);
                        bool insert = contact == null;
                        bool named = values.ContainsKey(nameof(Contact.FirstNames)) || values.ContainsKey(nameof(Contact.LastNames));
                        if (insert ? !job.AllowInsert || !named : !job.AllowUpdate)
                        {
                            skipped++;
                            continue;
                        }
                        contact = Write(store, contact, values, userName);
                        contact.FullName = $"{contact.FirstNames} {contact.LastNames}".Trim();
                        if (insert)
                        {
                            contactsInserted++;
                        }
                        else
                        {
                            contactsUpdated++;
                        }
                        if (job.TableContactInfotag)
                        {
                            AddTags(store, Tags(row, "Contact"), t => t.Contact == contact.ID, t => t.Contact = contact.ID, userName);
                        }
                    }
                }
                job.Success = true;
                job.Comments = $"{rows.Count} rows: companies {companiesInserted} inserted, {companiesUpdated} updated; "
                    + $"contacts {contactsInserted} inserted, {contactsUpdated} updated; {skipped} skipped.";
            }
            catch (Exception e) when (e is InvalidOperationException || e is IOException || e is FormatException || e is ArgumentException)
            {
                // Nothing of a failed run is kept.
                foreach (var entry in store.ChangeTracker.Entries().Where(e => e.Entity != job).ToList())
                {
                    entry.State = EntityState.Detached;
                }
                job.Success = false;
                job.Comments = e.Message.Length > 255 ? e.Message[..255] : e.Message;
            }
            job.Progress = 100;
            job.FinishTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Makes an activity of each row (Subject and Start needed; Company, Contact, Owner and Category may also be
        /// given by name; the owner is the importing employee unless named). Nothing is stored when a row is
        /// wrong: the answer lists the wrong rows, or is "" when all were stored.
        /// </summary>
        public static string ImportActivities(CrmStore store, FileImport file, Employee importer, string userName)
        {
            if (file?.Input == null || file.Input.Length == 0)
            {
                return "No file was uploaded.";
            }
            List<Dictionary<string, string>> rows;
            try
            {
                rows = ReadRows(file.Input);
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is ArgumentException || e is InvalidOperationException)
            {
                return "The file is not a readable spreadsheet: " + e.Message;
            }
            if (rows.Count == 0)
            {
                return "The file holds no rows.";
            }
            var errors = new List<string>();
            var activities = new List<Activity>();
            for (int i = 0; i < rows.Count; i++)
            {
                var row = rows[i];
                var values = Values<Activity>(row, "Activity");
                var activity = new Activity { ID = Guid.NewGuid(), Owner = importer?.ID, CreatedBy = userName };
                string problem = null;
                try
                {
                    Resolve(values, nameof(Activity.Company), () => store.Companies.AsEnumerable().FirstOrDefault(c => Same(c.Name, values[nameof(Activity.Company)]))?.ID);
                    Resolve(values, nameof(Activity.Contact), () => store.Contacts.AsEnumerable().FirstOrDefault(c => Same(c.FullName, values[nameof(Activity.Contact)]) || Same(c.Email1, values[nameof(Activity.Contact)]))?.ID);
                    Resolve(values, nameof(Activity.Owner), () => store.Employees.AsEnumerable().FirstOrDefault(e => Same(e.FullName, values[nameof(Activity.Owner)]) || Same(e.Mail1, values[nameof(Activity.Owner)]))?.ID);
                    Resolve(values, nameof(Activity.Category), () => store.ActivityCategories.AsEnumerable().FirstOrDefault(c => Same(c.Name, values[nameof(Activity.Category)]))?.Id);
                    Set(activity, values);
                }
                catch (FormatException e)
                {
                    problem = e.Message;
                }
                if (problem == null && string.IsNullOrWhiteSpace(activity.Subject))
                {
                    problem = "no Subject";
                }
                if (problem == null && !values.ContainsKey(nameof(Activity.Start)))
                {
                    problem = "no Start";
                }
                if (problem != null)
                {
                    errors.Add($"row {i + 2}: {problem}");
                    continue;
                }
                if (!values.ContainsKey(nameof(Activity.Finish)))
                {
                    activity.Finish = activity.Start;
                }
                activity.Duration ??= (activity.Finish - activity.Start).TotalMinutes;
                activities.Add(activity);
            }
            if (errors.Count > 0)
            {
                return string.Join("; ", errors);
            }
            store.Activities.AddRange(activities);
            store.SaveChanges();
            return "";
        }

        /// <summary>
        /// The row's values for properties of T: "Prefix.Property" first, then the plain column name.
        /// </summary>
        private static Dictionary<string, string> Values<T>(Dictionary<string, string> row, string prefix)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo property in typeof(T).GetProperties().Where(p => p.CanWrite && Simple(p.PropertyType) && p.Name != "ID"))
            {
                if (row.TryGetValue(prefix + "." + property.Name, out string value) || row.TryGetValue(property.Name, out value))
                {
                    values[property.Name] = value;
                }
            }
            return values;
        }

        private static IEnumerable<string> Tags(Dictionary<string, string> row, string prefix)
        {
            string text = row.GetValueOrDefault(prefix + ".Infotags") ?? row.GetValueOrDefault("Infotags") ?? "";
            return text.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        private static void AddTags(CrmStore store, IEnumerable<string> texts, Func<InfoTag, bool> owned, Action<InfoTag> owner, string userName)
        {
            var present = store.InfoTags.Local.Concat(store.InfoTags).Where(owned).Select(t => t.Text).ToHashSet(StringComparer.OrdinalIgnoreCase);
            foreach (string text in texts.Where(present.Add))
            {
                var tag = new InfoTag { ID = Guid.NewGuid(), Text = text, UpdatedBy = userName };
                owner(tag);
                store.InfoTags.Add(tag);
            }
        }

        /// <summary>
        /// The company the uniqueness names (vat, vatpo, financekey, name, namezip, namezipstreet, phone) with the
        /// same values as the row; none when the row lacks them or no uniqueness is chosen.
        /// </summary>
        private static Company FindCompany(CrmStore store, string unique, Dictionary<string, string> values)
        {
            string[] keys = unique switch
            {
                "vat" => new[] { nameof(Company.VAT) },
                "vatpo" => new[] { nameof(Company.VAT), nameof(Company.PNo) },
                "financekey" => new[] { nameof(Company.FinanceKey) },
                "name" => new[] { nameof(Company.Name) },
                "namezip" => new[] { nameof(Company.Name), nameof(Company.Zip) },
                "namezipstreet" => new[] { nameof(Company.Name), nameof(Company.Zip), nameof(Company.Street) },
                "phone" => new[] { nameof(Company.Phone) },
                _ => null
            };
            return Find(store.Companies.Local.Concat(store.Companies).Distinct(), keys, values);
        }

        /// <summary>
        /// The contact with the row's first and last names (at the row's company, when it has one) or its e-mail.
        /// </summary>
        private static Contact FindContact(CrmStore store, string unique, Dictionary<string, string> values)
        {
            string[] keys = unique switch
            {
                "name" => values.ContainsKey(nameof(Contact.EmployingCompany))
                    ? new[] { nameof(Contact.FirstNames), nameof(Contact.LastNames), nameof(Contact.EmployingCompany) }
                    : new[] { nameof(Contact.FirstNames), nameof(Contact.LastNames) },
                "mail" => new[] { nameof(Contact.Email1) },
                _ => null
            };
            return Find(store.Contacts.Local.Concat(store.Contacts).Distinct(), keys, values);
        }

        private static T Find<T>(IEnumerable<T> rows, string[] keys, Dictionary<string, string> values)
        {
            if (keys == null || keys.Any(k => !values.ContainsKey(k)))
            {
                return default;
            }
            return rows.FirstOrDefault(r => keys.All(k => Same(Convert.ToString(typeof(T).GetProperty(k).GetValue(r), CultureInfo.InvariantCulture), values[k])));
        }

        /// <summary>
        /// Sets the values on the found row, or on a new one that is added to the store.
        /// </summary>
        private static T Write<T>(CrmStore store, T row, Dictionary<string, string> values, string userName) where T : class, new()
        {
            bool insert = row == null;
            if (insert)
            {
                row = new T();
                typeof(T).GetProperty("ID").SetValue(row, Guid.NewGuid());
                typeof(T).GetProperty("CreatedBy").SetValue(row, userName);
                store.Add(row);
            }
            else
            {
                typeof(T).GetProperty("UpdatedBy").SetValue(row, userName);
            }
            Set(row, values);
            return row;
        }

        private static void Set(object row, Dictionary<string, string> values)
        {
            foreach (var (name, text) in values)
            {
                PropertyInfo property = row.GetType().GetProperty(name);
                property.SetValue(row, Parse(text, property.PropertyType, name));
            }
        }

        /// <summary>
        /// A Guid column given as a name: the id found for it (the column is left out when nothing matches).
        /// </summary>
        private static void Resolve(Dictionary<string, string> values, string name, Func<Guid?> find)
        {
            if (values.TryGetValue(name, out string text) && !Guid.TryParse(text, out _))
            {
                Guid? id = find();
                if (id == null)
                {
                    throw new FormatException($"{name} '{text}' is not known");
                }
                values[name] = id.ToString();
            }
        }

        private static object Parse(string text, Type type, string name)
        {
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (plain == typeof(string))
                {
                    return text;
                }
                if (plain == typeof(Guid))
                {
                    return Guid.Parse(text);
                }
                if (plain == typeof(bool))
                {
                    return text.ToLowerInvariant() is "1" or "true" or "yes" or "x";
                }
                if (plain == typeof(DateTime))
                {
                    return DateTime.SpecifyKind(DateTime.Parse(text, CultureInfo.InvariantCulture), DateTimeKind.Utc);
                }
                if (plain == typeof(DateTimeOffset))
                {
                    return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture);
                }
                return Convert.ChangeType(text, plain, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                throw new FormatException($"{name} '{text}' is not a {plain.Name}");
            }
        }

        private static bool Simple(Type type)
        {
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            return plain.IsPrimitive || plain == typeof(string) || plain == typeof(Guid) || plain == typeof(DateTime) || plain == typeof(DateTimeOffset) || plain == typeof(decimal);
        }

        private static bool Same(string a, string b)
        {
            return !string.IsNullOrWhiteSpace(a) && string.Equals(a.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
