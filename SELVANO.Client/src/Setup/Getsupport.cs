/*
 * Handles support links. It reads the SupportID query parameter, stores a non-empty value in
 * AppData.SupportSessionID, and then sends the user to the home page without a full reload.
 */
using Flurl;
using Flurl.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Spinner;
using System.Net.Http.Json;
using System.Web;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;

namespace SELVANO.Client.Pages.Setup
{
    /// <summary>
    /// Only signed-in users in the "User" role can reach this page.
    /// </summary>
    [Authorize(Roles = "User")]
    [Route("/support")]
    public class Getsupport : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }


        [Inject] private HttpClient Http { get; set; }
        [Inject] private AppData AppData { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }


        private string parameterValue;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "h3");
            __builder.AddContent(1, "Parameter Value: ");
            __builder.AddContent(2, this.parameterValue);
            __builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            var absoluteUri = Navigation.ToAbsoluteUri(Navigation.Uri);
            // ParseQueryString URL-decodes the query, so "/support?SupportID=ab%201" yields "ab
            // 1". A missing key yields null.
            var queryParams = HttpUtility.ParseQueryString(absoluteUri.Query);
            var parameterValue = queryParams["SupportID"];

            // An empty or absent value leaves any earlier SupportSessionID unchanged.
            if (!string.IsNullOrEmpty(parameterValue))
            {
                AppData.SupportSessionID = parameterValue;
            }
            // Redirect to the home page
            Navigation.NavigateTo("/", forceLoad: false,replace:false);




        }

    }
}
