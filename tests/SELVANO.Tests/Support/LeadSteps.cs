using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace SELVANO.Tests.Support
{
    /// <summary>
    /// The lead conversion asks the server for companies by name (api/companies/bynamesearch/{name}) and for
    /// their contacts (api/contacts/byemployer/{id}); those routes belong to the companies area. While the
    /// server stand-in answers them 404, these tests get them answered from its store as that area describes
    /// them, so the conversion's own steps can be run.
    /// </summary>
    public static class LeadSteps
    {
        public static async Task UseCompanyLookupsAsync(this ClientContext client, ServerFixture server)
        {
            string token = await server.SignInAsync();
            var api = new HttpClient(new Lookups(server) { InnerHandler = server.Server.CreateHandler() }) { BaseAddress = ServerFixture.BaseAddress };
            api.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            client.Services.AddSingleton(api);
        }

        private class Lookups : DelegatingHandler
        {
            private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { ReferenceHandler = ReferenceHandler.IgnoreCycles };
            private readonly ServerFixture server;

            public Lookups(ServerFixture server)
            {
                this.server = server;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                HttpResponseMessage answer = await base.SendAsync(request, cancellationToken);
                string[] path = request.RequestUri.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                if (answer.StatusCode != HttpStatusCode.NotFound || path.Length != 4 || request.Method != HttpMethod.Get)
                {
                    return answer;
                }
                string key = Uri.UnescapeDataString(path[3]);
                object rows = (path[1].ToLowerInvariant(), path[2].ToLowerInvariant()) switch
                {
                    ("companies", "bynamesearch") => server.ReadStore(s => s.Companies.AsNoTracking().AsEnumerable()
                        .Where(c => c.Name != null && c.Name.Contains(key, StringComparison.OrdinalIgnoreCase)).ToArray()),
                    ("contacts", "byemployer") when Guid.TryParse(key.Trim('{', '}'), out Guid company) => server.ReadStore(s => s.Contacts.AsNoTracking()
                        .Where(c => c.EmployingCompany == company).ToArray()),
                    _ => null
                };
                return rows == null ? answer : new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(rows, rows.GetType(), options: Options) };
            }
        }
    }
}
