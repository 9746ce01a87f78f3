/*
 * Maps the crm.OpportunityUdef table, a fixed set of generic nullable columns keyed by an
 * opportunity id: twenty ints, twenty strings, ten doubles and ten date-times. Because the key is
 * the id itself, there is at most one row per opportunity. No navigation or foreign key is
 * declared, so EF keeps no relationship between this row and the Opportunity entity; code must
 * match them by id. Every property carries an explicit Column name, so renaming a property leaves
 * the database column unchanged.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("OpportunityUdef", Schema = "crm")]
    public class OpportunityUdef
    {
        /// <summary>
        /// Used as the primary key on its own, so it must be set before insert, and two rows with
        /// the same id cannot coexist.
        /// </summary>
        [Key]
        public Guid OpportunityId { get; set; }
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
        /// The column name starts with a lower-case letter while the property does not; the
        /// attribute pins this exact spelling, and the same holds for string20.
        /// </summary>
        [Column("int20")]
        public int? Int20 { get; set; }
        /// <summary>
        /// Unicode(false) maps these to varchar with no length, so SQL Server uses varchar(max) and
        /// stores characters only in the column's code page, not as full Unicode.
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
        /// double maps to the SQL float type, which is binary floating point, so decimals such as
        /// 0.1 are not stored exactly.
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
        /// With no TypeName given, EF's SQL Server provider maps these to datetime2, unlike the
        /// datetime columns in Opportunity.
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
