using System;
using System.IO;
using System.Threading;
using System.Linq;
using Bunit;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components.Forms;
using SELVANO.Client;

namespace SELVANO.Tests.Support
{
    /// <summary>
    /// Spreadsheets as a user picks them: made from rows (the first names the columns) and chosen in the page's
    /// file input.
    /// </summary>
    public static class ImportSteps
    {
        public static byte[] Xlsx(params string[][] rows)
        {
            using var workbook = new XLWorkbook();
            IXLWorksheet sheet = workbook.Worksheets.Add("Sheet1");
            for (int r = 0; r < rows.Length; r++)
            {
                for (int c = 0; c < rows[r].Length; c++)
                {
                    sheet.Cell(r + 1, c + 1).Value = rows[r][c];
                }
            }
            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Chooses the file in the page's (first) file input and waits until its handler has read it.
        /// </summary>
        public static void Choose(IRenderedComponent<App> app, string fileName, byte[] content)
        {
            app.WaitForAssertion(() => app.FindComponents<InputFile>().Single(), ClientContext.Wait);
            app.FindComponents<InputFile>().Single().UploadFiles(InputFileContent.CreateFromBinary(content, fileName));
        }
    }

    /// <summary>
    /// Waits for what the store holds after a step whose page shows nothing new (no render to wait for).
    /// </summary>
    public static class StoreWait
    {
        public static void Until(Action assertion)
        {
            DateTime end = DateTime.UtcNow + ClientContext.Wait;
            while (true)
            {
                try
                {
                    assertion();
                    return;
                }
                catch (Exception) when (DateTime.UtcNow < end)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
