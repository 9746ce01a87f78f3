/*
 * Edits a single currency in a pop-up. ShowEditor must run first: it records CurrencyId and either
 * loads the record from the API or starts a blank one, then makes the pop-up visible. On submit,
 * the "new" value of CurrencyId selects a POST; any other value selects a PUT. A successful save
 * raises DataChanged and hides the pop-up, while a failed one shows an alert and leaves the pop-up
 * open. Delete asks for confirmation, sends the DELETE, raises DataChanged and hides.
 */
using System.Net.Http.Json;
using BlazorDialog;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace SELVANO.Client.Pages.Setup.CurrencySetup;

public partial class CurrencyPopEdit
{
    #region Variable/Paramter/Injection Declarations
    [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
    [Parameter] public EventCallback DataChanged { get; set; }
    [Inject] IBlazorDialogService dialogService { get; set; }
    [Inject] NavigationManager navigationManager { get; set; }
    [Inject] AppData appData { get; set; }
    [Inject] HttpClient Http { get; set; }

    bool IsVisible;
    public string? CurrencyId { get; set; }
    #endregion
    #region External Tag Functions

    public async Task ShowEditor(
    string id
    )
    {
        // "new" is a sentinel; any other string is used as a key in the request path.
        if (id != "new")
        {
            CurrencyId = id;
            Currency currency1 = await Http.GetFromJsonAsync<Currency>("/api/currencies/" + CurrencyId);
            currency = currency1;
        }
        else
        {
            CurrencyId = id;
            currency = new Currency();
        }
        IsVisible = true;
        StateHasChanged();
    }
    #endregion
    #region Internal Leaf Functions

    protected async Task ValidSubmit()
    {
        if (CurrencyId != "new")
        {
            // The PUT path is built from the edited record's Currency1, not from CurrencyId.
            HttpResponseMessage putResponse = await Http.PutAsJsonAsync<Currency>("/api/currencies/" + currency.Currency1, currency);
            if (putResponse.IsSuccessStatusCode)
            {
                await DataChanged.InvokeAsync();
                IsVisible = false;
            }
            else
            {
                // The dialog receives its text and its title as one string, joined by ';'.
                await dialogService.ShowDialog<string>("alert-dialog", "" +
                    "Error on Save." +
                    ";Alert");
            }
        }
        else
        {
            string addr = "api/currencies";
            HttpResponseMessage response = await Http.PostAsJsonAsync<Currency>(addr, currency);
            if (response.IsSuccessStatusCode)
            {
                await DataChanged.InvokeAsync();
                IsVisible = false;
            }
            else
            {
                // On failure, DataChanged is not raised and IsVisible stays true, so the user can
                // correct the code and submit again.
                await dialogService.ShowDialog<string>("alert-dialog", "" +
                    "Error on Save. Please ensure unique value for Currency Code." +
                    ";Alert");
            }
        }
        // This re-render shows the change to IsVisible after a successful save.
        StateHasChanged();
    }

    protected async Task deleteCurrency()
    {
        // A blank record has nothing on the server to delete.
        if (CurrencyId == "new") return;
        // The delete goes ahead only if the dialog returns "ok".
        if (await dialogService.ShowDialog<string>("confirm-dialog", "" +
             Loc["Areyousureyouwanttodelete"] + " '" + currency.Currency1 + "'?;" +
             Loc["Confirm"]) != "ok") return;
        // DataChanged is raised and the pop-up hides whatever status the DELETE returns.
        await Http.DeleteAsync("/api/currencies/" + CurrencyId);
        await DataChanged.InvokeAsync();
        IsVisible = false;
    }

    private void cancel()
    {
        // Edits are discarded only in the sense that nothing is sent; the currency object keeps
        // them until the next ShowEditor replaces it.
        IsVisible = false;
        StateHasChanged();
    }

    /// <summary>
    /// This starts non-null so the markup can bind to it before ShowEditor first runs.
    /// </summary>
    Currency currency = new();
    #endregion
}
