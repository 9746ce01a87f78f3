/*
 * Shows the signed-in user's own campaign targets in a paged, sortable and filterable grid that
 * loads its rows from an OData endpoint. A campaign picker and a "Closed" checkbox feed
 * SetGridQuery, which rebuilds the query parameters sent with each grid request and saves the
 * current filter into appData. OnInitialized reads those saved values back before the first
 * render, so a filter chosen earlier is restored when the page is opened again. Clicking a row
 * opens that target's edit page. A toolbar refreshes the grid or toggles text wrapping. Overdue
 * next-call dates are coloured through a cell hook.
 */
using SELVANO.Client.Pages.Selectors;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using System.Linq.Expressions;

namespace SELVANO.Client.Pages.CampaignViews
{

    [Authorize(Roles = "User")]
    [Route("/mycall/browse")]
    public class CampaignMyCallBrowse : ComponentBase
    {
        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree, so it is null until the
        /// first render has finished; Refresh and ClearCriteria depend on it being set.
        /// </summary>
        public SfGrid<CampaignTarget> Grid;
        /// <summary>
        /// Replaced with a new Query object by SetGridQuery each time the filters change, and
        /// passed to the grid as its Query parameter on the next render.
        /// </summary>
        public Query GridQuery;
        /// <summary>
        /// Decides whether the SfDataManager child is emitted in the grid's content. It is set to
        /// true in OnInitialized, before the first render.
        /// </summary>
        private bool IsInitialRender { get; set; }
        /// <summary>
        /// Null means no campaign filter. The picker sets it through its two-way CampaignId
        /// binding, and ClearCriteria resets it.
        /// </summary>
        public Guid? SearchCampaign;
        public bool SearchClosed;
        public CampaignPickField campPick;
        public bool AutoWrap;

        private string GetOdataAddress()
        {
            // The $expand list loads the related entities, so the dotted column fields such as
            // CampaignNavigation.Subject and CompanyNavigation.Zip have data to show.
            return Http.BaseAddress.AbsoluteUri
                + "odata/odcampaigntargets?$expand=ActionOwnerNavigation,CompanyNavigation,ContactNavigation,CampaignNavigation,StatusNavigation";
        }

        public string GetLocalTime(DateTime? globalTime)
        {
            if (globalTime == null) return "";
            // Rebuilding the value through this constructor drops the milliseconds and gives it
            // DateTimeKind.Unspecified. ToLocalTime then treats it as UTC. For example, a stored
            // 14:30:05.750 becomes 14:30:05 UTC and is shifted to the local zone before
            // formatting.
            var tempTime = new DateTime(globalTime.Value.Year, globalTime.Value.Month, globalTime.Value.Day, globalTime.Value.Hour, globalTime.Value.Minute, globalTime.Value.Second);
            // "g" is the current culture's short date plus short time pattern, so the text follows
            // the user's culture.
            return tempTime.ToLocalTime().ToString("g");
        }

        protected override void OnInitialized()
        {
            // Clearing the history before adding this page's address makes this page the first
            // entry in appData's page history.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
            // Restores the filters that SetGridQuery last stored in appData, so the page shows the
            // same selection it had before.
            SearchCampaign = appData.MyCallsCampaign;
            SearchCampaignName = appData.MyCallsCampaignName;
            SearchClosed = appData.MyCallsClosed;
            // Builds GridQuery before the first render, so the very first data request already
            // carries the restored filters.
            SetGridQuery();
            IsInitialRender = true;
        }

        public void RecordTargetClickHandler(RecordClickEventArgs<CampaignTarget> args)
        {
            // ID is the grid's primary-key column. It is hidden in the grid but still present in
            // the row data.
            var id = args.RowData.ID;
            string url = "/campaigncall/edit/" + id.ToString();
            // Passing false for forceLoad keeps the navigation inside the client app. Passing
            // false for replace adds a new history entry, so the browser's back button can return
            // to this list.
            navigationManager.NavigateTo(url, false, false);
        }

        private void SetGridQuery()
        {
            // A fresh Query is built every time, so a removed campaign filter does not linger from
            // the previous query.
            Query q = new Query();
            if (SearchCampaign != null)
            {
                // CampaignId is added only when a campaign is picked. With no campaign chosen, the
                // request has no campaign parameter at all.
                q = q.AddParams("CampaignId", SearchCampaign);
            }
            q = q.AddParams("SearchClosed", SearchClosed);
            // SearchMine is always sent as true. It is the parameter that limits the rows to the
            // current user's calls.
            q = q.AddParams("SearchMine", true);
            GridQuery = q;

            // Writing the filters back to appData here keeps the stored state in step with every
            // change, including ClearCriteria and the initial call from OnInitialized.
            appData.MyCallsCampaign = SearchCampaign;
            appData.MyCallsClosed = SearchClosed;
            appData.MyCallsCampaignName = SearchCampaignName;
        }

        public void SearchCampaignChanged()
        {
            // Reads the picker's display name through the campPick reference captured in
            // BuildRenderTree. That reference only exists once the picker has been rendered. The
            // name is kept so it can be saved to appData and handed back to the picker as
            // CampaignName.
            SearchCampaignName = campPick.DisplayCampaignName;
            SetGridQuery();
        }

        private bool GetCampaignColumnVisible()
        {
            // When one campaign is selected, the rows are restricted by the CampaignId parameter,
            // so the campaign column is hidden.
            if (SearchCampaign != null)
            {
                return false;
            }
            return true;
        }

        private bool GetClosedOnColumnVisible()
        {
            if (SearchClosed) return true;
            return false;
        }

        /// <summary>
        /// Works from the SearchClosed field, which the checkbox's CheckedChanged binding keeps
        /// current, rather than from the event arguments.
        /// </summary>
        public void OnSearchClosedChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            SetGridQuery();
        }

        public void Refresh()
        {
            // Reloads the grid's current page from the data source using the query it already has.
            Grid.Refresh();
        }

        public void ClearCriteria()
        {
            // The fields are reset before SetGridQuery runs, so the cleared values are also the
            // ones saved to appData.
            SearchCampaign = null;
            SearchClosed = false;
            SearchCampaignName = "";
            SetGridQuery();
            // Removes the per-column filters the user set through the grid's filter menus, in
            // addition to the page-level criteria reset above.
            Grid.ClearFilteringAsync();
        }

        public void toolbarClicked(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            string id = args.Item.Id;
            // The case labels must match the Id values given to the toolbar items in
            // BuildRenderTree. An item with any other Id does nothing.
            switch (id)
            {
                case "refresh":
                    Refresh();
                    break;
                case "clearcriteria":
                    ClearCriteria();
                    break;
                case "autowrap":
                    // The grid's AllowTextWrap parameter is read from AutoWrap. Because the
                    // toolbar callback is created with this component as its receiver, the
                    // re-render after the click applies the new wrap setting.
                    AutoWrap = !AutoWrap;
                    break;
            }
        }

        public void CustomizeCell(QueryCellInfoEventArgs<CampaignTarget> args)
        {
            // Called by the grid for every cell it renders. Only the NextCall column is inspected
            // here.
            if (args.Column.Field == "NextCall")
            {
                var nextCall = args.Data.NextCall;
                // The comparison is made against UtcNow, matching GetLocalTime, which also treats
                // stored times as UTC. A missing NextCall is never marked overdue.
                if (nextCall != null && nextCall < DateTime.UtcNow)
                {
                    args.Cell.AddClass(new string[] { "todo-overdue" });
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers below are fixed literals that Blazor uses to match elements
            // between renders. Reordering them or making them computed would break the diffing.
            builder.OpenComponent<Syncfusion.Blazor.Navigations.SfToolbar>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarEvents>(2);
                toolbar.AddAttribute(3, "Clicked", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, toolbarClicked));
                toolbar.CloseComponent();
                toolbar.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItems>(4);
                toolbar.AddAttribute(5, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(6);
                    // This first item is disabled and styled as a title, so it only shows the page
                    // caption and cannot be clicked.
                    items.AddAttribute(7, "Disabled", true);
                    items.AddAttribute(8, "Text", Loc["MyCalls"].Value);
                    items.AddAttribute(9, "CssClass", "e-txt-toolbar-title");
                    items.CloseComponent();

                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(10);
                    items.AddAttribute(11, "Type", Syncfusion.Blazor.Navigations.ItemType.Separator);
                    items.CloseComponent();

                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(12);
                    items.AddAttribute(13, "Text", Loc["Refresh"].Value);
                    items.AddAttribute(14, "Id", "refresh");
                    items.AddAttribute(15, "PrefixIcon", "e-icons sf-icon-refresh");
                    items.AddAttribute(16, "TooltipText", Loc["Refresh Data"].Value);
                    items.CloseComponent();

                    items.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(17);
                    items.AddAttribute(18, "Text", Loc["AutoWrap"].Value);
                    items.AddAttribute(19, "Id", "autowrap");
                    items.AddAttribute(20, "TooltipText", Loc["AutoWrapOnOff"].Value);
                    items.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "main-padded");

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "row row-toppanel");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "col-lg-3 col-md-6 col-xl-2");
            builder.OpenComponent<CampaignPickField>(27);
            builder.AddAttribute(28, "CampaignName", SearchCampaignName);
            builder.AddAttribute(29, "Active", (bool?)true);
            // DataChanged triggers SearchCampaignChanged, which rebuilds the query. Alongside it,
            // the CampaignId and CampaignIdChanged pair keeps SearchCampaign in two-way sync with
            // the picker.
            builder.AddAttribute(30, "DataChanged", EventCallback.Factory.Create<Guid?>(this, SearchCampaignChanged));
            builder.AddAttribute(31, "CampaignId", SearchCampaign);
            builder.AddAttribute(32, "CampaignIdChanged", EventCallback.Factory.Create<Guid?>(this, value => SearchCampaign = value));
            // Captures the rendered picker instance into campPick, so SearchCampaignChanged can
            // read its display name.
            builder.AddComponentReferenceCapture(33, value => campPick = (CampaignPickField)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-lg-2 col-md-6 col-xl-2");
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(36);
            builder.AddAttribute(37, "Label", Loc["Closed"].Value);
            // ValueChange rebuilds the query. Checked, CheckedChanged and CheckedExpression
            // together form the two-way binding that keeps SearchClosed current.
            builder.AddAttribute(38, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, OnSearchClosedChange));
            builder.AddAttribute(39, "Checked", SearchClosed);
            builder.AddAttribute(40, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => SearchClosed = value));
            builder.AddAttribute(41, "CheckedExpression", (Expression<Func<bool>>)(() => SearchClosed));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenComponent<SfGrid<CampaignTarget>>(42);
            builder.AddAttribute(43, "ID", "GridCampaignTargets");
            builder.AddAttribute(44, "AllowPaging", true);
            builder.AddAttribute(45, "RowHeight", 24d);
            builder.AddAttribute(46, "AllowSorting", true);
            builder.AddAttribute(47, "ClipMode", ClipMode.EllipsisWithTooltip);
            // Text wrap follows the AutoWrap toggle. Otherwise, long cell text is cut off with an
            // ellipsis and shown in a tooltip, as ClipMode sets.
            builder.AddAttribute(48, "AllowTextWrap", AutoWrap);
            builder.AddAttribute(49, "EnableAdaptiveUI", true);
            // When GridQuery is replaced by a new instance, the grid receives it here, and it is
            // sent as extra parameters with each OData request.
            builder.AddAttribute(50, "Query", GridQuery);
            builder.AddAttribute(51, "ChildContent", (RenderFragment)(grid =>
            {
                if (IsInitialRender)
                {
                    // The ODataV4 adaptor makes the grid hand its paging, sorting and filtering to
                    // the endpoint from GetOdataAddress instead of doing that work in the browser.
                    grid.OpenComponent<SfDataManager>(52);
                    grid.AddAttribute(53, "Url", GetOdataAddress());
                    grid.AddAttribute(54, "Adaptor", Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }

                grid.OpenComponent<GridPageSettings>(55);
                // The grid starts at 20 rows per page. The user can pick other page sizes from the
                // list that Utils.GetPageSizes returns.
                grid.AddAttribute(56, "PageSize", 20);
                grid.AddAttribute(57, "PageSizes", (object)SELVANO.Client.Helpers.Utils.GetPageSizes());
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(58);
                grid.AddAttribute(59, "Type", FilterType.Menu);
                grid.AddAttribute(60, "EnableCaseSensitivity", true);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<CampaignTarget>>(61);
                // QueryCellInfo takes a plain Action, while OnRecordClick is built through
                // EventCallback.Factory with this component as its receiver.
                grid.AddAttribute(62, "QueryCellInfo", new Action<QueryCellInfoEventArgs<CampaignTarget>>(CustomizeCell));
                grid.AddAttribute(63, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<CampaignTarget>>(this, RecordTargetClickHandler));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(64);
                grid.AddAttribute(65, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(66);
                    columns.AddAttribute(67, "Field", "ID");
                    columns.AddAttribute(68, "HeaderText", "ID");
                    columns.AddAttribute(69, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(70, "Width", "20");
                    // This hidden column exists so the grid has a primary key, and
                    // RecordTargetClickHandler reads ID from the row data.
                    columns.AddAttribute(71, "IsPrimaryKey", true);
                    columns.AddAttribute(72, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(73);
                    columns.AddAttribute(74, "Field", "CampaignNavigation.Subject");
                    columns.AddAttribute(75, "HeaderText", Loc["Campaign"].Value);
                    columns.AddAttribute(76, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(77, "Width", "110");
                    columns.AddAttribute(78, "AllowFiltering", true);
                    // Visibility is evaluated on every render, so the campaign column hides or
                    // reappears as the campaign filter changes.
                    columns.AddAttribute(79, "Visible", GetCampaignColumnVisible());
                    columns.AddAttribute(80, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(81);
                    columns.AddAttribute(82, "Field", "ContactNavigation.FullName");
                    columns.AddAttribute(83, "HeaderText", Loc["Contact"].Value);
                    columns.AddAttribute(84, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(85, "Width", "110");
                    columns.AddAttribute(86, "AllowFiltering", true);
                    columns.AddAttribute(87, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(88);
                    columns.AddAttribute(89, "Field", "CompanyNavigation.Name");
                    columns.AddAttribute(90, "HeaderText", Loc["Company"].Value);
                    columns.AddAttribute(91, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(92, "Width", "110");
                    columns.AddAttribute(93, "AllowFiltering", true);
                    columns.AddAttribute(94, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(95);
                    columns.AddAttribute(96, "Field", "CompanyNavigation.Zip");
                    columns.AddAttribute(97, "HeaderText", Loc["Zip"].Value);
                    columns.AddAttribute(98, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(99, "ClipMode", ClipMode.EllipsisWithTooltip);
                    columns.AddAttribute(100, "Width", "70");
                    columns.AddAttribute(101, "AllowFiltering", true);
                    columns.AddAttribute(102, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(103);
                    // The field name comes from Utils.SetLanguagePostfix rather than a fixed
                    // string, so the bound property can differ from the plain
                    // StatusNavigation.Name.
                    columns.AddAttribute(104, "Field", SELVANO.Client.Helpers.Utils.SetLanguagePostfix("StatusNavigation.Name"));
                    columns.AddAttribute(105, "HeaderText", Loc["Status"].Value);
                    columns.AddAttribute(106, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(107, "Width", "110");
                    columns.AddAttribute(108, "AllowFiltering", true);
                    columns.AddAttribute(109, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(110);
                    columns.AddAttribute(111, "Field", "Comments");
                    columns.AddAttribute(112, "HeaderText", Loc["Comments"].Value);
                    columns.AddAttribute(113, "ClipMode", ClipMode.EllipsisWithTooltip);
                    columns.AddAttribute(114, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(115, "Width", "150");
                    columns.AddAttribute(116, "AllowFiltering", true);
                    columns.AddAttribute(117, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(118);
                    columns.AddAttribute(119, "Field", "NextCall");
                    columns.AddAttribute(120, "HeaderText", Loc["NextCall"].Value);
                    columns.AddAttribute(121, "Format", "d");
                    columns.AddAttribute(122, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(123, "Width", "80");
                    columns.AddAttribute(124, "AllowFiltering", true);
                    columns.AddAttribute(125, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    // The template produces the cell text, converting the stored time with
                    // GetLocalTime. The cast uses "as", so the row context is expected to be a
                    // CampaignTarget.
                    columns.AddAttribute(126, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var target = context as CampaignTarget;
                        cell.OpenElement(127, "div");
                        cell.AddContent(128, GetLocalTime(target.NextCall));
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(129);
                    columns.AddAttribute(130, "Field", "CompanyNavigation.AdProtection");
                    columns.AddAttribute(131, "DisplayAsCheckBox", true);
                    columns.AddAttribute(132, "AllowFiltering", false);
                    columns.AddAttribute(133, "HeaderText", Loc["AdProtected"].Value);
                    // Displayed as a read-only checkbox, with filtering turned off for this
                    // boolean column.
                    columns.AddAttribute(134, "Type", ColumnType.Boolean);
                    columns.AddAttribute(135, "TextAlign", TextAlign.Center);
                    columns.AddAttribute(136, "Width", "70");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(137);
                    // A checkbox column with no Field gives each row a selection box.
                    columns.AddAttribute(138, "Type", ColumnType.CheckBox);
                    columns.AddAttribute(139, "HeaderText", Loc["Select"].Value);
                    columns.AddAttribute(140, "Width", "50");
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Captures the grid instance into Grid, so Refresh and ClearCriteria can call it after
            // rendering.
            builder.AddComponentReferenceCapture(141, value => Grid = (SfGrid<CampaignTarget>)value);
            builder.CloseComponent();

            builder.CloseElement();

            builder.AddMarkupContent(142, "<style>\n    .row-toppanel {\n        padding-bottom: 4px\n    }\n\n    .todo-overdue {\n        color: orangered !important\n    }\n\n</style>");
        }

        [Inject]
        IStringLocalizer<Resources.GlobalRes> Loc { get; set; }
        [Inject]
        private Services.AppData appData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Starts as an empty string and is passed to the picker as CampaignName. It is restored
        /// from appData and reset to empty by ClearCriteria.
        /// </summary>
        public string SearchCampaignName = "";

    }
}
