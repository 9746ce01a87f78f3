/*
 * Holds the page's state and behaviour. OnInitializedAsync fetches the campaign by CampaignId,
 * records the page in the shared history, builds the grid query and then enables the grid's data
 * source. Menu and toolbar handlers either navigate, refresh, or open the captured dialogs. The
 * three bulk phoner actions share one pattern: collect target IDs from the ticked rows or, if none
 * are ticked, from all filtered rows; ask for confirmation; post a Command to api/commands; and
 * refresh the grid.
 */
using Blazored.LocalStorage;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;
using System.Net.Http.Json;
using Microsoft.Extensions.Localization;
using SELVANO.Shared.Enum;
using SELVANO.Client.Helpers;
using SELVANO.Client.Services;
using Syncfusion.Blazor.Lists;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using SELVANO.Client.Pages.Frames;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Inputs;
using SELVANO.Client.Pages.Selectors;
using Syncfusion.Blazor.DropDowns;

namespace SELVANO.Client.Pages.CampaignViews
{
    public partial class CampaignView
    {
        [Inject]
        IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        [Inject]
        BlazorDialog.IBlazorDialogService dialogService { get; set; }
        [Inject]
        NavigationManager navigationManager { get; set; }
        [Inject]
        AppData appData { get; set; }
        [Inject]
        HttpClient Http { get; set; }

        /// <summary>
        /// Starts as an empty instance so renders before the API call finishes can read its
        /// properties without null checks.
        /// </summary>
        SELVANO.Shared.Models.Campaign campaign = new SELVANO.Shared.Models.Campaign();
        string pageTitle = "ChannelCRM";

        [Parameter]
        public string CampaignId { get; set; }

        SfMenu<MenuItem> MenuObj;
        public SfGrid<CampaignTarget> Grid;
        public Query GridQuery;
        public EmployeeSelectDlg employeeSelectDlg;

        /// <summary>
        /// Gate for the grid's SfDataManager. It becomes true only after campaign and GridQuery are
        /// ready.
        /// </summary>
        private bool IsInitialRender = false;
        private CampaignDescriptionPopEdit campaignDescriptionPopEdit;
        private TargetEditDlg targetEditDlg;

        protected override async Task OnInitializedAsync()
        {
            // The ID is upper-cased before the request, so the same campaign is fetched whatever
            // case the route used.
            campaign = await Http.GetFromJsonAsync<Campaign>("/api/campaigns/" + CampaignId.ToUpper());
            appData.AddPageToHistory(navigationManager.Uri);
            SetGridQuery();
            // Set last, so the render that follows sees the loaded campaign and the finished query
            // together.
            IsInitialRender = true;
        }

        private void SetGridQuery()
        {
            GridQuery = new Query();
            // The grid sends this as an extra parameter with each OData request, which tells the
            // endpoint which campaign's targets to return.
            GridQuery.AddParams("CampaignId", campaign.ID);
        }

        private string GetOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odcampaigntargets?$expand=ActionOwnerNavigation,CompanyNavigation,ContactNavigation,StatusNavigation";
        }

        /// <summary>
        /// Reloads the campaign and then the grid, so both summary fields and target rows reflect
        /// server state.
        /// </summary>
        protected async Task RefreshDetails()
        {
            campaign = await Http.GetFromJsonAsync<Campaign>("/api/campaigns/" + CampaignId.ToUpper());
            await Grid.Refresh();
        }

        protected async Task GridRefresh()
        {
            await Grid.Refresh();
        }

        public async Task RecordTargetClickHandler(RecordClickEventArgs<CampaignTarget> args)
        {
            await targetEditDlg.ShowEditor(args.RowData.ID.ToString());
        }

        public string GetLocalTime(DateTime? globalTime)
        {
            if (globalTime != null)
            {
                DateTime tmpTime = (DateTime)globalTime;
                // Rebuilding the value keeps only the date down to whole seconds and gives it
                // Unspecified kind. ToLocalTime then treats it as UTC. For example, 12:00:30.900
                // stored becomes 12:00:30 and, at UTC+2, is shown as 14:00.
                DateTime local = new DateTime(tmpTime.Year, tmpTime.Month, tmpTime.Day, tmpTime.Hour, tmpTime.Minute, tmpTime.Second);
                String ret = local.ToLocalTime().ToString("g");
                return ret;
            }
            else
                return "";
        }

        /// <summary>
        /// Passes the activity setup to the next page through the shared AppData instance, so
        /// crmContext must be filled before NavigateTo is called.
        /// </summary>
        public void AddActivity()
        {
            // Save param for new page
            appData.crmContext = new Services.CrmContext();
            appData.crmContext.activityType = enumActivityType.Note;
            appData.crmContext.activityLocalStart = Utils.GetNextHalfHourSlotStart(DateTime.Now);
            appData.crmContext.activityDuration = 0;
            appData.crmContext.campaign = campaign;
            // Switch to activity editor
            navigationManager.NavigateTo("activity/edit/new");
        }
        public async Task EditDescription()
        {
          await campaignDescriptionPopEdit.ShowEditor(CampaignId);
        }

        private async Task MenuSelected(MenuEventArgs<MenuItem> args)
        {
            switch (args.Item.Id)
            {
                case "back":
                    navigationManager.NavigateTo(appData.GetGoBackPage()); break;
                case "refresh":
                    await RefreshDetails(); break;
                case "editall":
                    navigationManager.NavigateTo("campaign/edit/" + campaign.ID.ToString()); break;
            }
        }
        private async Task AddByLookup()
        {
            await targetEditDlg.ShowEditor("new", CampaignId);
        }

        private async Task ChangePhonerToKAM()
        {
            // Builds body as semicolon-terminated IDs. For example, two ticked targets with IDs A
            // and B give "A;B;" and count 2, and the count is shown in the confirm text.
            int count = 0;
            string body = "";
            if (Grid.SelectedRecords.Count > 0)
            {
                foreach(CampaignTarget target in Grid.SelectedRecords)
                {
                    body = body + target.ID.ToString() + ";";
                    count++;
                }
            }
            else
            {
                var targetList = await (Grid.GetFilteredRecordsAsync()) as List<object>;
                if(targetList.Count>0)
                {
                    foreach(CampaignTarget target in targetList)
                    {
                        body = body + target.ID.ToString() + ";";
                        count++;
                    }
                }
            }
            // Any answer other than "ok" cancels without sending a request.
            if(await dialogService.ShowDialog<String>("confirm-dialog", Loc["ChangePhonerToKAMfor"]+" "+count.ToString()+" "+Loc["Targets"] + ";" + Loc["Confirm"]) != "ok")
                return;

            Command cmd = new Command();
            cmd.CommandId = "changephonertokam";
            cmd.Body = body;
            // This command and removephonerfortargets pass the campaign ID as Parameters, while
            // the select-phoner command passes the chosen employee ID instead.
            cmd.Parameters = CampaignId;
            string uri = "api/commands";
            var Result = await Http.PostAsJsonAsync(uri, cmd);
            await GridRefresh();

        }
        private async Task RemovePhoner()
        {
            int count = 0;
            string body = "";
            if (Grid.SelectedRecords.Count > 0)
            {
                foreach (CampaignTarget target in Grid.SelectedRecords)
                {
                    body = body + target.ID.ToString() + ";";
                    count++;
                }
            }
            else
            {
                var targetList = await (Grid.GetFilteredRecordsAsync()) as List<object>;
                if (targetList.Count > 0)
                {
                    foreach (CampaignTarget target in targetList)
                    {
                        body = body + target.ID.ToString() + ";";
                        count++;
                    }
                }
            }
            if (await dialogService.ShowDialog<String>("confirm-dialog", Loc["RemovePhonerFor"] + " " + count.ToString() + " " + Loc["Targets"] + ";" + Loc["Confirm"]) != "ok")
                return;

            Command cmd = new Command();
            cmd.CommandId = "removephonerfortargets";
            cmd.Body = body;
            cmd.Parameters = CampaignId;
            string uri = "api/commands";
            var Result = await Http.PostAsJsonAsync(uri, cmd);
            await GridRefresh();

        }

        private void SelectPhoner()
        {
            employeeSelectDlg.Show();

        }

        private async Task SelectPhonerChanged(Guid? EmployeeId)
        {
            // A null employee, for example when the picker closes without a choice, leaves the
            // targets unchanged.
            if (EmployeeId != null)
            {
                int count = 0;
                string body = "";
                if (Grid.SelectedRecords.Count > 0)
                {
                    foreach (CampaignTarget target in Grid.SelectedRecords)
                    {
                        body = body + target.ID.ToString() + ";";
                        count++;
                    }
                }
                else
                {
                    var targetList = await (Grid.GetFilteredRecordsAsync()) as List<object>;
                    if (targetList.Count > 0)
                    {
                        foreach (CampaignTarget target in targetList)
                        {
                            body = body + target.ID.ToString() + ";";
                            count++;
                        }
                    }
                }
                if (await dialogService.ShowDialog<String>("confirm-dialog", Loc["ChangePhonerFor"] + " " + count.ToString() + " " + Loc["Targets"] +";"+ Loc["Confirm"]) != "ok")
                    return;

                Command cmd = new Command();
                cmd.CommandId = "changephonerfortargets";
                cmd.Body = body;
                // Parameters carries the chosen employee's Guid as a string. The target IDs go in
                // body.
                cmd.Parameters = EmployeeId.Value.ToString();
                string uri = "api/commands";
                var Result = await Http.PostAsJsonAsync(uri, cmd);
                await GridRefresh();
            }
        }
        private async Task TargetMenuSelected(MenuEventArgs<MenuItem> args)
        {
            switch (args.Item.Id)
            {
                case "addbylookup":
                    await AddByLookup(); break;
                case "addcompaniesbycriteria":
                    // The ID is upper-cased in the route. The trailing flag is false for add and
                    // true for remove.
                    navigationManager.NavigateTo("/campaignaddcompanies/" + campaign.ID.ToString().ToUpper() + "/false"); break;
                case "removecompaniesbycriteria":
                    navigationManager.NavigateTo("/campaignaddcompanies/" + campaign.ID.ToString().ToUpper() + "/true"); break;
                case "addcontactsbycriteria":
                   navigationManager.NavigateTo("/campaignaddcontacts/" + campaign.ID.ToString().ToUpper() + "/false"); break;
                case "removecontactsbycriteria":
                  navigationManager.NavigateTo("/campaignaddcontacts/" + campaign.ID.ToString().ToUpper() + "/true"); break;
                case "changephonertokam":
                    await ChangePhonerToKAM(); break;
                case "selectphoner":
                    SelectPhoner(); break;
                case "removephoner":
                    await RemovePhoner(); break;
            }
        }

        public void toolbarTargetsClicked(ClickEventArgs args)
        {
            // Only the refresh item acts. The caption and separator items have no Id that matches.
            if (args.Item.Id == "refresh")
                Grid.Refresh();
        }
    }
}
