/*
 * Maps an activity category in crm.ActivityCategory with a Guid key, a name, a color string and an
 * optional dashboard flag. It holds the inverse collections for Activity.CategoryNavigation and
 * KpiRule.ActivityCategoryNavigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("ActivityCategory", Schema = "crm")]
    public class ActivityCategory
    {
        /// <summary>
        /// Both collections start empty, so a new category can take activities and rules without
        /// null checks.
        /// </summary>
        public ActivityCategory()
        {
            Activities = new HashSet<Activity>();
            KpiRules = new HashSet<KpiRule>();
        }

        /// <summary>
        /// The property is named Id, but the Column attribute maps it to the database column ID.
        /// </summary>
        [Key]
        [Column("ID")]
        public Guid Id { get; set; }
        [StringLength(255)]
        public string Name { get; set; }
        /// <summary>
        /// The color is a string of up to 9 characters, unlike the integer Color on
        /// ActTaskCategory.
        /// </summary>
        [StringLength(9)]
        public string Color { get; set; }
        public bool? OnDashBoard { get; set; }

        [InverseProperty(nameof(Activity.CategoryNavigation))]
        public virtual ICollection<Activity> Activities { get; set; }
        [InverseProperty(nameof(KpiRule.ActivityCategoryNavigation))]
        public virtual ICollection<KpiRule> KpiRules { get; set; }
    }
}
