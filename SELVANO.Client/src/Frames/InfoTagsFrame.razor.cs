/*
 * A Blazor component that lists the info tags attached to one parent record in a Syncfusion grid
 * loaded from an OData endpoint, with buttons to reload the grid and to add a tag. OnParametersSet
 * turns ParentType and ParentId into a grid query parameter and sets the flag that lets the data
 * manager render. BuildRenderTree then builds the grid, an InfoTagEdit editor and an InfoPick
 * picker, and captures a reference to each in a public field. Clicking a row opens the editor for
 * that tag, and the editor's DataChanged reloads the grid. AddInfoTag turns a picked item into a
 * new tag linked to the parent, posts it, and reloads the grid.
 */
using SELVANO.Client.Pages.Editors;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Frames
{


    public class InfoTagsFrame : ComponentBase
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; } = default!;
        [Inject] AppData appData { get; set; } = default!;
        [Inject] HttpClient Http { get; set; } = default!;
        /// <summary>
        /// Id of the parent record as a string; the value "new" means no query is built, and
        /// AddInfoTag needs it to parse as a Guid, otherwise the Guid constructor throws.
        /// </summary>
        [Parameter] public string ParentId { get; set; } = default!;
        /// <summary>
        /// Lowercase entity key; it picks both the query parameter name in OnParametersSet and the
        /// link property set in AddInfoTag, and "campaign" is matched only by AddInfoTag.
        /// </summary>
        [Parameter] public string ParentType { get; set; } = default!;
        [Parameter] public EventCallback<string> ParentIdChanged { get; set; }
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it is null until the first
        /// render and Refresh or AddInfoTag cannot reload the grid before then.
        /// </summary>
        public SfGrid<InfoTag> Grid;
        /// <summary>
        /// Stays false until OnParametersSet runs; the SfDataManager is only added to the grid
        /// content while it is true, so the grid has no data source before parameters arrive.
        /// </summary>
        private bool IsInitialRender = false;
        /// <summary>
        /// Stays null when ParentId is "new" or ParentType matches no case, and is handed to the
        /// grid as its Query.
        /// </summary>
        public Query GridQuery { get; set; } = default!;
        /// <summary>
        /// The relative path is appended to the base address by plain concatenation, so the base
        /// address must end with a slash for the result to be a well-formed URL.
        /// </summary>
        private string GetOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odinfotags";
        }

        protected override void OnParametersSet()
        {
            if (ParentId != "new")
            {
                // Maps the parent type to a named parameter sent with the grid's data requests,
                // for example "contact" with id X gives ContactId=X.
                switch (ParentType)
                {
                    case "company":
                        GridQuery = new Query().AddParams("CompanyId", ParentId);
                        break;

                    case "contact":
                        GridQuery = new Query().AddParams("ContactId", ParentId);
                        break;

                    case "project":
                        GridQuery = new Query().AddParams("ProjectId", ParentId);
                        break;

                    case "opportunity":
                        GridQuery = new Query().AddParams("OpportunityId", ParentId);
                        break;

                    case "activity":
                        GridQuery = new Query().AddParams("ActivityId", ParentId);
                        break;
                }
            }

            // Set outside the "new" check, so the data manager renders even when no parent filter
            // exists yet.
            IsInitialRender = true;

        }

        /// <summary>
        /// Converts UpdatedOn to the local time zone of the machine running the code; for example
        /// 10:00 +00:00 in a UTC+2 zone gives 12:00, returned as a DateTime with Unspecified kind,
        /// or null when UpdatedOn is missing.
        /// </summary>
        protected DateTime? GetLocalTime(InfoTag tag)
        {
            if (tag.UpdatedOn != null)
            {
                var dateTimeOffSet = (DateTimeOffset)tag.UpdatedOn;
                dateTimeOffSet = dateTimeOffSet.ToLocalTime();
                var date = dateTimeOffSet.DateTime;
                return date;
            }
            else
            {
                return null;
            }
        }

        public InfoTagEdit InfoEdit;
        /// <summary>
        /// Opens the captured editor for the clicked row's ID; InfoEdit is only set after the first
        /// render.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<InfoTag> args)
        {
            var id = args.RowData.ID;
            await InfoEdit.ShowEditor(id);
        }

        /// <summary>
        /// Starts the grid reload without awaiting it, unlike AddInfoTag, so the caller continues
        /// before the data returns.
        /// </summary>
        public void Refresh() { Grid.Refresh(); }
        public InfoPick InfoPicker;
        /// <summary>
        /// Declared async void so it can serve as a click handler and be called from
        /// toolbarClicked; exceptions from Show cannot be awaited or caught by the caller.
        /// </summary>
        public async void AddSingle() { await InfoPicker.Show(); }

        /// <summary>
        /// Only Text is copied from the picked item; the tag is linked to the parent, posted, and
        /// the grid is reloaded once the post completes, whatever status code the server returns.
        /// </summary>
        public async Task AddInfoTag(InfoPickItem item)
        {
            //Create a new InfoTag
            var infotag = new InfoTag();
            infotag.Text = item.Text;
            // Sets exactly one link property from ParentId; an unmatched ParentType leaves every
            // link unset and the tag is still posted.
            switch (ParentType)
            {
                case "company":
                    infotag.Company = new Guid(ParentId);
                    break;
                case "contact":
                    infotag.Contact = new Guid(ParentId);
                    break;
                case "activity":
                    infotag.Activity = new Guid(ParentId);
                    break;
                case "opportunity":
                    infotag.Opportunity = new Guid(ParentId);
                    break;
                case "project":
                    infotag.Project = new Guid(ParentId);
                    break;
                case "campaign":
                    infotag.Campaign = new Guid(ParentId);
                    break;

            }
            // Relative path, resolved against Http.BaseAddress by HttpClient.
            var addURL = "api/InfoTags";
            await Http.PostAsJsonAsync(addURL, infotag);
            await Grid.Refresh();
        }
        /// <summary>
        /// Maps toolbar item ids to actions; ids other than "refresh" and "add" are ignored.
        /// </summary>
        public void toolbarClicked(ClickEventArgs args)
        {
            switch (args.Item.Id)
            {
                case "refresh":
                    Refresh();
                    break;
                case "add":
                    AddSingle();
                    break;
            }
        }

        /// <summary>
        /// Hand-built render tree: each sequence number must stay fixed for its call site so
        /// Blazor's diffing can match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\n");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-datatable table-responsive pt-0");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "id", "DataTables_Table_0_wrapper");
            builder.AddAttribute(6, "class", "dataTables_wrapper dt-bootstrap5 no-footer");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-header flex-column flex-md-row");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "dt-action-buttons text-end pt-3 pt-md-0");
            builder.AddAttribute(11, "style", "display:flex;justify-content:end;");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "me-3");
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "class", "btn btn-outline-secondary");
            // Binds the button to Refresh, which does not await the grid reload.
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
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSingle));
            builder.AddMarkupContent(25, "<i class=\"me-2 mdi mdi-plus-circle-outline\"></i> ");
            builder.AddContent(26, Loc["Add Infotag"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // Closes, from innermost outward, the four divs opened before the buttons, leaving the
            // outer card div open until the end of the method.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(27, "\n");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "card-body");
            builder.AddAttribute(30, "style", "margin-top:-20px");

            // The grid's attributes, child content and reference capture must all be added between
            // this open and the matching CloseComponent.
            builder.OpenComponent<SfGrid<InfoTag>>(31);
            builder.AddAttribute(32, "ID", "GridInfoTagsFrame");
            builder.AddAttribute(33, "AllowPaging", true);
            builder.AddAttribute(34, "RowHeight", 30d);
            builder.AddAttribute(35, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(36, "AllowSorting", true);
            builder.AddAttribute(37, "Query", GridQuery);
            // Child content of the grid: data manager, paging, filtering, events and columns,
            // rebuilt on each render so the IsInitialRender check is evaluated again every time.
            RenderFragment gridContent = gridBuilder =>
            {
                if (IsInitialRender)
                {
                    // With the ODataV4Adaptor the grid's paging, sorting and filtering are sent to
                    // the OData endpoint together with the parameter from GridQuery.
                    gridBuilder.OpenComponent<SfDataManager>(39);
                    gridBuilder.AddAttribute(40, "Url", GetOdataAddress());
                    gridBuilder.AddAttribute(41, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                    gridBuilder.CloseComponent();
                }
                gridBuilder.OpenComponent<GridPageSettings>(42);
                // Ten rows per page, requested page by page from the endpoint.
                gridBuilder.AddAttribute(43, "PageSize", 10);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(44, "\n        ");
                gridBuilder.OpenComponent<GridFilterSettings>(45);
                gridBuilder.AddAttribute(46, "Type", FilterType.Menu);
                gridBuilder.AddAttribute(47, "EnableCaseSensitivity", true);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(48, "\n        ");
                gridBuilder.OpenComponent<GridEvents<InfoTag>>(49);
                gridBuilder.AddAttribute(50, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<InfoTag>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(51, "\n        ");
                gridBuilder.OpenComponent<GridColumns>(52);
                RenderFragment columns = columnBuilder =>
                {
                    columnBuilder.OpenComponent<GridColumn>(54);
                    // Hidden column marked as primary key; RecordClickHandler reads the row's ID
                    // to open the editor.
                    columnBuilder.AddAttribute(55, "Field", "ID");
                    columnBuilder.AddAttribute(56, "HeaderText", "ID");
                    columnBuilder.AddAttribute(57, "TextAlign", TextAlign.Left);
                    columnBuilder.AddAttribute(58, "Width", "20");
                    columnBuilder.AddAttribute(59, "IsPrimaryKey", true);
                    columnBuilder.AddAttribute(60, "Visible", false);
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(61, "\n            ");

                    columnBuilder.OpenComponent<GridColumn>(62);
                    columnBuilder.AddAttribute(63, "Field", "Text");
                    columnBuilder.AddAttribute(64, "HeaderText", Loc["Infotag"].Value);
                    columnBuilder.AddAttribute(65, "TextAlign", TextAlign.Left);
                    columnBuilder.AddAttribute(66, "Width", "150");
                    columnBuilder.AddAttribute(67, "AllowFiltering", true);
                    // The Contains operator matches any text that holds the typed value, and case
                    // sensitivity is on from the filter settings above.
                    columnBuilder.AddAttribute(68, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(69, "\n            ");

                    columnBuilder.OpenComponent<GridColumn>(70);
                    columnBuilder.AddAttribute(71, "Field", "Value");
                    columnBuilder.AddAttribute(72, "HeaderText", Loc["Value"].Value);
                    columnBuilder.AddAttribute(73, "TextAlign", TextAlign.Right);
                    columnBuilder.AddAttribute(74, "Type", ColumnType.Decimal);
                    // N0 shows the number with group separators and no decimals; for example
                    // 1234.5 appears as 1,235 under an en-US culture.
                    columnBuilder.AddAttribute(75, "Format", "N0");
                    columnBuilder.AddAttribute(76, "Width", "70");
                    columnBuilder.AddAttribute(77, "AllowFiltering", true);
                    columnBuilder.AddAttribute(78, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(79, "\n            ");

                    columnBuilder.OpenComponent<GridColumn>(80);
                    columnBuilder.AddAttribute(81, "Field", "UpdatedBy");
                    columnBuilder.AddAttribute(82, "HeaderText", Loc["Updated By"].Value);
                    columnBuilder.AddAttribute(83, "TextAlign", TextAlign.Right);
                    columnBuilder.AddAttribute(84, "Width", "150");
                    columnBuilder.AddAttribute(85, "AllowFiltering", true);
                    columnBuilder.AddAttribute(86, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(87, "\n            ");

                    columnBuilder.OpenComponent<GridColumn>(88);
                    columnBuilder.AddAttribute(89, "Field", "UpdatedOn");
                    columnBuilder.AddAttribute(90, "HeaderText", Loc["Updated"].Value);
                    columnBuilder.AddAttribute(91, "TextAlign", TextAlign.Left);
                    columnBuilder.AddAttribute(92, "Width", "150");
                    columnBuilder.AddAttribute(93, "AllowFiltering", false);
                    // The cell content comes from GetLocalTime, not the raw UpdatedOn value; the
                    // row is cast with as, so a row that is not an InfoTag gives null and
                    // GetLocalTime would throw on it.
                    RenderFragment<object> updatedTemplate = context => cellBuilder =>
                    {
                        var tag = context as InfoTag;
                        cellBuilder.OpenElement(95, "div");
                        cellBuilder.AddAttribute(96, "class", "template_checkbox");
                        cellBuilder.AddContent(97, GetLocalTime(tag));
                        cellBuilder.CloseElement();
                    };
                    columnBuilder.AddAttribute(94, "Template", updatedTemplate);
                    columnBuilder.CloseComponent();
                };
                gridBuilder.AddAttribute(53, "ChildContent", columns);
                gridBuilder.CloseComponent();
            };
            builder.AddAttribute(38, "ChildContent", gridContent);
            // Assigns Grid once the grid component exists, which is what makes Refresh and
            // AddInfoTag work.
            builder.AddComponentReferenceCapture(98, value => Grid = (SfGrid<InfoTag>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(99, "\n    ");

            builder.OpenComponent<InfoTagEdit>(100);
            // When the editor reports a change, the grid is reloaded through Refresh.
            builder.AddAttribute(101, "DataChanged", EventCallback.Factory.Create(this, Refresh));
            builder.AddComponentReferenceCapture(102, value => InfoEdit = (InfoTagEdit)value);
            builder.CloseComponent();
            builder.AddMarkupContent(103, "\n    ");

            builder.OpenComponent<InfoPick>(104);
            // The picker receives this frame and the parent type, and the captured InfoPicker is
            // what AddSingle calls Show on.
            builder.AddAttribute(105, "ParentFrame", this);
            builder.AddAttribute(106, "Entity", ParentType);
            builder.AddComponentReferenceCapture(107, value => InfoPicker = (InfoPick)value);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
