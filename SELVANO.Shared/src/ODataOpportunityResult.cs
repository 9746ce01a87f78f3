/*
 * Wraps an OData response, mapping the @odata.context JSON property to context and the Opportunity
 * items to value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELVANO.Shared.Models
{
    public class ODataOpportunityResult
    {
        [JsonProperty("@odata.context")]
        public string context { get; set; }

        public List<Opportunity> value { get; set; }
    }
}
