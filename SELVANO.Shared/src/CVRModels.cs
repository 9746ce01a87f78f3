/*
 * Declares three kinds of EF Core shapes for company data. Keyless entity types can only be read,
 * plain result classes carry no mapping attributes, and CVRSegment stores filter criteria and
 * links its six trade bounds to NACELookup rows. cvrVirksomhed, cvrGetCompanyByIDResult and
 * CVRGetSegmentResult share one set of properties and differ in which value types may be null and
 * in whether lengths and column types are declared. cvrBranche and cvrDeltager have the same
 * properties as cvrGetTradeOnCompanyResult and cvrGetContactsOnCompanyResult.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace SELVANO.Shared.Models;

[Keyless]
public partial class cvrBranche
{
    /// <summary>
    /// Being keyless, cvrBranche rows are queried without change tracking, and SaveChanges cannot
    /// insert, update or delete them; the model declares no uniqueness for any column.
    /// </summary>
    public Guid Virksomhed { get; set; }

    /// <summary>
    /// Required plus length 6 gives a non-null code of at most six characters, the same length as
    /// the Trade bounds on CVRSegment.
    /// </summary>
    [Required]
    [StringLength(6)]
    public string branche_kode { get; set; }

    [StringLength(255)]
    public string branche_tekst { get; set; }

    public bool primaer { get; set; }
}

[Keyless]
public partial class cvrDeltager
{
    /// <summary>
    /// deltagernummer is a 64-bit long, while cvrnr elsewhere is a 32-bit int.
    /// </summary>
    public long deltagernummer { get; set; }

    public Guid Virksomhed { get; set; }

    [StringLength(50)]
    public string oplysninger_deltagertype { get; set; }

    [StringLength(255)]
    public string oplysninger_navn { get; set; }

    [StringLength(255)]
    public string oplysninger_personstatus { get; set; }

    [StringLength(50)]
    public string rolle { get; set; }
}

public partial class cvrFindCompaniesResult
{
    /// <summary>
    /// Without mapping attributes these strings carry no length limit and no required rule; only
    /// the value-type properties such as ID, cvrnr and the two booleans fail when their column is
    /// null.
    /// </summary>
    public Guid ID { get; set; }

    public int cvrnr { get; set; }

    public int? produktionsenhed { get; set; }

    public bool reklamebeskyttelse { get; set; }

    public string navn_tekst { get; set; }

    public string beliggenhedsadresse_vejnavn { get; set; }

    public string beliggenhedsadresse_postnr { get; set; }

    public string beliggenhedsadresse_postdistrikt { get; set; }

    public string beliggenhedsadresse_coNavn { get; set; }

    public string virksomhedsform_kode { get; set; }

    public string virksomhedsform_tekst { get; set; }

    public string telefonnummer { get; set; }

    public string antal_ansatte_interval { get; set; }

    public bool hovedafdeling { get; set; }

    public DateTime? ajourfoeringsdato { get; set; }

    public DateTime? lovsforloeb_ophoersdato { get; set; }
}

public partial class cvrGetCompanyByIDResult
{
    /// <summary>
    /// Has the same properties with the same types as cvrVirksomhed, but declares no lengths or
    /// column types.
    /// </summary>
    public Guid ID { get; set; }

    public int cvrnr { get; set; }

    public int? produktionsenhed { get; set; }

    public DateTime? livsforloeb_startdato { get; set; }

    public DateTime? lovsforloeb_ophoersdato { get; set; }

    public DateTime? ajourfoeringsdato { get; set; }

    public bool reklamebeskyttelse { get; set; }

    public string navn_tekst { get; set; }

    public string beliggenhedsadresse_vejnavn { get; set; }

    public string beliggenhedsadresse_postnr { get; set; }

    public string beliggenhedsadresse_postdistrikt { get; set; }

    public string beliggenhedsadresse_coNavn { get; set; }

    public string virksomhedsform_kode { get; set; }

    public string virksomhedsform_tekst { get; set; }

    public string telefonnummer { get; set; }

    public string telefax { get; set; }

    public string email { get; set; }

    public string antal_ansatte_interval { get; set; }

    public string searchText1 { get; set; }

    public string searchText2 { get; set; }

    public string searchText3 { get; set; }

    public string searchText4 { get; set; }

    public string searchText5 { get; set; }

    public bool hovedafdeling { get; set; }

    public string searchTextNavn { get; set; }

    public string kommunekode { get; set; }

    public string vejkode { get; set; }

    public string husnr { get; set; }

    public decimal? x { get; set; }

    public decimal? y { get; set; }

    public double? Revenue { get; set; }

    public double? GrossResult { get; set; }

    public double? ProfitLossFromOrdinaryOperatingActivities { get; set; }

    public string ReportCurrency { get; set; }

    public string ReportEndDate { get; set; }

    public double? RevenueLastYear { get; set; }

    public double? GrossResultLastYear { get; set; }

    public double? ProfitLossFromOrdinaryOperatingActivitiesLastYear { get; set; }

    public string ReportCurrencyLastYear { get; set; }

    public string ReportEndDateLastYear { get; set; }

    public DateTime? RegnskabChecked { get; set; }

    public DateTime? RegnskabFetched { get; set; }

    public bool NeedsUpdate { get; set; }

    public bool NeedsGeo { get; set; }

    public bool NeedsFinance { get; set; }
}

public partial class cvrGetContactsOnCompanyResult
{
    public long deltagernummer { get; set; }

    public Guid Virksomhed { get; set; }

    public string oplysninger_deltagertype { get; set; }

    public string oplysninger_navn { get; set; }

    public string oplysninger_personstatus { get; set; }

    public string rolle { get; set; }
}

public partial class CVRGetSegmentCountResult
{
    /// <summary>
    /// A nullable int, so a null count arrives as null rather than zero.
    /// </summary>
    public int? SegmentCount { get; set; }
}

public partial class CVRGetSegmentResult
{
    /// <summary>
    /// Every value-type property here is nullable, so a row with null in ID, cvrnr or any flag
    /// loads with null instead of failing as it would in cvrGetCompanyByIDResult.
    /// </summary>
    public Guid? ID { get; set; }

    public int? cvrnr { get; set; }

    public int? produktionsenhed { get; set; }

    public DateTime? livsforloeb_startdato { get; set; }

    public DateTime? lovsforloeb_ophoersdato { get; set; }

    public DateTime? ajourfoeringsdato { get; set; }

    public bool? reklamebeskyttelse { get; set; }

    public string navn_tekst { get; set; }

    public string beliggenhedsadresse_vejnavn { get; set; }

    public string beliggenhedsadresse_postnr { get; set; }

    public string beliggenhedsadresse_postdistrikt { get; set; }

    public string beliggenhedsadresse_coNavn { get; set; }

    public string virksomhedsform_kode { get; set; }

    public string virksomhedsform_tekst { get; set; }

    public string telefonnummer { get; set; }

    public string telefax { get; set; }

    public string email { get; set; }

    public string antal_ansatte_interval { get; set; }

    public string searchText1 { get; set; }

    public string searchText2 { get; set; }

    public string searchText3 { get; set; }

    public string searchText4 { get; set; }

    public string searchText5 { get; set; }

    public bool? hovedafdeling { get; set; }

    public string searchTextNavn { get; set; }

    public string kommunekode { get; set; }

    public string vejkode { get; set; }

    public string husnr { get; set; }

    public decimal? x { get; set; }

    public decimal? y { get; set; }

    public double? Revenue { get; set; }

    public double? GrossResult { get; set; }

    public double? ProfitLossFromOrdinaryOperatingActivities { get; set; }

    public string ReportCurrency { get; set; }

    public string ReportEndDate { get; set; }

    public double? RevenueLastYear { get; set; }

    public double? GrossResultLastYear { get; set; }

    public double? ProfitLossFromOrdinaryOperatingActivitiesLastYear { get; set; }

    public string ReportCurrencyLastYear { get; set; }

    public string ReportEndDateLastYear { get; set; }

    public DateTime? RegnskabChecked { get; set; }

    public DateTime? RegnskabFetched { get; set; }

    public bool? NeedsUpdate { get; set; }

    public bool? NeedsGeo { get; set; }

    public bool? NeedsFinance { get; set; }
}

public partial class cvrGetTradeOnCompanyResult
{
    public Guid Virksomhed { get; set; }

    public string branche_kode { get; set; }

    public string branche_tekst { get; set; }

    public bool primaer { get; set; }
}

[Table("CVRSegment", Schema = "crm")]
public partial class CVRSegment
{
    [Key]
    public Guid ID { get; set; }

    /// <summary>
    /// Required with at most 255 characters; validation also rejects an empty name.
    /// </summary>
    [Required]
    [StringLength(255)]
    public string Name { get; set; }

    public bool HasPhoneOnly { get; set; }

    public bool LegalEntitiesOnly { get; set; }

    /// <summary>
    /// The three employee-interval slots share the 12-character length of antal_ansatte_interval in
    /// cvrVirksomhed.
    /// </summary>
    [StringLength(12)]
    public string NoOfEmployees1 { get; set; }

    [StringLength(12)]
    public string NoOfEmployees2 { get; set; }

    [StringLength(12)]
    public string NoOfEmployees3 { get; set; }

    /// <summary>
    /// Three From/To pairs of up to four characters each; the model neither requires a From to come
    /// with a To nor checks their order.
    /// </summary>
    [StringLength(4)]
    public string Zip1From { get; set; }

    [StringLength(4)]
    public string Zip1To { get; set; }

    [StringLength(4)]
    public string Zip2From { get; set; }

    [StringLength(4)]
    public string Zip2To { get; set; }

    [StringLength(4)]
    public string Zip3From { get; set; }

    [StringLength(4)]
    public string Zip3To { get; set; }

    /// <summary>
    /// Each Trade bound is the foreign key of one NACELookup navigation below, so a non-null value
    /// is expected to match a NACELookup key.
    /// </summary>
    [StringLength(6)]
    public string Trade1From { get; set; }

    [StringLength(6)]
    public string Trade1To { get; set; }

    [StringLength(6)]
    public string Trade2From { get; set; }

    [StringLength(6)]
    public string Trade2To { get; set; }

    [StringLength(6)]
    public string Trade3From { get; set; }

    [StringLength(6)]
    public string Trade3To { get; set; }

    /// <summary>
    /// The date column type keeps only the day, with no time.
    /// </summary>
    [Column(TypeName = "date")]
    public DateTime? updateDateFrom { get; set; }

    public bool Taken { get; set; }

    public bool Active { get; set; }

    /// <summary>
    /// datetime keeps the time of day as well, at SQL Server datetime's precision of about 3 ms.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? LastRun { get; set; }

    [StringLength(255)]
    public string Comments { get; set; }

    public bool Running { get; set; }

    /// <summary>
    /// Each of the six navigations names its own inverse collection on NACELookup; with six
    /// relationships to the same type, EF Core could not otherwise pair each collection with its
    /// foreign key.
    /// </summary>
    [ForeignKey("Trade1From")]
    [InverseProperty("CVRSegmentTrade1FromNavigations")]
    public virtual NACELookup Trade1FromNavigation { get; set; }

    [ForeignKey("Trade1To")]
    [InverseProperty("CVRSegmentTrade1ToNavigations")]
    public virtual NACELookup Trade1ToNavigation { get; set; }

    [ForeignKey("Trade2From")]
    [InverseProperty("CVRSegmentTrade2FromNavigations")]
    public virtual NACELookup Trade2FromNavigation { get; set; }

    [ForeignKey("Trade2To")]
    [InverseProperty("CVRSegmentTrade2ToNavigations")]
    public virtual NACELookup Trade2ToNavigation { get; set; }

    [ForeignKey("Trade3From")]
    [InverseProperty("CVRSegmentTrade3FromNavigations")]
    public virtual NACELookup Trade3FromNavigation { get; set; }

    [ForeignKey("Trade3To")]
    [InverseProperty("CVRSegmentTrade3ToNavigations")]
    public virtual NACELookup Trade3ToNavigation { get; set; }
}

[Keyless]
public partial class cvrVirksomhed
{
    /// <summary>
    /// Keyless, so ID is not treated as a key: rows are read untracked and two rows with the same
    /// ID are not rejected by the model.
    /// </summary>
    public Guid ID { get; set; }

    public int cvrnr { get; set; }

    public int? produktionsenhed { get; set; }

    [Column(TypeName = "date")]
    public DateTime? livsforloeb_startdato { get; set; }

    [Column(TypeName = "date")]
    public DateTime? lovsforloeb_ophoersdato { get; set; }

    [Column(TypeName = "date")]
    public DateTime? ajourfoeringsdato { get; set; }

    public bool reklamebeskyttelse { get; set; }

    [StringLength(255)]
    public string navn_tekst { get; set; }

    [StringLength(255)]
    public string beliggenhedsadresse_vejnavn { get; set; }

    [StringLength(12)]
    public string beliggenhedsadresse_postnr { get; set; }

    [StringLength(50)]
    public string beliggenhedsadresse_postdistrikt { get; set; }

    [StringLength(255)]
    public string beliggenhedsadresse_coNavn { get; set; }

    [StringLength(3)]
    public string virksomhedsform_kode { get; set; }

    [StringLength(50)]
    public string virksomhedsform_tekst { get; set; }

    [StringLength(20)]
    public string telefonnummer { get; set; }

    [StringLength(20)]
    public string telefax { get; set; }

    [StringLength(255)]
    public string email { get; set; }

    [StringLength(12)]
    public string antal_ansatte_interval { get; set; }

    [StringLength(255)]
    public string searchText1 { get; set; }

    [StringLength(255)]
    public string searchText2 { get; set; }

    [StringLength(255)]
    public string searchText3 { get; set; }

    [StringLength(255)]
    public string searchText4 { get; set; }

    [StringLength(255)]
    public string searchText5 { get; set; }

    public bool hovedafdeling { get; set; }

    [StringLength(255)]
    public string searchTextNavn { get; set; }

    [StringLength(4)]
    public string kommunekode { get; set; }

    [StringLength(4)]
    public string vejkode { get; set; }

    [StringLength(4)]
    public string husnr { get; set; }

    /// <summary>
    /// decimal(9, 6) gives three digits before the point and six after, so values range from
    /// -999.999999 to 999.999999; 12.3456789 is stored as 12.345679.
    /// </summary>
    [Column(TypeName = "decimal(9, 6)")]
    public decimal? x { get; set; }

    [Column(TypeName = "decimal(9, 6)")]
    public decimal? y { get; set; }

    public double? Revenue { get; set; }

    public double? GrossResult { get; set; }

    public double? ProfitLossFromOrdinaryOperatingActivities { get; set; }

    [StringLength(20)]
    public string ReportCurrency { get; set; }

    /// <summary>
    /// Kept as text of up to ten characters rather than as a date column, so nothing checks that it
    /// holds a valid date.
    /// </summary>
    [StringLength(10)]
    public string ReportEndDate { get; set; }

    public double? RevenueLastYear { get; set; }

    public double? GrossResultLastYear { get; set; }

    public double? ProfitLossFromOrdinaryOperatingActivitiesLastYear { get; set; }

    [StringLength(20)]
    public string ReportCurrencyLastYear { get; set; }

    [StringLength(10)]
    public string ReportEndDateLastYear { get; set; }

    /// <summary>
    /// These datetime columns keep the time of day, unlike the date columns above.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? RegnskabChecked { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? RegnskabFetched { get; set; }

    /// <summary>
    /// Three non-nullable flags; a null in any of these columns fails to load, unlike the nullable
    /// versions in CVRGetSegmentResult.
    /// </summary>
    public bool NeedsUpdate { get; set; }

    public bool NeedsGeo { get; set; }

    public bool NeedsFinance { get; set; }
}
