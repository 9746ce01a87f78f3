using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Client;
using SELVANO.Shared.Models;
using Xunit;

namespace SELVANO.Tests.Support
{
    /// <summary>
    /// Steps of the campaign and company register jobs: a command as the pages post it, and ticking a grid row's
    /// checkbox column.
    /// </summary>
    public static class CampaignSteps
    {
        /// <summary>
        /// Posts the command to api/commands and gives its plain-text answer.
        /// </summary>
        public static async Task<string> CommandAsync(HttpClient api, string commandId, string body, string parameters)
        {
            HttpResponseMessage answer = await api.PostAsJsonAsync("api/commands", new Command { CommandId = commandId, Body = body, Parameters = parameters });
            answer.EnsureSuccessStatusCode();
            return await answer.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Ids as the pages join them: "id;id;".
        /// </summary>
        public static string Body(params Guid[] ids) => string.Concat(ids.Select(id => id + ";"));

        /// <summary>
        /// Once the first combo box shows <paramref name="shown"/> (the page has its data), opens its list and picks the
        /// item showing <paramref name="text"/>.
        /// </summary>
        public static void Pick(IRenderedComponent<App> app, string shown, string text)
        {
            app.WaitForAssertion(() => Assert.Equal(shown, app.Find("input[role='combobox']").GetAttribute("value")), ClientContext.Wait);
            ClientContext.Click(app, "button.e-ddl-icon");
            IElement Item() => app.FindAll("li[role='option']").First(li => li.TextContent.Trim() == text);
            app.WaitForAssertion(() => Item(), ClientContext.Wait);
            app.InvokeAsync(() => { Item().MouseDownAsync(new MouseEventArgs()); }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Clicks the checkbox-column cell (the last one) of the grid row showing <paramref name="text"/>.
        /// </summary>
        public static void Tick(IRenderedComponent<App> app, string grid, string text)
        {
            IElement Cell() => app.FindAll(grid + " tbody tr").First(row => row.TextContent.Contains(text)).QuerySelectorAll("td").Last();
            app.WaitForAssertion(() => Cell(), ClientContext.Wait);
            app.InvokeAsync(() => { Cell().ClickAsync(new MouseEventArgs()); }).GetAwaiter().GetResult();
        }
    }
}
