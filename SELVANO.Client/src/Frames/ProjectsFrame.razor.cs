/*
 * Shows the projects that belong to a parent company or contact in a grid fed from an OData
 * endpoint, filtered by a query built from the parent type and id. Clicking a row records the
 * current page in the app history and opens that project's view. Toolbar buttons either reload the
 * grid or pass the request to add a project on to the parent view.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Shared;
using SELVANO.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using System;
using Syncfusion.Blazor.Data;
using System.Dynamic;
using System.Net.Http;
using System.Threading.Tasks;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using SELVANO.Client.Services;
using Blazored.LocalStorage;

namespace SELVANO.Client.Pages.Frames
{
    public partial class ProjectsFrame
    {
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
        /// Must be a CompanyView when ParentType is "company", or a ContactView when it is
        /// "contact", because AddProject casts it by that type.
        /// </summary>
        [Parameter] 
        public object parentView { get; set; }

        public Syncfusion.Blazor.Grids.SfGrid<Project> Grid;



        public Query GridQuery { get; set; }
        private bool IsInitialRender = false;

        /// <summary>
        /// Joins the HTTP client's base address with the projects OData path and expands its
        /// related entities, so the base address needs a trailing slash.
        /// </summary>
        private string GetOdataAddress() {
            return $"{Http.BaseAddress.AbsoluteUri}odata/odprojects?$expand=companynavigation,contactnavigation,countrynavigation,kamnavigation,typenavigation";
        }

        protected override void OnParametersSet()
        {
            // Only "company" and "contact" build a filter. For any other ParentType, GridQuery
            // keeps its previous value, which is null before the first match.
            if (ParentType == "company") 
            {
                GridQuery = new Query().AddParams("CompanyId", ParentId);
            }

            if (ParentType == "contact") 
            {
                GridQuery = new Query().AddParams("ContactId", ParentId);
            }

            IsInitialRender = true;
        }

        public void RecordClickHandler(RecordClickEventArgs<Project> args)
        {
            Guid ProjectId = args.RowData.ID;
            // The current URI is saved before navigating away, so the history can lead back to
            // this frame's page.
            appData.AddPageToHistory(navigationManager.Uri);
            navigationManager.NavigateTo($"/project/view/{ProjectId}");
        }

        public async Task Refresh() {
            await Grid.Refresh();
        }

        public void AddProject()
        {
            if (ParentType == "company")
                ((parentView as Pages.Editors.CompanyViews.CompanyView)).AddProject();

            if(ParentType == "contact")
                ((parentView as Pages.Editors.ContactViews.ContactView)).AddProject();
        }

        public async Task toolbarClicked(ClickEventArgs args)
        {
            // Any id other than "refresh" or "add" does nothing.
            switch (args.Item.Id)
            {
                case "refresh":
                    await Refresh();
                    break;
                case "add":
                    AddProject();
                    break;

            }
        }
    }
}
