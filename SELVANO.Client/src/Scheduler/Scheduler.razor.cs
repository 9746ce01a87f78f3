/*
 * Code-behind for a Blazor calendar page that shows activities in a Syncfusion scheduler, grouped
 * by a chosen set of employees. On initialization it waits until appData knows the current
 * employee and fills the employee cache and current user if they are still empty. It then turns
 * the stored schedule-user ids into EmployeeCacheItem entries that the grouping uses. The sidebar
 * selection is written back to appData when the user clicks show calendar. Event clicks, popup
 * opening and toolbar buttons either open the ActivityPopup editor or seed appData.crmContext and
 * navigate to the new-activity page, which reads that context.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Schedule;
using System.Net.Http.Json;
using Syncfusion.Blazor.DropDowns;
using SELVANO.Client.Pages.Editors.ActivityViews;
using Syncfusion.Blazor.Popups;
using SELVANO.Shared.Enum;
using static SELVANO.Client.Helpers.Utils;
using SELVANO.Client.Resources;
using Microsoft.Extensions.Localization;
using System;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;

namespace SELVANO.Client.Pages.Scheduler
{
    public partial class Scheduler:ComponentBase
    {        
        [Inject] private AppData appData { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }              
        [Inject] private SfDialogService dialogService { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        private DateTime CurrentDate { get; set; } = DateTime.Now;
        private View CurrentView { get; set; } = View.Week;
        private SfSchedule<CalEvent> scheduler;  // Just to store reference: scheduler.RefreshEventsAsync();
        private SfSidebar sbar;
        private bool sbarToggle { get; set; }  // sidebar open state

        /// <summary>
        /// The culture name is read once, when the component is created, and is sent as a "culture"
        /// parameter with the scheduler's data requests.
        /// </summary>
        public Query QueryData = new Query().AddParams("culture", System.Globalization.CultureInfo.CurrentCulture.Name);
        private Dictionary<string, object> htmlColor = new Dictionary<string, object>() { { "background-color", "red"} };

        private SfListBox<string[], EmployeeCacheItem> listBoxUsers;
        private bool IsFirstRender;
        private string[] selectedUsers;
        private List<EmployeeCacheItem> selectedEmployeeCacheItems;

        public string[] GroupData = new string[] { "selectedEmployeeCacheItems" };

        private ActivityPopup activityPopup;            // populate if user user double clicks on schedule

        private string GetOdataAddress()
        {
            // Appends the OData segment to the HttpClient base address, so a base of "/app/" gives
            // ".../app/odata/odcalevents".
            return this.Http.BaseAddress.AbsoluteUri + "odata/odcalevents";
        }

        public void OnEventRendered(EventRenderedArgs<CalEvent> args)
        {
            // Events without a color keep the scheduler's default styling. Colored events get
            // their color as background and a text color picked by GetContrastColor.
            if (!string.IsNullOrEmpty(args.Data.Color))
            {
                var htmlAttribs = new Dictionary<string, object>() { { "style", "background:" + args.Data.Color + "; color:" + SELVANO.Client.Helpers.Utils.GetContrastColor(args.Data.Color) } };
                args.Attributes = htmlAttribs;
            }
        }

        // you have to call JS code to get browser window size.
        public async Task<string> GetSchedulerHeight()
        {
            // Depends on a page-level JavaScript function named getWindowDimensions, which returns
            // the browser window size. A height of 900 becomes "900px".
            WindowDimension windowDimension = await JSRuntime.InvokeAsync<WindowDimension>("getWindowDimensions");
            return windowDimension.Height.ToString() + "px";
        }

        protected override async Task OnInitializedAsync()
        {
            sbarToggle = false;

            // wait until the current employee is known
            while (appData.CurrentEmployee == null)
            {
                // Polls once per second with no limit, so initialization does not continue until
                // another part of the app sets CurrentEmployee.
                await Task.Delay(1000);
            }

            // Fetch employee cache data again
            if (appData.EmployeeCache.Count == 0)
            {
                // The cache is fetched only when it is empty. Ids are stored as strings so they
                // compare directly with the string ids in selectedUsers.
                var activeEmployees = await Http.GetFromJsonAsync<Employee[]>("api/employees/GetUsers");
                foreach(var employee in activeEmployees)
                {
                    appData.EmployeeCache.Add(new EmployeeCacheItem { Id = employee.ID.ToString(), FullName = employee.FullName });
                }
            }

            // An empty string means the current user is not yet known. A null value does not match
            // this check and is not fetched.
            if (appData.CurrentUserId == "")
            {
                Employee? currentUser = await Http.GetFromJsonAsync<Employee>("api/employees/GetCurrentUser");
                appData.CurrentUserId = currentUser.ID.ToString();
                appData.CurrentUserName = currentUser.FullName;
            }

            // GET SCHEDULE USERS
            selectedUsers = appData.ScheduleUsers;
            // With no saved selection, the calendar shows only the current employee.
            if (selectedUsers == null)
            {
                selectedUsers = new List<string> { appData.CurrentEmployee.ID.ToString() }.ToArray();
            }

            List<EmployeeCacheItem> tempEmployees = new List<EmployeeCacheItem>();

            foreach (string id in selectedUsers)
            {
                // Each selected id is looked up in EmployeeCache to get a display name, so every
                // id is expected to be present there.
                tempEmployees.Add(new EmployeeCacheItem
                {
                    Id = id,
                    FullName = appData.EmployeeCache.Find(p => p.Id == id).FullName
                });
            }
            selectedEmployeeCacheItems = tempEmployees;

            appData.AddPageToHistory(navigationManager.Uri);

            IsFirstRender = true;
        }


        private async Task onShowCalendarClickAsync(MouseEventArgs args)
        {
            if (selectedUsers != null)
            {
                // Stored in appData so that OnInitializedAsync restores this selection when the
                // page is opened again.
                appData.ScheduleUsers = selectedUsers;
                sbarToggle = false;  // minimize    

                // Update selectedEmployeeCacheItems
                List<EmployeeCacheItem> tempEmployees = new List<EmployeeCacheItem>();
                foreach (string id in selectedUsers)
                {
                    tempEmployees.Add(new EmployeeCacheItem
                    {
                        Id = id,
                        FullName = appData.EmployeeCache.Find(p => p.Id == id).FullName
                    });
                }
                selectedEmployeeCacheItems = tempEmployees;   // data is now bound to schedulersource
            }
            else
            {
             await dialogService.ConfirmAsync("Select at least one user to display calendar info");
            }
        }

        public void OnNavigating(NavigatingEventArgs args)
        {
        }

        public DateTime GetLocalTime(DateTime globalTime)
        {
            // Rebuilds the value with Kind set to Utc, which also drops milliseconds, then
            // converts it to the local zone. For example, 10:00 with a local offset of UTC+2 gives
            // 12:00.
            DateTime datetimeUtc = new DateTime(globalTime.Year, globalTime.Month, globalTime.Day, globalTime.Hour, globalTime.Minute, globalTime.Second, DateTimeKind.Utc);
            return datetimeUtc.ToLocalTime();
        }

        public string GetCurrentTimezone()
        {
            return TimeZoneInfo.Local.Id;
        }

        public int GetWeekFirstDay()
        {
            // Only a Monday start maps to 1. Every other culture start day, Saturday included,
            // maps to 0.
            if (System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Monday)
            {
                return 1;
            }
            return 0;
        }
        public async Task Refresh()
        {
            // The scheduler field is the component reference, and this reloads its events from the
            // data source.
            await this.scheduler.RefreshEventsAsync();
        }

        public async Task OnPopupOpen(PopupOpenEventArgs<CalEvent> args)
        {
            // Cancelling suppresses the scheduler's built-in editor so that ActivityPopup opens
            // instead, using the clicked event's ID.
            args.Cancel = true;
            string activityId = args.Data.ID;

            await activityPopup.ShowEditor(activityId);
        }

        public async void OnEventClick(EventClickArgs<CalEvent> args)
        {
            await dialogService.AlertAsync("SingleClick");
        }

        public async void OnEventDoubleClick(EventClickArgs<CalEvent> args)
        {
            // A fresh context replaces any previous one. The activity start comes from the clicked
            // event, while activityLocalStart is the next half-hour slot after the current time,
            // not after the event.
            appData.crmContext = new CrmContext();
            appData.crmContext.activity.Start = args.Event.Start;
            appData.crmContext.activityType = enumActivityType.Note;
            appData.crmContext.activityLocalStart = GetNextHalfHourSlotStart(DateTime.Now);    // activity( param is local time slot - CE-645
            appData.crmContext.employee = appData.CurrentEmployee;
            navigationManager.NavigateTo("activity/edit/new", false, false);                 // command (explicitly) no refresh, i.e. don't reload library
        }

        public void addActivity()
        {
            appData.crmContext = new CrmContext();
            // Same hand-off as the double click, but for a Task with zero duration and no event
            // start.
            appData.crmContext.activityType = enumActivityType.Task;

            appData.crmContext.activityLocalStart = GetNextHalfHourSlotStart(DateTime.Now);     // activity( param is local time slot - CE-645
            appData.crmContext.activityDuration = 0;
            appData.crmContext.employee = appData.CurrentEmployee;
            navigationManager.NavigateTo("activity/edit/new", false, false);                 // command (explicitly) no refresh, i.e. don't reload library
        }

        public async Task toolbarClicked(ClickEventArgs args)
        {
            // Any item id other than these three is ignored.
            switch (args.Item.Id)
            {
                case "refresh":
                    await Refresh();
                    break;
                case "add":
                    addActivity();
                    break;
                case "sbar":
                    sbarToggle = !sbarToggle;  // toggle view od sbar
                    break;
            }
        }

        /// <summary>
        /// Filled by deserializing the result of the JavaScript call. Both sizes stay 0 if the
        /// result has no matching values.
        /// </summary>
        public class WindowDimension
        {
            public int Width { get; set; } = 0;
            public int Height { get; set; } = 0;
        }
    }
}
