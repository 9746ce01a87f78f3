/*
 * Holds a fixed block of generically named value slots for one Guid key in crm.ProductUdef. There
 * are twenty nullable ints, twenty non-Unicode strings, ten nullable doubles and ten nullable
 * date-times. The class declares no navigation properties, so loading a row brings in no related
 * entities, and its parameterless constructor does nothing. Every value column is nullable, so an
 * unset slot reads back as null rather than zero or an empty string.
 */
#pragma warning disable IDE1006
#pragma warning disable CA2007
#pragma warning disable CA2255
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

/// <summary>
/// entity class to express Column definitions for ProductUdef entity
/// </summary>
[Table("ProductUdef", Schema = "crm")]
public class ProductUdef
{
    /// <summary>
    /// ProductId is the whole primary key, and this class marks no foreign key on it.
    /// </summary>
    [Key]
    public Guid ProductId { get; set; }

    /// <summary>
    /// Each Column attribute fixes the database name, so renaming a property leaves its column name
    /// unchanged.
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
    /// Unlike Int01 to Int19, this column is spelled int20, and the attribute keeps that exact
    /// spelling for the database name.
    /// </summary>
    [Column("int20")]
    public int? Int20 { get; set; }

    /// <summary>
    /// Unicode(false) maps these strings to non-Unicode columns, and with no length attribute their
    /// size falls to the provider's default for an unbounded string.
    /// </summary>
    [Column("String01")]
    [Unicode(false)]
    public string String01 { get; set; }

    [Column("String02")]
    [Unicode(false)]
    public string String02 { get; set; }

    [Column("String03")]
    [Unicode(false)]
    public string String03 { get; set; }

    [Column("String04")]
    [Unicode(false)]
    public string String04 { get; set; }

    [Column("String05")]
    [Unicode(false)]
    public string String05 { get; set; }

    [Column("String06")]
    [Unicode(false)]
    public string String06 { get; set; }

    [Column("String07")]
    [Unicode(false)]
    public string String07 { get; set; }

    [Column("String08")]
    [Unicode(false)]
    public string String08 { get; set; }

    [Column("String09")]
    [Unicode(false)]
    public string String09 { get; set; }

    [Column("String10")]
    [Unicode(false)]
    public string String10 { get; set; }

    [Column("String11")]
    [Unicode(false)]
    public string String11 { get; set; }

    [Column("String12")]
    [Unicode(false)]
    public string String12 { get; set; }

    [Column("String13")]
    [Unicode(false)]
    public string String13 { get; set; }

    [Column("String14")]
    [Unicode(false)]
    public string String14 { get; set; }

    [Column("String15")]
    [Unicode(false)]
    public string String15 { get; set; }

    [Column("String16")]
    [Unicode(false)]
    public string String16 { get; set; }

    [Column("String17")]
    [Unicode(false)]
    public string String17 { get; set; }

    [Column("String18")]
    [Unicode(false)]
    public string String18 { get; set; }

    [Column("String19")]
    [Unicode(false)]
    public string String19 { get; set; }

    /// <summary>
    /// As with int20, this column name starts in lowercase: string20.
    /// </summary>
    [Column("string20")]
    [Unicode(false)]
    public string String20 { get; set; }

    /// <summary>
    /// A double maps to an eight-byte floating-point column, so values are approximate; adding 0.1
    /// and 0.2 and storing the result here does not give exactly 0.3.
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

    /// <summary>
    /// float10 is spelled in lowercase, unlike Float01 to Float09.
    /// </summary>
    [Column("float10")]
    public double? Float10 { get; set; }

    /// <summary>
    /// No column type is given for these dates, so the provider's default date-time type applies,
    /// unlike the datetime columns pinned in Project and ProjectPart.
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

    /// <summary>
    /// Sets up nothing: all value slots start null and there are no collections to create.
    /// </summary>
    public ProductUdef()
    {
    }
}
