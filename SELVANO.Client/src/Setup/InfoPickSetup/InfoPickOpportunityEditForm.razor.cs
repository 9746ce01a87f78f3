/*
 * Backs a Blazor dialog form that creates, updates or deletes an InfoPickOpportunity through HTTP
 * calls to /api/InfoPickOpportunities, with update and delete also reaching /api/InfoTags.
 * IsNewInfoPick picks between POST and PUT on submit. Every completed action, and cancel, asks the
 * parent InfoPickBrowse to close the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using System.Net.Http.Json;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.Popups;
using System.Web;

namespace SELVANO.Client.Pages.Setup.InfoPickSetup
{
  public partial class InfoPickOpportunityEditForm
  {

      [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }

      [Parameter]
      public InfoPickBrowse InfoPickBrowseParent { get; set; }
      #region " parameter"

      [Parameter] public InfoPickOpportunity InfoPickOpportunity { get; set; }

      /// <summary>
      /// Sends the two DELETE requests only after the user confirms; declining sends nothing and
      /// leaves the dialog open. Both URLs use the Text parameter, escaped for the path.
      /// </summary>
      protected async Task deleteInfoPick()
      {
          if (await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + InfoPickOpportunity.Text + "'?"))
          {
              //correct for potential special character in text
              await Http.DeleteAsync("/api/InfoPickOpportunities/" + Uri.EscapeDataString(Text));
              await Http.DeleteAsync("/api/InfoTags/" + Uri.EscapeDataString(Text));
              InfoPickBrowseParent.CloseOpportunityEditDialog();
          }
      }

      [Parameter]
      public bool IsNewInfoPick { get; set; }

    /// <summary>
    /// Key used in the PUT and DELETE URLs, kept apart from InfoPickOpportunity.Text, which holds
    /// the edited value.
    /// </summary>
    [Parameter]
    public string Text { get; set; }

      [Inject] SfDialogService dialogService { get; set; }
      #endregion

      [Inject]
      private HttpClient Http { get; set; }

    protected async Task ValidSubmit()
    {//correct for potential special character in text 
      //if parameter IsNewInfoPick is true then request to create, else request to update existing data
      //IsNewInfoPick is a parameter to this model
      if (IsNewInfoPick)
      {//post
        await Http.PostAsJsonAsync("/api/InfoPickOpportunities",  InfoPickOpportunity);
        InfoPickBrowseParent.CloseOpportunityEditDialog();
      }
      else
      {//put
        await Http.PutAsJsonAsync("/api/InfoPickOpportunities/" + Uri.EscapeDataString(Text), InfoPickOpportunity);
            // Sends the new text so info tags stored under the old key follow the rename.
            await Http.PutAsJsonAsync("/api/InfoTags/PutInfoTags/" + Uri.EscapeDataString(Text), InfoPickOpportunity.Text);
        
              InfoPickBrowseParent.CloseOpportunityEditDialog();
      }
    }

    /// <summary>
    /// Closes the dialog without sending any request.
    /// </summary>
    private void cancel()
    {
      InfoPickBrowseParent.CloseOpportunityEditDialog();
    }
  }
}
