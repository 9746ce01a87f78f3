// Stand-in for Syncfusion.Blazor.Data.SfDataManager: reads an OData v4 URL for the component it sits in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Data
{
    internal interface IDataManagerHost
    {
        void SetDataManager(SfDataManager manager);
    }

    internal class DataResult<T>
    {
        public List<T> Result;
        public int Count;
    }

    public class SfDataManager : ComponentBase
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        [Parameter] public string Url { get; set; }
        /// <summary>
        /// This stub never reads Adaptor, so every read is sent as an OData v4 GET. Syncfusion's
        /// SfDataManager shapes its requests according to the chosen adaptor.
        /// </summary>
        [Parameter] public Adaptors Adaptor { get; set; }

        [CascadingParameter] internal IDataManagerHost Host { get; set; }

        protected override void OnParametersSet()
        {
            Host?.SetDataManager(this);
        }

        // GETs Url with the OData options, the URL's own $filter AND-combined with a new one and the Query's conditions, and the Query params appended.
        internal async Task<DataResult<T>> ReadAsync<T>(HttpClient http, Query query, string odataOptions)
        {
            var url = Url ?? "";
            var qIndex = url.IndexOf('?');
            var path = qIndex < 0 ? url : url.Substring(0, qIndex);
            var parts = (qIndex < 0 ? "" : url.Substring(qIndex + 1)).Split('&', StringSplitOptions.RemoveEmptyEntries).ToList();
            var filters = query?.Filters.Select(f => "$filter=" + Uri.EscapeDataString(f)) ?? Enumerable.Empty<string>();
            foreach (var option in (odataOptions ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries).Concat(filters))
            {
                var existing = option.StartsWith("$filter=", StringComparison.OrdinalIgnoreCase)
                    ? parts.FindIndex(p => p.StartsWith("$filter=", StringComparison.OrdinalIgnoreCase)) : -1;
                if (existing >= 0)
                {
                    parts[existing] = "$filter=(" + parts[existing].Substring(8) + ")%20and%20(" + option.Substring(8) + ")";
                }
                else
                {
                    parts.Add(option);
                }
            }
            if (query != null)
            {
                foreach (var param in query.Params.Where(p => p.Value != null))
                {
                    parts.Add(param.Key + "=" + FormatParam(param.Value));
                }
            }
            var full = parts.Count == 0 ? path : path + "?" + string.Join("&", parts);
            var uri = Uri.TryCreate(full, UriKind.Absolute, out var absolute) ? absolute : new Uri(http.BaseAddress, full);

            using var response = await http.GetAsync(uri);
            response.EnsureSuccessStatusCode();
            using var doc = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            var result = new DataResult<T> { Result = new List<T>() };
            int? count = null;
            if (doc.RootElement.ValueKind == JsonValueKind.Array)
            {
                result.Result = doc.RootElement.Deserialize<List<T>>(JsonOptions);
            }
            else
            {
                foreach (var property in doc.RootElement.EnumerateObject())
                {
                    if (string.Equals(property.Name, "value", StringComparison.OrdinalIgnoreCase))
                    {
                        result.Result = property.Value.Deserialize<List<T>>(JsonOptions);
                    }
                    else if (string.Equals(property.Name, "@odata.count", StringComparison.OrdinalIgnoreCase))
                    {
                        count = property.Value.GetInt32();
                    }
                }
            }
            result.Count = count ?? result.Result.Count;
            return result;
        }

        private static string FormatParam(object value)
        {
            return value switch
            {
                bool b => b ? "true" : "false",
                DateTime d => d.ToString("o", CultureInfo.InvariantCulture),
                IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                _ => value.ToString()
            };
        }
    }
}
