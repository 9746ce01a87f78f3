using System;
using System.Linq;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Client;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Support
{
    /// <summary>
    /// Steps of the organisation and set-up pages: the nth of several alike elements, and the employee picker.
    /// </summary>
    public static class OrganisationSteps
    {
        /// <summary>
        /// Clicks the <paramref name="index"/>th element matching <paramref name="selector"/> once it is there.
        /// </summary>
        public static void ClickAt(IRenderedComponent<App> app, string selector, int index)
        {
            app.WaitForAssertion(() => Assert.True(app.FindAll(selector).Count > index), Wait);
            app.InvokeAsync(() => app.FindAll(selector)[index].ClickAsync(new MouseEventArgs())).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Opens the <paramref name="picker"/>th employee picker on the page and picks the employee shown as
        /// <paramref name="name"/> in its grid.
        /// </summary>
        public static void PickEmployee(IRenderedComponent<App> app, int picker, string name)
        {
            ClickAt(app, "#employeeField button.btn-arrow", picker);
            app.WaitForAssertion(() => Assert.Contains(app.FindAll("#GridEmployeePick")[picker].QuerySelectorAll("tbody td"), c => c.TextContent.Trim() == name), Wait);
            app.InvokeAsync(() => app.FindAll("#GridEmployeePick")[picker].QuerySelectorAll("tbody td").First(c => c.TextContent.Trim() == name)
                .ClickAsync(new MouseEventArgs())).GetAwaiter().GetResult();
        }
    }
}
