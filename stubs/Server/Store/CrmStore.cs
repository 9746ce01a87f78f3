// Stand-in for the CRM server's database: an EF Core InMemory store of the shared models the client exchanges.
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Store
{
    /// <summary>
    /// One set for each stored model the client reads or writes. Keys and navigations come from the
    /// models' own attributes; only the composite keys are configured here.
    /// </summary>
    public partial class CrmStore : DbContext
    {
        public CrmStore(DbContextOptions<CrmStore> options) : base(options)
        {
        }

        public DbSet<Activity> Activities { get; set; }
        public DbSet<ActivityCategory> ActivityCategories { get; set; }
        public DbSet<ActivityParty> ActivityParties { get; set; }
        public DbSet<ActTaskCategory> ActTaskCategories { get; set; }
        public DbSet<AspNetRole> AspNetRoles { get; set; }
        public DbSet<AspNetUser> AspNetUsers { get; set; }
        public DbSet<AspNetUserRole> AspNetUserRoles { get; set; }
        public DbSet<BCInvoice> BCInvoices { get; set; }
        public DbSet<BCInvoiceLine> BCInvoiceLines { get; set; }
        public DbSet<BusinessUnit> BusinessUnits { get; set; }
        public DbSet<Campaign> Campaigns { get; set; }
        public DbSet<CampaignAcceptReason> CampaignAcceptReasons { get; set; }
        public DbSet<CampaignRejectReason> CampaignRejectReasons { get; set; }
        public DbSet<CampaignTarget> CampaignTargets { get; set; }
        public DbSet<CampaignTargetStatus> CampaignTargetStatuses { get; set; }
        public DbSet<CmdEcon> CmdEcons { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<CompanyNace> CompanyNaces { get; set; }
        public DbSet<CompanyUdef> CompanyUdefs { get; set; }
        public DbSet<Contact> Contacts { get; set; }
        public DbSet<ContactSync> ContactSyncs { get; set; }
        public DbSet<ContactUdef> ContactUdefs { get; set; }
        public DbSet<Contract> Contracts { get; set; }
        public DbSet<ContractUdef> ContractUdefs { get; set; }
        public DbSet<Country> Countries { get; set; }
        public DbSet<CrmModule> Modules { get; set; }
        public DbSet<Currency> Currencies { get; set; }
        public DbSet<CustomFields> CustomFields { get; set; }
        public DbSet<CustomLabels> CustomLabels { get; set; }
        public DbSet<CustomLists> CustomLists { get; set; }
        public DbSet<CustomTabs> CustomTabs { get; set; }
        public DbSet<CVRSegment> CVRSegments { get; set; }
        // The company register's tables (its stand-in's data): companies, their participants and trades.
        public DbSet<cvrVirksomhed> CvrVirksomheder { get; set; }
        public DbSet<cvrDeltager> CvrDeltagere { get; set; }
        public DbSet<cvrBranche> CvrBrancher { get; set; }
        public DbSet<DashActivityLevel> DashActivityLevels { get; set; }
        public DbSet<DashActivityOnCompany> DashActivityOnCompanies { get; set; }
        public DbSet<DashActivityPlannedLevel> DashActivityPlannedLevels { get; set; }
        public DbSet<Dashboard> Dashboards { get; set; }
        public DbSet<DashContactActivityLevel> DashContactActivityLevels { get; set; }
        public DbSet<DashSpeed> DashSpeeds { get; set; }
        public DbSet<DocMsgToMerge> DocMsgToMerges { get; set; }
        public DbSet<DocToMerge> DocToMerges { get; set; }
        public DbSet<Document> Documents { get; set; }
        public DbSet<DocumentStore> DocumentStores { get; set; }
        public DbSet<EconDebtorGroup> EconDebtorGroups { get; set; }
        public DbSet<EconEmployee> EconEmployees { get; set; }
        public DbSet<EconInvoice> EconInvoices { get; set; }
        public DbSet<EconInvoiceLine> EconInvoiceLines { get; set; }
        public DbSet<EconProductGroup> EconProductGroups { get; set; }
        public DbSet<EconSetting> EconSettings { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<EmployeeRole> EmployeeRoles { get; set; }
        public DbSet<EmployeeTeam> EmployeeTeams { get; set; }
        public DbSet<ExchangeGlobalSetting> ExchangeGlobalSettings { get; set; }
        public DbSet<FileImport> FileImports { get; set; }
        public DbSet<History> Histories { get; set; }
        public DbSet<InfoPickActivity> InfoPickActivities { get; set; }
        public DbSet<InfoPickCompany> InfoPickCompanies { get; set; }
        public DbSet<InfoPickContact> InfoPickContacts { get; set; }
        public DbSet<InfoPickOpportunity> InfoPickOpportunities { get; set; }
        public DbSet<InfoPickProject> InfoPickProjects { get; set; }
        public DbSet<InfoTag> InfoTags { get; set; }
        public DbSet<KpiResult> KpiResults { get; set; }
        public DbSet<KpiRule> KpiRules { get; set; }
        public DbSet<KpiTemplate> KpiTemplates { get; set; }
        public DbSet<Lead> Leads { get; set; }
        public DbSet<LeadIncomingMail> LeadIncomingMails { get; set; }
        public DbSet<LeadSource> LeadSources { get; set; }
        public DbSet<MergeTemplate> MergeTemplates { get; set; }
        public DbSet<MergeTemplateCategory> MergeTemplateCategories { get; set; }
        public DbSet<NACELookup> NACELookups { get; set; }
        public DbSet<Opportunity> Opportunities { get; set; }
        public DbSet<OpportunityAcceptReason> OpportunityAcceptReasons { get; set; }
        public DbSet<OpportunityLine> OpportunityLines { get; set; }
        public DbSet<OpportunityQQ> OpportunityQQs { get; set; }
        public DbSet<OpportunityRejectReason> OpportunityRejectReasons { get; set; }
        public DbSet<OpportunityUdef> OpportunityUdefs { get; set; }
        public DbSet<Price> Prices { get; set; }
        public DbSet<Pricelist> Pricelists { get; set; }
        public DbSet<Product> Products { get; set; }
        public DbSet<ProductGroup> ProductGroups { get; set; }
        public DbSet<ProductUdef> ProductUdefs { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<ProjectPart> ProjectParts { get; set; }
        public DbSet<ProjectPartPhase> ProjectPartPhases { get; set; }
        public DbSet<ProjectPartRole> ProjectPartRoles { get; set; }
        public DbSet<ProjectPartUdef> ProjectPartUdefs { get; set; }
        public DbSet<ProjectType> ProjectTypes { get; set; }
        public DbSet<ProjectUdef> ProjectUdefs { get; set; }
        public DbSet<Quote> Quotes { get; set; }
        public DbSet<QuoteLine> QuoteLines { get; set; }
        public DbSet<Relation> Relations { get; set; }
        public DbSet<Report> Reports { get; set; }
        public DbSet<SalesBudget> SalesBudgets { get; set; }
        public DbSet<SalesModelQQ> SalesModelQQs { get; set; }
        public DbSet<SalesModelStage> SalesModelStages { get; set; }
        public DbSet<SequenceFormat> SequenceFormats { get; set; }
        public DbSet<SequenceNumbers> SequenceNumbers { get; set; }
        public DbSet<SettingsAdProtect> SettingsAdProtects { get; set; }
        public DbSet<SettingsEmployee> SettingsEmployees { get; set; }
        public DbSet<SettingsGlobal> SettingsGlobals { get; set; }
        public DbSet<Sidebar> Sidebars { get; set; }
        public DbSet<SyncKillList> SyncKillLists { get; set; }
        public DbSet<SyncState> SyncStates { get; set; }
        public DbSet<TimeZoneLookup> TimeZoneLookups { get; set; }
        public DbSet<UconDebtor> UconDebtors { get; set; }
        public DbSet<UconInvoice> UconInvoices { get; set; }
        public DbSet<UconInvoiceLine> UconInvoiceLines { get; set; }
        public DbSet<UconSettings> UconSettings { get; set; }
        public DbSet<UconTemplateDebtor> UconTemplateDebtors { get; set; }
        public DbSet<Unit> Units { get; set; }
        public DbSet<VersionUpdate> VersionUpdates { get; set; }
        public DbSet<Zipcode> Zipcodes { get; set; }

        /// <summary>
        /// The database computes a contact's and an employee's FullName from their first and last names; so does the stand-in.
        /// </summary>
        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            // EF Core's InMemory provider computes no column values on save, unlike a database
            // with computed columns or defaults. So these values come only from this call.
            ComputeColumns();
            return base.SaveChanges(acceptAllChangesOnSuccess);
        }

        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            ComputeColumns();
            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        }

        /// <summary>
        /// As the CRM database does: a new row gets its CreatedOn (unless given), every saved row its UpdatedOn, and a
        /// row's CreatedOn stays as it was stored; Contact and Employee get their FullName.
        /// </summary>
        private void ComputeColumns()
        {
            DateTime now = DateTime.UtcNow;
            foreach (var entry in ChangeTracker.Entries().Where(e => e.State == EntityState.Added || e.State == EntityState.Modified))
            {
                if (entry.Metadata.FindProperty("CreatedOn") != null)
                {
                    if (entry.State == EntityState.Modified)
                    {
                        entry.Property("CreatedOn").IsModified = false;
                    }
                    else if (entry.Property("CreatedOn").CurrentValue is null or DateTime { Ticks: 0 })
                    {
                        entry.Property("CreatedOn").CurrentValue = now;
                    }
                }
                if (entry.Metadata.FindProperty("UpdatedOn") is { } updatedOn)
                {
                    entry.Property("UpdatedOn").CurrentValue = updatedOn.ClrType == typeof(DateTimeOffset?) ? new DateTimeOffset(now) : (object)now;
                }
            }
            foreach (var entry in ChangeTracker.Entries<Contact>().Where(e => e.State == EntityState.Added || e.State == EntityState.Modified))
            {
                entry.Entity.FullName = string.Join(" ", new[] { entry.Entity.FirstNames, entry.Entity.LastNames }.Where(n => !string.IsNullOrWhiteSpace(n)).Select(n => n.Trim()));
            }
            foreach (var entry in ChangeTracker.Entries<Employee>().Where(e => e.State == EntityState.Added || e.State == EntityState.Modified))
            {
                entry.Entity.FullName = string.Join(" ", new[] { entry.Entity.FirstNames, entry.Entity.LastNames }.Where(n => !string.IsNullOrWhiteSpace(n)));
            }
        }

        /// <summary>
        /// EF takes no composite key from two [Key] attributes: every model found (the sets above and
        /// what their navigations reach) that marks more than one property gets HasKey, in the order
        /// the model declares them.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var entityType in modelBuilder.Model.GetEntityTypes().ToList())
            {
                string[] keys = entityType.ClrType
                    .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetCustomAttribute<KeyAttribute>() != null)
                    .OrderBy(p => p.MetadataToken)
                    .Select(p => p.Name)
                    .ToArray();
                if (keys.Length > 1)
                {
                    modelBuilder.Entity(entityType.ClrType).HasKey(keys);
                }
            }
            // The post-code table of the post-code service's stand-in, keyed by the code; the service's
            // nested parts are not kept.
            modelBuilder.Entity<Zipcode>(z =>
            {
                z.HasKey(c => c.nr);
                z.Ignore(c => c.stormodtageradresser);
                z.Ignore(c => c.kommuner);
            });
            // The register's rows are keyless in the models; the stand-in stores them, so they get keys here.
            modelBuilder.Entity<cvrVirksomhed>().HasKey(v => v.ID);
            modelBuilder.Entity<cvrDeltager>().HasKey(d => new { d.Virksomhed, d.deltagernummer });
            modelBuilder.Entity<cvrBranche>().HasKey(b => new { b.Virksomhed, b.branche_kode });
        }
    }
}
