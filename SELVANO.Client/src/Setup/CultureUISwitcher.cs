/*
 * Renders a drop-down for choosing the display language (CultureInfo.CurrentUICulture) from a
 * fixed list of Danish and US English. It mirrors CultureSwitcher, but reads and compares the UI
 * culture and hands the chosen name to the JavaScript function cultureUIInfo.set. A change then
 * reloads the current address with forceLoad, so the page is fetched anew. The UI culture is never
 * assigned here directly.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Globalization;

namespace SELVANO.Client.Pages.Setup
{

    public class CultureUISwitcher : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Each option renders with the culture name as both value and text, e.g. "da" or "en-US".
        /// </summary>
        private CultureInfo[] supportedCultures = new CultureInfo[]
        {
            new CultureInfo("da"),
            new CultureInfo("en-US"),
        };

        private CultureInfo Culture
        {
            get => CultureInfo.CurrentUICulture;
            set
            {
                // Picking the entry that is already current does nothing, so no reload happens.
                if (CultureInfo.CurrentUICulture != value)
                {
                    // This only works when the injected runtime is in-process, as in WebAssembly;
                    // otherwise the cast throws InvalidCastException.
                    var js = (IJSInProcessRuntime)JSRuntime;
                    js.InvokeVoid("cultureUIInfo.set", value.Name);

                    NavigationManager.NavigateTo(NavigationManager.Uri, forceLoad: true);
                }
            }
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "select");
            __builder.AddAttribute(1, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue<System.Globalization.CultureInfo>(Culture, (System.Globalization.CultureInfo)null));
            __builder.AddAttribute<Microsoft.AspNetCore.Components.ChangeEventArgs>(2, "onchange", Microsoft.AspNetCore.Components.EventCallbackFactoryBinderExtensions.CreateBinder<System.Globalization.CultureInfo>(Microsoft.AspNetCore.Components.EventCallback.Factory, (object)this, (CultureInfo __value) => Culture = __value, Culture, (CultureInfo)null));
            __builder.SetUpdatesAttributeName("value");
            foreach (var culture in supportedCultures)
            {
                // Sequence numbers 3 to 5 repeat on each loop pass; the renderer tells the options
                // apart by their order.
                __builder.OpenElement(3, "option");
                __builder.AddAttribute(4, "value", culture);
                __builder.AddContent(5, culture.Name);
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }
    }
}
