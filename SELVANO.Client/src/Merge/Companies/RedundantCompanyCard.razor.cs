/*
 * Renders one card of a company merge screen, showing the company that will be dropped, with a
 * swap button on each field that exchanges that field's value with the company that stays. Both
 * companies come in as two-way bound parameters. Each swap changes both objects in place and then
 * raises both change callbacks so the parent sees the new values. Whenever parameters are set, the
 * component fills the shared country and relation caches in AppData if they are still null, then
 * loads the dropped company's contacts and activities and sets the flags that hide the grid
 * spinners. The markup is built by hand in BuildRenderTree. Repeated pieces are emitted as render
 * regions so their sequence numbers can restart at zero.
 */
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Spinner;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Merge.Companies
{
    public class RedundantCompanyCard : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private AppData appData { get; set; }
        [Inject]
        private HttpClient http { get; set; }

        /// <summary>
        /// Backing field for RedundantCompany. The parent's object is held directly, so edits made
        /// here change the parent's instance.
        /// </summary>
        private Company redundantCompany;

        [Parameter]
        public Company RedundantCompany
        {
            get => redundantCompany;
            set
            {
                // The parent re-assigns the bound object on each of its renders. Returning early
                // when the value is equal stops the callback from firing again for the object it
                // already has.
                if (redundantCompany == value)
                {
                    return;
                }

                redundantCompany = value;
                // The returned task is not awaited, so the setter returns before the parent has
                // handled the change.
                RedundantCompanyChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<Company> RedundantCompanyChanged { get; set; }

        /// <summary>
        /// Backing field for StayingCompany. Its setter follows the same early-return and notify
        /// rule as RedundantCompany.
        /// </summary>
        private Company stayingCompany;

        [Parameter]
        public Company StayingCompany
        {
            get => stayingCompany;
            set
            {
                if (stayingCompany == value)
                {
                    return;
                }

                stayingCompany = value;
                StayingCompanyChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<Company> StayingCompanyChanged { get; set; }

        /// <summary>
        /// Both flags start false and are set to true once the matching fetch in
        /// OnParametersSetAsync has finished. RenderGrid reads them to hide its spinner.
        /// </summary>
        private bool ContactsLoaded { get; set; }
        private bool ActivitiesLoaded { get; set; }

        /// <summary>
        /// Exchanges the Name values of the two companies. If the dropped company is "A" and the
        /// staying one is "B", afterwards they read "B" and "A". Both objects must be non-null. The
        /// callbacks are awaited in a fixed order, dropped company first, then staying company. All
        /// the other Swap methods follow this same pattern.
        /// </summary>
        private async Task SwapNames()
        {
            var swap = RedundantCompany.Name;
            RedundantCompany.Name = StayingCompany.Name;
            StayingCompany.Name = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        private async Task SwapStreets()
        {
            var swap = RedundantCompany.Street;
            RedundantCompany.Street = StayingCompany.Street;
            StayingCompany.Street = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        private async Task SwapZip()
        {
            var swap = RedundantCompany.Zip;
            RedundantCompany.Zip = StayingCompany.Zip;
            StayingCompany.Zip = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        private async Task SwapCity()
        {
            var swap = RedundantCompany.City;
            RedundantCompany.City = StayingCompany.City;
            StayingCompany.City = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        private async Task SwapState()
        {
            var swap = RedundantCompany.State;
            RedundantCompany.State = StayingCompany.State;
            StayingCompany.State = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        private async Task SwapCountry()
        {
            var swap = RedundantCompany.Country;
            RedundantCompany.Country = StayingCompany.Country;
            StayingCompany.Country = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        private async Task SwapPhone()
        {
            var swap = RedundantCompany.Phone;
            RedundantCompany.Phone = StayingCompany.Phone;
            StayingCompany.Phone = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        private async Task SwapVAT()
        {
            var swap = RedundantCompany.VAT;
            RedundantCompany.VAT = StayingCompany.VAT;
            StayingCompany.VAT = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        /// <summary>
        /// Swaps the primary relation values. In the UI these are the relation Id values offered by
        /// RelationOptions.
        /// </summary>
        private async Task SwapPrimRel()
        {
            var swap = RedundantCompany.RelationPrim;

            RedundantCompany.RelationPrim = StayingCompany.RelationPrim;
            StayingCompany.RelationPrim = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        private async Task SwapSecRel()
        {
            var swap = RedundantCompany.RelationSec;

            RedundantCompany.RelationSec = StayingCompany.RelationSec;
            StayingCompany.RelationSec = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        /// <summary>
        /// Swaps the KAM values, which are the Guid? employee ids set through KamField. Only the id
        /// is exchanged here.
        /// </summary>
        private async Task SwapKAM()
        {
            var swap = RedundantCompany.KAM;

            RedundantCompany.KAM = StayingCompany.KAM;
            StayingCompany.KAM = swap;

            await RedundantCompanyChanged.InvokeAsync(RedundantCompany);
            await StayingCompanyChanged.InvokeAsync(StayingCompany);
        }

        /// <summary>
        /// Runs after every parameter update, so contacts and activities are fetched again each
        /// time. The country and relation lists are fetched only while their cache is null.
        /// GetFromJsonAsync throws on a failed status, and in that case the matching loaded flag is
        /// not set. The flags are only ever set to true here, never reset.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (appData.CountryCache == null)
            {
                appData.CountryCache = await http.GetFromJsonAsync<Country[]>("api/Countries");
            }

            if (appData.RelationsCache == null)
            {
                appData.RelationsCache = await http.GetFromJsonAsync<Relation[]>("api/Relations");
            }

            // The braces are sent as literal characters in the path. For ID 42 the request goes to
            // "api/contacts/CompanyContacts/{42}". The result is stored on the company object
            // itself, so the parent's instance also holds it.
            RedundantCompany.Contacts = await http.GetFromJsonAsync<List<Contact>>("api/contacts/CompanyContacts/{" + RedundantCompany.ID + "}");
            ContactsLoaded = true;

            RedundantCompany.Activities = await http.GetFromJsonAsync<List<Activity>>("api/activities/GetCompanyActivities/{" + RedundantCompany.ID + "}");
            ActivitiesLoaded = true;
        }

        /// <summary>
        /// Sequence numbers are fixed literals so that Blazor's diff can match elements between
        /// renders. The element opened at sequence 0 and the one opened at 2 are closed together at
        /// the end.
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
            builder.AddContent(7, Loc["Redundant company"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<EditForm>(8);
            builder.AddAttribute(9, "Model", RedundantCompany);
            // The EditContext argument is not used. The fragment reads RedundantCompany again on
            // every render, so the fields always show the current values.
            builder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => fieldsBuilder =>
            {
                // Row indices 0 to 10 are the region sequence numbers inside this fragment. Typing
                // in a field writes straight to RedundantCompany without raising
                // RedundantCompanyChanged; only the swaps notify the parent. The first four rows
                // put the label inside the floating container, and the rest put it above.
                RenderSwapRow(fieldsBuilder, 0, SwapNames, Loc["CompanyName"], true,
                    TextField(RedundantCompany.Name, value => RedundantCompany.Name = value, () => RedundantCompany.Name));
                RenderSwapRow(fieldsBuilder, 1, SwapStreets, Loc["Street"], true,
                    TextField(RedundantCompany.Street, value => RedundantCompany.Street = value, () => RedundantCompany.Street));
                RenderSwapRow(fieldsBuilder, 2, SwapZip, Loc["Zip"], true,
                    TextField(RedundantCompany.Zip, value => RedundantCompany.Zip = value, () => RedundantCompany.Zip));
                RenderSwapRow(fieldsBuilder, 3, SwapCity, Loc["City"], true,
                    TextField(RedundantCompany.City, value => RedundantCompany.City = value, () => RedundantCompany.City));
                RenderSwapRow(fieldsBuilder, 4, SwapState, Loc["State"], false,
                    TextField(RedundantCompany.State, value => RedundantCompany.State = value, () => RedundantCompany.State));
                RenderSwapRow(fieldsBuilder, 5, SwapCountry, Loc["Country"], false,
                    SelectField(RedundantCompany.Country, value => RedundantCompany.Country = value, () => RedundantCompany.Country, CountryOptions));
                RenderSwapRow(fieldsBuilder, 6, SwapPhone, Loc["Phone"], false,
                    TextField(RedundantCompany.Phone, value => RedundantCompany.Phone = value, () => RedundantCompany.Phone));
                RenderSwapRow(fieldsBuilder, 7, SwapVAT, Loc["VAT"], false,
                    TextField(RedundantCompany.VAT, value => RedundantCompany.VAT = value, () => RedundantCompany.VAT));
                RenderSwapRow(fieldsBuilder, 8, SwapPrimRel, Loc["PrimRelation"], false,
                    SelectField(RedundantCompany.RelationPrim, value => RedundantCompany.RelationPrim = value, () => RedundantCompany.RelationPrim, RelationOptions));
                RenderSwapRow(fieldsBuilder, 9, SwapSecRel, Loc["SecRelation"], false,
                    SelectField(RedundantCompany.RelationSec, value => RedundantCompany.RelationSec = value, () => RedundantCompany.RelationSec, RelationOptions));
                RenderSwapRow(fieldsBuilder, 10, SwapKAM, Loc["KAM"], false, KamField);
            }));
            builder.CloseComponent();

            // RedundantCompany.Contacts stays as it was until the fetch completes, so the grid may
            // receive null at first. Each column's field string must match a property name on the
            // item type.
            RenderGrid(builder, 11, Loc["Persons"], RedundantCompany.Contacts, ContactsLoaded, Loc["Loading contacts..."],
                ("FirstNames", Loc["First Names"].Value),
                ("LastNames", Loc["Last Names"].Value));

            RenderGrid(builder, 12, Loc["Activities"], RedundantCompany.Activities, ActivitiesLoaded, Loc["Loading activities..."],
                ("Start", Loc["Start"].Value),
                ("Subject", Loc["Subject"].Value));

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Opening a region lets the sequence numbers inside start at 0 for every row without
        /// clashing. The label takes three consecutive numbers, either 12 to 14 or 17 to 19, which
        /// is why 15 and 20 come next. The button's callback is created against this component, so
        /// it re-renders after the swap.
        /// </summary>
        private void RenderSwapRow(RenderTreeBuilder builder, int sequence, Func<Task> swap, string label, bool labelInsideField, RenderFragment field)
        {
            // Emits a span using labelSequence, labelSequence + 1 and labelSequence + 2. Callers
            // must leave those three numbers free.
            void RenderLabel(int labelSequence)
            {
                builder.OpenElement(labelSequence, "span");
                builder.AddAttribute(labelSequence + 1, "class", "text-muted field-text");
                builder.AddContent(labelSequence + 2, label);
                builder.CloseElement();
            }

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "card-text");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-lg-2 col-xxl-1 align-self-center");
            builder.OpenComponent<SfButton>(6);
            builder.AddAttribute(7, "CssClass", "btn btn-outline-secondary");
            builder.AddAttribute(8, "IconCss", "mdi mdi-swap-horizontal");
            builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, swap));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-lg-10 col-xxl-11");
            // Exactly one of this branch and the one below runs, depending on whether the label
            // goes above the field or inside its floating wrapper.
            if (!labelInsideField)
            {
                RenderLabel(12);
            }
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "form-floating form-floating-outline");
            if (labelInsideField)
            {
                RenderLabel(17);
            }
            builder.AddContent(20, field);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The value is captured when the fragment is created. The change callback is bound to this
        /// component, so each edit triggers a re-render that picks up the new value. The expression
        /// lets validation find the property.
        /// </summary>
        private RenderFragment TextField(string value, Action<string> setValue, Expression<Func<string>> valueExpression) => builder =>
        {
            builder.OpenComponent<SfTextBox>(0);
            builder.AddAttribute(1, "CssClass", "form-control");
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(4, "ValueExpression", valueExpression);
            builder.CloseComponent();
        };

        /// <summary>
        /// InputSelect needs a cascading EditContext and a ValueExpression. That is why these
        /// fragments are only used inside the EditForm's ChildContent.
        /// </summary>
        private RenderFragment SelectField<TValue>(TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, RenderFragment options) => builder =>
        {
            builder.OpenComponent<InputSelect<TValue>>(0);
            builder.AddAttribute(1, "class", "select2 form-select");
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(4, "ValueExpression", valueExpression);
            builder.AddAttribute(5, "ChildContent", options);
            builder.CloseComponent();
        };

        /// <summary>
        /// The leading empty option lets the select show and store no country. While the cache is
        /// null, only that blank option is rendered. Each loop pass reuses sequences 1 to 3, which
        /// Blazor allows for repeated content.
        /// </summary>
        private RenderFragment CountryOptions => builder =>
        {
            builder.AddMarkupContent(0, "<option value></option>");
            if (appData.CountryCache is not null)
            {
                foreach (var country in appData.CountryCache)
                {
                    builder.OpenElement(1, "option");
                    builder.AddAttribute(2, "value", country.ID);
                    builder.AddContent(3, country.CountryName);
                    builder.CloseElement();
                }
            }
        };

        /// <summary>
        /// Works the same way as CountryOptions, but builds the options from the relation cache,
        /// using each relation's Id as the value and its Name as the text.
        /// </summary>
        private RenderFragment RelationOptions => builder =>
        {
            builder.AddMarkupContent(0, "<option value></option>");
            if (appData.RelationsCache is not null)
            {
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
        /// EmployeePick receives both the id and the name read from KAMNavigation, and a pick
        /// writes only the id back to KAM. The ValidationMessage's For expression must point at
        /// that same KAM property so that its messages show here.
        /// </summary>
        private RenderFragment KamField => builder =>
        {
            builder.OpenComponent<EmployeePick>(0);
            builder.AddAttribute(1, "LabelName", Loc["KAM"].Value);
            builder.AddAttribute(2, "EmployeeFullName", RedundantCompany.KAMNavigation?.FullName);
            builder.AddAttribute(3, "EmployeeId", RedundantCompany.KAM);
            builder.AddAttribute(4, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, value => RedundantCompany.KAM = value));
            builder.CloseComponent();

            builder.OpenComponent<ValidationMessage<Guid?>>(5);
            builder.AddAttribute(6, "For", (Expression<Func<Guid?>>)(() => RedundantCompany.KAM));
            builder.CloseComponent();
        };

        /// <summary>
        /// Wrapping the grid in a region keeps its inner sequence numbers separate from the
        /// caller's. TItem is inferred from the data source, for example Contact from
        /// List&lt;Contact&gt;. The spinner inside the grid is visible while loaded is false.
        /// </summary>
        private void RenderGrid<TItem>(RenderTreeBuilder builder, int sequence, string title, IEnumerable<TItem> dataSource, bool loaded, string loadingLabel, params (string Field, string Header)[] columns)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "card-text");

            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "text-muted field-text");
            builder.AddContent(4, title);
            builder.CloseElement();

            builder.OpenComponent<SfGrid<TItem>>(5);
            builder.AddAttribute(6, "DataSource", dataSource);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<SfSpinner>(0);
                gridBuilder.AddAttribute(1, "Visible", !loaded);
                gridBuilder.AddAttribute(2, "Label", loadingLabel);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(3);
                gridBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    // Adds one GridColumn per tuple in the order given. Each pass reuses sequences
                    // 0 to 2.
                    foreach (var (field, header) in columns)
                    {
                        columnsBuilder.OpenComponent<GridColumn>(0);
                        columnsBuilder.AddAttribute(1, "Field", field);
                        columnsBuilder.AddAttribute(2, "HeaderText", header);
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
}
