/*
 * Maps crm.UconTemplateDebtor, which is keyed by a varchar(20) account and holds a required
 * template name plus an IsDefault flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("UconTemplateDebtor", Schema = "crm")]
public class UconTemplateDebtor
{
    [Key]
    [StringLength(20)]
    [Unicode(false)]
    public string Account { get; set; }

    [Required]
    [StringLength(60)]
    public string TemplateName { get; set; }

    public bool IsDefault { get; set; }
}
