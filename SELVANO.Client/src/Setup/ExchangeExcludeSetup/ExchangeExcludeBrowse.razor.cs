/*
 * Shows the exclusion entries fetched from api/exchangeexclude in a paged, sortable grid, and
 * hosts an edit form inside a modal dialog. The list is loaded once in OnInitializedAsync.
 * Clicking a row or the add button sets ShowEditDialog, waits until a render has captured the form
 * reference, and then calls SetExchangeExclude with either the row ID or an empty string. Any
 * close of the dialog fires OnClose, which runs RefreshGrid to fetch the list again and redraw the
 * grid. The form receives the dialog reference and this page as parameters, and CloseEditDialog is
 * public so it can hide the dialog from outside.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.ExchangeExcludeSetup;

/// <summary>
/// Only users in the Admin or Config role can open the page at /setup/exchangeexclude.
/// </summary>
[Authorize(Roles = "Admin,Config")]
[Route("/setup/exchangeexclude")]
public class ExchangeExcludeBrowse : ComponentBase
{
    [Inject] IStringLocalizer<GlobalRes> Loc { get; set; } = default!;
    [Inject] private AppData AppData { get; set; } = default!;
    [Inject] private NavigationManager navigationManager { get; set; }
    [Inject] private HttpClient Http { get; set; } = default!;


    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it stays null until the grid has
    /// rendered once; RefreshGrid relies on that render having happened.
    /// </summary>
    SfGrid<SyncKillList> Grid;
    /// <summary>
    /// Bound as the grid's DataSource and replaced with a new array on each fetch.
    /// </summary>
    SyncKillList[] syncKillLists;
    SfDialog ExchangeExcludeEditDlg;
    /// <summary>
    /// Captured only when the dialog renders its content, so it stays null until then; both polling
    /// loops wait on this.
    /// </summary>
    ExchangeExcludeEditForm ExchangeExcludeEditForm;
    /// <summary>
    /// Drives the dialog's Visible attribute, and VisibleChanged writes it back when the dialog
    /// closes itself.
    /// </summary>
    public bool ShowEditDialog = false;

    public void CloseEditDialog()
    {
        ShowEditDialog = false;
        // A re-render is needed so that the dialog receives Visible = false.
        StateHasChanged();
    }
    /// <summary>
    /// StateHasChanged hands the new array to the grid as its DataSource before Grid.Refresh
    /// redraws the rows.
    /// </summary>
    protected async Task RefreshGrid()
    {

        syncKillLists = await Http.GetFromJsonAsync<SyncKillList[]>("api/exchangeexclude");
        StateHasChanged();

        await Grid.Refresh();

    }
    public async Task addExchangeExclude()
    {
        ShowEditDialog = true;
        // The first Delay yields, which lets the event-callback render run so the dialog and form
        // can be created; the loop re-checks every 200 ms until the reference is set.
        do
        {
            await Task.Delay(200);
        } while (ExchangeExcludeEditForm == null);
        // An empty string is passed where the row handler passes a record ID.
        await ExchangeExcludeEditForm.SetExchangeExclude("");
    }
    public void Back()
    {
        navigationManager.NavigateTo("setup");
    }
    public async Task RecordClickHandler(RecordClickEventArgs<SyncKillList> args)
    {
        // ID of the clicked row, which is sent to the form as a string.
        var Id = args.RowData.ID;
        ShowEditDialog = true;
        do
        {
            await Task.Delay(200);
        } while (ExchangeExcludeEditForm == null);
        await ExchangeExcludeEditForm.SetExchangeExclude(Id.ToString());
    }

    protected override async Task OnInitializedAsync()
    {
      // GetFromJsonAsync throws on a non-success status; until this completes, the grid renders
      // with a null DataSource.
      syncKillLists = await Http.GetFromJsonAsync<SyncKillList[]>("api/exchangeexclude");
    }

    /// <summary>
    /// Hand-written render tree: each sequence number must stay fixed to its code position and rise
    /// through the method, because the diff matches nodes by these numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "control-section main-padded");
        builder.OpenElement(2, "h3");
        builder.AddContent(3, (string)Loc["Maintain e-mails excluded from ExchangeSync"]);
        builder.CloseElement();
        builder.AddMarkupContent(4, "\n    <br>\n        ");
        // The localized value is cast to MarkupString, so any HTML it contains is rendered as
        // markup, not encoded text.
        builder.AddContent(5, (MarkupString)Loc["FDD14AC5-A7EB-4A54-AF19-7EF9F1F96B75"].ToString());
        builder.AddMarkupContent(6, "\n    <br>\n    ");
        builder.OpenComponent<SfGrid<SyncKillList>>(7);
        builder.AddAttribute(8, "ID", "Grid");
        builder.AddAttribute(9, "DataSource", syncKillLists);
        builder.AddAttribute(10, "AllowPaging", true);
        builder.AddAttribute(11, "AllowSorting", true);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<GridEvents<SyncKillList>>(13);
            content.AddAttribute(14, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<SyncKillList>>(this, RecordClickHandler));
            content.CloseComponent();
            content.AddMarkupContent(15, "\n        ");
            content.OpenComponent<GridColumns>(16);
            content.AddAttribute(17, "ChildContent", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(18);
                columns.AddAttribute(19, "Field", "ID");
                columns.AddAttribute(20, "HeaderText", "ID");
                columns.AddAttribute(21, "TextAlign", TextAlign.Left);
                columns.AddAttribute(22, "Width", "20");
                // The ID column is hidden but is still the grid's primary key.
                columns.AddAttribute(23, "IsPrimaryKey", true);
                columns.AddAttribute(24, "Visible", false);
                columns.CloseComponent();
                columns.AddMarkupContent(25, "\n            ");
                columns.OpenComponent<GridColumn>(26);
                columns.AddAttribute(27, "Field", "Mail");
                columns.AddAttribute(28, "HeaderText", (string)Loc["email"]);
                columns.AddAttribute(29, "TextAlign", TextAlign.Left);
                columns.AddAttribute(30, "Width", "100");
                columns.CloseComponent();
                columns.AddMarkupContent(31, "\n            ");
                columns.OpenComponent<GridColumn>(32);
                columns.AddAttribute(33, "Field", "Comment");
                columns.AddAttribute(34, "HeaderText", (string)Loc["Comment"]);
                columns.AddAttribute(35, "TextAlign", TextAlign.Left);
                columns.AddAttribute(36, "Width", "200");
                columns.CloseComponent();
            }));
            content.CloseComponent();
        }));
        // Stores the rendered grid in Grid so RefreshGrid can call Refresh on it.
        builder.AddComponentReferenceCapture(37, value => Grid = (SfGrid<SyncKillList>)value);
        builder.CloseComponent();
        builder.AddMarkupContent(38, "\n    <br>\n    ");
        builder.OpenElement(39, "input");
        builder.AddAttribute(40, "style", "margin-top:10px");
        builder.AddAttribute(41, "type", "button");
        builder.AddAttribute(42, "value", (string)Loc["Add e-mail"]);
        builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, addExchangeExclude));
        builder.AddAttribute(44, "class", "btn btn-primary");
        builder.CloseElement();
        builder.AddMarkupContent(45, "\n    ");
        builder.OpenElement(46, "input");
        builder.AddAttribute(47, "style", "margin-top:10px");
        builder.AddAttribute(48, "type", "button");
        builder.AddAttribute(49, "value", (string)Loc["Back"]);
        builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
        builder.AddAttribute(51, "class", "btn btn-primary");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(52, "\n\n");
        builder.OpenComponent<SfDialog>(53);
        builder.AddAttribute(54, "Width", "450px");
        builder.AddAttribute(55, "MinHeight", "250px");
        builder.AddAttribute(56, "AllowDragging", true);
        builder.AddAttribute(57, "IsModal", true);
        builder.AddAttribute(58, "ShowCloseIcon", true);
        builder.AddAttribute(59, "Visible", ShowEditDialog);
        // Keeps ShowEditDialog in step when the close icon hides the dialog, so the next open sees
        // the flag change.
        builder.AddAttribute(60, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { ShowEditDialog = value; }));
        builder.AddAttribute(61, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DialogTemplates>(62);
            content.AddAttribute(63, "Header", (RenderFragment)(header => header.AddContent(64, (string)Loc["ExcludeAdd E-mail"])));
            content.AddAttribute(65, "Content", (RenderFragment)(body =>
            {
                body.OpenComponent<ExchangeExcludeEditForm>(66);
                // The form gets the dialog reference and this page, so it can act on both.
                body.AddAttribute(67, "parentDialog", ExchangeExcludeEditDlg);
                body.AddAttribute(68, "ExchangeExcludeParent", this);
                body.AddComponentReferenceCapture(69, value => ExchangeExcludeEditForm = (ExchangeExcludeEditForm)value);
                body.CloseComponent();
            }));
            content.CloseComponent();
            content.AddMarkupContent(70, "\n    ");
            content.OpenComponent<DialogEvents>(71);
            // Every close reloads the list, whether or not anything was saved.
            content.AddAttribute(72, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, RefreshGrid));
            content.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(73, value => ExchangeExcludeEditDlg = (SfDialog)value);
        builder.CloseComponent();
        builder.AddMarkupContent(74, "\n\n");
        // Page-level style that narrows the side margins from 20% to 10% on screens 768px wide or
        // less.
        builder.AddMarkupContent(75, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
    }
}
