/*
 * Shows a pivot table of sales invoice lines, open only to users in the User, Admin or Config
 * role. The lines are loaded once from the API when the component initializes and are kept in
 * data. The render tree then binds them to a pivot view. That view puts invoice year and month on
 * the columns, company name and ship city on the rows, and net amount as the value, with the field
 * list shown so the user can rearrange the layout. A style block placed after the pivot sets its
 * minimum height and full-page height for html and body.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.PivotView;
using System.Net.Http.Json;
using System.Text.Json;

namespace SELVANO.Client.Pages.KPI
{
    /// <summary>
    /// A comma-separated Roles list admits a user who is in any one of the listed roles.
    /// </summary>
    [Authorize(Roles = "User, Admin, Config")]
    [Route("/erpanalytics")]
    public class ErpAnalytics : ComponentBase
    {
        /// <summary>
        /// Null until OnInitializedAsync finishes, so the first render passes a null data source to
        /// the pivot.
        /// </summary>
        public List<viewSalesInvoiceLinesPivot>? data { get; set; }

        [Inject]
        private HttpClient Http { get; set; } = default!;
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; } = default!;
        [Inject]
        private AppData AppData { get; set; } = default!;
        [Inject]
        private NavigationManager navigationManager { get; set; } = default!;

        /// <summary>
        /// Runs once for each component instance, so the data is not reloaded when parameters
        /// change.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            data = await Http.GetFromJsonAsync<List<viewSalesInvoiceLinesPivot>>("api/viewSalesInvoiceLinesPivot");
        }

        [Inject] private IJSRuntime JSRuntime { get; set; } = default!;

        [Inject] private NavigationManager NavigationManager { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This meta tag asks the browser to send no referrer with requests made from this
            // page.
            builder.AddMarkupContent(0, "<meta name=\"referrer\" content=\"never\">\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "control-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "content-wrapper");
            builder.OpenComponent<SfPivotView<viewSalesInvoiceLinesPivot>>(5);
            builder.AddAttribute(6, "Height", "700px");
            // The fixed 1400px width does not shrink with the window; narrower screens need to
            // scroll.
            builder.AddAttribute(7, "Width", "1400px");
            builder.AddAttribute(8, "ShowFieldList", true);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(pivot =>
            {
                pivot.OpenComponent<PivotViewDataSourceSettings<viewSalesInvoiceLinesPivot>>(10);
                pivot.AddAttribute(11, "DataSource", (IEnumerable<viewSalesInvoiceLinesPivot>?)data);
                pivot.AddAttribute(12, "ChildContent", (RenderFragment)(settings =>
                {
                    settings.OpenComponent<PivotViewColumns>(13);
                    settings.AddAttribute(14, "ChildContent", (RenderFragment)(columns =>
                    {
                        // Year comes before month, so months are grouped under each invoice year.
                        columns.OpenComponent<PivotViewColumn>(15);
                        columns.AddAttribute(16, "Name", "InvoiceYear");
                        columns.CloseComponent();
                        columns.OpenComponent<PivotViewColumn>(18);
                        columns.AddAttribute(19, "Name", "InvoiceMonth");
                        columns.CloseComponent();
                    }));
                    settings.CloseComponent();

                    settings.OpenComponent<PivotViewRows>(21);
                    settings.AddAttribute(22, "ChildContent", (RenderFragment)(rows =>
                    {
                        // Company name comes before ship city, so cities are nested under each
                        // company.
                        rows.OpenComponent<PivotViewRow>(23);
                        rows.AddAttribute(24, "Name", "CompanyName");
                        rows.CloseComponent();
                        rows.OpenComponent<PivotViewRow>(26);
                        rows.AddAttribute(27, "Name", "ShipCity");
                        rows.CloseComponent();
                    }));
                    settings.CloseComponent();

                    settings.OpenComponent<PivotViewValues>(29);
                    settings.AddAttribute(30, "ChildContent", (RenderFragment)(values =>
                    {
                        // NetAmount is the only measure; its caption is the raw field name rather
                        // than a localized label.
                        values.OpenComponent<PivotViewValue>(31);
                        values.AddAttribute(32, "Name", "NetAmount");
                        values.AddAttribute(33, "Caption", "NetAmount");
                        values.CloseComponent();
                    }));
                    settings.CloseComponent();

                    settings.OpenComponent<PivotViewFormatSettings>(35);
                    settings.AddAttribute(36, "ChildContent", (RenderFragment)(formats =>
                    {
                        formats.OpenComponent<PivotViewFormatSetting>(37);
                        formats.AddAttribute(38, "Name", "NetAmount");
                        // N0 shows the amount as a whole number with group separators, so 12345.67
                        // appears as 12,346 in an en-US culture.
                        formats.AddAttribute(39, "Format", "N0");
                        formats.CloseComponent();
                    }));
                    settings.CloseComponent();
                }));
                pivot.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(40, "\n");
            // These rules are emitted as page markup, so the html and body height rules affect the
            // whole page while this component is shown.
            builder.AddMarkupContent(41, "<style>\n    .e-pivotview {\n        min-height: 200px;\n    }\n    html, body {\n        height: 100%;\n    }\n    .e-custom-class {\n        text-decoration: auto;\n    }\n    .e-custom-class:hover {\n        text-decoration: underline;\n    }\n    .university-logo{\n        border-radius: 50%;\n        margin: 0 10px 0 -10px;\n    }\n</style>");
        }

        /// <summary>
        /// Plain data holder for product, price and shipping fields.
        /// </summary>
        public class PivotProductDetails
        {
            public int Quantity { get; set; }
            public double UnitPrice { get; set; }
            public string ProductName { get; set; }
            public string ShipCountry { get; set; }
            public string ShipCity { get; set; }
        }
    }
}
