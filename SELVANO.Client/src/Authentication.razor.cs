/*
 * Sends requests on /authentication/{action} to RemoteAuthenticatorView, passing the route segment
 * as Action and supplying custom LogOut and LoggingIn content. When the view renders the LogOut
 * content, the "logged-out" action shows a static confirmation. Any other action sends the browser
 * to the authority's /v2/logout endpoint, built from the authority and client id in the injected
 * AppData.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace SELVANO.Client.Pages
{
    [Route("/authentication/{action}")]
    public class Authentication : ComponentBase
    {
        [Parameter]
        public string? Action { get; set; }

        [Inject]
        SELVANO.Client.Services.AppData appData { get; set; }
        [Inject]
        private HttpClient http { get; set; }


        [Inject]
        private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        protected override void OnInitialized()
        {
            Console.WriteLine("Authentication: " + Action);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            RenderFragment logOut = logOutBuilder =>
            {
                // "logged-out" is the return leg after the authority has ended the session, so it
                // must not trigger another logout redirect.
                if (Action == "logged-out")
                {
                    logOutBuilder.AddMarkupContent(3, "<div><h1>Logged Out</h1>\n                    <p>You have been successfully logged out.</p></div>");
                    return;
                }
                string authority = appData.authority;
                string clientId = appData.clientid;
                // returnTo is the app's base URI, so the authority sends the browser back to the
                // app root.
                Navigation.NavigateTo($"{authority}/v2/logout?client_id={clientId}&returnTo={Navigation.BaseUri}", false, false);
            };
            // An empty fragment replaces the view's default logging-in content, so nothing is
            // shown while sign-in is in progress.
            RenderFragment loggingIn = loggingInBuilder => { };

            builder.OpenComponent<RemoteAuthenticatorView>(0);
            builder.AddAttribute(1, "Action", Action);
            builder.AddAttribute(2, "LogOut", logOut);
            // Sequence number 3 is skipped here because the logOut fragment already uses it for
            // its markup.
            builder.AddAttribute(4, "LoggingIn", loggingIn);
            builder.CloseComponent();
        }
    }
}
