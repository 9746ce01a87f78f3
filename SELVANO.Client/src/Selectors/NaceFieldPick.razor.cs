/*
 * Provides a form field for a NACE code: a text box showing the current code, and a drop-down
 * button that opens a modal dialog with a grid of lookup rows read over OData. Three paths report
 * a code to the parent, each raising NaceCodeChanged and then DataChanged: editing the text box,
 * clicking a grid row, or pressing Clear, which sends null. The component never assigns NaceCode
 * itself, so the displayed value changes only when the parent passes a new one back.
 * ShowPickDialog holds the dialog's visibility, and the grid gets its data source only after the
 * button has been clicked once.
 */
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Dialog = Syncfusion.Blazor.Popups.SfDialog;


namespace SELVANO.Client.Pages.Selectors;

/// <summary>
/// The markup is built by hand in BuildRenderTree and the Render methods it calls; no template
/// supplies it.
/// </summary>
public class NaceFieldPick : ComponentBase
{
    [Parameter]
    public string? NaceCode { get; set; }

    [Parameter]
    public EventCallback<string> NaceCodeChanged { get; set; }

    /// <summary>
    /// Raised with no value after every NaceCodeChanged callback, once the new code has been
    /// reported.
    /// </summary>
    [Parameter]
    public EventCallback DataChanged { get; set; }

    [Inject]
    IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }

    [Inject]
    HttpClient Http { get; set; }

    Dictionary<string, object> BtnAttributes { get; set; } = new Dictionary<string, object>()
        { { "type", "button" }, { "style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px" } };

    [Inject] SELVANO.Client.Services.AppData appData { get; set; }

    SfTextBox NacePick { get; set; }

    Syncfusion.Blazor.Popups.SfDialog PickDlg { get; set; }
    /// <summary>
    /// Bound two-way to the dialog's Visible; every close path in this class sets it to false.
    /// </summary>
    public bool ShowPickDialog { get; set; } = false;

    SfGrid<NACELookup> GridNACEPick { get; set; }

    /// <summary>
    /// Set by the drop-down button and never reset; it gates the SfDataManager, so no OData request
    /// is made before the dialog is first opened.
    /// </summary>
    bool IsInitialRender { get; set; }

    bool IsInitialized { get; set; }

    /// <summary>
    /// Localization key for the text box placeholder; the same key names the grid's code column.
    /// </summary>
    [Parameter]
    public string TF { get; set; } = "TradeCode";

    protected override void OnInitialized()
    {
        IsInitialized = false;
        IsInitialized = true;
    }

    private void onButtonClick(MouseEventArgs args)
    {
        IsInitialRender = true;
        // Set before ShowPickDialog, so the render that opens the dialog already includes the data
        // manager.
        ShowPickDialog = true;
    }
    public async Task TradeCodeChanged()
    {
        // NacePick is the reference captured at render time, so it is set by the time the text box
        // can raise OnChange. The typed text is sent as-is, without any check against the lookup
        // rows.
        await NaceCodeChanged.InvokeAsync(NacePick.Value);
        // The callbacks are awaited in sequence, so the parent's handler for the new code finishes
        // before DataChanged runs.
        await DataChanged.InvokeAsync();
    }
    private async Task onClearButtonClick(MouseEventArgs args)
    {
        // Null clears the parent's code, unlike the other paths, which send a string.
        await NaceCodeChanged.InvokeAsync(null);
        await DataChanged.InvokeAsync();
        ShowPickDialog = false;
    }

    private void onCloseButtonClick(MouseEventArgs args)
    {

        ShowPickDialog = false;

    }
    public async Task RecordClickHandler(RecordClickEventArgs<NACELookup> args)
    {
        // Sends the clicked row's Code, the grid's primary key column.
        await NaceCodeChanged.InvokeAsync(args.RowData.Code);
        await DataChanged.InvokeAsync();
        // The dialog closes only after both parent callbacks have completed.
        ShowPickDialog = false;
    }
    /// <summary>
    /// Clicking the modal overlay closes the dialog without changing the code.
    /// </summary>
    public void OverlayClick(Syncfusion.Blazor.Popups.OverlayModalClickEventArgs args)
    {
        ShowPickDialog = false;
    }
    private string GetOdataAddress()
    {
        // No separator is inserted, so BaseAddress must end with a slash; a base path ending in
        // /app/ yields /app/odata/odnacelookups.
        return Http.BaseAddress.AbsoluteUri + "odata/odnacelookups";
    }

    /// <summary>
    /// Sequence numbers are fixed literals because Blazor's diff matches nodes by them; each call
    /// site must keep its own constant, and gaps between numbers are allowed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Positions the close button of .modal-simple dialogs absolutely.
        builder.AddMarkupContent(0, "<style>\n    .modal-simple .btn-close {\n        position: absolute;\n        top: 1.5rem;\n        right: 1.5rem;\n    }\n</style>\n");
        builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(1);
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "id", "contactField");
        builder.AddAttribute(5, "class", "pick-input ");
        builder.AddAttribute(6, "style", "width: 100%;");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "form-floating form-floating-outline");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "style", "height:23px");
        builder.OpenComponent<SfTextBox>(11);
        builder.AddAttribute(12, "Placeholder", Loc[TF].Value);
        // The text box always shows the parameter value, so typed text persists only if the parent
        // feeds it back.
        builder.AddAttribute(13, "Value", NaceCode);
        // TradeCodeChanged ignores the event args and reads the text from the captured component.
        builder.AddAttribute(14, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, TradeCodeChanged));
        builder.AddAttribute(15, "Width", "100%");
        builder.AddAttribute(16, "CssClass", "form-control");
        builder.AddComponentReferenceCapture(17, value => NacePick = (SfTextBox)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "type", "button");
        builder.AddAttribute(21, "class", "btn btn-arrow");
        // Opens the dialog; the lookup grid is only reachable through this button.
        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
        builder.AddAttribute(23, "style", "width: 31px; height: 45px;");
        builder.AddMarkupContent(24, "<i class=\"mdi mdi-menu-down\"></i>");
        builder.CloseElement();

        builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(26);
        builder.AddAttribute(27, "Width", "500px");
        builder.AddAttribute(28, "MinHeight", "600px");
        builder.AddAttribute(29, "AllowDragging", true);
        builder.AddAttribute(30, "IsModal", true);
        builder.AddAttribute(31, "Visible", ShowPickDialog);
        // Writes back closes the dialog performs itself, such as by the Esc key, so ShowPickDialog
        // does not stay true after the dialog has gone.
        builder.AddAttribute(32, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPickDialog = value));
        builder.AddAttribute(33, "ChildContent", (RenderFragment)RenderDialogChildContent);
        builder.AddComponentReferenceCapture(100, value => PickDlg = (Syncfusion.Blazor.Popups.SfDialog)value);
        builder.CloseComponent();
    }

    private void RenderDialogChildContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(34);
        // An empty header fragment leaves the dialog header with no content.
        builder.AddAttribute(35, "Header", (RenderFragment)(header => { }));
        builder.AddAttribute(36, "Content", (RenderFragment)RenderDialogContent);
        builder.CloseComponent();

        // Routes the overlay click to OverlayClick.
        builder.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(98);
        builder.AddAttribute(99, "OnOverlayModalClick", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.OverlayModalClickEventArgs>(this, OverlayClick));
        builder.CloseComponent();
    }

    private void RenderDialogContent(RenderTreeBuilder builder)
    {
        // Paging, filtering and sorting are switched on here; the data source, columns and their
        // settings come from RenderGridContent.
        builder.OpenComponent<SfGrid<NACELookup>>(37);
        builder.AddAttribute(38, "ID", "GridNACEPick");
        builder.AddAttribute(39, "RowHeight", 24d);
        builder.AddAttribute(40, "GridLines", Syncfusion.Blazor.Grids.GridLine.Both);
        builder.AddAttribute(41, "AllowResizing", true);
        builder.AddAttribute(42, "AllowPaging", true);
        builder.AddAttribute(43, "AllowFiltering", true);
        builder.AddAttribute(44, "AllowSorting", true);
        builder.AddAttribute(45, "ChildContent", (RenderFragment)RenderGridContent);
        builder.AddComponentReferenceCapture(85, value => GridNACEPick = (SfGrid<NACELookup>)value);
        builder.CloseComponent();

        builder.OpenComponent<SfButton>(87);
        builder.AddAttribute(88, "IconCss", "oi oi-circle-x");
        builder.AddAttribute(89, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
        builder.AddAttribute(90, "ChildContent", (RenderFragment)(content => content.AddContent(91, Loc["Clear"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<SfButton>(93);
        builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
        builder.AddAttribute(95, "ChildContent", (RenderFragment)(content => content.AddContent(96, Loc["Close"].Value)));
        builder.CloseComponent();
    }

    private void RenderGridContent(RenderTreeBuilder builder)
    {
        // Until the first button click the grid has no data source and shows no rows; after that
        // the data manager is rendered on every pass.
        if (IsInitialRender)
        {
            builder.OpenComponent<SfDataManager>(46);
            builder.AddAttribute(47, "Url", GetOdataAddress());
            // The OData v4 adaptor turns the grid's paging, sorting and filtering into OData query
            // options, so the server does that work.
            builder.AddAttribute(48, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
            builder.CloseComponent();
        }

        builder.OpenComponent<GridPageSettings>(49);
        // Twenty rows per page.
        builder.AddAttribute(50, "PageSize", 20);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<NACELookup>>(52);
        builder.AddAttribute(53, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<NACELookup>>(this, RecordClickHandler));
        builder.CloseComponent();

        // Rows start sorted by Code ascending.
        builder.OpenComponent<GridSortSettings>(55);
        builder.AddAttribute(56, "ChildContent", (RenderFragment)(sortSettings =>
        {
            sortSettings.OpenComponent<GridSortColumns>(57);
            sortSettings.AddAttribute(58, "ChildContent", (RenderFragment)(sortColumns =>
            {
                sortColumns.OpenComponent<GridSortColumn>(59);
                sortColumns.AddAttribute(60, "Field", "Code");
                sortColumns.AddAttribute(61, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                sortColumns.CloseComponent();
            }));
            sortSettings.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(63);
        // The filter bar applies a filter 300 ms after typing stops, and the comparison is
        // case-sensitive.
        builder.AddAttribute(64, "Mode", Syncfusion.Blazor.Grids.FilterBarMode.Immediate);
        builder.AddAttribute(65, "ImmediateModeDelay", 300);
        builder.AddAttribute(66, "EnableCaseSensitivity", true);
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(68);
        builder.AddAttribute(69, "ChildContent", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(70);
            columns.AddAttribute(71, "Field", "Code");
            columns.AddAttribute(72, "HeaderText", Loc["TradeCode"].Value);
            columns.AddAttribute(73, "ShowInColumnChooser", false);
            columns.AddAttribute(74, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            columns.AddAttribute(75, "Width", "100");
            // Code identifies each row; RecordClickHandler sends this field to the parent.
            columns.AddAttribute(76, "IsPrimaryKey", true);
            columns.AddAttribute(77, "Visible", true);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(79);
            columns.AddAttribute(80, "Field", "Description");
            columns.AddAttribute(81, "HeaderText", Loc["Text"].Value);
            columns.AddAttribute(82, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            columns.AddAttribute(83, "Width", "300");
            // Description filters with Contains, so any part of the text matches; Code uses the
            // grid's default operator.
            columns.AddAttribute(84, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
            columns.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
