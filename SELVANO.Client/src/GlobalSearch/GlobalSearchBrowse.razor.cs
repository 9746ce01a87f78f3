/*
 * Shows the results of a full-text search across several record kinds in a paged, sortable grid,
 * and opens the matching page when a row is clicked. Each time the parameters are set,
 * OnParametersSetAsync sends the search text, the per-kind flags and an optional company filter to
 * the search API and stores the results. BuildRenderTree binds those results to the grid and wires
 * its click and data-bound events back to this component. AppData is the shared state: the click
 * handler saves the current page in its history and saves the clicked row index, and OnDataBound
 * reads that index back to reselect the row.
 */
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.GlobalSearch
{
    public class GlobalSearchBrowse : ComponentBase
    {
        /// <summary>
        /// Set by the component reference capture in BuildRenderTree, so it is null until the grid
        /// has rendered once; OnDataBound uses it to select a row.
        /// </summary>
        SfGrid<FullTextSearchResult>? Grid { get; set; }
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; } = default!;

        [Parameter]
        public string? SearchValue { get; set; }
        [Parameter]
        public bool SearchOnCompany { get; set; } = false;

        [Parameter]
        public bool SearchCompanies { get; set; } = true;
        [Parameter]
        public bool SearchContacts { get; set; } = true;
        [Parameter]
        public bool SearchActivities { get; set; } = true;
        [Parameter]
        public bool SearchProjects { get; set; } = true;
        [Parameter]
        public bool SearchOpportunities { get; set; } = true;

        [Parameter]
        public bool SearchQuotes { get; set; } = true;
        [Parameter]
        public bool SearchDocuments { get; set; } = true;

        Guid? CompanyID { get; set; }
        /// <summary>
        /// Null until the first API call returns, so the grid's first render has no data.
        /// </summary>
        IEnumerable<FullTextSearchResult>? SearchResults { get; set; }

        [Inject]
        NavigationManager? navigationManager { get; set; }
        [Inject]
        HttpClient? http { get; set; }

        [Inject]
        AppData? appData { get; set; }


        /// <summary>
        /// Before navigating, this records the current page in AppData's history and stores the
        /// clicked row index, so OnDataBound can later reselect that row.
        /// </summary>
        public void RecordClickHandler(RecordClickEventArgs<FullTextSearchResult> args)
        {
            string url = string.Empty;
            Guid id = args.RowData.ID;
            appData.AddPageToHistory(navigationManager.Uri);
            appData.crmContext.selectedrowindex = args.RowIndex;
            // The target is chosen by the result's Type text; Document rows open the same activity
            // edit page as Activity rows, and a Type matching no case leaves url empty.
            switch (args.RowData.Type)
            {
                case "Activity":
                    url = $"/activity/edit/{id}";
                    break;
                case "Company":
                    url = $"/company/view/{id}";
                    break;
                case "Contact":
                    url = $"/contact/view/{id}";
                    break;
                case "Project":
                    url = $"/project/view/{id}";
                    break;
                case "Opportunity":
                    url = $"/opportunity/view/{id}";
                    break;
                case "Quote":
                    url = $"/quote/edit/{id}";
                    break;
                case "Document":
                    url = $"/activity/edit/{id}";
                    break;
            }
            navigationManager.NavigateTo(url);
        }

        /// <summary>
        /// Runs after the grid binds its data; when an activity is set in the shared context, it
        /// reselects the row index saved by RecordClickHandler.
        /// </summary>
        public async Task OnDataBound(object args)
        {
            if (appData.crmContext.activity != null)
            {
                await Grid.SelectRowAsync(appData.crmContext.selectedrowindex.Value);
            }
        }

        /// <summary>
        /// Runs on every parameter change, so each new SearchValue or flag set triggers a fresh
        /// request.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // The company filter comes from AppData only when SearchOnCompany is true; otherwise
            // no company is sent.
            if (SearchOnCompany)
            {
                CompanyID = appData.CurrentCompanyID;
            }
            else
            {
                CompanyID = null;
            }

            // For example, SearchValue "abc" with the default flags adds searchValue=abc followed
            // by each search flag as a query parameter on api/GlobalSearch.
            var url = Url.Combine("api/GlobalSearch")
                .SetQueryParam("searchValue", SearchValue)
                .SetQueryParam("searchCompanies", SearchCompanies)
                .SetQueryParam("searchContacts", SearchContacts)
                .SetQueryParam("searchActivities", SearchActivities)
                .SetQueryParam("searchProjects", SearchProjects)
                .SetQueryParam("searchOpportunities", SearchOpportunities)
                .SetQueryParam("searchQuotes", SearchQuotes)
                .SetQueryParam("searchDocuments", SearchDocuments)

                .SetQueryParam("companyID", CompanyID);

            SearchResults = await http.GetFromJsonAsync<IEnumerable<FullTextSearchResult>>(url);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<FullTextSearchResult>>(0);
            builder.AddAttribute(1, "DataSource", SearchResults);
            builder.AddAttribute(2, "AllowSorting", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "Width", "100%");
            // The grid's child content holds its page settings, event bindings and column
            // definitions.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridPageSettings>(6);
                // Pages start at 20 rows; the choices offered to the user come from
                // Utils.GetPageSizes.
                grid.AddAttribute(7, "PageSize", 20);
                grid.AddAttribute(8, "PageSizes", (object)Utils.GetPageSizes());
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<FullTextSearchResult>>(10);
                // Both callbacks are created with this component as receiver, so the component
                // re-renders after each handler runs.
                grid.AddAttribute(11, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<FullTextSearchResult>>(this, RecordClickHandler));
                grid.AddAttribute(12, "DataBound", EventCallback.Factory.Create<object>(this, OnDataBound));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(14);
                grid.AddAttribute(15, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(16);
                    // The hidden ID column is the primary key, which the grid uses to identify
                    // rows without showing the Guid.
                    columns.AddAttribute(17, "Field", "ID");
                    columns.AddAttribute(18, "Visible", false);
                    columns.AddAttribute(19, "IsPrimaryKey", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(21);
                    columns.AddAttribute(22, "Field", "Type");
                    columns.AddAttribute(23, "HeaderText", (string)Loc["Type"]);
                    columns.AddAttribute(24, "AutoFit", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(26);
                    columns.AddAttribute(27, "Field", "Result");
                    columns.AddAttribute(28, "HeaderText", (string)Loc["Tekst"]);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(30);
                    columns.AddAttribute(31, "Field", "Date");
                    columns.AddAttribute(32, "HeaderText", (string)Loc["Date"]);
                    // The "d" format shows only the short date.
                    columns.AddAttribute(33, "Format", "d");
                    columns.AddAttribute(34, "TextAlign", TextAlign.Right);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Captures the rendered grid instance into Grid so OnDataBound can call SelectRowAsync
            // on it.
            builder.AddComponentReferenceCapture(35, component => Grid = (SfGrid<FullTextSearchResult>)component);
            builder.CloseComponent();
        }
    }
}
