/*
 * Wraps an OData response, mapping the @odata.context JSON property to context and the Company
 * items to value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELVANO.Shared.Models
{
    public class ODataCompanyResult
    {
        [JsonProperty("@odata.context")]
        public string context { get; set; }

        public List<Company> value { get; set; }
    }
}
