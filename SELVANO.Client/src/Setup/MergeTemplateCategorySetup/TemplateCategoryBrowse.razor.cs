/*
 * Shows merge template categories in a paged, sortable grid and opens a modal dialog holding an
 * edit form to add or change one. The category list is fetched from the API when the page
 * initializes and again each time the dialog closes, so edits made in the form appear after
 * closing. Clicking a row or the add button sets ShowEditDialog, waits until the form inside the
 * dialog has rendered and its reference is captured, then passes the form either the row's ID or
 * an empty string. The form receives this page as a parent parameter, and CloseEditDialog lets
 * outside callers hide the dialog.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Setup.MergeTemplateCategorySetup
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/templatecategory/browse")]
    public class TemplateCategoryBrowse : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData AppData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree, so it is null until the
        /// grid has rendered once; RefreshGrid depends on it.
        /// </summary>
        private SfGrid<MergeTemplateCategory> Grid { get; set; }
        /// <summary>
        /// Grid data source: null until the request in OnInitializedAsync completes, and replaced
        /// as a whole array by RefreshGrid.
        /// </summary>
        private MergeTemplateCategory[] templateCategories { get; set; }
        private string ApiAddress { get; set; }
        /// <summary>
        /// Captured dialog reference, handed to the edit form as its parentDialog parameter.
        /// </summary>
        private SfDialog TemplateCategoryEditDlg { get; set; }
        /// <summary>
        /// Captured when the dialog content renders; addTemplate and RecordClickHandler poll this
        /// until it is set before calling the form.
        /// </summary>
        private TemplateCategoryEditForm templateCategoryEditForm { get; set; }

        public bool ShowEditDialog { get; set; } = false;
        /// <summary>
        /// Public because the edit form gets this component as TemplateCategoryBrowseParent;
        /// StateHasChanged forces a render so the dialog receives Visible=false even when the call
        /// does not come through one of this component's event callbacks.
        /// </summary>
        public void CloseEditDialog()
        {
            this.ShowEditDialog = false;
            StateHasChanged();
        }

        /// <summary>
        /// Wired to the dialog's OnClose event, so the list is reloaded whenever the dialog closes.
        /// </summary>
        protected async Task RefreshGrid()
        {
            var data = await this.Http.GetFromJsonAsync<MergeTemplateCategory[]>("api/MergeTemplateCategories");

            this.templateCategories = data;
            // Render first so the grid receives the new DataSource array, then ask the grid to
            // refresh its view.
            StateHasChanged();
            await this.Grid.Refresh();
        }

        public void Back()
        {
            NavigationManager.NavigateTo("setup");
        }

        public async Task addTemplate()
        {
            // Showing the dialog renders its content, which creates the edit form and sets
            // templateCategoryEditForm through reference capture.
            this.ShowEditDialog = true;
            // Polls in 200 ms steps until that reference exists; because it is a do-while, later
            // opens still wait one delay even though the reference is already set.
            do
            {
                await Task.Delay(200);
            } while (templateCategoryEditForm == null);
            // Passes an empty string where RecordClickHandler passes a row's ID.
            await templateCategoryEditForm.SetTemplateCategory("");
        }

        public async Task RecordClickHandler(RecordClickEventArgs<MergeTemplateCategory> args)
        {
            // ID comes from the hidden primary-key column and is handed to the form as a string.
            var Id = args.RowData.ID;
            this.ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (templateCategoryEditForm == null);
            await templateCategoryEditForm.SetTemplateCategory(Id.ToString());
        }

        protected override async Task OnInitializedAsync()
        {
            // Initial load; the grid renders with a null DataSource until this completes.
            var data = await this.Http.GetFromJsonAsync<MergeTemplateCategory[]>("api/MergeTemplateCategories");
            this.templateCategories = data;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per call site so Blazor's diffing can match elements
            // across renders; nested fragments keep counting from the outer numbers.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "control-section main-padded");
            builder.OpenElement(2, "h3");
            builder.AddContent(3, Loc["TemplateCategories"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(4, "\n    ");

            builder.OpenComponent<SfGrid<MergeTemplateCategory>>(5);
            builder.AddAttribute(6, "ID", "Grid");
            builder.AddAttribute(7, "DataSource", templateCategories);
            builder.AddAttribute(8, "AllowPaging", true);
            builder.AddAttribute(9, "AllowSorting", true);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEvents<MergeTemplateCategory>>(11);
                gridBuilder.AddAttribute(12, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<MergeTemplateCategory>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(13, "\n        ");
                gridBuilder.OpenComponent<GridColumns>(14);
                gridBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(16);
                    columnsBuilder.AddAttribute(17, "Field", "ID");
                    columnsBuilder.AddAttribute(18, "HeaderText", "ID");
                    columnsBuilder.AddAttribute(19, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(20, "Width", "20");
                    // Hidden key column that marks ID as each row's primary key;
                    // RecordClickHandler reads the same field from RowData.
                    columnsBuilder.AddAttribute(21, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(22, "Visible", false);
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(23, "\n            ");
                    columnsBuilder.OpenComponent<GridColumn>(24);
                    columnsBuilder.AddAttribute(25, "Field", "Name");
                    columnsBuilder.AddAttribute(26, "HeaderText", Loc["TemplateCategory"].Value);
                    columnsBuilder.AddAttribute(27, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(28, "Width", "100");
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(29, value => Grid = (SfGrid<MergeTemplateCategory>)value);
            builder.CloseComponent();
            builder.AddMarkupContent(30, "\n    ");

            builder.OpenElement(31, "input");
            builder.AddAttribute(32, "type", "button");
            builder.AddAttribute(33, "style", "margin-top:10px");
            builder.AddAttribute(34, "value", Loc["AddTemplateCategory"].Value);
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, addTemplate));
            builder.AddAttribute(36, "class", "btn btn-primary");
            builder.CloseElement();
            builder.AddMarkupContent(37, "\n    ");
            builder.OpenElement(38, "input");
            builder.AddAttribute(39, "type", "button");
            builder.AddAttribute(40, "style", "margin-top:10px");
            builder.AddAttribute(41, "value", Loc["Back"].Value);
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
            builder.AddAttribute(43, "class", "btn btn-primary");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(44, "\n\n");

            builder.OpenComponent<SfDialog>(45);
            builder.AddAttribute(46, "Width", "450px");
            builder.AddAttribute(47, "MinHeight", "250px");
            builder.AddAttribute(48, "AllowDragging", true);
            builder.AddAttribute(49, "IsModal", true);
            builder.AddAttribute(50, "ShowCloseIcon", true);
            builder.AddAttribute(51, "Visible", ShowEditDialog);
            // Two-way binding: when the dialog hides itself, for example through the close icon,
            // ShowEditDialog follows so the next render does not reopen it.
            builder.AddAttribute(52, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowEditDialog = value));
            builder.AddAttribute(53, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(54);
                dialogBuilder.AddAttribute(55, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(56, Loc["TemplateCategory"].Value);
                }));
                dialogBuilder.AddAttribute(57, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<TemplateCategoryEditForm>(58);
                    contentBuilder.AddAttribute(59, "parentDialog", TemplateCategoryEditDlg);
                    contentBuilder.AddAttribute(60, "TemplateCategoryBrowseParent", this);
                    contentBuilder.AddComponentReferenceCapture(61, value => templateCategoryEditForm = (TemplateCategoryEditForm)value);
                    contentBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(62, "\n    ");
                dialogBuilder.OpenComponent<DialogEvents>(63);
                // RefreshGrid takes no arguments, so the BeforeCloseEventArgs passed by the dialog
                // are ignored.
                dialogBuilder.AddAttribute(64, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, RefreshGrid));
                dialogBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(65, value => TemplateCategoryEditDlg = (SfDialog)value);
            builder.CloseComponent();
            builder.AddMarkupContent(66, "\n\n");
            // Narrows the side margins of the control section on screens 768px wide or less.
            builder.AddMarkupContent(67, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }
    }
}
