/*
 * Shows a modal Syncfusion dialog listing relations from an OData v4 endpoint in a paged grid
 * sorted by name, and reports the clicked row's Id to the parent. The parent opens it by calling
 * Show on a component reference. ShowPickDialog is the one visibility flag: Show, the dialog's
 * VisibleChanged callback, the Close button and the record-click handler all read or write it. The
 * render tree is built by hand in BuildRenderTree, with nested RenderFragments for the dialog,
 * grid, data manager, sort settings and columns.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Selectors;

/// <summary>
/// Blazor assigns the [Inject] properties after construction, so they are null in the constructor.
/// </summary>
public class RelationPick : ComponentBase
{
    /// <summary>
    /// Localized texts for the shared GlobalRes resources.
    /// </summary>
    [Inject]
    private IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject]
    private HttpClient Http { get; set; }
    [Inject]
    private AppData appData { get; set; }

    /// <summary>
    /// Receives the picked relation's Id.
    /// </summary>
    [Parameter]
    public EventCallback<Guid?> DataChanged { get; set; }

    /// <summary>
    /// Bound to the dialog's Visible attribute on every render. Handlers that clear it don't call
    /// StateHasChanged because callbacks created with this as receiver re-render the component
    /// after they run.
    /// </summary>
    public bool ShowPickDialog { get; set; } = false;

    /// <summary>
    /// Called by the parent through a component reference, so a re-render is requested explicitly.
    /// </summary>
    public void Show()
    {
        ShowPickDialog = true;
        StateHasChanged();
    }

    private string GetOdataAddress(string path)
    {
        // With a base address whose path is "/", AbsoluteUri ends in a slash, so "odrelations"
        // yields base + "odata/odrelations". A null BaseAddress throws here during rendering.
        return Http.BaseAddress.AbsoluteUri + "odata/" + path;
    }

    private async Task RecordClickHandler(RecordClickEventArgs<Relation> args)
    {
        // The parent's callback is awaited before the dialog closes, so the parent handles the Id
        // while the dialog is still open.
        await DataChanged.InvokeAsync(args.RowData.Id);
        ShowPickDialog = false;
    }

    /// <summary>
    /// Sequence numbers are fixed literals that must stay unique and increasing within each
    /// builder, so the diff can match frames between renders; new elements need fresh numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDialog>(0);
        builder.AddAttribute(1, "Width", "500px");
        builder.AddAttribute(2, "AllowDragging", true);
        builder.AddAttribute(3, "IsModal", true);
        builder.AddAttribute(4, "Visible", ShowPickDialog);
        // Keeps the flag in step when the dialog changes its own visibility, so the next render
        // doesn't pass a stale value back to it.
        builder.AddAttribute(5, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { ShowPickDialog = value; }));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogTemplates>(7);
            dialog.AddAttribute(8, "Header", (RenderFragment)(header => header.AddContent(9, (string)Loc["Select a relation"])));
            dialog.AddAttribute(10, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<SfGrid<Relation>>(11);
                content.AddAttribute(12, "ID", "GridRelationPick");
                content.AddAttribute(13, "AllowPaging", true);
                content.AddAttribute(14, "AllowSorting", true);
                content.AddAttribute(15, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<SfDataManager>(16);
                    // The URL is rebuilt from the HttpClient base address on each render.
                    grid.AddAttribute(17, "Url", GetOdataAddress("odrelations"));
                    // The OData v4 adaptor turns the grid's paging and sorting into query options,
                    // so the server pages and sorts the data.
                    grid.AddAttribute(18, "Adaptor", Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();

                    grid.OpenComponent<GridPageSettings>(19);
                    grid.AddAttribute(20, "PageSize", 10);
                    grid.CloseComponent();

                    grid.OpenComponent<GridEvents<Relation>>(21);
                    grid.AddAttribute(22, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Relation>>(this, RecordClickHandler));
                    grid.CloseComponent();

                    grid.OpenComponent<GridSortSettings>(23);
                    grid.AddAttribute(24, "ChildContent", (RenderFragment)(sort =>
                    {
                        sort.OpenComponent<GridSortColumns>(25);
                        sort.AddAttribute(26, "ChildContent", (RenderFragment)(sortColumns =>
                        {
                            sortColumns.OpenComponent<GridSortColumn>(27);
                            // Initial sort is by Name ascending, and the field string must match a
                            // Relation property name.
                            sortColumns.AddAttribute(28, "Field", "Name");
                            sortColumns.AddAttribute(29, "Direction", Syncfusion.Blazor.Grids.SortDirection.Ascending);
                            sortColumns.CloseComponent();
                        }));
                        sort.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<GridColumns>(30);
                    grid.AddAttribute(31, "ChildContent", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(32);
                        columns.AddAttribute(33, "Field", "Id");
                        columns.AddAttribute(34, "HeaderText", "ID");
                        // The hidden Id column is the grid's primary key, so rows are identified
                        // by Id even though it isn't shown.
                        columns.AddAttribute(35, "IsPrimaryKey", true);
                        columns.AddAttribute(36, "Visible", false);
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(37);
                        columns.AddAttribute(38, "Field", "Name");
                        columns.AddAttribute(39, "HeaderText", (string)Loc["Relation"]);
                        columns.AddAttribute(40, "TextAlign", TextAlign.Left);
                        columns.AddAttribute(41, "Width", "200");
                        columns.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<SfButton>(42);
                // Closing here only clears the flag and never invokes DataChanged, so the parent
                // receives nothing when the user cancels.
                content.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShowPickDialog = false; }));
                content.AddAttribute(44, "ChildContent", (RenderFragment)(button => button.AddContent(45, (string)Loc["Close"])));
                content.CloseComponent();
            }));
            dialog.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
