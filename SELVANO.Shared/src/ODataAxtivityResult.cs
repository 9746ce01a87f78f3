/*
 * Wraps an OData response, mapping the @odata.context JSON property to context and the Activity
 * items to value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELVANO.Shared.Models
{
    public class ODataAxtivityResult
    {
        [JsonProperty("@odata.context")]
        public string context { get; set; }

        public List<Activity> value { get; set; }
    }
}
