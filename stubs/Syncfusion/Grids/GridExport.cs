// Internal: writes the grid's export table as xlsx (ClosedXML), csv, or a plain single-font PDF table.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;

namespace Syncfusion.Blazor.Grids
{
    internal static class GridExport
    {
        internal static byte[] Xlsx(List<string> headers, List<object[]> values, bool includeHeader)
        {
            using var workbook = new XLWorkbook();
            var sheet = workbook.Worksheets.Add("Sheet1");
            var rowNumber = 1;
            if (includeHeader)
            {
                for (var i = 0; i < headers.Count; i++)
                {
                    sheet.Cell(rowNumber, i + 1).Value = headers[i];
                    sheet.Cell(rowNumber, i + 1).Style.Font.Bold = true;
                }
                rowNumber++;
            }
            foreach (var line in values)
            {
                for (var i = 0; i < line.Length; i++)
                {
                    sheet.Cell(rowNumber, i + 1).Value = CellValue(line[i]);
                }
                rowNumber++;
            }
            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return stream.ToArray();
        }

        private static XLCellValue CellValue(object value) => value switch
        {
            null => Blank.Value,
            string s => s,
            bool b => b,
            DateTime d => d,
            DateOnly d => d.ToDateTime(TimeOnly.MinValue),
            TimeSpan t => t,
            Enum e => e.ToString(),
            IConvertible c when value is not char => Convert.ToDouble(c, CultureInfo.InvariantCulture),
            _ => value.ToString()
        };

        internal static byte[] Csv(List<string> headers, List<string[]> texts, bool includeHeader)
        {
            var builder = new StringBuilder();
            var lines = includeHeader ? new[] { headers.ToArray() }.Concat(texts) : texts;
            foreach (var line in lines)
            {
                builder.Append(string.Join(",", line.Select(Quote))).Append("\r\n");
            }
            return Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(builder.ToString())).ToArray();
        }

        private static string Quote(string text)
        {
            text ??= "";
            return text.IndexOfAny(new[] { ',', ';', '"', '\r', '\n' }) >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }

        // A4 pages of Helvetica text: one line per row, each cell cut to its column's share of the page width.
        internal static byte[] Pdf(List<string> headers, List<string[]> texts, List<string> widths, bool includeHeader, bool landscape)
        {
            const double fontSize = 8, lineHeight = 11, margin = 30, charWidth = fontSize * 0.5;
            double pageWidth = landscape ? 842 : 595, pageHeight = landscape ? 595 : 842;
            var weights = widths.Select(w => double.TryParse((w ?? "").TrimEnd('p', 'x', '%'), NumberStyles.Any, CultureInfo.InvariantCulture, out var v) && v > 0 ? v : 100).ToList();
            var total = weights.Sum();
            var columnWidths = weights.Select(w => (pageWidth - 2 * margin) * w / Math.Max(1, total)).ToList();
            var linesPerPage = (int)((pageHeight - 2 * margin) / lineHeight) - (includeHeader ? 1 : 0);
            var pages = new List<List<string[]>>();
            for (var i = 0; i < texts.Count || pages.Count == 0; i += linesPerPage)
            {
                pages.Add(texts.Skip(i).Take(linesPerPage).ToList());
            }

            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                null,
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            var pageRefs = new List<string>();
            foreach (var page in pages)
            {
                var content = new StringBuilder();
                var y = pageHeight - margin - fontSize;
                var lines = includeHeader ? new[] { headers.ToArray() }.Concat(page) : page;
                foreach (var line in lines)
                {
                    var x = margin;
                    for (var c = 0; c < line.Length && c < columnWidths.Count; c++)
                    {
                        var text = line[c] ?? "";
                        // Text longer than the column's share of the width is cut off here, while
                        // Syncfusion's PDF export wraps cell text within the row.
                        var fit = Math.Max(0, (int)(columnWidths[c] / charWidth) - 1);
                        if (text.Length > fit)
                        {
                            text = text.Substring(0, fit);
                        }
                        content.Append(FormattableString.Invariant($"BT /F1 {fontSize} Tf {x:0.##} {y:0.##} Td ({Escape(text)}) Tj ET\n"));
                        x += columnWidths[c];
                    }
                    y -= lineHeight;
                }
                var stream = content.ToString();
                objects.Add("<< /Length " + Latin1(stream).Length + " >>\nstream\n" + stream + "endstream");
                var contentNumber = objects.Count;
                objects.Add(FormattableString.Invariant($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {pageWidth} {pageHeight}] /Resources << /Font << /F1 3 0 R >> >> /Contents {contentNumber} 0 R >>"));
                pageRefs.Add(objects.Count + " 0 R");
            }
            objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", pageRefs) + "] /Count " + pageRefs.Count + " >>";

            var output = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(Latin1(output.ToString()).Length);
                output.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = Latin1(output.ToString()).Length;
            output.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
            {
                output.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            }
            output.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Latin1(output.ToString());
        }

        private static string Escape(string text) =>
            new string(text.Select(ch => ch < 256 && !char.IsControl(ch) ? ch : '?').ToArray())
                .Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");

        private static byte[] Latin1(string text) => Encoding.Latin1.GetBytes(text);
    }
}
