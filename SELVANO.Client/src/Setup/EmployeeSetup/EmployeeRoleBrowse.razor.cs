/*
 * Shows employee roles in a sortable, paged grid and opens a modal dialog that hosts
 * EmployeeRoleEditForm for adding or editing one role. Roles are fetched from api/employeesroles
 * on initialization and again each time the dialog closes, so the grid shows whatever the form
 * saved or deleted. The add button and a row click both set ShowEditDialog, wait until the form
 * reference has been captured, then call SetEmployeeRole with an empty string for a new role or
 * the row's ID. The form calls CloseEditDialog back on this page, and that close triggers
 * RefreshGrid.
 */
using Blazored.LocalStorage;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using System.Reflection.Metadata;
using System.Net.Http.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Setup.EmployeeSetup
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/employeerole/browse")]
    public class EmployeeRoleBrowse : ComponentBase
    {
        /// <summary>
        /// Every visible caption is looked up through Loc, so each key used below needs an entry in
        /// the GlobalRes resources.
        /// </summary>
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData AppData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// Assigned by the component reference capture in BuildRenderTree, so it is null until the
        /// first render completes; RefreshGrid relies on that render having happened.
        /// </summary>
        private SfGrid<EmployeeRole> Grid { get; set; }
        /// <summary>
        /// Bound as the grid's DataSource; it is null while the initial request is pending, and
        /// RefreshGrid replaces the whole array rather than editing it.
        /// </summary>
        private EmployeeRole[] EmployeeRoles { get; set; }
        private string ApiAddress { get; set; }

        // *************  Edit Dialog for Employee Role  **********************
        private SfDialog EmployeeRoleEditDlg { get; set; }
        /// <summary>
        /// Set by the reference capture in the dialog body, so it stays null until that body has
        /// rendered; the add and record-click handlers poll on it for that reason.
        /// </summary>
        private EmployeeRoleEditForm EmployeeRoleEditForm { get; set; }
        /// <summary>
        /// Drives the dialog's Visible attribute and is written back through VisibleChanged, so it
        /// also turns false when the user closes with the close icon.
        /// </summary>
        public bool ShowEditDialog { get; set; } = false;

        // called by Cancel button in Edit dialog (above)
        public void CloseEditDialog()
        {
            // StateHasChanged re-renders with Visible false, which closes the dialog and fires its
            // OnClose event, which in turn runs RefreshGrid.
            ShowEditDialog = false;
            StateHasChanged();
        }

        // called by close event of Edit dialog, refreshes grid after add or edit
        protected async Task RefreshGrid()
        {
            EmployeeRoles = await (Http.GetFromJsonAsync<EmployeeRole[]>("api/employeesroles")); // this shouldn't be needed, but builtin grid refresh didn't work
            StateHasChanged();
            // Grid.Refresh runs after the re-render so the grid picks up the new array.
            await Grid.Refresh();
        }

        // event handler called when New Employee Role button clicked
        public async Task addEmployeeRole()
        {
            // The first await in the loop yields to the event dispatcher, which re-renders this
            // page with the dialog visible, so the form can be created and captured.
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);  // delay to allow time for EditForm component created, else gets NullReference error
            } while (EmployeeRoleEditForm == null);
            // An empty id tells the form to start a blank role, so it will POST instead of PUT on
            // save.
            await EmployeeRoleEditForm.SetEmployeeRole("");
        }

        // event handler called when grid record is clicked
        public async Task RecordClickHandler(Syncfusion.Blazor.Grids.RecordClickEventArgs<EmployeeRole> args)
        {
            // The row's ID becomes the form's EmployeeRoleId, e.g. ID 7 gives "7", which the form
            // then uses to build the URL api/employeesroles/7.
            int Id = args.RowData.ID;
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);  // delay to allow time for EditForm component created, else gets NullReference error
            } while (EmployeeRoleEditForm == null);
            await EmployeeRoleEditForm.SetEmployeeRole(Id.ToString());
        }

        // event handler for Back button
        public void Back()
        {
            NavigationManager.NavigateTo("setup", forceLoad: false);
        }

        /// <summary>
        /// The component first renders while this request is pending, with a null DataSource.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            EmployeeRoles = await (Http.GetFromJsonAsync<EmployeeRole[]>("api/employeesroles"));
        }

        // page layout: grid of roles, add and back buttons, edit dialog
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers passed to the builder mark source positions for render diffing;
            // keep each one unique and constant when adding or moving elements.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "control-section main-padded");
            builder.OpenElement(2, "h3");
            builder.AddContent(3, Loc["EmployeesRoles"].Value);
            builder.CloseElement();

            RenderFragment columns = columnBuilder =>
            {
                columnBuilder.OpenComponent<GridColumn>(16);
                columnBuilder.AddAttribute(17, "Field", "ID");
                columnBuilder.AddAttribute(18, "HeaderText", "ID");
                columnBuilder.AddAttribute(19, "TextAlign", TextAlign.Left);
                columnBuilder.AddAttribute(20, "Width", "20");
                columnBuilder.AddAttribute(21, "IsPrimaryKey", true);
                // The hidden ID column still marks the primary key the grid uses to identify rows.
                columnBuilder.AddAttribute(22, "Visible", false);
                columnBuilder.CloseComponent();

                columnBuilder.OpenComponent<GridColumn>(24);
                columnBuilder.AddAttribute(25, "Field", "RoleName");
                columnBuilder.AddAttribute(26, "HeaderText", Loc["RoleName"].Value);
                columnBuilder.AddAttribute(27, "TextAlign", TextAlign.Left);
                columnBuilder.AddAttribute(28, "Width", "100");
                columnBuilder.CloseComponent();
            };

            RenderFragment gridContent = gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEvents<EmployeeRole>>(11);
                // Row clicks are the only way to open an existing role for editing.
                gridBuilder.AddAttribute(12, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<EmployeeRole>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();
                gridBuilder.OpenComponent<GridColumns>(14);
                gridBuilder.AddAttribute(15, "ChildContent", columns);
                gridBuilder.CloseComponent();
            };

            builder.OpenComponent<SfGrid<EmployeeRole>>(5);
            builder.AddAttribute(6, "ID", "Grid");
            builder.AddAttribute(7, "DataSource", EmployeeRoles);
            builder.AddAttribute(8, "AllowPaging", true);
            builder.AddAttribute(9, "AllowSorting", true);
            builder.AddAttribute(10, "ChildContent", gridContent);
            builder.AddComponentReferenceCapture(29, value => Grid = (SfGrid<EmployeeRole>)value);
            builder.CloseComponent();

            builder.AddMarkupContent(30, "<br>");

            builder.OpenElement(31, "input");
            builder.AddAttribute(32, "type", "button");
            builder.AddAttribute(33, "style", "margin-top:10px");
            builder.AddAttribute(34, "value", Loc["AddEmployeeRole"].Value);
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create(this, addEmployeeRole));
            builder.AddAttribute(36, "class", "btn btn-primary");
            builder.CloseElement();

            builder.OpenElement(38, "input");
            builder.AddAttribute(39, "style", "margin-top:10px");
            builder.AddAttribute(40, "type", "button");
            builder.AddAttribute(41, "value", Loc["Back"].Value);
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create(this, Back));
            builder.AddAttribute(43, "class", "btn btn-primary");
            builder.CloseElement();
            // Closes the outer container div, so the dialog and the style block below render
            // outside it.
            builder.CloseElement();

            RenderFragment dialogHeader = headerBuilder =>
            {
                headerBuilder.AddContent(56, Loc["EmployeeRole"].Value);
            };

            RenderFragment dialogBody = bodyBuilder =>
            {
                bodyBuilder.OpenComponent<EmployeeRoleEditForm>(58);
                // Passes the dialog reference captured below; on the first render it has not been
                // assigned yet.
                bodyBuilder.AddAttribute(59, "parentDialog", EmployeeRoleEditDlg);
                // Gives the form this page so it can call CloseEditDialog after saving, deleting
                // or cancelling.
                bodyBuilder.AddAttribute(60, "EmployeeRoleBrowseParent", this);
                bodyBuilder.AddComponentReferenceCapture(61, value => EmployeeRoleEditForm = (EmployeeRoleEditForm)value);
                bodyBuilder.CloseComponent();
            };

            RenderFragment dialogContent = dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(54);
                dialogBuilder.AddAttribute(55, "Header", dialogHeader);
                dialogBuilder.AddAttribute(57, "Content", dialogBody);
                dialogBuilder.CloseComponent();
                dialogBuilder.OpenComponent<DialogEvents>(63);
                // Every close, whether from save, delete, cancel or the close icon, reloads the
                // roles.
                dialogBuilder.AddAttribute(64, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, RefreshGrid));
                dialogBuilder.CloseComponent();
            };

            builder.OpenComponent<SfDialog>(45);
            builder.AddAttribute(46, "Width", "450px");
            builder.AddAttribute(47, "MinHeight", "250px");
            builder.AddAttribute(48, "AllowDragging", true);
            builder.AddAttribute(49, "IsModal", true);
            builder.AddAttribute(50, "ShowCloseIcon", true);
            builder.AddAttribute(51, "Visible", ShowEditDialog);
            // Keeps ShowEditDialog in step when the dialog hides itself, so that setting it true
            // again reopens the dialog.
            builder.AddAttribute(52, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { ShowEditDialog = value; }));
            builder.AddAttribute(53, "ChildContent", dialogContent);
            builder.AddComponentReferenceCapture(65, value => EmployeeRoleEditDlg = (SfDialog)value);
            builder.CloseComponent();

            // Narrows the section margins on screens 768px wide or less.
            builder.AddMarkupContent(67, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }
    }
}
