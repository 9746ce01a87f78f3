/*
 * Code-behind for an admin and config page that lists five kinds of pick-list records (company,
 * contact, project, opportunity and activity) in Syncfusion grids, each with its own edit dialog.
 * Each kind follows the same cycle: an add method or a row click puts a record in the matching
 * property, sets IsNewInfoPick, then raises that kind's show flag. A close method lowers the flag
 * and re-renders, and a refresh method reloads that grid. The five dialogs share the single
 * IsNewInfoPick flag, so it holds whatever the most recent add or row click set.
 */
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.Popups;
using System.Net.Http.Json;
using System.Text.Json;

namespace SELVANO.Client.Pages.Setup.InfoPickSetup
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/infopick/browse")]

    public partial class InfoPickBrowse
    {
        [Inject]
        private IStringLocalizer<GlobalRes>? Loc { get; set; }

        [Inject]
        private NavigationManager? navigationManager { get; set; }

        SfGrid<InfoPickProject> GridProject;
        public bool ShowProjectEditDialog = false;
        private SfDialog InfoPickProjectEditDlg;
        private InfoPickProjectEditForm infoPickProjectEditForm;

        SfGrid<InfoPickOpportunity> GridOpportunity;
        public bool ShowOpportunityEditDialog = false;
        private SfDialog InfoPickOpportunityEditDlg;
        private InfoPickOpportunityEditForm infoPickOpportunityEditForm;

        SfGrid<InfoPickActivity> GridActivity;
        public bool ShowActivityEditDialog = false;
        private SfDialog InfoPickActivityEditDlg;
        private InfoPickActivityEditForm infoPickActivityEditForm;

        private SfGrid<InfoPickCompany> GridCompany { get; set; }
        public bool ShowCompanyEditDialog { get; set; } = false;
        private SfDialog InfoPickCompanyEditDlg { get; set; }
        private InfoPickCompanyEditForm InfoPickCompanyEditForm { get; set; }

        [Inject]
        private HttpClient? Http { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        private InfoPickActivity InfoPickActivity { get; set; }
        private InfoPickCompany InfoPickCompany { get; set; }
        private InfoPickContact InfoPickContact { get; set; }
        private InfoPickOpportunity InfoPickOpportunity { get; set; }
        private InfoPickProject InfoPickProject { get; set; }

        /// <summary>
        /// True after an add method and false after a row click. It tells the open dialog whether
        /// it has a fresh record or an existing one, and is shared by all five kinds.
        /// </summary>
        private bool IsNewInfoPick { get; set; } = false;

        /// <summary>
        /// StateHasChanged asks the page to re-render, so the cleared flag takes effect in the
        /// markup bound to it.
        /// </summary>
        public void CloseCompanyEditDialog()
        {
            ShowCompanyEditDialog = false;
            StateHasChanged();
        }

        /// <summary>
        /// Reloads the company grid, so that changes saved from the dialog show in the list.
        /// </summary>
        protected void RefreshCompanyGrid()
        {
            GridCompany.Refresh();
        }

        /// <summary>
        /// The false argument means the navigation does not force a full page reload.
        /// </summary>
        public void Back()
        {
            navigationManager.NavigateTo("setup", false);
        }

        /// <summary>
        /// Edits the clicked row's own record object, not a new one, and marks the dialog as
        /// editing rather than creating.
        /// </summary>
        public void GridCompanyRecordClick(RecordClickEventArgs<InfoPickCompany> args)
        {
            InfoPickCompany = args.RowData;
            IsNewInfoPick = false;
            ShowCompanyEditDialog = true;
        }

        /// <summary>
        /// Starts a blank company and opens the dialog in create mode. The contact, project,
        /// opportunity and activity add methods below repeat this pattern for their own kind.
        /// </summary>
        public void addCompanyTag()
        {
            InfoPickCompany = new InfoPickCompany();
            IsNewInfoPick = true;
            ShowCompanyEditDialog = true;
        }

        public void addContactTag()
        {
            InfoPickContact = new InfoPickContact();
            IsNewInfoPick = true;
            ShowContactEditDialog = true;
        }

        public void addProjectTag()
        {
            InfoPickProject = new InfoPickProject();
            IsNewInfoPick = true;
            ShowProjectEditDialog = true;
        }

        public void addOpportunityTag()
        {
            InfoPickOpportunity = new InfoPickOpportunity();
            IsNewInfoPick = true;
            ShowOpportunityEditDialog = true;
        }

        public void addActivityTag()
        {
            InfoPickActivity = new InfoPickActivity();
            IsNewInfoPick = true;
            ShowActivityEditDialog = true;
        }

        /// <summary>
        /// Contact members follow the same pattern as the company members above.
        /// </summary>
        private SfGrid<InfoPickContact> GridContact { get; set; }
        public bool ShowContactEditDialog { get; set; } = false;
        private SfDialog InfoPickContactEditDlg { get; set; }
        private InfoPickContactEditForm infoPickContactEditForm { get; set; }

        public void CloseContactEditDialog()
        {
            ShowContactEditDialog = false;
            StateHasChanged();
        }

        protected void RefreshContactGrid()
        {
            GridContact.Refresh();
        }

        public void GridContactRecordClick(RecordClickEventArgs<InfoPickContact> args)
        {
            InfoPickContact = args.RowData;
            IsNewInfoPick = false;
            ShowContactEditDialog = true;
        }

        /// <summary>
        /// Project, opportunity and activity each get the same close, refresh and row-click trio as
        /// company and contact.
        /// </summary>
        public void CloseProjectEditDialog()
        {
            ShowProjectEditDialog = false;
            StateHasChanged();
        }

        protected void RefreshProjectGrid()
        {
            GridProject.Refresh();
        }

        public void GridProjectRecordClick(RecordClickEventArgs<InfoPickProject> args)
        {
            InfoPickProject = args.RowData;
            IsNewInfoPick = false;
            ShowProjectEditDialog = true;
        }

        public void CloseOpportunityEditDialog()
        {
            ShowOpportunityEditDialog = false;
            StateHasChanged();
        }

        protected void RefreshOpportunityGrid()
        {
            GridOpportunity.Refresh();
        }

        public void GridOpportunityRecordClick(RecordClickEventArgs<InfoPickOpportunity> args)
        {
            InfoPickOpportunity = args.RowData;
            IsNewInfoPick = false;
            ShowOpportunityEditDialog = true;
        }

        public void CloseActivityEditDialog()
        {
            ShowActivityEditDialog = false;
            StateHasChanged();
        }

        protected void RefreshActivityGrid()
        {
            GridActivity.Refresh();
        }

        public void GridActivityRecordClick(RecordClickEventArgs<InfoPickActivity> args)
        {
            InfoPickActivity = args.RowData;
            IsNewInfoPick = false;
            ShowActivityEditDialog = true;
        }

        /// <summary>
        /// Joins the client's base address, the "odata/" segment and the given path without adding
        /// any separator. The base address therefore has to end in a slash. For example, a base
        /// ending in "/api/" with path "Companies" gives a URL ending "/api/odata/Companies".
        /// </summary>
        private string GetOdataAddress(string path)
        {
            return Http.BaseAddress.AbsoluteUri + "odata/" + path;
        }

        /// <summary>
        /// Does no loading of its own and only defers to the base implementation.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }
    }
}
