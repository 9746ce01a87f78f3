/*
 * Maps the crm.Country table, keyed by a code of at most three characters, with a named index on
 * CountryName to speed lookups by name. Company references Country through two separate
 * properties, so each collection names which one it mirrors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models;

[Table("Country", Schema = "crm")]
[Index("CountryName", Name = "IX_Country_CountryName")]
public partial class Country
{
    [Key]
    [StringLength(3)]
    public string ID { get; set; } = null!;

    [Required]
    [StringLength(256)]
    public string CountryName { get; set; } = null!;

    /// <summary>
    /// The InverseProperty attributes are needed because Company has two Country references;
    /// without them EF cannot tell which collection goes with which.
    /// </summary>
    [InverseProperty("CountryNavigation")]
    public virtual ICollection<BusinessUnit> BusinessUnits { get; set; } = new HashSet<BusinessUnit>();

    [InverseProperty("CountryNavigation")]
    public virtual ICollection<Company> CompanyCountryNavigations { get; set; } = new HashSet<Company>();

    [InverseProperty("FinanceCountryNavigation")]
    public virtual ICollection<Company> CompanyFinanceCountryNavigations { get; set; } = new HashSet<Company>();

    [InverseProperty("CountryNavigation")]
    public virtual ICollection<Project> Projects { get; set; } = new HashSet<Project>();
}
