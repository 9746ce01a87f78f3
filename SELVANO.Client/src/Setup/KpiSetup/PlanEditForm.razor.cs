/*
 * Edits one KPI rule inside a Syncfusion dialog. Open stores the rule, copies four feature flags
 * from its template and shows the dialog. A valid submit PUTs the rule and a confirmed delete
 * sends a DELETE, and each then hides the dialog through Close. OnCloseHandler asks the parent
 * KpiSetupView to refresh.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Popups;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components.Forms;
using System.Net.Http.Json;
using System.Net.Mime;
using System.Text.Json;

namespace SELVANO.Client.Pages.Setup.KpiSetup
{
    public partial class PlanEditForm
    {
        [Parameter]
        public KpiSetupView KpiSetupView { get; set; }
        [Parameter]
        public IEnumerable<KpiTemplate> PlanTemplates { get; set; }
        [Parameter]
        public IEnumerable<ActivityCategory> ActivityCategories { get; set; }
        [Parameter]
        public IEnumerable<Relation> Relations { get; set; }
        [Parameter]
        public IEnumerable<EmployeeRole> EmployeeRoles { get; set; }
        private KpiRule PlanRule { get; set; }
        private SfDialog Dialog;
        private bool HasGoal { get; set; }
        private bool HasNumDays { get; set; }
        private bool HasActivityCategory { get; set; }
        private bool HasCompanyRelation { get; set; }
        protected async Task OnValidSubmitHandler()
        {
            // When the server rejects the update, the dialog stays open so the user can correct
            // the rule and submit again.
            if (!(await http.PutAsJsonAsync("api/KpiRules", PlanRule)).IsSuccessStatusCode) return;
            await Close();
        }
        protected async Task OnCloseHandler()
        {
            // Reloads the parent view so that it shows the result of any save or delete.
            await KpiSetupView.RefreshHandler();
        }
        protected async Task Delete()
        {
            if (await dialogService.ConfirmAsync(Loc["Are you sure you want to delete this?"], Loc["Delete"]))
            {
                await http.DeleteAsync($"api/KpiRules/{PlanRule.Id}");
                await Close();
            }
        }
        public async Task Open(KpiRule planRule)
        {
            PlanRule = planRule;
            // The flags come from the rule's template when the dialog opens, so TemplateNavigation
            // must be non-null here.
            HasGoal = planRule.TemplateNavigation.HasGoal;
            HasNumDays = planRule.TemplateNavigation.HasNumDays;
            HasActivityCategory = planRule.TemplateNavigation.HasActivityCategory;
            HasCompanyRelation = planRule.TemplateNavigation.HasCompanyRelation;
            await Dialog.ShowAsync();
        }
        public async Task Close()
        {
            await Dialog.HideAsync();
        }
    }
}
