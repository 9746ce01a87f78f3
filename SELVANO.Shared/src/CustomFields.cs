/*
 * Describes a user-defined field in crm.CustomFields: its name, placement, type, an optional list
 * and whether free text is allowed.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("CustomFields", Schema = "crm")]
    public class CustomFields
    {
        [Key]
        public int FieldID { get; set; }

        /// <summary>
        /// The ErrorMessage texts are what validation reports when these checks fail.
        /// </summary>
        [Required(ErrorMessage = "Name is required")]
        [StringLength(50, ErrorMessage = "Name must be at most 50 characters")]
        public string FieldName { get; set; }

        [Required(ErrorMessage = "Placement is required.")]
        public string FieldPlacement { get; set; }

        [Required(ErrorMessage = "Type is required")]
        public string FieldType { get; set; }

        /// <summary>
        /// The column holds at most 50 characters, but no StringLength is set here, so validation
        /// does not enforce that limit.
        /// </summary>
        [Column(TypeName = "nvarchar(50)")]
        public string FieldList { get; set; }

        public bool AllowFreeText { get; set; }

    }
}
