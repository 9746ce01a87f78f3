/*
 * Lists currencies in a grid and opens an editor pop-up for adding or changing them. The list is
 * fetched from api/currencies when the page first initializes, and fetched again on the toolbar's
 * "refresh" item. The toolbar's "add" item opens the editor with the key "new", while clicking a
 * row opens it with that row's Currency1 value.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.CurrencySetup;

[Authorize(Roles = "Admin,Config")]
[Route("/currency/browse")]
public partial class CurrencyBrowse
{
    #region Variables and Constants
    SfGrid<Currency> Grid;
    Currency[] currencies;

    [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] AppData AppData { get; set; }
    [Inject] HttpClient Http { get; set; }
    [Inject] NavigationManager NavigationManager { get; set; }

    string ApiAddress { get; set; }

    CurrencyPopEdit currencyPopEdit { get; set; }

    #endregion
    #region CTOR Functions
    protected async Task RefreshGrid()
    {
        // The whole list is fetched again and replaces the array. StateHasChanged runs first so
        // the grid sees the new data before Grid.Refresh redraws it.
        Currency[] currencys = await Http.GetFromJsonAsync<Currency[]>("api/currencies");
        currencies = currencys;
        StateHasChanged();
        await Grid.Refresh();
    }
    protected async Task addCurrency()
    {
        // The editor treats "new" as a request for a blank record rather than a key to load.
        await currencyPopEdit.ShowEditor("new");
    }
    public async Task toolbarClicked(ClickEventArgs args)
    {
        // Any toolbar item id other than these two does nothing.
        switch (args.Item.Id)
        {
            case "refresh":
                await RefreshGrid();
                break;
            case "add":
                await addCurrency();
                break;
        }
    }
    public void Back()
    {
        NavigationManager.NavigateTo("setup", false);
    }
    public async Task RecordClickHandler(RecordClickEventArgs<Currency> args)
    {
        // Currency1 acts as the record key; the editor fetches /api/currencies/{key} with it.
        string id = args.RowData.Currency1;
        await currencyPopEdit.ShowEditor(id);
    }
    #endregion
    #region Framework Overrides
    protected override async Task OnInitializedAsync()
    {
        // The framework renders after this method completes, so no StateHasChanged call is needed
        // here.
        Currency[] currencys = await Http.GetFromJsonAsync<Currency[]>("api/currencies");
        currencies = currencys;
    }
    #endregion
}
