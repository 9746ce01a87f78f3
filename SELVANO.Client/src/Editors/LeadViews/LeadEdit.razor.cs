/*
 * Edits an existing lead or creates one when LeadId is "new", loading data over HTTP into the
 * component fields that the form and handlers share. Initialization fetches the lead, fills the
 * lead-source cache in AppData if it is empty, and picks a matching contact among the contacts
 * employed by the lead's company. ValidSubmit sends the lead with PUT for an existing lead or POST
 * for a new one. The other handlers delete after confirmation, assign the lead to the current
 * employee, post an activity and open its editor, or navigate away.
 */
using BlazorDialog;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Editors.LeadViews
{
    [Route("/lead/edit/{LeadId}")]
    public partial class LeadEdit : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; } = null!;
        [Inject] private IBlazorDialogService dialogService { get; set; } = null!;
        [Inject] private NavigationManager navigationManager { get; set; } = null!;
        [Inject] private AppData appData { get; set; } = null!;
        [Inject] private HttpClient Http { get; set; } = null!;
        [Parameter] public string LeadId { get; set; }

        public DateTime date;
        /// <summary>
        /// createActivity copies only Type from this object into the activity it posts.
        /// </summary>
        private Activity? act = new Activity { Type = -1 };
        private Contact? contact = new Contact();
        private Lead lead = new Lead();
        /// <summary>
        /// Exposes the nullable closed flag as a plain bool, so null reads as false.
        /// </summary>
        private bool MyCheckboxWrapper
        {
            get => lead.closed ?? false;  // Returnér værdien fra din model, eller false hvis null
            set => lead.closed = value;   // Opdater modelens værdi
        }

        Dictionary<string, object> htmlAttribute = new Dictionary<string, object>()
        {
            { "rows", "6" }
        };

        protected override async Task OnInitializedAsync()
        {
            date = DateTime.Now;
            if (LeadId == "new")
            {
                lead = new Lead();
                if (appData.crmContext.company != null)
                {

                }
            }
            else
            {
                // Only existing leads are added to the page history that cancel later reads from.
                lead = await Http.GetFromJsonAsync<Lead>($"/api/leads/" + "{" + LeadId + "}");
                appData.AddPageToHistory(navigationManager.Uri);
            }
            // The lead sources are cached in shared AppData, so they are fetched only while the
            // cache is null.
            if (appData.LeadSourceCache == null) appData.LeadSourceCache = await Http.GetFromJsonAsync<LeadSource[]?>("api/leadsource");
            if (lead.companyid != null)
            {
                var tmp = await Http.GetFromJsonAsync<Contact[]?>($"/api/contacts/byemployer/" + lead.companyid.ToString());
                if (tmp!=null)
                {
                    try
                    {
                        // A contact matches on name, direct phone or first email, and the first
                        // match wins. With no match, contact becomes null.
                        contact = tmp.Where(c => c.FullName == lead.contactname || c.PhoneDirect == lead.contactphone || c.Email1 == lead.contactmail).FirstOrDefault();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    
                }
            }
        }

        protected async Task ValidSubmit()
        {
            // Any LeadId other than "new" is treated as an existing lead and updated with lead.id.
            if (LeadId != "new")
            {
                await Http.PutAsJsonAsync($"/api/leads/{lead.id}", lead);
                navigationManager.NavigateTo("lead/browse");
            }
            else
            {
                string nURI = "api/leads";
                var response = await Http.PostAsJsonAsync(nURI, lead);
                var content = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    // The body is read as a quoted string, so the quotes are stripped before
                    // parsing. A body that is not a GUID makes the Guid constructor throw.
                    content = content.Replace("\"", "");
                    Guid id = new Guid(content);
                    navigationManager.NavigateTo("lead/browse");
                }
                else
                {
                    // A failed create leaves the editor for the root page instead of the lead
                    // list.
                    navigationManager.NavigateTo("/");
                }
            }
        }

        protected async Task createActivity()
        {
            Activity activity = new();
            activity.Subject = "Lead";
            activity.Company = lead.companyid;
            activity.Start = date;    
            // The owner falls back to the lead's owner when there is no current company or its KAM
            // is null.
            activity.Owner = appData.CurrentCompany?.KAM ?? lead.owner;
            activity.Type = act.Type;
            string nURI = "api/activities";
            var response = await Http.PostAsJsonAsync(nURI, activity);
            activity.ID = Guid.NewGuid();
            if (response.IsSuccessStatusCode)
            {
                // On success the server's copy replaces the local one, so the editor opens with
                // the returned ID.
                activity = await response.Content.ReadFromJsonAsync<Activity>();
                navigationManager.NavigateTo("/activity/edit/" + activity.ID.ToString());
            }
        }

        protected async Task deleteLead()
        {
            if (LeadId != "new")
            {
                // Deletion happens only when the dialog returns "ok"; any other answer keeps the
                // lead.
                if (await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + lead.companyname + "'?;" + Loc["Confirm"]) == "ok")
                {
                    await Http.DeleteAsync($"/api/leads/{LeadId}");
                    navigationManager.NavigateTo("/lead/browse");
                }
            }
        }

        void assign()
        {
            // Sets both the owner id and its navigation object, then stamps the assignment time
            // and user.
            lead.owner = appData.CurrentEmployee.ID;
            lead.ownerNavigation = appData.CurrentEmployee;
            lead.assignkamon = DateTime.Now;
            lead.assignkamby = appData.CurrentEmployee.NormalizedUserName;
            StateHasChanged();
        }

        void convert()
        {
            navigationManager.NavigateTo($"/setup/convertlead/{LeadId}");
        }

        void cancel()
        {
            navigationManager.NavigateTo(appData.GetGoBackPage());
        }
    }
}
