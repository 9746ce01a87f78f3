/*
 * Loads KPI rules and their lookup lists from the API into a Syncfusion grid, and routes row
 * clicks to the KPI or plan edit form by the rule's template category. The clicked row index is
 * kept in appData.crmContext, and OnDataBound reads it back to reselect that row when
 * crmContext.activity is set. RefreshHandler refetches only the rules list and then redraws the
 * grid.
 */
using System.Net.Http.Json;
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Grids;

namespace SELVANO.Client.Pages.Setup.KpiSetup;

partial class KpiSetupView
{
    private SfGrid<KpiRule>? Grid;
    private KpiForm? KpiForm;
    private KpiEditForm? KpiEditForm;
    private PlanForm? PlanForm;
    private PlanEditForm? PlanEditForm;

    private IEnumerable<KpiRule> KpiRules;
    private IEnumerable<KpiTemplate> KpiTemplates;
    private IEnumerable<KpiTemplate> PlanTemplates;
    private IEnumerable<ActivityCategory> ActivityCategories;
    private IEnumerable<Relation> Relations;
    private IEnumerable<EmployeeRole> EmployeeRoles;
    private bool  SpinnerVisible;

    protected async Task RecordClickHandler(RecordClickEventArgs<KpiRule> args)
    {
        // Stored before a form opens so that OnDataBound can select the same row after the grid
        // rebinds.
        appData.crmContext.selectedrowindex = args.RowIndex;
        // A "kpi" category opens the KPI edit form and "pg" opens the plan edit form; any other
        // category opens neither.
        if (args.RowData.TemplateNavigation.Category == "kpi")
        {
           await KpiEditForm.Open(args.RowData);
        }
        if (args.RowData.TemplateNavigation.Category == "pg")
        {
            await PlanEditForm.Open(args.RowData);
        }
    }

    protected async Task OnDataBound(object args)
    {
        if (appData.crmContext.activity != null)
        {
            await this.Grid.SelectRowAsync(appData.crmContext.selectedrowindex.Value);
        }
    }

    public async Task RefreshHandler()
    {
        // KpiRules stays null while the request runs, and SpinnerVisible is true for that time.
        KpiRules = null;
        SpinnerVisible = true;
        KpiRules = await http.GetFromJsonAsync<IEnumerable<KpiRule>>("api/KpiRules");
        SpinnerVisible = false;
        await Grid.Refresh();
    }

    protected async Task AddKpi()
    {
        await KpiForm.Open();
    }

    protected async Task AddPlan()
    {
        await PlanForm.Open();
    }

    protected override async Task OnInitializedAsync()
    {
        SpinnerVisible = true;
        
        // The six requests run one after another; SpinnerVisible turns false only after the last
        // one finishes.
        KpiRules = await http.GetFromJsonAsync<
            IEnumerable<KpiRule>>("api/KpiRules");
    
        KpiTemplates = await http.GetFromJsonAsync<
            IEnumerable<KpiTemplate>>("api/KpiTemplates/GetKpiTemplates");

        PlanTemplates = await http.GetFromJsonAsync<
            IEnumerable<KpiTemplate>>("api/KpiTemplates/GetPlanTemplates");

        ActivityCategories = await http.GetFromJsonAsync<
            IEnumerable<ActivityCategory>>("api/ActivityCategories");

        Relations = await http.GetFromJsonAsync<
            IEnumerable<Relation>>("api/Relations");
        
        EmployeeRoles = await http.GetFromJsonAsync<
            IEnumerable<EmployeeRole>>("api/EmployeesRoles");

        SpinnerVisible = false;
    }
}
