/*
 * Maps crm.MergeTemplate, a document template stored as bytes with a name, description, document
 * type, naming and subject text, language and an optional category. MergeTemplateNames carries
 * only ID, Name, Description and DocumentType with the same length limits and has no Template
 * bytes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("MergeTemplate", Schema = "crm")]
    public class MergeTemplate
    {
        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(255)]
        public string Name { get; set; }
        [StringLength(255)]
        public string Description { get; set; }
        [StringLength(12)]
        public string DocumentType { get; set; }
        [StringLength(255)]
        public string Documentnaming { get; set; }
        [StringLength(255)]
        public string SubjectDefault { get; set; }
        [StringLength(12)]
        public string Language { get; set; }
        /// <summary>
        /// Template holds the whole document as a byte array, so loading a full MergeTemplate
        /// entity reads those bytes as well.
        /// </summary>
        public byte[] Template { get; set; }
        /// <summary>
        /// Category is optional; a template with null Category belongs to no MergeTemplateCategory.
        /// </summary>
        public Guid? Category { get; set; }

        [ForeignKey(nameof(Category))]
        [InverseProperty(nameof(MergeTemplateCategory.MergeTemplates))]
        public virtual MergeTemplateCategory CategoryNavigation { get; set; }
    }


    public class MergeTemplateNames
    {
        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(255)]
        public string Name { get; set; }
        [StringLength(255)]
        public string Description { get; set; }
        [StringLength(12)]
        public string DocumentType { get; set; }
    }
}
