/*
 * Maps crm.KpiRule, a rule tied to a KpiTemplate with text, an optional goal and optional links to
 * an employee role, a company relation, an activity category and a day count. Template is the only
 * required link; the other three links are nullable, and KpiResults gathers the results whose
 * KpiRule points back here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SELVANO.Shared.Validators;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("KpiRule", Schema = "crm")]
    public class KpiRule
    {
        /// <summary>
        /// Starting with an empty set keeps KpiResults from being null on a new rule, so results
        /// can be added before it is saved.
        /// </summary>
        public KpiRule()
        {
            KpiResults = new HashSet<KpiResult>();
        }

        /// <summary>
        /// The property is named Id, but the column stays ID, the key column name used by the other
        /// tables.
        /// </summary>
        [Key]
        [Column("ID")]
        public Guid Id { get; set; }
        [RequiredGuid]
        public Guid Template { get; set; }
        [Required]
        [StringLength(255)]
        public string Text { get; set; }
        [Column(TypeName = "decimal(18, 3)")]
        public decimal? Goal { get; set; }
        /// <summary>
        /// Profile is an int key into EmployeeRole, unlike the Guid keys used for the rule's other
        /// links.
        /// </summary>
        public int? Profile { get; set; }
        /// <summary>
        /// [Required] on a nullable bool makes the column non-nullable, and new rules start with
        /// Active set to true.
        /// </summary>
        [Required]
        public bool? Active { get; set; } = true;
        public int? VisibleIndex { get; set; }
        [Required]
        [StringLength(20)]
        [Unicode(false)]
        public string Name { get; set; }
        public Guid? CompanyRelation { get; set; }
        public Guid? ActivityCategory { get; set; }
        public int? NumDays { get; set; }

        [ForeignKey(nameof(ActivityCategory))]
        [InverseProperty(nameof(Models.ActivityCategory.KpiRules))]
        public virtual ActivityCategory ActivityCategoryNavigation { get; set; }
        [ForeignKey(nameof(CompanyRelation))]
        [InverseProperty(nameof(Models.Relation.KpiRules))]
        public virtual Relation CompanyRelationNavigation { get; set; }
        [ForeignKey(nameof(Profile))]
        [InverseProperty(nameof(Models.EmployeeRole.KpiRules))]
        public virtual EmployeeRole ProfileNavigation { get; set; }
        [ForeignKey(nameof(Template))]
        [InverseProperty(nameof(Models.KpiTemplate.KpiRules))]
        public virtual KpiTemplate TemplateNavigation { get; set; }
        [InverseProperty(nameof(KpiResult.KpiRuleNavigation))]
        public virtual ICollection<KpiResult> KpiResults { get; set; }
    }
}
