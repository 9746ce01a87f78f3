/*
 * Maps crm.SalesModelStage: a named stage with a display order, an optional weight, and flags for
 * pipeline charting and for counting as won or lost. It also lists the opportunities whose
 * SalesStageNavigation points at it. The constructor starts that list empty so a new stage can
 * take opportunities at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("SalesModelStage", Schema = "crm")]
    public partial class SalesModelStage
    {
        public SalesModelStage()
        {
            Opportunities = new HashSet<Opportunity>();
        }

        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(50)]
        public string Name { get; set; } = null!;
        [StringLength(255)]
        public string? Description { get; set; }
        public int ShowIndex { get; set; }
        /// <summary>
        /// decimal(18, 4) keeps four decimal places, and null leaves the stage without a weight.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? Weight { get; set; }
        public bool InPipelineChart { get; set; }
        public bool EqualsWon { get; set; }
        public bool EqualsLost { get; set; }

        [InverseProperty("SalesStageNavigation")]
        public virtual ICollection<Opportunity> Opportunities { get; set; }
    }
}
