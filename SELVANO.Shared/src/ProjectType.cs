/*
 * Maps crm.ProjectType, a named category whose Projects collection lists the projects that point
 * to it through TypeNavigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("ProjectType", Schema = "crm")]
    public class ProjectType
    {
        /// <summary>
        /// Starting Projects as an empty set lets callers add projects without a null check.
        /// </summary>
        public ProjectType()
        {
            Projects = new HashSet<Project>();
        }

        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(256)]
        public string Name { get; set; }

        [InverseProperty("TypeNavigation")]
        public virtual ICollection<Project> Projects { get; set; }
    }
}
