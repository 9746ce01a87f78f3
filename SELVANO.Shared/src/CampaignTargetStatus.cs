using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// The name comes in one column per language (Name_da, Name_us); SetClose closes the target
    /// when the status is chosen.
    /// </summary>
    [Table("CampaignTargetStatus", Schema = "crm")]
    public class CampaignTargetStatus
    {
        [Key]
        public int ID { get; set; }
        [StringLength(80)]
        public string Name_da { get; set; }
        [StringLength(80)]
        public string Name_us { get; set; }
        public bool SetClose { get; set; }
    }
}
