/*
 * Shows a paged, sortable grid of units fetched from "api/units" and opens a popup editor either
 * for a new unit or for a clicked row. The page loads the array once during initialization, builds
 * the grid, the two buttons and the UnitPopEdit component by hand in BuildRenderTree, and captures
 * references to the grid and the editor while rendering. A row click passes that row's ID as text
 * to the editor, and the Add button passes "new". When the editor raises DataChanged, RefreshGrid
 * fetches the array again and redraws the grid.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIO;
using Syncfusion.XlsIO;
using SELVANO.Client.Services;
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Management.ProductMgmt
{
    /// <summary>
    /// Only users in one of these three roles can open the page at /unit/browse.
    /// </summary>
    [Authorize(Roles = "Admin,Config,ProductMgr")]
    [Route("/unit/browse")]
    public class UnitBrowse : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private AppData AppData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Grid and unitPopEdit are filled in by the reference captures in BuildRenderTree, so they
        /// are null until the first render has run, and methods that call into them need that
        /// render first.
        /// </summary>
        private SfGrid<Unit> Grid;
        /// <summary>
        /// Holds the grid's data source, and each fetch replaces the whole array rather than
        /// changing it in place.
        /// </summary>
        private Unit[] units;
        private string ApiAddress { get; set; }
        private UnitPopEdit unitPopEdit;


        /// <summary>
        /// Fetches the full list again, then calls StateHasChanged so the next render passes the
        /// new array into DataSource, and then asks the grid to redraw itself.
        /// </summary>
        protected async Task RefreshGrid()
        {
            units = await Http.GetFromJsonAsync<Unit[]>("api/units");
            StateHasChanged();
            await Grid.Refresh();
        }

        /// <summary>
        /// Passes the literal "new" where a row click passes the numeric ID as text.
        /// </summary>
        protected async Task addUnit()
        {
            await unitPopEdit.ShowEditor("new");
        }

        /// <summary>
        /// Handles the toolbar ids "refresh" and "add", and any other id does nothing.
        /// </summary>
        public async Task toolbarClicked(ClickEventArgs args)
        {
            switch (args.Item.Id)
            {
                case "refresh": await RefreshGrid(); ; break;
                case "add": await addUnit(); break;
            }
        }

        public void Back()
        {
            // With forceLoad set to false, the app navigates inside the client without a full page
            // reload.
            NavigationManager.NavigateTo("productmgmt", false);
        }

        public async Task RecordClickHandler(Syncfusion.Blazor.Grids.RecordClickEventArgs<Unit> args)
        {
            // For example, clicking a row whose ID is 7 opens the editor with "7".
            int id = args.RowData.ID;
            await unitPopEdit.ShowEditor(id.ToString());
        }

        /// <summary>
        /// Blazor renders once before this await completes, so the grid first appears with a null
        /// DataSource and fills in when the fetch returns.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            units = await Http.GetFromJsonAsync<Unit[]>("api/units");
        }

        /// <summary>
        /// The sequence numbers are fixed literals that rise in source order, which lets the
        /// renderer's diffing match elements between renders, so they must not be computed or
        /// reused.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "control-section main-padded");
            builder.OpenElement(2, "h3");
            builder.AddContent(3, Loc["Add Units"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(4, "\n    <br>\n\n");

            builder.OpenComponent<SfGrid<Unit>>(5);
            builder.AddAttribute(6, "ID", "Grid");
            // The current units array is bound again on every render, which is how RefreshGrid's
            // new data reaches the grid.
            builder.AddAttribute(7, "DataSource", units);
            builder.AddAttribute(8, "AllowPaging", true);
            builder.AddAttribute(9, "AllowSorting", true);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<Unit>>(11);
                gridContent.AddAttribute(12, "OnRecordClick",
                    EventCallback.Factory.Create<Syncfusion.Blazor.Grids.RecordClickEventArgs<Unit>>(this, RecordClickHandler));
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(13, "\n    ");

                gridContent.OpenComponent<GridColumns>(14);
                gridContent.AddAttribute(15, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(16);
                    columns.AddAttribute(17, "Field", "ID");
                    columns.AddAttribute(18, "HeaderText", "ID");
                    columns.AddAttribute(19, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(20, "Width", "20");
                    // The ID column stays hidden but is marked as primary key, so the grid can
                    // still tell rows apart by ID.
                    columns.AddAttribute(21, "IsPrimaryKey", true);
                    columns.AddAttribute(22, "Visible", false);
                    columns.CloseComponent();
                    columns.AddMarkupContent(23, "\n        ");

                    columns.OpenComponent<GridColumn>(24);
                    columns.AddAttribute(25, "Field", "Name");
                    columns.AddAttribute(26, "HeaderText", Loc["UnitName"].Value);
                    columns.AddAttribute(27, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(28, "Width", "100");
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            // Stores the rendered grid instance in Grid for the later Refresh call.
            builder.AddComponentReferenceCapture(29, value => Grid = (SfGrid<Unit>)value);
            builder.CloseComponent();

            builder.AddMarkupContent(30, "\n    <br>\n    ");
            builder.OpenElement(31, "input");
            builder.AddAttribute(32, "style", "margin-top:10px");
            builder.AddAttribute(33, "type", "button");
            builder.AddAttribute(34, "value", Loc["AddUnit"].Value);
            builder.AddAttribute(35, "onclick",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, addUnit));
            builder.AddAttribute(36, "class", "btn btn-primary");
            builder.CloseElement();
            builder.AddMarkupContent(37, "\n    ");
            builder.OpenElement(38, "input");
            builder.AddAttribute(39, "style", "margin-top:10px");
            builder.AddAttribute(40, "type", "button");
            builder.AddAttribute(41, "value", Loc["Back"].Value);
            builder.AddAttribute(42, "onclick",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Back));
            builder.AddAttribute(43, "class", "btn btn-primary");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(44, "\n\n");

            builder.OpenComponent<UnitPopEdit>(45);
            // Whenever the editor reports a change, the list is fetched again and the grid is
            // redrawn.
            builder.AddAttribute(46, "DataChanged", EventCallback.Factory.Create(this, RefreshGrid));
            builder.AddComponentReferenceCapture(47, value => unitPopEdit = (UnitPopEdit)value);
            builder.CloseComponent();
            builder.AddMarkupContent(48, "\n\n");
            // Gives the section 20% side margins, which narrow to 10% on screens 768px wide or
            // less.
            builder.AddMarkupContent(49, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }
    }

}
