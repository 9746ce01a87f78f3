/*
 * Shows a modal picker that lists the info tag records of one entity type in a filterable,
 * sortable grid and reports which record the user picks. Each time parameters are set,
 * RefreshCache fetches the records for Entity from its API endpoint, maps them into InfoPickItem
 * rows and hands them to appData, whose InfoPickCache is the grid's data source. The modal is
 * shown and hidden by switching an inline display value and the Bootstrap "show" class. Clicking a
 * row closes the modal, passes the row to ParentFrame when one is set and then raises DataChanged
 * with it; the close paths raise DataChanged with null.
 */
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Client.Pages.Frames;

namespace SELVANO.Client.Pages.Selectors
{
    /// <summary>
    /// Builds its markup by hand in BuildRenderTree rather than from a Razor template, so every
    /// element and attribute below is emitted in code.
    /// </summary>
    public class InfoPick : ComponentBase
    {
        // Injected
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private AppData appData { get; set; }

        /// <summary>
        /// Selects which API endpoint RefreshCache reads and which value the grid's initial filter
        /// matches; compared case-insensitively, for example "Company" and "company" both pick the
        /// companies endpoint.
        /// </summary>
        [Parameter] public string Entity { get; set; }
        /// <summary>
        /// Optional frame that receives the picked row through AddInfoTag before DataChanged fires.
        /// </summary>
        [Parameter] public InfoTagsFrame ParentFrame { get; set; }
        /// <summary>
        /// Raised with the clicked row after a pick, or with null when the modal is closed without
        /// a pick.
        /// </summary>
        [Parameter] public EventCallback<InfoPickItem> DataChanged { get; set; }

        private SfDialog PickDlg { get; set; }
        public bool ShowPickDialog { get; set; }
        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree, so it stays null until the
        /// grid has rendered once.
        /// </summary>
        private SfGrid<InfoPickItem> GridTagPick { get; set; }
        private bool IsInitialRender { get; set; } = false;
        private bool IsLoading { get; set; } = false;
        /// <summary>
        /// When true, an extra Clear button is rendered beside Close.
        /// </summary>
        [Parameter] public bool IsSearchSelect { get; set; } = true;
        /// <summary>
        /// Inline CSS display value; "none" keeps the modal out of the layout until OpenModal sets
        /// it.
        /// </summary>
        private string ModalDisplay = "none";
        /// <summary>
        /// Holds "show" while the modal is open; combined with the fixed "fade" class it drives the
        /// Bootstrap fade transition.
        /// </summary>
        private string ModalClass = "";

        // Dialog control section
        public async Task Show()
        {
            await OpenModal();
        }

        /// <summary>
        /// Makes the element displayed first and adds "show" only after a short pause, so the
        /// fade-in has a visible element to animate; setting both at once would make it appear
        /// without the transition.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            // Renders the final state, since this method may be called from outside a Blazor event
            // handler where no render happens automatically.
            StateHasChanged();
        }

        /// <summary>
        /// Reverse of OpenModal: drops "show" first, then waits 250 ms so the fade-out can play
        /// before the element is hidden with display none.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        /// <summary>
        /// Runs before the first render and again whenever the parent re-renders this component
        /// with parameters, so the record list is fetched anew each time rather than once.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await RefreshCache();
        }

        /// <summary>
        /// Shared by the header X button and the footer Close button; null tells the listener
        /// nothing was picked.
        /// </summary>
        private async Task onCloseButtonClick(MouseEventArgs args)
        {
            await CloseModal();
            await DataChanged.InvokeAsync(null);
        }

        /// <summary>
        /// Shows the spinner while ParentFrame.AddInfoTag is awaited, then reports the row; the
        /// modal is already closing while that work runs.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<InfoPickItem> args)
        {
            await CloseModal();
            this.IsLoading = true;
            if (ParentFrame != null) await ParentFrame.AddInfoTag(args.RowData);
            await DataChanged.InvokeAsync(args.RowData);
            this.IsLoading = false;
        }

        /// <summary>
        /// Behaves like the close button: hides the modal and reports no selection.
        /// </summary>
        public async Task OverlayClick(OverlayModalClickEventArgs args)
        {
            await CloseModal();
            await DataChanged.InvokeAsync(null);
        }

        // Helper methods
        protected async Task RefreshCache()
        {
            IsLoading = true;
            appData.ClearInfoPickCache();
            List<InfoPickItem> newInfoPickItems = new List<InfoPickItem>();

            // Entity must be non-null here because ToLower is called on it directly. Each case
            // reads one endpoint and copies ID, Text and IsActive into an InfoPickItem, stamping a
            // fixed lowercase Entity that the grid filter later matches.
            switch (Entity.ToLower())
            {
                case "activity":
                    // Get all records
                    IEnumerable<InfoPickActivity> apickactivities = await Http.GetFromJsonAsync<IEnumerable<InfoPickActivity>>("api/infopickactivities");
                    foreach (InfoPickActivity r in apickactivities)
                    {
                        newInfoPickItems.Add(new InfoPickItem { ID = r.ID, Entity = "activity",  Text = r.Text, IsActive = r.IsActive });
                    }
                    break;

                case "company":
                    // Get all records
                    IEnumerable<InfoPickCompany> cpickcompanies = await Http.GetFromJsonAsync<IEnumerable<InfoPickCompany>>("api/infopickcompanies");
                    foreach (InfoPickCompany r in cpickcompanies)
                    {
                        newInfoPickItems.Add(new InfoPickItem { ID = r.ID, Entity = "company",  Text = r.Text, IsActive = r.IsActive });
                    }
                    break;

                case "contact":
                    // Get all records
                    IEnumerable<InfoPickContact> cpickcontacts = await Http.GetFromJsonAsync<IEnumerable<InfoPickContact>>("api/infopickcontacts");
                    foreach (InfoPickContact r in cpickcontacts)
                    {
                        newInfoPickItems.Add(new InfoPickItem { ID = r.ID, Entity = "contact",  Text = r.Text, IsActive = r.IsActive });
                    }
                    break;

                case "opportunity":
                    // Get all records
                    IEnumerable<InfoPickOpportunity> cpickopportunities = await Http.GetFromJsonAsync<IEnumerable<InfoPickOpportunity>>("api/infopickopportunities");
                    foreach (InfoPickOpportunity r in cpickopportunities)
                    {
                        newInfoPickItems.Add(new InfoPickItem { ID = r.ID, Entity = "opportunity",  Text = r.Text, IsActive = r.IsActive });
                    }
                    break;

                case "project":
                    // Get all records
                    IEnumerable<InfoPickProject> cpickprojects = await Http.GetFromJsonAsync<IEnumerable<InfoPickProject>>("api/infopickprojects");
                    foreach (InfoPickProject r in cpickprojects)
                    {
                        newInfoPickItems.Add(new InfoPickItem { ID = r.ID, Entity = "project",  Text = r.Text, IsActive = r.IsActive });
                    }
                    break;

                // For an unrecognised Entity the cache stays cleared and nothing is added; the
                // grid is still refreshed and the spinner turned off before returning early.
                default:
                    if (GridTagPick != null)
                        await GridTagPick.Refresh();
                    IsLoading = false;
                    return;
            }
            // The grid reads appData.InfoPickCache, so these rows reach it only through this call.
            appData.AddToInfoPicksCache(newInfoPickItems);

			// During the first OnParametersSetAsync the grid does not exist yet and is skipped; it
			// reads the cache when it first renders.
			if (GridTagPick != null) 
				await GridTagPick.Refresh();
            IsLoading = false;
        }

        // Markup
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Placed ahead of the modal markup so it renders whether or not the modal is shown.
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "modal " + ModalClass + " fade");
            builder.AddAttribute(4, "id", "addNewCCModal");
            builder.AddAttribute(5, "tabindex", "-1");
            builder.AddAttribute(6, "aria-hidden", "true");
            // Display comes from ModalDisplay, so the modal stays hidden until OpenModal changes
            // it; the width variable fixes the Bootstrap dialog at 700px.
            builder.AddAttribute(7, "style", "--bs-modal-width:700px;display:" + ModalDisplay);

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "modal-content p-3 p-md-4");

            // Header
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "modal-header");
            builder.OpenElement(14, "h4");
            builder.AddAttribute(15, "class", "modal-title");
            builder.AddAttribute(16, "id", "backDropModalTitle");
            builder.AddContent(17, Loc["InfoTag"].Value);
            builder.CloseElement();
            builder.OpenElement(19, "button");
            builder.AddAttribute(20, "type", "button");
            builder.AddAttribute(21, "class", "btn-close");
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddAttribute(23, "aria-label", "Close");
            builder.CloseElement();
            builder.CloseElement();

            // Body
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "modal-body");

            // The grid's rows come straight from appData.InfoPickCache, and its reference is
            // captured into GridTagPick so RefreshCache can call Refresh on it.
            builder.OpenComponent<SfGrid<InfoPickItem>>(27);
            builder.AddAttribute(28, "ID", "GridTagPick");
            builder.AddAttribute(29, "AllowResizing", true);
            builder.AddAttribute(30, "AllowFiltering", true);
            builder.AddAttribute(31, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(32, "DataSource", (IEnumerable<InfoPickItem>)appData.InfoPickCache);
            builder.AddAttribute(33, "AllowSorting", true);
            builder.AddAttribute(34, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // Visible follows IsLoading, so the spinner shows during RefreshCache and while a
                // picked row is being handed on.
                gridBuilder.OpenComponent<SfSpinner>(35);
                gridBuilder.AddAttribute(36, "Visible", IsLoading);
                gridBuilder.CloseComponent();

                // Wires row clicks to RecordClickHandler, which is how a pick is made.
                gridBuilder.OpenComponent<GridEvents<InfoPickItem>>(38);
                gridBuilder.AddAttribute(39, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<InfoPickItem>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();

                // Rows start sorted by Text in ascending order.
                gridBuilder.OpenComponent<GridSortSettings>(41);
                gridBuilder.AddAttribute(42, "ChildContent", (RenderFragment)(sortBuilder =>
                {
                    sortBuilder.OpenComponent<GridSortColumns>(43);
                    sortBuilder.AddAttribute(44, "ChildContent", (RenderFragment)(sortColumnBuilder =>
                    {
                        sortColumnBuilder.OpenComponent<GridSortColumn>(45);
                        sortColumnBuilder.AddAttribute(46, "Field", "Text");
                        sortColumnBuilder.AddAttribute(47, "Direction", SortDirection.Ascending);
                        sortColumnBuilder.CloseComponent();
                    }));
                    sortBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                // The filter bar applies typing 300 ms after it stops, and matching respects case.
                gridBuilder.OpenComponent<GridFilterSettings>(49);
                gridBuilder.AddAttribute(50, "Mode", FilterBarMode.Immediate);
                gridBuilder.AddAttribute(51, "ImmediateModeDelay", 300);
                gridBuilder.AddAttribute(52, "EnableCaseSensitivity", true);
                gridBuilder.AddAttribute(53, "ChildContent", (RenderFragment)(filterBuilder =>
                {
                    filterBuilder.OpenComponent<GridFilterColumns>(54);
                    filterBuilder.AddAttribute(55, "ChildContent", (RenderFragment)(filterColumnBuilder =>
                    {
                        filterColumnBuilder.OpenComponent<GridFilterColumn>(56);
                        filterColumnBuilder.AddAttribute(57, "Field", "Entity");
                        filterColumnBuilder.AddAttribute(58, "Operator", Operator.Equal);
                        filterColumnBuilder.AddAttribute(59, "Predicate", "and");
                        // The initial filter compares this value with the lowercase Entity stored
                        // on each item, and filtering is case-sensitive, so it is lowercased as
                        // RefreshCache does.
                        filterColumnBuilder.AddAttribute(60, "Value", (object)Entity.ToLower());
                        filterColumnBuilder.CloseComponent();
                    }));
                    filterBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(62);
                gridBuilder.AddAttribute(63, "ChildContent", (RenderFragment)(columnBuilder =>
                {
                    // ID is the hidden primary key column, so rows are identified by ID even
                    // though users never see it.
                    columnBuilder.OpenComponent<GridColumn>(64);
                    columnBuilder.AddAttribute(65, "Field", "ID");
                    columnBuilder.AddAttribute(66, "HeaderText", "ID");
                    columnBuilder.AddAttribute(67, "ShowInColumnChooser", false);
                    columnBuilder.AddAttribute(68, "TextAlign", TextAlign.Left);
                    columnBuilder.AddAttribute(69, "Width", "20");
                    columnBuilder.AddAttribute(70, "IsPrimaryKey", true);
                    columnBuilder.AddAttribute(71, "Visible", false);
                    columnBuilder.CloseComponent();

                    columnBuilder.OpenComponent<GridColumn>(73);
                    columnBuilder.AddAttribute(74, "Field", "Text");
                    columnBuilder.AddAttribute(75, "HeaderText", Loc["Infotag"].Value);
                    columnBuilder.AddAttribute(76, "TextAlign", TextAlign.Left);
                    columnBuilder.AddAttribute(77, "Width", "300");
                    // Filter bar input on the visible Text column matches anywhere in the text,
                    // for example "corp" matches "Acme corp".
                    columnBuilder.AddAttribute(78, "FilterSettings", new FilterSettings { Operator = Operator.Contains });
                    columnBuilder.CloseComponent();

                    // Kept as a hidden column so the initial Entity filter above has a field to
                    // act on.
                    columnBuilder.OpenComponent<GridColumn>(80);
                    columnBuilder.AddAttribute(81, "Field", "Entity");
                    columnBuilder.AddAttribute(82, "HeaderText", "Entity");
                    columnBuilder.AddAttribute(83, "TextAlign", TextAlign.Left);
                    columnBuilder.AddAttribute(84, "Width", "300");
                    columnBuilder.AddAttribute(85, "Visible", false);
                    columnBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Assigned after the grid is created, which is why GridTagPick can be null before the
            // first render.
            builder.AddComponentReferenceCapture(86, value => GridTagPick = (SfGrid<InfoPickItem>)value);
            builder.CloseComponent();

            // Buttons
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "text-end");
            // Sequence numbers only need to stay fixed per call site for diffing, so this
            // conditional block keeps its own numbers and the renderer can tell when the Clear
            // button appears or disappears.
            if (IsSearchSelect)
            {
                builder.OpenElement(90, "button");
                builder.AddAttribute(91, "type", "button");
                builder.AddAttribute(92, "class", "btn btn-outline-secondary me-2 mt-2");
                builder.AddMarkupContent(93, "<i class=\"mdi mdi-close-circle-outline me-2\"></i>");
                builder.AddContent(94, Loc["Clear"].Value);
                builder.CloseElement();
            }
            builder.OpenElement(95, "button");
            builder.AddAttribute(96, "type", "button");
            builder.AddAttribute(97, "class", "btn btn-outline-secondary mt-2");
            // Uses the same handler as the header X, so both close the modal and report null.
            builder.AddAttribute(98, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddContent(99, Loc["Close"].Value);
            builder.CloseElement();
            // Closes the button container.
            builder.CloseElement();

            // These close, in order, the modal body, modal content, modal dialog and outer modal
            // div opened above.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

    }
}
