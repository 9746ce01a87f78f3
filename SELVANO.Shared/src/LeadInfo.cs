/*
 * Lead details held entirely as strings, with no mapping or length attributes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SELVANO.Shared.Models;

namespace SELVANO.Shared.Models
{
    public class LeadInfo
    {
        public string contactname { get; set; }
        public string contactmail { get; set; }
        public string contactphone { get; set; }
        public string contacttitle { get; set; }
        public string companyname { get; set; }
        public string companystreet { get; set; }
        public string companyzip { get; set; }
        public string companycity { get; set; }
        public string companystate { get; set; }
        public string companycountry { get; set; }
        public string companyvat { get; set; }
        public string companyean { get; set; }
        public string leadsource { get; set; }
        /// <summary>
        /// leadsource and owner are strings here while Lead stores them as nullable Guids, so they
        /// must be parsed or looked up before a Lead can be filled. Nothing here enforces Lead's
        /// limits either, such as 12 characters for companyzip or 13 for companyean.
        /// </summary>
        public string owner { get; set; }
        public string notes { get; set; }
        public string infotags { get; set; }
    }
}
