/*
 * Maps crm.NetworkCount, daily counts of contacts by meeting, phone and mail for each employee.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("NetworkCount", Schema = "crm")]
    public class NetworkCount
    {
        [Key]
        public Guid Employee { get; set; }
        /// <summary>
        /// Employee and Date together form the key, and the date column type keeps no time of day.
        /// </summary>
        [Key]
        [Column(TypeName = "date")]
        public DateTime Date { get; set; }
        public int ByMeeting { get; set; }
        public int ByPhone { get; set; }
        public int ByMail { get; set; }
    }
}
