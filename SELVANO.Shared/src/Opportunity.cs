/*
 * Maps the crm.Opportunity table for Entity Framework Core: its scalar columns, its references to
 * companies, contacts, employees, projects, pricelists, currencies and sales stages, and the child
 * collections that point back to it. Each reference pairs a foreign-key property with a navigation
 * property, and each collection names the navigation on the child type that closes the loop, so EF
 * builds one relationship per pair rather than two. The class holds no logic; its attributes only
 * shape the schema and EF's model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Each Index attribute creates a non-unique index on one column, so many opportunities may
    /// share a close date, company, contact, supplier or KAM.
    /// </summary>
    [Table("Opportunity", Schema = "crm")]
    [Index(nameof(CloseDate), Name = "IX_Opportunity")]
    [Index(nameof(Company), Name = "IX_Opportunity_Company")]
    [Index(nameof(Contact), Name = "IX_Opportunity_Contact")]
    [Index(nameof(Supplier), Name = "IX_Opportunity_Supplier")]
    [Index(nameof(KAM), Name = "IX_Opportunity_KAM")]
    public class Opportunity
    {
        /// <summary>
        /// Starting every collection as an empty HashSet lets callers add children to a new
        /// opportunity at once, with no null check before saving it.
        /// </summary>
        public Opportunity()
        {
            ActTasks = new HashSet<ActTask>();
            Activities = new HashSet<Activity>();
            InfoTags = new HashSet<InfoTag>();
            OpportunityLines = new HashSet<OpportunityLine>();
            OpportunityQQs = new HashSet<OpportunityQQ>();
            Quotes = new HashSet<Quote>();
        }

        [Key]
        public Guid ID { get; set; }
        /// <summary>
        /// Nullable, so the opportunity can exist without a company; the same holds for every Guid?
        /// reference below.
        /// </summary>
        public Guid? Company { get; set; }
        public Guid? Contact { get; set; }
        public Guid? Supplier { get; set; }
        /// <summary>
        /// Not [Required], so Name may be null; StringLength caps the column at 256 characters.
        /// </summary>
        [StringLength(256)]
        public string Name { get; set; }
        /// <summary>
        /// The SQL date type keeps no time of day, so any time set here is lost after a save and
        /// reload.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime CloseDate { get; set; }
        /// <summary>
        /// Each amount comes as a plain and a Base column; nothing in this class derives one from
        /// the other, so whoever writes them must keep both in step.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal EstimatedValue { get; set; }
        [Column(TypeName = "money")]
        public decimal EstimatedValueBase { get; set; }
        [Column(TypeName = "money")]
        public decimal wEstimatedValue { get; set; }
        [Column(TypeName = "money")]
        public decimal wEstimatedValueBase { get; set; }
        [Column(TypeName = "money")]
        public decimal RealizedValue { get; set; }
        [Column(TypeName = "money")]
        public decimal RealizedValueBase { get; set; }
        public Guid? KAM { get; set; }
        public bool Closed { get; set; }
        public bool Lost { get; set; }
        public Guid? LostTo { get; set; }
        [StringLength(256)]
        public string CloseComments { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? CreatedOn { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ChangedOn { get; set; }
        [StringLength(256)]
        public string CreatedBy { get; set; }
        [StringLength(256)]
        public string ChangedBy { get; set; }
        /// <summary>
        /// decimal(18, 4) keeps four places after the point, so 12.34567 cannot be stored exactly.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal Weight { get; set; }
        public int? Pentile { get; set; }
        public byte[] TStamp { get; set; }
        public int Phase { get; set; }
        public string BodyText1 { get; set; }
        public string BodyText2 { get; set; }
        public Guid? Project { get; set; }
        [StringLength(50)]
        public string OpportunityNumber { get; set; }
        /// <summary>
        /// At most three characters; it is the foreign key for CurrencyNavigation below, so the
        /// Currency entity's key must be a matching string.
        /// </summary>
        [StringLength(3)]
        public string Currency { get; set; }
        public int? FinanceNumber { get; set; }
        public int? DeliveryLocationNumber { get; set; }
        public Guid? Pricelist { get; set; }
        public Guid? SalesStage { get; set; }
        /// <summary>
        /// These two reason ids and FinanceNumber, DeliveryLocationNumber and Pentile have no
        /// navigation here.
        /// </summary>
        public Guid? AcceptReason { get; set; }
        public Guid? RejectReason { get; set; }
        [Column(TypeName = "money")]
        public decimal? CostValue { get; set; }
        [Column(TypeName = "money")]
        public decimal? CostValueBase { get; set; }
        /// <summary>
        /// Stored with the money type even though the name reads as a percentage.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal? EarningPercent { get; set; }

        /// <summary>
        /// Navigations are virtual so EF can subclass them when lazy-loading or change-tracking
        /// proxies are turned on.
        /// </summary>
        [ForeignKey(nameof(Pricelist))]
        [InverseProperty(nameof(Models.Pricelist.Opportunities))]
        public virtual Pricelist PricelistNavigation { get; set; }
        [ForeignKey(nameof(Company))]
        [InverseProperty(nameof(Models.Company.OpportunityCompanyNavigations))]
        public virtual Company CompanyNavigation { get; set; }
        [ForeignKey(nameof(Contact))]
        [InverseProperty(nameof(Models.Contact.Opportunities))]
        public virtual Contact ContactNavigation { get; set; }
        /// <summary>
        /// Company, Supplier and LostTo all point at Company; each names its own inverse collection
        /// on Company, without which EF could not tell the three relationships apart.
        /// </summary>
        [ForeignKey(nameof(Supplier))]
        [InverseProperty(nameof(Models.Company.OpportunitySupplierNavigations))]
        public virtual Company SupplierNavigation { get; set; }
        /// <summary>
        /// The foreign key here is the string Currency column, not a Guid like the other
        /// references.
        /// </summary>
        [ForeignKey(nameof(Currency))]
        [InverseProperty(nameof(Models.Currency.Opportunities))]
        public virtual Currency CurrencyNavigation { get; set; }
        [ForeignKey(nameof(KAM))]
        [InverseProperty(nameof(Models.Employee.Opportunities))]
        public virtual Employee KAMNavigation { get; set; }
        [ForeignKey(nameof(LostTo))]
        [InverseProperty(nameof(Models.Company.OpportunityLostToNavigations))]
        public virtual Company LostToNavigation { get; set; }
        [ForeignKey(nameof(Project))]
        [InverseProperty(nameof(Models.Project.Opportunities))]
        public virtual Project ProjectNavigation { get; set; }
        [ForeignKey(nameof(SalesStage))]
        [InverseProperty(nameof(Models.SalesModelStage.Opportunities))]
        public virtual SalesModelStage SalesStageNavigation { get; set; }
        /// <summary>
        /// Collections are filled by EF only when the children are loaded, for example through
        /// Include; otherwise they stay as the empty sets set in the constructor.
        /// </summary>
        [InverseProperty(nameof(ActTask.OpportunityNavigation))]
        public virtual ICollection<ActTask> ActTasks { get; set; }
        [InverseProperty(nameof(Activity.OpportunityNavigation))]
        public virtual ICollection<Activity> Activities { get; set; }
        [InverseProperty(nameof(InfoTag.OpportunityNavigation))]
        public virtual ICollection<InfoTag> InfoTags { get; set; }
        [InverseProperty(nameof(OpportunityLine.OpportunityNavigation))]
        public virtual ICollection<OpportunityLine> OpportunityLines { get; set; }
        [InverseProperty(nameof(OpportunityQQ.OpportunityNavigation))]
        public virtual ICollection<OpportunityQQ> OpportunityQQs { get; set; }
        [InverseProperty(nameof(Quote.OpportunityNavigation))]
        public virtual ICollection<Quote> Quotes { get; set; }
    }
}
