/*
 * A Blazor input component for choosing one campaign. It renders a text box with a drop-down
 * button and a modal dialog that holds a Syncfusion grid of campaigns read from an OData endpoint.
 * Clicking the button or typing into the box sets IsInitialRender and ShowPickDialog, and the next
 * render shows the dialog and attaches the grid's data manager. Clicking a grid row puts that
 * campaign's Subject into DisplayCampaignName and reports its ID through CampaignIdChanged and
 * then DataChanged. Clearing reports null through the same two callbacks in the same order. The
 * render tree is built by hand in BuildRenderTree, and the grid and dialog buttons come from
 * BuildTabContent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using SELVANO.Shared.Models;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Popups;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Blazored.LocalStorage;
using System.Net.Http.Json;
using Newtonsoft.Json;

namespace SELVANO.Client.Pages.Selectors
{
    public class CampaignPickField : ComponentBase

    {
        #region  parameters
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; } = null!;
        [Inject]
        private HttpClient Http { get; set; } = null!;
        [Inject]
        private AppData AppData { get; set; } = null!;
        [Parameter]
        public string CampaignName { get; set; }
        [Parameter]
        public Guid? CampaignId { get; set; }

        /// <summary>
        /// When set, BuildTabContent adds a starting grid filter requiring the hidden Active column
        /// to equal this value, so true lists only active campaigns; when null, no Active filter is
        /// added.
        /// </summary>
        [Parameter]
        public bool? Active { get; set; }

        [Parameter]
        public EventCallback<Guid?> CampaignIdChanged { get; set; }
        /// <summary>
        /// Raised right after CampaignIdChanged with the same value, so a parent can react to any
        /// pick or clear without binding the ID.
        /// </summary>
        [Parameter]
        public EventCallback<Guid?> DataChanged { get; set; }

        #endregion


        #region display related parameters
        /// <summary>
        /// The parent's CampaignName is copied only here; afterwards the shown name changes only
        /// through picking, clearing or SetDisplayName.
        /// </summary>
        protected override void OnInitialized()
        {
            DisplayCampaignName = CampaignName;
        }


        /// <summary>
        /// type=button keeps a click from submitting an enclosing form, since an HTML button
        /// defaults to submit; the 31px width matches the calc(100% - 31px) left for the text box
        /// wrapper.
        /// </summary>
        private Dictionary<string, object> btnAttributes = new Dictionary<string, object>()
        {
            { "type", "button" },
            { "style", "margin-left: -4px; width: 31px; height:32px; padding-left:8px" }
        };
        private SfTextBox campPick = null!;

        private SfDialog PickDlg = null!;

        /// <summary>
        /// Feeds the dialog's Visible attribute; handlers only flip this field, and the render
        /// Blazor runs after each event callback applies it.
        /// </summary>
        public bool ShowPickDialog = false;

        private SfGrid<Campaign> GridCampaignPick = null!;


        /// <summary>
        /// Wired to the text box's oninput: an empty value means the name was erased, while any
        /// other value only opens the dialog and the typed text is not used to search the grid.
        /// </summary>
        private async Task OnInput(ChangeEventArgs args)

        {
            if(args.Value.ToString() == "")
            {
                // As with the clear button, the shown name is reset first and clearing by typing
                // raises both CampaignIdChanged and DataChanged.
                DisplayCampaignName = "";
                await CampaignIdChanged.InvokeAsync(null);
                await DataChanged.InvokeAsync(null);
            }
            else
            {
                // Set before ShowPickDialog so the render that shows the dialog already includes
                // the grid's SfDataManager.
                IsInitialRender = true;
                ShowPickDialog = true;
            }
        }

        void onButtonClick(MouseEventArgs args)
        {
            IsInitialRender = true;
            ShowPickDialog = true;
        }

        /// <summary>
        /// Also reached from the Clear button inside the dialog; the dialog closes only after both
        /// callbacks have completed.
        /// </summary>
        async Task onClearButtonClick(MouseEventArgs args)
        {
            DisplayCampaignName = "";
            await CampaignIdChanged.InvokeAsync(null);
            await DataChanged.InvokeAsync(null);
            ShowPickDialog = false;
        }

        void onCloseButtonClick(MouseEventArgs args)
        {
            ShowPickDialog = false;
        }
        /// <summary>
        /// The name is set before the callbacks run, so the box already shows the new Subject when
        /// the parent re-renders; the parent receives the row's ID, never its Subject.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<Campaign> args)
        {
            DisplayCampaignName = args.RowData.Subject;
            await CampaignIdChanged.InvokeAsync(args.RowData.ID);
            await DataChanged.InvokeAsync(args.RowData.ID);
            ShowPickDialog = false;
        }

        /// <summary>
        /// Stays false until the dialog is first opened, so before that the grid is rendered
        /// without a data manager; nothing in this class sets it back to false.
        /// </summary>
        private bool IsInitialRender = false;
        /// <summary>
        /// Clicking the dark overlay around the modal dialog closes it without changing the
        /// selection.
        /// </summary>
        public void OverlayClick(OverlayModalClickEventArgs args)
        {
            ShowPickDialog = false;
        }

        /// <summary>
        /// gets the odata address at any given time dynamically
        /// </summary>
        /// <returns></returns>
        private string GetOdataAddress()
        {
            // The base address is read on each call and joined directly to the relative path, so a
            // base path of /app/ yields /app/odata/odcampaigns; the base must end in a slash for
            // the segments to join correctly.
            return Http.BaseAddress.AbsoluteUri + "odata/odcampaigns";
        }
        #endregion display related parameters

        /// <summary>
        /// The campaign name shown in the text box.
        /// </summary>
        public string? DisplayCampaignName;

        /// <summary>
        /// Lets a parent holding a reference change the shown name without raising any callback;
        /// nothing here calls StateHasChanged, so the text box shows it at this component's next
        /// render.
        /// </summary>
        public void SetDisplayName(string name)
        {
            DisplayCampaignName = name;
        }

        /// <summary>
        /// Sequence numbers are fixed literals tied to source position, which Blazor's diffing
        /// relies on; when editing, keep each one constant and unique within its builder rather
        /// than computing them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // text box with drop-down button
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "campaignField");
            builder.AddAttribute(2, "style", "width: 100%;");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "width: calc(100% - 31px); float: left;");
            builder.OpenComponent<SfTextBox>(5);
            // Bound one way: typing does not write back into DisplayCampaignName, which changes
            // only in the handlers and SetDisplayName.
            builder.AddAttribute(6, "Value", DisplayCampaignName);
            builder.AddAttribute(7, "Placeholder", Loc["Select"] + " " + Loc["Campaign"]);
            builder.AddAttribute(8, "Width", "100%");
            builder.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            // The reference is filled in only after the component has rendered, so campPick is not
            // usable during the first BuildRenderTree.
            builder.AddComponentReferenceCapture(10, value => campPick = (SfTextBox)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenComponent<SfButton>(12);
            builder.AddAttribute(13, "IconCss", "e-icons e-chevron-down");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onButtonClick));
            builder.AddAttribute(15, "HtmlAttributes", btnAttributes);
            builder.AddAttribute(16, "CssClass", "e-outline");
            builder.CloseComponent();
            builder.CloseElement();

            // pick dialog
            builder.OpenComponent<SfDialog>(18);
            builder.AddAttribute(19, "Width", "500px");
            builder.AddAttribute(20, "MinHeight", "600px");
            builder.AddAttribute(21, "AllowDragging", true);
            builder.AddAttribute(22, "IsModal", true);
            builder.AddAttribute(23, "Visible", ShowPickDialog);
            // Keeps ShowPickDialog in step when the dialog changes its own visibility, so the next
            // render does not reopen a dialog the user closed.
            builder.AddAttribute(24, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPickDialog = value));
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(26);
                dialogBuilder.AddAttribute(27, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<SfTab>(28);
                    contentBuilder.AddAttribute(29, "Height", "550px");
                    contentBuilder.AddAttribute(30, "ShowCloseButton", false);
                    contentBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(tabBuilder =>
                    {
                        tabBuilder.OpenComponent<TabItems>(32);
                        tabBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(itemsBuilder =>
                        {
                            itemsBuilder.OpenComponent<TabItem>(34);
                            itemsBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(headerBuilder =>
                            {
                                headerBuilder.OpenComponent<TabHeader>(36);
                                headerBuilder.AddAttribute(37, "Text", (string)Loc["Campaigns"]);
                                headerBuilder.CloseComponent();
                            }));
                            // BuildTabContent is passed as a RenderFragment and runs with the
                            // tab's own builder, so its sequence numbers only need to be
                            // consistent within that method.
                            itemsBuilder.AddAttribute(38, "ContentTemplate", (RenderFragment)BuildTabContent);
                            itemsBuilder.CloseComponent();
                        }));
                        tabBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();
                // The overlay-click handler is registered here because, in this library, dialog
                // events are declared as a child component of the dialog.
                dialogBuilder.OpenComponent<DialogEvents>(116);
                dialogBuilder.AddAttribute(117, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, OverlayClick));
                dialogBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(118, value => PickDlg = (SfDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the content of the dialog's single tab: a paged, sortable and filterable grid of
        /// campaigns, followed by Clear and Close buttons.
        /// </summary>
        private void BuildTabContent(RenderTreeBuilder builder)
        {
            // campaign grid
            builder.OpenComponent<SfGrid<Campaign>>(39);
            builder.AddAttribute(40, "ID", "GridCampaignPick");
            builder.AddAttribute(41, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(42, "AllowResizing", true);
            builder.AddAttribute(43, "AllowPaging", true);
            builder.AddAttribute(44, "AllowSorting", true);
            builder.AddAttribute(45, "AllowFiltering", true);
            builder.AddAttribute(46, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // Without the data manager the grid has no data source; once IsInitialRender turns
                // true, the manager reads campaigns from GetOdataAddress using the OData v4
                // adaptor.
                if (IsInitialRender)
                {
                    gridBuilder.OpenComponent<SfDataManager>(47);
                    gridBuilder.AddAttribute(48, "Url", GetOdataAddress());
                    gridBuilder.AddAttribute(49, "Adaptor", Adaptors.ODataV4Adaptor);
                    gridBuilder.CloseComponent();
                }
                gridBuilder.OpenComponent<GridPageSettings>(50);
                // Ten rows per page, initially sorted ascending by Subject.
                gridBuilder.AddAttribute(51, "PageSize", 10);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEvents<Campaign>>(53);
                gridBuilder.AddAttribute(54, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Campaign>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridSortSettings>(56);
                gridBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(sortBuilder =>
                {
                    sortBuilder.OpenComponent<GridSortColumns>(58);
                    sortBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(columnBuilder =>
                    {
                        columnBuilder.OpenComponent<GridSortColumn>(60);
                        columnBuilder.AddAttribute(61, "Field", "Subject");
                        columnBuilder.AddAttribute(62, "Direction", SortDirection.Ascending);
                        columnBuilder.CloseComponent();
                    }));
                    sortBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridFilterSettings>(64);
                gridBuilder.AddAttribute(65, "Mode", FilterBarMode.Immediate);
                // Immediate filtering reapplies the filter 300 ms after typing in the filter bar
                // stops; with case sensitivity on, typing Spr matches a Subject containing Spr but
                // not spr.
                gridBuilder.AddAttribute(66, "ImmediateModeDelay", 300);
                gridBuilder.AddAttribute(67, "EnableCaseSensitivity", true);
                gridBuilder.AddAttribute(68, "ChildContent", (RenderFragment)(filterBuilder =>
                {
                    filterBuilder.OpenComponent<GridFilterColumns>(69);
                    filterBuilder.AddAttribute(70, "ChildContent", (RenderFragment)(columnBuilder =>
                    {
                        if (Active.HasValue)
                        {
                            columnBuilder.OpenComponent<GridFilterColumn>(71);
                            columnBuilder.AddAttribute(72, "Field", "Active");
                            columnBuilder.AddAttribute(73, "Operator", Operator.Equal);
                            columnBuilder.AddAttribute(74, "Predicate", "and");
                            // The cast boxes the nullable; because HasValue was checked, the boxed
                            // value is a plain bool.
                            columnBuilder.AddAttribute(75, "Value", (object)Active);
                            columnBuilder.CloseComponent();
                        }
                    }));
                    filterBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(77);
                gridBuilder.AddAttribute(78, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(79);
                    columnsBuilder.AddAttribute(80, "Field", "ID");
                    columnsBuilder.AddAttribute(81, "HeaderText", "ID");
                    columnsBuilder.AddAttribute(82, "ShowInColumnChooser", false);
                    columnsBuilder.AddAttribute(83, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(84, "Width", "20");
                    // The hidden ID column is the primary key, which gives RecordClickHandler the
                    // RowData.ID it reports.
                    columnsBuilder.AddAttribute(85, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(86, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(88);
                    columnsBuilder.AddAttribute(89, "Field", "Subject");
                    columnsBuilder.AddAttribute(90, "HeaderText", (string)Loc["Name"]);
                    columnsBuilder.AddAttribute(91, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(92, "Width", "150");
                    columnsBuilder.AddAttribute(93, "AllowFiltering", true);
                    // The Subject filter matches any part of the name, not just its start.
                    columnsBuilder.AddAttribute(94, "FilterSettings", new FilterSettings() { Operator = Operator.Contains });
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(96);
                    columnsBuilder.AddAttribute(97, "Field", "Active");
                    columnsBuilder.AddAttribute(98, "HeaderText", (string)Loc["Active"]);
                    columnsBuilder.AddAttribute(99, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(100, "Width", "100");
                    columnsBuilder.AddAttribute(101, "AllowFiltering", true);
                    // Hidden, yet filtering stays allowed so the starting Active filter built
                    // above can apply to it.
                    columnsBuilder.AddAttribute(102, "Visible", false);
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(103, value => GridCampaignPick = (SfGrid<Campaign>)value);
            builder.CloseComponent();

            // clear and close buttons
            builder.OpenComponent<SfButton>(105);
            builder.AddAttribute(106, "IconCss", "oi oi-circle-x");
            builder.AddAttribute(107, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClearButtonClick));
            // Clear runs onClearButtonClick, which resets the selection and closes the dialog;
            // Close only hides the dialog and keeps the current selection.
            builder.AddAttribute(108, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(109, (string)Loc["Clear"])));
            builder.CloseComponent();
            builder.OpenComponent<SfButton>(111);
            builder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onCloseButtonClick));
            builder.AddAttribute(113, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(114, (string)Loc["Close"])));
            builder.CloseComponent();
        }
    }
}
