// Stand-in for Syncfusion.Blazor.Data.Query: extra parameters sent with every data request.
using System.Collections.Generic;

namespace Syncfusion.Blazor.Data
{
    public class Query
    {
        internal List<KeyValuePair<string, object>> Params { get; } = new List<KeyValuePair<string, object>>();

        public Query AddParams(string key, object value)
        {
            Params.Add(new KeyValuePair<string, object>(key, value));
            return this;
        }
    }
}
