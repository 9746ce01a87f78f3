/*
 * Maps crm.DocumentStore, a row holding raw file bytes in a varbinary(max) column. Document rows
 * point at it through their DocumentStore key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Store for documents, if attachment is to be saved in the database
    /// </summary>
    [Table("DocumentStore", Schema = "crm")]
    public class DocumentStore
    {
        public DocumentStore()
        {
            // Starts empty, so the collection is not null on a newly built instance; EF fills it
            // when it loads related documents.
            Documents = new HashSet<Document>();
        }

        [Key]
        public Guid ID { get; set; }
        [Column(TypeName = "varbinary(max)")]
        public byte[]? FileData { get; set; }
        [StringLength(20)]
        public string? Type { get; set; }

        [InverseProperty(nameof(Document.DocumentStoreNavigation))]
        public virtual ICollection<Document> Documents { get; set; }
    }
}
