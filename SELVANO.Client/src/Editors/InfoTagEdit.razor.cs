/*
 * Shows an info tag in a modal whose visibility comes from two style fields, which OpenModal and
 * CloseModal change in timed steps so a CSS transition can run. ShowEditor either opens with the
 * InfoTag parameter as given or first fetches a tag by id. Submit sends the tag with PUT unless
 * EditOnly is set, then notifies the parent through DataChanged. Delete runs only after the
 * Syncfusion confirm dialog returns true.
 */
using BlazorDialog;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using System.Net.Http.Json;
using SELVANO.Client.Resources;
using System;
using System.Text.Json.Serialization;
using SELVANO.Shared.Models;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Editors
{
    public partial class InfoTagEdit
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] Syncfusion.Blazor.Popups.SfDialogService dialogService { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] Services.AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }

        /// <summary>
        /// The display style and the CSS class are kept apart, so the element can be laid out
        /// before the class that animates it is added.
        /// </summary>
        string ModalDisplay { get; set; } = "none";
        string ModalClass { get; set; } = "";

        bool IsVisible;

        [Parameter]
        public EventCallback DataChanged { get; set; }
        [Parameter] public bool EditOnly {get; set;}

        [Parameter]
        public InfoTag InfoTag { get; set; } = new InfoTag();

        /// <summary>
        /// Set only by the id overload of ShowEditor; delete builds its URL from this value rather
        /// than from InfoTag.ID.
        /// </summary>
        public Guid InfoTagId { get; set; }

        public async Task ShowEditor()
        {
            await OpenModal();
            StateHasChanged();
        }

        public async Task ShowEditor(Guid id)
        {
            InfoTagId = id;
            InfoTag = await Http.GetFromJsonAsync<InfoTag>("/api/infotags/{"+InfoTagId.ToString()+"}");
            await OpenModal();
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            
            // With EditOnly set, no request is sent, and only DataChanged fires before the modal
            // closes.
            if (!EditOnly)
            {
                await Http.PutAsJsonAsync($"/api/infotags/{InfoTag.ID}", InfoTag);
            }

            await DataChanged.InvokeAsync();
            await CloseModal();
            StateHasChanged();
        }

        protected async Task delete()
        {
               var confirmed = await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + InfoTag.Text + "'?");
                // A dismissed or declined dialog gives false, so the tag stays and the modal stays
                // open.
                if (confirmed)
                {
                    await Http.DeleteAsync($"/api/infotags/{InfoTagId}");
                    await DataChanged.InvokeAsync();

                    await CloseModal();
                    StateHasChanged();
                }
        }

        private async Task cancel()
        {
            await CloseModal();
            StateHasChanged();
        }

        public async Task CloseModal()
        {
            ModalClass = "";
            // The 250 ms pause keeps the element displayed while the class removal plays the
            // fade-out; hiding it at once would cut the transition.
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();

        }

        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            StateHasChanged();


            // The 100 ms pause lets the element render displayed first, so adding "show"
            // afterwards starts the transition instead of appearing at once.
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();

        }

    }
}
