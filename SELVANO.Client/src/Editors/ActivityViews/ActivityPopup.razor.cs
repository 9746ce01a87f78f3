/*
 * Partial class behind the activity popup: ShowEditor loads the activity, its parties and, once,
 * the activity categories, then makes the popup visible. The LocalStart and LocalFinish properties
 * sit between the date pickers and the activity, turning local input into UTC and updating
 * Duration as either end moves. LocationChanged can fill the location from the linked contact and
 * company. ValidSubmit saves with a PUT and notifies the parent through DataChanged; cancel only
 * hides, and EditAll hides and navigates to the full editor for the same id.
 */
namespace SELVANO.Client.Pages.Editors.ActivityViews
{
    using SELVANO.Client;
    using SELVANO.Client.Helpers;
    using SELVANO.Client.Resources;
    using SELVANO.Client.Services;
    using SELVANO.Shared.Models;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.Extensions.Localization;
    using System.Runtime.CompilerServices;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Navigations;
    using System.Linq;
    using System.Net.Http.Json;

    public partial class ActivityPopup
    {
        [Parameter]
        public EventCallback DataChanged { get; set; }

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private AppData appData { get; set; }

        [Inject]
        private HttpClient Http { get; set; } = default!;

        /// <summary>
        /// Popup visibility; set true by ShowEditor and false by ValidSubmit, cancel and EditAll.
        /// </summary>
        private bool IsVisible;
        private SfTab tabs;

        public String ActivityId { get; set; }
        private Syncfusion.Blazor.Grids.SfGrid<SELVANO.Shared.Models.ActivityParty> GridParties;

        /// <summary>
        /// The activity under edit; an empty instance until ShowEditor replaces it with the fetched
        /// record.
        /// </summary>
        private SELVANO.Shared.Models.Activity activity = new() { };

        public DateTime? LocalStart
        {
            get
            {
                if (activity.Start > DateTime.MinValue)
                {
                    // Each read rewrites Duration from the stored times, so the minutes always
                    // follow Start and Finish.
                    activity.Duration = (activity.Finish - activity.Start).TotalMinutes;
                    return activity.Start.ToLocalTime();
                }
                return null;
            }
            set
            {
                if (value.HasValue)
                {
                    activity.Start = value.Value.ToUniversalTime();
                    // The stored Duration carries over: a new start of 14:00 UTC with Duration 45
                    // sets Finish to 14:45 UTC.
                    activity.Finish = activity.Start.AddMinutes((double)activity.Duration);
                }
            }
        }

        public DateTime? LocalFinish
        {
            get
            {
                if (activity.Finish > DateTime.MinValue)
                {
                    activity.Duration = (activity.Finish - activity.Start).TotalMinutes;
                    return activity.Finish.ToLocalTime();
                }
                return null;
            }
            set
            {
                // A null value leaves Start, Finish and Duration unchanged.
                if (value.HasValue)
                {
                    activity.Finish = value.Value.ToUniversalTime();
                    // Finish never ends up earlier than Start; such input collapses the activity
                    // to zero minutes.
                    if (activity.Finish < activity.Start) activity.Finish = activity.Start;
                    activity.Duration = (activity.Finish - activity.Start).TotalMinutes;
                    
                }

            }
        }

        public class LocationField
        {
            public string ID { get; set; }
            public string Text { get; set; }
        }

        public List<LocationField> LocationFields = new List<LocationField>();

        private void LocationChanged(Syncfusion.Blazor.DropDowns.ChangeEventArgs<String, LocationField> args)
        {
            if (args.Value.EndsWith(".."))
            {
                string s = "";
                // The text is built as contact name, then company name, street, zip and city, each
                // name truncated to 50 characters first.
                if (activity.ContactNavigation != null) s = s + Helpers.Utils.TruncateWithEllipsis(activity.ContactNavigation.FullName, 50) + " ";
                if (activity.CompanyNavigation != null) s = s + Helpers.Utils.TruncateWithEllipsis(activity.CompanyNavigation.Name, 50) + " " + activity.CompanyNavigation.Street + " " + activity.CompanyNavigation.Zip + " " + activity.CompanyNavigation.City;
                // The whole result is limited to 255 characters before it is stored as the
                // location.
                s = Helpers.Utils.TruncateWithEllipsis(s, 255);
                activity.Location = s;
            }
        }

        public async Task ShowEditor(string id)
        {
            // Rebuilt on every call; the last entry, whose text ends in two dots, is the one
            // LocationChanged reacts to.
            LocationFields = new List<LocationField>
            {
                new LocationField() { ID = Loc["Office"], Text = Loc["Office"]},
                new LocationField() { ID = Loc["Customer"], Text = Loc["Customer"]},
                new LocationField() { ID = Loc["Fetch.."], Text = Loc["Fetch.."]},
            };

            // Without an id the popup reuses whatever activity and ActivityId it already holds.
            if (id != "")
            {
                ActivityId = id;
                activity = await Http.GetFromJsonAsync<SELVANO.Shared.Models.Activity>("/api/Activities/{" + ActivityId + "}");
            }

            IsVisible = true;

            if (appData.ActivityCategoryCache == null)
            {
                appData.ActivityCategoryCache = await Http.GetFromJsonAsync<ActivityCategory[]>("api/ActivityCategories");
            }

            var rec = await Http.GetFromJsonAsync<ActivityParty[]>("api/activityparties/partiesforactivity/" + ActivityId.ToUpper());

            // No parties results in null, anything else in the fetched array.
            if (rec.Length == 0)
            {
                parties = null;
            }
            else
            {
                parties = rec;
            }
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            // With an empty ActivityId no request is made and the popup simply closes.
            if (ActivityId != "")
            {
                var response = await Http.PutAsJsonAsync($"/api/Activities/{activity.ID}", activity);
                // A non-success status keeps the popup open and skips DataChanged.
                if (!response.IsSuccessStatusCode) return;
                await DataChanged.InvokeAsync();
            }

            IsVisible = false;
            StateHasChanged();
        }

        private void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }

        protected void EditAll()
        {
            IsVisible = false;
            navigationManager.NavigateTo("/activity/edit/" + ActivityId, false);
        }

        private string GetPartyTypeName(int pType)
        {
            if (pType > 0)
            {
                // Looks up the party type's name in the shared AppData list.
                return (appData.partyTypeData.FirstOrDefault(s => s.Id == pType).TypeName);
            }
            else
            {
                return "";
            }
        }

        Dictionary<string, Object> htmlAttribute = new Dictionary<string, Object>()
        {
            { "rows", "16" }
        };

        private string GetHeader()
        {
            if (activity != null)
            {
                // A Type of -1 shows the localized generic label instead of a type name; a null
                // activity gives an empty header.
                if (activity.Type != -1)
                {
                    return appData.activityTypeData.First(s => s.Id == activity.Type.ToString()).TypeName;
                }
                else
                {
                    return Loc["Activity"];
                }
            }
            return "";
        }

        /// <summary>
        /// Rows for the party grid; starts empty and is replaced by ShowEditor.
        /// </summary>
        private ActivityParty[] parties = new ActivityParty[0];
    }
}
