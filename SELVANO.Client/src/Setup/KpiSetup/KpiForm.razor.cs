/*
 * A dialog form for creating a KPI rule. Choosing a template copies its identity, name and text
 * into the rule being edited, and decides which optional fields (goal, number of days, activity
 * category, company relation) apply. Submitting posts the rule to the API and, on success, closes
 * the dialog, which also resets the rule. Closing refreshes the parent setup view.
 */
using Blazored.LocalStorage;
using BlazorDialog;
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.KpiSetup
{
    public partial class KpiForm
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        NavigationManager navigationManager { get; set; }
        [Inject]
        HttpClient http { get; set; }
        [Inject]
        AppData appData { get; set; }
        [Parameter]
        public KpiSetupView KpiSetupView { get; set; }
        [Parameter]
        public IEnumerable<KpiTemplate> KpiTemplates { get; set; }
        [Parameter]
        public IEnumerable<ActivityCategory> ActivityCategories { get; set; }
        [Parameter]
        public IEnumerable<Relation> Relations { get; set; }
        [Parameter]
        public IEnumerable<EmployeeRole> EmployeeRoles { get; set; }

        private SfDialog Dialog { get; set; }
        /// <summary>
        /// The rule being edited. Close replaces it with a new instance, so the next Open starts
        /// empty.
        /// </summary>
        private KpiRule KpiRule { get; set; } = new KpiRule();
        /// <summary>
        /// These flags mirror the last selected template and are set only in SelectTemplateHandler.
        /// </summary>
        private bool HasGoal { get; set; }
        private bool HasNumDays { get; set; }
        private bool HasActivityCategory { get; set; }
        private bool HasCompanyRelation { get; set; }

        protected void SelectTemplateHandler(SelectEventArgs<KpiTemplate> args)
        {
            KpiRule.Template = args.ItemData.ID;
            KpiRule.Name = args.ItemData.Name;
            KpiRule.Text = args.ItemData.TextTemplate;
            HasGoal = args.ItemData.HasGoal;
            HasNumDays = args.ItemData.HasNumDays;
            HasActivityCategory = args.ItemData.HasActivityCategory;
            HasCompanyRelation = args.ItemData.HasCompanyRelation;
            // Clears values left from an earlier template. For example, a goal of 10 entered under
            // a template with a goal becomes null after switching to one without, so it is not
            // posted.
            if(!HasGoal) { KpiRule.Goal = null; }
            if(!HasNumDays) { KpiRule.NumDays = null; }
            if(!HasActivityCategory) { KpiRule.ActivityCategory = null; }
            if(!HasCompanyRelation) { KpiRule.CompanyRelation = null; }

        }
        protected async Task OnValidSubmitHandler()
        {
            // On a non-success status the method returns without closing, so the dialog and its
            // entered values stay as they were.
            if (!(await http.PostAsJsonAsync("api/KpiRules", KpiRule)).IsSuccessStatusCode) return;
            await Close();
        }

        protected async Task OnCloseHandler()
        {
            // KpiSetupView must be set, or this call fails.
            await KpiSetupView.RefreshHandler();
        }

        public async Task Open()
        {
            await Dialog.ShowAsync();
        }

        public async Task Close()
        {
            // The rule is reset before the dialog hides, so a failed hide still leaves a fresh
            // rule.
            KpiRule = new KpiRule();
            await Dialog.HideAsync();
        }
    }
}
