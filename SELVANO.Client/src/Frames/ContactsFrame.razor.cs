/*
 * Two Blazor components that build their markup by hand in BuildRenderTree instead of from Razor
 * templates. ContactsFrame shows a paged, sortable Syncfusion grid of contacts that it loads over
 * OData and scopes to ParentId through a custom query parameter. Its header has Refresh and Add
 * Contact buttons, and clicking a row saves the current URI to the app history and then opens that
 * contact's view page. DescriptionFrame shows ParentDescription in a read-only textarea and raises
 * DescriptionEdit so the parent can do the editing. In both components OnParametersSet runs before
 * each render pass and prepares the state that the render reads.
 */
using SELVANO.Client.Pages.Editors.CompanyViews;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json.Linq;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;

namespace SELVANO.Client.Pages.Frames;

/// <summary>
/// Grid frame for the contacts that belong to a parent record, with its own refresh and add
/// actions.
/// </summary>
public class ContactsFrame :ComponentBase
{
    [Inject]
    private IStringLocalizer<GlobalRes> Loc { get; set; }

    [Inject]
    private AppData appData { get; set; }

    [Inject]
    private HttpClient Http { get; set; }

    [Inject]
    private NavigationManager navigationManager { get; set; }

    [Parameter]
    public string ParentId { get; set; }

    [Parameter]
    public EventCallback<string> ParentIdChanged { get; set; }

    [Parameter]
    public string ParentType { get; set; }

    [Parameter]
    public string ParentDisplayName { get; set; }

    [Parameter]
    public EventCallback<string> ParentDisplayNameChanged { get; set; }

    /// <summary>
    /// Assigned by the component reference capture in BuildRenderTree, so it stays null until the
    /// first render has run and Refresh depends on that render.
    /// </summary>
    public SfGrid<Contact> Grid;


    [Parameter]
    public object ParentView { get; set; }

    /// <summary>
    /// Rebuilt in OnParametersSet and handed to the grid as its Query, so it always carries the
    /// current ParentId.
    /// </summary>
    public Query GridQuery { get; set; }


    /// <summary>
    /// Read by BuildGridContent to decide whether the SfDataManager is emitted; OnParametersSet
    /// sets it before each render.
    /// </summary>
    private bool IsInitialRender;




    /// <summary>
    /// Appends the OData path to BaseAddress by plain string concatenation, so BaseAddress must be
    /// set and must end with a slash for the path to join correctly. The $expand is what fills
    /// ManagerNavigation, which the Manager column reads.
    /// </summary>
    private string GetOdataAddress()
    {
        var apiAddress = Http.BaseAddress.AbsoluteUri + "odata/odcontacts/getcompanycontacts()?$expand=managernavigation";
        return apiAddress;
    }


    protected override void OnParametersSet()
    {
        // A new Query on every parameter set means that a changed ParentId rescopes the grid;
        // CompanyId goes out as an extra parameter with each data request.
        GridQuery = new Query().AddParams("CompanyId", ParentId);
        
        IsInitialRender = true;
    }

    /// <summary>
    /// The current URI is stored in the history before navigating so that a back action can return
    /// to this page; the ID comes from the clicked row's data object, not from the hidden column.
    /// </summary>
    public void RecordClickHandler(RecordClickEventArgs<Contact> args)
    {
        var ContactId = args.RowData.ID;
        appData.AddPageToHistory(navigationManager.Uri);
        navigationManager.NavigateTo("/contact/view/" + ContactId.ToString());
    }

    public async Task Refresh()
    {
        await Grid.Refresh();
    }

    /// <summary>
    /// Works only when ParentType is "company", in which case ParentView must be a CompanyView; for
    /// any other type the click does nothing.
    /// </summary>
    public void AddContact()
    {
        if (ParentType == "company")
        {
            (ParentView as CompanyView).AddContact();
        }
    }

    /// <summary>
    /// Maps toolbar item ids to actions; ids other than "refresh" and "add" are ignored.
    /// </summary>
    public async Task toolbarClicked(ClickEventArgs args)
    {
        switch (args.Item.Id)
        {
            case "refresh":
                await Refresh();
                break;
            case "add":

                AddContact();
                break;
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer's diff can match frames across renders;
    /// changing them or reusing one within this method breaks that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<JsInitializer>(0);
        builder.CloseComponent();

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "card-datatable table-responsive pt-0");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "id", "DataTables_Table_0_wrapper");
        builder.AddAttribute(5, "class", "dataTables_wrapper dt-bootstrap5 no-footer");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "card-header flex-column flex-md-row");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "dt-action-buttons text-end pt-3 pt-md-0");
        builder.AddAttribute(10, "style", "display:flex;justify-content:end;");

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "me-3");
        builder.OpenElement(13, "button");
        builder.AddAttribute(14, "class", "btn btn-outline-secondary");
        // Wrapping Refresh as a Func<Task> lets the event callback await the grid refresh before
        // it re-renders this component.
        builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(Refresh)));
        builder.AddMarkupContent(16, "<i class=\"me-2 mdi mdi-refresh\"></i> ");
        builder.AddContent(17, Loc["Refresh"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class");
        builder.OpenElement(20, "button");
        builder.AddAttribute(21, "class", "btn btn-outline-secondary");
        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new System.Action(AddContact)));
        builder.AddMarkupContent(23, "<i class=\"me-2 mdi mdi-plus-circle-outline\"></i> ");
        builder.AddContent(24, Loc["Add Contact"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "card-body");

        builder.OpenComponent<SfGrid<Contact>>(27);
        builder.AddAttribute(28, "ID", "GridContactsFrame");
        builder.AddAttribute(29, "AllowPaging", true);
        builder.AddAttribute(30, "RowHeight", 30d);
        builder.AddAttribute(31, "ClipMode", ClipMode.EllipsisWithTooltip);
        builder.AddAttribute(32, "AllowSorting", true);
        builder.AddAttribute(33, "Query", GridQuery);
        // The grid's child content is a delegate, so BuildGridContent runs inside the grid's own
        // render with its own sequence numbering starting at 0.
        builder.AddAttribute(34, "ChildContent", (RenderFragment)BuildGridContent);
        // This capture is the only place Grid gets its value.
        builder.AddComponentReferenceCapture(35, component => Grid = (SfGrid<Contact>)component);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildGridContent(RenderTreeBuilder builder)
    {
        // The data manager is added only while the flag is set, so on a render without it the grid
        // has no data source supplied here.
        if (IsInitialRender)
        {
            builder.OpenComponent<SfDataManager>(0);
            builder.AddAttribute(1, "Url", GetOdataAddress());
            // The ODataV4 adaptor turns the grid's paging, sorting and filtering into OData query
            // options against the URL above.
            builder.AddAttribute(2, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
            builder.CloseComponent();
        }

        builder.OpenComponent<GridPageSettings>(3);
        // With a page size of 10, each page request asks the service for at most 10 contacts.
        builder.AddAttribute(4, "PageSize", 10);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(5);
        builder.AddAttribute(6, "Type", FilterType.Menu);
        // Filtering is case-sensitive, so a filter for "smith" will not match "Smith".
        builder.AddAttribute(7, "EnableCaseSensitivity", true);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<Contact>>(8);
        builder.AddAttribute(9, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Contact>>(this, new Action<RecordClickEventArgs<Contact>>(RecordClickHandler)));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildGridColumns);
        builder.CloseComponent();
    }

    /// <summary>
    /// The ID column comes first and is hidden; it serves as the grid's row key. The seven visible,
    /// filterable columns follow, one per sequence number from 7 to 13.
    /// </summary>
    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", "ID");
        builder.AddAttribute(2, "HeaderText", "ID");
        builder.AddAttribute(3, "TextAlign", TextAlign.Left);
        builder.AddAttribute(4, "Width", "20");
        // The grid needs a primary key to identify rows even though the key is not shown.
        builder.AddAttribute(5, "IsPrimaryKey", true);
        builder.AddAttribute(6, "Visible", false);
        builder.CloseComponent();

        AddFilterableColumn(builder, 7, "FirstNames", Loc["First Names"].Value, "150");
        AddFilterableColumn(builder, 8, "LastNames", Loc["Last Names"].Value, "150");
        AddFilterableColumn(builder, 9, "Title", Loc["Title"].Value, "100");
        AddFilterableColumn(builder, 10, "PhoneMobile", Loc["PhoneMobile"].Value, "100");
        AddFilterableColumn(builder, 11, "PhoneDirect", Loc["PhoneDirect"].Value, "100");
        AddFilterableColumn(builder, 12, "Email1", Loc["Mail"].Value, "150");
        // A dotted path into the expanded navigation property; it works only because
        // GetOdataAddress requests the $expand.
        AddFilterableColumn(builder, 13, "ManagerNavigation.FullName", Loc["Manager"].Value, "150");
    }

    /// <summary>
    /// OpenRegion gives each call its own sequence space, so every call can reuse the inner numbers
    /// 0 to 6 while the caller's sequence number tells the columns apart.
    /// </summary>
    private static void AddFilterableColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, string width)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "HeaderText", headerText);
        builder.AddAttribute(3, "TextAlign", TextAlign.Left);
        builder.AddAttribute(4, "Width", width);
        builder.AddAttribute(5, "AllowFiltering", true);
        // Contains is the operator the filter menu starts with, so typing part of a value matches
        // anywhere in the field.
        builder.AddAttribute(6, "FilterSettings", new FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
        builder.CloseComponent();
        builder.CloseRegion();
    }
}



/// <summary>
/// Read-only view of a parent's description that passes editing back to the parent through a
/// callback.
/// </summary>
public class DescriptionFrame :ComponentBase
{
    [Inject]
    private IStringLocalizer<GlobalRes> Loc { get; set; }

    [Inject]
    private AppData appData { get; set; }

    [Inject]
    private HttpClient Http { get; set; }

    [Inject]
    private NavigationManager navigationManager { get; set; }

    [Parameter]
    public string ParentType { get; set; }

    [Parameter]
    public string ParentId { get; set; }

    [Parameter]
    public EventCallback<string> ParentIdChanged { get; set; }

    [Parameter]
    public string ParentDescription { get; set; }

    [Parameter]
    public EventCallback<string> ParentDescriptionChanged { get; set; }

    [Parameter]
    public EventCallback DescriptionEdit { get; set; }

    bool IsInitialRender { get; set; }

    protected override void OnParametersSet()
    {
        IsInitialRender = true;
    }


    Dictionary<string, object> htmlAttribute = new Dictionary<string, object>()
    {
       { "rows", "20" }
    };




    /// <summary>
    /// When the parent has not bound DescriptionEdit, InvokeAsync completes without doing anything.
    /// </summary>
    public async Task EditDescription()
    {
        await DescriptionEdit.InvokeAsync();
    }

    /// <summary>
    /// Only the "edit" item id triggers an action; every other id is ignored.
    /// </summary>
    public async Task toolbarClicked(ClickEventArgs args)
    {
        if (args.Item.Id == "edit")
        {
            await EditDescription();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<JsInitializer>(0);
        builder.CloseComponent();

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "table-responsive pt-0");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "dataTables_wrapper dt-bootstrap5 no-footer");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card-header flex-column flex-md-row");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "dt-action-buttons text-end pt-3 pt-md-0");
        builder.AddAttribute(9, "style", "display:flex;justify-content:end;");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class");
        builder.OpenElement(12, "button");
        builder.AddAttribute(13, "class", "btn btn-outline-secondary");
        builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(EditDescription)));
        builder.AddMarkupContent(15, "<i class=\"me-2 mdi mdi-pencil-outline\"></i> ");
        builder.AddContent(16, Loc["EditText"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "card-body");
        builder.OpenElement(19, "textarea");
        // Read-only, so users cannot type here and the text changes only through the parent's edit
        // flow.
        builder.AddAttribute(20, "readonly");
        builder.AddAttribute(21, "rows", "5");
        builder.AddAttribute(22, "class", "form-control");
        // The value attribute, the onchange binder and SetUpdatesAttributeName together reproduce
        // what @bind generates; the binder assigns only the local ParentDescription.
        builder.AddAttribute(23, "value", BindConverter.FormatValue(ParentDescription));
        builder.AddAttribute(24, "onchange", EventCallback.Factory.CreateBinder(this, new Action<string>(value => ParentDescription = value), ParentDescription));
        // This tells the renderer that the browser can change "value" itself, so the diff compares
        // against the live value and does not skip updates.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

}
