/*
 * Maps crm.Document, the metadata for one file attached to an activity; the file bytes are not
 * kept on this entity. Every row references an Activity, and the IX_Document_Activity index
 * supports lookups by activity. The link to a DocumentStore row, whose FileData can hold the
 * bytes, is optional.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("Document", Schema = "crm")]
    [Index(nameof(Activity), Name = "IX_Document_Activity")]
    public class Document
    {
        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(256)]
        public string Name { get; set; } = null!;
        [StringLength(256)]
        public string? FileType { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? CreatedOn { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? UpdatedOn { get; set; }
        [StringLength(256)]
        public string? CreatedBy { get; set; }
        [StringLength(256)]
        public string? UpdatedBy { get; set; }
        /// <summary>
        /// Null when no DocumentStore row is linked, and DocumentStoreNavigation is then null as
        /// well.
        /// </summary>
        public Guid? DocumentStore { get; set; }
        [StringLength(12)]
        public string? ExternalStoreType { get; set; }
        [StringLength(256)]
        public string? ExternalStoreLocation { get; set; }
        /// <summary>
        /// A non-nullable Guid, so each document belongs to exactly one activity, which matches the
        /// required ActivityNavigation.
        /// </summary>
        public Guid Activity { get; set; }

        [ForeignKey(nameof(Activity))]
        [InverseProperty(nameof(SELVANO.Shared.Models.Activity.Documents))]
        public virtual Activity ActivityNavigation { get; set; } = null!;
        [ForeignKey(nameof(DocumentStore))]
        [InverseProperty(nameof(SELVANO.Shared.Models.DocumentStore.Documents))]
        public virtual DocumentStore? DocumentStoreNavigation { get; set; }
    }
}
