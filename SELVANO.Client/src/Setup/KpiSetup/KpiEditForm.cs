    /*
     * Edits or deletes one KPI rule in a popup dialog. Open stores the rule, copies its template's
     * flags and shows the dialog, so it must run before submit or Delete, which both use the
     * stored rule. A valid submit sends the rule with PUT and hides the dialog only on success.
     * Delete asks for confirmation, sends DELETE and hides the dialog. OnCloseHandler asks the
     * parent KpiSetupView to refresh.
     */
    using System;
    using System.Collections.Generic;
    using System.Net.Http.Json;
    using System.Threading.Tasks;
    using SELVANO.Shared.Models;
    using Microsoft.AspNetCore.Components;
    using Syncfusion.Blazor.Popups;

    namespace SELVANO.Client.Pages.Setup.KpiSetup
    {
        public partial class KpiEditForm : ComponentBase
        {
            [Parameter] public KpiSetupView KpiSetupView { get; set; }

            [Parameter] public IEnumerable<KpiTemplate> KpiTemplates { get; set; }
            [Parameter] public IEnumerable<ActivityCategory> ActivityCategories { get; set; }
            [Parameter] public IEnumerable<Relation> Relations { get; set; }
            [Parameter] public IEnumerable<EmployeeRole> EmployeeRoles { get; set; }

            /// <summary>
            /// Stays null until Open runs.
            /// </summary>
            private KpiRule KpiRule { get; set; }
            private SfDialog Dialog { get; set; }

            /// <summary>
            /// These flags are copied from the rule's template each time Open runs, so later
            /// template changes don't update them.
            /// </summary>
            private bool HasGoal { get; set; }
            private bool HasNumDays { get; set; }
            private bool HasActivityCategory { get; set; }
            private bool HasCompanyRelation { get; set; }

            protected async Task OnValidSubmitHandler()
            {
                // A rejected save returns early and keeps the dialog open with the entered values.
                if (!(await http.PutAsJsonAsync("api/KpiRules", KpiRule)).IsSuccessStatusCode) return;
                await Close();
            }
            protected async Task OnCloseHandler()
            {
                await KpiSetupView.RefreshHandler();
            }

            protected async Task Delete()
            {
                if (await dialogService.ConfirmAsync(Loc["Are you sure you want to delete this?"], Loc["Delete"]))
                {
                    // The response status isn't checked, so the dialog closes whether or not the
                    // delete succeeded.
                    await http.DeleteAsync($"api/KpiRules/{KpiRule.Id}");
                    await Close();
                }
            }

            public async Task Open(KpiRule kpiRule)
            {
                KpiRule = kpiRule;
                // Open throws if the rule has no TemplateNavigation loaded.
                HasGoal = kpiRule.TemplateNavigation.HasGoal;
                HasNumDays = kpiRule.TemplateNavigation.HasNumDays;
                HasActivityCategory = kpiRule.TemplateNavigation.HasActivityCategory;
                HasCompanyRelation = kpiRule.TemplateNavigation.HasCompanyRelation;

                await Dialog.ShowAsync();
            }

            public async Task Close()
            {
                await Dialog.HideAsync();
            }
        }
    }
