/*
 * Maps crm.Speed, one row per employee Guid holding the integers BaseSpeed, ActualSpeed and
 * PlannedSpeed, with no navigation to Employee.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("Speed", Schema = "crm")]
    public partial class Speed
    {
        [Key]
        public Guid Employee { get; set; }
        public int BaseSpeed { get; set; }
        public int ActualSpeed { get; set; }
        public int PlannedSpeed { get; set; }
    }
}
