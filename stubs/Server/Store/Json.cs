// Stand-in for the CRM server's JSON conventions: C# names unchanged, case-insensitive reading, no cycles, dates in UTC.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SELVANO.Server.Store
{
    public static class Json
    {
        /// <summary>
        /// Applied to the API's answers and to seed.json alike.
        /// </summary>
        public static void Configure(JsonSerializerOptions options)
        {
            options.PropertyNamingPolicy = null;
            options.PropertyNameCaseInsensitive = true;
            options.ReferenceHandler = ReferenceHandler.IgnoreCycles;
            options.ReadCommentHandling = JsonCommentHandling.Skip;
            options.Converters.Add(new UtcDateTimeConverter());
        }

        /// <summary>
        /// Dates are stored and sent as UTC: a value with an offset is turned into UTC, one without
        /// is taken to be UTC already.
        /// </summary>
        private class UtcDateTimeConverter : JsonConverter<DateTime>
        {
            public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                return ToUtc(reader.GetDateTime());
            }

            public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(ToUtc(value));
            }

            private static DateTime ToUtc(DateTime value)
            {
                return value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : DateTime.SpecifyKind(value, DateTimeKind.Utc);
            }
        }
    }
}
