/*
 * Maps crm.UconSettings, which holds the switches and stored values for syncing debtors, invoices,
 * products and customer price lists. For each sync there is an enable flag and a last-sync
 * datetime. The row also holds the debtor creation and editing options and defaults for the debtor
 * group, relation, tax percent and currency. Several properties are mapped to column names that
 * differ in case.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("UconSettings", Schema = "crm")]
public class UconSettings
{
    /// <summary>
    /// The Column attribute keeps the property named Id while the column is named ID.
    /// </summary>
    [Key]
    [Column("ID")]
    public int Id { get; set; }

    public bool Enabled { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string UserId { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string EnterPw { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string Pw { get; set; }

    public int? CompanyId { get; set; }

    public bool SyncDebtors { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string DebtorGroupsForSync { get; set; }

    public bool SyncInvoices { get; set; }

    /// <summary>
    /// Column attributes like this one map the Crm- and Vat-cased property names to the upper-case
    /// column names.
    /// </summary>
    [Column("CreateDebtorFromCRM")]
    public bool CreateDebtorFromCrm { get; set; }

    [StringLength(10)]
    [Unicode(false)]
    public string DefaultDebtorGroup { get; set; }

    [Column("EditDebtorFromCRM")]
    public bool EditDebtorFromCrm { get; set; }

    /// <summary>
    /// These four sync dates are non-nullable datetime columns. A default(DateTime) value lies
    /// outside datetime's range, so they must hold real dates before a save.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime DebtorSyncDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime InvoiceSyncDate { get; set; }

    public int? InvoiceTopNumber { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string EnterToken { get; set; }

    [StringLength(255)]
    [Unicode(false)]
    public string Token { get; set; }

    public Guid? DefaultRelation { get; set; }

    public bool SyncProducts { get; set; }

    public bool SyncCustomerPriceLists { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime ProductSyncDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime PriceListSyncDate { get; set; }

    [Column("CreateOfferFromCRM")]
    public bool CreateOfferFromCrm { get; set; }

    /// <summary>
    /// Required on a bool? makes EF treat the column as non-null, so null cannot be saved even
    /// though the property type allows it.
    /// </summary>
    [Column("AllowDebtorWithNoVAT")]
    [Required]
    public bool? AllowDebtorWithNoVat { get; set; }

    [Column("UseVATasAccountNumber")]
    public bool UseVatasAccountNumber { get; set; }

    public bool CreateDebtorOnOffer { get; set; }

    public int? SalesPriceNumberOnOffer { get; set; }

    /// <summary>
    /// Four decimal places, so 21.25 is stored as 21.2500.
    /// </summary>
    [Column(TypeName = "decimal(18, 4)")]
    public decimal DefaultTaxPercent { get; set; }

    [StringLength(3)]
    [Unicode(false)]
    public string DefaultCurrencyCode { get; set; }
}
