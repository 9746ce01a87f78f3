/*
 * Maps one row of the crm.CompanyUdef table to a set of generic slots keyed by a company's Guid:
 * twenty integers, twenty non-Unicode strings, ten doubles and ten date-times. The class has no
 * logic and no navigation property. EF Core reads and writes it as a flat record, and any link to
 * a company rests only on CompanyId holding the same value. Every slot can hold null, meaning the
 * column has no value.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;


namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Table and schema names are given explicitly, so renaming the class leaves the mapping on
    /// crm.CompanyUdef.
    /// </summary>
    [Table("CompanyUdef", Schema = "crm")]
    public class CompanyUdef
    {
        /// <summary>
        /// CompanyId is the only key. No attribute turns off value generation, so EF Core's
        /// convention for a Guid key generates a new value for an entity added with Guid.Empty. Set
        /// it to the company's ID before adding the row.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public Guid CompanyId { get; set; }
        /// <summary>
        /// Each IntNN property maps to the column of the same name. The int? type lets a slot stay
        /// empty instead of defaulting to 0.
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
        /// The Column attribute fixes the exact column name, here spelled int20 in lowercase, while
        /// the property keeps the Int20 form used by its siblings.
        /// </summary>
        [Column("int20")]
        public int? Int20 { get; set; }
        /// <summary>
        /// Unicode(false) makes EF Core treat each StringNN column as non-Unicode (varchar on SQL
        /// Server), which shapes parameters and migrations. No length limit is set on any of these
        /// slots.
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
        [Column("string20")]
        [Unicode(false)]
        public string String20 { get; set; }
        /// <summary>
        /// double? maps to a SQL float column. The FloatNN names follow that database type, not the
        /// C# float type.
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
        [Column("float10")]
        public double? Float10 { get; set; }
        /// <summary>
        /// No column type is given for the DatetimeNN slots, so EF Core's default date-time mapping
        /// applies, unlike the explicit date and datetime columns on Contact.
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
}
