/*
 * Declares four component parameters that Blazor assigns from the attributes a parent passes when
 * it renders this component.
 */
using SELVANO.Shared.Models;

using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using SELVANO.Client.Resources;
using Microsoft.AspNetCore.Components.Forms;
using SELVANO.Shared;
using Syncfusion.Blazor.Popups;
using System.Web;

namespace SELVANO.Client.Pages.Setup.InfoPickSetup
{
    public partial class InfoPickProjectEditForm : ComponentBase
    {
        /// <summary>
        /// Reference-typed parameters stay null if the parent leaves them out.
        /// </summary>
        [Parameter]
        public InfoPickBrowse InfoPickBrowseParent { get; set; }
        [Parameter]
        public InfoPickProject InfoPickProject { get; set; }
        /// <summary>
        /// Defaults to false when the parent omits it.
        /// </summary>
        [Parameter]
        public bool IsNewInfoPick { get; set; }
        [Parameter]
        public string Text { get; set; }
    }
}
