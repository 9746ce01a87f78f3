/*
 * Maps a category row in crm.ActTaskCategory with a Guid key, a name and an optional integer
 * color. Its ActTasks collection is the inverse of ActTask.CategoryNavigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("ActTaskCategory", Schema = "crm")]
    public class ActTaskCategory
    {
        public ActTaskCategory()
        {
            // A new category starts with an empty set, so tasks can be added without a null check.
            ActTasks = new HashSet<ActTask>();
        }

        [Key]
        public Guid ID { get; set; }
        [StringLength(255)]
        public string Name { get; set; }
        public int? Color { get; set; }

        [InverseProperty(nameof(ActTask.CategoryNavigation))]
        public virtual ICollection<ActTask> ActTasks { get; set; }
    }
}
