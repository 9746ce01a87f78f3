/*
 * Maps crm.EMailBody: a Guid-keyed row holding a single email body as ntext, with no relationship
 * declared here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    [Table("EMailBody", Schema = "crm")]
    public class EMailBody
    {
        [Key]
        public Guid ID { get; set; }
        [Column(TypeName = "ntext")]
        public string? Body { get; set; }
    }
}
