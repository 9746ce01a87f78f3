// Stand-in for a new tenant's first data: loads seed.json into the store.
using System.Text.Json;

namespace SELVANO.Server.Store
{
    public static class Seed
    {
        /// <summary>
        /// Each member of the file names a set of CrmStore and holds its rows.
        /// </summary>
        public static void Load(CrmStore store, string path)
        {
            var options = new JsonSerializerOptions();
            Json.Configure(options);
            using JsonDocument document = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
            foreach (JsonProperty member in document.RootElement.EnumerateObject())
            {
                var set = typeof(CrmStore).GetProperty(member.Name) ?? throw new InvalidOperationException($"seed.json: no set named {member.Name}");
                Type rowType = set.PropertyType.GetGenericArguments()[0];
                foreach (JsonElement row in member.Value.EnumerateArray())
                {
                    store.Add(row.Deserialize(rowType, options));
                }
            }
            store.SaveChanges();
        }
    }
}
