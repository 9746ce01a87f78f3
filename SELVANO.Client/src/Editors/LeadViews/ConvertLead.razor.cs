/*
 * Converts a lead into a closed lead linked to a company and a contact, keeping the selection in
 * the shared AppData service. On load it fetches the lead, searches companies by the lead's
 * company name and, if AppData already holds a current company, loads that company's contacts.
 * Clicking a company row makes it current and reloads contacts; clicking a contact row picks the
 * contact. Converting copies the selection onto the lead, closes it and PUTs it back. Convert,
 * delete and back reset the shared lead lists and current lead.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using BlazorDialog;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;


using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.DropDowns;
using static System.Collections.Specialized.BitVector32;

using Newtonsoft.Json.Linq;

using Syncfusion.Blazor.Buttons;

using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Editors.LeadViews
{
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin,Config")]
    [Route("/setup/convertlead/{LeadId}")]
    public partial class ConvertLead : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; } = default!;

        [Parameter]
        public string LeadId { get; set; }

        [Inject]
        private BlazorDialog.IBlazorDialogService dialogService { get; set; } = default!;
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private AppData appData { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        List<Company> company = new List<Company>();
        Contact contactChosen = new Contact();
        List<Contact> contact = new List<Contact>();

        /// <summary>
        /// Display name of the selected company, set from AppData.CurrentCompany on load or on a
        /// company row click.
        /// </summary>
        string ChosenCompany
        { get; set; }

        Lead lead = new Lead();
        bool actChecked { get; set; } = false;

        /// <summary>
        /// Grid references are refreshed after the shared company and contact lists change so the
        /// rows redraw.
        /// </summary>
        SfGrid<Company> comGrid;
        SfGrid<Contact> conGrid;

        public string ChosenContact { get; set; }

        protected override async Task OnInitializedAsync()
        {
            contactChosen = new Contact();
            // The lead must be loaded first because the company search below uses its company
            // name.
            lead = await Http.GetFromJsonAsync<Lead>("/api/leads/{" + LeadId + "}");
            try
            {
                // The name is lower-cased before searching, so "Acme A/S" is sent as "acme a/s". A
                // failed request is only logged and the company list stays empty.
                var results = await Http.GetFromJsonAsync<Company[]>("/api/companies/bynamesearch/" + lead.companyname.ToLower() );
                if (results != null)
                {
                    company = results.ToList();
                    appData.leadsCompanyList = company;                 
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            appData.CurrentLead = lead.id.ToString();
            // A company already in AppData is appended to the search results and its contacts are
            // loaded, so the page opens with that selection.
            if (appData.CurrentCompany != null)
            {
                appData.leadsCompanyList.Add(appData.CurrentCompany);
                ChosenCompany = appData.CurrentCompany.Name;
                var results = await Http.GetFromJsonAsync<Contact[]>("/api/contacts/byemployer/" + appData.CurrentCompany.ID.ToString());
                if (results != null)
                {
                    appData.leadsContactList = results.ToList();
                }
                await comGrid.Refresh();
                await conGrid.Refresh();
            }
        }
        private async Task ConvertCurLead()
        {
            try
            {
                // Without a current company the lead keeps its own company id and name.
                if (appData.CurrentCompany != null)
                {
                    lead.companyid = appData.CurrentCompany.ID;
                    lead.companyname = appData.CurrentCompany.Name;
                }
                // contactChosen starts as a new Contact, so if no contact row was clicked these
                // fields take that empty contact's values.
                lead.contactname = contactChosen.FullName;
                lead.contactphone = contactChosen.PhoneDirect;
                lead.contacttitle = contactChosen.Title;
                lead.contactmail = contactChosen.Email1;

                // Closes the lead and stamps the converting user and local time before the whole
                // lead is sent back.
                lead.closed = true;
                lead.convertedby = appData.CurrentEmployee.NormalizedUserName;
                lead.converteddon = DateTime.Now;                    

                await Http.PutAsJsonAsync($"/api/leads/{lead.id}", lead);

                navigationManager.NavigateTo("/lead/edit/"+ LeadId,false,false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            // This reset runs after the try block, so it happens even when the PUT or navigation
            // threw.
            appData.leadsCompanyList= new List<Company>();
            appData.leadsContactList= new List<Contact>();
            appData.CurrentLead = "";
        }

        protected async Task deleteLead()
        {
            // A "new" lead has nothing stored to delete, so only the shared state below is reset.
            if (LeadId != "new")
            {
                // Message and confirm label are passed as one string joined by ';'. Any result
                // other than "ok" returns before the state reset.
                if (await dialogService.ShowDialog<string>
                ("confirm-dialog", parameters: Loc["Areyousureyouwanttodelete"] + " '" + lead.companyname + "'?;" + Loc["Confirm"] ) != "ok")
                    return;      

                await Http.DeleteAsync("/api/leads/" + LeadId);
                navigationManager.NavigateTo("/lead/browse");
            }

            appData.leadsCompanyList = new List<Company>();
            appData.leadsContactList = new List<Contact>();
            appData.CurrentLead = "";
            appData.CurrentCompany = new Company();
        }
        private void cvrSearch()
        {
            // A null company name is sent as an empty search, and the name is escaped for use as a
            // path segment.
            navigationManager.NavigateTo("/cvrvirksomhed/browse/" + Uri.EscapeDataString(lead.companyname ?? ""));
        }

        private void assign()
        {
            // Assignment changes only the in-memory lead. It is stored only if the lead is later
            // converted and PUT.
            lead.owner = appData.CurrentEmployee.ID;
            lead.ownerNavigation = appData.CurrentEmployee;

            lead.assignkamon = DateTime.Now;
            lead.assignkamby = appData.CurrentEmployee.NormalizedUserName;
            StateHasChanged();
        }

        public void CompanyCreateFromLead()
        {
            appData.comFromLeads.Name = lead.companyname;
            appData.comFromLeads.Street= lead.companystreet;
            appData.comFromLeads.Zip= lead.companyzip;
            appData.comFromLeads.City= lead.companycity;
            appData.comFromLeads.State= lead.companystate;
            appData.comFromLeads.VAT= lead.companyvat;

            // The prefilled company is added to the shared list before the company editor opens.
            appData.leadsCompanyList.Add(appData.comFromLeads);

            navigationManager.NavigateTo("/company/edit/lead");
        }
        public void ContactCreateFromLead()
        {
            // Splits on single spaces: "Anna Maria Jensen" gives first name "Anna" and last name
            // "Maria", and "Jensen" is dropped. An empty name gives "" and null.
            string[] personSplit = (lead.contactname ?? "").Split(' ');

            appData.conFromLeads.FirstNames = personSplit[0];

            appData.conFromLeads.LastNames = personSplit.Length > 1 ? personSplit[1] : null;

            appData.conFromLeads.Email1 = lead.contactmail;
            appData.conFromLeads.PhoneMobile = lead.contactphone;
            appData.conFromLeads.Title = lead.contacttitle;
            appData.leadsContactList.Add(appData.conFromLeads);

            navigationManager.NavigateTo("/contact/edit/lead");
        }

        private async Task RecordClickHandler(RecordClickEventArgs<Company> args)
        {
            try
            {
                // The clicked company becomes current for conversion, and its contacts replace the
                // shared contact list.
                appData.CurrentCompany = args.RowData;
                ChosenCompany = appData.CurrentCompany.Name;

                var results = await Http.GetFromJsonAsync<Contact[]>("/api/contacts/byemployer/" + args.RowData.ID.ToString());
                if (results != null)
                {
                    appData.leadsContactList = results.ToList();                    
                }
                await comGrid.Refresh();
                await conGrid.Refresh();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        private  void RecordContactClickHandler(RecordClickEventArgs<Contact> args)
        {
            try
            {
                contactChosen = args.RowData;
                // The display name is first and last names joined by a space.
                ChosenContact = args.RowData.FirstNames +" "+ args.RowData.LastNames;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Clears the shared lead selection before returning to the page AppData reports as the
        /// previous one.
        /// </summary>
        private void Back()
        {
            appData.leadsCompanyList= new List<Company>();
            appData.leadsContactList= new List<Contact>();
            appData.CurrentLead = "";
            appData.CurrentCompany= new Company();
            navigationManager.NavigateTo(appData.GetGoBackPage(), forceLoad: false, false);
        }
    }
}
