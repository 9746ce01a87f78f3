/*
 * Renders a labelled text field that shows an info tag and a drop-down button that opens a modal
 * dialog holding a paged grid of active tags loaded from an OData v4 endpoint. Clicking a grid row
 * sends that row's Text to the parent through InfoTextChanged, then raises DataChanged and closes
 * the dialog. The Clear button does the same with null. ShowPickDialog is the state all the
 * handlers change, and the dialog's Visible is rendered from it. The grid's data source is added
 * only after the button has been clicked once, so no request is made before the dialog first
 * opens.
 */
namespace SELVANO.Client.Pages.Selectors
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Popups;
    using Microsoft.Extensions.Localization;
    using System.Net.Http;
    using System.Threading.Tasks;
    using SELVANO.Client.Resources;
    using SELVANO.Client.Shared;
    using Syncfusion.Blazor.Data;
    using SELVANO.Shared.Models;
    using System.Collections.Generic;
    using SELVANO.Client.Services;

    /// <summary>
    /// Handlers are wrapped with EventCallback.Factory using this component as receiver. After each
    /// handler Blazor re-renders this component, so the new ShowPickDialog value reaches the dialog
    /// without an explicit StateHasChanged call.
    /// </summary>
    public class InfoPickOpportunityField : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private AppData appData { get; set; }

        /// <summary>
        /// The component never assigns InfoText itself. It only raises InfoTextChanged, so the
        /// shown text changes when the parent passes the new value back.
        /// </summary>
        [Parameter]
        public string? InfoText { get; set; }
        [Parameter]
        public EventCallback<string> InfoTextChanged { get; set; }

        /// <summary>
        /// Raised after InfoTextChanged on a row pick or a clear. It is not raised when the dialog
        /// is only closed.
        /// </summary>
        [Parameter]
        public EventCallback DataChanged { get; set; }

        SfTextBox InfoPick { get; set; }
        Dictionary<string, object> BtnAttributes { get; set; } = new Dictionary<string, object>() { { "type", "button" }, { "style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px" } };
        SfDialog PickDlg { get; set; }

        public bool ShowPickDialog { get; set; }

        SfGrid<InfoPickOpportunity> GridInfoPick { get; set; }

        /// <summary>
        /// IsActive is compared to the boolean true, not a string. Apart from what the user types
        /// into the filter bar, this is the only restriction on the rows requested.
        /// </summary>
        Query ActiveQuery { get; set; } = new Query().Where("IsActive", "equal", true);

        /// <summary>
        /// Set true on the first open and never reset, so once the data manager has been added it
        /// stays in the grid for later opens.
        /// </summary>
        bool IsInitialRender { get; set; }
        bool IsInitialized { get; set; }
        protected override void OnInitialized()
        {
            IsInitialized = false;
            IsInitialized = true;
        }

        /// <summary>
        /// IsInitialRender is set before ShowPickDialog, so the re-render that shows the dialog is
        /// also the one that first adds the SfDataManager.
        /// </summary>
        void onButtonClick(MouseEventArgs args)
        {
            IsInitialRender = true;
            ShowPickDialog = true;
        }

        /// <summary>
        /// Sends null, so a parent that binds InfoText gets null rather than an empty string.
        /// </summary>
        async Task onClearButtonClick(MouseEventArgs args)
        {
            // InfoTextChanged is awaited before DataChanged, so a parent that binds InfoText has
            // already stored the new value when DataChanged runs.
            await InfoTextChanged.InvokeAsync(null);
            await DataChanged.InvokeAsync();
            ShowPickDialog = false;
        }



        void onCloseButtonClick(MouseEventArgs args)
        {
            ShowPickDialog = false;
        }
        /// <summary>
        /// Uses the clicked row's Text, not its ID, as the value. A row whose Text is null clears
        /// the field, the same as the Clear button.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<InfoPickOpportunity> args)
        {
            await InfoTextChanged.InvokeAsync(args.RowData.Text);
            await DataChanged.InvokeAsync();
            ShowPickDialog = false;
        }
        /// <summary>
        /// A click on the modal overlay outside the dialog closes it and leaves the value
        /// unchanged.
        /// </summary>
        public void OverlayClick(OverlayModalClickEventArgs args)
        {
            ShowPickDialog = false;
        }

        /// <summary>
        /// AbsoluteUri is joined with no separator added, so BaseAddress needs a trailing slash for
        /// the OData path to come out as a separate segment.
        /// </summary>
        string GetOdataAddress()
        {
            // The active-only filter is passed as the grid's Query, so only active tags are ever
            // listed. The grid's own paging, sorting and filter options are added by the OData v4
            // adaptor on top of this query. BaseAddress must be set on the injected HttpClient or
            // this throws.
            return Http.BaseAddress.AbsoluteUri + "odata/odinfopickopportunities";
        }

        /// <summary>
        /// The dialog is always in the render tree and only its Visible flag changes between
        /// renders, so the grid is not rebuilt on each open.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "id", "companyField");
            builder.AddAttribute(3, "style", "width: 100%;");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "form-floating form-floating-outline");

            // Only the value attribute is bound and no change handler is attached, so text typed
            // here is not sent to the parent.
            builder.OpenElement(6, "input");
            builder.AddAttribute(7, "type", "text");
            builder.AddAttribute(8, "value", InfoText);
            builder.AddAttribute(9, "placeholder", Loc["Infotag"].Value);
            builder.AddAttribute(10, "class", "form-control");
            builder.CloseElement();

            builder.OpenElement(11, "label");
            builder.AddAttribute(12, "class", "sf-label");
            builder.AddContent(13, Loc["Infotag"].Value);
            builder.CloseElement();

            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "type", "button");
            builder.AddAttribute(16, "class", "btn btn-arrow");
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(18, "style", "float:right;width:31px;");
            builder.AddMarkupContent(19, "<i class=\"mdi mdi-menu-down\"></i>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(20);
            builder.AddAttribute(21, "Width", "500px");
            builder.AddAttribute(22, "MinHeight", "600px");
            builder.AddAttribute(23, "AllowDragging", true);
            builder.AddAttribute(24, "IsModal", true);
            builder.AddAttribute(25, "Visible", ShowPickDialog);
            // Keeps ShowPickDialog in step when the dialog changes its own visibility, so the next
            // render does not reopen it.
            builder.AddAttribute(26, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPickDialog = value));
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(28);
                dialogBuilder.AddAttribute(29, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(30, Loc["SelectInfotag"].Value);
                }));
                // Content is a separate RenderFragment with its own sequence numbers, which is why
                // BuildDialogContent starts again at 0.
                dialogBuilder.AddAttribute(31, "Content", (RenderFragment)BuildDialogContent);
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogEvents>(32);
                dialogBuilder.AddAttribute(33, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, OverlayClick));
                dialogBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(34, value => PickDlg = (SfDialog)value);
            builder.CloseComponent();
        }

        void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<InfoPickOpportunity>>(0);
            builder.AddAttribute(1, "ID", "GridInfoPick");
            builder.AddAttribute(2, "RowHeight", 24d);
            builder.AddAttribute(3, "GridLines", GridLine.Both);
            builder.AddAttribute(4, "AllowResizing", true);
            builder.AddAttribute(5, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(6, "AllowPaging", true);
            builder.AddAttribute(7, "AllowFiltering", true);
            builder.AddAttribute(8, "AllowSorting", true);
            builder.AddAttribute(20, "Query", ActiveQuery);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildGridContent);
            builder.AddComponentReferenceCapture(10, value => GridInfoPick = (SfGrid<InfoPickOpportunity>)value);
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(11);
            builder.AddAttribute(12, "IconCss", "oi oi-circle-x");
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(15, Loc["Clear"].Value);
            }));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(16);
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(19, Loc["Close"].Value);
            }));
            builder.CloseComponent();
        }

        void BuildGridContent(RenderTreeBuilder builder)
        {
            // Without the data manager the grid has no source to query. Adding it only after the
            // first open delays the first OData request until the dialog is shown.
            if (IsInitialRender)
            {
                builder.OpenComponent<SfDataManager>(0);
                builder.AddAttribute(1, "Url", GetOdataAddress());
                builder.AddAttribute(2, "Adaptor", Adaptors.ODataV4Adaptor);
                builder.CloseComponent();
            }

            builder.OpenComponent<GridPageSettings>(3);
            // With paging on and the OData adaptor, 20 rows are requested per page rather than the
            // whole set.
            builder.AddAttribute(4, "PageSize", 20);
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<InfoPickOpportunity>>(5);
            builder.AddAttribute(6, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<InfoPickOpportunity>>(this, RecordClickHandler));
            builder.CloseComponent();

            // The initial order is Text ascending. The user can still re-sort because AllowSorting
            // is set on the grid.
            builder.OpenComponent<GridSortSettings>(7);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(sortBuilder =>
            {
                sortBuilder.OpenComponent<GridSortColumns>(9);
                sortBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(columnBuilder =>
                {
                    columnBuilder.OpenComponent<GridSortColumn>(11);
                    columnBuilder.AddAttribute(12, "Field", "Text");
                    columnBuilder.AddAttribute(13, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                    columnBuilder.CloseComponent();
                }));
                sortBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridFilterSettings>(14);
            // Immediate mode sends a new query 300 ms after the user stops typing in the filter
            // bar. With case sensitivity on, the typed text is matched with its case as entered.
            builder.AddAttribute(15, "Mode", FilterBarMode.Immediate);
            builder.AddAttribute(16, "ImmediateModeDelay", 300);
            builder.AddAttribute(17, "EnableCaseSensitivity", true);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(18);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(columnsBuilder =>
            {
                // This column is hidden and left out of the column chooser. It exists to mark ID
                // as the primary key the grid uses to tell rows apart.
                columnsBuilder.OpenComponent<GridColumn>(20);
                columnsBuilder.AddAttribute(21, "Field", "ID");
                columnsBuilder.AddAttribute(22, "HeaderText", Loc["ID"].Value);
                columnsBuilder.AddAttribute(23, "ShowInColumnChooser", false);
                columnsBuilder.AddAttribute(24, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                columnsBuilder.AddAttribute(25, "Width", "100");
                columnsBuilder.AddAttribute(26, "IsPrimaryKey", true);
                columnsBuilder.AddAttribute(27, "Visible", false);
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(28);
                columnsBuilder.AddAttribute(29, "Field", nameof(InfoPickOpportunity.Text));
                columnsBuilder.AddAttribute(30, "HeaderText", Loc["Text"].Value);
                columnsBuilder.AddAttribute(31, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                columnsBuilder.AddAttribute(32, "Width", "300");
                // Contains makes the filter bar match the typed text anywhere in Text, e.g. "tag"
                // finds "Old tag 1" but, with case sensitivity on, not "Old Tag 1".
                columnsBuilder.AddAttribute(33, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Syncfusion.Blazor.Operator.Contains });
                columnsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
