/*
 * Code-behind for a Blazor page that searches CVR company records in a grid bound to an OData
 * endpoint. It is reached by plain browse, by a route carrying initial search text, or by a route
 * carrying a CompanyId; with a CompanyId the company is loaded, its name or VAT seeds the search
 * and the page runs in map-to-CVR mode. The search text travels to the server as a query parameter
 * rebuilt by SetGridQuery. Clicking a row looks for an existing company with the same CVR number
 * and production unit, asks for confirmation if one exists, then opens the popup.
 */
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Grids.Internal;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using System.Net.Http.Json;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Services;

namespace SELVANO.Client.Pages.CVR
{
    [Authorize(Roles = "User")]
    [Route("/cvrvirksomhed/browse")]
    [Route("/cvrvirksomhed/maptocvr/{CompanyId}")]
    [Route("/cvrvirksomhed/browse/{SearchText}")]

    public partial class CvrVirksomhedBrowse
    {
        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        SfDialogService dialogService { get; set; }

        [Inject]
        AppData appData { get; set; }

        [Inject] private HttpClient Http { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }
        [Parameter]
        public string? SearchText { get; set; } = null;
        [Parameter]
        public string? CompanyId { get; set; } = null;

        public SfGrid<cvrFindCompaniesResult> Grid;
        public Syncfusion.Blazor.Data.Query GridQuery;
        public string ResultText = "";
        public CvrVirksomhedPopup popup;

        int c = 0;
        bool firstrender = false;
        bool maptocvr = false;
        private string GetOdataAddress()
        {
            // The grid's data source URL is the HttpClient base address with the OData resource
            // appended.
            return Http.BaseAddress.AbsoluteUri + "odata/odcvrfindcompaniesresult";
        }
        Company Company { get; set; } = new Company();
        protected override async Task OnInitializedAsync()
        {
            // Only the maptocvr route supplies CompanyId, so only that route fetches a company and
            // switches Back and the popup into mapping mode.
            if (CompanyId != null)
            {
                Company = await Http.GetFromJsonAsync<Company>("/api/Companies/" + CompanyId);
                SearchText = Company.Name;
                maptocvr = true;
            }
            // A company that already has a VAT asks the user whether to continue; declining
            // navigates back, and the VAT then replaces the name as search text because it pins
            // the CVR lookup more precisely.
            if (!string.IsNullOrEmpty(Company.VAT))
            {
                if (!await dialogService.ConfirmAsync(Loc["Company allready linked to CVR. Continue to update"] +" '" + Company.Name + "'?"))
                {
                    Back();

                }
                SearchText = Company.VAT;
            }
            firstrender = true;
        }

        protected override void OnParametersSet()
        {
            // Blazor calls this after OnInitializedAsync finishes, so the search text seeded from
            // the loaded company reaches the first query; it also reruns when a route parameter
            // changes.
            SetGridQuery();
        }

        public void Back()
        {
            // Mapping mode returns to the company it came from; otherwise to the company list.
            if (maptocvr)
            {
                navigationManager.NavigateTo("/company/view/" + CompanyId);
            }
            else
            {
                navigationManager.NavigateTo("/company/browse");
            }
        }

        public void OnDataBound()
        {
            c += 1;
            SetResultText();
        }

        public void SetResultText()
        {
#pragma warning disable CS8073 // The result of the expression is always the same since a value of this type is never equal to 'null'
            if (Grid != null)
#pragma warning restore CS8073 // The result of the expression is always the same since a value of this type is never equal to 'null'
            {
                // A count of exactly 100 is read as a possibly cut-off result, so the user is told
                // to narrow the search; any other count clears the message.
                if (Grid.TotalItemCount == 100)
                {
                    ResultText = Loc["MoreThan100MayExistRefineSearch"];
                }
                else
                {
                    ResultText = "";
                }
            }
            else
            {
                ResultText = "";
            }
        }

        public async Task RecordClickHandler(RecordClickEventArgs<cvrFindCompaniesResult> args)
        {
            string ID = args.RowData.ID.ToString();
            bool confirm = true;
            int PNo = 0;
            if (args.RowData.produktionsenhed != null)
            {
                // A row without a production unit is looked up with 0 in its place.
                PNo = (int)args.RowData.produktionsenhed;
            }
            // check if alaredy loaded
            Company DubletCompany = new Company();
            try
            {
                HttpResponseMessage response = await Http.GetAsync($"/api/Companies/bycvrpno/{args.RowData.cvrnr}/{PNo}");
                // 204 No Content means no stored company matches; any other status is read as a
                // Company body. If the request throws, DubletCompany stays the empty Company
                // created above, which is non-null, so the user is still asked to confirm.
                if (response.StatusCode != System.Net.HttpStatusCode.NoContent)
                {
                    DubletCompany = await response.Content.ReadFromJsonAsync<Company>();
                }
                else
                {
                    DubletCompany = null;
                }
            }
            catch (HttpRequestException)
            {
            }
            if (DubletCompany != null)
            {
                confirm = false;

                confirm = await dialogService.ConfirmAsync(Loc["Company allready in the database. Continue to create dublet of"] +" '" + args.RowData.navn_tekst + "' ?");
            }
            if (confirm)
            {
                // The loaded Company and mode flag are passed so the popup can update that company
                // when mapping; outside mapping Company is the default new instance.
                await popup.ShowView(args.RowData, Company, maptocvr);
            }

        }

        private void SetGridQuery()
        {
            Syncfusion.Blazor.Data.Query Query = new Syncfusion.Blazor.Data.Query();
            if (SearchText != null && SearchText != "")
            {
                // The value is escaped before being added, so spaces or symbols in company names
                // survive as one parameter.
                Query = Query.AddParams("SearchText", Uri.EscapeDataString(SearchText));
            }
            GridQuery = Query;
        }

        public void OnSearchInput(ChangeEventArgs e)
        {
            // Typing only stores the text; the grid query is rebuilt on Enter, SearchTextChanged
            // or a parameter change.
            SearchText = e.Value.ToString();
            StateHasChanged();
        }

        private void OnKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Enter")
            {
                SetGridQuery();
            }
        }

        public void SearchTextChanged()
        {
            SetGridQuery();
        }

        public void Refresh()
        {
            Grid.Refresh();
        }
        public void toolbarClicked(ClickEventArgs args)
        {
            // Check if the clicked item's ID is 'refresh'

            if (args.Item.Id == "refresh")

            {

                // Call the Refresh method

                Refresh();

            }
        }
    }
}
