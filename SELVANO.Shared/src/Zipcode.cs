/*
 * Plain data holders for a postal code record and the Kommuner entries it lists. They carry no
 * table or key attributes, and their lowercase property names are used as they stand.
 */
using System;
using System.Collections.Generic;

namespace SELVANO.Shared.Models
{
    public class Zipcode
    {
        public string href { get; set; }
        public string nr { get; set; }
        public string navn { get; set; }
        /// <summary>
        /// Typed as object, so this value has no fixed shape.
        /// </summary>
        public object stormodtageradresser { get; set; }
        /// <summary>
        /// bbox and visueltcenter are plain lists of doubles; no length or element order is
        /// enforced here.
        /// </summary>
        public List<double> bbox { get; set; }
        public List<double> visueltcenter { get; set; }
        public List<Kommuner> kommuner { get; set; }
        public DateTime ndret { get; set; }
        public DateTime geo_ndret { get; set; }
        public int geo_version { get; set; }
        public string dagi_id { get; set; }
    }

    public class Kommuner
    {
        public string href { get; set; }
        public string kode { get; set; }
        public string navn { get; set; }
    }
}
