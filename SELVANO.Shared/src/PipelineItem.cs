using System;
using System.ComponentModel.DataAnnotations;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Display model for a pipeline view; it has no table attribute and is filled by code rather
    /// than mapped directly.
    /// </summary>
    public class PipelineItem
    {
        public PipelineItem()
        {

        }

        /// <summary>
        /// A string key, because items may come from an opportunity or another object type.
        /// </summary>
        [Key]
        public string Id { get; set; }
        // this will be the title of the Opportunity OR matched object like Project Activity etc
        public string Title { get; set; }
        /// <summary>
        /// Guid defaults to all zeros when no owner is set.
        /// </summary>
        public Guid OwnerID { get; set; }

        public string OwnerName { get; set; }
        // this is the Status of the Opportunity. If the Opportunity is linked to another object abbrivation will be shown instead
        public string Status { get; set; }
        // Closedate of the Opportunity
        public DateTime CloseDate { get; set; }
        // what is the Etimated sales value of the opportunity on average in the users local basevalue
        public decimal EstimatedValueBase { get; set; }
        // what is the Etimated sales value of the opportunity on average
        public decimal EdtimatedValue { get; set; }
        // what is the weight of the opportunity in %
        public decimal Weight { get; set; }
        // what color should be displyed on the left border
        public string Color { get; set; }
        // the associated Customer
        public string CompanyName { get; set; }
    }
}
