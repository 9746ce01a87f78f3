/*
 * Drives a modal editor for an opportunity's basic fields. ShowEditor loads the record from the
 * API when given a non-empty id, then opens the modal. ValidSubmit sends the record back with a
 * PUT, notifies the parent through DataChanged and closes the modal. Opening and closing change
 * ModalDisplay and ModalClass in two separate steps, with a short delay and a render between them.
 */
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared;
using SELVANO.Shared.Models;
using Flurl.Util;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using System.Text.Json;

namespace SELVANO.Client.Pages.Editors.OpportunityViews
{
    [Authorize(Roles = "User")]
    public partial class OpportunityBasicPopEdit
    {


        private bool IsVisible;
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// Invoked after the PUT completes, so the parent can reload its data.
        /// </summary>
        [Parameter] public EventCallback DataChanged { get; set; }
        private CompanyPick companyPick;
        private ContactPick contactPick;
        private ProjectPick projectPick;
        private SupplierPick supplierPick;
        private Opportunity opportunity = new();
        public string OpportunityId { get; set; }



        public async  Task ShowEditor(string id)
        {
            // With an empty id the fetch is skipped, and the modal opens on whatever opportunity
            // object is already held.
            if (id != "")
            {
               OpportunityId = id;
               opportunity =  await Http.GetFromJsonAsync<Opportunity>("/api/opportunities/{" + OpportunityId + "}");
            }

           await OpenModal();
           StateHasChanged();
        }
       
        bool IsLoadingBasicSave = false;


        protected async Task ValidSubmit()
        {
            IsLoadingBasicSave = true;
            // The PUT and the DataChanged notification run only when OpportunityId is not the
            // empty string.
            if(OpportunityId != "") 
            {
                await Http.PutAsJsonAsync($"/api/opportunities/{opportunity.ID}", opportunity);
                await DataChanged.InvokeAsync();
            }

            IsLoadingBasicSave = false;
            await CloseModal();
            StateHasChanged();
        }
        async Task cancel()
        {
            await CloseModal();
            StateHasChanged();
        }


        
        private string ModalDisplay { get; set; } = "none";
        private string ModalClass { get; set; } = "";

        public async Task CloseModal()
        {
            ModalClass = "";
            // The show class is removed first, then the wait runs, and only then is the element
            // hidden.
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }


        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            StateHasChanged();
            // The render with display block happens before the show class is added, so the element
            // is already displayed when the class changes.
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }

        
    }
}
