/*
 * Page at /remote that hosts a jQuery-based remote-support join box. The markup brings in a
 * Bootstrap 3 stylesheet and an empty container with id isl-connectbox. It also contains an inline
 * script that, on document ready, calls the ISLOnlineJoin plugin on that container with a server
 * address and language code 'en'. After the first render, the component runs LoadScripts and then
 * calls the JavaScript function initializeISLOnlineJoin.
 */
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;

namespace SELVANO.Client.Pages.Setup
{
    [Route("/remote")]
    public class RemoteSupport : ComponentBase
    {

        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The integrity hash makes the browser refuse the stylesheet if its content does not
            // match. Crossorigin anonymous fetches it without credentials, which the integrity
            // check needs for a cross-origin file.
            __builder.AddMarkupContent(0, "<link href=\"https://maxcdn.bootstrapcdn.com/bootstrap/3.3.7/css/bootstrap.min.css\" rel=\"stylesheet\" integrity=\"sha384-BVYiiSIFeK1dGmJRAkycuHAHRg32OmUcww7on3RYdg4Va+PmSTsz/K68vbdEjh4u\" crossorigin=\"anonymous\">\n\n<link href=\"css/styles.css\" rel=\"stylesheet\">\n\n");
            __builder.AddMarkupContent(1, "<div class=\"container\"><div class=\"row\"><div id=\"isl-connectbox\"></div></div></div>\n\n\n\n\n");
            __builder.OpenElement(2, "script");
            __builder.AddMarkupContent(3, "\n    $(document).ready(function () {\n        $(\"#isl-connectbox\").ISLOnlineJoin({\n            serverUrl: 'https://www.islonline.net',\n            languageCode: 'en'\n            // autoQuery: false, //disables automatic query when session code is entered\n            // showWarning : false //hide warning for joining sessions\n            // translationsUrl: 'js/translations.js' //path for custom translations\n            // minimal: true\n        });\n    });\n");
            __builder.CloseElement();
        }

        /// <summary>
        /// The firstRender check limits this work to once per component instance, after the
        /// isl-connectbox container is in the DOM.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                LoadScripts();
                // LoadScripts runs before this call and returns without awaiting anything.
                await JSRuntime.InvokeVoidAsync("initializeISLOnlineJoin");
            }
        }

        /// <summary>
        /// Builds descriptors for jQuery first and the join plugin second, the order in which a
        /// jQuery plugin depends on jQuery.
        /// </summary>
        private void LoadScripts()
        {
            var jqueryScript = new ElementReference("script")
            {
                Id = "jquery-script",
                Source = "https://code.jquery.com/jquery-1.12.4.min.js"
            };
            jqueryScript.SetAttribute("integrity", "sha256-ZosEbRLbNQzLpnKIkEdrPv7lOy9C27hHQ+Xp8a4MxAQ=");
            jqueryScript.SetAttribute("crossorigin", "anonymous");
            jqueryScript.AddScriptToDocument();

            var islonlineScript = new ElementReference("script")
            {
                Source = "https://www.islonline.com/static/v7/scripts/islonline-join.jquery.min.js"
            };
            islonlineScript.AddScriptToDocument();
        }

        /// <summary>
        /// Inside RemoteSupport, this nested class hides the Blazor ElementReference struct of the
        /// same name.
        /// </summary>
        public class ElementReference
        {
            public string? Id { get; set; }

            public string? Source { get; set; }

            public ElementReference(string tagName)
            {
                // The tag name is stored in Id and is then overwritten by any Id in an object
                // initializer. For example, the jQuery descriptor ends with "jquery-script", while
                // the plugin descriptor keeps "script".
                Id = tagName;
            }

            public void SetAttribute(string attributeName, string value)
            {

            }

            public void AddScriptToDocument()
            {

            }
        }

    }
}
