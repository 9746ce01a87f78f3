/*
 * Stores, for each activity keyed by its Guid, three required non-Unicode strings: GlobalId,
 * ExchangeUser and EwsId. The class has no navigation, so EF Core sees ActivityID only as this
 * table's key.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("ActivityExchangeGlobalId", Schema = "crm")]
    public class ActivityExchangeGlobalId
    {
        [Key]
        public Guid ActivityID { get; set; }
        /// <summary>
        /// Required makes each column non-null, and Unicode(false) stores it as non-Unicode text of
        /// the stated length.
        /// </summary>
        [Required]
        [StringLength(255)]
        [Unicode(false)]
        public string GlobalId { get; set; }
        [Required]
        [StringLength(256)]
        [Unicode(false)]
        public string ExchangeUser { get; set; }
        [Required]
        [StringLength(512)]
        [Unicode(false)]
        public string EwsId { get; set; }
    }
}
