/*
 * Waits until the current employee is known, then loads that employee's speed figures for a
 * circular gauge. RefreshGaugeAsync redraws the gauge on demand.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.CircularGauge;
using System.Net.Http.Json;
using Syncfusion.Blazor.Data;
using Newtonsoft.Json;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Dashboards;

public partial class ActivitySpeed
{
    [Parameter] public string Title { get; set; }
    SfCircularGauge Gauge { get; set; }
    DashSpeed DashSpeed { get; set; }
    public async Task RefreshGaugeAsync()
    {
        await Gauge.RefreshAsync();
    }
    protected override async Task OnInitializedAsync()
    {
        // Polls once a second with no timeout, so if no employee is ever set, initialization never
        // finishes and DashSpeed stays null.
        while (appData.CurrentEmployee == null)
        {
            await Task.Delay(1000);
        }

        DashSpeed = await http.GetFromJsonAsync<DashSpeed>($"api/Dashboards/GetSpeed/{{{appData.CurrentEmployee.ID}}}");
    }

}
