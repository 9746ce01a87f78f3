/*
 * Maps tables in the crm schema to EF Core entity classes, one class per table, and none of them
 * holds any logic. Each row is keyed by an Employee Guid, and most classes add a second key column
 * such as a day, week, month, pentile, company or opportunity. Nullable numeric columns keep a
 * database null apart from zero.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models;

[Table("DashActivityLevel", Schema = "crm")]
public partial class DashActivityLevel
{
    [Key]
    public Guid Employee { get; set; }

    /// <summary>
    /// Together with Employee this forms a two-column key; when several properties carry [Key], EF
    /// Core needs the key set in model configuration. The date column type drops the time, so 14:30
    /// on a day is stored as that day.
    /// </summary>
    [Key]
    [Column(TypeName = "date")]
    public DateTime Day { get; set; }

    public int? CountMeeting { get; set; }

    public int? CountPhoneCall { get; set; }

    public int? CountMail { get; set; }
}

[Table("DashActivityOnCompanies", Schema = "crm")]
public partial class DashActivityOnCompany
{
    [Key]
    public Guid Employee { get; set; }

    [Key]
    public Guid Company { get; set; }

    [StringLength(255)]
    public string CompanyName { get; set; }

    public int? Count { get; set; }
}

[Table("DashActivityPlannedLevel", Schema = "crm")]
public partial class DashActivityPlannedLevel
{
    [Key]
    public Guid Employee { get; set; }

    [Key]
    public int Week { get; set; }

    public int? Count { get; set; }
}

[Table("Dashboards", Schema = "crm")]
public partial class Dashboard
{
    [Key]
    public Guid Employee { get; set; }

    /// <summary>
    /// [Required] makes the column non-nullable and makes validation reject null or an empty
    /// string, even though the property type allows null.
    /// </summary>
    [Required]
    public string? PanelsList { get; set; }
}

[Table("DashContactActivityLevel", Schema = "crm")]
public partial class DashContactActivityLevel
{
    [Key]
    public Guid Employee { get; set; }

    [Key]
    public int Month { get; set; }

    public int Count { get; set; }
}

[Table("DashFunnel", Schema = "crm")]
public partial class DashFunnel
{
    [Key]
    public Guid Employee { get; set; }

    [Key]
    public int Pentile { get; set; }

    /// <summary>
    /// The money column type keeps four decimal places, so 12.34567 is stored rounded as 12.3457.
    /// </summary>
    [Column(TypeName = "money")]
    public decimal? EstimatedValue { get; set; }
}

[Table("DashLeadActivityLevel", Schema = "crm")]
public partial class DashLeadActivityLevel
{
    [Key]
    public Guid Employee { get; set; }

    [Key]
    public int Month { get; set; }

    public int Count { get; set; }
}

[Table("DashMajorForecasts", Schema = "crm")]
public partial class DashMajorForecast
{
    [Key]
    public Guid Employee { get; set; }

    [Key]
    public Guid Company { get; set; }

    [StringLength(255)]
    public string CompanyName { get; set; }

    [Column(TypeName = "money")]
    public decimal? EstimatedValue { get; set; }
}

[Table("DashNetworkCount", Schema = "crm")]
public partial class DashNetworkCount
{
    [Key]
    public Guid Employee { get; set; }

    [Key]
    [Column(TypeName = "date")]
    public DateTime Date { get; set; }

    public int ByMeeting { get; set; }

    public int ByPhone { get; set; }

    public int ByMail { get; set; }
}

[Table("DashRolling", Schema = "crm")]
public partial class DashRolling
{
    [Key]
    public Guid Employee { get; set; }

    [Key]
    public int Month { get; set; }

    /// <summary>
    /// Stored as a non-Unicode varchar(6) column named sMonth, apart from the integer Month key.
    /// </summary>
    [Column("sMonth")]
    [StringLength(6)]
    [Unicode(false)]
    public string SMonth { get; set; }

    [Column(TypeName = "money")]
    public decimal? EstimatedValue { get; set; }

    [Column("wEstimatedValue", TypeName = "money")]
    public decimal? WEstimatedValue { get; set; }

    [Column(TypeName = "money")]
    public decimal? RealizedValue { get; set; }
}

[Table("DashSpeed", Schema = "crm")]
public partial class DashSpeed
{
    /// <summary>
    /// Employee alone is the key here, so the table holds at most one row per employee.
    /// </summary>
    [Key]
    public Guid Employee { get; set; }

    public int BaseSpeed { get; set; }

    public int ActualSpeed { get; set; }

    public int PlannedSpeed { get; set; }
}

[Table("DashTop10Forecasts", Schema = "crm")]
public partial class DashTop10Forecast
{
    [Key]
    public Guid Employee { get; set; }

    [Key]
    public Guid Opportunity { get; set; }

    /// <summary>
    /// As with PanelsList, this is required in the column and in validation despite the nullable
    /// annotation.
    /// </summary>
    [Required]
    [StringLength(255)]
    public string? Name { get; set; }

    /// <summary>
    /// Unlike the other money values this one is not nullable, so loading a null from the column
    /// fails.
    /// </summary>
    [Column(TypeName = "money")]
    public decimal EstimatedValue { get; set; }
}
