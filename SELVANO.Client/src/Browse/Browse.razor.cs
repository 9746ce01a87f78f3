/*
 * Browse page for history entries, open only to users in the "User" role. Clicking a history
 * record opens the view page for the kind of item it refers to, using the record's target ID.
 * Saving history is handed off entirely to the shared AppData service.
 */
using System;
using System.Threading.Tasks;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;

namespace SELVANO.Client.Pages.Browse
{
    [Authorize(Roles = "User")]
    [Route("/history/browse")]
    public partial class HistoryBrowse : ComponentBase
    {
        [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<Resources.GlobalRes> Loc { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private System.Net.Http.HttpClient Http { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        public SfGrid<History> Grid;

        public void RecordClickHandler(RecordClickEventArgs<History> args)
        {
            Guid targetId = args.RowData.TargetID;
            // Entity names must match these lowercase strings exactly; any other value, including
            // a different casing, matches no case and leaves navigation unchanged.
            switch (args.RowData.Entity)
            {
                case "contact":
                    navigationManager.NavigateTo($"/contact/view/{targetId}"); break;
                case "company":
                    navigationManager.NavigateTo($"/company/view/{targetId}"); break;
                case "project":
                    navigationManager.NavigateTo($"/project/view/{targetId}"); break;
                case "opportunity":
                    navigationManager.NavigateTo($"/opportunity/view/{targetId}"); break;
            }
        }

        /// <summary>
        /// Holds no state of its own, so any persisted result depends solely on AppData.
        /// </summary>
        protected async Task saveHistory()
        {
            await appData.saveHistory();
        }
    }
}
