/*
 * Maps one row of crm.DocToMerge: an optional document blob, an optional template reference,
 * creation data, a file name and nullable Guid links to related records, none of which has a
 * navigation property in this class.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("DocToMerge", Schema = "crm")]
    public class DocToMerge
    {
        [Key]
        public Guid ID { get; set; }
        public byte[]? Doc { get; set; }
        public Guid? TemplateID { get; set; }
        /// <summary>
        /// Limited to 12 characters. DocMsgToMerge has no such column and instead carries
        /// RequestEml, ActivityParty and AttachmentList.
        /// </summary>
        [StringLength(12)]
        public string? DocumentType { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? CreatedOn { get; set; }
        [StringLength(255)]
        public string DocumentFilename { get; set; } = null!;
        [StringLength(256)]
        public string? CreatedBy { get; set; }
        public Guid? Activity { get; set; }
        public Guid? Company { get; set; }
        public Guid? Contact { get; set; }
        public Guid? Campaign { get; set; }
        public Guid? CampaignTarget { get; set; }
        public Guid? Project { get; set; }
        public Guid? Opportunity { get; set; }
        public Guid? Employee { get; set; }
        [StringLength(50)]
        public string? ExampleIdent { get; set; }
        [StringLength(255)]
        public string? TimeZoneId { get; set; }
    }
}
