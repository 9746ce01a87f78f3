/*
 * Loads contact activity levels for the current employee into a chart. Initialization polls until
 * the shared employee is available, then fetches the list from the dashboards API, and
 * RefreshChartAsync redraws the chart on demand.
 */
using System.Net.Http.Json;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Charts;

namespace SELVANO.Client.Pages.Dashboards;
public partial class ContactActivityLevel
{
    [Inject]
    HttpClient http { get; set; }
    [Inject]
    AppData appData { get; set; }

    [Parameter]
    public string Title { get; set; }
  
    SfChart? Chart { get; set; }
    List<DashContactActivityLevel>? ChartData { get; set; }

    public async Task RefreshChartAsync()
    {
        await Chart.RefreshAsync();
    }
    protected override async Task OnInitializedAsync()
    {
        while (appData.CurrentEmployee == null)
        {
            await Task.Delay(1000);
        }
        // The employee ID sits inside literal braces in the path, as in
        // .../GetContactActivityLevels/{id}.
        List<DashContactActivityLevel>? data = await http.GetFromJsonAsync<List<DashContactActivityLevel>>($"api/Dashboards/GetContactActivityLevels/" + "{" + appData.CurrentEmployee.ID.ToString() + "}");
        ChartData = data;
    }
}
