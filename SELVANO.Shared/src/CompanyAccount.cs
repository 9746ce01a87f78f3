/*
 * Plain holder of a debtor's name, address, contact, tax and payment-terms fields, almost all of
 * them strings. It has no key, table or length attributes and no navigation properties. Balance
 * and CreditMaximum are nullable decimals, so a missing value stays distinct from zero.
 */
namespace SELVANO.Shared.Models
{
    /// <summary>
    /// A company's debtor account as the ERP system holds it. Read from the ERP, not stored.
    /// </summary>
    public class CompanyAccount
    {
        public string DebtorNumber { get; set; }
        public string CompanyName { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// Up to three street lines, unlike Company's single Street.
        /// </summary>
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string Street3 { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string CountryName { get; set; }
        public string Phone { get; set; }
        public string VAT { get; set; }
        public string EAN { get; set; }
        public string CINumber { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string InvoiceEMail { get; set; }
        public string OurReference { get; set; }
        public string CurrencyCode { get; set; }
        public decimal? Balance { get; set; }
        public decimal? CreditMaximum { get; set; }
        public string DebtorGroupNumber { get; set; }
        public string PriceGroupNumber { get; set; }
        public string TermsOfPaymentId { get; set; }
        public bool IsOpen { get; set; }
    }
}
