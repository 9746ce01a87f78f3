/*
 * Admin page that lists lead sources from the api/leadsource endpoint in a pageable, sortable grid
 * and opens a modal dialog holding LeadSourceEditForm for both adding and editing. The Add button
 * and a grid row click both set ShowEditDialog, then wait until the form's component reference has
 * been captured before telling it which record to load, with "" meaning a new one. The form calls
 * back into CloseEditDialog when it is done. The dialog's OnClose event reloads the array and the
 * grid so that added, changed or deleted rows appear.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Syncfusion.Blazor.Grids;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Shared.Models;
using SELVANO.Client.Services;
using Syncfusion.Blazor.Popups;


namespace SELVANO.Client.Pages.Setup.LeadSourceSetup
{
    /// <summary>
    /// Only users in the Admin or Config role can reach this route.
    /// </summary>
    [Authorize(Roles = "Admin,Config")]
    [Route("/leadsource/browse")]
    public class LeadSourceBrowse : Microsoft.AspNetCore.Components.ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private AppData AppData { get; set; }
        [Inject]
        NavigationManager navigationManager { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        /// <summary>
        /// Set by the component reference capture after the grid first renders, so RefreshGrid
        /// relies on at least one render having happened.
        /// </summary>
        SfGrid<LeadSource> Grid;
        /// <summary>
        /// Data source of the grid. It is replaced as a whole on initialization and on each
        /// refresh, never edited in place.
        /// </summary>
        LeadSource[] LeadSources;

        #region EditDialog

        /// <summary>
        /// Captured reference to the dialog, passed on to the edit form as parentDialog.
        /// </summary>
        SfDialog LeadSourceEditDlg;
        private LeadSourceEditForm leadsourceEditForm;
        /// <summary>
        /// Bound to the dialog's Visible attribute, so a change here followed by a render opens or
        /// closes the dialog.
        /// </summary>
        public bool ShowEditDialog = false;
        /// <summary>
        /// The edit form calls this after a save, a delete or a cancel. StateHasChanged is needed
        /// because the event ran in the child, so without it this page would not re-render with
        /// Visible false.
        /// </summary>
        public void CloseEditDialog()
        {
            ShowEditDialog = false;
            StateHasChanged();

        }

        /// <summary>
        /// Attached to the dialog's OnClose event. It fetches the list again and re-renders so the
        /// grid receives the new array as DataSource, then asks the grid to refresh its view.
        /// </summary>
        protected async Task RefreshGrid()
        {
            LeadSources = await Http.GetFromJsonAsync<LeadSource[]>("api/leadsource");
            StateHasChanged();
            await Grid.Refresh();
        }

        /// <summary>
        /// The dialog content renders only after the dialog opens, so the form reference starts out
        /// null. The loop checks every 200 ms until the capture has set it, then passes "", which
        /// makes the form start a blank LeadSource that Save will POST.
        /// </summary>
        public async Task addLeadSource()
        {
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (leadsourceEditForm == null);
            await leadsourceEditForm.SetLeadSource("");
        }

        public void Back()
        {
            navigationManager.NavigateTo("setup");
        }

        #endregion
        /// <summary>
        /// Same wait-then-load sequence as addLeadSource, but it passes the clicked row's id, which
        /// the form uses to GET the record and later PUT it.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<LeadSource> args)
        {
            //opens the lead source editor when a record is clicked
            Guid Id = args.RowData.id;
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (leadsourceEditForm == null);
            await leadsourceEditForm.SetLeadSource(Id.ToString());
        }
        /// <summary>
        /// Loads the list before the page is usable. The first render can happen while this request
        /// is pending, with LeadSources still null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            LeadSources = await Http.GetFromJsonAsync<LeadSource[]>("api/leadsource");
        }

        /// <summary>
        /// Render tree built by hand. Each sequence number is fixed to one position in the source
        /// so that diffing can match nodes between renders, and any new node needs its own unused
        /// number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "control-section main-padded");
            builder.OpenElement(2, "h3");
            builder.AddContent(3, Loc["Add Lead Source"]);
            builder.CloseElement();
            builder.AddMarkupContent(4, "\n    <br>\n    ");

            builder.OpenComponent<SfGrid<LeadSource>>(5);
            builder.AddAttribute(6, "ID", "Grid");
            // LeadSources is passed on every render, which is how the new array from RefreshGrid
            // reaches the grid.
            builder.AddAttribute(7, "DataSource", LeadSources);
            builder.AddAttribute(8, "AllowPaging", true);
            builder.AddAttribute(9, "AllowSorting", true);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // Row clicks are routed to RecordClickHandler, which opens the editor for that
                // row.
                gridBuilder.OpenComponent<GridEvents<LeadSource>>(11);
                gridBuilder.AddAttribute(12, "OnRecordClick",
                    EventCallback.Factory.Create<RecordClickEventArgs<LeadSource>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(13);
                gridBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    // Hidden column that marks id as the grid's primary key. This is the same id
                    // the click handler reads from RowData.
                    columnsBuilder.OpenComponent<GridColumn>(15);
                    columnsBuilder.AddAttribute(16, "Field", "id");
                    columnsBuilder.AddAttribute(17, "HeaderText", "ID");
                    columnsBuilder.AddAttribute(18, "TextAlign", (object)TextAlign.Left);
                    columnsBuilder.AddAttribute(19, "Width", "20");
                    columnsBuilder.AddAttribute(20, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(21, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(22);
                    columnsBuilder.AddAttribute(23, "Field", "name");
                    columnsBuilder.AddAttribute(24, "HeaderText", Loc["LeadSource"].Value);
                    columnsBuilder.AddAttribute(25, "TextAlign", (object)TextAlign.Left);
                    columnsBuilder.AddAttribute(26, "Width", "100");
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the grid instance for the Grid.Refresh call in RefreshGrid.
            builder.AddComponentReferenceCapture(27, grid => Grid = (SfGrid<LeadSource>)grid);
            builder.CloseComponent();

            builder.AddMarkupContent(28, "\n    <br>\n    ");
            builder.OpenElement(29, "input");
            builder.AddAttribute(30, "style", "margin-top:10px");
            builder.AddAttribute(31, "type", "button");
            builder.AddAttribute(32, "value", Loc["Add Lead Source"].Value);
            // Handlers wired through EventCallback make Blazor re-render this page after they run.
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, addLeadSource));
            builder.AddAttribute(34, "class", "btn btn-primary");
            builder.CloseElement();
            builder.AddMarkupContent(35, "\n    ");
            builder.OpenElement(36, "input");
            builder.AddAttribute(37, "style", "margin-top:10px");
            builder.AddAttribute(38, "type", "button");
            builder.AddAttribute(39, "value", Loc["Back"].Value);
            builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
            builder.AddAttribute(41, "class", "btn btn-primary");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(42, "\n\n");

            builder.OpenComponent<SfDialog>(43);
            builder.AddAttribute(44, "Width", "450px");
            builder.AddAttribute(45, "MinHeight", "250px");
            builder.AddAttribute(46, "AllowDragging", true);
            builder.AddAttribute(47, "IsModal", true);
            builder.AddAttribute(48, "ShowCloseIcon", true);
            // Visible follows ShowEditDialog. VisibleChanged writes back when the dialog closes
            // itself, for example from the close icon, so the next open is a real change from
            // false to true.
            builder.AddAttribute(49, "Visible", ShowEditDialog);
            builder.AddAttribute(50, "VisibleChanged",
                EventCallback.Factory.Create<bool>(this, value => { ShowEditDialog = value; }));
            builder.AddAttribute(51, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(52);
                dialogBuilder.AddAttribute(53, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(54, Loc["LeadSource"]);
                }));
                dialogBuilder.AddAttribute(55, "Content", (RenderFragment)(contentBuilder =>
                {
                    // The form gets this page as LeadSourceBrowseParent so it can call
                    // CloseEditDialog.
                    contentBuilder.OpenComponent<LeadSourceEditForm>(56);
                    contentBuilder.AddAttribute(57, "parentDialog", LeadSourceEditDlg);
                    contentBuilder.AddAttribute(58, "LeadSourceBrowseParent", this);
                    // This capture is what ends the wait loops in addLeadSource and
                    // RecordClickHandler.
                    contentBuilder.AddComponentReferenceCapture(59, form => leadsourceEditForm = (LeadSourceEditForm)form);
                    contentBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogEvents>(60);
                // Each time the dialog raises OnClose, the list is reloaded so edits made in the
                // form show in the grid.
                dialogBuilder.AddAttribute(61, "OnClose",
                    EventCallback.Factory.Create<BeforeCloseEventArgs>(this, RefreshGrid));
                dialogBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(62, dialog => LeadSourceEditDlg = (SfDialog)dialog);
            builder.CloseComponent();

            builder.AddMarkupContent(63, "\n\n");
            // Gives control-section 20% side margins, narrowed to 10% on screens 768px wide or
            // less.
            builder.AddMarkupContent(64, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }

    }
}
