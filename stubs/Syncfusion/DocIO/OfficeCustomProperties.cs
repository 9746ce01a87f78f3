// Shared by the stand-ins for Syncfusion.DocIO and Syncfusion.XlsIO: reads and writes the custom file properties of
// an Office Open XML file (.docx/.docm, .xlsx/.xlsm) through DocumentFormat.OpenXml. A file that is not an Office
// Open XML package (a legacy binary .doc or .xls) has none to read and is saved unchanged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;

namespace Syncfusion.DocIO
{
    internal sealed class OfficeCustomProperties
    {
        // The format id every custom file property carries.
        private const string FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";

        private readonly byte[] content;
        private readonly Func<Stream, bool, OpenXmlPackage> open;
        private readonly bool isOpenXml;

        /// <summary>The file's custom properties as text, by name; set values are written by Save.</summary>
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Names whose value was set since the file was read.</summary>
        public HashSet<string> Changed { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public OfficeCustomProperties(Stream stream, Func<Stream, bool, OpenXmlPackage> open)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            content = copy.ToArray();
            this.open = open;
            try
            {
                using var package = open(new MemoryStream(content, false), false);
                var properties = package.GetPartsOfType<CustomFilePropertiesPart>().FirstOrDefault()?.Properties;
                if (properties != null)
                {
                    foreach (var property in properties.Elements<CustomDocumentProperty>())
                    {
                        Values[property.Name?.Value ?? ""] = property.InnerText;
                    }
                }
                isOpenXml = true;
            }
            catch (Exception e) when (e is OpenXmlPackageException || e is FileFormatException || e is InvalidDataException)
            {
                isOpenXml = false;
            }
        }

        public void Set(string name, string value)
        {
            Values[name] = value;
            Changed.Add(name);
        }

        /// <summary>Writes the file, with the set properties stamped in, to target.</summary>
        public void Save(Stream target)
        {
            if (!isOpenXml)
            {
                target.Write(content, 0, content.Length);
                return;
            }
            var work = new MemoryStream();
            work.Write(content, 0, content.Length);
            work.Position = 0;
            using (var package = open(work, true))
            {
                var part = package.GetPartsOfType<CustomFilePropertiesPart>().FirstOrDefault() ?? package.AddNewPart<CustomFilePropertiesPart>();
                part.Properties ??= new Properties();
                var properties = part.Properties;
                foreach (var name in Changed)
                {
                    var property = properties.Elements<CustomDocumentProperty>()
                        .FirstOrDefault(p => string.Equals(p.Name?.Value, name, StringComparison.OrdinalIgnoreCase));
                    if (property == null)
                    {
                        // Property ids start at 2.
                        int next = properties.Elements<CustomDocumentProperty>().Select(p => p.PropertyId?.Value ?? 1).DefaultIfEmpty(1).Max() + 1;
                        property = new CustomDocumentProperty { FormatId = FormatId, PropertyId = next, Name = name };
                        properties.AppendChild(property);
                    }
                    property.RemoveAllChildren();
                    property.AppendChild(new VTLPWSTR(Values[name] ?? ""));
                }
                properties.Save();
            }
            work.WriteTo(target);
        }
    }
}
