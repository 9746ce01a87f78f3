/*
 * Maps one row of the crm.ProjectPartUdef table to a flat set of user-defined value slots for a
 * project part, keyed by a Guid. The slots come in fixed groups, each bound to an explicitly named
 * column: twenty nullable integers, twenty non-Unicode strings, ten nullable doubles and ten
 * nullable date-times. The class has no navigation property, so callers load and save it on its
 * own and match it to a part only through ProjectPartId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// The schema argument puts the table in crm rather than the context's default schema, and both
    /// names must match the database exactly.
    /// </summary>
    [Table("ProjectPartUdef", Schema = "crm")]
    public class ProjectPartUdef
    {
        /// <summary>
        /// This is the primary key and the only link to a part. EF Core's convention generates a
        /// new value on insert for a single Guid key left as Guid.Empty, so assign the part's id
        /// before adding the row.
        /// </summary>
        [Key]
        public Guid ProjectPartId { get; set; }
        /// <summary>
        /// Every slot is nullable, so an unused slot stays null rather than 0. The Column
        /// attributes fix the database names: renaming a property leaves the mapping alone, but
        /// changing the string here points the property at a different column.
        /// </summary>
        [Column("int01")]
        public int? Int01 { get; set; }
        [Column("int02")]
        public int? Int02 { get; set; }
        [Column("int03")]
        public int? Int03 { get; set; }
        [Column("int04")]
        public int? Int04 { get; set; }
        [Column("int05")]
        public int? Int05 { get; set; }
        [Column("int06")]
        public int? Int06 { get; set; }
        [Column("int07")]
        public int? Int07 { get; set; }
        [Column("int08")]
        public int? Int08 { get; set; }
        [Column("int09")]
        public int? Int09 { get; set; }
        [Column("int10")]
        public int? Int10 { get; set; }
        [Column("int11")]
        public int? Int11 { get; set; }
        [Column("int12")]
        public int? Int12 { get; set; }
        [Column("int13")]
        public int? Int13 { get; set; }
        [Column("int14")]
        public int? Int14 { get; set; }
        [Column("int15")]
        public int? Int15 { get; set; }
        [Column("int16")]
        public int? Int16 { get; set; }
        [Column("int17")]
        public int? Int17 { get; set; }
        [Column("int18")]
        public int? Int18 { get; set; }
        [Column("int19")]
        public int? Int19 { get; set; }
        [Column("int20")]
        public int? Int20 { get; set; }
        /// <summary>
        /// Unicode(false) maps these strings to non-Unicode columns (varchar on SQL Server). No
        /// length is given, so they are unbounded, and characters outside the column's code page
        /// are not kept.
        /// </summary>
        [Column("string01")]
        [Unicode(false)]
        public string String01 { get; set; }
        [Column("string02")]
        [Unicode(false)]
        public string String02 { get; set; }
        [Column("string03")]
        [Unicode(false)]
        public string String03 { get; set; }
        [Column("string04")]
        [Unicode(false)]
        public string String04 { get; set; }
        [Column("string05")]
        [Unicode(false)]
        public string String05 { get; set; }
        [Column("string06")]
        [Unicode(false)]
        public string String06 { get; set; }
        [Column("string07")]
        [Unicode(false)]
        public string String07 { get; set; }
        [Column("string08")]
        [Unicode(false)]
        public string String08 { get; set; }
        [Column("string09")]
        [Unicode(false)]
        public string String09 { get; set; }
        [Column("string10")]
        [Unicode(false)]
        public string String10 { get; set; }
        [Column("string11")]
        [Unicode(false)]
        public string String11 { get; set; }
        [Column("string12")]
        [Unicode(false)]
        public string String12 { get; set; }
        [Column("string13")]
        [Unicode(false)]
        public string String13 { get; set; }
        [Column("string14")]
        [Unicode(false)]
        public string String14 { get; set; }
        [Column("string15")]
        [Unicode(false)]
        public string String15 { get; set; }
        [Column("string16")]
        [Unicode(false)]
        public string String16 { get; set; }
        [Column("string17")]
        [Unicode(false)]
        public string String17 { get; set; }
        [Column("string18")]
        [Unicode(false)]
        public string String18 { get; set; }
        [Column("string19")]
        [Unicode(false)]
        public string String19 { get; set; }
        [Column("string20")]
        [Unicode(false)]
        public string String20 { get; set; }
        /// <summary>
        /// double maps to the SQL Server float type, which is binary floating point, so a value
        /// such as 0.1 is stored approximately, not exactly.
        /// </summary>
        [Column("float01")]
        public double? Float01 { get; set; }
        [Column("float02")]
        public double? Float02 { get; set; }
        [Column("float03")]
        public double? Float03 { get; set; }
        [Column("float04")]
        public double? Float04 { get; set; }
        [Column("float05")]
        public double? Float05 { get; set; }
        [Column("float06")]
        public double? Float06 { get; set; }
        [Column("float07")]
        public double? Float07 { get; set; }
        [Column("float08")]
        public double? Float08 { get; set; }
        [Column("float09")]
        public double? Float09 { get; set; }
        [Column("float10")]
        public double? Float10 { get; set; }
        /// <summary>
        /// No column type is given, so EF Core's default date-time mapping applies. Unlike the
        /// other groups, these column names start with a capital letter, and they are used exactly
        /// as written.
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
