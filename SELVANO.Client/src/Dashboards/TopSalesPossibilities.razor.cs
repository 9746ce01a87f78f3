/*
 * Once AppData has a current employee, fetches that employee's top forecast list from the API and
 * binds it to the chart as ChartData. OnInitializedAsync polls AppData once a second until
 * CurrentEmployee is set, because the request URL needs that employee's ID. A point click maps the
 * point index back into ChartData, records the current page in AppData's history and then
 * navigates.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Charts;
using System.Net.Http.Json;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Dashboards;

/// <summary>
/// Dashboard panel: the current employee's largest open opportunities as bars; a click opens the
/// opportunity.
/// </summary>
public partial class TopSalesPossibilities
{
    [Parameter] public string Title { get; set; }
    SfChart Chart { get; set; }
    [Inject] NavigationManager navigationManager { get; set; }
    [Inject] private HttpClient http { get; set; }
    [Inject] private AppData appData { get; set; }
    List<DashTop10Forecast> ChartData { get; set; }

    public void OnPointClickEvent(PointEventArgs args)
    {
        // Takes the clicked point's index as a position in ChartData, so the chart's points must
        // follow the list order.
        Guid oppId = ChartData.ElementAt((int)args.PointIndex).Opportunity;
        appData.AddPageToHistory(navigationManager.Uri);
        navigationManager.NavigateTo($"opportunity/view/{oppId}");
    }

    public async Task RefreshChartAsync()
    {
        await Chart.RefreshAsync();
    }

    protected override async Task OnInitializedAsync()
    {
        // The request needs the current employee's ID.
        while (appData.CurrentEmployee == null)
        {
            await Task.Delay(1000);
        }

        ChartData = await http.GetFromJsonAsync<List<DashTop10Forecast>>($"api/Dashboards/GetTop10Forecast/{appData.CurrentEmployee.ID}");
    }
}
