/*
 * Plain license record with an int ID, an optional tenant, customer and invoice references, a
 * type, a description, a license number, start and end dates and a creation date.
 */
using System;

namespace SELVANO.Shared.Models
{
    public class Licenseinfo
    {
        public int ID { get; set; }
        public Nullable<int> TenantID { get; set; }
        public string CustomerRef { get; set; }
        public string InvoiceRef { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public int LicenseNumber { get; set; }
        /// <summary>
        /// These dates are not nullable, so one that is never set reads as DateTime.MinValue.
        /// </summary>
        public System.DateTime StartDate { get; set; }
        public System.DateTime EndDate { get; set; }
        public Nullable<bool> Trial { get; set; }
        public System.DateTime Created { get; set; }
    }
}
