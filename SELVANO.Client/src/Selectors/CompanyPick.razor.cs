/*
 * Renders a company picker: a text input with a drop-down button, plus a modal with two tabs. One
 * tab holds a server-paged grid of companies read from an OData endpoint; the other holds a grid
 * of recent picks taken from appData.HistoryCache, filtered to company entries. The selection is
 * two-way bound through CompanyId and CompanyIdChanged. A pick raises CompanyIdChanged, sets the
 * display text, writes a history entry and closes the modal, while a CompanyId set by the parent
 * after initialization fetches the company name from the REST API. The modal is shown and hidden
 * by toggling ModalDisplay and ModalClass in timed steps, and the companies grid gets its data
 * manager only once the user has opened the dialog.
 */
using SELVANO;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;

using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;

using BlazorDialog;
using Syncfusion.Blazor.Popups;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Selectors
{
    public class CompanyPick : ComponentBase
    {
        /// <summary>
        /// Supplies the placeholder, label, tab, button and column-header texts; keys are looked up
        /// again on every render, so a culture change shows on the next render.
        /// </summary>
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; } = null!;

        /// <summary>
        /// Used both for the single-company REST lookup in GetCompanyName and, through its
        /// BaseAddress, to build the OData URL for the companies grid.
        /// </summary>
        [Inject]
        private HttpClient Http { get; set; } = null!;

        /// <summary>
        /// Shared history store: AddToHistory writes entries on each pick, and HistoryCache is the
        /// data source of the Recent grid.
        /// </summary>
        [Inject]
        private AppData appData { get; set; } = null!;

        /// <summary>
        /// Copied into DisplayCompanyName only once, in OnInitialized; later changes to this
        /// parameter do not update the shown text.
        /// </summary>
        [Parameter]
        public string CompanyName { get; set; } = null!;

        /// <summary>
        /// Rendered as the floating label next to the input.
        /// </summary>
        [Parameter]
        public string LabelName { get; set; } = null!;

        /// <summary>
        /// Backing field that lets the CompanyId setter compare the old and new values before
        /// storing.
        /// </summary>
        private Guid? companyId;

        /// <summary>
        /// The component never writes this from a pick; it raises CompanyIdChanged and relies on
        /// the parent to pass the value back. When it does, the setter sees a change and fetches
        /// the name, so the fetched Name replaces the text set by the pick handler.
        /// </summary>
        [Parameter]
        public Guid? CompanyId
        {
            get { return companyId; }
            set
            {
                // Computed before the assignment; Guid? equality treats two nulls as equal, so
                // setting null again, or the same id again, triggers no request.
                bool changed = companyId != value;
                companyId = value;
                // On the first render Blazor assigns parameters before OnInitialized runs, so
                // IsInitialized is still false, no fetch happens, and the initial text comes from
                // CompanyName instead.
                if (IsInitialized & changed)
                {
                    // A property setter cannot await, so the lookup runs without being awaited;
                    // the text changes later, when GetCompanyName calls StateHasChanged.
                    _ = GetCompanyName(companyId);
                }
            }
        }

        /// <summary>
        /// Entity key written with each history entry from the companies grid and used as the
        /// Recent grid's filter value, so history rows with any other Entity stay hidden.
        /// </summary>
        private string companyString = "company";

        [Parameter]
        public EventCallback<Guid?> CompanyIdChanged { get; set; }

        private SfTextBox compPick = null!;
        private SfDialog PickDlg = null!;

        /// <summary>
        /// Together with ModalDisplay and ModalClass below, this holds the modal state; only the
        /// last two are read when rendering.
        /// </summary>
        public bool ShowPickDialog = false;
        /// <summary>
        /// CSS display value of the modal; it is "none" at start, "block;" after OpenModal and
        /// "none;" after CloseModal.
        /// </summary>
        private string ModalDisplay = "none";
        /// <summary>
        /// Either empty or "show"; it is inserted into the modal's class list so the fade
        /// transition runs.
        /// </summary>
        private string ModalClass = "";

        /// <summary>
        /// Either "company" or "recent"; it decides which tab pane gets "show active" and which
        /// gets "fade".
        /// </summary>
        private string SelectedTab = "company";

        /// <summary>
        /// Filled by the reference captures in BuildRenderTree; GridRecentPick is refreshed after a
        /// recent pick so a new history entry appears.
        /// </summary>
        private SfGrid<Company> GridCompanyPick = null!;
        private SfGrid<History> GridRecentPick = null!;

        /// <summary>
        /// False until the dialog is first opened, which keeps the companies grid from requesting
        /// data before then; nothing sets it back to false, so once bound the data manager stays.
        /// </summary>
        private bool IsInitialRender { get; set; } = false;
        /// <summary>
        /// Text shown in the input; set by picks, by Clear, by SetDisplayName and by the
        /// parameter-driven lookup.
        /// </summary>
        private string? DisplayCompanyName { get; set; }

        /// <summary>
        /// The id is formatted with Guid.ToString, the 36-character hyphenated form, and
        /// upper-cased, giving a path such as "/api/companies/" followed by an upper-case
        /// hyphenated GUID; a null id clears the text with no request.
        /// </summary>
        protected async Task GetCompanyName(Guid? id)
        {
            if (id != null)
            {
                Company? result = await Http.GetFromJsonAsync<Company>("/api/companies/" + id.Value.ToString().ToUpper());

                // The ! only silences the nullable warning; the shown text is the Name of the
                // deserialized Company.
                DisplayCompanyName = result!.Name;
                // Needed because this runs from a parameter setter and not an event handler, so
                // nothing else rerenders the component after the awaited request completes.
                StateHasChanged();
            }
            else
            {
                // A cleared CompanyId clears the text as well, so the input never keeps a name for
                // a removed selection.
                DisplayCompanyName = "";
                StateHasChanged();
            }
        }

        /// <summary>
        /// Guards the CompanyId setter so that parameter assignments made before initialization do
        /// not start a lookup.
        /// </summary>
        private bool IsInitialized = false;

        /// <summary>
        /// The flag is set to true only after CompanyName is copied, so later parameter sets from
        /// parent rerenders may fetch names while the first one never does.
        /// </summary>
        protected override void OnInitialized()
        {
            IsInitialized = false;
            DisplayCompanyName = CompanyName;
            IsInitialized = true;
        }

        /// <summary>
        /// Fires on every keystroke. Emptying the field clears the selection, and any other text
        /// opens the dialog; the typed text is not passed on to the grid filter, and the next
        /// render writes DisplayCompanyName back into the input.
        /// </summary>
        private async Task OnInput(Microsoft.AspNetCore.Components.ChangeEventArgs args)
        {
            // An oninput event from a text input carries the current text, so the value is taken
            // as non-null.
            if (args.Value!.ToString() == "")
            {
                // The parent is told about the cleared selection first, and then the local text is
                // emptied to match.
                await CompanyIdChanged.InvokeAsync(null);
                DisplayCompanyName = "";
            }
            else
            {
                // Set before OpenModal so that the renders OpenModal triggers already include the
                // data manager and the grid starts loading.
                IsInitialRender = true;
                await OpenModal();
            }
        }


        /// <summary>
        /// Two steps let Bootstrap's fade animate. The first sets display to "block;" (the style
        /// becomes "display:block;") and is rendered when the handler yields at the delay; 100 ms
        /// later "show" is added and StateHasChanged renders the visible state.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }

        /// <summary>
        /// Reverses OpenModal: "show" is removed first so the fade-out runs, and after 250 ms
        /// display becomes "none;" so the hidden modal no longer covers the page.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        /// <summary>
        /// Same path as typing a non-empty value: enable the data manager, then open the modal.
        /// </summary>
        private async System.Threading.Tasks.Task onButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
        {
            IsInitialRender = true;
            await OpenModal();
        }

        /// <summary>
        /// Shared by the Clear buttons of both tabs; it raises a null selection, empties the text
        /// and closes the modal.
        /// </summary>
        private async System.Threading.Tasks.Task onClearButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
        {
            await CompanyIdChanged.InvokeAsync(null);
            DisplayCompanyName = "";
            await CloseModal();
        }

        /// <summary>
        /// Closes the modal and leaves the selection and text unchanged.
        /// </summary>
        private async System.Threading.Tasks.Task onCloseButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
        {
            await CloseModal();
        }


        /// <summary>
        /// The history text joins Name and Department with a space, so Name "North" and Department
        /// "Sales" are stored as "North Sales", while the input shows only "North". History is
        /// written before the parent is notified, and the modal closes last.
        /// </summary>
        public async System.Threading.Tasks.Task RecordClickHandler(Syncfusion.Blazor.Grids.RecordClickEventArgs<SELVANO.Shared.Models.Company> args)
        {

            appData.AddToHistory(companyString, args.RowData.ID, args.RowData.Name + " " + args.RowData.Department);
            DisplayCompanyName = args.RowData.Name;
            await CompanyIdChanged.InvokeAsync(args.RowData.ID);
            await CloseModal();
        }

        /// <summary>
        /// The chosen entry is written to history again with the same id and text. Refresh rebinds
        /// the Recent grid to HistoryCache so the change shows before the modal closes; the literal
        /// "company" is the same value as companyString.
        /// </summary>
        public async System.Threading.Tasks.Task RecordRecentClickHandler(Syncfusion.Blazor.Grids.RecordClickEventArgs<SELVANO.Shared.Models.History> args)
        {

            appData.AddToHistory("company", args.RowData.TargetID, args.RowData.TargetText);
            await CompanyIdChanged.InvokeAsync(args.RowData.TargetID);
            DisplayCompanyName = args.RowData.TargetText;
            await GridRecentPick.Refresh();
            await CloseModal();
        }

        private Dictionary<string, object> btnAttributes = new Dictionary<string, object>
        {
            { "type", "button" },
            { "style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px"}
        };

        /// <summary>
        /// Closes the modal the same way the Close buttons do.
        /// </summary>
        public async Task OverlayClick(OverlayModalClickEventArgs args)
        {
            await CloseModal();
        }

        /// <summary>
        /// BaseAddress must be set on the HttpClient. When its AbsoluteUri ends in a slash, the
        /// result is that address followed by "odata/" and the given path, query string included.
        /// </summary>
        private string GetOdataAddress(string path)
        {
            return Http.BaseAddress!.AbsoluteUri + "odata/" + path;
        }

        /// <summary>
        /// Overwrites only the shown text; it raises no CompanyIdChanged and fetches nothing, so
        /// the id and the text can differ afterwards.
        /// </summary>
        public void SetDisplayName(string name)
        {
            DisplayCompanyName = name;
        }

        /// <summary>
        /// A new instance per call gives each column its own settings object; Contains makes the
        /// filter bar match substrings instead of whole values.
        /// </summary>
        private static FilterSettings ContainsFilter()
        {
            return new FilterSettings { Operator = Operator.Contains };
        }

        /// <summary>
        /// Each sequence number is a constant tied to its call site, and Blazor's diff matches
        /// frames by these numbers. New frames need new unique numbers, and existing ones must keep
        /// their order, above all around the conditional data manager in the companies grid.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Global style overrides for the grids: no focus shadow on focused cells, and round
            // hover highlights on pager numbers.
            builder.AddMarkupContent(0, "<style>\n    .e-grid .e-focused:not(.e-menu-item):not(.e-editedbatchcell) {\n        box-shadow: none;\n    }\n\n    .e-pager .e-spacing.e-numericitem:not(.e-active):not(.e-np):not(.e-pp):hover {\n        border-radius: 50%;\n    }\n</style>\n");
            // Rendered with no parameters or child content.
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(1);
            builder.CloseComponent();

            // Input field with dropdown button
            builder.OpenElement(3, "div");
            // Wrapper that holds the floating input and the arrow button side by side.
            builder.AddAttribute(4, "id", "companyField");
            builder.AddAttribute(5, "class", "pick-input");
            builder.AddAttribute(6, "style", "width: 100%;");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "form-floating form-floating-outline");
            builder.OpenElement(9, "input");
            builder.AddAttribute(10, "id", "companynameid");
            builder.AddAttribute(11, "type", "text");
            // A one-way value: each render writes DisplayCompanyName into the input, and typed
            // text is never stored.
            builder.AddAttribute(12, "value", DisplayCompanyName);
            builder.AddAttribute(13, "placeholder", Loc["Select"].Value + " " + Loc["Company"].Value);
            // oninput rather than onchange, so the first keystroke opens the dialog instead of
            // waiting for blur.
            builder.AddAttribute(14, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.AddAttribute(15, "class", "form-control");
            builder.CloseElement();
            builder.OpenElement(17, "label");
            builder.AddAttribute(18, "class", "control-label control-label-narrow");
            builder.AddContent(19, LabelName);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(21, "button");
            builder.AddAttribute(22, "type", "button");
            builder.AddAttribute(23, "class", "btn btn-arrow");
            // The arrow button opens the dialog through the same path as typing.
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(25, "style", "width:31px;");
            builder.AddMarkupContent(26, "<i class=\"mdi mdi-menu-down\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            // Selection dialog
            builder.OpenElement(28, "div");
            // Yields "modal show fade" while open and "modal  fade" while closed, driven by
            // CloseModal and OpenModal.
            builder.AddAttribute(29, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(30, "id", "addNewCCModal");
            builder.AddAttribute(31, "tabindex", "-1");
            builder.AddAttribute(32, "aria-hidden", "true");
            // Appends ModalDisplay directly, so the modal's visibility follows whatever OpenModal
            // or CloseModal last stored.
            builder.AddAttribute(33, "style", "--bs-modal-width:1000px;height:auto;display:" + ModalDisplay);
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "modal-content p-3 p-md-4");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "modal-body p-md-0");
            builder.OpenElement(40, "button");
            builder.AddAttribute(41, "type", "button");
            builder.AddAttribute(42, "class", "btn-close");
            // The header close button calls CloseModal directly, with no wrapper method.
            builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            builder.AddAttribute(44, "aria-label", "Close");
            builder.CloseElement();
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "mb-4");
            builder.OpenElement(48, "h3");
            builder.AddAttribute(49, "class", "mb-2 pb-1");
            builder.AddContent(50, Loc["SelectCompany"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // Tabs
            builder.OpenElement(52, "ul");
            builder.AddAttribute(53, "class", "nav nav-tabs");
            builder.AddAttribute(54, "id", "modalTabs");
            builder.AddAttribute(55, "role", "tablist");
            builder.OpenElement(56, "li");
            builder.AddAttribute(57, "class", "nav-item");
            builder.AddAttribute(58, "role", "presentation");
            builder.OpenElement(59, "button");
            builder.AddAttribute(60, "class", "nav-link active w-100");
            builder.AddAttribute(61, "id", "company-tab");
            // The click sets SelectedTab, and the rerender moves "show active" to the matching
            // pane; the Bootstrap data attributes stay in the markup as well.
            builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SelectedTab = "company"; }));
            builder.AddAttribute(63, "data-bs-toggle", "tab");
            builder.AddAttribute(64, "data-bs-target", "#company-tab-pane");
            builder.AddAttribute(65, "type", "button");
            builder.AddAttribute(66, "role", "tab");
            builder.AddAttribute(67, "aria-controls", "company-tab-pane");
            builder.AddAttribute(68, "aria-selected", "true");
            builder.OpenElement(69, "span");
            builder.AddContent(70, Loc["Companies"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(72, "li");
            builder.AddAttribute(73, "class", "nav-item");
            builder.AddAttribute(74, "role", "presentation");
            builder.OpenElement(75, "button");
            builder.AddAttribute(76, "class", "nav-link w-100");
            builder.AddAttribute(77, "id", "recent-tab");
            builder.AddAttribute(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SelectedTab = "recent"; }));
            builder.AddAttribute(79, "data-bs-toggle", "tab");
            builder.AddAttribute(80, "data-bs-target", "#recent-tab-pane");
            builder.AddAttribute(81, "type", "button");
            builder.AddAttribute(82, "role", "tab");
            builder.AddAttribute(83, "aria-controls", "recent-tab-pane");
            builder.AddAttribute(84, "aria-selected", "false");
            builder.OpenElement(85, "span");
            builder.AddContent(86, Loc["Recent"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "m-0 tab-content");
            builder.AddAttribute(90, "id", "modalTabContent");

            // Companies tab
            builder.OpenElement(91, "div");
            // "show active" makes the companies pane visible when SelectedTab is "company";
            // otherwise it only gets "fade".
            builder.AddAttribute(92, "class", "tab-pane " + (SelectedTab == "company" ? "show active" : "fade"));
            builder.AddAttribute(93, "id", "company-tab-pane");
            builder.AddAttribute(94, "role", "tabpanel");
            builder.AddAttribute(95, "aria-labelledby", "company-tab");
            builder.AddAttribute(96, "tabindex", "0");
            builder.OpenComponent<SfGrid<Company>>(97);
            builder.AddAttribute(98, "ID", "GridCompanyPick");
            builder.AddAttribute(99, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(100, "AllowResizing", true);
            builder.AddAttribute(101, "AllowPaging", true);
            builder.AddAttribute(102, "AllowSorting", true);
            builder.AddAttribute(103, "AllowFiltering", true);
            builder.AddAttribute(104, "ChildContent", (RenderFragment)(grid =>
            {
                // Until the dialog has been opened the grid has no data source, so no OData
                // request is sent on page load.
                if (IsInitialRender)
                {
                    grid.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(105);
                    // The $expand option loads the navigation objects that the dotted column
                    // fields below (country, both relations and KAM) read from each row.
                    grid.AddAttribute(106, "Url", GetOdataAddress("odcompanies?$expand=relationprimnavigation,relationsecnavigation,countrynavigation,kamnavigation"));
                    // The OData v4 adaptor sends the grid's paging, sorting and filtering to the
                    // server as query options, so only one page of companies is fetched at a time.
                    grid.AddAttribute(107, "Adaptor", Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }
                grid.OpenComponent<GridPageSettings>(108);
                // Ten companies per page.
                grid.AddAttribute(109, "PageSize", 10);
                grid.CloseComponent();
                grid.OpenComponent<GridEvents<Company>>(111);
                // A click on a row selects that company through RecordClickHandler.
                grid.AddAttribute(112, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Company>>(this, RecordClickHandler));
                grid.CloseComponent();
                grid.OpenComponent<GridSortSettings>(114);
                grid.AddAttribute(115, "ChildContent", (RenderFragment)(sort =>
                {
                    sort.OpenComponent<GridSortColumns>(116);
                    sort.AddAttribute(117, "ChildContent", (RenderFragment)(sortColumns =>
                    {
                        sortColumns.OpenComponent<GridSortColumn>(118);
                        // Companies are sorted by Name ascending at start; the user can still
                        // re-sort.
                        sortColumns.AddAttribute(119, "Field", "Name");
                        sortColumns.AddAttribute(120, "Direction", SortDirection.Ascending);
                        sortColumns.CloseComponent();
                    }));
                    sort.CloseComponent();
                }));
                grid.CloseComponent();
                grid.OpenComponent<GridFilterSettings>(122);
                // The filter bar applies on Enter, and EnableCaseSensitivity makes its matches
                // case-sensitive.
                grid.AddAttribute(123, "Mode", FilterBarMode.OnEnter);
                grid.AddAttribute(124, "ImmediateModeDelay", 300);
                grid.AddAttribute(125, "EnableCaseSensitivity", true);
                grid.AddAttribute(126, "ChildContent", (RenderFragment)(filter =>
                {
                    filter.OpenComponent<GridFilterColumns>(127);
                    filter.CloseComponent();
                }));
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(129);
                grid.AddAttribute(130, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(131);
                    // A hidden primary key column; the grid identifies rows by it, and
                    // RecordClickHandler passes RowData.ID on as the selection.
                    columns.AddAttribute(132, "Field", "ID");
                    columns.AddAttribute(133, "HeaderText", "ID");
                    columns.AddAttribute(134, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(135, "Width", "20");
                    columns.AddAttribute(136, "IsPrimaryKey", true);
                    columns.AddAttribute(137, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(139);
                    columns.AddAttribute(140, "Field", "Name");
                    columns.AddAttribute(141, "HeaderText", Loc["Company"].Value);
                    columns.AddAttribute(142, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(143, "Width", "150");
                    columns.AddAttribute(144, "AllowFiltering", true);
                    columns.AddAttribute(145, "FilterSettings", ContainsFilter());
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(147);
                    columns.AddAttribute(148, "Field", "Department");
                    columns.AddAttribute(149, "HeaderText", Loc["Department"].Value);
                    columns.AddAttribute(150, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(151, "Width", "150");
                    columns.AddAttribute(152, "AllowFiltering", true);
                    columns.AddAttribute(153, "FilterSettings", ContainsFilter());
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(155);
                    columns.AddAttribute(156, "Field", "Street");
                    columns.AddAttribute(157, "HeaderText", Loc["Street"].Value);
                    columns.AddAttribute(158, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(159, "Width", "150");
                    columns.AddAttribute(160, "AllowFiltering", true);
                    columns.AddAttribute(161, "FilterSettings", ContainsFilter());
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(163);
                    columns.AddAttribute(164, "Field", "Zip");
                    columns.AddAttribute(165, "HeaderText", Loc["Zip"].Value);
                    columns.AddAttribute(166, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(167, "Width", "80");
                    columns.AddAttribute(168, "AllowFiltering", true);
                    columns.AddAttribute(169, "FilterSettings", ContainsFilter());
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(171);
                    columns.AddAttribute(172, "Field", "City");
                    columns.AddAttribute(173, "HeaderText", Loc["City"].Value);
                    columns.AddAttribute(174, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(175, "Width", "80");
                    columns.AddAttribute(176, "AllowFiltering", true);
                    columns.AddAttribute(177, "FilterSettings", ContainsFilter());
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(179);
                    columns.AddAttribute(180, "Field", "CountryNavigation.CountryName");
                    columns.AddAttribute(181, "HeaderText", Loc["Country"].Value);
                    columns.AddAttribute(182, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(183, "Width", "80");
                    columns.AddAttribute(184, "AllowFiltering", true);
                    columns.AddAttribute(185, "FilterSettings", ContainsFilter());
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(187);
                    // Dotted field names are resolved on the expanded objects of each row, so
                    // their spelling must match the property names the endpoint returns.
                    columns.AddAttribute(188, "Field", "RelationPrimNavigation.name");
                    columns.AddAttribute(189, "HeaderText", Loc["PrimRelation"].Value);
                    columns.AddAttribute(190, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(191, "Width", "100");
                    columns.AddAttribute(192, "AllowFiltering", true);
                    columns.AddAttribute(193, "FilterSettings", ContainsFilter());
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(195);
                    columns.AddAttribute(196, "Field", "RelationSecNavigation.name");
                    columns.AddAttribute(197, "HeaderText", Loc["SecRelation"].Value);
                    columns.AddAttribute(198, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(199, "Width", "100");
                    columns.AddAttribute(200, "AllowFiltering", true);
                    columns.AddAttribute(201, "FilterSettings", ContainsFilter());
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(203);
                    columns.AddAttribute(204, "Field", "KAMNavigation.FullName");
                    columns.AddAttribute(205, "HeaderText", Loc["KAM"].Value);
                    columns.AddAttribute(206, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(207, "Width", "120");
                    columns.AddAttribute(208, "AllowFiltering", true);
                    columns.AddAttribute(209, "FilterSettings", ContainsFilter());
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Stores the live grid instance in GridCompanyPick each time the component renders.
            builder.AddComponentReferenceCapture(210, value => GridCompanyPick = (SfGrid<Company>)value);
            builder.CloseComponent();
            builder.OpenElement(212, "div");
            builder.AddAttribute(213, "class", "text-end");
            builder.OpenElement(214, "button");
            builder.AddAttribute(215, "type", "button");
            builder.AddAttribute(216, "class", "btn btn-outline-secondary me-2 mt-2");
            // Same Clear handler as on the Recent tab.
            builder.AddAttribute(217, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            builder.AddMarkupContent(218, "<i class=\"mdi mdi-close-circle-outline me-2\"></i>");
            builder.AddContent(219, Loc["Clear"].Value);
            builder.CloseElement();
            builder.OpenElement(221, "button");
            builder.AddAttribute(222, "type", "button");
            builder.AddAttribute(223, "class", "btn btn-outline-secondary mt-2");
            builder.AddAttribute(224, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddContent(225, Loc["Close"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Recent tab
            builder.OpenElement(227, "div");
            // "show active" makes the recent pane visible when SelectedTab is "recent"; otherwise
            // it only gets "fade".
            builder.AddAttribute(228, "class", "tab-pane " + (SelectedTab == "recent" ? "show active" : "fade"));
            builder.AddAttribute(229, "id", "recent-tab-pane");
            builder.AddAttribute(230, "role", "tabpanel");
            builder.AddAttribute(231, "aria-labelledby", "recent-tab");
            builder.AddAttribute(232, "tabindex", "0");
            builder.OpenComponent<SfGrid<History>>(233);
            builder.AddAttribute(234, "ID", "GridRecentPick");
            builder.AddAttribute(235, "AllowFiltering", true);
            builder.AddAttribute(236, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(237, "AllowResizing", true);
            // The grid reads HistoryCache in the client, so entries added later show up only after
            // a rerender or an explicit Refresh, as RecordRecentClickHandler does.
            builder.AddAttribute(238, "DataSource", (IEnumerable<History>)appData.HistoryCache);
            builder.AddAttribute(239, "AllowSorting", true);
            builder.AddAttribute(240, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEvents<History>>(241);
                // A click on a history row selects that company through RecordRecentClickHandler.
                grid.AddAttribute(242, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<History>>(this, RecordRecentClickHandler));
                grid.CloseComponent();
                grid.OpenComponent<GridSortSettings>(244);
                grid.AddAttribute(245, "ChildContent", (RenderFragment)(sort =>
                {
                    sort.OpenComponent<GridSortColumns>(246);
                    sort.AddAttribute(247, "ChildContent", (RenderFragment)(sortColumns =>
                    {
                        sortColumns.OpenComponent<GridSortColumn>(248);
                        // Newest history entries come first, sorted by Time descending.
                        sortColumns.AddAttribute(249, "Field", "Time");
                        sortColumns.AddAttribute(250, "Direction", SortDirection.Descending);
                        sortColumns.CloseComponent();
                    }));
                    sort.CloseComponent();
                }));
                grid.CloseComponent();
                grid.OpenComponent<GridFilterSettings>(252);
                grid.AddAttribute(253, "EnableCaseSensitivity", true);
                grid.AddAttribute(254, "ChildContent", (RenderFragment)(filter =>
                {
                    filter.OpenComponent<GridFilterColumns>(255);
                    filter.AddAttribute(256, "ChildContent", (RenderFragment)(filterColumns =>
                    {
                        // Initial filter Entity equals companyString, so only company entries from
                        // the shared history are listed; the Entity column itself is hidden.
                        filterColumns.OpenComponent<GridFilterColumn>(257);
                        filterColumns.AddAttribute(258, "Field", "Entity");
                        filterColumns.AddAttribute(259, "Operator", Operator.Equal);
                        filterColumns.AddAttribute(260, "Predicate", "and");
                        // Cast to object because the filter column's Value parameter is typed as
                        // object.
                        filterColumns.AddAttribute(261, "Value", (object)companyString);
                        filterColumns.CloseComponent();
                    }));
                    filter.CloseComponent();
                }));
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(263);
                grid.AddAttribute(264, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(265);
                    columns.AddAttribute(266, "Field", "Entity");
                    columns.AddAttribute(267, "HeaderText", "Type");
                    columns.AddAttribute(268, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(269, "Width", "20");
                    columns.AddAttribute(270, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(272);
                    // The only visible column: the stored text, which holds the name and
                    // department for entries written from the companies grid.
                    columns.AddAttribute(273, "Field", "TargetText");
                    columns.AddAttribute(274, "HeaderText", Loc["Company"].Value);
                    columns.AddAttribute(275, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(276, "Width", "150");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(278);
                    columns.AddAttribute(279, "Field", "Time");
                    columns.AddAttribute(280, "HeaderText", Loc["Time"].Value);
                    columns.AddAttribute(281, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(282, "Width", "150");
                    columns.AddAttribute(283, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(285);
                    // Hidden, yet RowData.TargetID is still read by the click handler from the row
                    // object.
                    columns.AddAttribute(286, "Field", "TargetID");
                    columns.AddAttribute(287, "HeaderText", "TargetID");
                    columns.AddAttribute(288, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(289, "Width", "150");
                    columns.AddAttribute(290, "Visible", false);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(291, value => GridRecentPick = (SfGrid<History>)value);
            builder.CloseComponent();
            builder.OpenElement(293, "div");
            builder.AddAttribute(294, "class", "text-end");
            builder.OpenElement(295, "button");
            builder.AddAttribute(296, "type", "button");
            builder.AddAttribute(297, "class", "btn btn-outline-secondary me-2 mt-2");
            builder.AddAttribute(298, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            builder.AddMarkupContent(299, "<i class=\"mdi mdi-close-circle-outline me-2\"></i>");
            builder.AddContent(300, Loc["Clear"].Value);
            builder.CloseElement();
            builder.OpenElement(302, "button");
            builder.AddAttribute(303, "type", "button");
            builder.AddAttribute(304, "class", "btn btn-outline-secondary mt-2");
            builder.AddAttribute(305, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddContent(306, Loc["Close"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // These five closes unwind, in order, the tab-content div, modal-body, modal-content,
            // modal-dialog and the outer modal div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
