/*
 * Checks that the ERP analytics pivot adds up invoice line amounts per debtor and per invoice
 * month. A company is linked to debtor D1 through its FinanceKey. One invoice belongs to an
 * unlinked debtor, and that debtor still gets its own row.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using SELVANO.Client;
using SELVANO.Shared.Models;
using SELVANO.Tests.Support;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Jobs
{
    public class J24_ErpAnalyticsTests
    {
        [Fact]
        public async Task J24_ErpAnalytics_sums_the_invoice_lines_by_company_and_month()
        {
            using var server = new ServerFixture();
            server.ChangeStore(s =>
            {
                // FinanceKey "D1" ties this company to the invoices of debtor D1.
                s.Companies.Add(new Company { ID = Guid.NewGuid(), Name = "Acme", FinanceKey = "D1" });
                s.EconInvoices.Add(new EconInvoice { Number = 1001, DebtorNumber = "D1", DebtorName = "Acme Ltd", InvoiceDate = new DateTime(2026, 2, 3), Currency = "DKK" });
                s.EconInvoices.Add(new EconInvoice { Number = 1002, DebtorNumber = "D1", DebtorName = "Acme Ltd", InvoiceDate = new DateTime(2026, 3, 1), Currency = "DKK" });
                // Debtor D9 has no matching company, so the pivot labels its row by its debtor
                // name.
                s.EconInvoices.Add(new EconInvoice { Number = 1003, DebtorNumber = "D9", DebtorName = "Walk-in", InvoiceDate = new DateTime(2026, 3, 5), Currency = "DKK" });
                s.EconInvoiceLines.Add(new EconInvoiceLine { Number = 1, InvoiceNumber = 1001, ProductNumber = "P1", Product = "Bolt", Quantity = 2, TotalNetAmount = 100 });
                s.EconInvoiceLines.Add(new EconInvoiceLine { Number = 2, InvoiceNumber = 1001, ProductNumber = "P2", Product = "Nut", Quantity = 1, TotalNetAmount = 50 });
                s.EconInvoiceLines.Add(new EconInvoiceLine { Number = 1, InvoiceNumber = 1002, ProductNumber = "P1", Product = "Bolt", Quantity = 1, TotalNetAmount = 30 });
                s.EconInvoiceLines.Add(new EconInvoiceLine { Number = 1, InvoiceNumber = 1003, ProductNumber = "P1", Product = "Bolt", Quantity = 1, TotalNetAmount = 7 });
            });
            await using ClientContext client = await SignInAsync(server);
            IRenderedComponent<App> app = client.OpenPage("erpanalytics");

            app.WaitForAssertion(() =>
            {
                var rows = app.FindAll(".e-pivot-table tbody tr").Select(tr => tr.QuerySelectorAll("th, td").Select(c => c.TextContent.Trim()).ToArray()).ToList();
                // Skip(1) drops the row label. The first month column is 100+50 from invoice 1001,
                // and the next is 30 from invoice 1002.
                Assert.Equal(new[] { "150", "30" }, rows.Single(r => r[0].StartsWith("Acme /")).Skip(1));
                // The unlinked debtor has nothing in the first month, so that cell is empty, and 7
                // in the second.
                Assert.Equal(new[] { "", "7" }, rows.Single(r => r[0].StartsWith("Walk-in")).Skip(1));
            }, Wait);
        }
    }
}
