/*
 * Shows a company account's ERP invoices and their lines in two Syncfusion grids that read from
 * OData endpoints. On initialization the component loads the account for ParentId and builds an
 * invoice query filtered by its debtor number. Clicking an invoice row replaces the line query
 * with that invoice's number and refreshes the lines grid. Refresh repeats the account lookup
 * before reloading the invoice grid, so the grid sees the rebuilt query.
 */
namespace SELVANO.Client.Pages.Frames
{
    using SELVANO.Client.Resources;
    using SELVANO.Client.Services;
    using SELVANO.Shared.Models;
    using Microsoft.AspNetCore.Components;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor.Data;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Grids;
    using System.Data.Common;
    using System.Globalization;
    using System.Net.Http.Json;
    using static SELVANO.Client.Shared.MainLayout;

    public partial class EconInfoFrame : ComponentBase
    {
        [Parameter]
        public string ParentType { get; set; }

        [Parameter]
        public string ParentId { get; set; }

        [Parameter]
        public EventCallback<string> ParentIdChanged { get; set; }

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private AppData appData { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        string ParentDescription { get; set; } = "";

        string erpsystemname = "";

        private SfGrid<EconInvoice> GridEconInvoice;

        private SfGrid<EconInvoiceLine> GridEconInvoiceLines;

        private Query InvoiceQuery = new();
        private Query InvoiceLineQuery = new();
        private bool IsInitialRender { get; set; }
        private bool IsInvoiceReady { get; set; }
        /// <summary>
        /// The culture is captured once, when the component is constructed, and is used for every
        /// decimal shown.
        /// </summary>
        private CultureInfo cultureInfo = new CultureInfo(CultureInfo.CurrentCulture.Name);

        string message = "";

        Dictionary<string, object> htmlAttribute = new Dictionary<string, object>()
        {
            {"rows", "20"},
        };

        CompanyAccount companyAccount { get; set; }

        public string GetInvoiceData()
        {
            // The endpoint URL is absolute, built from the HttpClient base address.
            return Http.BaseAddress.AbsoluteUri + "odata/ODEconInvoice/GetEconInvoices()";
        }

        public string GetInvoiceLineData()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/ODEconInvoiceLine/GetEconInvoiceLines()";
        }

        public async Task InvoiceRecordClickHandler(RecordClickEventArgs<EconInvoice> args)
        {
            // Each click builds a fresh query, so only the most recently clicked invoice's lines
            // are requested.
            InvoiceLineQuery = new Query().AddParams("InvoiceNumber", args.RowData.Number);
            IsInvoiceReady = true;
            await GridEconInvoiceLines.Refresh();
            StateHasChanged();
            return;
        }

        private string FormatDecimal(decimal? value, string format)
        {
            // A missing amount is shown as zero rather than blank; for example, null with format
            // "N2" under en-US gives "0.00".
            if (value == null)
            {
                decimal d = 0;
                return d.ToString(format, cultureInfo);
            }

            return ((decimal)value).ToString(format, cultureInfo);
        }

        protected override async Task OnInitializedAsync()
        {
            await EconERPInfo();
            IsInitialRender = true;
        }

        protected override void OnParametersSet()
        {
            IsInitialRender = true;
        }

        public async void Refresh()
        {
            await EconERPInfo();
            // The account is reloaded first because that step rebuilds InvoiceQuery for the grid
            // to use.
            await GridEconInvoice.Refresh();
        }



        public async Task EconERPInfo()
        {
            try
            {
                var response = await Http.GetAsync("api/companyaccount/" + ParentId);
                // A 204 response has no body to deserialize, so it means no account exists for
                // this ParentId.
                if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
                {
                    companyAccount = null;
                }
                else
                {
                    CompanyAccount CompanyAccount = await response.Content.ReadFromJsonAsync<CompanyAccount>();
                    companyAccount = CompanyAccount;
                }
            }
            catch (HttpRequestException e)
            {
                companyAccount = null;
                // Only HttpRequestException is caught; its text is kept in message and the account
                // is treated as absent.
                message = e.Message;
            }

            if (companyAccount != null)
            {
                // The debtor number is URL-encoded before it is added as a query parameter.
                InvoiceQuery = new Query().AddParams("DebtorNumber", System.Web.HttpUtility.UrlEncode(companyAccount.DebtorNumber));
            }
            else
            {
                // Without an account, the filter still gets sent, but with an empty debtor number.
                InvoiceQuery = new Query().AddParams("DebtorNumber", string.Empty);
            }



            erpsystemname = "e-conomic ERP data";
        }
    }
}
