/*
 * Maps a row of crm.UconDebtorGroup: a string key of up to 20 characters and an optional name of
 * up to 60.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models;

[Table("UconDebtorGroup", Schema = "crm")]
public class UconDebtorGroup
{
    [Key]
    [StringLength(20)]
    public string ID { get; set; }

    [StringLength(60)]
    public string Name { get; set; }
}
