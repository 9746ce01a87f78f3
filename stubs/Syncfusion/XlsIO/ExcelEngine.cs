// Stand-in for Syncfusion.XlsIO (ExcelEngine, IApplication, IWorkbooks, IWorkbook and its custom document
// properties): opens an Excel file, lets the caller set custom properties (a missing one is created), and saves the
// file with them (through Syncfusion.DocIO.OfficeCustomProperties).
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using Syncfusion.DocIO;

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// Syncfusion's ExcelEngine is IDisposable and is usually created in a using block; this stub
    /// has no Dispose.
    /// </summary>
    public class ExcelEngine
    {
        public IApplication Excel { get; } = new ExcelApplication();
    }

    public interface IApplication
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Open(Stream stream);
    }

    /// <summary>
    /// Syncfusion's IWorkbook also has Close; this stub's workbook offers only its custom
    /// properties and SaveAs.
    /// </summary>
    public interface IWorkbook
    {
        ICustomDocumentProperties CustomDocumentProperties { get; }
        void SaveAs(Stream stream);
    }

    public interface ICustomDocumentProperties
    {
        IDocumentProperty this[string strName] { get; }
    }

    public interface IDocumentProperty
    {
        string Text { get; set; }
    }

    internal class ExcelApplication : IApplication, IWorkbooks
    {
        public IWorkbooks Workbooks => this;

        public IWorkbook Open(Stream stream) => new Workbook(stream);
    }

    internal class Workbook : IWorkbook, ICustomDocumentProperties
    {
        private readonly OfficeCustomProperties file;

        public Workbook(Stream stream)
        {
            file = new OfficeCustomProperties(stream, (s, editable) => SpreadsheetDocument.Open(s, editable));
        }

        public ICustomDocumentProperties CustomDocumentProperties => this;

        public IDocumentProperty this[string strName] => new DocumentProperty(file, strName);

        public void SaveAs(Stream stream) => file.Save(stream);
    }

    internal class DocumentProperty : IDocumentProperty
    {
        private readonly OfficeCustomProperties file;
        private readonly string name;

        public DocumentProperty(OfficeCustomProperties file, string name)
        {
            this.file = file;
            this.name = name;
        }

        public string Text
        {
            get => file.Values.TryGetValue(name, out var value) ? value : null;
            set => file.Set(name, value);
        }
    }
}
