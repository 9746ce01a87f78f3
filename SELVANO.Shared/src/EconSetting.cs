/*
 * Maps crm.EconSettings, a row of settings for syncing debtors, suppliers, products and invoices.
 * It holds an enable flag for each area, the last sync dates, and options for creating or editing
 * records from the CRM side. Two optional Guids link to Relation rows, one for a default relation
 * and one for NoAccesRelation, and each has its own inverse collection on Relation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EconSettings", Schema = "crm")]
    public class EconSetting
    {
        [Key]
        public int ID { get; set; }
        public bool Enabled { get; set; }
        [StringLength(255)]
        public string? EnterToken { get; set; }
        [StringLength(255)]
        public string? Token { get; set; }
        public bool SyncDebtors { get; set; }
        public bool SyncProducts { get; set; }
        public bool SyncInvoices { get; set; }
        public bool CreateDebtorFromCRM { get; set; }
        public bool CreateOrderFromCRM { get; set; }
        public bool EditDebtorFromCRM { get; set; }
        public int OrderCreateLevel { get; set; }
        /// <summary>
        /// The sync dates are non-nullable datetime columns. default(DateTime) falls outside the
        /// SQL Server datetime range, so each date must be set before the row is saved.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime DebtorSyncDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime ProductSyncDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime InvoiceSyncDate { get; set; }
        public bool AutoCreateDebtorNum { get; set; }
        public bool ProductsDefaultAvailability { get; set; }
        /// <summary>
        /// Held as one string of up to 256 characters; this class does no parsing of it.
        /// </summary>
        [StringLength(256)]
        public string? DebtorGroupsForSync { get; set; }
        public bool OnlySyncInvoicesWithCRMOrigin { get; set; }
        [StringLength(9)]
        public string? DefaultDebtorGroup { get; set; }
        [StringLength(256)]
        public string? ProductGroupsForSync { get; set; }
        public bool DedicatedPricelists { get; set; }
        [StringLength(256)]
        public string? CurenciesToPricelists { get; set; }
        public bool IncludeDescription { get; set; }
        public bool SyncSuppliers { get; set; }
        public bool CreateSupplierFromCRM { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime SupplierSyncDate { get; set; }
        public bool AutoCreateSupplierNumber { get; set; }
        [StringLength(9)]
        public string? DefaultSupplierGroup { get; set; }
        /// <summary>
        /// Optional. When it is null, no default relation is linked and DefaultRelationNavigation
        /// stays null at runtime.
        /// </summary>
        public Guid? DefaultRelation { get; set; }
        public Guid? NoAccesRelation { get; set; }
        public bool SyncDebtorToCompany { get; set; }
        public bool SyncDeliveryAddressToCompany { get; set; }
        public bool AutoPopulatePriceGroupPrices { get; set; }
        public bool SyncDeliveryAddressKAM { get; set; }
        [StringLength(256)]
        public string? NotifyMail { get; set; }

        /// <summary>
        /// The two InverseProperty targets are distinct collections on Relation, which lets EF keep
        /// two separate relationships to the same entity type.
        /// </summary>
        [ForeignKey(nameof(DefaultRelation))]
        [InverseProperty(nameof(Relation.EconSettingDefaultRelationNavigations))]
        public virtual Relation DefaultRelationNavigation { get; set; }
        [ForeignKey(nameof(NoAccesRelation))]
        [InverseProperty(nameof(Relation.EconSettingNoAccesRelationNavigations))]
        public virtual Relation NoAccesRelationNavigation { get; set; }
    }
}
