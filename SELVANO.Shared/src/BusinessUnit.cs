/*
 * Describes a business unit row in the crm.BusinessUnit table, with a required name, address and
 * contact fields, and tax and EAN codes, each limited by the length attributes. The Country code
 * doubles as the foreign key to a Country entity, and the unit is linked to the employees assigned
 * to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    [Table("BusinessUnit", Schema = "crm")]
    public class BusinessUnit
    {
        public BusinessUnit()
        {
            // Starting with an empty set lets callers add employees to a new unit without a null
            // check before anything is loaded.
            Employees = new HashSet<Employee>();
        }

        [Key]
        public Guid ID { get; set; }
        [Required]
        [StringLength(80)]
        public string UnitName { get; set; }
        [StringLength(256)]
        public string Street { get; set; }
        [StringLength(12)]
        public string Zip { get; set; }
        [StringLength(80)]
        public string City { get; set; }
        [StringLength(80)]
        public string State { get; set; }
        [StringLength(3)]
        public string Country { get; set; }
        [StringLength(20)]
        public string Phone { get; set; }
        [StringLength(20)]
        public string VAT { get; set; }
        [StringLength(13)]
        public string EAN { get; set; }
        [StringLength(256)]
        public string CompanyName { get; set; }

        /// <summary>
        /// The relationship to Country is keyed by the Country string, so that code has to match a
        /// Country key for the link to resolve.
        /// </summary>
        [ForeignKey(nameof(Country))]
        [InverseProperty("BusinessUnits")]
        public virtual Country CountryNavigation { get; set; }
        /// <summary>
        /// This names Employee.BusinessUnitNavigation as the other end, so both sides describe one
        /// relationship rather than two.
        /// </summary>
        [InverseProperty(nameof(Employee.BusinessUnitNavigation))]
        public virtual ICollection<Employee> Employees { get; set; }
    }
}
