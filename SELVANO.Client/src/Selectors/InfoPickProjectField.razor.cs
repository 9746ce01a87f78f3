/*
 * Renders an info-tag picker by hand: a text input that shows InfoText, a drop-down button, and a
 * modal Syncfusion dialog holding a paged, sortable and filterable grid of InfoPickProject rows
 * loaded over OData V4. ShowPickDialog is the shared state: the button and dialog handlers set it,
 * and the next render passes it to the dialog's Visible parameter. Picking a row sends its Text to
 * the parent through InfoTextChanged and then raises DataChanged; Clear does the same with null.
 * The grid's data source is added only after the first button click, so no OData request is made
 * until the dialog is first opened.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Selectors;

public class InfoPickProjectField : ComponentBase
{
    /// <summary>
    /// Together with InfoTextChanged this forms a two-way binding pair, so a parent can bind it as
    /// InfoText; the component never assigns InfoText itself and relies on the parent passing the
    /// new value back.
    /// </summary>
    [Parameter] public string InfoText { get; set; }
    [Parameter] public EventCallback<string> InfoTextChanged { get; set; }

    /// <summary>
    /// Raised after InfoTextChanged has been awaited, so a parent handling it already has the new
    /// text.
    /// </summary>
    [Parameter] public EventCallback DataChanged { get; set; }

    [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] private HttpClient Http { get; set; }

    [Inject] private AppData appData { get; set; }

    private Dictionary<String, Object> BtnAttributes { get; set; } = new Dictionary<string, object>()
    {
        { "type", "button" },
        { "style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px" },

    };

    SfTextBox InfoPick { get; set; }
    SfDialog PickDlg { get; set; }
    public bool ShowPickDialog { get; set; }
    SfGrid<InfoPickProject> GridInfoPick { get; set; }
    /// <summary>
    /// The server-side filter sent with every grid request, so only rows whose IsActive equals true
    /// are fetched. One instance is reused across renders.
    /// </summary>
    private readonly Query ActiveQuery = new Query().Where("IsActive", "equal", true);

    /// <summary>
    /// Starts false and is set to true by the first button click. Nothing in this component resets
    /// it, so the data manager stays in place after the first open.
    /// </summary>
    private bool IsInitialRender { get; set; } = false;
    private bool IsInitialized { get; set; } = false;

    protected override void OnInitialized()
    {
        IsInitialized = false;
        IsInitialized = true;

    }

    /// <summary>
    /// IsInitialRender is set in the same handler as ShowPickDialog. The re-render that follows the
    /// event callback then adds the data manager and shows the dialog together.
    /// </summary>
    private void onButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
    {
        IsInitialRender = true;
        ShowPickDialog = true;
    }

    /// <summary>
    /// Sends null as the new text and waits for both parent callbacks before the dialog is hidden.
    /// </summary>
    private async Task onClearButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
    {
        await InfoTextChanged.InvokeAsync(null);
        await DataChanged.InvokeAsync();
        ShowPickDialog = false;
    }

    /// <summary>
    /// Hides the dialog without notifying the parent, so the current value stays.
    /// </summary>
    private void onCloseButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
    {
        ShowPickDialog = false;
    }

    /// <summary>
    /// Runs on a click on any grid row and passes that row's Text up unchanged, followed by
    /// DataChanged, then closes the dialog.
    /// </summary>
    public async Task RecordClickHandler(RecordClickEventArgs<InfoPickProject> args)
    {
        await InfoTextChanged.InvokeAsync(args.RowData.Text);
        await DataChanged.InvokeAsync();
        ShowPickDialog = false;
    }
    /// <summary>
    /// A click on the modal overlay outside the dialog closes it like the Close button, with no
    /// value change.
    /// </summary>
    public void OverlayClick(Syncfusion.Blazor.Popups.OverlayModalClickEventArgs args)
    {
        ShowPickDialog = false;
    }

    /// <summary>
    /// For example, an absolute base address ending in "/app/" gives
    /// ".../app/odata/odinfopickprojects".
    /// </summary>
    private String GetOdataAddress()
    {
        // Inactive tags are filtered out through the grid query, and grid filters only narrow this
        // set further. The plain concatenation assumes the absolute base address ends with "/".
        return Http.BaseAddress.AbsoluteUri + $"odata/odinfopickprojects";
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match elements between renders; a
    /// new element needs its own unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "companyField");
        builder.AddAttribute(2, "style", "width: 100%;");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "form-floating form-floating-outline");
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "type", "text");
        // The value is written one way from InfoText; the component registers no change handler on
        // the input, so a new value comes only from the dialog.
        builder.AddAttribute(7, "value", InfoText);
        builder.AddAttribute(8, "placeholder", (string)Loc["Infotag"]);
        builder.AddAttribute(9, "class", "form-control");
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n        ");
        builder.OpenElement(11, "label");
        builder.AddAttribute(12, "class", "sf-label");
        builder.AddContent(13, (string)Loc["Infotag"]);
        builder.CloseElement();
        builder.AddMarkupContent(14, "\n\n        ");
        builder.OpenElement(15, "button");
        builder.AddAttribute(16, "type", "button");
        builder.AddAttribute(17, "class", "btn btn-arrow");
        // Created with this as receiver, so the component re-renders after onButtonClick and the
        // dialog appears.
        builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, onButtonClick));
        builder.AddAttribute(19, "style", "float:right;width:31px;");
        builder.AddMarkupContent(20, "<i class=\"mdi mdi-menu-down\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(21, "\n\n\n");

        builder.OpenComponent<SfDialog>(22);
        builder.AddAttribute(23, "Width", "500px");
        builder.AddAttribute(24, "MinHeight", "600px");
        builder.AddAttribute(25, "AllowDragging", true);
        builder.AddAttribute(26, "IsModal", true);
        builder.AddAttribute(27, "Visible", ShowPickDialog);
        // Writes the dialog's own visibility changes back into ShowPickDialog, so the field keeps
        // up with the dialog state on the next render.
        builder.AddAttribute(28, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPickDialog = value));
        builder.AddAttribute(29, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(30);
            dialog.AddAttribute(31, "Header", (RenderFragment)(header =>
            {
                header.AddContent(32, (string)Loc["SelectInfotag"]);
            }));
            dialog.AddAttribute(33, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<SfGrid<InfoPickProject>>(34);
                content.AddAttribute(35, "ID", "GridInfoPick");
                content.AddAttribute(36, "RowHeight", 24d);
                content.AddAttribute(37, "GridLines", GridLine.Both);
                content.AddAttribute(38, "AllowResizing", true);
                content.AddAttribute(39, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
                content.AddAttribute(40, "AllowPaging", true);
                content.AddAttribute(41, "AllowFiltering", true);
                content.AddAttribute(42, "AllowSorting", true);
                // Attaches the IsActive filter; grid paging, sorting and filtering are applied on
                // top of it.
                content.AddAttribute(99, "Query", ActiveQuery);
                content.AddAttribute(43, "ChildContent", (RenderFragment)(grid =>
                {
                    // Before the first open, the grid is rendered with no SfDataManager child, so
                    // the OData endpoint is not called.
                    if (IsInitialRender)
                    {
                        grid.OpenComponent<SfDataManager>(44);
                        grid.AddAttribute(45, "Url", GetOdataAddress());
                        // The OData V4 adaptor turns the grid's paging, sorting and filter state
                        // into OData query options on the request URL.
                        grid.AddAttribute(46, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                        grid.CloseComponent();
                    }

                    grid.OpenComponent<GridPageSettings>(47);
                    // The grid shows 20 rows per page.
                    grid.AddAttribute(48, "PageSize", 20);
                    grid.CloseComponent();
                    grid.AddMarkupContent(49, "\n                ");

                    grid.OpenComponent<GridEvents<InfoPickProject>>(50);
                    // Wires row clicks to RecordClickHandler, which both sets the value and closes
                    // the dialog.
                    grid.AddAttribute(51, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<InfoPickProject>>(this, RecordClickHandler));
                    grid.CloseComponent();
                    grid.AddMarkupContent(52, "\n                ");

                    grid.OpenComponent<GridSortSettings>(53);
                    grid.AddAttribute(54, "ChildContent", (RenderFragment)(sortSettings =>
                    {
                        sortSettings.OpenComponent<GridSortColumns>(55);
                        sortSettings.AddAttribute(56, "ChildContent", (RenderFragment)(sortColumns =>
                        {
                            // Sorts ascending by Text when the grid first loads; the user can
                            // re-sort because AllowSorting is on.
                            sortColumns.OpenComponent<GridSortColumn>(57);
                            sortColumns.AddAttribute(58, "Field", "Text");
                            sortColumns.AddAttribute(59, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                            sortColumns.CloseComponent();
                        }));
                        sortSettings.CloseComponent();
                    }));
                    grid.CloseComponent();
                    grid.AddMarkupContent(60, "\n                ");

                    grid.OpenComponent<GridFilterSettings>(61);
                    // The filter bar applies typed text 300 ms after the last keystroke, and
                    // matching is case sensitive, so "abc" does not match "ABC".
                    grid.AddAttribute(62, "Mode", FilterBarMode.Immediate);
                    grid.AddAttribute(63, "ImmediateModeDelay", 300);
                    grid.AddAttribute(64, "EnableCaseSensitivity", true);
                    grid.CloseComponent();
                    grid.AddMarkupContent(65, "\n                ");

                    grid.OpenComponent<GridColumns>(66);
                    grid.AddAttribute(67, "ChildContent", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(68);
                        // ID is the hidden primary key column; it is also kept out of the column
                        // chooser.
                        columns.AddAttribute(69, "Field", "ID");
                        columns.AddAttribute(70, "HeaderText", (string)Loc["ID"]);
                        columns.AddAttribute(71, "ShowInColumnChooser", false);
                        columns.AddAttribute(72, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                        columns.AddAttribute(73, "Width", "100");
                        columns.AddAttribute(74, "IsPrimaryKey", true);
                        columns.AddAttribute(75, "Visible", false);
                        columns.CloseComponent();
                        columns.AddMarkupContent(76, "\n                    ");

                        columns.OpenComponent<GridColumn>(77);
                        columns.AddAttribute(78, "Field", "Text");
                        columns.AddAttribute(79, "HeaderText", (string)Loc["Text"]);
                        columns.AddAttribute(80, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                        columns.AddAttribute(81, "Width", "300");
                        // Filtering on Text matches any row whose text contains the typed value,
                        // not only rows that start with it.
                        columns.AddAttribute(82, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                        columns.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                // Stores the grid instance in GridInfoPick once it is rendered.
                content.AddComponentReferenceCapture(83, value => GridInfoPick = (SfGrid<InfoPickProject>)value);
                content.CloseComponent();
                content.AddMarkupContent(84, "\n            ");

                // Clear resets the parent's value to null through onClearButtonClick.
                content.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(85);
                content.AddAttribute(86, "IconCss", "oi oi-circle-x");
                content.AddAttribute(87, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, onClearButtonClick));
                content.AddAttribute(88, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddContent(89, (string)Loc["Clear"]);
                }));
                content.CloseComponent();
                content.AddMarkupContent(90, "\n            ");

                content.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(91);
                content.AddAttribute(92, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, onCloseButtonClick));
                content.AddAttribute(93, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddContent(94, (string)Loc["Close"]);
                }));
                content.CloseComponent();
            }));
            dialog.CloseComponent();
            dialog.AddMarkupContent(95, "\n    ");

            // Routes clicks on the modal overlay to OverlayClick.
            dialog.OpenComponent<DialogEvents>(96);
            dialog.AddAttribute(97, "OnOverlayModalClick", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.OverlayModalClickEventArgs>(this, OverlayClick));
            dialog.CloseComponent();
        }));
        // Stores the dialog instance in PickDlg after render.
        builder.AddComponentReferenceCapture(98, value => PickDlg = (SfDialog)value);
        builder.CloseComponent();
    }
}
