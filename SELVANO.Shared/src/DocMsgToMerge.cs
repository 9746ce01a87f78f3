/*
 * Maps one row of the crm.DocMsgToMerge table: an optional document blob, an optional template
 * reference, creation data, a file name and a set of nullable Guid references to related records.
 * None of these Guids has a navigation property here, so this class by itself ties them to no
 * other entity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("DocMsgToMerge", Schema = "crm")]
    public class DocMsgToMerge
    {
        [Key]
        public Guid ID { get; set; }
        public byte[]? Doc { get; set; }
        public Guid? TemplateID { get; set; }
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
        public bool? RequestEml { get; set; }
        public Guid? ActivityParty { get; set; }
        [StringLength(1000)]
        public string? AttachmentList { get; set; }
        [StringLength(50)]
        public string? ExampleIdent { get; set; }
        [StringLength(255)]
        public string? TimeZoneId { get; set; }
    }
}
