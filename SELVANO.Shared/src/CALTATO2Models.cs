/*
 * Declares the data classes behind the crm schema. Most are Entity Framework Core entities whose
 * table, key, length, column-type and relationship rules come from data annotations rather than
 * code. A few plain classes without a Table attribute hold counts, forecast rows and search
 * results. Field.GetUdefValues is the only method with logic: it reads user-defined values off any
 * object by reflection, driven by a list of CustomFields entries. Employee is the hub: most other
 * entities point at it through foreign keys, and its navigation collections pair with those keys
 * through InverseProperty names that must match exactly.
 */
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Spinner;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;
using SELVANO.Shared.Resources;
using System.Diagnostics;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Syncfusion.Blazor.Internal;
using System.Data;
using Syncfusion.Blazor.Charts;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Maps to crm.Employee and is keyed by a Guid ID. Renaming any navigation here breaks the
    /// InverseProperty strings on the other side of each relationship.
    /// </summary>
    [Table("Employee", Schema = "crm")]
    public class Employee
    {
        /// <summary>
        /// Fills most navigation collections with empty HashSets, so a newly built Employee can be
        /// added to without null checks. Employees, Teams, ActivityLevels, ActivityOnCompanies,
        /// LeadActivityLevels, ContactActivityLevels, both CRMMessage collections and Rollings are
        /// not set here and start null on a new instance.
        /// </summary>
        public Employee()
        {
            ActTaskAssignedToNavigations = new HashSet<ActTask>();
            ActTaskOwnerNavigations = new HashSet<ActTask>();
            Activities = new HashSet<Activity>();
            ActivityParties = new HashSet<ActivityParty>();
            CampaignTargets = new HashSet<CampaignTarget>();
            Campaigns = new HashSet<Campaign>();
            Companies = new HashSet<Company>();
            CompanyTeams = new HashSet<CompanyTeam>();
            ContactTeams = new HashSet<ContactTeam>();
            Contacts = new HashSet<Contact>();
            KpiResults = new HashSet<KpiResult>();
            Leads = new HashSet<Lead>();
            EmployeeTeamEmployeeNavigations = new HashSet<EmployeeTeam>();
            EmployeeTeamTeamNavigations = new HashSet<EmployeeTeam>();
            InverseManagerNavigation = new HashSet<Employee>();
            Opportunities = new HashSet<Opportunity>();
            ProjectParts = new HashSet<ProjectPart>();
            ProjectTeams = new HashSet<ProjectTeam>();
            Projects = new HashSet<Project>();
            Quotes = new HashSet<Quote>();
            SalesBudgets = new HashSet<SalesBudget>();
        }

        [Key]
        public Guid ID { get; set; }

        /// <summary>
        /// Validation messages for these attributes are looked up by resource name in SharedRes, so
        /// the RequiredError and LengthError keys must exist there. Both name parts are capped at
        /// 80 characters.
        /// </summary>
        [Required(ErrorMessageResourceName = "RequiredError", ErrorMessageResourceType = typeof(SharedRes))]
        [StringLength(80, ErrorMessageResourceName = "LengthError", ErrorMessageResourceType = typeof(SharedRes))]
        public string FirstNames { get; set; }

        [Required(ErrorMessageResourceName = "RequiredError", ErrorMessageResourceType = typeof(SharedRes))]
        [StringLength(80, ErrorMessageResourceName = "LengthError", ErrorMessageResourceType = typeof(SharedRes))]
        public string LastNames { get; set; }

        /// <summary>
        /// FullName is stored as its own column, and nothing in this class builds it from
        /// FirstNames and LastNames. Like the other 256-length fields here, it uses the default
        /// validation message rather than a SharedRes one.
        /// </summary>
        [StringLength(256)]
        public string FullName { get; set; }
        [StringLength(256)]
        public string JobTitle { get; set; }
        [StringLength(256)]
        public string Mail1 { get; set; }
        [StringLength(256)]
        public string Mail2 { get; set; }
        public bool HasBudget { get; set; }

        /// <summary>
        /// The three phone columns are capped at 20 characters and report violations through the
        /// SharedRes LengthError message.
        /// </summary>
        [StringLength(20, ErrorMessageResourceName = "LengthError", ErrorMessageResourceType = typeof(SharedRes))]
        public string PhoneMobile { get; set; }

        [StringLength(20, ErrorMessageResourceName = "LengthError", ErrorMessageResourceType = typeof(SharedRes))]
        public string PhoneDirect { get; set; }

        [StringLength(20, ErrorMessageResourceName = "LengthError", ErrorMessageResourceType = typeof(SharedRes))]
        public string PhoneHome { get; set; }

        [StringLength(256)]
        public string NormalizedUserName { get; set; }

        /// <summary>
        /// These nullable keys back the BusinessUnit, Manager and EmployeeRole navigations below;
        /// null means the employee has no link of that kind.
        /// </summary>
        public Guid? BusinessUnit { get; set; }
        public bool IsUser { get; set; }
        public bool IsExternal { get; set; }
        public bool IsVisible { get; set; }
        public bool IsTeam { get; set; }
        public Guid? Manager { get; set; }
        public int? EmployeeRole { get; set; }

        [ForeignKey("EmployeeRole")]
        [InverseProperty("Employees")]
        public virtual EmployeeRole EmployeeRoleNavigation { get; set; }
        [ForeignKey("BusinessUnit")]
        [InverseProperty("Employees")]
        public virtual BusinessUnit BusinessUnitNavigation { get; set; }
        /// <summary>
        /// Points an employee at another Employee row through Manager, and pairs with
        /// InverseManagerNavigation, which lists everyone whose Manager is this employee.
        /// </summary>
        [ForeignKey("Manager")]
        [InverseProperty("InverseManagerNavigation")]
        public virtual Employee ManagerNavigation { get; set; }

        /// <summary>
        /// Single references rather than collections; each pairs with an EmployeeNavigation
        /// property on the other entity, so at most one row per employee is expected there.
        /// </summary>
        [InverseProperty("EmployeeNavigation")]
        public virtual Sidebar Sidebar { get; set; }

        [InverseProperty("EmployeeNavigation")]
        public virtual SettingsEmployee SettingsEmployees { get; set; }

        /// <summary>
        /// Two collections of the same ActTask type are kept apart only by their InverseProperty
        /// names, AssignedToNavigation and OwnerNavigation. Without them EF could not tell which
        /// foreign key each collection follows.
        /// </summary>
        [InverseProperty("AssignedToNavigation")]
        public virtual ICollection<ActTask> ActTaskAssignedToNavigations { get; set; }
        [InverseProperty("OwnerNavigation")]
        public virtual ICollection<ActTask> ActTaskOwnerNavigations { get; set; }
        [InverseProperty("OwnerNavigation")]
        public virtual ICollection<Activity> Activities { get; set; }
        [InverseProperty("EmployeeNavigation")]
        public virtual ICollection<ActivityParty> ActivityParties { get; set; }
        [InverseProperty("ActionOwnerNavigation")]
        public virtual ICollection<CampaignTarget> CampaignTargets { get; set; }
        [InverseProperty("OwnerNavigation")]
        public virtual ICollection<Campaign> Campaigns { get; set; }
        [InverseProperty("KAMNavigation")]
        public virtual ICollection<Company> Companies { get; set; }
        [InverseProperty("EmployeeNavigation")]
        public virtual ICollection<CompanyTeam> CompanyTeams { get; set; }
        [InverseProperty("EmployeeNavigation")]
        public virtual ICollection<ContactTeam> ContactTeams { get; set; }
        [InverseProperty("KAMNavigation")]
        public virtual ICollection<Contact> Contacts { get; set; }
        /// <summary>
        /// The same EmployeeTeam row can appear in both collections: in one through its Employee
        /// column and in the other through its Team column.
        /// </summary>
        [InverseProperty("EmployeeNavigation")]
        public virtual ICollection<EmployeeTeam> EmployeeTeamEmployeeNavigations { get; set; }
        [InverseProperty("TeamNavigation")]
        public virtual ICollection<EmployeeTeam> EmployeeTeamTeamNavigations { get; set; }
        [InverseProperty("ManagerNavigation")]
        public virtual ICollection<Employee> InverseManagerNavigation { get; set; }
        [InverseProperty("KAMNavigation")]
        public virtual ICollection<Opportunity> Opportunities { get; set; }
        [InverseProperty("OwnerNavigation")]
        public virtual ICollection<ProjectPart> ProjectParts { get; set; }
        [InverseProperty("EmployeeNavigation")]
        public virtual ICollection<ProjectTeam> ProjectTeams { get; set; }
        [InverseProperty("KAMNavigation")]
        public virtual ICollection<Project> Projects { get; set; }
        [InverseProperty("OwnerNavigation")]
        public virtual ICollection<Quote> Quotes { get; set; }
        [InverseProperty("OwnerNavigation")]
        public virtual ICollection<SalesBudget> SalesBudgets { get; set; }

        /// <summary>
        /// Employees and Teams name each other as inverses, making them the two sides of one
        /// Employee-to-Employee relationship.
        /// </summary>
        [ForeignKey("Team")]
        [InverseProperty("Teams")]
        public virtual ICollection<Employee> Employees { get; set; }

        [ForeignKey("Employee")]
        [InverseProperty("Employees")]
        public virtual ICollection<Employee> Teams { get; set; }

        /// <summary>
        /// Leads and KpiResults carry no InverseProperty, so EF has to match them to their inverse
        /// by convention.
        /// </summary>
        public virtual ICollection<Lead> Leads { get; set; }
        public virtual ICollection<KpiResult> KpiResults { get; set; }
        [InverseProperty("EmployeeNavigation")]
        public virtual ICollection<ActivityLevel> ActivityLevels { get; set; }
        [InverseProperty("EmployeeNavigation")]
        public virtual ICollection<ActivityOnCompany> ActivityOnCompanies { get; set; }
        [InverseProperty("EmployeeNavigation")]
        public virtual ICollection<LeadActivityLevel> LeadActivityLevels { get; set; }
        [InverseProperty("EmployeeNavigation")]
        public virtual ICollection<ContactActivityLevel> ContactActivityLevels { get; set; }
        /// <summary>
        /// Messages are split by direction, with RecipientNavigation and SenderNavigation both
        /// pointing back at Employee.
        /// </summary>
        [InverseProperty("RecipientNavigation")]
        public virtual ICollection<CRMMessage> CRMMessageRecipientNavigations { get; set; }
        [InverseProperty("SenderNavigation")]
        public virtual ICollection<CRMMessage> CRMMessageSenderNavigations { get; set; }
        [InverseProperty("EmployeeNavigation")]
        public virtual ICollection<Rolling> Rollings { get; set; }
    }

    /// <summary>
    /// Holds integer counters only and has no table mapping. Every value starts at zero until a
    /// caller assigns it.
    /// </summary>
    public class EmployeeChangeCount
    {
        public int NoOpenAct { get; set; }
        public int NoOpenActPart { get; set; }
        public int NoOpenCamp { get; set; }
        public int NoCompanies { get; set; }
        public int NoCompanyTeams { get; set; }
        public int NoContacts { get; set; }
        public int NoContactTeams { get; set; }
        public int NoOpportunities { get; set; }
        public int NoOpenLeads { get; set; }
        public int NoProjects { get; set; }
        public int NoContracts { get; set; }
    }

    /// <summary>
    /// Maps to crm.EmployeeRole with an int key, unlike the Guid keys used by Employee.
    /// </summary>
    [Table("EmployeeRole", Schema = "crm")]
    public class EmployeeRole
    {
        public EmployeeRole()
        {
            Employees = new HashSet<Employee>();
            KpiRules = new HashSet<KpiRule>();
        }

        [Key]
        public int ID { get; set; }
        /// <summary>
        /// RoleName is required and limited to 50 characters, using the default validation messages
        /// rather than SharedRes ones.
        /// </summary>
        [Required]
        [StringLength(50)]
        public string RoleName { get; set; }

        [InverseProperty("EmployeeRoleNavigation")]
        public virtual ICollection<Employee> Employees { get; set; }
        /// <summary>
        /// KpiRules attach to a role through the KpiRule property ProfileNavigation, not through a
        /// property named after the role.
        /// </summary>
        [InverseProperty("ProfileNavigation")]
        public virtual ICollection<KpiRule> KpiRules { get; set; }
    }

    /// <summary>
    /// Links two Employee rows: Team and Employee both carry Key, and both navigations below point
    /// to Employee.
    /// </summary>
    [Table("EmployeeTeam", Schema = "crm")]
    public class EmployeeTeam
    {
        [Key]
        public Guid Team { get; set; }

        [Key]
        public Guid Employee { get; set; }

        [ForeignKey("Employee")]
        [InverseProperty("EmployeeTeamEmployeeNavigations")]
        public virtual Employee EmployeeNavigation { get; set; }

        [ForeignKey("Team")]
        [InverseProperty("EmployeeTeamTeamNavigations")]
        public virtual Employee TeamNavigation { get; set; }
    }

    /// <summary>
    /// Holds settings as one row per int ID, and nothing here limits the table to a single row.
    /// </summary>
    [Table("ExchangeGlobalSettings", Schema = "crm")]
    public class ExchangeGlobalSetting
    {
        [Key]
        public int ID { get; set; }
        public bool ExchangeUse { get; set; }
        /// <summary>
        /// Unicode(false) maps each of these strings to a non-Unicode varchar(255) column, so
        /// characters outside the database code page may not round-trip.
        /// </summary>
        [StringLength(255)]
        [Unicode(false)]
        public string ExchangeUser { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string ExchangePW { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string ExchangeEnterPW { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string ExchangeUrl { get; set; }
        /// <summary>
        /// Plain boolean switches; a new instance starts with all of them false.
        /// </summary>
        public bool ExchangeAutoSyncMails { get; set; }
        public bool ExchangeSaveAttachments { get; set; }
        public bool ExchangeSaveMailAsDocument { get; set; }
        public bool ExchangeDefaultAutoSyncCalendar { get; set; }
        public bool ExchangeSyncAppointmentBody { get; set; }
        public bool ExchangeSyncAppointmentsAsSingeUser { get; set; }
        /// <summary>
        /// Each Enter and non-Enter pair is stored as two independent columns, and this class does
        /// not copy one to the other.
        /// </summary>
        [StringLength(255)]
        [Unicode(false)]
        public string AppIdEnter { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string AppId { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string AppSecretEnter { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string AppSecret { get; set; }
        [StringLength(255)]
        [Unicode(false)]
        public string Tenant { get; set; }
    }

    /// <summary>
    /// Carries one user-defined value, with a separate nullable slot for each supported kind. At
    /// most one slot is filled, depending on UdefFieldType.
    /// </summary>
    public class Field
    {
        public string UdefName { get; set; }
        public string UdefFieldType { get; set; }
        public int? UdefValueInt { get; set; }
        public string UdefValueString { get; set; }
        public double? UdefValueFloat { get; set; }
        public DateTime? UdefValueDateTime { get; set; }


        /// <summary>
        /// Builds one Field per CustomFields entry, in list order, reading each value from a public
        /// property of entity's runtime type. It uses nothing from the instance it is called on.
        /// For example, an entry with FieldName "Size" and FieldType "Int2", where entity.Int2
        /// holds 5, yields UdefName "Size", UdefFieldType "Int2" and UdefValueInt 5.
        /// </summary>
        public List<Field> GetUdefValues<T>(T entity, List<CustomFields> CompanyCustomFields)
        {
            List<Field> _UdefFields = new List<Field>();

            // If either argument is null, the result is an empty list rather than null.
            if (entity != null && CompanyCustomFields != null)
            {
                foreach (CustomFields customField in CompanyCustomFields)
                {
                    // Name and type are copied even when no value is found later, so callers still
                    // get a row for every configured field.
                    Field _UdefField = new Field();

                    _UdefField.UdefName = customField.FieldName;
                    _UdefField.UdefFieldType = customField.FieldType;

                    // The property is looked up by FieldType, not FieldName, with the
                    // case-sensitive public-property search of GetProperty. A null FieldType makes
                    // GetProperty throw.
                    var val = entity.GetType().GetProperty(customField.FieldType);

                    // If entity has no property of that name, the Field keeps only its name and
                    // type.
                    if (val != null)
                    {
                        var valValue = val.GetValue(entity);

                        // A null property value leaves all value slots null.
                        if (valValue != null)
                        {
                            // Checks the FieldType prefix, which is case-sensitive, so "string1"
                            // fills nothing. The checks are separate ifs, and a type matching none
                            // of the four prefixes leaves every slot null.
                            if (customField.FieldType.StartsWith("String"))
                            {
                                _UdefField.UdefValueString = valValue?.ToString();
                            }
                            if (customField.FieldType.StartsWith("Int"))
                            {
                                // The as-conversion only succeeds for a boxed int; a boxed long,
                                // short or string gives null instead of throwing.
                                _UdefField.UdefValueInt = valValue as int?;
                            }
                            if (customField.FieldType.StartsWith("Float"))
                            {
                                // Only a boxed double survives this conversion; float or decimal
                                // properties end up null.
                                _UdefField.UdefValueFloat = valValue as double?;
                            }
                            if (customField.FieldType.StartsWith("Datetime"))
                            {
                                _UdefField.UdefValueDateTime = valValue as DateTime?;
                            }
                        }
                    }

                    // Added whether or not a value was read, so the result always has as many
                    // items as CompanyCustomFields.
                    _UdefFields.Add(_UdefField);
                }
            }

            return _UdefFields;
        }
    }

    /// <summary>
    /// Maps to crm.FileImport with an int key. Each row holds an uploaded file together with its
    /// import options and status columns.
    /// </summary>
    [Table("FileImport", Schema = "crm")]
    public class FileImport
    {
        [Key]
        public int ID { get; set; }
        [StringLength(256)]
        public string UserID { get; set; }
        /// <summary>
        /// Column type datetime overrides the provider default for these timestamps; all three are
        /// nullable.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? UploadTime { get; set; }
        /// <summary>
        /// InputType is required and limited to 12 non-Unicode characters.
        /// </summary>
        [Required]
        [StringLength(12)]
        [Unicode(false)]
        public string InputType { get; set; }
        public bool AllowInsert { get; set; }
        public bool AllowUpdate { get; set; }
        [StringLength(50)]
        [Unicode(false)]
        public string UniqueTypeCompany { get; set; }
        [StringLength(50)]
        [Unicode(false)]
        public string UniqueTypeContact { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? StartTime { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? FinishTime { get; set; }
        [Required]
        [StringLength(255)]
        public string FileName { get; set; }
        /// <summary>
        /// Input and Output are stored whole as binary columns on the same row, so loading the
        /// entity loads both payloads unless the query projects them away.
        /// </summary>
        public byte[] Input { get; set; }
        public byte[] Output { get; set; }
        /// <summary>
        /// Taken, Progress and Success are plain columns; nothing in this class sets or checks
        /// them.
        /// </summary>
        public bool Taken { get; set; }
        public int? Progress { get; set; }
        public bool Success { get; set; }
        [StringLength(255)]
        public string Comments { get; set; }
        /// <summary>
        /// Four independent flags, so any combination, including none, can be stored.
        /// </summary>
        public bool TableCompany { get; set; }
        public bool TableContact { get; set; }
        public bool TableCompanyInfotag { get; set; }
        public bool TableContactInfotag { get; set; }
    }

    /// <summary>
    /// Maps to crm.FinanceItem and declares named non-unique indexes on DebtorNumber and
    /// InvoiceDate.
    /// </summary>
    [Table("FinanceItem", Schema = "crm")]
    [Index(nameof(DebtorNumber), Name = "IX_FinanceItem_DebtorNumber")]
    [Index(nameof(InvoiceDate), Name = "IX_FinanceItem_InvoiceDate")]
    public class FinanceItem
    {
        public FinanceItem()
        {
            FinanceItemLines = new HashSet<FinanceItemLine>();
        }

        /// <summary>
        /// The key is a string of up to 36 characters, not a Guid, and
        /// FinanceItemLine.FinanceItemNumber must match it.
        /// </summary>
        [Key]
        [StringLength(36)]
        public string Number { get; set; }
        [StringLength(50)]
        public string DebtorNumber { get; set; }
        [StringLength(256)]
        public string DebtorName { get; set; }
        [StringLength(256)]
        public string Heading { get; set; }
        [StringLength(256)]
        public string Attention { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? InvoiceDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DueDate { get; set; }
        [StringLength(50)]
        public string Currency { get; set; }
        public bool? IsVatIncluded { get; set; }
        /// <summary>
        /// Amounts use the money column type and are nullable, so a missing amount is null rather
        /// than zero.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal? NetAmount { get; set; }
        [Column(TypeName = "money")]
        public decimal? VatAmount { get; set; }
        [Column(TypeName = "money")]
        public decimal? GrossAmount { get; set; }
        [Column(TypeName = "money")]
        public decimal? Remainder { get; set; }
        [StringLength(256)]
        public string TextLine1 { get; set; }
        [StringLength(256)]
        public string TextLine2 { get; set; }
        [StringLength(256)]
        public string OurReference { get; set; }
        [StringLength(256)]
        public string YourReference { get; set; }
        [StringLength(255)]
        public string Aux { get; set; }
        /// <summary>
        /// Stage is not nullable and defaults to 0 on a new instance.
        /// </summary>
        public int Stage { get; set; }

        [InverseProperty("FinanceItemNumberNavigation")]
        public virtual ICollection<FinanceItemLine> FinanceItemLines { get; set; }
    }

    /// <summary>
    /// Maps to crm.FinanceItemLine, one row per line of a FinanceItem.
    /// </summary>
    [Table("FinanceItemLine", Schema = "crm")]
    public class FinanceItemLine
    {
        /// <summary>
        /// FinanceItemNumber and LineNumber both carry Key, so a line is identified by its parent
        /// number together with its line number.
        /// </summary>
        [Key]
        [StringLength(36)]
        public string FinanceItemNumber { get; set; }
        [Key]
        public int LineNumber { get; set; }
        [StringLength(36)]
        public string ProductNumber { get; set; }
        /// <summary>
        /// Product is capped at 246 characters, while the neighbouring text columns allow 256.
        /// </summary>
        [StringLength(246)]
        public string Product { get; set; }
        /// <summary>
        /// Quantity and DiscountAsPercent use decimal(18, 4), keeping four decimal places, while
        /// money columns are used for the amounts.
        /// </summary>
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? Quantity { get; set; }
        [StringLength(50)]
        public string UnitName { get; set; }
        [Column(TypeName = "money")]
        public decimal? UnitNetPrice { get; set; }
        [Column(TypeName = "money")]
        public decimal? TotalNetAmount { get; set; }
        [Column(TypeName = "money")]
        public decimal? Discount { get; set; }
        [Column(TypeName = "decimal(18, 4)")]
        public decimal? DiscountAsPercent { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DeliveryDate { get; set; }
        [StringLength(256)]
        public string Department { get; set; }
        [StringLength(256)]
        public string Description { get; set; }
        [StringLength(256)]
        public string Aux { get; set; }

        /// <summary>
        /// Ties each line back to its parent through FinanceItemNumber, pairing with
        /// FinanceItem.FinanceItemLines.
        /// </summary>
        [ForeignKey("FinanceItemNumber")]
        [InverseProperty("FinanceItemLines")]
        public virtual FinanceItem FinanceItemNumberNavigation { get; set; }
    }

    /// <summary>
    /// Maps to crm.FinanceKeyFigures with one row per debtor number and no declared relationship to
    /// FinanceItem.
    /// </summary>
    [Table("FinanceKeyFigures", Schema = "crm")]
    public class FinanceKeyFigures
    {
        /// <summary>
        /// The key is varchar(50), while FinanceItem.DebtorNumber has the same length but no
        /// Unicode(false), so the two columns differ in type.
        /// </summary>
        [Key]
        [StringLength(50)]
        [Unicode(false)]
        public string DebtorNumber { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountLY { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountLYTD { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountYTD { get; set; }
        /// <summary>
        /// Twelve separate nullable money columns, Month1 to Month12, rather than a child table.
        /// </summary>
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth1 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth2 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth3 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth4 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth5 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth6 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth7 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth8 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth9 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth10 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth11 { get; set; }
        [Column(TypeName = "money")]
        public decimal? NetAmountMonth12 { get; set; }
        [Column(TypeName = "money")]
        public decimal? AmountOutstanding { get; set; }
        [Column(TypeName = "money")]
        public decimal? AmountOverdue { get; set; }
    }

    /// <summary>
    /// Has no table mapping; Key on Month marks the identifying member of a row.
    /// </summary>
    public class Forecast12Item
    {
        [Key]
        public int Month { get; set; }
        public string sMonth { get; set; }
        /// <summary>
        /// The per-month values are nullable, but the four Accum totals are not and start at 0 on a
        /// new instance.
        /// </summary>
        public decimal? Booked { get; set; }
        public decimal? Unweighted { get; set; }
        public decimal? Weighted { get; set; }
        public decimal? Budget { get; set; }
        public decimal UnweightedAccum { get; set; }
        public decimal WeightedAccum { get; set; }
        public decimal BookedAccum { get; set; }
        public decimal BudgetAccum { get; set; }
        public string fType { get; set; }
    }

    /// <summary>
    /// Plain result row with an ID, a type label, result text and an optional date.
    /// </summary>
    public class FullTextSearchResult
    {
        public Guid ID { get; set; }
        public string Type { get; set; }
        public string Result { get; set; }
        public DateTime? Date { get; set; }
    }


    /// <summary>
    /// Maps to crm.GDPR with a Guid key.
    /// </summary>
    [Table("GDPR", Schema = "crm")]
    public class GDPR
    {
        [Key]
        public Guid ID { get; set; }
        /// <summary>
        /// ItemID and ItemType form a loose reference with no foreign key, so the database does not
        /// check that the referenced row exists.
        /// </summary>
        public Guid ItemID { get; set; }
        public int ItemType { get; set; }

        /// <summary>
        /// CreatedOn and ChangedOn are non-nullable datetime columns, and CreatedBy and ChangedBy
        /// are required, so a row cannot be saved without all four.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime CreatedOn { get; set; }

        [Required]
        [StringLength(256)]
        public string CreatedBy { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime ChangedOn { get; set; }

        [Required]
        [StringLength(256)]
        public string ChangedBy { get; set; }

        public string LogText { get; set; }

        [StringLength(255)]
        public string Name { get; set; }

        /// <summary>
        /// Emails is a single varchar(1000) column, not a child table.
        /// </summary>
        [StringLength(1000)]
        [Unicode(false)]
        public string Emails { get; set; }
    }
}
