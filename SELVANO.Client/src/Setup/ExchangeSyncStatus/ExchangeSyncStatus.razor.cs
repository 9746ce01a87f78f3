/*
 * Shows each employee flagged as a user next to their Exchange settings, plus a list of sync
 * states, all loaded from the API. Initialization keeps only user employees and pairs each with
 * its stored settings record, or a new record with ExchangeUse false, so every user gets one row.
 * Refresh repeats the settings and sync-state loads against the cached user list. Clicking a row
 * opens the editor for that employee and then redraws the grid.
 */
#pragma warning disable BL0005
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json.Linq;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.ExchangeSyncStatus
{
    public partial class ExchangeSyncStatus : ComponentBase
    {
    
        [Inject] private IStringLocalizer<GlobalRes>? Loc { get; set; }
        [Inject] private NavigationManager? navigationManager { get; set; }
        [Inject] private HttpClient? Http { get; set; }

        SfGrid<SettingsEmployee> Grid { get; set; }
        List<SettingsEmployee> settingsEmployees { get; set; } = new List<SettingsEmployee>();
        List<SettingsEmployee> tempsettingsEmployees { get; set; } = new List<SettingsEmployee>();
        List<Employee> Employees { get; set; } = new List<Employee>();
        List<SyncState> syncState { get; set; } = new List<SyncState>();

        private bool CurrentUsers;
        private SettingsEmployeePopEdit settingsPopEdit;

        bool initialrender;

        protected override async Task OnInitializedAsync()
        {
            var us = await Http.GetFromJsonAsync<Employee[]>("/api/Employees");
            if (us != null)
            {
                // Only employees with IsUser true get a row, and Refresh reuses this list without
                // refetching it.
                Employees = us.Where(r => r.IsUser.Equals(true)).ToList();

                var token = await Http.GetFromJsonAsync<SettingsEmployee[]>("/api/settingsemployee");
                if (token != null)
                {
                    tempsettingsEmployees = token.ToList();

                }

                // For example, users A and B with only A stored yield A's stored record plus a
                // fresh record for B. If the settings call returns null, nothing matches and every
                // user gets a default.
                foreach (Employee employee in Employees)
                {                    
                        if (!tempsettingsEmployees.Exists(e => e.Employee.Equals(employee.ID)))
                        {
                            SettingsEmployee st = new SettingsEmployee();
                            st.Employee = employee.ID;
                            st.ExchangeUse = false;

                            settingsEmployees.Add(st);
                        }
                        else
                        {
                            // If the server returns several records for one employee, only the
                            // first is used.
                            SettingsEmployee st = tempsettingsEmployees.FirstOrDefault(e => e.Employee.Equals(employee.ID));
                            settingsEmployees.Add(st);
                        }

                    
                    

                }
            }
            var us1 = await Http.GetFromJsonAsync<SyncState[]>("/api/syncstates");
            if (us1 != null)
            {                
                syncState = us1.ToList();
                

            }
            
            // Set after the loads finish, even when the employee call returned null.
            initialrender = true;
            



        }
        void Back()
        {
            navigationManager.NavigateTo("setup");
        }

        protected async Task Refresh()
        {
            
            // Cleared first so rows are rebuilt rather than appended; new users appear only after
            // re-initialization.
            settingsEmployees.Clear();
            var token = await Http.GetFromJsonAsync<SettingsEmployee[]>("/api/settingsemployee");
            if (token != null)
            {

                // On a null response the previous records stay, so rows keep the last known
                // settings.
                tempsettingsEmployees = token.ToList();

            }

            foreach (Employee employee in Employees)
            {

                if (!tempsettingsEmployees.Exists(e => e.Employee.Equals(employee.ID)))
                {
                    SettingsEmployee st = new SettingsEmployee();
                    st.Employee = employee.ID;
                    st.ExchangeUse = false;

                    settingsEmployees.Add(st);
                }
                else
                {
                    SettingsEmployee st = tempsettingsEmployees.FirstOrDefault(e => e.Employee.Equals(employee.ID));
                    settingsEmployees.Add(st);
                }





            }
            var us1 = await Http.GetFromJsonAsync<SyncState[]>("/api/syncstates");
            if (us1 != null)
            {
                syncState = us1.ToList();


            }
            this.Grid.Refresh();
            

        }
        public async Task RecordClickHandler(RecordClickEventArgs<SettingsEmployee> args)

        {
            // The editor gets the row's employee ID as a string, and it is awaited before the grid
            // is redrawn.
            Guid id = args.RowData.Employee;
            await settingsPopEdit.ShowEditor(id.ToString());
            StateHasChanged();
            Grid.Refresh();
            

        }


    }
}
#pragma warning restore BL0005
