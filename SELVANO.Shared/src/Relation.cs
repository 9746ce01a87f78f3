/*
 * Maps a row of crm.Relation: a name plus four independent role flags (customer, competitor,
 * channel, vendor), with collections of the companies, economy settings and KPI rules that point
 * back at the relation. RelationMetaData adds validation and display attributes for Name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("Relation", Schema = "crm")]
    [MetadataType(typeof(RelationMetaData))]
    public partial class Relation
    {
        /// <summary>
        /// Collections start as empty HashSets so code can add related items to a new Relation
        /// without null checks. EF Core fills them when related data is loaded.
        /// </summary>
        public Relation()
        {
            CompanyRelationPrimNavigations = new HashSet<Company>();
            CompanyRelationSecNavigations = new HashSet<Company>();
            EconSettingDefaultRelationNavigations = new HashSet<EconSetting>();
            EconSettingNoAccesRelationNavigations = new HashSet<EconSetting>();
            KpiRules = new HashSet<KpiRule>();
        }

        [Key]
        [Column("id")]
        public Guid Id { get; set; }
        [Required]
        [Column("name")]
        [StringLength(80)]
        public string Name { get; set; } = null!;
        [Column("isCustomer")]
        public bool IsCustomer { get; set; }
        [Column("isCompetitor")]
        public bool IsCompetitor { get; set; }
        [Column("isChannel")]
        public bool IsChannel { get; set; }
        [Column("isVendor")]
        public bool IsVendor { get; set; }

        /// <summary>
        /// Company refers to Relation twice and EconSetting refers to it twice, so each collection
        /// names its partner navigation. Without InverseProperty, EF Core could not tell which
        /// foreign key a collection follows.
        /// </summary>
        [InverseProperty("RelationPrimNavigation")]
        public virtual ICollection<Company> CompanyRelationPrimNavigations { get; set; }
        [InverseProperty("RelationSecNavigation")]
        public virtual ICollection<Company> CompanyRelationSecNavigations { get; set; }
        [InverseProperty("DefaultRelationNavigation")]
        public virtual ICollection<EconSetting> EconSettingDefaultRelationNavigations { get; set; }
        [InverseProperty("NoAccesRelationNavigation")]
        public virtual ICollection<EconSetting> EconSettingNoAccesRelationNavigations { get; set; }
        [InverseProperty("CompanyRelationNavigation")]
        public virtual ICollection<KpiRule> KpiRules { get; set; }
    }
    public partial class RelationMetaData
    {
        /// <summary>
        /// These attributes reach Name through MetadataType. The 20-character limit and custom
        /// messages apply only where a validator honours MetadataType. The database column keeps
        /// the 80-character limit set on the entity property.
        /// </summary>
        [StringLength(20, ErrorMessage = "Too long custom")]
        [Required(ErrorMessage = "Name custom is required.")]
        [Display(Prompt = "Short customname for relation")]
        public string Name;
    }
}
