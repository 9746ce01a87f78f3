/*
 * Drives a modal editor for one pricelist. ShowEditor either loads an existing record by id or,
 * for the id "new", builds one with defaults, and then shows the dialog. ValidSubmit sends a PUT
 * for an existing record or a POST for a new one; on success it raises DataChanged and hides the
 * dialog. deletePricelist asks the server whether dependent data exists, and deletes only when
 * that check returns no messages and the user confirms. PricelistId keeps the id passed to
 * ShowEditor and chooses between the create and edit paths when saving and deleting.
 */
using BlazorDialog;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Inputs;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using System.Text.Json;

namespace SELVANO.Client.Pages.Management.ProductMgmt
{
    [Authorize(Roles = "Admin,Config,ProductMgr")]
    public partial class PricelistPopEdit : ComponentBase
    {
        #region  ***  Variables  *******************************************
        private bool IsVisible = false;
        private Pricelist pricelist = new();
        [Parameter] public EventCallback DataChanged { get; set; }
        public string PricelistId { get; set; }
        #endregion

        #region  ***  Initialization  **************************************
        public async Task ShowEditor(string id)
        {
            // Currencies are fetched only while the shared appData cache is empty, so later
            // openings of the editor reuse them.
            if (appData.CurrencyCache == null)
                appData.CurrencyCache = await Http.GetFromJsonAsync<Currency[]>("api/currencies");
            if (id != "new")
            {
                PricelistId = id;
                try
                {
                    Pricelist pl = await Http.GetFromJsonAsync<Pricelist>("/api/pricelists/" + PricelistId);
                    // Assigned only after a successful load; if the load fails, the dialog
                    // is not opened.
                    pricelist = pl;
                }
                catch (Exception x)
                {
                    await dialogService.AlertAsync(x.ToString() + ";Alert");
                    return;
                }
            }
            else
            {
                PricelistId = id;
                pricelist = new Pricelist();
                pricelist.Active = true;
                pricelist.TaxPercent = appData.SettingsGlobalCache.DefaultTaxPercent;
                // A new pricelist takes the first cached currency whose IsBase flag is true.
                pricelist.Currency = appData.CurrencyCache
                      .Where(c => (c.IsBase.Equals(true)))
                      .FirstOrDefault().Currency1;
                pricelist.StartDate = DateTime.Now;
                pricelist.IsPriceGroupList = false;
                // The default validity window runs from the moment the editor opens to the same
                // moment one year later.
                pricelist.EndDate = DateTime.Now.AddYears(1);
            }
            IsVisible = true;
            StateHasChanged();
        }
        public void OnTaxPercentChange(Syncfusion.Blazor.Inputs.ChangeEventArgs<decimal?> args)
        {
            // The entered value is stored as a fraction, so entering 20 sets TaxPercent to 0.2.
            // The change is skipped when the previous value is exactly 100 times the new one
            // (previous 20, new 0.2), so a value that is already converted is not divided again.
            if (args.PreviousValue != args.Value * 100)
                pricelist.TaxPercent = args.Value / 100;
        }
        protected async Task ValidSubmit()
        {
            // On a failed PUT or POST, the alert is shown and the method returns with the dialog
            // still open.
            if (PricelistId != "new")
            {
                var putResponse = await Http.PutAsJsonAsync<Pricelist>($"/api/pricelists/{pricelist.ID}", pricelist);
                if (!putResponse.IsSuccessStatusCode)
                {
                    await dialogService.AlertAsync("Error on Save.;Alert");
                    return;
                }
                await DataChanged.InvokeAsync();
            }
            else
            {
                var send1 = "api/pricelists";
                var response = await Http.PostAsJsonAsync<Pricelist>(send1, pricelist);
                if (response.IsSuccessStatusCode)
                {
                    await DataChanged.InvokeAsync();
                    IsVisible = false;
                }
                else
                {
                    await dialogService.AlertAsync("Error on Save.;Alert");
                    return;
                }
            }
            // This line is reached only after a successful save on either path.
            IsVisible = false;
            StateHasChanged();
        }
        protected void toprices()
        {
            navigationManager.NavigateTo($"/price/browse/{pricelist.ID}");
        }

        protected async Task deletePricelist()
        {
            List<string> deleteMessages = new();
            // For an unsaved "new" pricelist the method does nothing.
            if (PricelistId != "new")
            {
                // Each returned message describes data attached to this pricelist, and any single
                // entry blocks the delete.
                deleteMessages = await Http.GetFromJsonAsync <List<string>>("/api/pricelists/checkdata/"+ pricelist.ID);
                if (deleteMessages.Count > 0)
                {
                    await dialogService.ConfirmAsync($"Pricelist '{pricelist.Identifier}' has prices attached and cannot be deleted.");
                    return;
                }
                bool isConfirmed = await dialogService.ConfirmAsync($"{Loc["Areyousureyouwanttodelete"]} '{pricelist.Identifier}'");
                if (!isConfirmed)
                    return;
                // If the delete fails, the dialog stays open and DataChanged is not raised.
                var result = await Http.DeleteAsync("/api/pricelists/" + PricelistId);

                if (result.IsSuccessStatusCode)
                {
                    await DataChanged.InvokeAsync();
                    IsVisible = false;
                }
                else
                {
                    await dialogService.AlertAsync("Error on Save !!");
                }
            }
        }
        private void cancel()
        {
            // Closes without saving. The edited object stays in the pricelist field until the next
            // ShowEditor call replaces it.
            IsVisible = false;
            StateHasChanged();
        }

        #endregion

    }
}
