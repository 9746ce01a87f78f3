/*
 * Shows users in the "User" role a paged, sortable and filterable grid of campaigns, loaded from
 * an OData v4 endpoint under the injected HttpClient's base address. On initialization it resets
 * the shared page history in AppData and records its own URI as the first entry. The toolbar above
 * the grid refreshes the grid or starts a new campaign, depending on the clicked item's Id.
 * Clicking a row opens that campaign's view page, and tri-state checkbox filters on the Active and
 * Completed columns apply or clear an equality filter. The render tree is built by hand, and Grid
 * is only assigned when the grid's component reference is captured during rendering.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using ClickEventArgs = Syncfusion.Blazor.Navigations.ClickEventArgs;
using CheckBoxChangeEventArgs = Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?>;

namespace SELVANO.Client.Pages.Browse
{
    [Authorize(Roles = "User")]
    [Route("/campaign/browse")]
    public class CampaignBrowse : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private AppData appData { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Null until the reference capture at the end of BuildRenderTree runs for the rendered
        /// grid. Refresh and both filter handlers dereference it, which works because they are only
        /// reached from controls that exist once the grid has rendered.
        /// </summary>
        public SfGrid<Campaign> Grid;

        /// <summary>
        /// Throws if the HttpClient has no BaseAddress. The path is appended straight after
        /// AbsoluteUri, so the base address needs a trailing slash for the segment to join
        /// correctly.
        /// </summary>
        private string GetOdataAddress()
        {
            // $expand=ownernavigation asks the service to embed each campaign's owner entity,
            // which the "OwnerNavigation.FullName" column reads.
            return Http.BaseAddress.AbsoluteUri + "odata/odcampaigns?$expand=ownernavigation";
        }
        protected override Task OnInitializedAsync ()
        {
            // Clearing before adding makes this browse page the root of the history trail, so
            // earlier pages do not remain in it.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);

            // All work here is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }

        public void RecordClickHandler(RecordClickEventArgs<Campaign> args)
        {
            // RowData is the Campaign bound to the clicked row, and ID is the hidden primary key
            // column of the grid.
            Guid id = args.RowData.ID;
            navigationManager.NavigateTo($"/campaign/view/{id}");
        }

        public void AddCampaign()
        {
            // A fresh CrmContext is stored in the shared AppData before navigating, so the edit
            // page starts from empty state rather than one left from a previous edit.
            appData.crmContext = new SELVANO.Client.Services.CrmContext();
            // The route uses the segment "new" in place of an id. Being relative, it is resolved
            // against the app's base URI.
            navigationManager.NavigateTo("campaign/edit/new");
        }

        public void Refresh()
        {
            // Re-runs the grid's data request, keeping the current page, sort and filters.
            Grid.Refresh();
        }

        public void ToolbarClicked(ClickEventArgs args)
        {
            // Cases match the "Id" attributes set on the toolbar items in BuildRenderTree. The
            // title and separator items have no Id, so nothing happens for them.
            switch (args.Item.Id)
            {
                case "refresh":
                    Refresh();
                    break;
                case "add":
                    AddCampaign();
                    break;
            }
        }

        private async Task OnCompletedValueChange(CheckBoxChangeEventArgs args)
        {
            // The checkbox is tri-state: true or false filters the "Completed" column to that
            // value, and the indeterminate state (null) removes the filter on that column. For
            // example, ticking it sends Completed equal true to the server.
            if (args.Checked != null)
            {
                await Grid.FilterByColumnAsync("Completed", "equal", args.Checked, null, null, null);
            }
            else
            {
                await Grid.ClearFilteringAsync("Completed");
            }
        }
        /// <summary>
        /// Same rule as OnCompletedValueChange, applied to the "Active" column. The field string
        /// must match that column's Field.
        /// </summary>
        private async Task OnActiveValueChange(CheckBoxChangeEventArgs args)
        {
            if (args.Checked != null)
            {
                await Grid.FilterByColumnAsync("Active", "equal", args.Checked, null, null, null);
            }
            else
            {
                await Grid.ClearFilteringAsync("Active");
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals that are unique within the method, which Blazor's
        /// diffing relies on. New elements need new unique numbers rather than numbers computed at
        /// runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfToolbar>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<ToolbarEvents>(2);
                toolbar.AddAttribute(3, "Clicked", EventCallback.Factory.Create<ClickEventArgs>(this, ToolbarClicked));
                toolbar.CloseComponent();

                toolbar.OpenComponent<ToolbarItems>(4);
                toolbar.AddAttribute(5, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<ToolbarItem>(6);
                    // Disabled so the localized "Campaigns" item acts as a title label rather than
                    // a button.
                    items.AddAttribute(7, "Disabled", true);
                    items.AddAttribute(8, "Text", Loc["Campaigns"].Value);
                    items.AddAttribute(9, "CssClass", "e-txt-toolbar-title");
                    items.AddAttribute(10, "TooltipText", Loc["Search Companies"].Value);
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(11);
                    items.AddAttribute(12, "Type", ItemType.Separator);
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(13);
                    items.AddAttribute(14, "Text", Loc["Add"].Value);
                    items.AddAttribute(15, "Id", "add");
                    items.AddAttribute(16, "PrefixIcon", "e-icons sf-icon-add");
                    items.AddAttribute(17, "TooltipText", Loc["AddCampaign"].Value);
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(18);
                    items.AddAttribute(19, "Text", Loc["Refresh"].Value);
                    items.AddAttribute(20, "Id", "refresh");
                    items.AddAttribute(21, "PrefixIcon", "e-icons sf-icon-refresh");
                    items.AddAttribute(22, "TooltipText", Loc["Refresh Data"].Value);
                    items.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "main-padded");

            builder.OpenComponent<SfGrid<Campaign>>(25);
            builder.AddAttribute(26, "ID", "GridCampaignBrowse");
            builder.AddAttribute(27, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(28, "AllowPaging", true);
            builder.AddAttribute(29, "RowHeight", 30d);
            builder.AddAttribute(30, "AllowSorting", true);
            builder.AddAttribute(31, "AllowFiltering", true);
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(grid =>
            {
                // The ODataV4Adaptor turns the grid's paging, sorting and filtering into OData
                // query options, so those operations run on the server rather than in the browser.
                grid.OpenComponent<SfDataManager>(33);
                grid.AddAttribute(34, "Url", GetOdataAddress());
                grid.AddAttribute(35, "Adaptor", Adaptors.ODataV4Adaptor);
                grid.CloseComponent();

                grid.OpenComponent<GridPageSettings>(36);
                // Starts at 20 rows per page, and the helper supplies the sizes the user can
                // switch between.
                grid.AddAttribute(37, "PageSize", 20);
                grid.AddAttribute(38, "PageSizes", SELVANO.Client.Helpers.Utils.GetPageSizes());
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(39);
                // Case-sensitive filtering makes string filters match letter case exactly, so
                // "acme" does not find "Acme".
                grid.AddAttribute(40, "EnableCaseSensitivity", true);
                grid.CloseComponent();

                grid.OpenComponent<GridEditSettings>(41);
                grid.AddAttribute(42, "AllowAdding", true);
                grid.AddAttribute(43, "AllowEditing", true);
                grid.AddAttribute(44, "AllowDeleting", true);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<Campaign>>(45);
                grid.AddAttribute(46, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Campaign>>(this, RecordClickHandler));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(47);
                grid.AddAttribute(48, "ChildContent", (RenderFragment)(columns =>
                {
                    // The column is hidden but marked as the primary key, so the grid identifies
                    // rows by ID and RecordClickHandler can read it from RowData.
                    columns.OpenComponent<GridColumn>(49);
                    columns.AddAttribute(50, "Field", "ID");
                    columns.AddAttribute(51, "HeaderText", "ID");
                    columns.AddAttribute(52, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(53, "Width", "20");
                    columns.AddAttribute(54, "IsPrimaryKey", true);
                    columns.AddAttribute(55, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(56);
                    columns.AddAttribute(57, "Field", "Subject");
                    columns.AddAttribute(58, "HeaderText", Loc["Subject"].Value);
                    columns.AddAttribute(59, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(60, "Width", "150");
                    columns.AddAttribute(61, "AllowFiltering", true);
                    // Filtering Subject matches any campaign whose subject contains the typed
                    // text.
                    columns.AddAttribute(62, "FilterSettings", new FilterSettings() { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(63);
                    columns.AddAttribute(64, "Field", "RollOutDate");
                    columns.AddAttribute(65, "HeaderText", Loc["RollOutDate"].Value);
                    columns.AddAttribute(66, "Type", ColumnType.Date);
                    // "d" is the short date pattern of the current culture.
                    columns.AddAttribute(67, "Format", "d");
                    columns.AddAttribute(68, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(69, "Width", "150");
                    columns.AddAttribute(70, "AllowFiltering", true);
                    columns.AddAttribute(71, "FilterSettings", new FilterSettings() { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(72);
                    columns.AddAttribute(73, "Field", "CompleteDate");
                    columns.AddAttribute(74, "HeaderText", Loc["CompleteDate"].Value);
                    columns.AddAttribute(75, "Type", ColumnType.Date);
                    columns.AddAttribute(76, "Format", "d");
                    columns.AddAttribute(77, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(78, "Width", "150");
                    columns.AddAttribute(79, "AllowFiltering", true);
                    columns.AddAttribute(80, "FilterSettings", new FilterSettings() { Operator = Operator.Contains });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(81);
                    columns.AddAttribute(82, "Field", "Active");
                    columns.AddAttribute(83, "DisplayAsCheckBox", true);
                    columns.AddAttribute(84, "HeaderText", Loc["Running"].Value);
                    columns.AddAttribute(85, "Type", ColumnType.Boolean);
                    columns.AddAttribute(86, "TextAlign", TextAlign.Center);
                    columns.AddAttribute(87, "Width", "70");
                    // Replaces the default filter cell with a tri-state checkbox. The context is
                    // the column's PredicateModel: a current filter value whose text is non-empty
                    // is unboxed to bool?, otherwise the checkbox starts indeterminate.
                    columns.AddAttribute(88, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                    {
                        var item = context as PredicateModel;
                        bool? val = !string.IsNullOrEmpty(item.Value.ToString()) ? (bool?)item.Value : null;
                        filter.OpenComponent<SfCheckBox<bool?>>(89);
                        filter.AddAttribute(90, "Checked", val);
                        filter.AddAttribute(91, "EnableTriState", true);
                        // Changes go to OnActiveValueChange, which applies or clears the filter in
                        // code instead of through the filter bar.
                        filter.AddAttribute(92, "ValueChange", EventCallback.Factory.Create<CheckBoxChangeEventArgs>(this, OnActiveValueChange));
                        filter.CloseComponent();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(93);
                    columns.AddAttribute(94, "Field", "Completed");
                    columns.AddAttribute(95, "DisplayAsCheckBox", true);
                    columns.AddAttribute(96, "HeaderText", Loc["Completed"].Value);
                    columns.AddAttribute(97, "Type", ColumnType.Boolean);
                    columns.AddAttribute(98, "TextAlign", TextAlign.Center);
                    columns.AddAttribute(99, "Width", "70");
                    // Same template as the Active column, wired to OnCompletedValueChange and the
                    // "Completed" field.
                    columns.AddAttribute(100, "FilterTemplate", (RenderFragment<object>)(context => filter =>
                    {
                        var item = context as PredicateModel;
                        bool? val = !string.IsNullOrEmpty(item.Value.ToString()) ? (bool?)item.Value : null;
                        filter.OpenComponent<SfCheckBox<bool?>>(101);
                        filter.AddAttribute(102, "Checked", val);
                        filter.AddAttribute(103, "EnableTriState", true);
                        filter.AddAttribute(104, "ValueChange", EventCallback.Factory.Create<CheckBoxChangeEventArgs>(this, OnCompletedValueChange));
                        filter.CloseComponent();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(105);
                    // Reads the owner's FullName from the navigation entity embedded by the
                    // $expand in GetOdataAddress. Without that expansion the column would have no
                    // data.
                    columns.AddAttribute(106, "Field", "OwnerNavigation.FullName");
                    columns.AddAttribute(107, "HeaderText", Loc["Owner"].Value);
                    columns.AddAttribute(108, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(109, "Width", "120");
                    columns.AddAttribute(110, "AllowFiltering", true);
                    columns.AddAttribute(111, "FilterSettings", new FilterSettings() { Operator = Operator.Contains });
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Placed inside the SfGrid frame after its attributes, so the captured reference is
            // the grid instance and is stored in Grid.
            builder.AddComponentReferenceCapture(112, value => Grid = (SfGrid<Campaign>)value);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
