/*
 * Maps crm.Rolling: per employee and month, the estimated, wEstimatedValue and realized amounts,
 * linked to Employee through EmployeeNavigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("Rolling", Schema = "crm")]
    public partial class Rolling
    {
        /// <summary>
        /// Employee and Month both carry [Key], so the pair identifies a row. Employee is also the
        /// foreign key for EmployeeNavigation.
        /// </summary>
        [Key]
        public Guid Employee { get; set; }
        [Key]
        public int Month { get; set; }
        [StringLength(6)]
        [Unicode(false)]
        public string? sMonth { get; set; }
        /// <summary>
        /// money columns keep four decimal places, and null means no amount is stored.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal? EstimatedValue { get; set; }
        [Column(TypeName = "money")]
        public decimal? wEstimatedValue { get; set; }
        [Column(TypeName = "money")]
        public decimal? RealizedValue { get; set; }

        [ForeignKey("Employee")]
        [InverseProperty("Rollings")]
        public virtual Employee EmployeeNavigation { get; set; } = null!;
    }
}
