/*
 * A page, limited to the Admin and Config roles, that loads every project type from
 * api/ProjectTypes and lists their names in a pageable, sortable grid with a modal edit dialog.
 * Clicking a row or the add button sets ShowEditDialog, then waits until the dialog has rendered
 * ProjectTypeEditForm and its reference is captured. It then tells the form which record to show,
 * where an empty string means a new one. The form closes the dialog through CloseEditDialog, and
 * the dialog's close event runs RefreshGrid, which reloads the whole list from the server.
 * ShowEditDialog is shared with the dialog through its Visible and VisibleChanged attributes.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.InPlaceEditor;
using SELVANO.Shared.Models;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Setup.ProjectTypeSetup
{
    [Authorize(Roles = "Admin,Config")]
    [Microsoft.AspNetCore.Components.Route("/projecttype/browse")]
    public class ProjectTypeBrowse : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData AppData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Set by the reference capture after the grid first renders, so RefreshGrid may only run
        /// once the page has rendered.
        /// </summary>
        private SfGrid<ProjectType> Grid;
        /// <summary>
        /// Null until OnInitializedAsync finishes, so the first render hands the grid a null
        /// DataSource; it is replaced as a whole, never changed in place.
        /// </summary>
        private ProjectType[] ProjectTypes;

        private String ApiAddress { get; set; }

        /// <summary>
        /// Captured after the dialog renders, so the first render passes null to the form as
        /// parentDialog; later renders pass the captured dialog.
        /// </summary>
        private SfDialog ProjectTypeEditDlg;

        /// <summary>
        /// Stays null until the dialog content has rendered; the add and row-click handlers poll it
        /// before calling the form.
        /// </summary>
        private ProjectTypeEditForm projectTypeEditForm;

        /// <summary>
        /// Drives the dialog's Visible attribute, and the dialog writes it back through
        /// VisibleChanged when the user closes it.
        /// </summary>
        public bool ShowEditDialog { get; set; }

        /// <summary>
        /// Called from the edit form's handlers, and those callbacks re-render only the form, so
        /// StateHasChanged is needed here for the dialog to receive Visible = false.
        /// </summary>
        public void CloseEditDialog()
        {
            ShowEditDialog = false;
            this.StateHasChanged();
        }

        /// <summary>
        /// Runs on the dialog's close event: it fetches the full list again, re-renders so the grid
        /// gets the new array, then refreshes the grid.
        /// </summary>
        protected async Task RefreshGrid()
        {
            var projectTypes = await Http.GetFromJsonAsync<ProjectType[]>("api/ProjectTypes");
            ProjectTypes = projectTypes;
            StateHasChanged();
            await Grid.Refresh();
        }

        /// <summary>
        /// Opens the dialog for a new record; the empty string passed to SetProjectType is what the
        /// form reads as "new".
        /// </summary>
        public async Task addProjectType()
        {
            ShowEditDialog = true;
            // The first delay yields, letting the page re-render with the dialog visible and
            // capture the form reference; the loop checks every 200 ms for as long as the
            // reference is null.
            do
            {
                await Task.Delay(200);
            } while (projectTypeEditForm == null);
            await projectTypeEditForm.SetProjectType("");
        }

        public void Back()
        {
            NavigationManager.NavigateTo("setup", forceLoad: false);
        }

        /// <summary>
        /// Passes the clicked row's ID as a string, e.g. ID 7 becomes "7", and the form then loads
        /// /api/ProjectTypes/7.
        /// </summary>
        public async Task RecordClickHandler(RecordClickEventArgs<ProjectType> args)
        {
            var Id = args.RowData.ID;
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (projectTypeEditForm == null);
            await projectTypeEditForm.SetProjectType(Id.ToString());
        }

        /// <summary>
        /// The first render happens before this request completes, so ProjectTypes is null at that
        /// point.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var projectTypes = await Http.GetFromJsonAsync<ProjectType[]>("api/ProjectTypes");
            ProjectTypes = projectTypes;
        }

        /// <summary>
        /// Sequence numbers are fixed constants, continued across the nested fragments, so the diff
        /// can match each element and attribute between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "control-section main-padded");

            builder.OpenElement(2, "h3");
            builder.AddContent(3, Loc["Project Types"].Value);
            builder.CloseElement();

            builder.OpenComponent<SfGrid<ProjectType>>(4);
            builder.AddAttribute(5, "ID", "Grid");
            builder.AddAttribute(6, "DataSource", ProjectTypes);
            builder.AddAttribute(7, "AllowPaging", true);
            builder.AddAttribute(8, "AllowSorting", true);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEvents<ProjectType>>(10);
                gridBuilder.AddAttribute(11, "OnRecordClick",
                    EventCallback.Factory.Create<RecordClickEventArgs<ProjectType>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(12);
                gridBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    // Hidden but marked as primary key, so the grid can identify rows, and
                    // RowData.ID is filled for RecordClickHandler.
                    columnsBuilder.OpenComponent<GridColumn>(14);
                    columnsBuilder.AddAttribute(15, "Field", "ID");
                    columnsBuilder.AddAttribute(16, "HeaderText", "ID");
                    columnsBuilder.AddAttribute(17, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(18, "Width", "20");
                    columnsBuilder.AddAttribute(19, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(20, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(21);
                    columnsBuilder.AddAttribute(22, "Field", "Name");
                    columnsBuilder.AddAttribute(23, "HeaderText", Loc["Project Type"].Value);
                    columnsBuilder.AddAttribute(24, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(25, "Width", "100");
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(26, value => Grid = (SfGrid<ProjectType>)value);
            builder.CloseComponent();

            builder.OpenElement(27, "input");
            builder.AddAttribute(28, "style", "margin-top:10px");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "value", Loc["AddProjectType"].Value);
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, addProjectType));
            builder.AddAttribute(32, "class", "btn btn-primary");
            builder.CloseElement();

            builder.OpenElement(33, "input");
            builder.AddAttribute(34, "style", "margin-top:10px");
            builder.AddAttribute(35, "type", "button");
            builder.AddAttribute(36, "value", Loc["Back"].Value);
            builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
            builder.AddAttribute(38, "class", "btn btn-primary");
            builder.CloseElement();

            builder.CloseElement();

            // The dialog sits outside the page div and is always in the render tree; only its
            // Visible attribute changes.
            builder.OpenComponent<SfDialog>(39);
            builder.AddAttribute(40, "Width", "450px");
            builder.AddAttribute(41, "MinHeight", "250px");
            builder.AddAttribute(42, "AllowDragging", true);
            builder.AddAttribute(43, "IsModal", true);
            builder.AddAttribute(44, "ShowCloseIcon", true);
            builder.AddAttribute(45, "Visible", ShowEditDialog);
            builder.AddAttribute(46, "VisibleChanged",
                EventCallback.Factory.Create<bool>(this, value => ShowEditDialog = value));
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(48);
                dialogBuilder.AddAttribute(49, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(50, Loc["ProjectType"].Value);
                }));
                dialogBuilder.AddAttribute(51, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<ProjectTypeEditForm>(52);
                    // Passes this page itself, so the form can call CloseEditDialog after saving,
                    // deleting or cancelling.
                    contentBuilder.AddAttribute(53, "parentDialog", ProjectTypeEditDlg);
                    contentBuilder.AddAttribute(54, "ProjectTypeBrowseParent", this);
                    contentBuilder.AddComponentReferenceCapture(55, value => projectTypeEditForm = (ProjectTypeEditForm)value);
                    contentBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogEvents>(56);
                // Reloading on every close, whether after a save, a delete or a cancel, keeps the
                // grid in step with the server.
                dialogBuilder.AddAttribute(57, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, RefreshGrid));
                dialogBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(58, value => ProjectTypeEditDlg = (SfDialog)value);
            builder.CloseComponent();

            // Narrows the content section to 20% side margins, and to 10% on screens up to 768px
            // wide.
            builder.AddMarkupContent(59, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }
    }
}
