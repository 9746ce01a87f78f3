/*
 * Maps crm.KpiTemplate, which KpiRule rows reference through Template, with a description, a text
 * template, a name of up to 20 characters and a category of up to three characters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("KpiTemplate", Schema = "crm")]
    public class KpiTemplate
    {
        /// <summary>
        /// An empty set keeps KpiRules from being null on a new template.
        /// </summary>
        public KpiTemplate()
        {
            KpiRules = new HashSet<KpiRule>();
        }

        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(255)]
        public string Description { get; set; }
        [Required]
        [StringLength(255)]
        public string TextTemplate { get; set; }
        [Required]
        [StringLength(20)]
        [Unicode(false)]
        public string Name { get; set; }
        /// <summary>
        /// These four flags line up by name with KpiRule's nullable Goal, ActivityCategory,
        /// CompanyRelation and NumDays; nothing in these classes enforces that pairing.
        /// </summary>
        public bool HasGoal { get; set; }
        public bool HasActivityCategory { get; set; }
        public bool HasCompanyRelation { get; set; }
        public bool HasNumDays { get; set; }
        [Required]
        [StringLength(3)]
        [Unicode(false)]
        public string Category { get; set; }

        [InverseProperty(nameof(KpiRule.TemplateNavigation))]
        public virtual ICollection<KpiRule> KpiRules { get; set; }
    }
}
