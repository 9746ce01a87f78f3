/*
 * Maps a row of crm.TrackOpportunity holding an opportunity's close date, amounts, owner, status
 * flags, weight and phase, stamped with a TrackDate. OpportunityID, Owner and SalesModelStage are
 * plain Guid columns with no navigation properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models;

[Table("TrackOpportunity", Schema = "crm")]
public class TrackOpportunity
{
    [Key]
    public Guid ID { get; set; }

    public Guid OpportunityID { get; set; }

    /// <summary>
    /// A SQL date column drops the time of day, so 14:30 on a given day is read back as midnight.
    /// </summary>
    [Column(TypeName = "date")]
    public DateTime CloseDate { get; set; }

    [Column(TypeName = "money")]
    public decimal EstimatedValue { get; set; }

    public Guid Owner { get; set; }

    public bool Closed { get; set; }

    public bool Lost { get; set; }

    /// <summary>
    /// Four decimal places are kept, so 0.12345 is stored as 0.1235.
    /// </summary>
    [Column(TypeName = "decimal(18, 4)")]
    public decimal Weight { get; set; }

    [Column(TypeName = "money")]
    public decimal wEstimatedValue { get; set; }

    /// <summary>
    /// Nullable, so a row can exist without a stage.
    /// </summary>
    public Guid? SalesModelStage { get; set; }

    public int Phase { get; set; }

    [Column(TypeName = "date")]
    public DateTime TrackDate { get; set; }
}
