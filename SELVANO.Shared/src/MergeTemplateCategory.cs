/*
 * Maps crm.MergeTemplateCategory, a named group holding the MergeTemplates whose Category points
 * to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("MergeTemplateCategory", Schema = "crm")]
    public class MergeTemplateCategory
    {
        /// <summary>
        /// An empty set keeps MergeTemplates from being null on a new category, so templates can be
        /// added before it is saved.
        /// </summary>
        public MergeTemplateCategory()
        {
           MergeTemplates = new HashSet<MergeTemplate>();
        }

        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(255)]
        public string Name { get; set; }

        [InverseProperty(nameof(MergeTemplate.CategoryNavigation))]
        public virtual ICollection<MergeTemplate> MergeTemplates { get; set; }
    }
}
