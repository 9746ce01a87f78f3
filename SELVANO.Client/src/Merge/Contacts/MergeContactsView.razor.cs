/*
 * Lets the user choose which of two contacts survives a merge. The pair comes from shared app data
 * at start and can be swapped; after confirmation the survivor is saved with a PUT, then the merge
 * is requested with a DELETE, and only if both succeed is the shared list cleared and the
 * survivor's page opened.
 */
using Microsoft.AspNetCore.Components;
using Flurl;
using Syncfusion.Blazor.Popups;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Merge.Contacts;

[Route("/MergeContacts")]
public partial class MergeContactsView
{
    [Inject]
    SfDialogService dialogService { get; set; }
    [Inject]
    IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject]
    AppData appData { get; set; }
    [Inject]
    private HttpClient http { get; set; }
    [Inject]
    private NavigationManager navigationManager { get; set; }
    private Contact StayingContact { get; set; }
    private Contact RedundantContact { get; set; }
    /// <summary>
    /// Temporary slot used only by the swap below.
    /// </summary>
    private Contact ContactHolder { get; set; }

    private void SwitchContacts()
    {
        ContactHolder = StayingContact;
        StayingContact = RedundantContact;
        RedundantContact = ContactHolder;
    }

    private async Task MergeContacts()
    {
        if (await dialogService.ConfirmAsync(Loc["Are you sure you want to merge?"], Loc["Confirm merge"]))
        {
            // The tripled braces put literal braces around the ID, so ID 7 gives api/Contacts/{7}.
            var saveResponse = await http.PutAsJsonAsync($"api/Contacts/{{{StayingContact.ID}}}", StayingContact);
            // A failed save returns silently, so no merge is requested and the shared list stays
            // filled.
            if (!saveResponse.IsSuccessStatusCode) return;
            var url = new Url("api/Companies/MergeContacts").SetQueryParam("stayingContact", StayingContact.ID).SetQueryParam("redundantContact", RedundantContact.ID);
            var mergeResponse = await http.DeleteAsync((string)url);
            if (!mergeResponse.IsSuccessStatusCode) return;
            appData.ContactsToMerge.Clear();
            navigationManager.NavigateTo($"/Contact/View/{StayingContact.ID}");
        }
    }

    protected override void OnInitialized()
    {
        // Needs at least two queued contacts; the first one starts as the contact that is kept.
        StayingContact = appData.ContactsToMerge[0];
        RedundantContact = appData.ContactsToMerge[1];
    }
}
