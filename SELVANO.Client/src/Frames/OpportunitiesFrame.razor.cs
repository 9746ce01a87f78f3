/*
 * Shows the opportunities that belong to a parent company, contact or project in a Syncfusion grid
 * that reads from an OData endpoint. Each time parameters arrive, OnParametersSet rebuilds
 * GridQuery so the grid is filtered by the id that matches ParentType. Clicking a row saves the
 * current URI to appData's history and then navigates to that opportunity's view page. Toolbar
 * clicks either reload the grid or pass the add request to the hosting parent view.
 */
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System;
using System.Data.Common;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Frames
{
    public partial class OpportunitiesFrame
    {

        //Inject
        [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        [Inject] private Services.AppData appData { get; set; }
        /// <summary>
        /// Http.BaseAddress is the root that GetOdataAddress builds the grid's data address on.
        /// </summary>
        [Inject] private HttpClient Http { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }

        //Declarations
        public SfGrid<Opportunity> Grid;
        Boolean IsInitialRender;

        //Parameters
        [Parameter]
        public string ParentId { get; set; }
        [Parameter]
        public EventCallback<string> ParentIdChanged { get; set; }

        [Parameter]
        public string ParentType { get; set; }
        [Parameter]
        public string ParentDisplayName { get; set; }
        [Parameter]
        public EventCallback<string> ParentDisplayNameChanged { get; set; }

        /// <summary>
        /// The hosting editor; AddOpportunity casts it to the view type that matches ParentType.
        /// </summary>
        [Parameter]
        public object parentView { get; set; }

        //Properties
        public Syncfusion.Blazor.Data.Query GridQuery { get; set; }

        //Methods
        private string GetOdataAddress()
        {

            //Get OData address
            string GqlAddress = Http.BaseAddress.AbsoluteUri + "odata/odopportunities?$expand=companynavigation,contactnavigation,kamnavigation";
            // The expand list makes the company, contact and kam navigation data arrive with each
            // opportunity row.
            return GqlAddress;

        }

        /// <summary>
        /// Each of the three known ParentType values replaces GridQuery with one parameter named
        /// after its id. Any other value leaves GridQuery as it was, which is null on the first
        /// call.
        /// </summary>
        protected override void OnParametersSet()
        {


            //Set query
            if (ParentType == "company")
                GridQuery = new Syncfusion.Blazor.Data.Query().AddParams("CompanyId", ParentId);

            if (ParentType == "contact")
                GridQuery = new Syncfusion.Blazor.Data.Query().AddParams("ContactId", ParentId);

            if (ParentType == "project")
                GridQuery = new Syncfusion.Blazor.Data.Query().AddParams("ProjectId", ParentId);

            //Set flag
            IsInitialRender = true;

        }



        //Methods
        public void RecordClickHandler(RecordClickEventArgs<Opportunity> args)
        {

            //Get opportunity id
            Guid OpportunityId = args.RowData.ID;

            //Save current page in history
            appData.AddPageToHistory(navigationManager.Uri);

            //Naviagte to Opportunity
            navigationManager.NavigateTo("/opportunity/view/" + OpportunityId.ToString(), forceLoad: false);

        }

        public async Task Refresh()
        {
            await Grid.Refresh();
        }
        /// <summary>
        /// Filters by SupplierId using the same ParentId. This filter stays in place until
        /// OnParametersSet sets a new query for a known ParentType.
        /// </summary>
        public void ShowSupplier()
        {
            //Set query
            GridQuery = new Syncfusion.Blazor.Data.Query().AddParams("SupplierId", ParentId);

            //Refresh
            Grid.Refresh();
        }

        /// <summary>
        /// Only the view that matches ParentType is asked to add an opportunity. Any other
        /// ParentType does nothing.
        /// </summary>
        public void AddOpportunity()
        {

            //Get current view
            if (ParentType == "company")
            {
                SELVANO.Client.Pages.Editors.CompanyViews.CompanyView companyView = (parentView as SELVANO.Client.Pages.Editors.CompanyViews.CompanyView);
                companyView.AddOpportunity();
            }
            if (ParentType == "contact")
            {
                SELVANO.Client.Pages.Editors.ContactViews.ContactView contactView = (parentView as SELVANO.Client.Pages.Editors.ContactViews.ContactView);
                contactView.AddOpportunity();
            }
            if (ParentType == "project")
            {
                SELVANO.Client.Pages.Editors.ProjectViews.ProjectView projectView = (parentView as SELVANO.Client.Pages.Editors.ProjectViews.ProjectView);
                projectView.AddOpportunity();
            }


        }

        public async Task toolbarClicked(ClickEventArgs args)
        {
            // Only the "refresh" and "add" item ids are handled; clicks on any other toolbar item
            // are ignored.
            switch (args.Item.Id)
            {
                case "refresh":
                    await Refresh();
                    break;
                case "add":
                    AddOpportunity();
                    break;

            }
        }

    }
}
