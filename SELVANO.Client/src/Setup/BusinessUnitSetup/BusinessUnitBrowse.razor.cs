/*
 * Shows the business units in a Syncfusion grid with Excel and CSV export, and opens a modal
 * dialog to add or edit a unit. Users reach it through the setup page and can return there with
 * the Back button. OnInitializedAsync loads the list from api/businessunits and fills the shared
 * country cache if it is empty. Adding and editing both set ShowEditDialog, wait until the edit
 * form's reference has been captured, and then hand the form an id string. When the dialog closes,
 * RefreshGrid fetches the list again and redraws the grid.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using Syncfusion.Blazor.Navigations;

namespace SELVANO.Client.Pages.Setup.BusinessUnitSetup
{
    /// <summary>
    /// The role list is comma-separated, so a user in either Admin or Config is authorized.
    /// </summary>
    [Authorize(Roles = "Admin,Config")]
    [Route("/businessunit/browse")]
    public class BusinessUnitBrowse: ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        /// <summary>
        /// Only CountryCache is read or written here.
        /// </summary>
        [Inject]
        private AppData AppData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it is null until the grid has
        /// rendered once.
        /// </summary>
        private SfGrid<BusinessUnit> Grid { get; set; }
        /// <summary>
        /// Bound as the grid's DataSource and replaced as a whole array on each fetch, never edited
        /// in place.
        /// </summary>
        private BusinessUnit[] businessUnits { get; set; }
        private string ApiAddress { get; set; }
        /// <summary>
        /// Bound to the dialog's Visible, and kept in sync through VisibleChanged when the dialog
        /// closes itself.
        /// </summary>
        public bool ShowEditDialog { get; set; } = false;
        /// <summary>
        /// Handed to the edit form as parentDialog; a reference capture is assigned after its
        /// render, so the form receives the value held at the start of the current render.
        /// </summary>
        private Syncfusion.Blazor.Popups.SfDialog BusinessUnitEditDlg { get; set; }
        private BusinessUnitEditForm businessUnitEditForm { get; set; }

        /// <summary>
        /// Public because the edit form receives this page as businessUnitBrowseParent;
        /// StateHasChanged is needed so this component re-renders even when the call comes from
        /// another component's handler.
        /// </summary>
        public void CloseEditDialog()
        {
            ShowEditDialog = false;
            base.StateHasChanged();
        }

        /// <summary>
        /// Wired to the dialog's OnClose, so the list reloads after every close. StateHasChanged
        /// passes the new array to the grid, and Grid.Refresh then redraws it.
        /// </summary>
        protected async Task RefreshGrid()
        {
            BusinessUnit[] Unts = await Http.GetFromJsonAsync<BusinessUnit[]>("api/businessunits");
            businessUnits = Unts;
            StateHasChanged();
            await Grid.Refresh();
        }

        /// <summary>
        /// Setting the flag only takes effect on the next render, and the form exists only after
        /// the dialog content renders and its reference is captured. The loop therefore yields
        /// every 200 ms until that happens, then sends an empty id to mark a new unit.
        /// </summary>
        public async Task addBusinessUnit()
        {
            ShowEditDialog = true;
            do
            {
                // Each await lets the renderer run; if the capture lands on the first pass, the
                // loop ends after about 200 ms.
                await System.Threading.Tasks.Task.Delay(200);
            } while (businessUnitEditForm == null);
            await businessUnitEditForm.SetBusinessUnit("");
        }

        public void Back()
        {
            NavigationManager.NavigateTo("setup");
        }

        /// <summary>
        /// Works the same way as addBusinessUnit, but takes the clicked row's ID (the hidden
        /// primary-key column) and passes it in the Guid's default hyphenated text form.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<BusinessUnit> args)
        {
            Guid Id = args.RowData.ID;
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (businessUnitEditForm == null);
            await businessUnitEditForm.SetBusinessUnit(Id.ToString());
        }

        /// <summary>
        /// Blazor renders once when the first await yields, so the grid can first see a null
        /// DataSource and is rendered again when this method completes.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            BusinessUnit[] units = await Http.GetFromJsonAsync<BusinessUnit[]>("api/businessunits");
            businessUnits = units;
            // Fetched once per AppData instance; later visits skip the request while the cache is
            // non-null.
            if (AppData.CountryCache == null)
            {
                AppData.CountryCache = await Http.GetFromJsonAsync<Country[]>("api/Countries");
            }
        }

        /// <summary>
        /// Syncfusion builds toolbar item ids from the grid ID set below plus the lower-cased item
        /// name, so "ExcelExport" on grid "Grid" becomes "Grid_excelexport". Any other id matches
        /// neither branch and does nothing.
        /// </summary>
        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            if (args.Item.Id == "Grid_excelexport")
            {
                var exportProperties = new Syncfusion.Blazor.Grids.ExcelExportProperties
                {
                    FileName = "BusinessUnits.xlsx",
                    IncludeHeaderRow = true
                };
                await Grid.ExportToExcelAsync(exportProperties);
            }

            if (args.Item.Id == "Grid_csvexport")
            {
                // The CSV export takes the same properties type as the Excel one; only the file
                // name differs.
                var exportProperties = new Syncfusion.Blazor.Grids.ExcelExportProperties
                {
                    FileName = "BusinessUnits.csv",
                    IncludeHeaderRow = true
                };
                await Grid.ExportToCsvAsync(exportProperties);
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals for each call site so that render diffing can match
        /// frames; the column loop reuses 25 to 29 on each pass because they belong to the same
        /// call site.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "main-padded");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "control-section");

            builder.OpenElement(4, "h3");
            builder.AddContent(5, Loc["Business Units"].Value);
            builder.CloseElement();

            builder.OpenComponent<SfGrid<BusinessUnit>>(6);
            builder.AddAttribute(7, "ID", "Grid");
            builder.AddAttribute(8, "DataSource", businessUnits);
            builder.AddAttribute(9, "AllowSorting", true);
            builder.AddAttribute(10, "Toolbar", new List<string>() { "ExcelExport", "CsvExport" });
            builder.AddAttribute(11, "AllowReordering", true);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEvents<BusinessUnit>>(13);
                gridContent.AddAttribute(14, "OnToolbarClick",
                    EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, ToolbarClick));
                gridContent.AddAttribute(15, "OnRecordClick",
                    EventCallback.Factory.Create<RecordClickEventArgs<BusinessUnit>>(this, RecordClickHandler));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(16);
                gridContent.AddAttribute(17, "ChildContent", (RenderFragment)(columns =>
                {
                    // Hidden, but marked IsPrimaryKey so the grid can identify rows by ID.
                    columns.OpenComponent<GridColumn>(18);
                    columns.AddAttribute(19, "Field", nameof(BusinessUnit.ID));
                    columns.AddAttribute(20, "HeaderText", "ID");
                    columns.AddAttribute(21, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(22, "Width", "20");
                    columns.AddAttribute(23, "IsPrimaryKey", true);
                    columns.AddAttribute(24, "Visible", false);
                    columns.CloseComponent();

                    // Each tuple holds the field path, the localized header and the width. The
                    // country column uses a dotted path into the nested navigation object, which
                    // nameof cannot express.
                    var visibleColumns = new (string Field, string Header, string Width)[]
                    {
                        (nameof(BusinessUnit.UnitName), Loc["Business Unit"].Value, "100"),
                        (nameof(BusinessUnit.Street), Loc["Street"].Value, "100"),
                        (nameof(BusinessUnit.Zip), Loc["Zip"].Value, "50"),
                        (nameof(BusinessUnit.City), Loc["City"].Value, "50"),
                        ("CountryNavigation.CountryName", Loc["Country"].Value, "50"),
                        (nameof(BusinessUnit.Phone), Loc["Phone"].Value, "80"),
                        (nameof(BusinessUnit.CompanyName), Loc["CompanyName"].Value, "100")
                    };

                    foreach (var column in visibleColumns)
                    {
                        columns.OpenComponent<GridColumn>(25);
                        columns.AddAttribute(26, "Field", column.Field);
                        columns.AddAttribute(27, "HeaderText", column.Header);
                        columns.AddAttribute(28, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                        columns.AddAttribute(29, "Width", column.Width);
                        columns.CloseComponent();
                    }
                }));
                gridContent.CloseComponent();
            }));
            // Fills Grid after this render so that RefreshGrid and ToolbarClick can call into the
            // grid.
            builder.AddComponentReferenceCapture(30, value => Grid = (SfGrid<BusinessUnit>)value);
            builder.CloseComponent();

            builder.OpenElement(31, "input");
            builder.AddAttribute(32, "style", "margin-top:10px");
            builder.AddAttribute(33, "type", "button");
            builder.AddAttribute(34, "value", Loc["AddBusinessUnit"].Value);
            builder.AddAttribute(35, "onclick",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, addBusinessUnit));
            builder.AddAttribute(36, "class", "btn btn-primary");
            builder.CloseElement();

            builder.OpenElement(37, "input");
            builder.AddAttribute(38, "style", "margin-top:10px");
            builder.AddAttribute(39, "type", "button");
            builder.AddAttribute(40, "value", Loc["Back"].Value);
            builder.AddAttribute(41, "onclick",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Back));
            builder.AddAttribute(42, "class", "btn btn-primary");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            // Placed outside the page divs; IsModal blocks the page behind it while it is open.
            builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(43);
            builder.AddAttribute(44, "Width", "600px");
            builder.AddAttribute(45, "MinHeight", "500px");
            builder.AddAttribute(46, "AllowDragging", true);
            builder.AddAttribute(47, "IsModal", true);
            builder.AddAttribute(48, "ShowCloseIcon", true);
            builder.AddAttribute(49, "Visible", ShowEditDialog);
            builder.AddAttribute(50, "VisibleChanged",
                EventCallback.Factory.Create<bool>(this, (bool value) => { ShowEditDialog = value; }));
            builder.AddAttribute(51, "ChildContent", (RenderFragment)(dialogContent =>
            {
                dialogContent.OpenComponent<DialogTemplates>(52);
                dialogContent.AddAttribute(53, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(54, Loc["Business Unit"].Value);
                }));
                dialogContent.AddAttribute(55, "Content", (RenderFragment)(content =>
                {
                    // Exists only inside the dialog content, so businessUnitEditForm stays null
                    // until the dialog has been shown and rendered.
                    content.OpenComponent<BusinessUnitEditForm>(56);
                    content.AddAttribute(57, "parentDialog", BusinessUnitEditDlg);
                    content.AddAttribute(58, "businessUnitBrowseParent", this);
                    content.AddComponentReferenceCapture(59, value => businessUnitEditForm = (BusinessUnitEditForm)value);
                    content.CloseComponent();
                }));
                dialogContent.CloseComponent();

                dialogContent.OpenComponent<DialogEvents>(60);
                // Fires on every close, including the close icon, and triggers the reload.
                dialogContent.AddAttribute(61, "OnClose",
                    EventCallback.Factory.Create<BeforeCloseEventArgs>(this, RefreshGrid));
                dialogContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(62, value => BusinessUnitEditDlg = (Syncfusion.Blazor.Popups.SfDialog)value);
            builder.CloseComponent();

            // Sets 20% side margins on the content section and narrows them to 10% on screens
            // 768px wide or less.
            builder.AddMarkupContent(63,
                "<style>\n" +
                "    .control-section {\n" +
                "        margin: 0 20% 0 20%;\n" +
                "    }\n\n" +
                "    @media screen and (max-width: 768px) {\n" +
                "        .control-section {\n" +
                "            margin: 0 10% 0 10%;\n" +
                "        }\n" +
                "    }\n" +
                "</style>");
        }
    }
}
