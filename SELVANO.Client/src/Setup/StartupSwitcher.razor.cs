/*
 * Renders a drop-down of start screens and keeps the chosen one in browser local storage under the
 * key "startscreen". The select's value is read from local storage on every render, and its change
 * binder writes the new choice straight back, so no field holds the choice between renders.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace SELVANO.Client.Pages.Setup;

public class StartupSwitcher : ComponentBase
{
    /// <summary>
    /// Each entry is both the option's value and its visible text.
    /// </summary>
    private string[] supportedStartScreens = new []
    {
        "Dashboard",
        "Companies",
        "Contacts",
        "ToDo",
        "MyCalls",
        "Calendar",
        "Empty"
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "select");
        builder.AddAttribute(1, "value", BindConverter.FormatValue(StartupScreen));
        builder.AddAttribute(2, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => StartupScreen = value, StartupScreen));
        // Tells the renderer that the change event updates the value attribute, so its diff stays
        // in step with what the browser shows.
        builder.SetUpdatesAttributeName("value");
        foreach (var screen in supportedStartScreens)
        {
            builder.OpenElement(3, "option");
            builder.AddAttribute(4, "value", screen);
            builder.AddContent(5, screen);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Every get and set goes to local storage synchronously, which the synchronous storage service
    /// allows.
    /// </summary>
    private string StartupScreen
    {
        get
        {
            return localStorage.GetItemAsString("startscreen");
        }
        set
        {
            localStorage.SetItemAsString("startscreen", value);
        }
    }
    [Inject]
    private ISyncLocalStorageService localStorage { get; set; }
}
