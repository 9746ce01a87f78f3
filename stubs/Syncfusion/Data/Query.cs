// Stand-in for Syncfusion.Blazor.Data.Query: extra parameters sent with every data request.
using System.Collections.Generic;

namespace Syncfusion.Blazor.Data
{
    public class Query
    {
        internal List<KeyValuePair<string, object>> Params { get; } = new List<KeyValuePair<string, object>>();

        internal List<string> Filters { get; } = new List<string>();

        // Adds a condition that each request ANDs into its $filter; "equal" is sent as OData's eq.
        public Query Where(string fieldName, string @operator, object value)
        {
            Filters.Add(fieldName + " " + (@operator == "equal" ? "eq" : @operator) + " " + (value is bool b ? (b ? "true" : "false") : value));
            return this;
        }

        public Query AddParams(string key, object value)
        {
            Params.Add(new KeyValuePair<string, object>(key, value));
            return this;
        }
    }
}
