/*
 * Maps crm.LeadSource, a name of up to 80 characters together with the leads that reference it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("LeadSource", Schema = "crm")]
    public class LeadSource
    {
        /// <summary>
        /// An empty Leads set keeps the collection from being null on a new source.
        /// </summary>
        public LeadSource()
        {
            Leads = new HashSet<Lead>();
        }
        [Key]
        public Guid id { get; set; }
        [Required]
        [StringLength(80)]
        public string name { get; set; }

        [InverseProperty(nameof(Lead.leadNavigation))]
        public virtual ICollection<Lead> Leads { get; set; }
    }

}
