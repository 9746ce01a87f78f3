/*
 * Modal popup that loads a contact over HTTP, lets it be edited, and saves it with a PUT.
 * ShowEditor sets ContactId and the contact and then opens the modal. ValidSubmit sends the edit
 * and invokes DataChanged so the parent can react. Opening and closing each toggle a display value
 * and a "show" class, with short delays in between.
 */
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using System.Security.Claims;

namespace SELVANO.Client.Pages.Editors.ContactViews;

[Authorize(Roles = "User")]
public partial class ContactBasicPopEdit
{
   
    bool IsVisible = false;
    bool IsLoadingBasicSave = false;

    [Inject]
    IStringLocalizer<Resources.GlobalRes> Loc { get; set; }

    [Inject]
    NavigationManager navigationManager { get; set; }

    [Inject] 
    Services.AppData appData { get; set; }

    [Inject]
    HttpClient Http { get; set; }
   
    Contact contact = new Contact();

    private string ModalDisplay { get; set; } = "none";
    private string ModalClass { get; set; } = "";

    [Parameter] public EventCallback DataChanged { get; set; }
    public string ContactId { get; set; }
    /// <summary>
    /// An empty id skips the fetch, so the modal opens with whatever contact is already held.
    /// </summary>
    public async Task ShowEditor(string id)
    {
        if(id!="")
        {
            ContactId = id;
            contact = await Http.GetFromJsonAsync<Contact>("/api/contacts/{" + ContactId + "}");
        }
        
        await OpenModal();
        StateHasChanged();
    }
    protected async Task ValidSubmit()
    {
        IsLoadingBasicSave = true;
        if (ContactId != "")
        {

            // The URL takes its id from contact.ID, not from ContactId.
            await Http.PutAsJsonAsync((string)$"/api/contacts/{contact.ID}", contact);

            await DataChanged.InvokeAsync();

        }

        IsLoadingBasicSave = false;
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
        // Removing the class is rendered for 250 ms before the element is hidden.
        await Task.Delay(250);
        ModalDisplay = "none;";
        StateHasChanged();
    }

    public async Task OpenModal()
    {
        ModalDisplay = "block;";
        StateHasChanged();
        // The element is displayed and rendered first; the class is added 100 ms later.
        await Task.Delay(100);
        ModalClass = "show";
        StateHasChanged();
    }
}
