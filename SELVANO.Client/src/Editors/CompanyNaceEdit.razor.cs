/*
 * Edits one company and NACE code pairing in a dialog. ShowEditor loads the record by company id
 * and code from the API and makes the editor visible. Submit writes it back with PUT, and delete
 * removes it after a confirmation. After either change, DataChanged fires before the editor hides.
 * Submit and delete build their URLs from the loaded record, so ShowEditor has to run first.
 */
using BlazorDialog;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using System;
using SELVANO.Shared.Models;
using SELVANO.Client.Shared;
using SELVANO.Client.Services;

namespace SELVANO.Client.Pages.Editors
{
    public partial class CompanyNaceEdit
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] IBlazorDialogService dialogService { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }

        [Parameter]
        public EventCallback DataChanged { get; set; }
        
        CompanyNace companyNace = new CompanyNace();
        bool IsVisible;
        public Guid CompanyId { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Called from outside the component's own event handling, so StateHasChanged is needed to
        /// render the fetched record and the now-visible editor.
        /// </summary>
        public async Task ShowEditor(Guid companyid, string code)
        {
            CompanyId = companyid;
            Code = code;
            companyNace = await Http.GetFromJsonAsync<CompanyNace>($"/api/companynaces/{CompanyId.ToString().ToUpper()}/{Code}");
            IsVisible = true;
            StateHasChanged();
        }
        protected async Task ValidSubmit()
        {
            await Http.PutAsJsonAsync($"/api/companynaces/{companyNace.Company}/{companyNace.Code}", companyNace);
            // The parent is notified before the editor hides, so it can refresh whatever lists the
            // pairing.
            await DataChanged.InvokeAsync();
            IsVisible = false;
            StateHasChanged();
        }
        protected async Task delete()
        {
            // The dialog text holds the prompt and the confirm label separated by a semicolon; any
            // response other than "ok" returns without touching the record.
            var response = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttoremove"] + " '" + companyNace.Code + "'? ;" + Loc["Confirm"]);
            if (response != "ok")
            {
                return;
            }
            await Http.DeleteAsync($"/api/companynaces/{companyNace.Company.ToString().ToUpper()}/{companyNace.Code}");
            await DataChanged.InvokeAsync();
            IsVisible = false;
            StateHasChanged();
        }
        private void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }
    }
}
