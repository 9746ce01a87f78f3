using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Client;
using Xunit;
using static SELVANO.Tests.Support.ClientContext;

namespace SELVANO.Tests.Support
{
    /// <summary>
    /// Steps of the activity jobs that the shared helpers do not take: a right click on a grid cell.
    /// </summary>
    public static class ActivitySteps
    {
        /// <summary>
        /// Right-clicks the cell of <paramref name="grid"/> that shows exactly <paramref name="text"/>, as a user opens
        /// the grid's context menu.
        /// </summary>
        public static void RightClickCell(IRenderedComponent<App> app, string grid, string text)
        {
            app.WaitForAssertion(() => Assert.Contains(app.FindAll(grid + " tbody td"), e => e.TextContent.Trim() == text), Wait);
            app.InvokeAsync(() => app.FindAll(grid + " tbody td").First(e => e.TextContent.Trim() == text).ContextMenuAsync(new MouseEventArgs { Button = 2 }))
                .GetAwaiter().GetResult();
        }
    }
}
