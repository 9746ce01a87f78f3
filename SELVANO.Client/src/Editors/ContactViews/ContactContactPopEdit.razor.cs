/*
 * Popup editor for one contact, shown as a modal whose visibility is driven by two CSS string
 * properties. A caller passes an id to ShowEditor, which loads the contact over HTTP and opens the
 * modal. A valid submit PUTs the edited contact back, raises DataChanged so the parent can
 * refresh, then closes the modal.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Editors.ContactViews
{
    [Authorize(Roles = "User")]
    public partial class ContactContactPopEdit : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AppData appData { get; set; }
        [Inject] private HttpClient Http { get; set; }
        private Contact contact = new Contact();           

        private bool IsVisible;
        bool IsLoadingSave;

        [Parameter] public EventCallback DataChanged { get; set; }

        private string ModalDisplay { get; set; } = "none";
        private string ModalClass { get; set; } = "";
        public string ContactId { get; set; }

        public async Task ShowEditor(string id)
        {
            // An empty id skips loading, so the modal shows whatever contact is already held, at
            // first a new blank Contact.
            if(id != "")
            {
                ContactId = id;
                Contact dbContact = await Http.GetFromJsonAsync<Contact>("/api/contacts/" + ContactId);
                contact = dbContact;
            }
            await OpenModal();
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            IsLoadingSave = true;
            // When ContactId is empty, submit only closes the modal without saving.
            if (ContactId != "")
            {
                await Http.PutAsJsonAsync($"/api/contacts/{contact.ID}", contact);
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

        public async Task CloseModal()
        {
            ModalClass = "";
            // Removing "show" first and waiting 250 ms lets the hiding transition run before the
            // element is taken out of layout.
            await Task.Delay(250);
            ModalDisplay = "none;";

            StateHasChanged();
        }

        /// <summary>
        /// Shows the modal.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            StateHasChanged();
            // Display is rendered as block before "show" is added, so the class change happens on
            // an already visible element.
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }  
    }
}
