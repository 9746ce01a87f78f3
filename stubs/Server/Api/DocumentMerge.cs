// Stand-in for the CRM's document merge service: fills a Word template's merge fields (MERGEFIELD Company.Name, or
// the text «Company.Name») and the «...» texts of an Excel template with the values of the records a merge names,
// read from the store. A template it cannot open (an Outlook .msg, a legacy binary file) is handed back as stored.
// The example templates are Word files built from the models' fields.
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;
using Spreadsheet = DocumentFormat.OpenXml.Spreadsheet;
using WordDocument = DocumentFormat.OpenXml.Wordprocessing.Document;

namespace SELVANO.Server.Api
{
    internal static class DocumentMerge
    {
        private static readonly Regex Token = new Regex("«([^«»]+)»");
        private static readonly Regex MergeField = new Regex(@"^\s*MERGEFIELD\s+""?([^""\s\\]+)""?", RegexOptions.IgnoreCase);

        /// <summary>
        /// The field values of the merge's records ("Company.Name", ...): the activity's company, contact, project
        /// and opportunity stand in for those not given, its owner for the employee.
        /// </summary>
        public static Dictionary<string, string> Values(CrmStore store, Guid? activity, Guid? company, Guid? contact, Guid? project, Guid? opportunity, Guid? campaign, Guid? employee)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Activity act = store.Activities.AsNoTracking().FirstOrDefault(a => a.ID == activity);
            company ??= act?.Company;
            contact ??= act?.Contact;
            project ??= act?.Project;
            opportunity ??= act?.Opportunity;
            employee ??= act?.Owner;
            Contact person = store.Contacts.AsNoTracking().FirstOrDefault(c => c.ID == contact);
            company ??= person?.EmployingCompany;
            Add(values, "Activity", act);
            Add(values, "Company", store.Companies.AsNoTracking().FirstOrDefault(c => c.ID == company));
            Add(values, "Contact", person);
            Add(values, "Project", store.Projects.AsNoTracking().FirstOrDefault(p => p.ID == project));
            Add(values, "Opportunity", store.Opportunities.AsNoTracking().FirstOrDefault(o => o.ID == opportunity));
            Add(values, "Campaign", store.Campaigns.AsNoTracking().FirstOrDefault(c => c.ID == campaign));
            Add(values, "Employee", store.Employees.AsNoTracking().FirstOrDefault(e => e.ID == employee));
            values["Today"] = Text(DateTime.UtcNow.Date);
            return values;
        }

        /// <summary>
        /// The template merged with the values; the stored bytes where the format can't be merged here.
        /// </summary>
        public static byte[] Merge(MergeTemplate template, Dictionary<string, string> values)
        {
            if (template.Template == null)
            {
                return null;
            }
            try
            {
                var work = new MemoryStream();
                work.Write(template.Template);
                work.Position = 0;
                switch (template.DocumentType?.ToLowerInvariant())
                {
                    case "word":
                        using (var document = WordprocessingDocument.Open(work, true))
                        {
                            var parts = new OpenXmlPart[] { document.MainDocumentPart }.Concat(document.MainDocumentPart?.HeaderParts ?? Enumerable.Empty<OpenXmlPart>())
                                .Concat(document.MainDocumentPart?.FooterParts ?? Enumerable.Empty<OpenXmlPart>()).Where(p => p?.RootElement != null);
                            foreach (OpenXmlPart part in parts)
                            {
                                MergeWord(part.RootElement, values);
                                part.RootElement.Save();
                            }
                        }
                        return work.ToArray();
                    case "excel":
                        using (var workbook = SpreadsheetDocument.Open(work, true))
                        {
                            var strings = workbook.WorkbookPart?.SharedStringTablePart?.SharedStringTable;
                            if (strings != null)
                            {
                                ReplaceTokens(strings.Descendants<Spreadsheet.Text>(), values);
                                strings.Save();
                            }
                            foreach (var sheet in workbook.WorkbookPart?.WorksheetParts ?? Enumerable.Empty<WorksheetPart>())
                            {
                                ReplaceTokens(sheet.Worksheet.Descendants<Spreadsheet.Text>(), values);
                                sheet.Worksheet.Save();
                            }
                        }
                        return work.ToArray();
                }
            }
            catch (Exception e) when (e is OpenXmlPackageException || e is FileFormatException || e is InvalidDataException)
            {
            }
            return template.Template;
        }

        /// <summary>
        /// The template's document naming with its «...» fields filled; null when it has none.
        /// </summary>
        public static string FileName(MergeTemplate template, Dictionary<string, string> values)
        {
            return string.IsNullOrWhiteSpace(template.Documentnaming) ? null : Token.Replace(template.Documentnaming, m => Value(values, m.Groups[1].Value) ?? "");
        }

        /// <summary>
        /// An example template (ExampleIdent): every field ("wordallfields"), a letter ("wordletter") or a quote
        /// ("wordquote"); null for another.
        /// </summary>
        public static byte[] Example(string ident)
        {
            List<OpenXmlElement> body;
            switch (ident)
            {
                case "wordallfields":
                    body = new List<OpenXmlElement>();
                    foreach (var (name, type) in Sources)
                    {
                        body.Add(Line(new Run(new RunProperties(new Bold()), new Text(name))));
                        body.AddRange(Fields(type).Select(p => Line(new Run(new Text(p.Name + ": ") { Space = SpaceProcessingModeValues.Preserve }), Field(name + "." + p.Name))));
                    }
                    break;
                case "wordletter":
                    body = new List<OpenXmlElement>
                    {
                        Line(Field("Company.Name")), Line(Field("Contact.FullName")), Line(Field("Company.Street")),
                        Line(Field("Company.Zip"), Space(), Field("Company.City")), Line(Field("Company.Country")), Line(),
                        Line(Field("Today")), Line(),
                        Line(new Run(new Text("Dear ") { Space = SpaceProcessingModeValues.Preserve }), Field("Contact.FirstNames"), new Run(new Text(","))), Line(), Line(),
                        Line(Field("Employee.FullName")), Line(Field("Employee.Mail1"))
                    };
                    break;
                case "wordquote":
                    body = new List<OpenXmlElement>
                    {
                        Line(Field("Company.Name")), Line(Field("Contact.FullName")), Line(Field("Company.Street")),
                        Line(Field("Company.Zip"), Space(), Field("Company.City")), Line(),
                        Line(new Run(new RunProperties(new Bold()), new Text("Quote ") { Space = SpaceProcessingModeValues.Preserve }), Field("Opportunity.OpportunityNumber")),
                        Line(Field("Opportunity.Name")),
                        Line(new Run(new Text("Amount: ") { Space = SpaceProcessingModeValues.Preserve }), Field("Opportunity.EstimatedValue"), Space(), Field("Opportunity.Currency")),
                        Line(new Run(new Text("Valid until: ") { Space = SpaceProcessingModeValues.Preserve }), Field("Opportunity.CloseDate")), Line(),
                        Line(Field("Employee.FullName"))
                    };
                    break;
                default:
                    return null;
            }
            var stream = new MemoryStream();
            using (var document = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = document.AddMainDocumentPart();
                main.Document = new WordDocument(new Body(body));
                main.Document.Save();
            }
            return stream.ToArray();
        }

        private static readonly (string Name, Type Type)[] Sources =
        {
            ("Company", typeof(Company)), ("Contact", typeof(Contact)), ("Employee", typeof(Employee)), ("Opportunity", typeof(Opportunity)),
            ("Project", typeof(Project)), ("Activity", typeof(Activity)), ("Campaign", typeof(Campaign))
        };

        /// <summary>
        /// The fields a record gives a merge: its plain values (texts, numbers, dates, flags).
        /// </summary>
        private static IEnumerable<PropertyInfo> Fields(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p =>
            {
                Type plain = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                return p.GetIndexParameters().Length == 0 && (plain == typeof(string) || plain.IsPrimitive || plain == typeof(decimal) || plain == typeof(DateTime));
            });
        }

        private static void Add(Dictionary<string, string> values, string name, object row)
        {
            if (row == null)
            {
                return;
            }
            foreach (PropertyInfo property in Fields(row.GetType()))
            {
                values[name + "." + property.Name] = Text(property.GetValue(row));
            }
        }

        private static string Text(object value) => value switch
        {
            null => "",
            DateTime time => time.TimeOfDay == TimeSpan.Zero ? time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
            IFormattable number => number.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString()
        };

        /// <summary>
        /// A field's value by its name; "Company_Name" is read as "Company.Name". Null for an unknown field.
        /// </summary>
        private static string Value(Dictionary<string, string> values, string name)
        {
            string key = name.Trim();
            return values.TryGetValue(key, out string value) || values.TryGetValue(key.Replace('_', '.'), out value) ? value : null;
        }

        /// <summary>
        /// Replaces each merge field (simple, or begin/instruction/separate/result/end runs) by a run with its
        /// value, then the «...» texts left.
        /// </summary>
        private static void MergeWord(OpenXmlElement root, Dictionary<string, string> values)
        {
            foreach (SimpleField field in root.Descendants<SimpleField>().ToList())
            {
                Match match = MergeField.Match(field.Instruction?.Value ?? "");
                if (match.Success)
                {
                    var run = new Run(new Text(Value(values, match.Groups[1].Value) ?? "") { Space = SpaceProcessingModeValues.Preserve });
                    RunProperties format = field.Descendants<RunProperties>().FirstOrDefault();
                    if (format != null)
                    {
                        run.PrependChild(format.CloneNode(true));
                    }
                    field.Parent.ReplaceChild(run, field);
                }
            }

            List<Run> runs = root.Descendants<Run>().ToList();
            for (int i = 0; i < runs.Count; i++)
            {
                if (runs[i].GetFirstChild<FieldChar>()?.FieldCharType?.Value != FieldCharValues.Begin)
                {
                    continue;
                }
                // Collect the field's runs up to its own end (nested fields are taken whole).
                var field = new List<Run> { runs[i] };
                int depth = 1;
                int separate = -1;
                int j = i + 1;
                for (; j < runs.Count && depth > 0; j++)
                {
                    field.Add(runs[j]);
                    var type = runs[j].GetFirstChild<FieldChar>()?.FieldCharType?.Value;
                    if (type == FieldCharValues.Begin)
                    {
                        depth++;
                    }
                    else if (type == FieldCharValues.End)
                    {
                        depth--;
                    }
                    else if (type == FieldCharValues.Separate && depth == 1)
                    {
                        separate = field.Count - 1;
                    }
                }
                string instruction = string.Concat(field.Take(separate < 0 ? field.Count : separate).SelectMany(r => r.Elements<FieldCode>()).Select(c => c.Text));
                Match match = MergeField.Match(instruction);
                if (depth == 0 && match.Success)
                {
                    var run = new Run(new Text(Value(values, match.Groups[1].Value) ?? "") { Space = SpaceProcessingModeValues.Preserve });
                    RunProperties format = field.Select(r => r.RunProperties).FirstOrDefault(p => p != null);
                    if (format != null)
                    {
                        run.PrependChild(format.CloneNode(true));
                    }
                    field[0].InsertBeforeSelf(run);
                    foreach (Run part in field)
                    {
                        part.Remove();
                    }
                }
                i = j - 1;
            }

            ReplaceTokens(root.Descendants<Text>(), values);
        }

        private static void ReplaceTokens(IEnumerable<OpenXmlLeafTextElement> texts, Dictionary<string, string> values)
        {
            foreach (OpenXmlLeafTextElement text in texts.ToList())
            {
                if (text.Text.Contains('«'))
                {
                    text.Text = Token.Replace(text.Text, m => Value(values, m.Groups[1].Value) ?? m.Value);
                }
            }
        }

        private static Paragraph Line(params OpenXmlElement[] parts) => new Paragraph(parts);

        private static Run Space() => new Run(new Text(" ") { Space = SpaceProcessingModeValues.Preserve });

        /// <summary>
        /// A merge field as Word writes it, showing «name» until merged.
        /// </summary>
        private static SimpleField Field(string name) => new SimpleField(new Run(new Text("«" + name + "»"))) { Instruction = " MERGEFIELD " + name + " " };
    }
}
