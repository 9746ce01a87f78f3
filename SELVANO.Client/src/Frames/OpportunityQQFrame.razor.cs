/*
 * Shows the qualifying questions of one parent record in a Syncfusion grid and lets the user tick
 * or untick each one inline. Whenever parameters are set, the list is fetched from the server
 * using the upper-cased ParentId and stored in opportunityQQs, which the grid uses as its data
 * source. A save in the grid first sends a PUT for that row in ActionBeginHandler, then
 * ActionCompleteHandler reloads the whole list. Two toolbar buttons route through toolbarClicked
 * to either reload the list or call the endpoint that creates the questions before returning them.
 * The markup is built by hand in BuildRenderTree instead of from a Razor template.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using System.Text.Json;
using System.Net.Http.Json;
using SELVANO.Shared.Models;
using SELVANO.Client.Services;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Charts;

namespace SELVANO.Client.Pages.Frames
{
    public class OpportunityQQFrame: ComponentBase
    {
        /// <summary>
        /// Id of the record whose questions are listed; it is upper-cased into every request URL,
        /// so it must be non-null before the first fetch.
        /// </summary>
        [Parameter]
        public string ParentId { get; set; }
        [Parameter]
        public string ParentType { get; set; }

        [Parameter]
        public EventCallback<string> ParentIdChanged { get; set; }


        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private AppData appData { get; set; }
        /// <summary>
        /// Filled by the component reference capture at the end of BuildRenderTree, so it stays
        /// null until the grid has rendered once.
        /// </summary>
        public SfGrid<OpportunityQQ> Grid { get; set; }

        [Inject]
        private HttpClient Http { get; set; }
        private bool IsInitialRender { get; set; }

        /// <summary>
        /// Replaced as a whole by every fetch; the grid picks up the new list on the next render
        /// because DataSource is re-bound to this field each time BuildRenderTree runs.
        /// </summary>
        private List<OpportunityQQ> opportunityQQs { get; set; }


        protected override async Task OnParametersSetAsync()
        {
            // Runs after every parameter update, so a new ParentId from the parent triggers a
            // fresh load; until the first await completes the grid renders with a null data
            // source.
            opportunityQQs = await Http.GetFromJsonAsync<List<OpportunityQQ>>("api/opportunityqqs/getforopportunity/" + ParentId.ToUpper());
            IsInitialRender = true;
        }

        protected async Task GetAndCreateQQs()
        {
            // Unlike Refresh, this calls the create-and-get endpoint, which returns the list after
            // asking the server to create the questions for this parent.
            opportunityQQs = await Http.GetFromJsonAsync<List<OpportunityQQ>>("api/opportunityqqs/createandgetforopportunity/" + ParentId.ToUpper());
        }

        public async Task Refresh()
        {
            opportunityQQs = await Http.GetFromJsonAsync<List<OpportunityQQ>>("api/opportunityqqs/getforopportunity/" + ParentId.ToUpper());
        }

        // Saves an edited qualifying question
        public async Task ActionBeginHandler(Syncfusion.Blazor.Grids.ActionEventArgs<OpportunityQQ> Args)
        {
            // Save is the request type the grid raises when an edited row is committed, by the
            // Update toolbar item or by moving to another row, which AllowNextRowEdit permits.
            if (Args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save))
            {
                // The row's ID, the hidden primary key column, picks the resource; the whole
                // edited row is sent as the JSON body.
                var response = await Http.PutAsJsonAsync("/api/opportunityqqs/" + Args.Data.ID.ToString(), Args.Data);
                if (!response.IsSuccessStatusCode)
                {
                    // Keeps the row in edit mode so the change is not replaced by the server's copy.
                    Args.Cancel = true;
                }
            }
        }

        public async Task ActionCompleteHandler(Syncfusion.Blazor.Grids.ActionEventArgs<OpportunityQQ> Args)
        {
            // Reloading after a save replaces the local row with the server's copy, so
            // non-editable columns such as ChangedBy and ChangedOn show whatever the server now
            // holds.
            if (Args.RequestType.Equals(Syncfusion.Blazor.Grids.Action.Save))
            {
                opportunityQQs = await Http.GetFromJsonAsync<List<OpportunityQQ>>("api/opportunityqqs/getforopportunity/" + ParentId.ToUpper());
            }
        }

        public string GetLocalTime(DateTime? globalTime)
        {
            if (globalTime.HasValue)
            {
                // Rebuilding the value from its parts drops milliseconds and leaves the Kind as
                // Unspecified, which ToLocalTime treats as UTC; a stored 14:30:00 then shows as
                // 16:30 in a UTC+2 zone, in the current culture's short date and time "g" pattern.
                DateTime ct = new DateTime(globalTime.Value.Year, globalTime.Value.Month,
                globalTime.Value.Day, globalTime.Value.Hour, globalTime.Value.Minute, globalTime.Value.Second);
                return ct.ToLocalTime().ToString("g");
            }
            // A null timestamp renders as an empty cell instead of a date.
            return "";
        }


        // Toolbar Click Handler
        public async Task toolbarClicked(string args)
        {
            // Only "refresh" and "create" do anything; any other value is ignored.
            switch (args)
            {
                case "refresh":
                    await Refresh();
                    break;
                case "create":
                    await GetAndCreateQQs();
                    break;
            }

        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers passed to the builder must stay the same for each source position
            // on every render, since Blazor diffs render trees by them; they keep counting through
            // the nested lambdas below.
            builder.OpenComponent<SELVANO.Client.Shared.JsInitializer>(0);
            builder.CloseComponent();

            // Toolbar buttons
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "card-datatable table-responsive pt-0");
            builder.AddAttribute(3, "style", "margin-top: 15px;");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", " mb-3");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "dt-action-buttons text-end");

            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "type", "button");
            builder.AddAttribute(10, "id", "btnnew");
            builder.AddAttribute(11, "class", "btn btn-outline-secondary btn-sm-768 btn-custom-size");
            builder.AddAttribute(12, "style", "margin-right: 5px;");
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => toolbarClicked("refresh")));
            builder.AddMarkupContent(14, "<i class=\"me-2 mdi mdi-refresh\"></i>");
            // The label is looked up through the localizer, so the text follows the current UI
            // culture.
            builder.AddContent(15, Loc["Refresh Data"].Value);
            builder.CloseElement();

            builder.OpenElement(16, "button");
            builder.AddAttribute(17, "type", "button");
            builder.AddAttribute(18, "id", "btnnew");
            builder.AddAttribute(19, "class", "btn btn-outline-secondary btn-sm-768 btn-custom-size");
            builder.AddAttribute(20, "style", "margin-right: 5px;");
            builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => toolbarClicked("create")));
            builder.AddMarkupContent(22, "<i class=\"mdi mdi-plus-circle-outline me-2\"></i>");
            builder.AddContent(23, Loc["GetQualifyingQuestionList"].Value);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Qualifying questions grid
            builder.OpenComponent<SfGrid<OpportunityQQ>>(24);
            builder.AddAttribute(25, "ID", "GridOpportunityQQ");
            // Paging and sorting are off, so every question for the parent is shown in the order
            // the server returned it.
            builder.AddAttribute(26, "AllowPaging", false);
            builder.AddAttribute(27, "RowHeight", 30d);
            builder.AddAttribute(28, "AllowSorting", false);
            builder.AddAttribute(29, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(30, "DataSource", (IEnumerable<OpportunityQQ>)opportunityQQs);
            // Only edit, cancel and update actions are offered; together with the edit settings
            // below, rows can be changed but never added or deleted.
            builder.AddAttribute(31, "Toolbar", new List<string> { "Edit", "Cancel", "Update" });
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEditSettings>(33);
                gridBuilder.AddAttribute(34, "AllowAdding", false);
                gridBuilder.AddAttribute(35, "AllowNextRowEdit", true);
                gridBuilder.AddAttribute(36, "AllowDeleting", false);
                gridBuilder.AddAttribute(37, "AllowEditing", true);
                // Normal mode edits one row in place within the grid.
                gridBuilder.AddAttribute(38, "Mode", Syncfusion.Blazor.Grids.EditMode.Normal);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEvents<OpportunityQQ>>(39);
                // Both handlers are wired here; the begin handler can cancel a failed save, and
                // the complete handler only runs for saves that were not cancelled.
                gridBuilder.AddAttribute(40, "OnActionBegin", EventCallback.Factory.Create<Syncfusion.Blazor.Grids.ActionEventArgs<OpportunityQQ>>(this, ActionBeginHandler));
                gridBuilder.AddAttribute(41, "OnActionComplete", EventCallback.Factory.Create<Syncfusion.Blazor.Grids.ActionEventArgs<OpportunityQQ>>(this, ActionCompleteHandler));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(42);
                gridBuilder.AddAttribute(43, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(44);
                    columnsBuilder.AddAttribute(45, "Field", "ID");
                    columnsBuilder.AddAttribute(46, "HeaderText", "ID");
                    columnsBuilder.AddAttribute(47, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columnsBuilder.AddAttribute(48, "Width", "20");
                    // The grid needs a primary key column to track the row being edited; it is
                    // hidden because the ID is not meant for display.
                    columnsBuilder.AddAttribute(49, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(50, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(51);
                    columnsBuilder.AddAttribute(52, "Field", "Question");
                    // Question, ChangedBy and ChangedOn are read-only, which leaves Checked as the
                    // only visible column the user can edit.
                    columnsBuilder.AddAttribute(53, "AllowEditing", false);
                    columnsBuilder.AddAttribute(54, "HeaderText", Loc["Question"].Value);
                    columnsBuilder.AddAttribute(55, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columnsBuilder.AddAttribute(56, "Width", "350");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(57);
                    columnsBuilder.AddAttribute(58, "Field", "Checked");
                    columnsBuilder.AddAttribute(59, "HeaderText", Loc["Checked(Yes)"].Value);
                    // Shows the boolean as a checkbox in display mode instead of as text.
                    columnsBuilder.AddAttribute(60, "DisplayAsCheckBox", true);
                    columnsBuilder.AddAttribute(61, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columnsBuilder.AddAttribute(62, "Width", "150");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(63);
                    columnsBuilder.AddAttribute(64, "Field", "ChangedBy");
                    columnsBuilder.AddAttribute(65, "AllowEditing", false);
                    columnsBuilder.AddAttribute(66, "HeaderText", Loc["Updated By"].Value);
                    columnsBuilder.AddAttribute(67, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columnsBuilder.AddAttribute(68, "Width", "80");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(69);
                    columnsBuilder.AddAttribute(70, "Field", "ChangedOn");
                    columnsBuilder.AddAttribute(71, "AllowEditing", false);
                    columnsBuilder.AddAttribute(72, "HeaderText", Loc["Updated"].Value);
                    columnsBuilder.AddAttribute(73, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columnsBuilder.AddAttribute(74, "Width", "80");
                    // The template replaces the raw DateTime with the converted local time string
                    // from GetLocalTime.
                    columnsBuilder.AddAttribute(75, "Template", (RenderFragment<object>)(context => templateBuilder =>
                    {
                        // The grid passes each row as object, so it is cast back to OpportunityQQ
                        // to read ChangedOn.
                        var opportunityQQ = context as OpportunityQQ;
                        templateBuilder.OpenElement(76, "div");
                        templateBuilder.AddContent(77, GetLocalTime(opportunityQQ.ChangedOn));
                        templateBuilder.CloseElement();
                    }));
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the rendered grid instance in Grid so code holding this component can call
            // grid methods directly.
            builder.AddComponentReferenceCapture(78, value => Grid = (SfGrid<OpportunityQQ>)value);
            builder.CloseComponent();
        }

    }

}
