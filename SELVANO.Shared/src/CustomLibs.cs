/*
 * Maps crm tables for labels, lists and tabs, with DataAnnotations rules whose error messages
 * validation reports when a value is missing, too long or not a URL. CustomListItem is a plain
 * class with no mapping attributes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("CustomLabels", Schema = "crm")]
    public class CustomLabels
    {
        /// <summary>
        /// With an int key and no other setting, EF Core by convention has the database generate
        /// LabelId on insert.
        /// </summary>
        [Key]
        public int LabelId { get; set; }

        [Required(ErrorMessage = "Name is required")]
        [StringLength(50, ErrorMessage = "Name must be at most 50 characters")]
        public string LabelName { get; set; }

        [Required(ErrorMessage = "Value is required.")]
        [StringLength(50, ErrorMessage = "Value must be at most 50 characters")]
        public string LabelValue { get; set; }

        /// <summary>
        /// NewValue has no attributes and no [NotMapped], so EF Core maps it to a column with no
        /// length limit and no required rule.
        /// </summary>
        public string NewValue { get; set; }
    }
    public class CustomListItem
    {
        public string Itemname { get; set; }
        public string Tooltip { get; set; }
    }

    [Table("CustomLists", Schema = "crm")]
    public class CustomLists
    {
        [Key]
        public System.Guid ID { get; set; }

        [Required(ErrorMessage = "Name is required")]
        [StringLength(50, ErrorMessage = "Name must be at most 50 characters")]
        public string ListName { get; set; }

        /// <summary>
        /// nvarchar(max) leaves ListValues without a length limit, and null is allowed.
        /// </summary>
        [Column(TypeName = "nvarchar(max)")]
        public string? ListValues { get; set; }


    }
    [Table("CustomTabs", Schema = "crm")]
    public class CustomTabs
    {
        [Key]
        public int TabId { get; set; }

        [Required(ErrorMessage = "Title is required")]
        [StringLength(50, ErrorMessage = "Title must be at most 50 characters")]
        public string TabName { get; set; }

        [Required(ErrorMessage = "TabPlacement is required.")]
        public string TabPlacement { get; set; }

        [Required(ErrorMessage = "Url is required")]
        [Url(ErrorMessage = "Invalid URL format")]
        public string Url { get; set; }
    }

}
