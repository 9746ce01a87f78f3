/*
 * Lets the current employee arrange dashboard panels, then save or reset the arrangement through
 * the dashboards API. Initialization waits for the shared employee and then loads the saved panels
 * while the spinner flag is set. Panel layout children are collected through a write-only
 * property, so resize events can redraw the chart of one panel or of every panel.
 */
using System.Net.Http.Json;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Layouts;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Dashboards;

[Route("/dashboard/dashboardeditor")]
public partial class DashboardEditor
{
    [Inject]
    IStringLocalizer<GlobalRes> Loc { get; set; }

    [Inject]
    NavigationManager navigation { get; set; }
    [Inject]
    SfDialogService dialogService { get; set; }
    [Inject]
    HttpClient http { get; set; }
    [Inject]
    AppData appData { get; set; }

    SfDashboardLayout DashboardLayout { get; set; }
    List<PanelModelLayout> PanelModelLayouts { get; set; } = new();
  

    List<PanelModel>? PanelModels { get; set; }

    /// <summary>
    /// Setter only: each assignment appends to PanelModelLayouts instead of replacing it, so
    /// assigning the same layout twice stores it twice.
    /// </summary>
    PanelModelLayout PanelModelLayout { set => PanelModelLayouts.Add(value); }

    private bool SpinnerVisible { get; set; }
   

    /// <summary>
    /// Only the listed Ids are handled, and an unlisted Id does nothing; Find returns the first
    /// collected layout whose panel has that Id.
    /// </summary>
    public async Task ResizingHandler(ResizeArgs args)
    {
        if (args.Id == "TOPFCAST")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "TOPFCAST").RefreshChartAsync();
        }
        if (args.Id == "SPEED")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "SPEED").RefreshChartAsync();
        }
        if (args.Id == "ROLLING")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "ROLLING").RefreshChartAsync();
        }
        if (args.Id == "PIPELINE")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "PIPELINE").RefreshChartAsync();
        }
        if (args.Id == "MDAY0")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "MDAY0").RefreshChartAsync();
        }
        if (args.Id == "LEADS")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "LEADS").RefreshChartAsync();
        }
        if (args.Id == "FUNNEL")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "FUNNEL").RefreshChartAsync();
        }
        if (args.Id == "CONTACTLEV")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "CONTACTLEV").RefreshChartAsync();
        }
        if(args.Id == "COMPACT10")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "COMPACT10").RefreshChartAsync();
        }
        if(args.Id == "ACTPLAN")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "ACTPLAN").RefreshChartAsync();
        }
        if(args.Id == "ACTLEV37")
        {
            await PanelModelLayouts.Find(x => x.PanelModel.Id == "ACTLEV37").RefreshChartAsync();
        }
    }
    private async Task ResizingWindow(ResizeArgs args)
    {

        // Only resizes the user caused trigger the refresh, and the layout is refreshed before the
        // panel charts.
        if (args.IsInteracted)
        {
            await DashboardLayout.RefreshAsync();
            await RefreshPanels();
        }
    }
    private async Task OnCreated()
    {

        await DashboardLayout.RefreshAsync();
    }
    private async Task RefreshPanels()
    {
        // Each panel is awaited before the next one starts, so the charts refresh one after
        // another.
        foreach(var p in PanelModelLayouts)
        {
            await p.RefreshChartAsync();
        }
    }
    protected async Task SavePanels(EventArgs args)
    {
        // Serialize gives the panels' current positions and sizes, and the PUT path wraps the
        // employee ID in literal braces.
        List<PanelModel> panels = await DashboardLayout.Serialize();
        var res = await http.PutAsJsonAsync<List<PanelModel>>("/api/Dashboards/{" + appData.CurrentEmployee.ID.ToString() + "}", panels);
        // Navigation to the dashboard view happens only after the user dismisses the success
        // alert; on failure the editor stays open.
        if (res.IsSuccessStatusCode)
        {
            await dialogService.AlertAsync(Loc["Dashboard panels saved"], Loc["Saved"]);
            navigation.NavigateTo("dashboard/dashboardview", false, false);
        }
        else
        {
            await dialogService.AlertAsync(Loc["Dashboard panels could not be saved"], Loc["Failed"]);
        }
    }
    protected async Task ResetPanels()
    {
        bool confirm = await dialogService.ConfirmAsync(Loc["Are you sure you want to reset the dashboard?"], Loc["Dashboard reset"]);
        // Declining sends nothing, and a failed reset shows no message and leaves the page as it
        // is.
        if (confirm)
        {
            var res = await http.PutAsJsonAsync<Guid>("api/Dashboards/ResetDashboard", appData.CurrentEmployee.ID);
            if (res.IsSuccessStatusCode)
            {
                await dialogService.AlertAsync(Loc["Dashboard has been reset"], Loc["Dashboard reset"]);
                navigation.NavigateTo("dashboard/dashboardview", false, false);
            }
        }
    }


    protected override async Task OnInitializedAsync()
    {
        // Polls once a second with no timeout, because every request below needs the employee ID.
        while (appData.CurrentEmployee == null)
        {
            await Task.Delay(1000);
        }
        SpinnerVisible = true;
        List<PanelModel>? panels = await http.GetFromJsonAsync<List<PanelModel>>("api/Dashboards/GetDashboardPanels/" + "{" + appData.CurrentEmployee.ID.ToString() + "}");
        PanelModels = panels;
        SpinnerVisible = false;
    }
}
