/*
 * Merges two companies chosen elsewhere: on load it takes the first two entries of the shared
 * merge list as the kept and redundant company and lets the user swap their roles. After
 * confirmation it saves the kept company, then asks the server to merge the redundant one into it,
 * clearing the list and opening the kept company only if both requests succeed.
 */
using System.Text.Json;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.RichTextEditor;
using System.Net.Http;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Merge.Companies;

[Route("/MergeCompanies")]
public partial class MergeCompaniesView : ComponentBase
{
    [Inject] private SfDialogService dialogService { get; set; }
    [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] private AppData appData {get;set;}
    [Inject] private HttpClient http { get; set; }
    [Inject] private NavigationManager navigationManager { get; set; }


    private Company StayingCompany { get; set; }
    private Company RedundantCompany { get; set; }
    private Company CompanyHolder { get; set; }

    private void SwitchCompanies()
    {
        CompanyHolder = StayingCompany;
        StayingCompany = RedundantCompany;
        RedundantCompany = CompanyHolder;
    }
    private async Task MergeCompanies()
    {
        var isConfirmed = await dialogService.ConfirmAsync((string)Loc["Are you sure you want to merge?"], (string)Loc["Confirm merge"]);
        if (isConfirmed)
        {
            // Saving first stores the kept company's current values before the merge; a failed
            // save stops before the merge request is sent.
            var saveResponse = await http.PutAsJsonAsync("api/Companies/" + StayingCompany.ID, StayingCompany);
            if (!saveResponse.IsSuccessStatusCode) return;
            // With IDs 5 and 9 this gives
            // api/Companies/MergeCompanies?stayingCompany=5&redundantCompany=9.
            var uriSegment = new Url("api/Companies/MergeCompanies").SetQueryParam("stayingCompany", StayingCompany.ID).SetQueryParam("redundantCompany", RedundantCompany.ID);
            var mergeResponse = await http.DeleteAsync((string)uriSegment);
            if (!mergeResponse.IsSuccessStatusCode) return;
            appData.CompaniesToMerge.Clear();
            navigationManager.NavigateTo($"/company/view/{StayingCompany.ID}");
        }
    }
    protected override void OnInitialized()
    {
        // At least two queued companies are required; entries beyond the second are ignored.
        StayingCompany = appData.CompaniesToMerge[0];
        RedundantCompany = appData.CompaniesToMerge[1];
    }
}
