/*
 * Holds sales invoice line figures labelled with company, invoice year and month, currency and
 * product; Quantity and NetAmount are nullable decimals, so an absent figure stays null rather
 * than zero.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    public class viewSalesInvoiceLinesPivot
    {
        public string CompanyName { get; set; }
        public Guid CompanyId { get; set; }
        public int InvoiceYear { get; set; }
        public int InvoiceMonth { get; set; }
        public string Currency { get; set; }
        public string ProductNumber { get; set; }
        public string Product { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? NetAmount { get; set; }
    }
}
