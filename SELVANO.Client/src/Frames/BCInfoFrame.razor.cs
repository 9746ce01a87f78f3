/*
 * Holds the state and data loading behind the account card. BCERPInfo fetches the CompanyAccount
 * for ParentId over HTTP and rebuilds InvoiceQuery from its DebtorNumber, after which
 * IsInitialRender lets the card body render. The invoice grid sends clicks to
 * InvoiceRecordClickHandler, which sets InvoiceLineQuery and IsInvoiceReady so the line grid gets
 * a data source. Refresh repeats the account fetch and then reloads the invoice grid.
 */
using SELVANO.Client.Resources;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Services;
using System.Net.Http.Json;
using SELVANO.Shared.Models;
using System.Net;

namespace SELVANO.Client.Pages.Frames
{
    public partial class BCInfoFrame : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private AppData appData { get; set; }
        [Inject]
        HttpClient Http { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Parameter]
        public String ParentType { get; set; }
        [Parameter]
        public String ParentId { get; set; }

        [Parameter]
        public EventCallback<string> ParentIdChanged { get; set; }
        private string ParentDescription { get; set; } = "";

        private String erpsystemname = "";
        
        private SfGrid<BCInvoice> GridBCInvoice;
        private SfGrid<BCInvoiceLine> GridBCInvoiceLines;
        private Syncfusion.Blazor.Data.Query InvoiceQuery = new Syncfusion.Blazor.Data.Query();
        private Syncfusion.Blazor.Data.Query InvoiceLineQuery = new Syncfusion.Blazor.Data.Query();

        /// <summary>
        /// A copy of the current culture, taken when the component is created; FormatDecimal
        /// formats with it.
        /// </summary>
        private System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name);
        
        private string message = "";
        
        Dictionary<string, object> htmlAttribute = new Dictionary<string, object>() {{"rows", "20"}};
        /// <summary>
        /// Set once the account lookup has been awaited; the render code keeps the card body out
        /// until then.
        /// </summary>
        private bool IsInitialRender { get; set; } 
        private bool IsInvoiceReady { get; set; }

        private CompanyAccount companyAccount { get; set; }

        /// <summary>
        /// Both endpoints are absolute URLs built from HttpClient.BaseAddress, and the grids' data
        /// managers query them with each grid's Query parameters.
        /// </summary>
        public string GetInvoiceData()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/ODBCInvoice/GetBCInvoices()";
        }

        public string GetInvoiceLineData()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/ODBCInvoiceLine/GetBCInvoiceLines()";
        }

        /// <summary>
        /// Replaces the line query with one for the clicked invoice's Number, so only that
        /// invoice's lines are requested. Setting IsInvoiceReady adds the data manager to the line
        /// grid on the next render.
        /// </summary>
        public async Task InvoiceRecordClickHandler(RecordClickEventArgs<BCInvoice> args)
        {
            InvoiceLineQuery = new Query().AddParams("InvoiceNumber", args.RowData.Number);
            IsInvoiceReady = true;
            await GridBCInvoiceLines.Refresh();
            StateHasChanged();
        }

        /// <summary>
        /// A null value formats as zero: for example, null with "N2" gives 0.00 under en-US, and
        /// 1234.5 gives 1,234.50.
        /// </summary>
        private string? FormatDecimal(decimal? value, string format)
        {
            if (value.HasValue)
            {
                if (value == null) return null;
                return value.GetValueOrDefault().ToString(format, cultureInfo);
            }
            return default(decimal).ToString(format, cultureInfo);
        }


        /// <summary>
        /// The account is awaited before IsInitialRender is set, so the grids first render with the
        /// debtor filter already in place.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await BCERPInfo();
            IsInitialRender = true;
        }

        protected override void OnParametersSet()
        {
            IsInitialRender = true;
        }

        public async void Refresh()
        {
            await BCERPInfo();
            await GridBCInvoice.Refresh();

        }

        /// <summary>
        /// Whether or not the fetch succeeds, the code below rebuilds InvoiceQuery and sets the ERP
        /// label text.
        /// </summary>
        public async Task BCERPInfo()
        {
            try
            {
                // Any other failure status leaves companyAccount unchanged; a 404 or an
                // HttpRequestException clears it.
                var response = await Http.GetAsync("api/companyaccount/" + ParentId);

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadFromJsonAsync<CompanyAccount>();
                    companyAccount = content;
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    companyAccount = null;
                }
            }
            catch (HttpRequestException ex)
            {
                companyAccount = null;
            }

            if (companyAccount != null)
            {
                // The debtor number is URL-encoded first, so a space becomes +; with no account
                // the parameter is an empty string.
                InvoiceQuery = new Syncfusion.Blazor.Data.Query().AddParams("DebtorNumber", System.Web.HttpUtility.UrlEncode(companyAccount.DebtorNumber));
            }
            else
            {
                InvoiceQuery = new Syncfusion.Blazor.Data.Query().AddParams("DebtorNumber", string.Empty);
            }
            erpsystemname = "Business Central ERP data";


        }
    }
}
