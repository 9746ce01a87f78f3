/*
 * Maps crm.SequenceFormats, which holds numbering settings for projects, opportunities and quotes
 * side by side. For each kind there is a Use flag, a format string, an AllowEdit flag and a sync
 * prefix, with each string capped at 50 characters. Every property is an independent column, and
 * nothing here reads or applies them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("SequenceFormats", Schema = "crm")]
    public partial class SequenceFormat
    {
        [Key]
        public int ID { get; set; }
        public bool UseProjectNumber { get; set; }
        public bool UseOpportunityNumber { get; set; }
        public bool UseQuoteNumber { get; set; }
        [StringLength(50)]
        public string? ProjectFormat { get; set; }
        [StringLength(50)]
        public string? OpportunityFormat { get; set; }
        [StringLength(50)]
        public string? QuoteFormat { get; set; }
        public bool ProjectAllowEdit { get; set; }
        public bool OpportunityAllowEdit { get; set; }
        public bool QuoteAllowEdit { get; set; }
        [StringLength(50)]
        public string? ProjectSyncPrefix { get; set; }
        [StringLength(50)]
        public string? OpportunitySyncPrefix { get; set; }
        [StringLength(50)]
        public string? QuoteSyncPrefix { get; set; }
    }
}
