/*
 * Lets a user add companies to a campaign or remove them from it, depending on the Remove route
 * value. Search criteria are restored from the shared appData on init. SetGridQuery turns them
 * into extra grid query parameters and writes them back, so they survive leaving and returning to
 * the page. The add/remove buttons gather company IDs from either the selected rows or every
 * filtered row and post them as one command to api/commands. The semicolon-separated reply is
 * shown in a dialog, then the page navigates back to the campaign view.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using BlazorDialog;
using SELVANO.Client.Helpers;
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using System.Net.Http.Json;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations;
using SELVANO.Client.Services;


namespace SELVANO.Client.Pages.CampaignViews
{
    [Authorize(Roles = "User")]
    [Route("/campaignaddcompanies/{CampaignId}/{Remove:bool}")]
    public partial class CampaignAddCompanies : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        /// <summary>
        /// Shared state that outlives this component: page history, the relations cache and the
        /// five saved search criteria.
        /// </summary>
        [Inject] private AppData appData { get; set; }

    [Parameter]
    public string CampaignId { get; set; }
    /// <summary>
    /// When true, every button text, the toolbar title and both actions switch from adding to
    /// removing.
    /// </summary>
    [Parameter]
    public bool Remove { get; set; }

    /// <summary>
    /// Grid reference filled in by the markup, used to read selected rows, the filtered row count
    /// and the filtered records.
    /// </summary>
    public SfGrid<Company> Grid;
    /// <summary>
    /// Rebuilt by SetGridQuery and holding only the criteria that are set, so the grid can send
    /// them as extra parameters.
    /// </summary>
    public Query GridQuery;
    [Inject] private IBlazorDialogService dialogService { get; set; }

    /// <summary>
    /// Search criteria bound from the markup; null or empty values are left out of GridQuery.
    /// </summary>
    public string SearchText;
    public string SearchInfoText;
    public Guid? SearchRelation;
    public string SearchTradeCode;
    public bool? SearchAdProtect;

        [Inject] private HttpClient Http { get; set; }

        [Inject] private NavigationManager navigationManager { get; set; }

    string GetOdataAddress()
    {
        // Builds the OData endpoint with four navigation properties expanded; it relies on
        // Http.BaseAddress being set.
        return Http.BaseAddress.AbsoluteUri + "odata/odcompanies?$expand=relationprimnavigation,relationsecnavigation,countrynavigation,kamnavigation";
    }

        string GetAddButtonText()
        {
            // The same Remove switch picks the label in this method and the two that follow.
            if (!Remove)
            {
                return Loc["AddSelected"].ToString();
            }
            else
            {
                return Loc["RemoveSelected"].ToString();
            }
        }

        string GetAddAllButtonText()
        {
            if (!Remove)
            {
                return Loc["AddAllFiltered"].ToString();
            }
            else
            {
                return Loc["RemoveAllFiltered"].ToString();
            }
        }

        string GetToolbarTitle()
        {
            if (!Remove)
            {
                return Loc["AddCompaniesByCriteria"].ToString();
            }
            else
            {
                return Loc["RemoveCompaniesByCriteria"].ToString();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Clears the page history, then records this page's URI in it.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
            // Restores the criteria SetGridQuery saved on an earlier visit, so coming back from a
            // company page keeps the same filter.
            SearchText = appData.CampAddCompanySearchText;
            SearchInfoText = appData.CampAddCompanySearchInfoText;
            SearchRelation = appData.CampAddCompanySearchRelation;
            SearchTradeCode = appData.CampAddCompanySearchTradeCode;
            SearchAdProtect = appData.CampAddCompanySearchAdProtect;
            // Runs before the first await, so GridQuery is already built when the component first
            // renders.
            SetGridQuery();
            // Relations are fetched once and then reused from appData on later visits.
            if (appData.RelationsCache == null)
            {
                appData.RelationsCache = await Http.GetFromJsonAsync<Relation[]>("api/Relations");
            }
        }

        public async Task AddSelected()
        {
            // Body is a list of IDs, each followed by a semicolon, e.g. "id1;id2;". With nothing
            // selected it stays empty and the command is still posted.
            string body = "";

            if (Grid.SelectedRecords.Count > 0)
            {
                    foreach (Company comp in Grid.SelectedRecords)
                    {
                        body += comp.ID.ToString() + ";";
                    }
            }
                    Command c = new Command();
                    c.CommandId = "addcompaniestocampaign";
                    c.Body = body;
                    c.Parameters = CampaignId;
                    // The campaign ID goes in Parameters and the company IDs in Body; the reply is
                    // read only on a success status.
                    var response = await Http.PostAsJsonAsync("api/commands", c);
                    if (response.IsSuccessStatusCode)
                    {
                        var resmsg = await response.Content.ReadAsStringAsync();
                        if (resmsg != "")
                        {
                            // The reply is "inserted;already". For "5;2" the dialog reads "5
                            // AddedToCampaign. 2 AlreadyInCampaign.". RemoveEmptyEntries turns
                            // "5;" into one entry, so already stays "0" and only the short message
                            // is shown.
                            var res = resmsg.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                            string inserted = "0";
                            string already = "0";
                            if (res.Length > 0)
                            {
                                inserted = res[0];
                            }
                            if (res.Length > 1)
                            {
                                already = res[1];
                            }
                            if (already == "0")
                            {
                                // The dialog argument is the message followed by ";" and the
                                // localized title.
                                await dialogService.ShowDialog<string>("alert-dialog", inserted + " " + Loc["AddedToCampaign"] + ".;" + Loc["Info"]);
                            }
                            else
                            {
                                await dialogService.ShowDialog<string>("alert-dialog", inserted + " " + Loc["AddedToCampaign"] + ". " + already + " " + Loc["AlreadyInCampaign"] + ".;" + Loc["Info"]);
                            }
                        }
                    }
                    // Navigates back after the awaited dialog call, whether or not the post
                    // succeeded.
                    navigationManager.NavigateTo("campaign/view/" + CampaignId, false, false);
        }

        public async Task AddFiltered()
        {
            string body = "";

                // The limit uses the grid's total count for the current filter. Above 2000,
                // nothing is posted, an alert is shown and the page stays open.
                if (Grid.TotalItemCount <= 2000)
                {
                    // The filtered records come back as objects, and each one is cast to Company
                    // to read its ID.
                    List<object> data = (await Grid.GetFilteredRecordsAsync()) as List<Object>;
                    if (data.Count > 0)
                {
                        foreach (Object comp in data)
                        {
                            Company c = comp as Company;
                            body += c.ID.ToString() + ";";
                        }
                }
                        // From here on, the add request, reply handling and navigation match
                        // AddSelected.
                        Command c2 = new Command();
                        c2.CommandId = "addcompaniestocampaign";
                        c2.Body = body;
                        c2.Parameters = CampaignId;
                        var response = await Http.PostAsJsonAsync("api/commands", c2);
                        if (response.IsSuccessStatusCode)
                        {
                            var resmsg = await response.Content.ReadAsStringAsync();
                            if (resmsg != "")
                            {
                                var res = resmsg.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                string inserted = "0";
                                string already = "0";
                                if (res.Length > 0)
                                {
                                    inserted = res[0];
                                }
                                if (res.Length > 1)
                                {
                                    already = res[1];
                                }
                                if (already == "0")
                                {
                                    await dialogService.ShowDialog<string>("alert-dialog", inserted + " " + Loc["AddedToCampaign"] + ".;" + Loc["Info"]);
                                }
                                else
                                {
                                    await dialogService.ShowDialog<string>("alert-dialog", inserted + " " + Loc["AddedToCampaign"] + ". " + already + " " + Loc["AlreadyInCampaign"] + ".;" + Loc["Info"]);
                                }
                            }
                        }
                        // This navigation happens only inside the under-2000 branch; the alert
                        // branch keeps the user on the page to narrow the filter.
                        navigationManager.NavigateTo("campaign/view/" + CampaignId, false, false);
                }
                else
                {
                    await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                }
        }

        public async Task RemoveSelected()
        {
            string body = "";

            if (Grid.SelectedRecords.Count > 0)
            {
                    foreach (Company comp in Grid.SelectedRecords)
                    {
                        body += comp.ID.ToString() + ";";
                    }
            }
                    Command c = new Command();
                    // Same request shape as adding, with the removal command ID.
                    c.CommandId = "removecompaniesfromcampaign";
                    c.Body = body;
                    c.Parameters = CampaignId;
                    var response = await Http.PostAsJsonAsync("api/commands", c);
                    if (response.IsSuccessStatusCode)
                    {
                        var resmsg = await response.Content.ReadAsStringAsync();
                        if (resmsg != "")
                        {
                            var res = resmsg.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                            string removed = "0";
                            // A removal reply carries one count, taken from the first entry, e.g.
                            // "4" gives "4 RemovedFromCampaign.".
                            removed = res[0];
                            await dialogService.ShowDialog<string>("alert-dialog", removed + " " + Loc["RemovedFromCampaign"] + ".;" + Loc["Info"]);
                        }
                    }
                    navigationManager.NavigateTo("campaign/view/" + CampaignId, false, false);
        }

        public async Task RemoveFiltered()
        {
            string body = "";

            // The same 2000-record limit as AddFiltered applies here.
            if (Grid.TotalItemCount <= 2000)
            {
                List<object> data = (await Grid.GetFilteredRecordsAsync()) as List<Object>;
                if (data.Count > 0)
                {
                        foreach (Object comp in data)
                        {
                            Company c = comp as Company;
                            body += c.ID.ToString() + ";";
                        }
                }
                        Command c2 = new Command();
                        // Posts the filtered IDs with the removal command, then handles the reply
                        // like RemoveSelected.
                        c2.CommandId = "removecompaniesfromcampaign";
                        c2.Body = body;
                        c2.Parameters = CampaignId;
                        var response = await Http.PostAsJsonAsync("api/commands", c2);
                        if (response.IsSuccessStatusCode)
                        {
                            var resmsg = await response.Content.ReadAsStringAsync();
                            if (resmsg != "")
                            {
                                var res = resmsg.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                string removed = "0";
                                removed = res[0];
                                await dialogService.ShowDialog<string>("alert-dialog", removed + " " + Loc["RemovedFromCampaign"] + ".;" + Loc["Info"]);
                            }
                        }
                        navigationManager.NavigateTo("campaign/view/" + CampaignId, false, false);
            }
            else
            {
                await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
            }
        }

        public async Task AddRemoveSelected()
        {
            // The selection button calls this, and Remove decides which operation runs.
            if (!Remove)
            {
                await AddSelected();
            }
            else
            {
                await RemoveSelected();
            }
        }

        public async Task AddRemoveFiltered()
        {
            // The "all filtered" button calls this and branches on Remove the same way.
            if (!Remove)
            {
                await AddFiltered();
            } 
            else
            {
                await RemoveFiltered();
            }
        }


        public void Cancel()
        {
            navigationManager.NavigateTo("campaign/view/" + CampaignId, false, false);
        }

        public void RecordClickHandler(RecordClickEventArgs<Company> args)
        {
            // Clicks on the checkbox column only change the row selection; a click on any other
            // column opens that company's view.
            if (args.Column.Type != ColumnType.CheckBox)
            {
                Guid id = args.RowData.ID;
                navigationManager.NavigateTo("/company/view/" + id.ToString(), false, false);
            }
        }

        void SetGridQuery()
        {
            Query q = new Query();

            // String criteria are URI-escaped before being added, e.g. "a&b" becomes "a%26b". The
            // Guid and bool criteria are passed as they are.
            if (SearchText != null && SearchText != "")
            {
                q = q.AddParams("SearchText", Uri.EscapeDataString(SearchText));
            }
            if (SearchInfoText != null && SearchInfoText != "")
            {
                q = q.AddParams("SearchInfoText", Uri.EscapeDataString(SearchInfoText));
            }
            if (SearchRelation != null)
            {
                q = q.AddParams("SearchRelation", SearchRelation);
            }
            if (SearchTradeCode != null && SearchTradeCode != "")
            {
                q = q.AddParams("SearchTradeCode", Uri.EscapeDataString(SearchTradeCode));
            }
            if (SearchAdProtect != null)
            {
                q = q.AddParams("SearchAdProtect", SearchAdProtect);
            }

            // All five criteria are written back, including nulls, so cleared values also stay
            // cleared on the next visit.
            GridQuery = q;
        appData.CampAddCompanySearchText = SearchText;
        appData.CampAddCompanySearchInfoText = SearchInfoText;
        appData.CampAddCompanySearchRelation = SearchRelation;
        appData.CampAddCompanySearchTradeCode = SearchTradeCode;
        appData.CampAddCompanySearchAdProtect = SearchAdProtect;
    }

        public void SearchTextChanged()
        {
            // The handlers ignore their arguments because the bound fields already hold the new
            // values when they run.
            SetGridQuery();
        }

        public void OnSearchAdProtectChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            SetGridQuery();
        }

    public void SearchRelationChanged(Syncfusion.Blazor.DropDowns.ChangeEventArgs<Guid?, Relation> args)
    {
        SetGridQuery();
    }

        public void Refresh()
        {
            // Reloads the grid data using the current GridQuery.
            Grid.Refresh();
        }

        /// <summary>
        /// Resets the text, relation and ad-protect criteria, then the grid's own filter bar.
        /// </summary>
        public void ClearCriteria()
        {
            SearchText = null;
            SearchInfoText = null;
            SearchRelation = null;
            SearchTradeCode = null;
            SearchAdProtect = null;
            // GridQuery is rebuilt with no parameters, and the cleared values are saved to appData
            // before the grid's own filters are cleared.
            SetGridQuery();
            Grid.ClearFilteringAsync();
        }

        public void toolbarClicked(ClickEventArgs args)
        {
            string id = args.Item.Id;
            // Only the "refresh" and "clearcriteria" toolbar item IDs are handled; clicks on any
            // other item do nothing.
            switch (id)
            {
                case "refresh":
                    Refresh();
                    break;
                case "clearcriteria":
                    ClearCriteria();
                    break;
            }
        }
    }
}
