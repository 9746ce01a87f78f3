// Stand-in for Syncfusion.DocIO.DLS.WordDocument and its custom document properties: reads a Word file, lets the
// caller read, set and add custom properties, and saves the file with them (through OfficeCustomProperties).
using System.IO;
using DocumentFormat.OpenXml.Packaging;

namespace Syncfusion.DocIO.DLS
{
    public class WordDocument
    {
        private readonly OfficeCustomProperties file;

        public WordDocument(Stream stream, FormatType type)
        {
            file = new OfficeCustomProperties(stream, (s, editable) => WordprocessingDocument.Open(s, editable));
            CustomDocumentProperties = new CustomDocumentProperties(file);
        }

        public CustomDocumentProperties CustomDocumentProperties { get; }

        public void Save(Stream stream, FormatType type)
        {
            file.Save(stream);
        }
    }

    public class CustomDocumentProperties
    {
        private readonly OfficeCustomProperties file;

        internal CustomDocumentProperties(OfficeCustomProperties file)
        {
            this.file = file;
        }

        /// <summary>The property of that name, or null when the document has none.</summary>
        public DocumentProperty this[string name] => file.Values.ContainsKey(name) ? new DocumentProperty(file, name) : null;

        public DocumentProperty Add(string name, object value)
        {
            var property = new DocumentProperty(file, name);
            property.Value = value;
            return property;
        }
    }

    public class DocumentProperty
    {
        private readonly OfficeCustomProperties file;
        private readonly string name;

        internal DocumentProperty(OfficeCustomProperties file, string name)
        {
            this.file = file;
            this.name = name;
        }

        public object Value
        {
            get => file.Values.TryGetValue(name, out var value) ? value : null;
            set => file.Set(name, System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
