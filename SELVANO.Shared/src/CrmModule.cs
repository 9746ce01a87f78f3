/*
 * Maps the crm.Modules table, one row per module keyed by its name. Each title, group and
 * description column has a _da partner holding a second-language text beside the default one.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("Modules", Schema = "crm")]
public partial class CrmModule
{
    [Key]
    [StringLength(50)]
    [Unicode(false)]
    public string ModuleName { get; set; } = null!;

    public bool Enabled { get; set; }

    public int ShowIndex { get; set; }

    [StringLength(50)]
    [Unicode(false)]
    public string? ModuleTitle { get; set; }

    /// <summary>
    /// Each _da column has the same length limit and non-Unicode storage as the column it mirrors.
    /// </summary>
    [StringLength(50)]
    [Unicode(false)]
    public string? ModuleTitle_da { get; set; }

    [StringLength(50)]
    [Unicode(false)]
    public string? ModuleGroup { get; set; }

    [StringLength(50)]
    [Unicode(false)]
    public string? ModuleGroup_da { get; set; }

    [StringLength(2000)]
    [Unicode(false)]
    public string? ModuleDescription { get; set; }

    [StringLength(2000)]
    [Unicode(false)]
    public string? ModuleDescription_da { get; set; }

    public bool New { get; set; }
}
