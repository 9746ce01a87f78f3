/*
 * Maps a row of crm.UconDebtor that is keyed by a company Guid, so the table holds at most one row
 * per company. The row carries account, address, delivery, contact, balance, pricing and payment
 * columns. Most text columns are length-limited, and those marked non-Unicode map to varchar
 * instead of nvarchar. Every flag and amount is nullable, so an unknown value reads back as null,
 * not false or zero.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("UconDebtor", Schema = "crm")]
public class UconDebtor
{
    /// <summary>
    /// This Guid is both the key and the only link to a company; no navigation property is
    /// declared.
    /// </summary>
    [Key]
    public Guid Company { get; set; }

    /// <summary>
    /// Unicode(false) maps the column to varchar(20), which stores only characters in the column's
    /// code page.
    /// </summary>
    [StringLength(20)]
    [Unicode(false)]
    public string Account { get; set; }

    [StringLength(80)]
    public string Address1 { get; set; }

    [StringLength(80)]
    public string Address2 { get; set; }

    [StringLength(80)]
    public string Address3 { get; set; }

    /// <summary>
    /// A nullable bool has three states: true, false and null for not known.
    /// </summary>
    public bool? Blocked { get; set; }

    [StringLength(80)]
    public string City { get; set; }

    [StringLength(20)]
    [Unicode(false)]
    public string CompanyRegNo { get; set; }

    [StringLength(60)]
    [Unicode(false)]
    public string ContactEmail { get; set; }

    [StringLength(30)]
    public string ContactPerson { get; set; }

    [StringLength(50)]
    [Unicode(false)]
    public string Country { get; set; }

    /// <summary>
    /// The money columns in this class use the SQL money type, which keeps four decimal places.
    /// Each Cur-suffixed amount is a separate column next to the one without the suffix.
    /// </summary>
    [Column(TypeName = "money")]
    public decimal? CreditMax { get; set; }

    [Column(TypeName = "money")]
    public decimal? CurBalance { get; set; }

    [Column(TypeName = "money")]
    public decimal? CurBalanceCur { get; set; }

    [StringLength(3)]
    [Unicode(false)]
    public string Currency { get; set; }

    /// <summary>
    /// Group is a SQL keyword, but EF quotes column names, so the mapping works as it stands.
    /// </summary>
    [StringLength(10)]
    public string Group { get; set; }

    [StringLength(80)]
    public string DeliveryAddress1 { get; set; }

    [StringLength(80)]
    public string DeliveryAddress2 { get; set; }

    [StringLength(80)]
    public string DeliveryAddress3 { get; set; }

    [StringLength(80)]
    public string DeliveryCity { get; set; }

    [StringLength(50)]
    [Unicode(false)]
    public string DeliveryCountry { get; set; }

    [StringLength(255)]
    public string DeliveryName { get; set; }

    [StringLength(10)]
    public string DeliveryTerm { get; set; }

    [StringLength(12)]
    [Unicode(false)]
    public string DeliveryZipCode { get; set; }

    [StringLength(13)]
    [Unicode(false)]
    public string EAN { get; set; }

    /// <summary>
    /// Four decimal places are kept, so 2.56789 is stored as 2.5679.
    /// </summary>
    [Column(TypeName = "decimal(18, 4)")]
    public decimal? EndDiscountPct { get; set; }

    [StringLength(20)]
    [Unicode(false)]
    public string InvoiceAccount { get; set; }

    [StringLength(60)]
    [Unicode(false)]
    public string InvoiceEmail { get; set; }

    public bool? InvoiceInXML { get; set; }

    [StringLength(255)]
    public string Name { get; set; }

    [Column(TypeName = "money")]
    public decimal? Overdue { get; set; }

    [Column(TypeName = "money")]
    public decimal? OverdueCur { get; set; }

    [StringLength(10)]
    public string Payment { get; set; }

    [StringLength(20)]
    [Unicode(false)]
    public string Phone { get; set; }

    [StringLength(20)]
    [Unicode(false)]
    public string PostingAccount { get; set; }

    /// <summary>
    /// PriceGroup is an integer, while PriceList is free text of up to 255 characters.
    /// </summary>
    public int? PriceGroup { get; set; }

    [StringLength(255)]
    public string PriceList { get; set; }

    public bool? PricesInclVat { get; set; }

    [StringLength(10)]
    [Unicode(false)]
    public string Shipment { get; set; }

    [StringLength(20)]
    [Unicode(false)]
    public string UserLanguage { get; set; }

    [StringLength(10)]
    [Unicode(false)]
    public string Vat { get; set; }

    [StringLength(10)]
    [Unicode(false)]
    public string Employee { get; set; }

    [StringLength(12)]
    [Unicode(false)]
    public string ZipCode { get; set; }

    /// <summary>
    /// Nullable flag mapped under the same name as the property.
    /// </summary>
    public bool? EditedInCRM { get; set; }
}
