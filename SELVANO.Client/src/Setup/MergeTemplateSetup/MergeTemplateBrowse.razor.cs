/*
 * Shows the merge templates to Admin and Config users in a paged, sortable grid fed from an OData
 * v4 endpoint, with buttons to add a template or go back to setup. Clicking a row or the add
 * button sets ShowEditDialog, which opens a modal dialog holding MergeTemplateEditForm. The
 * handler then polls until the render has captured the form reference, and loads the chosen
 * template into the form. The form gets this component as its parent, and closing the dialog
 * refreshes the grid so changes show. The render tree is built by hand with fixed sequence
 * numbers.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Linq;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Mail;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Setup.MergeTemplateSetup
{
    /// <summary>
    /// A user holding either listed role passes this check.
    /// </summary>
    [Authorize(Roles = "Admin,Config")]
    [Route("/mergetemplate/browse")]

    public class MergeTemplateBrowse : ComponentBase
    {
        /// <summary>
        /// Supplies the DocumentTypes lookup used to turn a template's DocumentType into a display
        /// name in the grid.
        /// </summary>
        [Inject]
        private AppData appData { get; set; }

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        public bool IsInitialRender { get; set; }
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it is set only after the first
        /// render.
        /// </summary>
        private SfGrid<MergeTemplate> Grid { get; set; }
        private string ApiAddress { get; set; }
        /// <summary>
        /// Captured from the SfDialog when it renders and handed to the edit form as parentDialog.
        /// </summary>
        private SfDialog MergeTemplateEditDlg;
        /// <summary>
        /// Stays null until the dialog's content has rendered the form. The add and row-click
        /// handlers wait on this field before using it.
        /// </summary>
        private MergeTemplateEditForm mergeTemplateEditForm;

        /// <summary>
        /// Bound to the dialog's Visible attribute and written back through VisibleChanged.
        /// </summary>
        public bool ShowEditDialog { get; set; }

        public void Enable()
        {
            IsInitialRender = true;
        }

        /// <summary>
        /// StateHasChanged is called explicitly so the dialog also hides when this is called from
        /// outside this component's own event callbacks, which Blazor does not rerender after on
        /// its own.
        /// </summary>
        public void CloseEditDialog()
        {
            ShowEditDialog = false;
            StateHasChanged();
        }

        /// <summary>
        /// Wired to the dialog's OnClose event. It reloads the grid's current view from the OData
        /// source.
        /// </summary>
        public void RefreshGrid()
        {
            Grid.Refresh();
        }

        public void Back()
        {
            // The relative path is resolved against the app's base URI. Passing forceLoad false
            // keeps this an in-app navigation without a page reload.
            NavigationManager.NavigateTo("setup", forceLoad: false);
        }

        private string GetOdataAddress()
        {
            // Selects only the listed fields and expands the category navigation property, which
            // the CategoryNavigation.Name column needs in order to show a value.
            return Http.BaseAddress.AbsoluteUri + "odata/odmergetemplates?$select=ID,Name,Language,Category,Description,DocumentType,CategoryNavigation&$expand=categorynavigation";
        }
        public async Task addMergeTemplate()
        {
            // Blazor rerenders an event handler's component when the handler first yields at an
            // await. The first Delay below therefore lets the dialog appear and create the form.
            ShowEditDialog = true;
            // Polls every 200 ms with no upper limit. Because this is a do-while loop, it always
            // waits at least once, even when a form reference is left over from an earlier
            // opening.
            do
            {
                await Task.Delay(200);
            } while (mergeTemplateEditForm == null);
            // Passes an empty string here, where a row click passes the record's ID.
            await mergeTemplateEditForm.SetMergeTemplate("");
        }

        public async Task RecordClickHandler(RecordClickEventArgs<MergeTemplate> args)
        {
            // The row's Guid key is converted to a string for SetMergeTemplate.
            Guid Id = args.RowData.ID;
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (mergeTemplateEditForm == null);
            await mergeTemplateEditForm.SetMergeTemplate(Id.ToString());
        }

        /// <summary>
        /// Sequence numbers must stay fixed per source position so the renderer can diff correctly.
        /// Any new element needs its own unused number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "main-padded");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "control-section");

            builder.OpenElement(4, "h3");
            builder.AddContent(5, Loc["MergeTemplates"].Value);
            builder.CloseElement();

            builder.OpenComponent<SfGrid<MergeTemplate>>(6);
            builder.AddAttribute(7, "ID", "Grid");
            builder.AddAttribute(8, "AllowPaging", true);
            builder.AddAttribute(9, "AllowSorting", true);
            builder.AddAttribute(10, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // With the ODataV4Adaptor, the grid's paging and sorting are sent to the server as
                // OData query options.
                gridBuilder.OpenComponent<SfDataManager>(12);
                gridBuilder.AddAttribute(13, "Url", GetOdataAddress());
                gridBuilder.AddAttribute(14, "Adaptor", Adaptors.ODataV4Adaptor);
                gridBuilder.CloseComponent();

                // Routes row clicks to RecordClickHandler, which opens the editor for that record.
                gridBuilder.OpenComponent<GridEvents<MergeTemplate>>(15);
                gridBuilder.AddAttribute(16, "OnRecordClick",
                    EventCallback.Factory.Create<RecordClickEventArgs<MergeTemplate>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridPageSettings>(17);
                // Twenty rows per page, fetched page by page through the data manager.
                gridBuilder.AddAttribute(18, "PageSize", 20);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(19);
                gridBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    // The hidden ID column is the primary key the grid uses to identify rows.
                    columnsBuilder.OpenComponent<GridColumn>(21);
                    columnsBuilder.AddAttribute(22, "Field", "ID");
                    columnsBuilder.AddAttribute(23, "HeaderText", "ID");
                    columnsBuilder.AddAttribute(24, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(25, "Width", "20");
                    columnsBuilder.AddAttribute(26, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(27, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(28);
                    columnsBuilder.AddAttribute(29, "Field", "Name");
                    columnsBuilder.AddAttribute(30, "HeaderText", Loc["Name"].Value);
                    columnsBuilder.AddAttribute(31, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(32, "Width", "80");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(33);
                    columnsBuilder.AddAttribute(34, "Field", "Description");
                    columnsBuilder.AddAttribute(35, "HeaderText", Loc["Description"].Value);
                    columnsBuilder.AddAttribute(36, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(37, "Width", "100");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(38);
                    columnsBuilder.AddAttribute(39, "Field", "DocumentType");
                    columnsBuilder.AddAttribute(40, "HeaderText", Loc["DocumentType"].Value);
                    columnsBuilder.AddAttribute(41, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(42, "Width", "50");
                    // Shows the DisplayName of the DocumentTypes entry whose Id equals the row's
                    // DocumentType. If no entry matches, the null-conditional gives null and the
                    // cell stays empty.
                    columnsBuilder.AddAttribute(43, "Template", (RenderFragment<object>)(context => cellBuilder =>
                    {
                        var temp = context as MergeTemplate;
                        cellBuilder.OpenElement(44, "span");
                        cellBuilder.AddContent(45, appData.DocumentTypes.FirstOrDefault(s => s.Id == temp.DocumentType)?.DisplayName);
                        cellBuilder.CloseElement();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(46);
                    // The dotted field reads the Name of the expanded category entity.
                    columnsBuilder.AddAttribute(47, "Field", "CategoryNavigation.Name");
                    columnsBuilder.AddAttribute(48, "HeaderText", Loc["Category"].Value);
                    columnsBuilder.AddAttribute(49, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(50, "Width", "50");
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the grid instance for RefreshGrid.
            builder.AddComponentReferenceCapture(51, value => Grid = (SfGrid<MergeTemplate>)value);
            builder.CloseComponent();

            builder.OpenElement(52, "input");
            builder.AddAttribute(53, "type", "button");
            builder.AddAttribute(54, "style", "margin-top:10px");
            builder.AddAttribute(55, "value", Loc["AddMergeTemplate"].Value);
            // Starts the add flow through addMergeTemplate.
            builder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, addMergeTemplate));
            builder.AddAttribute(57, "class", "btn btn-primary");
            builder.CloseElement();

            builder.OpenElement(58, "input");
            builder.AddAttribute(59, "type", "button");
            builder.AddAttribute(60, "style", "margin-top:10px");
            builder.AddAttribute(61, "value", Loc["Back"].Value);
            builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
            builder.AddAttribute(63, "class", "btn btn-primary");
            builder.CloseElement();

            builder.CloseElement();

            // The dialog sits outside the control-section div but inside the outer padded div.
            builder.OpenComponent<SfDialog>(64);
            builder.AddAttribute(65, "Width", "600px");
            builder.AddAttribute(66, "MinHeight", "500px");
            builder.AddAttribute(67, "AllowDragging", true);
            builder.AddAttribute(68, "IsModal", true);
            builder.AddAttribute(69, "ShowCloseIcon", true);
            builder.AddAttribute(70, "Visible", ShowEditDialog);
            // Updates ShowEditDialog when the dialog closes itself, for example through its close
            // icon. Without this, the field would stay true and the next render would show the
            // dialog again.
            builder.AddAttribute(71, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { ShowEditDialog = value; }));
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(73);
                dialogBuilder.AddAttribute(74, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(75, Loc["MergeTemplate"].Value);
                }));
                dialogBuilder.AddAttribute(76, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<MergeTemplateEditForm>(77);
                    // The form receives both the dialog and this page, so it can act on its host,
                    // for instance through CloseEditDialog.
                    contentBuilder.AddAttribute(78, "parentDialog", MergeTemplateEditDlg);
                    contentBuilder.AddAttribute(79, "mergeTemplateBrowseParent", this);
                    // Sets the field that addMergeTemplate and RecordClickHandler poll.
                    contentBuilder.AddComponentReferenceCapture(80, value => mergeTemplateEditForm = (MergeTemplateEditForm)value);
                    contentBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogEvents>(81);
                // RefreshGrid takes no arguments, so this factory overload ignores the close
                // event's data.
                dialogBuilder.AddAttribute(82, "OnClose", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeCloseEventArgs>(this, RefreshGrid));
                dialogBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(83, value => MergeTemplateEditDlg = (SfDialog)value);
            builder.CloseComponent();

            builder.CloseElement();

            // Gives the control section 20% side margins, narrowed to 10% on screens up to 768px
            // wide.
            builder.AddMarkupContent(84, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }

    }
}
