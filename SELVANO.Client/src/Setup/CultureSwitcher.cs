/*
 * Renders a drop-down for choosing the formatting culture (CultureInfo.CurrentCulture) from a
 * fixed list of Danish and US English. Choosing a different entry passes the culture name to the
 * JavaScript function cultureInfo.set. It then reloads the current address with forceLoad, so the
 * browser fetches the page again instead of routing inside the app. The setter itself never
 * assigns CurrentCulture.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Globalization;

namespace SELVANO.Client.Pages.Setup
{
    public class CultureSwitcher : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Array order is the order the options appear in. Each option's value and text are the
        /// culture name, e.g. "da" and "en-US".
        /// </summary>
        private CultureInfo[] supportedCultures = new CultureInfo[]
        {
            new CultureInfo("da"),
            new CultureInfo("en-US"),
        };

        private CultureInfo Culture
        {
            get => CultureInfo.CurrentCulture;
            set
            {
                if (CultureInfo.CurrentCulture != value)
                {
                    // The cast needs an in-process JavaScript runtime, as in WebAssembly; with any
                    // other runtime it throws InvalidCastException.
                    var js = (IJSInProcessRuntime)JSRuntime;
                    js.InvokeVoid("cultureInfo.set", value.Name);

                    NavigationManager.NavigateTo(NavigationManager.Uri, forceLoad: true);
                }
            }
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "select");
            // The select gets CurrentCulture's name, so an option is only preselected when the
            // names match. For example, "en-US" matches, while a current culture of "en-GB"
            // matches no option.
            __builder.AddAttribute(1, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue<System.Globalization.CultureInfo>(Culture, (System.Globalization.CultureInfo)null));
            __builder.AddAttribute<Microsoft.AspNetCore.Components.ChangeEventArgs>(2, "onchange", Microsoft.AspNetCore.Components.EventCallbackFactoryBinderExtensions.CreateBinder<System.Globalization.CultureInfo>(Microsoft.AspNetCore.Components.EventCallback.Factory, (object)this, (CultureInfo __value) => Culture = __value, Culture, (CultureInfo)null));
            // Marks "value" as the attribute the onchange binder updates, so the renderer keeps
            // the DOM selection in step with Culture.
            __builder.SetUpdatesAttributeName("value");
            foreach (var culture in supportedCultures)
            {
                __builder.OpenElement(3, "option");
                __builder.AddAttribute(4, "value", culture);
                __builder.AddContent(5, culture.Name);
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }
    }
}
