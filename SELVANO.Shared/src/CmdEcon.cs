using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// A queued e-conomic command; the integration sets Taken when it picks the row up.
    /// </summary>
    [Table("CmdEcon", Schema = "crm")]
    public class CmdEcon
    {
        [Key]
        public Guid Id { get; set; }
        [StringLength(80)]
        public string Command { get; set; }
        public bool Taken { get; set; }
    }
}
