/*
 * Code-behind for a dashboard that lists the current employee's activities in a Syncfusion grid.
 * Initialization waits until appData has a current employee, then fetches that employee's
 * activities from the API into the grid's list. Clicking a row stores the activity and its row
 * index in the shared appData CRM context and opens the edit page. When the grid binds again, that
 * stored index is reselected. Each navigation first records the current URI in appData's history.
 */
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;


namespace SELVANO.Client.Pages.Dashboards
{
    public partial class MyDay
    {

        [Inject]
        private IStringLocalizer<Resources.GlobalRes> Loc { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private HttpClient http { get; set; }
        [Inject]
        private Services.AppData appData { get; set; }
        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public bool NotEditable { get; set; } = false;

        SfGrid<Activity> Grid { get; set; }

        List<Activity> Activities { get; set; }

        public void NavigateToDo(MouseEventArgs args)
        {
            appData.AddPageToHistory(navigationManager.Uri);
            navigationManager.NavigateTo("todo/browse");
        }
        public void NavigateToLeads(MouseEventArgs args)
        {
            appData.AddPageToHistory(navigationManager.Uri);
            navigationManager.NavigateTo("lead/browse");
        }

        public async Task RefreshGridAsync()
        {
            await Grid.Refresh();
        }

        public DateTime GetLocalTime(DateTime globalTime)
        {
            // The result keeps only whole seconds and is marked as UTC whatever the input's Kind;
            // for example 14:30:05 UTC becomes 16:30:05 on a UTC+2 machine.
            DateTime deserialDate = new(
                globalTime.Year,
                globalTime.Month,
                globalTime.Day,
                globalTime.Hour,
                globalTime.Minute,
                globalTime.Second,
                DateTimeKind.Utc);
            return deserialDate.ToLocalTime();
        }
   
        public void RecordClickHandler(RecordClickEventArgs<Activity> args)
        {
            Guid id = args.RowData.ID;
            appData.AddPageToHistory(navigationManager.Uri);
            // These two values are read back by OnDataBound after the user returns, to reselect
            // this row.
            appData.crmContext.activity = args.RowData;
            appData.crmContext.selectedrowindex = args.RowIndex;
            navigationManager.NavigateTo("/activity/edit/" + id.ToString());
        }

        public async Task OnDataBound(object args)
        {
            if (appData.crmContext.activity != null)
            {
                // Relies on selectedrowindex having been set along with activity in
                // RecordClickHandler.
                await Grid.SelectRowAsync(appData.crmContext.selectedrowindex.Value);
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Polls once a second until other code sets CurrentEmployee, because the request below
            // needs its ID.
            while (appData.CurrentEmployee is null)
            {
                await Task.Delay(1000);
            }
            // The tripled braces emit literal braces, so the ID goes into the path wrapped in {
            // and }.
            List<Activity>? activities = await http.GetFromJsonAsync<List<Activity>>($"api/Dashboards/GetMyActivities/{{{appData.CurrentEmployee.ID}}}");
            Activities = activities;
        }
    }
}
