using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    /// <summary>
    /// Company and Code together form the key, so a trade code is listed once per company.
    /// </summary>
    [Table("CompanyNace", Schema = "crm")]
    public class CompanyNace
    {
        [Key]
        public Guid Company { get; set; }
        [Key]
        [StringLength(10)]
        public string Code { get; set; }
        [StringLength(256)]
        public string Text { get; set; }
        public bool PrimaryCode { get; set; }
    }
}
