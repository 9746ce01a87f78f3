using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("ContractUdef", Schema = "crm")]
public partial class ContractUdef
{
    /// <summary>
    /// Keyed by the contract's id, giving each contract at most one row of extra fields.
    /// </summary>
    [Key]
    public Guid ContractId { get; set; }

    /// <summary>
    /// Slot meanings are assigned outside this class; changing which slot a field uses changes how
    /// existing rows are read.
    /// </summary>
    [Column("Int01")]
    public int? Int01 { get; set; }

    [Column("Int02")]
    public int? Int02 { get; set; }

    [Column("Int03")]
    public int? Int03 { get; set; }

    [Column("Int04")]
    public int? Int04 { get; set; }

    [Column("Int05")]
    public int? Int05 { get; set; }

    [Column("Int06")]
    public int? Int06 { get; set; }

    [Column("Int07")]
    public int? Int07 { get; set; }

    [Column("Int08")]
    public int? Int08 { get; set; }

    [Column("Int09")]
    public int? Int09 { get; set; }

    [Column("Int10")]
    public int? Int10 { get; set; }

    [Column("Int11")]
    public int? Int11 { get; set; }

    [Column("Int12")]
    public int? Int12 { get; set; }

    [Column("Int13")]
    public int? Int13 { get; set; }

    [Column("Int14")]
    public int? Int14 { get; set; }

    [Column("Int15")]
    public int? Int15 { get; set; }

    [Column("Int16")]
    public int? Int16 { get; set; }

    [Column("Int17")]
    public int? Int17 { get; set; }

    [Column("Int18")]
    public int? Int18 { get; set; }

    [Column("Int19")]
    public int? Int19 { get; set; }

    /// <summary>
    /// This column is spelled "int20" in lower case, unlike the others, and the mapping must match
    /// it exactly.
    /// </summary>
    [Column("int20")]
    public int? Int20 { get; set; }

    /// <summary>
    /// Non-Unicode storage: characters outside the column's code page may be lost when saved.
    /// </summary>
    [Column("String01")]
    [Unicode(false)]
    public string? String01 { get; set; }

    [Column("String02")]
    [Unicode(false)]
    public string? String02 { get; set; }

    [Column("String03")]
    [Unicode(false)]
    public string? String03 { get; set; }

    [Column("String04")]
    [Unicode(false)]
    public string? String04 { get; set; }

    [Column("String05")]
    [Unicode(false)]
    public string? String05 { get; set; }

    [Column("String06")]
    [Unicode(false)]
    public string? String06 { get; set; }

    [Column("String07")]
    [Unicode(false)]
    public string? String07 { get; set; }

    [Column("String08")]
    [Unicode(false)]
    public string? String08 { get; set; }

    [Column("String09")]
    [Unicode(false)]
    public string? String09 { get; set; }

    [Column("String10")]
    [Unicode(false)]
    public string? String10 { get; set; }

    [Column("String11")]
    [Unicode(false)]
    public string? String11 { get; set; }

    [Column("String12")]
    [Unicode(false)]
    public string? String12 { get; set; }

    [Column("String13")]
    [Unicode(false)]
    public string? String13 { get; set; }

    [Column("String14")]
    [Unicode(false)]
    public string? String14 { get; set; }

    [Column("String15")]
    [Unicode(false)]
    public string? String15 { get; set; }

    [Column("String16")]
    [Unicode(false)]
    public string? String16 { get; set; }

    [Column("String17")]
    [Unicode(false)]
    public string? String17 { get; set; }

    [Column("String18")]
    [Unicode(false)]
    public string? String18 { get; set; }

    [Column("String19")]
    [Unicode(false)]
    public string? String19 { get; set; }

    /// <summary>
    /// This column is also lower-case, "string20", and the name must stay as it is.
    /// </summary>
    [Column("string20")]
    [Unicode(false)]
    public string? String20 { get; set; }

    /// <summary>
    /// Double slots hold approximate values and can carry rounding error in stored numbers.
    /// </summary>
    [Column("Float01")]
    public double? Float01 { get; set; }

    [Column("Float02")]
    public double? Float02 { get; set; }

    [Column("Float03")]
    public double? Float03 { get; set; }

    [Column("Float04")]
    public double? Float04 { get; set; }

    [Column("Float05")]
    public double? Float05 { get; set; }

    [Column("Float06")]
    public double? Float06 { get; set; }

    [Column("Float07")]
    public double? Float07 { get; set; }

    [Column("Float08")]
    public double? Float08 { get; set; }

    [Column("Float09")]
    public double? Float09 { get; set; }

    [Column("Float10")]
    public double? Float10 { get; set; }

    /// <summary>
    /// No column type is set, so these use the provider's default date-time mapping.
    /// </summary>
    [Column("Datetime01")]
    public DateTime? Datetime01 { get; set; }

    [Column("Datetime02")]
    public DateTime? Datetime02 { get; set; }

    [Column("Datetime03")]
    public DateTime? Datetime03 { get; set; }

    [Column("Datetime04")]
    public DateTime? Datetime04 { get; set; }

    [Column("Datetime05")]
    public DateTime? Datetime05 { get; set; }

    [Column("Datetime06")]
    public DateTime? Datetime06 { get; set; }

    [Column("Datetime07")]
    public DateTime? Datetime07 { get; set; }

    [Column("Datetime08")]
    public DateTime? Datetime08 { get; set; }

    [Column("Datetime09")]
    public DateTime? Datetime09 { get; set; }

    [Column("Datetime10")]
    public DateTime? Datetime10 { get; set; }
}
