/*
 * Popup editor for a single unit record. ShowEditor loads the unit from the units API, or starts a
 * blank one, and makes the popup visible. ValidSubmit sends a PUT for an existing unit or a POST
 * for a new one, shows an alert on failure, and on success raises DataChanged and hides the popup.
 * It then reloads the whole unit list into the shared AppData cache. The "new" value in UnitId
 * selects between the create and update paths, so ShowEditor sets the mode that submit and delete
 * later rely on.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using BlazorDialog;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Management.ProductMgmt
{
    [Authorize(Roles = "Admin,Config,ProductMgr")]
    public partial class UnitPopEdit
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] IBlazorDialogService dialogService { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }

        private bool IsVisible;
        [Parameter] public EventCallback DataChanged { get; set; }
        public string UnitId { get; set; }
        private Unit unit = new();

        /// <summary>
        /// The id "new" selects create mode; any other id is fetched from /api/units/{id} and
        /// replaces the bound unit.
        /// </summary>
        public async Task ShowEditor(string id)
        {
            if (id != "new")
            {
                UnitId = id;
                unit = await Http.GetFromJsonAsync<Unit>("/api/units/" + UnitId);
            }
            else
            {
                UnitId = id;
                unit = new Unit();
            }

            IsVisible = true;
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            if (UnitId != "new")
            {
                // The URL uses unit.ID rather than UnitId, so the record's own ID field decides
                // which resource is replaced.
                var r = await Http.PutAsJsonAsync($"/api/units/{unit.ID}", unit);
                if (r.IsSuccessStatusCode == false)
                {
                    await dialogService.ShowDialog<string>("alert-dialog", "Unable to save changes.;Error on save");
                }
                else
                {
                    await DataChanged.InvokeAsync();
                    IsVisible = false;
                }
            }
            else
            {
                string uri = $"api/units";
                var r = await Http.PostAsJsonAsync(uri, unit);
                if (r.IsSuccessStatusCode == false)
                {
                    // A failed create always reports a non-unique ID, whatever the status code.
                    await dialogService.ShowDialog<string>("alert-dialog", "Please ensure unique value for ID.;Error on save");
                }
                else
                {
                    await DataChanged.InvokeAsync();
                    IsVisible = false;
                }
            }

            StateHasChanged();
            //refresh unit info in appData.UnitCache
            appData.UnitCache = await Http.GetFromJsonAsync<Unit[]>("api/units");
        }

        protected async Task deleteUnit()
        {

            // In create mode nothing exists on the server yet, so the method does nothing.
            if (UnitId != "new")
            {
                string confirmD = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + unit.Name + "'?;" + Loc["Confirm"]);
                // Any reply other than "ok", including a dismissed dialog, cancels the delete.
                if (confirmD != "ok")
                {
                    return;
                }
                await Http.DeleteAsync("/api/units/" + UnitId);
                await DataChanged.InvokeAsync();
                IsVisible = false;
            }
        }
        /// <summary>
        /// Edits are not reverted here; they stay in unit until the next ShowEditor replaces it.
        /// </summary>
        private void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }
    }
}
