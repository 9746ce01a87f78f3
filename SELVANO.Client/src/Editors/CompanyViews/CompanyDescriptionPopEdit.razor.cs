/*
 * Runs a modal editor for a company's description. ShowEditor loads the company, loads the country
 * list unless AppData already caches it, and then opens the modal. Typed text is held in textToAdd
 * and is added to the top of the description when textChanged runs. A valid submit PUTs the whole
 * company, raises DataChanged so the parent can refresh, and closes the modal, while cancel only
 * closes it.
 */
using System.Net.Http.Json;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace SELVANO.Client.Pages.Editors.CompanyViews
{
    [Authorize(Roles = "User")]
    public partial class CompanyDescriptionPopEdit
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private AppData appData { get; set; }
        [Inject]
        HttpClient Http { get; set; }
        Company company { get; set; } = new Company();
        bool editHidden { get; set; } = true;
        private bool IsLoadingSave = false;
        string ModalDisplay = "none";
        string ModalClass = "";
        [Parameter]
        public EventCallback DataChanged { get; set; }
        public string CompanyId { get; set; }
        private bool IsVisible { get; set; }
        public async Task ShowEditor(string id)
        {
            // An empty id skips loading and reopens the modal with whatever company is already
            // held.
            if(id != "")
            {
                editHidden = true;
                textToAdd = null;
                CompanyId = id;
                company = await Http.GetFromJsonAsync<Company>("/api/Companies/{" + CompanyId + "}");
                if (appData.CountryCache == null) appData.CountryCache = await Http.GetFromJsonAsync<Country[]>("api/Countries");
            }
            await OpenModal();

            StateHasChanged();
        }
        Dictionary<string, Object> htmlAttribute = new Dictionary<string, Object>()
        { { "rows", "20" }
        };
        private string textToAdd {get;set;}
        public async Task OpenModal()
        {
            ModalDisplay = "block;";

            // The element is displayed before the show class is added, so a CSS transition on that
            // class can run. CloseModal does these steps in the reverse order.
            await Task.Delay(100);

            ModalClass = "show";
            StateHasChanged();
        }
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }
        protected void textChanged( )
        {
            // Puts the pending text on its own line above the old description. For example, "Call
            // back" and "Met" give "Call back", a newline, then "Met". Clearing textToAdd keeps
            // the next change from adding it twice.
            company.Description = textToAdd + Environment.NewLine + company.Description;
            textToAdd = null;
        }
        public void textOnInput( ChangeEventArgs e)
        {
            textToAdd = (e.Value.ToString());

            StateHasChanged();
        }
        private void InvalidFormSubmitted(EditContext editContext)
        {
            // Clears editHidden when validation fails. ShowEditor sets it back to true for the
            // next company.
            editHidden = false;
        }
        /// <summary>
        /// Save a Company
        /// </summary>
        protected async Task ValidSubmit()
        {
            IsLoadingSave = true;

            // CompanyId only decides whether the save happens. The PUT address comes from
            // company.ID.
            if (CompanyId != "")
            {
                await Http.PutAsJsonAsync($"/api/Companies/{company.ID}", company);
                await DataChanged.InvokeAsync();
            }

            IsLoadingSave = false;
            await CloseModal();
            StateHasChanged();
        }
        private async Task cancel()
        {
            await CloseModal();
            StateHasChanged();
        }
    }
}
