/*
 * Shows the NACE trade codes of one company in a Syncfusion grid that reads from an OData
 * endpoint, with buttons to reload the list or add a code. ParentId is sent to the server as a
 * CompanyId query parameter whenever parameters are set. A row click passes that row's company and
 * code to the CompanyNaceEdit editor, whose DataChanged callback reloads the grid. The NacePick
 * selector gets this frame as parentFrame, and AddNACE posts a chosen lookup entry as a new
 * company code and then reloads the grid. The Grid, NaceEdit and NacePicker references are filled
 * only by reference captures during rendering, so all of them stay null until the first render.
 */
using Blazored.LocalStorage;
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Frames
{
    public class NacesFrame : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        [Inject]
        private SELVANO.Client.Services.AppData appData { get; set; }

        [Inject]
        HttpClient Http { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Must parse as a Guid for AddNACE, because new Guid(ParentId) throws a FormatException
        /// before anything is posted otherwise.
        /// </summary>
        [Parameter]
        public string ParentId { get; set; }
        [Parameter]
        public EventCallback<string> ParentIdChanged { get; set; }
        [Parameter]
        public string ParentType { get; set; }
        [Parameter]
        public object parentView { get; set; }

        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so Refresh and AddNACE throw
        /// NullReferenceException if called before the first render.
        /// </summary>
        public SfGrid<SELVANO.Shared.Models.CompanyNace> Grid;
        /// <summary>
        /// Gates the SfDataManager child of the grid; OnParametersSet sets it before the first
        /// render, so the data manager is present from the grid's first render.
        /// </summary>
        private bool IsInitialRender = false;
        /// <summary>
        /// The path is appended straight onto AbsoluteUri with no separator, so BaseAddress must
        /// end with a slash for "odata" to form its own segment.
        /// </summary>
        string GetOdataAddress() => Http.BaseAddress.AbsoluteUri + "odata/odcompanynaces";
        private Query _GridQuery;
        public Query GridQuery { get => _GridQuery; set { _GridQuery = value; } }
        /// <summary>
        /// Builds a fresh Query on each parameter set, so a new ParentId replaces the CompanyId
        /// parameter instead of adding a second one to an existing query.
        /// </summary>
        protected override void OnParametersSet()
        {
            GridQuery = new Query().AddParams("CompanyId", ParentId);
            IsInitialRender = true;
        }

        public SELVANO.Client.Pages.Selectors.NacePick NacePicker;
        public SELVANO.Client.Pages.Editors.CompanyNaceEdit NaceEdit;

        /// <summary>
        /// Company and Code are the grid's two key columns, so together they identify the clicked
        /// record for the editor.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<SELVANO.Shared.Models.CompanyNace> args)
        {
            Guid CompanyId = args.RowData.Company;
            string NaceCode = args.RowData.Code;
            await NaceEdit.ShowEditor(CompanyId, NaceCode);
        }

        /// <summary>
        /// Builds the new record from the lookup row, never marking it as primary, and ties it to
        /// the company given by ParentId.
        /// </summary>
        public async Task AddNACE(SELVANO.Shared.Models.NACELookup rowData)
        {
            SELVANO.Shared.Models.CompanyNace record = new SELVANO.Shared.Models.CompanyNace();
            record.Text = rowData.Description;
            record.Code = rowData.Code;
            record.PrimaryCode = false;
            record.Company = new Guid(ParentId);

            var url = "api/CompanyNaces";
            // PostAsJsonAsync does not throw on a non-success status, so the grid reloads after
            // the request completes whatever the server answered.
            await Http.PostAsJsonAsync(url, record);
            await Grid.Refresh();

        }

        public async Task Refresh()
        {
            await Grid.Refresh();
 
        }

        public async Task AddNace()
        {
            await NacePicker.Show();
        }

        /// <summary>
        /// Maps toolbar item Ids to actions; an Id other than "refresh" or "add" does nothing.
        /// </summary>
        public async Task toolbarClicked(ClickEventArgs args)
        {
            switch (args.Item.Id)
            {
                case "refresh":
                    await Refresh();
                    break;
                case "add":
                    await AddNace();
                    break;
            }
        }

        /// <summary>
        /// The tree is written by hand, so each sequence number must stay fixed for its position;
        /// the renderer diffs on them, and reusing or reordering them breaks incremental updates.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-datatable table-responsive pt-0");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "id", "DataTables_Table_0_wrapper");
            builder.AddAttribute(6, "class", "dataTables_wrapper dt-bootstrap5 no-footer");

            // toolbar
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-header flex-column flex-md-row");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "dt-action-buttons text-end pt-3 pt-md-0");
            builder.AddAttribute(11, "style", "display:flex;justify-content:end;");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "me-3");
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "class", "btn btn-outline-secondary");
            // The Func<Task> overload drops the MouseEventArgs; the component re-renders after
            // Refresh's task completes.
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
            builder.AddMarkupContent(17, "<i class=\"me-2 mdi mdi-refresh\"></i> ");
            builder.AddContent(18, Loc["Refresh"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n                ");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class");
            builder.OpenElement(22, "button");
            builder.AddAttribute(23, "class", "btn btn-outline-secondary");
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNace));
            builder.AddMarkupContent(25, "<i class=\"me-2 mdi mdi-plus-circle-outline\"></i> ");
            builder.AddContent(26, Loc["AddTradeCode"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(27, "\n        ");

            // grid and dialogs
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "card-body");

            builder.OpenComponent<SfGrid<SELVANO.Shared.Models.CompanyNace>>(30);
            builder.AddAttribute(31, "ID", "GridCompanyNaceFrame");
            builder.AddAttribute(32, "AllowPaging", true);
            builder.AddAttribute(33, "RowHeight", 30d);
            builder.AddAttribute(34, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(35, "AllowSorting", true);
            // GridQuery is passed on every render, so the CompanyId parameter set in
            // OnParametersSet reaches the grid's data requests.
            builder.AddAttribute(36, "Query", GridQuery);
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(gridContent =>
            {
                // Without the data manager the grid has no remote source and shows no rows.
                if (IsInitialRender)
                {
                    gridContent.OpenComponent<SfDataManager>(38);
                    gridContent.AddAttribute(39, "Url", GetOdataAddress());
                    // The OData V4 adaptor turns the grid's paging, sorting and filtering into
                    // OData query options on the URL, so those operations run on the server.
                    gridContent.AddAttribute(40, "Adaptor", Adaptors.ODataV4Adaptor);
                    gridContent.CloseComponent();
                }

                gridContent.OpenComponent<GridPageSettings>(41);
                gridContent.AddAttribute(42, "PageSize", 10);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(43, "\n                ");

                gridContent.OpenComponent<GridFilterSettings>(44);
                gridContent.AddAttribute(45, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                // With case sensitivity on, a filter value such as "ab" does not match "AB".
                gridContent.AddAttribute(46, "EnableCaseSensitivity", true);
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(47, "\n                ");

                gridContent.OpenComponent<GridEvents<SELVANO.Shared.Models.CompanyNace>>(48);
                gridContent.AddAttribute(49, "OnRecordClick",
                    EventCallback.Factory.Create<RecordClickEventArgs<SELVANO.Shared.Models.CompanyNace>>(this, RecordClickHandler));
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(50, "\n                ");

                gridContent.OpenComponent<GridColumns>(51);
                gridContent.AddAttribute(52, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(53);
                    columns.AddAttribute(54, "Field", "Company");
                    columns.AddAttribute(55, "HeaderText", "CompanyID");
                    columns.AddAttribute(56, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(57, "Width", "20");
                    // This hidden column and Code are both marked as primary key, so rows are told
                    // apart by the company and code pair.
                    columns.AddAttribute(58, "IsPrimaryKey", true);
                    columns.AddAttribute(59, "Visible", false);
                    columns.CloseComponent();
                    columns.AddMarkupContent(60, "\n                    ");

                    columns.OpenComponent<GridColumn>(61);
                    columns.AddAttribute(62, "Field", "Code");
                    columns.AddAttribute(63, "HeaderText", Loc["TradeCode"].Value);
                    columns.AddAttribute(64, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(65, "Width", "150");
                    columns.AddAttribute(66, "AllowFiltering", true);
                    columns.AddAttribute(67, "IsPrimaryKey", true);
                    // Filtering on this column keeps rows whose code begins with the typed value,
                    // so "01" matches "01.1" but not "10.1".
                    columns.AddAttribute(68, "FilterSettings", new FilterSettings { Operator = Operator.StartsWith });
                    columns.CloseComponent();
                    columns.AddMarkupContent(69, "\n                    ");

                    columns.OpenComponent<GridColumn>(70);
                    columns.AddAttribute(71, "Field", "Text");
                    columns.AddAttribute(72, "HeaderText", Loc["Text"].Value);
                    columns.AddAttribute(73, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(74, "Width", "450");
                    columns.AddAttribute(75, "AllowFiltering", true);
                    columns.AddAttribute(76, "FilterSettings", new FilterSettings { Operator = Operator.StartsWith });
                    columns.CloseComponent();
                    columns.AddMarkupContent(77, "\n                    ");

                    columns.OpenComponent<GridColumn>(78);
                    columns.AddAttribute(79, "Field", "PrimaryCode");
                    // Shown as a checkbox because Type is Boolean; PrimaryCode is set false by
                    // AddNACE, so a new code shows unchecked here.
                    columns.AddAttribute(80, "DisplayAsCheckBox", true);
                    columns.AddAttribute(81, "HeaderText", Loc["Primary"].Value);
                    columns.AddAttribute(82, "Type", ColumnType.Boolean);
                    columns.AddAttribute(83, "TextAlign", TextAlign.Center);
                    columns.AddAttribute(84, "Width", "100");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // The capture runs as the grid instance is created, which is what gives Refresh a grid
            // to call.
            builder.AddComponentReferenceCapture(85, reference => Grid = (SfGrid<SELVANO.Shared.Models.CompanyNace>)reference);
            builder.CloseComponent();
            builder.AddMarkupContent(86, "\n\n            ");

            builder.OpenComponent<SELVANO.Client.Pages.Editors.CompanyNaceEdit>(87);
            // Any change reported by the editor reloads the grid so the list matches the server.
            builder.AddAttribute(88, "DataChanged", EventCallback.Factory.Create(this, Refresh));
            builder.AddComponentReferenceCapture(89, reference => NaceEdit = (SELVANO.Client.Pages.Editors.CompanyNaceEdit)reference);
            builder.CloseComponent();
            builder.AddMarkupContent(90, "\n            ");

            builder.OpenComponent<SELVANO.Client.Pages.Selectors.NacePick>(91);
            // Hands this frame instance to the picker as parentFrame, which gives it access to
            // this frame's public members such as AddNACE.
            builder.AddAttribute(92, "parentFrame", this);
            builder.AddComponentReferenceCapture(93, reference => NacePicker = (SELVANO.Client.Pages.Selectors.NacePick)reference);
            builder.CloseComponent();

            // Closes card-body, the table wrapper and the outer card div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
