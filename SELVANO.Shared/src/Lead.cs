/*
 * Maps crm.Lead, holding contact and company details as loose text together with times and user
 * names for the created, assignkam and converted steps and a closed flag. It links optionally to a
 * Company, an owning Employee and a LeadSource, each through a nullable Guid and a navigation
 * whose InverseProperty names the matching collection on the other side.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("Lead", Schema = "crm")]
    public class Lead
    {
        [Key]
        public Guid id { get; set; }
        [StringLength(255)]
        public string contactname { get; set; }
        /// <summary>
        /// Mail, phone, country, VAT and EAN use non-Unicode columns, so they keep only characters
        /// the column's code page can hold.
        /// </summary>
        [StringLength(255)]
        [Unicode(false)]
        public string contactmail { get; set; }
        [StringLength(20)]
        [Unicode(false)]
        public string contactphone { get; set; }
        [StringLength(255)]
        public string contacttitle { get; set; }
        [StringLength(255)]
        public string companyname { get; set; }
        [StringLength(255)]
        public string companystreet { get; set; }
        [StringLength(12)]
        public string companyzip { get; set; }
        [StringLength(80)]
        public string companycity { get; set; }
        [StringLength(80)]
        public string companystate { get; set; }
        [StringLength(3)]
        [Unicode(false)]
        public string companycountry { get; set; }
        [StringLength(20)]
        [Unicode(false)]
        public string companyvat { get; set; }
        [StringLength(13)]
        [Unicode(false)]
        public string companyean { get; set; }
        [StringLength(4000)]
        public string notes { get; set; }
        /// <summary>
        /// infotags is a single string of up to 4000 characters; no navigation ties it to InfoTag
        /// rows.
        /// </summary>
        [StringLength(4000)]
        public string infotags { get; set; }
        /// <summary>
        /// owner, leadsource and companyid are all optional, so a lead may have no owner, no source
        /// and no company.
        /// </summary>
        public Guid? owner { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? createdon { get; set; }
        [StringLength(255)]
        public string createdby { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? assignkamon { get; set; }
        [StringLength(255)]
        public string assignkamby { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? converteddon { get; set; }
        [StringLength(255)]
        public string convertedby { get; set; }
        /// <summary>
        /// closed is nullable, so code reading it must handle null as well as true and false.
        /// </summary>
        public bool? closed { get; set; }
        public byte[] TStamp { get; set; }
        public Guid? leadsource { get; set; }
        public Guid? companyid { get; set; }

        [ForeignKey(nameof(companyid))]
        [InverseProperty(nameof(Models.Company.Leads))]
        public virtual Company company { get; set; }
        [ForeignKey(nameof(owner))]
        [InverseProperty(nameof(Models.Employee.Leads))]
        public virtual Employee ownerNavigation { get; set; }
        [ForeignKey(nameof(leadsource))]
        [InverseProperty(nameof(LeadSource.Leads))]
        public virtual LeadSource leadNavigation { get; set; }
    }
}
