/*
 * Runs a role-restricted Blazor page that lists teams in one grid and the membership records of
 * the chosen team in another. Clicking a team row stores its id and name in CurrentTeamId and
 * CurrentTeamName, which the add-member and rename actions then use. Adding or removing a member
 * posts or deletes an EmployeeTeam record over HTTP and then calls GetTeamMembers. That method
 * fetches the array again, disables the remove button and redraws the member grid. Team editing
 * opens a dialog flag, waits briefly, and then passes an id to teamEditForm.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Popups;
using Microsoft.Extensions.Localization;

namespace SELVANO.Client.Pages.Setup.TeamSetup
{
    [Authorize(Roles = "Admin,Config")]
    public partial class TeamBrowse:ComponentBase
    {

        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private SfDialogService dialogService { get; set; }

        [Inject]
        private AppData AppData { get; set; }


        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// Set to true by Enable.
        /// </summary>
        public bool IsInitialRender { get; set; }

        public void Enable()
        {
            IsInitialRender = true;
        }

        public void Back()
        {
            NavigationManager.NavigateTo("setup");
        }

        /// <summary>
        /// Team rows are Employee records; a row's ID and FullName act as the team's id and name.
        /// </summary>
        private SfGrid<Employee> GridTeamBrowse;

        private SfGrid<EmployeeTeam> GridTeamMembers;

        private string ApiAddress { get; set; }


        private SfDialog TeamEditDlg;
        private SfDialog AddTeamMemberDlg;

        private TeamEditForm teamEditForm { get; set; }

        public bool ShowEditDialog { get; set; }
        public bool ShowAddTeamMemberDialog { get; set; }

        /// <summary>
        /// Both buttons start disabled; a row click enables them, and every member reload disables
        /// remove again.
        /// </summary>
        public bool editTeamDisabled { get; set; } = true;
        public bool removeTeamMemberDisabled { get; set; } = true;

        /// <summary>
        /// Chosen employee for the add dialog; AddTeamMember saves nothing while this is null.
        /// </summary>
        public Guid? newTeamMemberId { get; set; }
        public string newTeamMemberName { get; set; } = "";

        public string CurrentTeamName { get; set; } = "";
        /// <summary>
        /// Null until a team row is clicked; addMember refuses to open the add dialog while it is
        /// null.
        /// </summary>
        public Guid? CurrentTeamId { get; set; }

        private EmployeeTeam[] TeamMembers { get; set; }

        public void CloseEditDialog()
        {
            ShowEditDialog = false;
            StateHasChanged();
        }

        public void CloseAddTeamMember()
        {
            ShowAddTeamMemberDialog = false;
        }

        protected void RefreshGrid()
        {
            GridTeamBrowse.Refresh();
        }

        protected override async Task OnInitializedAsync()
        {
            ApiAddress = "";
            // First load has no team filter, so every membership record is shown.
            await GetTeamMembers(null);
        }

        /// <summary>
        /// Appends "odata/" and the path to the client's base address, as given by AbsoluteUri.
        /// </summary>
        private string GetOdataAddress(string path)
        {
            return $"{Http.BaseAddress.AbsoluteUri}odata/{path}";
        }

        public async Task addTeam()
        {
            ShowEditDialog = true;
            // Waits 200 ms after showing the dialog before calling into teamEditForm; an empty id
            // there starts a new team.
            await Task.Delay(200);

            await teamEditForm.SetEmployee("");
        }

        protected async Task addMember()
        {
            // Only allow add team member if a team is selected
            if (CurrentTeamId == null)
            {
                await dialogService.AlertAsync("Please select a Team above before you try to add members");
                return;
            }

            var team = (Guid)CurrentTeamId;

            // Open the add member dlg
            ShowAddTeamMemberDialog = true;
        }

        protected async Task AddTeamMember()
        {
            // Hides the dialog first, whether or not a member was chosen.
            ShowAddTeamMemberDialog = false;

            // Relies on addMember having already checked that a team is selected.
            var team = (Guid)CurrentTeamId;

            if (newTeamMemberId != null)
            {
                // save new employee team record
                EmployeeTeam thisTeamMember = new EmployeeTeam();
                thisTeamMember.Team = team;
                thisTeamMember.Employee = (Guid)newTeamMemberId;

                var response = await
                Http.PostAsJsonAsync("api/employeeteams", thisTeamMember);

                // reload the gridEmployeeTeam
                await GetTeamMembers(team);
            }
        }

        protected async Task removeTeamMember()
        {
            // Only the first selected membership is deleted; with no selection nothing happens.
            if (GridTeamMembers.SelectedRecords.Count > 0)
            {
                Guid team = GridTeamMembers.SelectedRecords[0].Team;
                Guid employee = GridTeamMembers.SelectedRecords[0].Employee;

                // The record is addressed by team id, then employee id, as two path segments.
                await Http.DeleteAsync("/api/EmployeeTeams/" + team.ToString() + "/" + employee.ToString());

                // The reload filter comes from the team grid's current selection, not
                // CurrentTeamId; with no selection it falls back to the full unfiltered list.
                if (GridTeamBrowse.SelectedRecords.Count > 0)
                {
                    team = GridTeamBrowse.SelectedRecords[0].ID;
                    await GetTeamMembers(team);
                }
                else
                {
                    await GetTeamMembers(null);
                }
            }
        }


        public void TeamsRecordClickHandler(RecordClickEventArgs<Employee> args)
        {
            // The team id and name read by addMember, AddTeamMember and RenameTeam are captured
            // here.
            CurrentTeamId = args.RowData.ID;
            CurrentTeamName = args.RowData.FullName;
            editTeamDisabled = false;
        }
        public async Task RenameTeam()
        {
            ShowEditDialog = true;
            await Task.Delay(200);

            // A null CurrentTeamId becomes an empty string here, the same value addTeam passes.
            await teamEditForm.SetEmployee(CurrentTeamId.ToString());
        }

        public void TeamMemberRecordClickHandler(RecordClickEventArgs<EmployeeTeam> args)
        {
            removeTeamMemberDisabled = false;
        }


        /// <summary>
        /// A null team fetches all memberships; otherwise the team id is appended as a path
        /// segment.
        /// </summary>
        protected async Task GetTeamMembers(Guid? team)
        {
            if (team != null)
            {
                TeamMembers = await Http.GetFromJsonAsync<EmployeeTeam[]>("api/EmployeeTeams/" + team);
            }
            else
            {
                TeamMembers = await Http.GetFromJsonAsync<EmployeeTeam[]>("api/EmployeeTeams");
            }
            // The reload clears any row selection, so removal waits for a fresh member click.
            removeTeamMemberDisabled = true;
            // Re-renders first so the grid is bound to the new array before it refreshes.
            StateHasChanged(); // refresh team members grid
            await GridTeamMembers.Refresh();
        }

    }
}
