/*
 * Renders a static GDPR landing page, limited to the Admin and Config roles, with three links to
 * other legal pages and a style for the section's side margins. The page is two fixed markup
 * frames, so its output is the same on every render.
 */
using System.Net.Http;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace SELVANO.Client.Pages.Setup.Legal
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/legal/browse")]
    public class Gdpr : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0,
                "<div class=\"control-section main-padded\"><h3>GDPR</h3>\n" +
                "    <span class=\"oi oi-wrench\"></span><a href=\"/legal/findperson\">Find Person</a>\n" +
                "    <span class=\"oi oi-wrench\"></span><a href=\"/legal/gdprhistory\">GDPR historik</a>\n" +
                "    <span class=\"oi oi-wrench\"></span><a href=\"/legal/confirmgdpr\">GDPR aftale</a></div>\n\n");
            // Each side margin is 20% of the width, dropping to 10% on screens 768px wide or less;
            // for example, a 1000px window leaves 600px for the links.
            builder.AddMarkupContent(1,
                "<style>\n" +
                "    .control-section {\n" +
                "        margin: 0 20% 0 20%;\n" +
                "    }\n\n" +
                "    @media screen and (max-width: 768px) {\n" +
                "        .control-section {\n" +
                "            margin: 0 10% 0 10%;\n" +
                "        }\n" +
                "    }\n" +
                "</style>");
        }

        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData? AppData { get; set; }
        [Inject] private HttpClient? Http { get; set; }
        [Inject] private NavigationManager? NavigationManager { get; set; }
    }
}
