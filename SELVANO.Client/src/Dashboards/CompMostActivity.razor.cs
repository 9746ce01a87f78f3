/*
 * Loads the current employee's per-company activity into a chart. A click on a point opens that
 * company's page, recording the current page in history first.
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

public partial class CompMostActivity
{
    [Parameter] public string Title { get; set; }
    SfChart Chart { get; set; }
    [Inject] NavigationManager navigationManager { get; set; }
    [Inject] private HttpClient http { get; set; }
    [Inject] private AppData appData { get; set; }
    List<DashActivityOnCompany> ChartData { get; set; }

    public void OnPointClickEvent(PointEventArgs args)
    {
        // PointIndex is matched by position, e.g. point 2 maps to ChartData's third element, so
        // chart point order must follow ChartData's order.
        Guid CpnId = ChartData.ElementAt((int)args.PointIndex).Company;
        appData.AddPageToHistory(navigationManager.Uri);
        navigationManager.NavigateTo($"company/view/{CpnId}");
    }

    public async Task RefreshChartAsync()
    {
        await Chart.RefreshAsync();
    }
    protected override async Task OnInitializedAsync()
    {
        // Fetching needs the employee ID, so this waits for it, checking once a second with no
        // timeout.
        while (appData.CurrentEmployee == null)
        {
            await Task.Delay(1000);
        }

        ChartData = await http.GetFromJsonAsync<List<DashActivityOnCompany>>($"api/Dashboards/GetCompanyActivities/{appData.CurrentEmployee.ID}");
        // Replaces the Title parameter with the chart's own title after loading.
        Title = Chart.Title;
    }

}
