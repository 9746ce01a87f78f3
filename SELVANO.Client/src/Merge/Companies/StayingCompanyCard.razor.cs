/*
 * Renders a card with an edit form for one Company and two grids of that company's contacts and
 * activities, with the whole render tree built in code. OnParametersSetAsync first fills the
 * shared country and relation caches on AppData if they are still null. It then loads the
 * company's contacts and activities over HTTP into the company object itself, setting a loaded
 * flag after each. BuildRenderTree lays out a heading, an EditForm whose content is
 * RenderFormFields, and two RenderGrid calls. Each field helper opens a region so it can number
 * its own frames from zero. Edits flow back through setter lambdas into the same Company instance
 * the parent passed in.
 */
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Spinner;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Microsoft.EntityFrameworkCore;
using Activity = SELVANO.Shared.Models.Activity;

namespace SELVANO.Client.Pages.Merge.Companies;

/// <summary>
/// The Company it edits is owned by the parent and changed in place, so field edits reach the
/// parent's object without StayingCompanyChanged being raised.
/// </summary>
public class StayingCompanyCard : ComponentBase
{
    [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }

    [Inject] private AppData appData { get; set; }

    [Inject] private HttpClient http { get; set; }

    private Company? stayingCompany;

    [Parameter]
    public Company StayingCompany
    {
        get => stayingCompany;
        set
        {
            // Blazor reassigns parameters each time the parent re-renders, so this check keeps an
            // unchanged value from raising StayingCompanyChanged again.
            if (stayingCompany == value) return;
            stayingCompany = value;
            StayingCompanyChanged.InvokeAsync(value);
        }
    }

    [Parameter]
    public EventCallback<Company> StayingCompanyChanged { get; set; }

    /// <summary>
    /// These flags drive the grids' spinners: each spinner stays visible until its list has been
    /// fetched.
    /// </summary>
    private bool ContactsLoaded { get; set; }
    private bool ActivitiesLoaded { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // Both caches live on the injected AppData, so a fetch happens only while the cache is
        // null; later cards reuse the arrays that fill the country and relation dropdowns.
        if (appData.CountryCache == null)
            appData.CountryCache = await http.GetFromJsonAsync<Country[]>($"api/Countries");
        if (appData.RelationsCache == null)
            appData.RelationsCache = await http.GetFromJsonAsync<Relation[]>($"api/Relations");

        // Contacts and activities are fetched again on every parameter set and stored on the
        // passed Company, so the parent's instance gains the lists too.
        StayingCompany.Contacts = await http.GetFromJsonAsync<List<Contact>>("api/contacts/CompanyContacts/{" + StayingCompany.ID.ToString() + "}");
        // ComponentBase re-renders when this method's task completes, and the grids then swap
        // their spinners for rows.
        ContactsLoaded = true;

        StayingCompany.Activities = await http.GetFromJsonAsync<List<Activity>>("api/activities/GetCompanyActivities/{" + StayingCompany.ID.ToString() + "}");
        ActivitiesLoaded = true;
    }

    /// <summary>
    /// The sequence numbers 0 to 12 are fixed per call site so the diff can match frames between
    /// renders; each helper gets one number and opens a region for its own numbering.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3 h-100");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-body");

        builder.OpenElement(4, "h6");
        builder.AddAttribute(5, "class", "card-title header-text");
        builder.OpenElement(6, "span");
        builder.AddContent(7, Loc["Staying company"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // Only the form fields sit inside the EditForm, so their ValidationMessage components
        // receive its cascaded EditContext; the grids below are outside it.
        builder.OpenComponent<EditForm>(8);
        builder.AddAttribute(9, "Model", StayingCompany);
        // The EditContext argument is ignored, because RenderFormFields reads StayingCompany
        // directly; the method group converts to a RenderFragment.
        builder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormFields));
        builder.CloseComponent();

        // Each (Field, Header) pair becomes one column, and Field must name a property of the item
        // type, here FirstNames and LastNames on Contact.
        RenderGrid(builder, 11, Loc["Persons"].Value, StayingCompany.Contacts, ContactsLoaded, Loc["Loading contacts..."].Value,
            ("FirstNames", Loc["First Names"].Value),
            ("LastNames", Loc["Last Names"].Value));

        RenderGrid(builder, 12, Loc["Activities"].Value, StayingCompany.Activities, ActivitiesLoaded, Loc["Loading activities..."].Value,
            ("Start", Loc["Start"].Value),
            ("Subject", Loc["Subject"].Value));

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderFormFields(RenderTreeBuilder builder)
    {
        // Each call passes the current value, a lambda that writes back into StayingCompany, and
        // an expression naming the same property, which the input and its ValidationMessage use to
        // identify the field.
        RenderFloatingTextField(builder, 0, Loc["CompanyName"].Value, StayingCompany.Name, value => StayingCompany.Name = value, () => StayingCompany.Name);
        RenderFloatingTextField(builder, 1, Loc["Street"].Value, StayingCompany.Street, value => StayingCompany.Street = value, () => StayingCompany.Street);
        RenderFloatingTextField(builder, 2, Loc["Zip"].Value, StayingCompany.Zip, value => StayingCompany.Zip = value, () => StayingCompany.Zip);
        RenderFloatingTextField(builder, 3, Loc["City"].Value, StayingCompany.City, value => StayingCompany.City = value, () => StayingCompany.City);
        RenderTextField(builder, 4, Loc["State"].Value, InputType.Text, StayingCompany.State, value => StayingCompany.State = value, () => StayingCompany.State);
        // Select fields take an options fragment as child content; TValue is inferred from the
        // property type, so Country and both relations share one helper.
        RenderSelectField(builder, 5, Loc["Country"].Value, StayingCompany.Country, value => StayingCompany.Country = value, () => StayingCompany.Country, CountryOptions);
        RenderTextField(builder, 6, Loc["Phone"].Value, InputType.Tel, StayingCompany.Phone, value => StayingCompany.Phone = value, () => StayingCompany.Phone);
        RenderTextField(builder, 7, Loc["VAT"].Value, InputType.Text, StayingCompany.VAT, value => StayingCompany.VAT = value, () => StayingCompany.VAT);
        RenderSelectField(builder, 8, Loc["PrimRelation"].Value, StayingCompany.RelationPrim, value => StayingCompany.RelationPrim = value, () => StayingCompany.RelationPrim, RelationOptions);
        RenderSelectField(builder, 9, Loc["SecRelation"].Value, StayingCompany.RelationSec, value => StayingCompany.RelationSec = value, () => StayingCompany.RelationSec, RelationOptions);
        RenderEmployeeField(builder, 10);
    }

    /// <summary>
    /// A new fragment is built on each access and reads the cache at render time. The leading blank
    /// option gives the select an empty choice, and a null cache yields only that entry.
    /// </summary>
    private RenderFragment CountryOptions => builder =>
    {
        builder.AddMarkupContent(0, "<option value></option>");
        if (appData.CountryCache != null)
        {
            foreach (var country in appData.CountryCache)
            {
                // Every option reuses sequences 1 to 3 inside the loop, the usual pattern for
                // repeated content; each value is a country ID and each label a country name.
                builder.OpenElement(1, "option");
                builder.AddAttribute(2, "value", country.ID);
                builder.AddContent(3, country.CountryName);
                builder.CloseElement();
            }
        }
    };

    private RenderFragment RelationOptions => builder =>
    {
        builder.AddMarkupContent(0, "<option value></option>");
        if (appData.RelationsCache != null)
        {
            // The structure matches CountryOptions, with relation Id as the value and Name as the
            // label.
            foreach (var relation in appData.RelationsCache)
            {
                builder.OpenElement(1, "option");
                builder.AddAttribute(2, "value", relation.Id);
                builder.AddContent(3, relation.Name);
                builder.CloseElement();
            }
        }
    };

    /// <summary>
    /// The region scopes the sequence numbers inside it, so this helper can use 0 to 2 wherever and
    /// however often it is called.
    /// </summary>
    private static void RenderLabel(RenderTreeBuilder builder, int sequence, string label)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "text-muted field-text");
        builder.AddContent(2, label);
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderTextBox(RenderTreeBuilder builder, int sequence, InputType type, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SfTextBox>(0);
        builder.AddAttribute(1, "Type", type);
        builder.AddAttribute(2, "CssClass", "form-control");
        builder.AddAttribute(3, "Value", value);
        builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(5, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The method is generic so any field type can show its messages. For must point at the same
    /// property as the input's ValueExpression, otherwise the messages shown belong to a different
    /// field.
    /// </summary>
    private static void RenderValidation<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<ValidationMessage<TValue>>(0);
        builder.AddAttribute(1, "For", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Unlike RenderTextField, the label goes inside the floating div and the box is always plain
    /// text, as used for name, street, zip and city.
    /// </summary>
    private void RenderFloatingTextField(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "card-text");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "form-floating form-floating-outline");
        RenderLabel(builder, 4, label);
        RenderTextBox(builder, 5, InputType.Text, value, setValue, valueExpression);
        RenderValidation(builder, 6, valueExpression);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The label comes before the floating div, and the caller picks the input type, for example
    /// InputType.Tel for the phone.
    /// </summary>
    private void RenderTextField(RenderTreeBuilder builder, int sequence, string label, InputType type, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "card-text");
        RenderLabel(builder, 2, label);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "form-floating form-floating-outline");
        RenderTextBox(builder, 5, type, value, setValue, valueExpression);
        RenderValidation(builder, 6, valueExpression);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// InputSelect converts the chosen option's string value back to TValue before setValue runs;
    /// the validation message follows at sequence 11.
    /// </summary>
    private void RenderSelectField<TValue>(RenderTreeBuilder builder, int sequence, string label, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, RenderFragment options)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "card-text");
        RenderLabel(builder, 2, label);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "form-floating form-floating-outline");
        builder.OpenComponent<InputSelect<TValue>>(5);
        builder.AddAttribute(6, "class", "select2 form-select");
        builder.AddAttribute(7, "Value", value);
        builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
        builder.AddAttribute(9, "ValueExpression", valueExpression);
        builder.AddAttribute(10, "ChildContent", options);
        builder.CloseComponent();
        RenderValidation(builder, 11, valueExpression);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The picker gets the current KAM id, plus a display name from KAMNavigation that is null when
    /// that navigation is null; a new pick writes only the Guid? id back.
    /// </summary>
    private void RenderEmployeeField(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "card-text");
        RenderLabel(builder, 2, Loc["KAM"].Value);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "form-floating form-floating-outline");
        builder.OpenComponent<EmployeePick>(5);
        builder.AddAttribute(6, "LabelName", Loc["KAM"].Value);
        builder.AddAttribute(7, "EmployeeFullName", StayingCompany.KAMNavigation?.FullName);
        builder.AddAttribute(8, "EmployeeId", StayingCompany.KAM);
        builder.AddAttribute(9, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, value => StayingCompany.KAM = value));
        builder.CloseComponent();
        RenderValidation(builder, 10, () => StayingCompany.KAM);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The spinner sits inside the grid's child content, and the column loop reuses sequences 11 to
    /// 13 for every column, as repeated content does.
    /// </summary>
    private void RenderGrid<TItem>(RenderTreeBuilder builder, int sequence, string label, IEnumerable<TItem> dataSource, bool loaded, string loadingText, params (string Field, string Header)[] columns)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "card-text");
        RenderLabel(builder, 2, label);
        builder.OpenComponent<SfGrid<TItem>>(3);
        builder.AddAttribute(4, "DataSource", dataSource);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<SfSpinner>(6);
            // For example, ContactsLoaded is false on the first render, so the spinner shows its
            // loading label; once the flag is true the spinner hides.
            gridBuilder.AddAttribute(7, "Visible", !loaded);
            gridBuilder.AddAttribute(8, "Label", loadingText);
            gridBuilder.CloseComponent();
            gridBuilder.OpenComponent<GridColumns>(9);
            gridBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(columnsBuilder =>
            {
                foreach (var (field, header) in columns)
                {
                    columnsBuilder.OpenComponent<GridColumn>(11);
                    columnsBuilder.AddAttribute(12, "Field", field);
                    columnsBuilder.AddAttribute(13, "HeaderText", header);
                    columnsBuilder.CloseComponent();
                }
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
