/*
 * Maps crm.NACELookup, a code table keyed by a code of up to six characters, with an indexed
 * description. CVRSegment references this table six times, as from and to codes for three trades,
 * and each of those references has its own inverse collection here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("NACELookup", Schema = "crm")]
    [Index(nameof(Description), Name = "IX_NACELookup_Description")]
    public class NACELookup
    {
        /// <summary>
        /// All six collections start empty, so none is null on a new entry.
        /// </summary>
        public NACELookup()
        {
            CVRSegmentTrade1FromNavigations = new HashSet<CVRSegment>();
            CVRSegmentTrade1ToNavigations = new HashSet<CVRSegment>();
            CVRSegmentTrade2FromNavigations = new HashSet<CVRSegment>();
            CVRSegmentTrade2ToNavigations = new HashSet<CVRSegment>();
            CVRSegmentTrade3FromNavigations = new HashSet<CVRSegment>();
            CVRSegmentTrade3ToNavigations = new HashSet<CVRSegment>();
        }

        [Key]
        [StringLength(6)]
        public string Code { get; set; }
        [Required]
        [StringLength(255)]
        public string Description { get; set; }

        /// <summary>
        /// Because CVRSegment points here more than once, each InverseProperty names the exact
        /// navigation it pairs with; without them EF could not tell the six relationships apart.
        /// </summary>
        [InverseProperty(nameof(CVRSegment.Trade1FromNavigation))]
        public virtual ICollection<CVRSegment> CVRSegmentTrade1FromNavigations { get; set; }
        [InverseProperty(nameof(CVRSegment.Trade1ToNavigation))]
        public virtual ICollection<CVRSegment> CVRSegmentTrade1ToNavigations { get; set; }
        [InverseProperty(nameof(CVRSegment.Trade2FromNavigation))]
        public virtual ICollection<CVRSegment> CVRSegmentTrade2FromNavigations { get; set; }
        [InverseProperty(nameof(CVRSegment.Trade2ToNavigation))]
        public virtual ICollection<CVRSegment> CVRSegmentTrade2ToNavigations { get; set; }
        [InverseProperty(nameof(CVRSegment.Trade3FromNavigation))]
        public virtual ICollection<CVRSegment> CVRSegmentTrade3FromNavigations { get; set; }
        [InverseProperty(nameof(CVRSegment.Trade3ToNavigation))]
        public virtual ICollection<CVRSegment> CVRSegmentTrade3ToNavigations { get; set; }
    }
}
