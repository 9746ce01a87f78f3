/*
 * Maps crm.InfoTag, a text tag with an optional amount that can point at an activity, campaign,
 * company, contact, contract, opportunity or project through nullable ids. Every id except
 * Contract has a navigation whose InverseProperty names the InfoTags collection on the other
 * entity, so EF pairs both sides of each link. UpdatedBy is a free string and UpdatedOn a
 * datetimeoffset column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("InfoTag", Schema = "crm")]
    public class InfoTag
    {
        [Key]
        public Guid ID { get; set; }
        /// <summary>
        /// All seven ids are nullable and nothing here requires exactly one of them to be set, so a
        /// tag may point at several records or at none.
        /// </summary>
        public Guid? Activity { get; set; }
        public Guid? Campaign { get; set; }
        public Guid? Company { get; set; }
        public Guid? Contact { get; set; }
        /// <summary>
        /// Contract has no navigation property, so it is read and written only as a raw id.
        /// </summary>
        public Guid? Contract { get; set; }
        public Guid? Opportunity { get; set; }
        public Guid? Project { get; set; }
        [Required]
        [StringLength(256)]
        public string Text { get; set; }
        /// <summary>
        /// decimal(18, 2) keeps two digits after the point and at most sixteen before it.
        /// </summary>
        [Column(TypeName = "decimal(18, 2)")]
        public decimal? Value { get; set; }
        public string UpdatedBy { get; set; }
        [Column(TypeName = "datetimeoffset")]
        public DateTimeOffset? UpdatedOn { get; set; }
        public byte[] TStamp { get; set; }

        [ForeignKey(nameof(Activity))]
        [InverseProperty(nameof(Models.Activity.InfoTags))]
        public virtual Activity ActivityNavigation { get; set; }
        [ForeignKey(nameof(Campaign))]
        [InverseProperty(nameof(Models.Campaign.InfoTags))]
        public virtual Campaign CampaignNavigation { get; set; }
        [ForeignKey(nameof(Company))]
        [InverseProperty(nameof(Models.Company.InfoTags))]
        public virtual Company CompanyNavigation { get; set; }
        [ForeignKey(nameof(Contact))]
        [InverseProperty(nameof(Models.Contact.InfoTags))]
        public virtual Contact ContactNavigation { get; set; }
        [ForeignKey(nameof(Opportunity))]
        [InverseProperty(nameof(Models.Opportunity.InfoTags))]
        public virtual Opportunity OpportunityNavigation { get; set; }
        [ForeignKey(nameof(Project))]
        [InverseProperty(nameof(Models.Project.InfoTags))]
        public virtual Project ProjectNavigation { get; set; }
    }
}
