using System;
using System.Linq;
using System.Threading.Tasks;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Client;
using SELVANO.Shared.Models;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Support
{
    /// <summary>
    /// Steps of the company and contact pages: records made in the store, rows ticked in a browse's
    /// check-box column.
    /// </summary>
    public static class CompanySteps
    {
        /// <summary>
        /// Adds a company (and its contacts, by full name) with new ids; gives the company's id.
        /// </summary>
        public static Guid AddCompany(ServerFixture server, string name, params string[] contacts)
        {
            Guid id = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Companies.Add(new Company { ID = id, Name = name });
                foreach (string contact in contacts)
                {
                    string[] names = contact.Split(' ');
                    s.Contacts.Add(new Contact { ID = Guid.NewGuid(), FirstNames = names[0], LastNames = names[^1], EmployingCompany = id });
                }
            });
            return id;
        }

        /// <summary>
        /// Ticks the check-box cell of the row showing <paramref name="text"/> in the grid.
        /// </summary>
        public static void Tick(IRenderedComponent<App> app, string grid, string text)
        {
            app.WaitForAssertion(() => Assert.Contains(text, app.Find(grid).TextContent), Wait);
            app.InvokeAsync(() => CheckBoxCell(app, grid, text).ClickAsync(new MouseEventArgs())).GetAwaiter().GetResult();
            app.WaitForAssertion(() => Assert.True(CheckBoxCell(app, grid, text).QuerySelector("input").HasAttribute("checked")), Wait);
        }

        /// <summary>
        /// Ticks the check box labelled <paramref name="label"/> (a browse's Mine, Retired, Advanced settings).
        /// </summary>
        public static void Check(IRenderedComponent<App> app, string label)
        {
            app.WaitForAssertion(() => Assert.Single(app.FindAll("label.e-checkbox-wrapper"), l => l.TextContent.Trim() == label), Wait);
            app.InvokeAsync(() => app.FindAll("label.e-checkbox-wrapper").Single(l => l.TextContent.Trim() == label).QuerySelector("input").ChangeAsync(new ChangeEventArgs { Value = true })).GetAwaiter().GetResult();
        }

        private static IElement CheckBoxCell(IRenderedComponent<App> app, string grid, string text)
        {
            return app.FindAll(grid + " tbody tr").First(r => r.Children.Any(c => c.TextContent.Trim() == text))
                .Children.First(c => c.QuerySelector("input[type='checkbox']") != null);
        }
    }
}
