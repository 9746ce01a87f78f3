/*
 * Lists the ids of all system time zones, sorted, in a drop-down that shows the current local zone
 * as selected. Picking a different zone passes the id to the JavaScript function
 * "timeZoneInfo.set" and then forces a full page reload. The selection is always read back from
 * TimeZoneInfo.Local rather than kept in a field, so a new choice shows up only after the reload.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace SELVANO.Client.Pages.Setup;

public class TimeZoneSwitcher : ComponentBase
{
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "select");
        builder.AddAttribute(1, "value", BindConverter.FormatValue(SelectedTimeZoneId));
        builder.AddAttribute(2, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SelectedTimeZoneId = value, SelectedTimeZoneId));
        builder.SetUpdatesAttributeName("value");
        // Sorting uses the default string comparison, so for example "America/Chicago" comes
        // before "Europe/Berlin".
        var timeZoneIds = TimeZoneInfo.GetSystemTimeZones().Select(tz => tz.Id).OrderBy(id => id);
        foreach (var timeZoneId in timeZoneIds)
        {
            builder.OpenElement(3, "option");
            builder.AddAttribute(4, "value", timeZoneId);
            // Marks the option for the local zone directly as well as through the select's value.
            builder.AddAttribute(5, "selected", IsSelectedTimeZone(timeZoneId));
            builder.AddContent(6, timeZoneId);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    private bool IsSelectedTimeZone(string timeZoneId) => timeZoneId == SelectedTimeZoneId;

    private string SelectedTimeZoneId
    {
        get => TimeZoneInfo.Local.Id;
        set
        {
            // Picking the zone already in effect does nothing, so no reload happens.
            if (TimeZoneInfo.Local.Id != value)
            {
                ((IJSInProcessRuntime)JSRuntime).InvokeVoid("timeZoneInfo.set", value);
                // The second argument, true, makes the browser load the page from the server again
                // instead of routing inside the running app.
                NavigationManager.NavigateTo(NavigationManager.Uri, true);
            }
        }
    }
}
