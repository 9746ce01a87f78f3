/*
 * Renders an admin page that searches contacts in a paged, sortable grid fed by an OData endpoint,
 * with a free-text box above it. The search criteria are fields mirrored to the shared AppData
 * service. SetGridQuery turns them into extra parameters on the grid's Query and writes them back
 * to AppData, so OnInitialized can restore them on a later visit. Typing in the box updates
 * SearchText through two-way binding, and its change event re-runs SetGridQuery. Clicking a row
 * fetches that contact from the REST API by its ID.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;

namespace SELVANO.Client.Pages.Setup.Legal
{
    /// <summary>
    /// Only users in the Admin or Config role may open the page, which the Route attribute maps to
    /// the given path.
    /// </summary>
    [Authorize(Roles = "Admin, Config")]
    [Route("/legal/findperson")]

    public class FindGDPRperson : ComponentBase
    {
        /// <summary>
        /// Assigned by the component reference capture in BuildRenderTree once the grid has
        /// rendered, so Refresh and ClearCriteria depend on a first render having happened.
        /// </summary>
        public SfGrid<Contact>Grid;
        /// <summary>
        /// Replaced as a whole by SetGridQuery and passed to the grid's Query parameter on each
        /// render; it carries only the search parameters added there.
        /// </summary>
        public Query GridQuery;
        public string SearchText;
        /// <summary>
        /// In this component SearchInfoText and SearchMine are set only from AppData in
        /// OnInitialized or reset by ClearCriteria; the text box binds SearchText alone.
        /// </summary>
        public string SearchInfoText;
        public bool SearchMine;
        public Contact currentcontact;
        /// <summary>
        /// Appends the OData path to the HttpClient base address and asks the service to expand the
        /// KAM and employing-company navigation properties, so dotted column fields such as
        /// EmployingCompanyNavigation.Name have data to show.
        /// </summary>
        private string GetOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odcontacts?$expand=kamnavigation,EmployingCompanyNavigation";
        }

        /// <summary>
        /// Runs on a grid row click: it takes the clicked row's ID and loads the full contact from
        /// the contacts API. Any exception from the request or the JSON parsing ends the handler
        /// without further action, leaving the local contact as the empty instance.
        /// </summary>
        public async void RecordClickHandler(RecordClickEventArgs<Contact> args)
        {
            Guid kid = args.RowData.ID;
            Contact c = new Contact();
            try
            {
                // The path is built by concatenating the ID's string form between literal braces.
                c = await Http.GetFromJsonAsync<Contact>("/api/contacts/{" + kid.ToString() + "}");
                string s1 = c.FirstNames;
                string s2 = c.LastNames;
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Restores the last search from AppData before the first render, so GridQuery is already
        /// set when the grid first asks for data. It then clears the page history and adds this
        /// page's URI as the first entry.
        /// </summary>
        protected override void OnInitialized()
        {
            SearchText = appData.ContactSearchText;
            SearchInfoText = appData.ContactSearchInfoText;
            SearchMine = appData.ContactSearchMine;
            SetGridQuery();
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
        }


        /// <summary>
        /// Rebuilds GridQuery from the current SearchText; because the EventCallback targets this
        /// component, it re-renders afterwards and hands the grid the new Query.
        /// </summary>
        public void SearchTextChanged()
        {
            SetGridQuery();
        }

        /// <summary>
        /// Starts from an empty Query each time, so parameters from an earlier search never carry
        /// over. Text criteria are added only when non-null and non-empty and are URI-escaped, e.g.
        /// "a b" is sent as "a%20b"; SearchMine is added only when true. All three fields are then
        /// saved to AppData even when null or false, so the stored state always matches the fields.
        /// </summary>
        private void SetGridQuery()
        {
            Query q = new();
            if (SearchText != null && SearchText != "")
            {
                q = q.AddParams("SearchText", Uri.EscapeDataString(SearchText));
            }
            if (SearchInfoText != null && SearchInfoText != "")
            {
                q = q.AddParams("SearchInfoText", Uri.EscapeDataString(SearchInfoText));
            }

            if (SearchMine == true)
            {
                q = q.AddParams("SearchMine", SearchMine);
            }

            GridQuery = q;
            appData.ContactSearchText = SearchText;
            appData.ContactSearchInfoText = SearchInfoText;
            appData.ContactSearchMine = SearchMine;


        }

        /// <summary>
        /// Asks the grid to reload from its data source; calling it before the grid reference is
        /// captured throws a NullReferenceException.
        /// </summary>
        public void Refresh()
        {
            Grid.Refresh();
        }

        /// <summary>
        /// Resets all three criteria, rebuilds an empty GridQuery, saves that empty state to
        /// AppData and clears any column filters set through the grid's filter UI.
        /// </summary>
        public void ClearCriteria()
        {
            SearchText = null;
            SearchInfoText = null;
            SearchMine = false;
            SetGridQuery();
            Grid.ClearFilteringAsync();
        }

        /// <summary>
        /// Builds the page as render-tree frames. The sequence numbers are fixed constants so the
        /// diff can match frames between renders, and each Open call must be closed in reverse
        /// order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "main-padded");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container");
            builder.AddMarkupContent(4, "\n        Currentuser = ");
            // Shows the current user ID held by AppData.
            builder.AddContent(5, appData.CurrentUserId);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n    \n    ");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row row-toppanel");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-md-6 col-lg-4 col-xl-3");
            builder.OpenComponent<SfTextBox>(11);
            builder.AddAttribute(12, "FloatLabelT", true);
            builder.AddAttribute(13, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, SearchTextChanged));
            builder.AddAttribute(14, "Placeholder", "Enter firstname, lastname or e-mail");
            builder.AddAttribute(15, "Value", SearchText);
            // Value, ValueChanged and ValueExpression together make up the two-way binding of
            // SearchText.
            builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
            builder.AddAttribute(17, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(18, "\n   \n\n    ");

            builder.OpenComponent<SfGrid<Contact>>(19);
            builder.AddAttribute(20, "ID", "GridContactBrowse");
            builder.AddAttribute(21, "AllowPaging", true);
            builder.AddAttribute(22, "RowHeight", 20d);
            builder.AddAttribute(23, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(24, "EnableInfiniteScrolling", true);
            builder.AddAttribute(25, "AllowSorting", true);
            // Each render passes the current GridQuery, so a query rebuilt by SetGridQuery reaches
            // the grid on the next render.
            builder.AddAttribute(26, "Query", GridQuery);
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(gridContent =>
            {
                // The data manager sends the grid's paging, sorting and filtering to the OData URL
                // through the OData v4 adaptor, together with the parameters carried in Query.
                gridContent.OpenComponent<SfDataManager>(28);
                gridContent.AddAttribute(29, "Url", GetOdataAddress());
                gridContent.AddAttribute(30, "Adaptor", Adaptors.ODataV4Adaptor);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(31, "\n        ");

                gridContent.OpenComponent<GridPageSettings>(32);
                gridContent.AddAttribute(33, "PageSize", 10);
                // Pages start at 10 rows; the selectable sizes come from Utils.GetPageSizes.
                gridContent.AddAttribute(34, "PageSizes", (object)Utils.GetPageSizes());
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(35, "\n        ");

                gridContent.OpenComponent<GridFilterSettings>(36);
                // Filter text must match letter case, so "smith" does not match "Smith".
                gridContent.AddAttribute(37, "EnableCaseSensitivity", true);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(38, "\n        ");

                gridContent.OpenComponent<GridEvents<Contact>>(39);
                // Routes row clicks to RecordClickHandler.
                gridContent.AddAttribute(40, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Contact>>(this, RecordClickHandler));
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(41, "\n        ");

                gridContent.OpenComponent<GridColumns>(42);
                gridContent.AddAttribute(43, "ChildContent", (RenderFragment)(columns =>
                {
                    // Hidden ID column marked as the primary key so the grid can tell rows apart.
                    columns.OpenComponent<GridColumn>(44);
                    columns.AddAttribute(45, "Field", "ID");
                    columns.AddAttribute(46, "HeaderText", "ID");
                    columns.AddAttribute(47, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(48, "Width", "20");
                    columns.AddAttribute(49, "IsPrimaryKey", true);
                    columns.AddAttribute(50, "Visible", false);
                    columns.CloseComponent();
                    columns.AddMarkupContent(51, "\n            ");

                    columns.OpenComponent<GridColumn>(52);
                    columns.AddAttribute(53, "Field", "FirstNames");
                    columns.AddAttribute(54, "HeaderText", (string)Loc["First Names"]);
                    columns.AddAttribute(55, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(56, "Width", "150");
                    columns.CloseComponent();
                    columns.AddMarkupContent(57, "\n            ");

                    columns.OpenComponent<GridColumn>(58);
                    columns.AddAttribute(59, "Field", "LastNames");
                    columns.AddAttribute(60, "HeaderText", (string)Loc["Last Names"]);
                    columns.AddAttribute(61, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(62, "Width", "150");
                    columns.AddAttribute(63, "AllowFiltering", true);
                    // Contains matches the filter text anywhere in the value, e.g. "son" matches
                    // "Hanson"; letter case still has to match.
                    columns.AddAttribute(64, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();
                    columns.AddMarkupContent(65, "\n            ");

                    columns.OpenComponent<GridColumn>(66);
                    columns.AddAttribute(67, "Field", "Title");
                    columns.AddAttribute(68, "HeaderText", (string)Loc["Title"]);
                    columns.AddAttribute(69, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(70, "Width", "100");
                    columns.AddAttribute(71, "AllowFiltering", true);
                    columns.AddAttribute(72, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();
                    columns.AddMarkupContent(73, "\n            ");

                    columns.OpenComponent<GridColumn>(74);
                    // The dotted field reads through the navigation property requested by $expand
                    // in GetOdataAddress.
                    columns.AddAttribute(75, "Field", "EmployingCompanyNavigation.Name");
                    columns.AddAttribute(76, "HeaderText", (string)Loc["Company"]);
                    columns.AddAttribute(77, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(78, "Width", "150");
                    columns.AddAttribute(79, "AllowFiltering", true);
                    columns.AddAttribute(80, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();
                    columns.AddMarkupContent(81, "\n            ");

                    columns.OpenComponent<GridColumn>(82);
                    columns.AddAttribute(83, "Field", "EmployingCompanyNavigation.Department");
                    columns.AddAttribute(84, "HeaderText", (string)Loc["Department"]);
                    columns.AddAttribute(85, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(86, "Width", "100");
                    columns.AddAttribute(87, "AllowFiltering", true);
                    columns.AddAttribute(88, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();
                    columns.AddMarkupContent(89, "\n            ");

                    columns.OpenComponent<GridColumn>(90);
                    columns.AddAttribute(91, "Field", "PhoneMobile");
                    columns.AddAttribute(92, "HeaderText", (string)Loc["PhoneMobile"]);
                    columns.AddAttribute(93, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(94, "Width", "100");
                    columns.AddAttribute(95, "AllowFiltering", true);
                    columns.AddAttribute(96, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();
                    columns.AddMarkupContent(97, "\n            ");

                    columns.OpenComponent<GridColumn>(98);
                    columns.AddAttribute(99, "Field", "PhoneDirect");
                    columns.AddAttribute(100, "HeaderText", (string)Loc["PhoneDirect"]);
                    columns.AddAttribute(101, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(102, "Width", "100");
                    columns.AddAttribute(103, "AllowFiltering", true);
                    columns.AddAttribute(104, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();
                    columns.AddMarkupContent(105, "\n            ");

                    columns.OpenComponent<GridColumn>(106);
                    columns.AddAttribute(107, "Field", "Email1");
                    columns.AddAttribute(108, "HeaderText", (string)Loc["Mail"]);
                    columns.AddAttribute(109, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(110, "Width", "150");
                    columns.AddAttribute(111, "AllowFiltering", true);
                    columns.AddAttribute(112, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();
                    columns.AddMarkupContent(113, "\n            ");

                    columns.OpenComponent<GridColumn>(114);
                    // The KAM name comes from the KAM navigation property expanded in
                    // GetOdataAddress.
                    columns.AddAttribute(115, "Field", "KAMNavigation.FullName");
                    columns.AddAttribute(116, "HeaderText", (string)Loc["KAM"]);
                    columns.AddAttribute(117, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(118, "Width", "100");
                    columns.AddAttribute(119, "AllowFiltering", true);
                    columns.AddAttribute(120, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid instance in Grid so the other methods can call it.
            builder.AddComponentReferenceCapture(121, value => Grid = (SfGrid<Contact>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(122, "\n\n    ");
            builder.AddMarkupContent(123, "<div class=\"container\"><div class=\"row\"></div></div>");
            builder.CloseElement();

            builder.AddMarkupContent(124, "\n\n");
            // Adds padding under the search row styled by row-toppanel.
            builder.AddMarkupContent(125, "<style>\n    .row-toppanel {\n        padding-bottom: 4px\n    }\n</style>");
        }

        /// <summary>
        /// Supplied by dependency injection; Loc localises the column headers, appData holds the
        /// search state and page history, Http supplies the base address and API calls, and
        /// navigationManager gives the current URI.
        /// </summary>
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData? appData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
    }
}
