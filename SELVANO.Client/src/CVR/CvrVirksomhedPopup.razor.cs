/*
 * Code-behind for a popup that shows one CVR company record with its participants and trades, and
 * either imports it as a new company or combines it into an existing one. ShowView stores the
 * record, the target company and a flag, opens the popup, and awaits GetRelated before
 * re-rendering. ImportCompany and OverwriteCompany first post a contact for each person
 * participant held in deltagers, then post a command to api/commands and navigate according to the
 * semicolon-separated reply. Contacts are only created if GetRelated has already filled deltagers.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.CVR
{
    public partial class CvrVirksomhedPopup
    {
        /// <summary>
        /// Set true by ShowView and set false by the overlay click, cancel and command-completion
        /// paths, each followed by StateHasChanged so the view re-renders.
        /// </summary>
        private bool IsVisible;

        [Inject] IStringLocalizer<Resources.GlobalRes> Loc { get; set; }
        [Inject] SfDialogService dialogService { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AppData appData { get; set; }
        public string CvrId { get; set; }
        [Inject] HttpClient Http { get; set; }

        private cvrFindCompaniesResult virksomhed = new();

        private cvrBranche[] trades;
        private cvrDeltager[] deltagers;

        SfGrid<cvrDeltager> GridDeltagere;
        SfGrid<cvrBranche> GridTrades;
        private bool MapToCVR;
        private Company company { get; set; }

        /// <summary>
        /// The fields are assigned before GetRelated runs because GetRelated builds its request
        /// URLs from virksomhed.ID. StateHasChanged comes after the awaited load so the grids
        /// render the fetched rows.
        /// </summary>
        public async Task ShowView(cvrFindCompaniesResult _virksomhed, Company MapCompany, bool action)
        {
            MapToCVR = action;
            company = MapCompany;
            virksomhed = _virksomhed;

            IsVisible = true;
            await GetRelated();
            StateHasChanged();
        }

        /// <summary>
        /// Runs the participant request and then the trade request one after the other.
        /// </summary>
        public async Task GetRelated()
        {
            // Cleared before the request so a previous company's rows are not kept. An empty API
            // result leaves the field null rather than an empty array.
            deltagers = null;
            var _deltagers = await Http.GetFromJsonAsync<cvrDeltager[]>("api/cvrGetContactsOnCompanyResults?ID=" + virksomhed.ID.ToString().ToUpper());
            if (_deltagers.Length > 0)
            {
                deltagers = _deltagers;
            }

            trades = null;
            var _trades = await Http.GetFromJsonAsync<cvrBranche[]>("api/cvrGetTradeOnCompanyResults?ID=" + virksomhed.ID.ToString().ToUpper());
            if (_trades.Length > 0)
            {
                trades = _trades;
            }
        }

        private void OnOverlayclick(OverlayModalClickEventArgs args)
        {
            IsVisible = false;

            StateHasChanged();
        }

        /// <summary>
        /// Combines the CVR record into the company passed to ShowView. Parameters pair both IDs
        /// upper-cased, so CVR ID abc and company ID def become "ABC;DEF".
        /// </summary>
        public async Task OverwriteCompany()
        {
            Command command = new();
            command.CommandId = "combinesinglefromcvr";
            command.Parameters = virksomhed.ID.ToString().ToUpper() + ";" + company.ID.ToString().ToUpper();
            var endpoint = "api/commands";

            if (deltagers != null)
            {
                foreach(var deltager in deltagers)
                {
                    if (deltager.oplysninger_deltagertype == "person")
                    {
                        if (deltager.oplysninger_navn != null)
                        {
                            Contact contact = new Contact();
                            // Only the first two space-separated words are used. For a name "X Y
                            // Z", FirstNames is "X", LastNames is "Y" and FullName is "X Y". A
                            // one-word name "X" gives LastNames "" and FullName "X " with a
                            // trailing space.
                            string[] words = deltager.oplysninger_navn.Split(' ');
                            contact.FirstNames = words[0];
                            contact.LastNames = words.Length > 1 ? words[1] : "";
                            contact.FullName = contact.FirstNames + " " + contact.LastNames;
                            contact.EmployingCompany = virksomhed.ID;
                            contact.Title = deltager.rolle;

                            // Each contact post is awaited in turn, and all of them finish before
                            // the command is sent.
                            await Http.PostAsJsonAsync("api/contacts",contact);
                        }
                    }
                }
            }

            var result = await Http.PostAsJsonAsync<Command>(endpoint, command);
            if (result.IsSuccessStatusCode)
            {
                var jsonString = await result.Content.ReadAsStringAsync();
                if (jsonString != "")
                {
                    // RemoveEmptyEntries makes a reply such as "ID;" yield one entry. A single
                    // entry takes the lead-or-view branch, and several entries go straight to the
                    // first ID.
                    var ret = jsonString.Split(new[] { ';' },StringSplitOptions.RemoveEmptyEntries);
                    if (ret.Length == 1)
                    {
                        IsVisible = false;
                        StateHasChanged();

                        // A CurrentLead longer than one character means a lead is being converted.
                        // The new company is loaded into appData.CurrentCompany before navigating
                        // back to that lead. An empty lead opens the company view instead.
                        if (appData.CurrentLead.Length > 1)
                        {
                            appData.CurrentCompany = await Http.GetFromJsonAsync<Company>("api/companies/" + ret[0]);
                            navigationManager.NavigateTo("setup/convertlead/" + appData.CurrentLead, false);
                        } else
                        {                            
                            navigationManager.NavigateTo("company/view/" + ret[0], false);
                        }
                    }else
                    {
                        IsVisible = false;
                        StateHasChanged();

                        navigationManager.NavigateTo("company/view/" + ret[0], false);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new company from the CVR record. Only the CVR ID is sent as the parameter,
        /// unlike OverwriteCompany, which also sends the target company ID.
        /// </summary>
        public async Task ImportCompany()
        {
            Command command = new();
            command.CommandId = "importsinglefromcvr";
            command.Parameters = virksomhed.ID.ToString().ToUpper();
            var endpoint = "api/commands";

            if (deltagers != null)
            {
                foreach (var deltager in deltagers)
                {
                    if (deltager.oplysninger_deltagertype == "person")
                    {
                        if (deltager.oplysninger_navn != null)
                        {
                            Contact contact = new Contact();
                            string[] words = deltager.oplysninger_navn.Split(' ');
                            contact.FirstNames = words[0];
                            contact.LastNames = words.Length > 1 ? words[1] : "";
                            contact.FullName = contact.FirstNames + " " + contact.LastNames;
                            contact.EmployingCompany = virksomhed.ID;
                            contact.Title = deltager.rolle;

                            var r = await Http.PostAsJsonAsync("api/contacts", contact);
                        }
                    }
                }
            }

            var result = await Http.PostAsJsonAsync<Command>(endpoint, command);
            if (result.IsSuccessStatusCode)
            {
                var jsonString = await result.Content.ReadAsStringAsync();
                if (jsonString != "")
                {
                    var ret = jsonString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (ret.Length == 1)
                    {
                        IsVisible = false;
                        StateHasChanged();

                        if (appData.CurrentLead.Length > 1)
                        {
                            appData.CurrentCompany = await Http.GetFromJsonAsync<Company>("api/companies/" + ret[0]);
                            navigationManager.NavigateTo("setup/convertlead/" + appData.CurrentLead, false);
                        } else
                        {
                            navigationManager.NavigateTo("company/view/" + ret[0], false);
                        }
                    }
                    else
                    {
                        IsVisible = false;

                        await dialogService.AlertAsync(Loc["CompanyAlreadyThere"] + ".");

                        IsVisible = false;
                        StateHasChanged();

                        navigationManager.NavigateTo("company/view/" + ret[0], false);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the popup without sending any request.
        /// </summary>
        private void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }
    }
}
