/*
 * Maps crm.KpiResult, an outcome for one employee and one KPI rule with goal, result and score
 * stored as three-decimal numbers. Both foreign keys are non-nullable Guids, so each row belongs
 * to exactly one Employee and one KpiRule, reached through the two navigation properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("KpiResult", Schema = "crm")]
    public class KpiResult
    {
        [Key]
        public Guid ID { get; set; }
        public Guid Employee { get; set; }
        public Guid KpiRule { get; set; }
        [Required]
        [StringLength(255)]
        public string Text { get; set; }
        [Column(TypeName = "decimal(18, 3)")]
        public decimal? Goal { get; set; }
        [Column(TypeName = "decimal(18, 3)")]
        public decimal? Result { get; set; }
        [Column(TypeName = "decimal(18, 3)")]
        public decimal? Score { get; set; }
        /// <summary>
        /// Name is stored as non-Unicode text of at most 20 characters.
        /// </summary>
        [Required]
        [StringLength(20)]
        [Unicode(false)]
        public string Name { get; set; }

        [ForeignKey(nameof(Employee))]
        [InverseProperty(nameof(Models.Employee.KpiResults))]
        public virtual Employee EmployeeNavigation { get; set; }
        [ForeignKey(nameof(KpiRule))]
        [InverseProperty(nameof(Models.KpiRule.KpiResults))]
        public virtual KpiRule KpiRuleNavigation { get; set; }
    }
}
