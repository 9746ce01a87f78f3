/*
 * Maps rows of a keyless query source into activity data, so Entity Framework Core reads them
 * without change tracking and cannot insert, update or delete them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Because of Keyless, ID is an ordinary column, not a key, so rows sharing an ID are not told
    /// apart or merged.
    /// </summary>
    [Keyless]
    public class viewActivity
    {
        public Guid ID { get; set; }
        public Guid? CompanyID { get; set; }
        public Guid? ContactID { get; set; }
        /// <summary>
        /// Type is a plain int here, so no enum range check applies when reading.
        /// </summary>
        public int Type { get; set; }
        [StringLength(255)]
        public string Subject { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime Start { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime Finish { get; set; }
        [StringLength(255)]
        public string Location { get; set; }
        [StringLength(256)]
        public string Owner { get; set; }
        [StringLength(256)]
        public string Contact { get; set; }
        [StringLength(256)]
        public string Opportunity { get; set; }
        public bool Completed { get; set; }
        [StringLength(256)]
        public string Name { get; set; }
        [StringLength(255)]
        public string Project { get; set; }
        [StringLength(4000)]
        public string Description { get; set; }
        /// <summary>
        /// Nullable, so a row can hold no value instead of false.
        /// </summary>
        public bool? HasDocument { get; set; }
    }
}
