/*
 * Maps a row of crm.TimeZoneLookup, keyed by a string ID of up to 50 characters, along with the
 * employee settings rows that point to it through BaseTimeZoneNavigation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models;

[Table("TimeZoneLookup", Schema = "crm")]
public class TimeZoneLookup
{
    public TimeZoneLookup()
    {
        // Starting empty lets code add or enumerate settings without a null check.
        SettingsEmployees = new HashSet<SettingsEmployee>();
    }

    [Key]
    [StringLength(50)]
    public string ID { get; set; }

    [Required]
    [StringLength(256)]
    public string Name { get; set; }

    [InverseProperty("BaseTimeZoneNavigation")]
    public virtual ICollection<SettingsEmployee> SettingsEmployees { get; set; }
}
