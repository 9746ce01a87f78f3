/*
 * A Blazor modal that loads one company by id, lets the user edit its basic and finance address
 * fields, and saves it back with a PUT. ShowEditor has to run first: it fetches the company, fills
 * the shared country cache that the country combo boxes read, and then opens the modal. OpenModal
 * and CloseModal switch the inline display and the "show" class in two timed steps so the fade
 * transition can play. The render tree is built by hand. TextField and CountryField return
 * fragments, and AddColumn wraps each one in a div inside its own region. When the user leaves Zip
 * or City with the other one empty, a lookup against the configured post-code service fills the
 * empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Editors.CompanyViews;

[Authorize(Roles = "User")]
public class CompanyBasicPopEdit : ComponentBase
{
    [Inject]
    private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
    [Inject]
    private NavigationManager navigationManager { get; set; }
    [Inject]
    AppData appData { get; set; }
    [Inject]
    private HttpClient Http { get; set; }
    // The post-code service's address (PostCodes:Address in wwwroot/appsettings.json).
    [Inject]
    private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }
    /// <summary>
    /// Starts as an empty Company so the EditForm has a model before ShowEditor replaces the whole
    /// object with the one fetched from the API.
    /// </summary>
    private Company company { get; set; } = new Company();

    /// <summary>
    /// True while the PUT is running; the footer shows a spinner in place of the Save text.
    /// </summary>
    private bool IsLoadingSave = false;
    [Parameter]
    public EventCallback DataChanged { get; set; }
    /// <summary>
    /// Set only by ShowEditor when it gets a non-empty id; ValidSubmit compares it with "" before
    /// saving.
    /// </summary>
    public String CompanyId { get; set; }


    /// <summary>
    /// Appended to the inline style after "display:", so the stored value carries its own trailing
    /// semicolon, as in "block;" or "none;".
    /// </summary>
    private string ModalDisplay { get; set; } = "none";
    /// <summary>
    /// Inserted between "modal" and "fade" in the class list; "show" is what makes the Bootstrap
    /// fade visible.
    /// </summary>
    private string ModalClass { get; set; } = "";
    private bool IsVisible { get; set; }

    /// <summary>
    /// With an empty id nothing is fetched, and the modal opens on whatever company is already
    /// loaded.
    /// </summary>
    public async Task ShowEditor(string id)
    {
        if (id != "")
        {
            CompanyId = id;
            // The tripled braces in the interpolated string produce literal braces, so id "abc"
            // requests "/api/Companies/{abc}".
            company = await Http.GetFromJsonAsync<Company>($"/api/Companies/{{{CompanyId}}}");
            // The country list lives in AppData and is fetched only while it is null, so later
            // openings reuse it; CountryField binds its combo boxes to this array.
            if (appData.CountryCache == null)
                appData.CountryCache = await Http.GetFromJsonAsync<Country[]>($"api/Countries");
        }
        await OpenModal();
        StateHasChanged();
    }

    /// <summary>
    /// EditForm calls this only after the DataAnnotationsValidator passes. It PUTs the bound
    /// company, raises DataChanged so the parent can refresh, and then closes the modal.
    /// </summary>
    protected async Task ValidSubmit()
    {

        // Set before the first await so the render at that await already shows the spinner.
        IsLoadingSave = true;
        if (CompanyId != "")
        {
            await Http.PutAsJsonAsync($"/api/Companies/{company.ID}", company);
            await DataChanged.InvokeAsync();
        }
        IsLoadingSave = false;
        await CloseModal();
        StateHasChanged();
    }

    /// <summary>
    /// Runs when the Zip input loses focus. It acts only when City is empty and Zip is not, so a
    /// city the user typed is never overwritten. For example, Zip "8000" with an empty City sends
    /// GET {PostCodes:Address}?nr=8000, and the navn of the first result becomes City. An empty
    /// result leaves City empty.
    /// </summary>
    protected async Task CitylookupAsync()
    {
        if (company.City == null || company.City == "")
        {
            if (company.Zip != null && company.Zip != "")
            {
                if (company.Zip != "")
                {
                    // The zip is escaped so spaces or '&' in the input cannot break the query
                    // string.
                    Zipcode[] test = await Http.GetFromJsonAsync<Zipcode[]>(Configuration["PostCodes:Address"] + "?nr=" + Uri.EscapeDataString(company.Zip));
                    if (test != null && test.Length > 0)
                        company.City = test[0].navn;
                }
                else
                {
                    company.City = "";
                }
                StateHasChanged();
            }
        }
    }
    /// <summary>
    /// Mirror of CitylookupAsync, run when City loses focus. With Zip empty, it queries "?q=" plus
    /// the escaped city and copies the first result's nr into Zip.
    /// </summary>
    protected async Task ZiplookupAsync()
    {
        if (company.Zip == null || company.Zip == "")
        {
            if (company.City != null && company.City != "")
            {
                if (company.City != "")
                {
                    Zipcode[] test = await Http.GetFromJsonAsync<Zipcode[]>(Configuration["PostCodes:Address"] + "?q=" + Uri.EscapeDataString(company.City));
                    if (test != null && test.Length > 0)
                        company.Zip = test[0].nr;
                }
                else
                {
                    company.Zip = "";
                }
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Closes without saving. Edits stay in the in-memory company because the inputs write straight
    /// into it, but a later ShowEditor with an id reloads it from the server.
    /// </summary>
    async Task cancel()
    {
        await CloseModal();
        StateHasChanged();
    }

    /// <summary>
    /// The element is made displayed and rendered first, then "show" is added 100 ms later. This
    /// gives the CSS fade a visible start state to animate from.
    /// </summary>
    public async Task OpenModal()
    {
        ModalDisplay = "block;";
        StateHasChanged();
        await Task.Delay(100);
        ModalClass = "show";
        StateHasChanged();
    }

    /// <summary>
    /// Reverse order of OpenModal: "show" is removed first, and display becomes none only after 250
    /// ms, leaving time for the fade-out.
    /// </summary>
    public async Task CloseModal()
    {
        ModalClass = "";
        await Task.Delay(250);
        ModalDisplay = "none;";
        StateHasChanged();
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match frames between renders; they
    /// must stay constant per position when markup is edited.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<style>\n    .modal-simple .btn-close {\n        top: 1rem;\n        right: 1rem;\n    }\n</style>\n\n");
        builder.OpenComponent<JsInitializer>(1);
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        // For example, ModalClass "show" renders class "modal show fade", and "" renders "modal
        // fade".
        builder.AddAttribute(3, "class", "modal " + ModalClass + " fade");
        builder.AddAttribute(4, "id", "addNewCCModal");
        builder.AddAttribute(5, "tabindex", "-1");
        builder.AddAttribute(6, "aria-hidden", "true");
        // Sets the Bootstrap modal width variable inline and appends ModalDisplay, giving
        // "display:none;" while the modal is closed.
        builder.AddAttribute(7, "style", "--bs-modal-width:1000px;display:" + ModalDisplay);

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "modal-dialog modal-dialog-centered1 modal-simple modal-add-new-cc");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "modal-content p-3 p-md-2");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "modal-header");
        builder.OpenElement(14, "h4");
        builder.AddAttribute(15, "class", "modal-title");
        builder.AddAttribute(16, "id", "backDropModalTitle");
        builder.AddContent(17, (string)Loc["Basic Information"]);
        builder.CloseElement();
        builder.OpenElement(18, "button");
        builder.AddAttribute(19, "type", "button");
        builder.AddAttribute(20, "class", "btn-close");
        // The header close button calls CloseModal directly, which renders on its own at the end.
        builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
        builder.AddAttribute(22, "aria-label", "Close");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "modal-body pb-0");
        builder.OpenComponent<EditForm>(25);
        builder.AddAttribute(26, "Model", company);
        builder.AddAttribute(27, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
        // The EditContext argument is ignored. BuildFormContent runs in its own fragment scope, so
        // its sequence numbers start again at 0.
        builder.AddAttribute(28, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(29, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n</style>");
    }

    /// <summary>
    /// The validator and summary come first so the data annotations on Company are enforced on
    /// submit. The body then lays out rows of columns: basic address, parent company, and a finance
    /// section ending in the Save and Cancel footer.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();
        builder.OpenComponent<ValidationSummary>(1);
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row mt-0");
        // Only Name gets an id, which ties its label's "for" attribute to the input; the other
        // text labels have no "for".
        AddColumn(builder, 4, "col-md-6 pb-4", TextField("Name", company.Name, value => company.Name = value, () => company.Name, id: "name"));
        AddColumn(builder, 5, "col-md-6 pb-4", TextField("Department", company.Department, value => company.Department = value, () => company.Department));
        AddColumn(builder, 6, "col-md-6 pb-4", TextField("Street", company.Street, value => company.Street = value, () => company.Street, rows: "4"));

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-md-6");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "row mt-0");
        // Leaving Zip triggers the city lookup and leaving City triggers the zip lookup; the
        // finance Zip and City below have no such hooks.
        AddColumn(builder, 11, "col-md-12 pb-4", TextField("Zip", company.Zip, value => company.Zip = value, () => company.Zip, onBlur: CitylookupAsync));
        AddColumn(builder, 12, "col-md-12 pb-4", TextField("City", company.City, value => company.City = value, () => company.City, onBlur: ZiplookupAsync));
        builder.CloseElement();
        builder.CloseElement();

        // Passing true puts the validation message above the label; the finance country passes
        // false and gets it below.
        AddColumn(builder, 13, "col-md-6 pb-4", CountryField("country", company.Country, value => company.Country = value, () => company.Country, true));

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-md-6 pb-4");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "form-floating form-floating-outline");
        // The picker shows the name from ParentCompanyNavigation, but its callback writes only
        // ParentCompany, so the navigation object keeps the old name until the company is
        // reloaded.
        builder.OpenComponent<CompanyPick>(18);
        builder.AddAttribute(19, "CompanyName", company.ParentCompanyNavigation?.Name);
        builder.AddAttribute(20, "LabelName", (string)Loc["Parent Company"]);
        builder.AddAttribute(21, "CompanyId", company.ParentCompany);
        builder.AddAttribute(22, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, (Action<Guid?>)(value => company.ParentCompany = value)));
        builder.CloseComponent();
        // AddValidationMessage uses both 23 and 24, so the next literal here is 25.
        AddValidationMessage<Guid?>(builder, 23, () => company.ParentCompany);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(25, "\n                    <hr class=\"mt-0\">\n                    ");

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "modal-header pt-0 px-0");
        builder.OpenElement(28, "h4");
        builder.AddAttribute(29, "class", "modal-title");
        builder.AddAttribute(30, "id", "backDropModalTitle");
        builder.AddContent(31, (string)Loc["Finance Department"]);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "modal-body pb-0 px-0");
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "row mt-0");
        AddColumn(builder, 36, "col-md-6 pb-4", TextField("Finance Department", company.FinanceDepartment, value => company.FinanceDepartment = value, () => company.FinanceDepartment));
        AddColumn(builder, 37, "col-md-6 pb-4", TextField("City", company.FinanceCity, value => company.FinanceCity = value, () => company.FinanceCity));
        AddColumn(builder, 38, "col-md-6 pb-4", TextField("Street", company.FinanceStreet, value => company.FinanceStreet = value, () => company.FinanceStreet, rows: "4"));

        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "col-md-6 pb-2");
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "row");
        AddColumn(builder, 43, "col-md-12 pb-4", TextField("Zip", company.FinanceZip, value => company.FinanceZip = value, () => company.FinanceZip));
        AddColumn(builder, 44, "col-md-12 pb-4", CountryField("countryf", company.FinanceCountry, value => company.FinanceCountry = value, () => company.FinanceCountry, false));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "modal-footer px-0");
        builder.OpenElement(47, "button");
        builder.AddAttribute(48, "type", "submit");
        builder.AddAttribute(49, "class", "btn btn-primary");
        // The button stays a submit button in both states; only its content switches between the
        // spinner and the localized Save text.
        if (IsLoadingSave)
        {
            builder.AddMarkupContent(50, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
        }
        else
        {
            builder.OpenElement(51, "div");
            builder.AddContent(52, (string)Loc["Save"]);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.OpenElement(53, "button");
        builder.AddAttribute(54, "type", "button");
        builder.AddAttribute(55, "class", "btn btn-outline-secondary");
        builder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
        builder.AddContent(57, (string)Loc["Cancel"]);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each column its own sequence space. The inner numbers 0–2 can therefore
    /// repeat across columns, while the outer sequence tells the columns apart.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, string cssClass, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.AddContent(2, content);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Takes two sequence numbers: the component uses sequence and its For attribute uses sequence
    /// + 1, so callers must leave that gap.
    /// </summary>
    private static void AddValidationMessage<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field)
    {
        builder.OpenComponent<ValidationMessage<T>>(sequence);
        builder.AddAttribute(sequence + 1, "For", field);
        builder.CloseComponent();
    }

    private RenderFragment TextField(string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression, string id = null, string rows = null, Func<Task> onBlur = null) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-floating form-floating-outline");
        if (rows != null)
        {
            // The textarea and text input use different sequence numbers (2 and 4), so a change of
            // type is treated as a different component and not as an update.
            builder.OpenComponent<InputTextArea>(2);
            builder.AddAttribute(3, "rows", rows);
        }
        else
        {
            builder.OpenComponent<InputText>(4);
        }
        if (id != null)
            builder.AddAttribute(5, "id", id);
        if (onBlur != null)
            builder.AddAttribute(6, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, onBlur));
        builder.AddAttribute(7, "class", "form-control");
        builder.AddAttribute(8, "placeholder", (string)Loc[label]);
        builder.AddAttribute(9, "Value", value);
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(11, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.OpenElement(12, "label");
        if (id != null)
            builder.AddAttribute(13, "for", id);
        builder.AddAttribute(14, "class", "control-label control-label-narrow");
        builder.AddContent(15, (string)Loc[label]);
        builder.CloseElement();
        AddValidationMessage(builder, 16, valueExpression);
        builder.CloseElement();
    };

    /// <summary>
    /// A Syncfusion combo box over the cached countries. It shows CountryName and stores the
    /// country's ID string in the bound property; autofill completes typed text from the list.
    /// </summary>
    private RenderFragment CountryField(string id, string value, Action<string> setValue, Expression<Func<string>> valueExpression, bool validationFirst) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-floating form-floating-outline");
        builder.OpenComponent<SfComboBox<string, Country>>(2);
        builder.AddAttribute(3, "id", id);
        builder.AddAttribute(4, "CssClass", "select2 form-select");
        builder.AddAttribute(5, "Placeholder", (string)Loc["Country"]);
        builder.AddAttribute(6, "PopupHeight", "230px");
        builder.AddAttribute(7, "Autofill", true);
        builder.AddAttribute(8, "DataSource", (IEnumerable<Country>)appData.CountryCache);
        builder.AddAttribute(9, "Value", value);
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(11, "ValueExpression", valueExpression);
        // ComboBoxFieldSettings maps each Country's CountryName to the shown text and its ID to
        // the value.
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(fieldBuilder =>
        {
            fieldBuilder.OpenComponent<ComboBoxFieldSettings>(0);
            fieldBuilder.AddAttribute(1, "Text", "CountryName");
            fieldBuilder.AddAttribute(2, "Value", "ID");
            fieldBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        // The two placements use different sequence numbers (13 and 19, each with the next number
        // for For), so each position keeps its own frame identity.
        if (validationFirst)
            AddValidationMessage(builder, 13, valueExpression);
        builder.OpenElement(15, "label");
        builder.AddAttribute(16, "for", id);
        builder.AddAttribute(17, "class", "control-label control-label-narrow");
        builder.AddContent(18, (string)Loc["Country"]);
        builder.CloseElement();
        if (!validationFirst)
            AddValidationMessage(builder, 19, valueExpression);
        builder.CloseElement();
    };
}
