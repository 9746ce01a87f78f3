/*
 * Entity mapped to crm.Company: an organisation record with a main address, a separate finance
 * address, registration and accounting keys, relationship classifications, a responsible employee
 * and an optional parent company. Each scalar key column such as Country, KAM or ParentCompany
 * pairs with a navigation property through ForeignKey. InverseProperty names the matching
 * collection on the other entity, so Entity Framework knows which link feeds which collection when
 * a type is reached by several links. The constructor fills every collection with an empty
 * HashSet, so children can be added to a new company without null checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("Company", Schema = "crm")]
    public class Company
    {
        public Company()
        {
            ActTasks = new HashSet<ActTask>();
            Activities = new HashSet<Activity>();
            ActivityParties = new HashSet<ActivityParty>();
            Contacts = new HashSet<Contact>();
            InfoTags = new HashSet<InfoTag>();
            Leads = new HashSet<Lead>();
            OpportunityCompanyNavigations = new HashSet<Opportunity>();
            OpportunityLostToNavigations = new HashSet<Opportunity>();
            OpportunitySupplierNavigations = new HashSet<Opportunity>();
            Pricelists = new HashSet<Pricelist>();
            ProjectParts = new HashSet<ProjectPart>();
            Projects = new HashSet<Project>();
            SalesBudgets = new HashSet<SalesBudget>();
        }

        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(256)]
        public string Name { get; set; }
        [StringLength(256)]
        public string Department { get; set; }
        [StringLength(256)]
        public string Street { get; set; }
        [StringLength(12)]
        public string Zip { get; set; }
        [StringLength(80)]
        public string City { get; set; }
        [StringLength(80)]
        public string State { get; set; }
        /// <summary>
        /// Three-character code that is also the foreign key for CountryNavigation, so a non-null
        /// value must match a Country key.
        /// </summary>
        [StringLength(3)]
        public string Country { get; set; }
        [StringLength(20)]
        public string Phone { get; set; }
        [StringLength(20)]
        public string Fax { get; set; }
        [StringLength(256)]
        public string Mail { get; set; }
        [StringLength(256)]
        public string Web { get; set; }
        [StringLength(20)]
        public string VAT { get; set; }
        [StringLength(20)]
        public string PNo { get; set; }
        [StringLength(50)]
        public string FinanceKey { get; set; }
        [StringLength(50)]
        public string OtherKey { get; set; }
        [StringLength(256)]
        public string FinanceDepartment { get; set; }
        [StringLength(256)]
        public string FinanceStreet { get; set; }
        [StringLength(12)]
        public string FinanceZip { get; set; }
        [StringLength(80)]
        public string FinanceCity { get; set; }
        /// <summary>
        /// Second key into Country. The two distinct InverseProperty names keep the main and
        /// finance country links from merging into one relationship.
        /// </summary>
        [StringLength(3)]
        public string FinanceCountry { get; set; }
        [StringLength(20)]
        public string FinancePhone { get; set; }
        [StringLength(256)]
        public string FinanceMail { get; set; }
        /// <summary>
        /// Nullable Guid of the responsible employee, read through KAMNavigation, and the inverse
        /// of Employee.Companies.
        /// </summary>
        public Guid? KAM { get; set; }
        /// <summary>
        /// Two independent links to Relation, each with its own inverse collection on Relation.
        /// </summary>
        public Guid? RelationPrim { get; set; }
        public Guid? RelationSec { get; set; }
        /// <summary>
        /// Self-reference. ParentCompanyNavigation names no inverse, so Company carries no
        /// collection of its child companies.
        /// </summary>
        public Guid? ParentCompany { get; set; }
        /// <summary>
        /// Bare Guid column with no navigation property in this class.
        /// </summary>
        public Guid? Leadsource { get; set; }
        public bool AdProtection { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Audit columns are free strings of up to 256 characters, not links to Employee, and
        /// nothing in this class fills them.
        /// </summary>
        [StringLength(256)]
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        [StringLength(256)]
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }

        [ForeignKey(nameof(Country))]
        [InverseProperty(nameof(Models.Country.CompanyCountryNavigations))]
        public virtual Country CountryNavigation { get; set; }
        [ForeignKey(nameof(FinanceCountry))]
        [InverseProperty(nameof(Models.Country.CompanyFinanceCountryNavigations))]
        public virtual Country FinanceCountryNavigation { get; set; }
        [ForeignKey(nameof(KAM))]
        [InverseProperty(nameof(Employee.Companies))]
        public virtual Employee KAMNavigation { get; set; }
        [ForeignKey(nameof(ParentCompany))]
        public virtual Company ParentCompanyNavigation { get; set; }
        [ForeignKey(nameof(RelationPrim))]
        [InverseProperty(nameof(Relation.CompanyRelationPrimNavigations))]
        public virtual Relation RelationPrimNavigation { get; set; }
        [ForeignKey(nameof(RelationSec))]
        [InverseProperty(nameof(Relation.CompanyRelationSecNavigations))]
        public virtual Relation RelationSecNavigation { get; set; }

        [InverseProperty(nameof(ActTask.CompanyNavigation))]
        public virtual ICollection<ActTask> ActTasks { get; set; }
        [InverseProperty(nameof(Activity.CompanyNavigation))]
        public virtual ICollection<Activity> Activities { get; set; }
        [InverseProperty(nameof(ActivityParty.CompanyNavigation))]
        public virtual ICollection<ActivityParty> ActivityParties { get; set; }
        [InverseProperty(nameof(Contact.EmployingCompanyNavigation))]
        public virtual ICollection<Contact> Contacts { get; set; }
        [InverseProperty(nameof(InfoTag.CompanyNavigation))]
        public virtual ICollection<InfoTag> InfoTags { get; set; }
        /// <summary>
        /// Lead's side of this link is the property named company, as it stands.
        /// </summary>
        [InverseProperty(nameof(Lead.company))]
        public virtual ICollection<Lead> Leads { get; set; }
        /// <summary>
        /// Three Opportunity collections, one for each Company key on Opportunity: the company the
        /// opportunity is for, the company it was lost to and the supplier. Each InverseProperty
        /// picks which key fills which collection.
        /// </summary>
        [InverseProperty(nameof(Opportunity.CompanyNavigation))]
        public virtual ICollection<Opportunity> OpportunityCompanyNavigations { get; set; }
        [InverseProperty(nameof(Opportunity.LostToNavigation))]
        public virtual ICollection<Opportunity> OpportunityLostToNavigations { get; set; }
        [InverseProperty(nameof(Opportunity.SupplierNavigation))]
        public virtual ICollection<Opportunity> OpportunitySupplierNavigations { get; set; }
        [InverseProperty(nameof(Pricelist.CompanyNavigation))]
        public virtual ICollection<Pricelist> Pricelists { get; set; }
        [InverseProperty(nameof(ProjectPart.CompanyNavigation))]
        public virtual ICollection<ProjectPart> ProjectParts { get; set; }
        [InverseProperty(nameof(Project.CompanyNavigation))]
        public virtual ICollection<Project> Projects { get; set; }
        [InverseProperty(nameof(SalesBudget.CompanyNavigation))]
        public virtual ICollection<SalesBudget> SalesBudgets { get; set; }
    }
}
