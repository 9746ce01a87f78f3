/*
 * Code-behind for a Blazor dashboard panel that can hold one of eight inner chart, grid or gauge
 * components. The component properties stay null unless assigned. After the first render, the
 * panel takes its Title from whichever one is set and triggers one more render. RefreshChartAsync
 * refreshes every component that is non-null.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace SELVANO.Client.Pages.Dashboards;

/// <summary>
/// Component for a panel model (e.g. a panel with an inner graph).
/// </summary>
public partial class PanelModelLayout : ComponentBase
{
    [Parameter] public Syncfusion.Blazor.Layouts.PanelModel PanelModel { get; set; }

    [Parameter] public bool Editable { get; set; }

    private string Title { get; set; }

    /// <summary>
    /// Each non-null property here is refreshed by RefreshChartAsync and can supply the panel
    /// title.
    /// </summary>
    private TopSalesPossibilities TopSalesPossibilities { get; set; }
    private CompMostActivity CompMostActivity { get; set; }
    private SalesFunnel SalesFunnel { get; set; }
    private ActivityLevel ActivityLevel { get; set; }
    private MyDay MyDay { get; set; }
    private ActivitySpeed ActivitySpeed { get; set; }
    private PlannedActivityLevel PlannedActivityLevel { get; set; }
    private ContactActivityLevel ContactActivityLevel { get; set; }

    /// <summary>
    /// Refreshes the chart within the dashboard panel if there is one.
    /// </summary>
    public async Task RefreshChartAsync()
    {
        // Refreshes run one after another in declaration order. SalesFunnel's refresh is
        // synchronous, so it is not awaited.
        if (TopSalesPossibilities != null)
            await TopSalesPossibilities.RefreshChartAsync();

        if (CompMostActivity != null)
            await CompMostActivity.RefreshChartAsync();

        if (SalesFunnel != null)
            SalesFunnel.RefreshChart();

        if (ActivityLevel != null)
            await ActivityLevel.RefreshChartAsync();
        
        if (MyDay != null)
            await MyDay.RefreshGridAsync();

        if (ActivitySpeed != null)
            await ActivitySpeed.RefreshGaugeAsync();

        if (PlannedActivityLevel != null)
            await PlannedActivityLevel.RefreshChartAsync();

        if (ContactActivityLevel != null)
            await ContactActivityLevel.RefreshChartAsync();
    }

    /// <summary>
    /// If more than one component is set, later checks overwrite earlier ones. For example, with
    /// both SalesFunnel and MyDay set, the title comes from MyDay.
    /// </summary>
    private void SetPanelTitle()
    {
        if (TopSalesPossibilities != null)
            Title = TopSalesPossibilities.Title;

        if (CompMostActivity != null)
            Title = CompMostActivity.Title;

        if (SalesFunnel != null)
            Title = SalesFunnel.Title;

        if (ActivityLevel != null)
             Title = ActivityLevel.Title;

        if (MyDay != null)
            Title = MyDay.Title;

        if (ActivitySpeed != null)
            Title = ActivitySpeed.Title;

        if (PlannedActivityLevel != null)
            Title = PlannedActivityLevel.Title;

        if (ContactActivityLevel != null)
            Title = ContactActivityLevel.Title;
    }

    protected override void OnAfterRender(bool firstRender)
    {
        // Title stays null until this runs. StateHasChanged causes another render that shows it,
        // and the firstRender check keeps that render from repeating the cycle.
        if (firstRender)
        {
            SetPanelTitle();
            StateHasChanged();
        }
    }
}
