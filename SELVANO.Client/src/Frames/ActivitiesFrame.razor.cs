/*
 * Shows a grid of activities belonging to one parent record, picked by ParentType and ParentId,
 * with actions that depend on that parent. OnParametersSet turns the two parameters into a Query
 * carrying a single id parameter. GetOdataAddress builds the OData URL from the HttpClient base
 * address. Toolbar clicks are routed by item id: refresh the grid, hand creation to the parent
 * editor view, or open the upload dialog with the parent id. A row click opens the activity
 * editor, and a three-state checkbox filters the Completed column.
 */
using SELVANO.Client.Pages.Editors.CompanyViews;
using SELVANO.Client.Pages.Editors.ContactViews;
using SELVANO.Client.Pages.Editors.ProjectViews;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using SELVANO.Client.Pages.Documents;

namespace SELVANO.Client.Pages.Frames
{
    public partial class ActivitiesFrame: ComponentBase
    {
        public SfGrid<Activity> Grid = null!;
        public UploadDocumentDlg UploadDlg = null!;
        bool IsInitialRender = false;

        [Inject] 
        IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }

        [Inject]
        private AppData appData { get; set;}

        [Inject] 
        HttpClient Http { get; set; } = null!;

        [Inject] 
        NavigationManager navigationManager { get; set; }

        [Parameter]
        public string? ParentId {
            get; set;
        }

        [Parameter]
        public EventCallback<string> ParentIdChanged { get; set; }


        [Parameter]
        public string ParentType
        {
            get; set;
        }


        [Parameter]
        public Object? parentView { get; set;}

        public Query GridQuery {
            get; set;
        }
        private string GetOdataAddress() {
            // The $expand list asks the service to include the owner, company, contact, project,
            // opportunity and category records inline with each activity.
            return $"{Http.BaseAddress.AbsoluteUri}odata/odactivities?$expand=ownernavigation,companynavigation, contactnavigation,projectnavigation,opportunitynavigation,categorynavigation";
        }

        public DateTime GetLocalTime(DateTime globalTime) {
            // Rebuilding the value with Kind Utc makes ToLocalTime treat it as UTC whatever its
            // original Kind. Milliseconds are dropped. For example, 14:30:15.250 becomes 14:30:15
            // UTC, which shows as 16:30:15 at an offset of +2 hours.
            var gt = new DateTime(globalTime.Year, globalTime.Month,globalTime.Day,globalTime.Hour, globalTime.Minute, globalTime.Second,DateTimeKind.Utc);
            return gt.ToLocalTime(); 
        }

        protected override void OnParametersSet()
        {
            // A ParentType that matches no case leaves GridQuery as it was, which is null if no
            // earlier call set it.
            switch (ParentType)
            {
                case "company":
                    GridQuery = new Query().AddParams("CompanyId", ParentId);
                    break;
                case "contact":
                    GridQuery = new Query().AddParams("ContactId", ParentId);
                    break;
                case "project":
                    GridQuery = new Query().AddParams("ProjectId", ParentId);
                    break;
                case "opportunity":
                    GridQuery = new Query().AddParams("OpportunityId", ParentId);
                    break;
                case "activity":
                    GridQuery = new Query().AddParams("ActivityId", ParentId);
                    break;
            }
            IsInitialRender = true;
        }

        /// <summary>
        /// Each of these getters hides the column for the parent's own type, since the query limits
        /// every row to that one parent.
        /// </summary>
        protected bool GetCompanyColumnVisible() {
            return ParentType != "company";
        }
        protected bool GetContactColumnVisible() {
            return ParentType != "contact";
        }
        protected bool GetProjectColumnVisible() {
            return ParentType != "project";
        }
        protected bool GetOpportunityColumnVisible() {
            return ParentType != "opportunity";
        }

        public void RecordClickHandler(RecordClickEventArgs<Activity> args) {
            Guid ActivityId = args.RowData.ID;
            // forceLoad false keeps client-side routing. replace false adds a browser history
            // entry.
            navigationManager.NavigateTo($"/activity/edit/{ActivityId}",false,false);
        }

        public void Refresh() {
            Grid.Refresh();
        }
        public void AddActivity() {
            // parentView must be the editor view type that matches ParentType. "activity" and any
            // other type fall through and do nothing here.
            switch (ParentType) {
                case "company":
                    (parentView as CompanyView).AddActivity();
                    break;
                case "contact":
                    (parentView as ContactView).AddActivity();
                    break;
                case "project":
                    (parentView as ProjectView).AddActivity();
                    break;
                case "opportunity":
                    (parentView as Editors.OpportunityViews.OpportunityView).AddActivity();
                    break;
            }
        }

        public async Task UploadDocument() {
            // ShowDlg's seven arguments are positional. The parent id goes in the second, third,
            // fourth or fifth slot for company, contact, project or opportunity. new Guid throws
            // if ParentId is null or not a valid GUID.
            switch (ParentType) {
                case "company":
                    await UploadDlg.ShowDlg(null,new Guid(ParentId),null,null,null,null,null);
                    break;
                case "contact":
                    await UploadDlg.ShowDlg(null,null,new Guid(ParentId),null,null,null,null);
                    break;
                case "project":
                    await UploadDlg.ShowDlg(null,null,null,new Guid(ParentId),null,null,null);
                    break;
                case "opportunity":
                    await UploadDlg.ShowDlg(null,null,null,null,new Guid(ParentId),null,null);
                    break;
            }
        }

        public async Task toolbarClicked(ClickEventArgs args)
        {
            // Toolbar item ids not listed here are ignored.
            switch (args.Item.Id)
            {
                case "refresh":
                    Refresh();
                    break;
                case "add":
                    AddActivity();
                    break;
                case "upload":
                    await UploadDocument();
                    break;
            }
        }
        private async Task OnCompletedValueChange(ChangeEventArgs<bool?> args) {
            // A null Checked is the checkbox's third state and removes the Completed filter. True
            // or false filters the column to rows with that exact value.
            if (args.Checked != null) {
                await Grid.FilterByColumnAsync("Completed", "equal", args.Checked);
            } else {
                await Grid.ClearFilteringAsync("Completed");
            }
        }
    }
}
