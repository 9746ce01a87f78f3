/*
 * A routed Blazor page, rendered through its own BuildRenderTree, for creating or editing a CVR
 * segment. A segment holds a name, a phone-only flag, an updated-since date, up to three
 * employee-count groups, three zip ranges and three trade-code ranges. On load it either starts a
 * blank segment for the id new or fetches the stored one. From the current criteria it derives
 * GridQuery, the parameters of a paged OData grid of sample rows, and segmentCount, a total from a
 * separate count endpoint; each filter change handler updates the segment, rebuilds GridQuery and
 * then refetches the count. Save writes the segment, Save and run also queues an import command
 * for it, and delete and cancel return through the history kept in appData.
 */
using BlazorDialog;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;

namespace SELVANO.Client.Pages.CVR
{
    /// <summary>
    /// The route value is kept as text: the literal "new" switches OnInitializedAsync, ValidSubmit,
    /// SaveAndRun and deleteCVRSegment into create mode, and any other value is used as the segment
    /// key in API paths.
    /// </summary>
    [Route("/cvrsegment/edit/{CVRSegmentId}")]
    public class CVRSegmentEdit : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private IBlazorDialogService dialogService { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Shared navigation history: this page adds its own address on load, and save, cancel and
        /// delete read the page to return to from it.
        /// </summary>
        [Inject]
        private AppData appData { get; set; }
        /// <summary>
        /// Used for every API call; its BaseAddress also forms the OData address of the sample grid
        /// in GetOdataAddress.
        /// </summary>
        [Inject]
        private HttpClient Http { get; set; }
        /// <summary>
        /// The form model and the only input to both SetGridQuery and GetSegmentCount.
        /// OnInitializedAsync replaces it as a whole, and the input ValueChanged callbacks write
        /// into it field by field.
        /// </summary>
        private CVRSegment cvrSegment = new CVRSegment();
        [Parameter]
        public string CVRSegmentId { get; set; }
        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree once the grid has rendered,
        /// so it is null during the first render.
        /// </summary>
        public SfGrid<CVRGetSegmentResult> Grid;
        /// <summary>
        /// Passed as the grid's Query parameter on every render, so a new value from SetGridQuery
        /// reaches the grid on the next render.
        /// </summary>
        public Query GridQuery;
        /// <summary>
        /// Stays false until OnInitializedAsync has finished, which keeps the data manager, and
        /// with it the OData request, out of any render that happens while loading is still
        /// awaited.
        /// </summary>
        private bool IsInitialRender;
        /// <summary>
        /// Shown above the grid. For a new segment no count is fetched on load, so it reads 0 until
        /// the first filter change triggers GetSegmentCount.
        /// </summary>
        public int segmentCount;
        /// <summary>
        /// True while a plain save is in progress; the Save button then shows a spinner instead of
        /// its label.
        /// </summary>
        private bool IsLoadingSave;
        /// <summary>
        /// True while SaveAndRun is in progress. ValidSubmit checks it so that it does not also
        /// raise IsLoadingSave.
        /// </summary>
        private bool IsLoadingSaveAndRun;

        /// <summary>
        /// The small OR pill placed between alternative criteria groups; its id ties it to the #or
        /// rules in PageStyles.
        /// </summary>
        private const string OrBadge = "<div class=\"badge bg-label rounded-pill\" id=\"or\">OR</div>";

        /// <summary>
        /// Injected as raw markup at the end of BuildRenderTree. The ids mar, Nace, NaceZip and
        /// Head are set on columns by AddZipTextBox and AddNaceFieldPick and in the section
        /// headings, and the media query moves them on screens up to 767px wide.
        /// </summary>
        private const string PageStyles = @"<style>
    .form-group-narrow {
        margin-bottom: .5rem;
    }

    .control-label-narrow {
        margin-bottom: 0;
        font-size: .750rem;
    }

    .edit-form-label {
        padding-top: calc(.25rem + 1px);
        padding-left: 15px;
        padding-bottom: calc(.25rem + 1px);
        font-size: .875rem;
        line-height: 1.5;
        font-weight: 700 !important;
        justify-content: center;
    }

    #mar {
        margin-right: -18px
    }

    #or {
        background-color: #80808033;
        width: 26px;
        display: flex;
        height: 18px;
        color: #a948a9;
        font-weight: 628;
        margin-top: 14px;
        justify-content: center;
        font-size: x-small;
    }

    @media (max-width: 767px) {

        #or {
            margin-top: 30px;
            margin-bottom: 8px;
            margin-left: 13px;
        }

        #Nace {
            margin-top: 35px;
            margin-bottom: 5px;
        }

        #NaceZip {
            margin-top: 11px;
            margin-bottom: -23px;
        }

        #Head {
            margin-top: 25px;
        }
    }
</style>";

        /// <summary>
        /// Blazor may render while this method is still awaiting, so the grid's data source is
        /// switched on only at the end, after cvrSegment and GridQuery are ready.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Create mode: a fresh model with Running false, no count request and no history
            // entry.
            if (CVRSegmentId == "new")
            {
                cvrSegment = new CVRSegment();
                cvrSegment.Running = false;
            }
            else
            {
                // Fetches the stored segment by the upper-cased route value. GetFromJsonAsync
                // throws on a non-success status, so a missing segment stops initialization here.
                cvrSegment = await Http.GetFromJsonAsync<CVRSegment>("/api/cvrsegments/" + CVRSegmentId.ToUpper());
                // The count needs the loaded criteria, so it must follow the fetch.
                await GetSegmentCount();
                // Only existing segments are added to the history; the go-back target used after
                // saving comes from this list.
                appData.AddPageToHistory(navigationManager.Uri);
            }

            // Runs in both modes, so a new segment starts with a query holding only
            // HasPhoneOnly=false.
            SetGridQuery();
            IsInitialRender = true;
        }

        /// <summary>
        /// Builds one GET to the count endpoint with every criterion present, using an empty value
        /// for each unset one, and stores the first row's SegmentCount in segmentCount. Callers run
        /// SetGridQuery first, so the grid and the count describe the same criteria.
        /// </summary>
        private async Task GetSegmentCount()
        {
            // bool.ToString yields "True" or "False", so the flag is always sent, with a capital
            // first letter.
            var HasPhoneOnly = cvrSegment.HasPhoneOnly.ToString();
            // Each block below turns a null or empty model value into an empty string, so a key is
            // never dropped and an unset criterion is sent as, for example, Zip1To= with nothing
            // after it.
            var EmployeeCountGroup1 = "";
            if (cvrSegment.NoOfEmployees1 != null && cvrSegment.NoOfEmployees1 != "")
            {
                EmployeeCountGroup1 = cvrSegment.NoOfEmployees1;
            }
            var EmployeeCountGroup2 = "";
            if (cvrSegment.NoOfEmployees2 != null && cvrSegment.NoOfEmployees2 != "")
            {
                EmployeeCountGroup2 = cvrSegment.NoOfEmployees2;
            }
            var EmployeeCountGroup3 = "";
            if (cvrSegment.NoOfEmployees3 != null && cvrSegment.NoOfEmployees3 != "")
            {
                EmployeeCountGroup3 = cvrSegment.NoOfEmployees3;
            }
            var Zip1From = "";
            if (cvrSegment.Zip1From != null && cvrSegment.Zip1From != "")
            {
                Zip1From = cvrSegment.Zip1From;
            }
            var Zip1To = "";
            if (cvrSegment.Zip1To != null && cvrSegment.Zip1To != "")
            {
                Zip1To = cvrSegment.Zip1To;
            }
            var Zip2From = "";
            if (cvrSegment.Zip2From != null && cvrSegment.Zip2From != "")
            {
                Zip2From = cvrSegment.Zip2From;
            }
            var Zip2To = "";
            if (cvrSegment.Zip2To != null && cvrSegment.Zip2To != "")
            {
                Zip2To = cvrSegment.Zip2To;
            }
            var Zip3From = "";
            if (cvrSegment.Zip3From != null && cvrSegment.Zip3From != "")
            {
                Zip3From = cvrSegment.Zip3From;
            }
            var Zip3To = "";
            if (cvrSegment.Zip3To != null && cvrSegment.Zip3To != "")
            {
                Zip3To = cvrSegment.Zip3To;
            }
            var Trade1From = "";
            if (cvrSegment.Trade1From != null && cvrSegment.Trade1From != "")
            {
                Trade1From = cvrSegment.Trade1From;
            }
            var Trade1To = "";
            if (cvrSegment.Trade1To != null && cvrSegment.Trade1To != "")
            {
                Trade1To = cvrSegment.Trade1To;
            }
            var Trade2From = "";
            if (cvrSegment.Trade2From != null && cvrSegment.Trade2From != "")
            {
                Trade2From = cvrSegment.Trade2From;
            }
            var Trade2To = "";
            if (cvrSegment.Trade2To != null && cvrSegment.Trade2To != "")
            {
                Trade2To = cvrSegment.Trade2To;
            }
            var Trade3From = "";
            if (cvrSegment.Trade3From != null && cvrSegment.Trade3From != "")
            {
                Trade3From = cvrSegment.Trade3From;
            }
            var Trade3To = "";
            if (cvrSegment.Trade3To != null && cvrSegment.Trade3To != "")
            {
                Trade3To = cvrSegment.Trade3To;
            }
            // The date keeps only its year, month and day as eight digits with no separators, the
            // same format SetGridQuery sends to the grid.
            var UpdateDateFrom = "";
            if (cvrSegment.updateDateFrom != null)
            {
                UpdateDateFrom = cvrSegment.updateDateFrom.Value.ToString("yyyyMMdd");
            }
            // The parameter names here (EmployeeCountGroup1 and so on) differ from the
            // NoOfEmployees1 names that SetGridQuery gives the grid. Each endpoint expects its own
            // names, so renaming one side does not rename the other.
            var segmenCounts = await Http.GetFromJsonAsync<CVRGetSegmentCountResult[]>("api/cvrgetsegmentcountresults?HasPhoneOnly=" + HasPhoneOnly + "&&EmployeeCountGroup1=" + EmployeeCountGroup1 + "&&EmployeeCountGroup2=" + EmployeeCountGroup2 + "&&EmployeeCountGroup3=" + EmployeeCountGroup3 + "&&Zip1From=" + Zip1From + "&&Zip1To=" + Zip1To + "&&Zip2From=" + Zip2From + "&&Zip2To=" + Zip2To + "&&Zip3From=" + Zip3From + "&&Zip3To=" + Zip3To + "&&Trade1From=" + Trade1From + "&&Trade1To=" + Trade1To + "&&Trade2From=" + Trade2From + "&&Trade2To=" + Trade2To + "&&Trade3From=" + Trade3From + "&&Trade3To=" + Trade3To + "&&UpdateDateFrom=" + UpdateDateFrom);
            // Reads only the first element. An empty array throws IndexOutOfRangeException, and
            // the value is cast to int.
            segmentCount = (int)segmenCounts[0].SegmentCount;
        }
        /// <summary>
        /// Rebuilds GridQuery from the model, adding a parameter only for criteria that are set.
        /// Unlike the count request, unset zip, trade and employee criteria are left out entirely
        /// rather than sent empty.
        /// </summary>
        private void SetGridQuery()
        {
            var query = new Query();
            if (cvrSegment.Zip1From != null && cvrSegment.Zip1From != "")
            {
                query = query.AddParams("Zip1From", cvrSegment.Zip1From);
            }
            if (cvrSegment.Zip1To != null && cvrSegment.Zip1To != "")
            {
                query = query.AddParams("Zip1To", cvrSegment.Zip1To);
            }
            if (cvrSegment.Zip2From != null && cvrSegment.Zip2From != "")
            {
                query = query.AddParams("Zip2From", cvrSegment.Zip2From);
            }
            if (cvrSegment.Zip2To != null && cvrSegment.Zip2To != "")
            {
                query = query.AddParams("Zip2To", cvrSegment.Zip2To);
            }
            if (cvrSegment.Zip3From != null && cvrSegment.Zip3From != "")
            {
                query = query.AddParams("Zip3From", cvrSegment.Zip3From);
            }
            if (cvrSegment.Zip3To != null && cvrSegment.Zip3To != "")
            {
                query = query.AddParams("Zip3To", cvrSegment.Zip3To);
            }
            // HasPhoneOnly is the one parameter that is always present, as true or false.
            if (cvrSegment.HasPhoneOnly)
            {
                query = query.AddParams("HasPhoneOnly", true);
            }
            else
            {
                query = query.AddParams("HasPhoneOnly", false);
            }
            // Same eight-digit year-month-day text as the count request.
            if (cvrSegment.updateDateFrom != null)
            {
                query = query.AddParams("UpdateDateFrom", cvrSegment.updateDateFrom.Value.ToString("yyyyMMdd"));
            }
            // Employee groups go to the grid as NoOfEmployees1 to 3, not as the EmployeeCountGroup
            // names the count request uses.
            if (cvrSegment.NoOfEmployees1 != null && cvrSegment.NoOfEmployees1 != "")
            {
                query = query.AddParams("NoOfEmployees1", cvrSegment.NoOfEmployees1);
            }
            if (cvrSegment.NoOfEmployees2 != null && cvrSegment.NoOfEmployees2 != "")
            {
                query = query.AddParams("NoOfEmployees2", cvrSegment.NoOfEmployees2);
            }
            if (cvrSegment.NoOfEmployees3 != null && cvrSegment.NoOfEmployees3 != "")
            {
                query = query.AddParams("NoOfEmployees3", cvrSegment.NoOfEmployees3);
            }
            if (cvrSegment.Trade1From != null && cvrSegment.Trade1From != "")
            {
                query = query.AddParams("Trade1From", cvrSegment.Trade1From);
            }
            if (cvrSegment.Trade1To != null && cvrSegment.Trade1To != "")
            {
                query = query.AddParams("Trade1To", cvrSegment.Trade1To);
            }
            if (cvrSegment.Trade2From != null && cvrSegment.Trade2From != "")
            {
                query = query.AddParams("Trade2From", cvrSegment.Trade2From);
            }
            if (cvrSegment.Trade2To != null && cvrSegment.Trade2To != "")
            {
                query = query.AddParams("Trade2To", cvrSegment.Trade2To);
            }
            if (cvrSegment.Trade3From != null && cvrSegment.Trade3From != "")
            {
                query = query.AddParams("Trade3From", cvrSegment.Trade3From);
            }
            if (cvrSegment.Trade3To != null && cvrSegment.Trade3To != "")
            {
                query = query.AddParams("Trade3To", cvrSegment.Trade3To);
            }

            // Assigning a new Query object, rather than changing the old one, gives the grid a new
            // parameter value on the next render.
            GridQuery = query;
        }

        /// <summary>
        /// Called by the EditForm only after DataAnnotations validation passes. It puts the segment
        /// when editing and posts it when creating, then navigates according to the result.
        /// </summary>
        protected async Task ValidSubmit()
        {
            // When SaveAndRun is already running, its own spinner is shown and the Save spinner
            // stays off.
            if (!IsLoadingSaveAndRun)
            {
                IsLoadingSave = true;
            }
            // Edit mode puts to the model's ID rather than to the route value.
            if (CVRSegmentId != "new")
            {
                // Navigation only happens when the update succeeded; otherwise an alert is shown.
                var putResponse = await Http.PutAsJsonAsync($"/api/cvrsegments/{cvrSegment.ID}", cvrSegment);
                if (putResponse.IsSuccessStatusCode)
                {
                    navigationManager.NavigateTo(appData.GetGoBackPage(), false, false);
                }
                else
                {
                    // The dialog gets one string that joins the localized message and the
                    // localized title with a semicolon, the same form used by every dialog call in
                    // this class.
                    await dialogService.ShowDialog<string>("alert-dialog", $"{@Loc["SomethingHappendedTryAgain"]}.;{@Loc["Alert"]}");
                }
            }
            else
            {
                var url = "api/cvrsegments";
                var response = await Http.PostAsJsonAsync(url, cvrSegment);
                // The body is read before the status is checked because, on success, it carries
                // the new id.
                string resultResponse = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // The id comes back as a JSON string, so its quotes are stripped before
                    // parsing. new Guid throws FormatException if the remaining text is not a
                    // GUID.
                    resultResponse = resultResponse.Replace("\"", "");
                    var CVRSegmentssId = new Guid(resultResponse);
                    // A created segment leads to the browse list, not to the history target,
                    // because a new segment added no history entry on load.
                    navigationManager.NavigateTo("cvrsegment/browse", false, false);
                }
                else
                {
                    // A failed create goes to the root path without showing an alert.
                    navigationManager.NavigateTo("/", false, false);
                }
            }
            // Both flags are cleared here, so this also ends a SaveAndRun that reached this
            // method.
            IsLoadingSave = false;
            IsLoadingSaveAndRun = false;
        }

        /// <summary>
        /// Saves the segment like ValidSubmit and then, if a segment id is known, posts an
        /// importsegmentfromcvr command for it. The button is type button, so the EditForm does not
        /// validate before this runs. It navigates to the browse list on every outcome.
        /// </summary>
        protected async Task SaveAndRun()
        {
            // Set first so that the spinner appears from the first await and ValidSubmit would not
            // raise IsLoadingSave.
            IsLoadingSaveAndRun = true;
            // Stays null unless the put or post succeeds; that null value is what selects the
            // failure alert further down.
            Guid? SegmentID = null;
            HttpResponseMessage response;

            if (CVRSegmentId != "new")
            {
                // The import is queued only when the update succeeded.
                response = await Http.PutAsJsonAsync($"/api/cvrsegments/{cvrSegment.ID}", cvrSegment);
                if (response.IsSuccessStatusCode)
                {
                    SegmentID = cvrSegment.ID;
                }
            }
            else
            {
                var url = "api/cvrsegments";
                response = await Http.PostAsJsonAsync(url, cvrSegment);
                string resultResponse = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // Same quote stripping and GUID parsing as the create path in ValidSubmit; a
                    // body that does not parse throws here before the command is sent.
                    resultResponse = resultResponse.Replace("\"", "");
                    SegmentID = new Guid(resultResponse);
                }
            }

            if (SegmentID != null)
            {
                // The command carries the segment id as upper-case GUID text in Parameters.
                var command = new Command();
                command.CommandId = "importsegmentfromcvr";
                command.Parameters = SegmentID.ToString().ToUpper();

                var url = "api/commands";
                response = await Http.PostAsJsonAsync(url, command);
                string resultResponse = await response.Content.ReadAsStringAsync();
                // A busy import is told apart from a queued one only by this body text on a
                // success status; any other body, or a failed status, produces no message.
                if (response.IsSuccessStatusCode && resultResponse == "anotherrunning")
                {
                    // Another import is running, cannot addnew.
                    await dialogService.ShowDialog<string>("alert-dialog", $"{@Loc["AnotherImportRunning"]}.;{@Loc["Alert"]}");
                }
            }
            else
            {
                // Reached when saving the segment failed.
                await dialogService.ShowDialog<string>("alert-dialog", $"{@Loc["SomethingHappendedTryAgain"]}.;{@Loc["Alert"]}");
            }
            // Reached after the alerts as well, so the user always lands on the browse list,
            // whether the save or the queueing succeeded or not.
            navigationManager.NavigateTo("cvrsegment/browse", false, false);
            IsLoadingSaveAndRun = false;
        }

        /// <summary>
        /// Does nothing for a new segment. For a stored one it asks for confirmation, sends the
        /// delete and returns through the history.
        /// </summary>
        protected async Task deleteCVRSegment()
        {
            if (CVRSegmentId != "new")
            {
                // The confirm dialog returns a string; only "ok" continues, and any other answer,
                // including closing the dialog, leaves the segment untouched.
                var result = await dialogService.ShowDialog<string>("confirm-dialog", $"{@Loc["Areyousureyouwanttodelete"]} '{cvrSegment.Name}'?;{@Loc["Confirm"]}");
                if (result != "ok")
                {
                    return;
                }
                // Deletes by the raw route value. The response is not inspected, so navigation
                // below follows whatever the status.
                await Http.DeleteAsync("/api/cvrsegments/" + CVRSegmentId);
                // One history entry is removed through appData before the go-back target is read;
                // this page added its own address to the history on load.
                appData.PopBackPage();
                navigationManager.NavigateTo(appData.GetGoBackPage(), false, false);
            }
        }

        /// <summary>
        /// Leaves without saving. Edits live only in cvrSegment, so they are lost.
        /// </summary>
        void cancel()
        {
            navigationManager.NavigateTo(appData.GetGoBackPage(), false, false);
        }

        /// <summary>
        /// No separator is added, so BaseAddress must end with a slash for the result to be the
        /// base followed by the odata path.
        /// </summary>
        String GetOdataAddress()
        {
            return Http.BaseAddress.AbsoluteUri + "odata/odcvrgetsegmentresults";
        }
        /// <summary>
        /// Keeps range 1 ordered after its start changes: clearing the start clears the end, and an
        /// empty end, or an end that sorts before the start, is set to the start. For example, From
        /// "2000" with To "1500" makes To "2000". The grid query and count are then refreshed.
        /// </summary>
        async Task OnZip1FromChanged()
        {
            if (cvrSegment.Zip1From == null || cvrSegment.Zip1From == "")
            {
                cvrSegment.Zip1To = null;
            }
            else if (cvrSegment.Zip1To == null || cvrSegment.Zip1To == "" || cvrSegment.Zip1To.CompareTo(cvrSegment.Zip1From) < 0)
            {
                cvrSegment.Zip1To = cvrSegment.Zip1From;
            }
            SetGridQuery();
            await GetSegmentCount();
        }
        /// <summary>
        /// Mirror of OnZip1FromChanged for the end value: clearing the end clears the start, and an
        /// empty start, or a start above the new end, is set to the end. For example, From "8000"
        /// with To set to "7000" makes From "7000".
        /// </summary>
        async Task OnZip1ToChanged()
        {
            if (cvrSegment.Zip1To == null || cvrSegment.Zip1To == "")
            {
                cvrSegment.Zip1From = null;
            }
            else if (cvrSegment.Zip1From == null || cvrSegment.Zip1From == "" || cvrSegment.Zip1To.CompareTo(cvrSegment.Zip1From) < 0)
            {
                cvrSegment.Zip1From = cvrSegment.Zip1To;
            }
            SetGridQuery();
            await GetSegmentCount();
        }
        /// <summary>
        /// Same ordering rule as OnZip1FromChanged, applied to range 2.
        /// </summary>
        async Task OnZip2FromChanged()
        {
            if (cvrSegment.Zip2From == null || cvrSegment.Zip2From == "")
            {
                cvrSegment.Zip2To = null;
            }
            else if (cvrSegment.Zip2To == null || cvrSegment.Zip2To == "" || cvrSegment.Zip2To.CompareTo(cvrSegment.Zip2From) < 0)
            {
                cvrSegment.Zip2To = cvrSegment.Zip2From;
            }
            SetGridQuery();
            await GetSegmentCount();
        }
        /// <summary>
        /// Same ordering rule as OnZip1ToChanged, applied to range 2.
        /// </summary>
        async Task OnZip2ToChanged()
        {
            if (cvrSegment.Zip2To == null || cvrSegment.Zip2To == "")
            {
                cvrSegment.Zip2From = null;
            }
            else if (cvrSegment.Zip2From == null || cvrSegment.Zip2From == "" || cvrSegment.Zip2To.CompareTo(cvrSegment.Zip2From) < 0)
            {
                cvrSegment.Zip2From = cvrSegment.Zip2To;
            }
            SetGridQuery();
            await GetSegmentCount();
        }
        /// <summary>
        /// Same ordering rule as OnZip1FromChanged, applied to range 3.
        /// </summary>
        async Task OnZip3FromChanged()
        {
            if (cvrSegment.Zip3From == null || cvrSegment.Zip3From == "")
            {
                cvrSegment.Zip3To = null;
            }
            else if (cvrSegment.Zip3To == null || cvrSegment.Zip3To == "" || cvrSegment.Zip3To.CompareTo(cvrSegment.Zip3From) < 0)
            {
                cvrSegment.Zip3To = cvrSegment.Zip3From;
            }
            SetGridQuery();
            await GetSegmentCount();
        }
        /// <summary>
        /// Same ordering rule as OnZip1ToChanged, applied to range 3.
        /// </summary>
        async Task OnZip3ToChanged()
        {
            if (cvrSegment.Zip3To == null || cvrSegment.Zip3To == "")
            {
                cvrSegment.Zip3From = null;
            }
            else if (cvrSegment.Zip3From == null || cvrSegment.Zip3From == "" || cvrSegment.Zip3To.CompareTo(cvrSegment.Zip3From) < 0)
            {
                cvrSegment.Zip3From = cvrSegment.Zip3To;
            }
            SetGridQuery();
            await GetSegmentCount();
        }
        /// <summary>
        /// Bound to the date input's onblur, so the query and count follow the date only once focus
        /// leaves the field, not on each keystroke.
        /// </summary>
        private async Task OnUpdatedSinceChanged()
        {
            SetGridQuery();
            await GetSegmentCount();
        }
        /// <summary>
        /// Performs the same refresh as the blur handler; the popup arguments are not read.
        /// </summary>
        public async Task OnUpdatedSinceCloseHandler(PopupObjectArgs args)
        {
            SetGridQuery();
            await GetSegmentCount();
        }
        /// <summary>
        /// Raised through DataChanged by each employee-count select. The selected value itself
        /// reaches the model through the CountIdChanged callback.
        /// </summary>
        public async Task OnNoOfEmployeesChanged()
        {
            SetGridQuery();
            await GetSegmentCount();
        }
        /// <summary>
        /// Raised through DataChanged by each trade-code picker. Unlike the zip ranges, no ordering
        /// between From and To is applied.
        /// </summary>
        public async Task TradeCodeChanged()
        {
            SetGridQuery();
            await GetSegmentCount();
        }

        /// <summary>
        /// Draws the page in three parts: the edit form, then a card with the segment count and the
        /// sample grid, then the page styles. Sequence numbers are fixed per source position so
        /// that Blazor can match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Rendered before everything else on the page.
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "content-wrapper");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container-xxl flex-grow-1 container-p-y pt-0");
            builder.OpenElement(5, "h4");
            builder.AddAttribute(6, "class", "py-0 mb-3 mt-2");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "text-muted fw-light");
            builder.AddContent(9, Loc["EditSegment"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "row");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-md-12");
            builder.OpenComponent<EditForm>(14);
            builder.AddAttribute(15, "Model", cvrSegment);
            // Binds the Save submit to ValidSubmit, which runs only when DataAnnotations
            // validation on cvrSegment passes.
            builder.AddAttribute(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext passed to the fragment is not used; the form body always comes from
            // BuildFormContent.
            builder.AddAttribute(17, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "content-wrapper");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "container-xxl flex-grow-1 container-p");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-md-12");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "card");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "accordion");
            builder.AddAttribute(32, "id", "divBasicInfoAccordionParent");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "card-body pt-0 mt-2");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "row mt-0");
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "calss", "mb-4 pb-1 text-nowrap mt-2");
            builder.AddAttribute(39, "style", "margin-bottom: 10px;");
            builder.AddContent(40, Loc["SegmentCount"].Value);
            builder.AddContent(41, " = ");
            // Shows the last value fetched by GetSegmentCount; it changes only when the page
            // renders again after that call completes.
            builder.AddContent(42, segmentCount);
            builder.AddContent(43, ". ");
            builder.AddContent(44, Loc["RandomSamplesBelow"].Value);
            builder.CloseElement();
            // Paged grid of sample rows. Its data source is added in BuildGridContent, and its
            // filter parameters come from GridQuery.
            builder.OpenComponent<SfGrid<CVRGetSegmentResult>>(45);
            builder.AddAttribute(46, "ID", "GridCVRSamples");
            builder.AddAttribute(47, "AllowPaging", true);
            builder.AddAttribute(48, "RowHeight", 30d);
            builder.AddAttribute(49, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(50, "AllowSorting", true);
            builder.AddAttribute(51, "Query", GridQuery);
            builder.AddAttribute(52, "ChildContent", (RenderFragment)BuildGridContent);
            // Stores the rendered grid instance in Grid after each render.
            builder.AddComponentReferenceCapture(53, value => Grid = (SfGrid<CVRGetSegmentResult>)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Styles go last as raw markup.
            builder.AddMarkupContent(60, PageStyles);
        }

        /// <summary>
        /// Builds the form body: the name field, the phone-only flag and date, three employee-count
        /// selects, three zip ranges, three trade-code ranges and the action buttons. Repeated
        /// fields go through helpers that take a base sequence number and use offsets from it, so
        /// each call site gets its own block of numbers.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Turns the data annotations on the model into validation, which the ValidationMessage
            // entries display.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "card");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "accordion mt-4");
            builder.AddAttribute(5, "id", "divBasicInfoAccordionParent");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body pt-0 mt-2");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row mt-0");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-md-2");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputText>(14);
            builder.AddAttribute(15, "id", "name");
            // Keydown events in this input do not bubble to its ancestors.
            builder.AddEventStopPropagationAttribute(16, "onkeydown", true);
            builder.AddAttribute(17, "class", "form-control");
            builder.AddAttribute(18, "placeholder", Loc["SegmentName"].Value);
            builder.AddAttribute(19, "Value", cvrSegment.Name);
            builder.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => cvrSegment.Name = value));
            // Input components need ValueExpression to identify the model field for validation and
            // for their ValidationMessage.
            builder.AddAttribute(21, "ValueExpression", (Expression<Func<string>>)(() => cvrSegment.Name));
            builder.CloseComponent();
            builder.OpenElement(22, "label");
            builder.AddAttribute(23, "for", "name");
            builder.AddAttribute(24, "class", "control-label control-label-narrow");
            builder.AddContent(25, Loc["SegmentName"].Value);
            builder.CloseElement();
            // Uses sequence numbers 26 and 27, which stay below the next block that starts at 30.
            AddValidationMessage(builder, 26, () => cvrSegment.Name);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "col-md-2 mt-2");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "form-floating form-floating-outline");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "form-group form-group-narrow");
            builder.OpenComponent<SfCheckBox<bool>>(36);
            builder.AddAttribute(37, "Label", Loc["HasPhoneOnly"].Value);
            builder.AddAttribute(38, "Checked", cvrSegment.HasPhoneOnly);
            // A phone-only change refreshes the grid query and the count straight away, inside the
            // callback, rather than through a named handler.
            builder.AddAttribute(39, "CheckedChanged", EventCallback.Factory.Create<bool>(this, async value =>
            {
                cvrSegment.HasPhoneOnly = value;
                SetGridQuery();
                await GetSegmentCount();
            }));
            builder.AddAttribute(40, "CheckedExpression", (Expression<Func<bool>>)(() => cvrSegment.HasPhoneOnly));
            builder.CloseComponent();
            AddValidationMessage(builder, 41, () => cvrSegment.HasPhoneOnly);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "col-md-2");
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "form-floating form-floating-outline");
            builder.OpenComponent<InputDate<DateTime?>>(54);
            builder.AddEventStopPropagationAttribute(55, "onkeydown", true);
            builder.AddAttribute(56, "class", "form-control");
            builder.AddAttribute(57, "placeholder", Loc["UpdatedSince"].Value);
            // The refresh is tied to blur and not to ValueChanged, so the date is written to the
            // model on change but counted only when the user leaves the field.
            builder.AddAttribute(58, "onblur", (Func<Task>)OnUpdatedSinceChanged);
            builder.AddAttribute(59, "Value", cvrSegment.updateDateFrom);
            builder.AddAttribute(60, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => cvrSegment.updateDateFrom = value));
            builder.AddAttribute(61, "ValueExpression", (Expression<Func<DateTime?>>)(() => cvrSegment.updateDateFrom));
            builder.CloseComponent();
            builder.OpenElement(62, "label");
            builder.AddAttribute(63, "class", "control-label control-label-narrow");
            builder.AddContent(64, Loc["UpdatedSince"].Value);
            builder.CloseElement();
            AddValidationMessage(builder, 65, () => cvrSegment.updateDateFrom);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "accordion");
            builder.AddAttribute(72, "id", "divBasicInfoAccordionParent");
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "card-body pt-0 mb-2");
            // A static heading with fixed English text, not a localized one.
            builder.AddMarkupContent(75, "<div class=\"row mt-0\"><div class=\"col-md-3 mb-2\"><div calss=\"mb-4 pb-1 text-nowrap\">\n                                            No. of Employees\n                                        </div></div></div>\n");
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "row mt-0");
            // Each select occupies ten sequence numbers from its base, 80 to 89 here, which leaves
            // 90 free for the OR badge that follows.
            AddEmployeeCountSelect(builder, 80, "col-md-2 ", cvrSegment.NoOfEmployees1, value => cvrSegment.NoOfEmployees1 = value, () => cvrSegment.NoOfEmployees1);
            builder.AddMarkupContent(90, OrBadge);
            AddEmployeeCountSelect(builder, 100, "col-md-2", cvrSegment.NoOfEmployees2, value => cvrSegment.NoOfEmployees2 = value, () => cvrSegment.NoOfEmployees2);
            builder.AddMarkupContent(110, OrBadge);
            AddEmployeeCountSelect(builder, 120, "col-md-2", cvrSegment.NoOfEmployees3, value => cvrSegment.NoOfEmployees3 = value, () => cvrSegment.NoOfEmployees3);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "accordion");
            builder.AddAttribute(132, "id", "divBasicInfoAccordionParent");
            builder.OpenElement(133, "div");
            builder.AddAttribute(134, "class", "card-body pt-0");
            builder.AddMarkupContent(135, "<div class=\"row mt-0\"><div class=\"col-md-3 mb-2\"><div calss=\"mb-4 pb-1 text-nowrap mt-2\" id=\"Head\">\n                                            Zip Code\n                                        </div></div></div>\n");
            builder.OpenElement(136, "div");
            builder.AddAttribute(137, "class", "row mt-0");
            // Each zip box occupies up to 13 sequence numbers from its base (for example 140 to
            // 152), so bases are spaced 20 apart with badges in the gaps. From boxes get the
            // column id mar and To boxes get NaceZip.
            AddZipTextBox(builder, 140, "mar", "ZipFrom", OnZip1FromChanged, cvrSegment.Zip1From, value => cvrSegment.Zip1From = value, () => cvrSegment.Zip1From);
            AddZipTextBox(builder, 160, "NaceZip", "ZipTo", OnZip1ToChanged, cvrSegment.Zip1To, value => cvrSegment.Zip1To = value, () => cvrSegment.Zip1To);
            // This first OR badge also has the col-md class, unlike OrBadge.
            builder.AddMarkupContent(180, "<div class=\"badge bg-label rounded-pill col-md\" id=\"or\">OR</div>");
            AddZipTextBox(builder, 190, "mar", "ZipFrom", OnZip2FromChanged, cvrSegment.Zip2From, value => cvrSegment.Zip2From = value, () => cvrSegment.Zip2From);
            AddZipTextBox(builder, 210, "NaceZip", "ZipTo", OnZip2ToChanged, cvrSegment.Zip2To, value => cvrSegment.Zip2To = value, () => cvrSegment.Zip2To);
            builder.AddMarkupContent(230, OrBadge);
            AddZipTextBox(builder, 240, "mar", "ZipFrom", OnZip3FromChanged, cvrSegment.Zip3From, value => cvrSegment.Zip3From = value, () => cvrSegment.Zip3From);
            // The last zip box is the only one that gets the extra input-mode attribute.
            AddZipTextBox(builder, 260, "NaceZip", "ZipTo", OnZip3ToChanged, cvrSegment.Zip3To, value => cvrSegment.Zip3To = value, () => cvrSegment.Zip3To, true);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(280, "div");
            builder.AddAttribute(281, "class", "accordion");
            builder.AddAttribute(282, "id", "divBasicInfoAccordionParent");
            builder.OpenElement(283, "div");
            builder.AddAttribute(284, "class", "card-body pt-0 mb-4");
            builder.AddMarkupContent(285, "<div class=\"col-md-3 mb-2\"><div calss=\"mb-4 pb-1 text-nowrap mt-2\" id=\"Head\">\n                                        Trade Code\n                                    </div></div>\n");
            builder.OpenElement(286, "div");
            builder.AddAttribute(287, "class", "row mb-2");
            // Each picker occupies 12 sequence numbers from its base (for example 290 to 301).
            // From pickers get the column id mar, To pickers get Nace, and the labels come from
            // NaceFrom and NaceTo.
            AddNaceFieldPick(builder, 290, "mar", "NaceFrom", cvrSegment.Trade1From, value => cvrSegment.Trade1From = value, () => cvrSegment.Trade1From);
            AddNaceFieldPick(builder, 310, "Nace", "NaceTo", cvrSegment.Trade1To, value => cvrSegment.Trade1To = value, () => cvrSegment.Trade1To);
            builder.AddMarkupContent(330, OrBadge);
            AddNaceFieldPick(builder, 340, "mar", "NaceFrom", cvrSegment.Trade2From, value => cvrSegment.Trade2From = value, () => cvrSegment.Trade2From);
            AddNaceFieldPick(builder, 360, "Nace", "NaceTo", cvrSegment.Trade2To, value => cvrSegment.Trade2To = value, () => cvrSegment.Trade2To);
            builder.AddMarkupContent(380, OrBadge);
            AddNaceFieldPick(builder, 390, "mar", "NaceFrom", cvrSegment.Trade3From, value => cvrSegment.Trade3From = value, () => cvrSegment.Trade3From);
            AddNaceFieldPick(builder, 410, "Nace", "NaceTo", cvrSegment.Trade3To, value => cvrSegment.Trade3To = value, () => cvrSegment.Trade3To);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(430, "div");
            builder.AddAttribute(431, "class", "d-flex justify-content-between mt-4 accent");
            builder.OpenElement(432, "button");
            builder.AddAttribute(433, "type", "button");
            // Shown in both modes, but deleteCVRSegment does nothing for a new segment.
            builder.AddAttribute(434, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteCVRSegment));
            builder.AddAttribute(435, "class", "btn btn-warning me-2");
            builder.AddContent(436, Loc["Delete"].Value);
            builder.CloseElement();

            builder.OpenElement(437, "div");
            builder.OpenElement(438, "button");
            // The only submit button, so it alone goes through EditForm validation before
            // ValidSubmit.
            builder.AddAttribute(439, "type", "submit");
            builder.AddAttribute(440, "class", "btn btn-outline-danger me-2");
            // The spinner replaces the label while IsLoadingSave is true and keeps a fixed size.
            if (IsLoadingSave)
            {
                builder.AddMarkupContent(441, "<div style=\"width: 37px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color: rgb(255, 76, 81) !important \"></div></div>");
            }
            else
            {
                builder.OpenElement(442, "div");
                builder.AddContent(443, Loc["Save"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(444, "\n");
            builder.OpenElement(445, "button");
            builder.AddAttribute(446, "type", "button");
            builder.AddAttribute(447, "class", "btn btn-primary me-2   ");
            // Save and run is a plain button, so it calls SaveAndRun without form validation.
            builder.AddAttribute(448, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAndRun));
            if (IsLoadingSaveAndRun)
            {
                builder.AddMarkupContent(449, "<div style=\"width: 112px; height: 22px;\"><div class=\"spinner-border text-light\" role=\"status\" style=\"color:white !important\"></div></div>");
            }
            else
            {
                builder.OpenElement(450, "div");
                builder.AddContent(451, Loc["SaveAndRun"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(452, "\n");
            builder.OpenElement(453, "button");
            builder.AddAttribute(454, "type", "button");
            // Cancel leaves without saving.
            builder.AddAttribute(455, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddAttribute(456, "class", "btn btn-outline-secondary me-2");
            builder.AddContent(457, Loc["Cancel"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Supplies the grid's data manager, paging and columns. The data manager is added only
        /// after initialization, so no OData request is made before GridQuery is ready.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            if (IsInitialRender)
            {
                // ODataV4 adaptor against GetOdataAddress; the grid's Query parameters are sent
                // along with its requests.
                builder.OpenComponent<SfDataManager>(0);
                builder.AddAttribute(1, "Url", GetOdataAddress());
                builder.AddAttribute(2, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                builder.CloseComponent();
            }
            builder.OpenComponent<GridPageSettings>(3);
            // Ten rows per page.
            builder.AddAttribute(4, "PageSize", 10);
            builder.CloseComponent();
            builder.OpenComponent<GridColumns>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildGridColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// A hidden ID key column followed by eight visible text columns, each with localized
        /// headers and contains filtering.
        /// </summary>
        private void BuildGridColumns(RenderTreeBuilder builder)
        {
            // The hidden primary key lets the grid identify rows without showing the id.
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "ID");
            builder.AddAttribute(2, "HeaderText", "ID");
            builder.AddAttribute(3, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            builder.AddAttribute(4, "Width", "20");
            builder.AddAttribute(5, "IsPrimaryKey", true);
            builder.AddAttribute(6, "Visible", false);
            builder.CloseComponent();

            // Sequence bases are spaced 10 apart, and each column uses its base through base+6.
            AddFilterColumn(builder, 10, "navn_tekst", "Name", "150");
            AddFilterColumn(builder, 20, "cvrnr", "CVR", "60");
            AddFilterColumn(builder, 30, "produktionsenhed", "ProduktionsEnhed", "60");
            AddFilterColumn(builder, 40, "beliggenhedsadresse_vejnavn", "Street", "60");
            AddFilterColumn(builder, 50, "beliggenhedsadresse_postnr", "Zip", "60");
            AddFilterColumn(builder, 60, "beliggenhedsadresse_postdistrikt", "City", "60");
            AddFilterColumn(builder, 70, "virksomhedsform_tekst", "CompanyForm", "60");
            AddFilterColumn(builder, 80, "antal_ansatte_interval", "NoOfEmployees", "60");
        }

        /// <summary>
        /// Adds one visible column whose header text is looked up with headerKey. Filtering matches
        /// values containing the typed text.
        /// </summary>
        private void AddFilterColumn(RenderTreeBuilder builder, int sequence, string field, string headerKey, string width)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddAttribute(sequence + 1, "Field", field);
            builder.AddAttribute(sequence + 2, "HeaderText", Loc[headerKey].Value);
            builder.AddAttribute(sequence + 3, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            builder.AddAttribute(sequence + 4, "Width", width);
            builder.AddAttribute(sequence + 5, "AllowFiltering", true);
            builder.AddAttribute(sequence + 6, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.Contains });
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one employee-count select in its own column, bound to a model field through
        /// countId and setCountId. Any data change calls OnNoOfEmployeesChanged to refresh the
        /// query and count.
        /// </summary>
        private void AddEmployeeCountSelect(RenderTreeBuilder builder, int sequence, string columnClass, string countId, Action<string> setCountId, Expression<Func<string>> field)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", columnClass);
            builder.OpenElement(sequence + 2, "div");
            builder.AddAttribute(sequence + 3, "class", "form-floating form-floating-outline");
            builder.OpenComponent<CvrEmploymentCountGroupSelect>(sequence + 4);
            // DataChanged and CountIdChanged are separate callbacks: one refreshes, the other
            // writes the model.
            builder.AddAttribute(sequence + 5, "DataChanged", EventCallback.Factory.Create(this, OnNoOfEmployeesChanged));
            builder.AddAttribute(sequence + 6, "CountId", countId);
            builder.AddAttribute(sequence + 7, "CountIdChanged", EventCallback.Factory.Create<string>(this, setCountId));
            builder.CloseComponent();
            AddValidationMessage(builder, sequence + 8, field);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one zip text box in a col-md-2 column with the given id. ValueChanged writes the
        /// model, and OnChange runs the range handler that keeps From and To ordered and refreshes
        /// the query and count.
        /// </summary>
        private void AddZipTextBox(RenderTreeBuilder builder, int sequence, string columnId, string placeholderKey, Func<Task> onChange, string value, Action<string> setValue, Expression<Func<string>> field, bool numericInput = false)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "col-md-2");
            builder.AddAttribute(sequence + 2, "id", columnId);
            builder.OpenComponent<SfTextBox>(sequence + 3);
            builder.AddAttribute(sequence + 4, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, onChange));
            builder.AddAttribute(sequence + 5, "Placeholder", Loc[placeholderKey].Value);
            builder.AddAttribute(sequence + 6, "CssClass", "form-control");
            // The numeric-input attribute is added only when requested, leaving sequence+7 unused
            // otherwise, which Blazor allows.
            if (numericInput)
            {
                builder.AddAttribute(sequence + 7, "InputMode", "TextBoxInputMode.Numeric");
            }
            // Value, ValueChanged and ValueExpression together form the two-way binding to the
            // model field.
            builder.AddAttribute(sequence + 8, "Value", value);
            builder.AddAttribute(sequence + 9, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(sequence + 10, "ValueExpression", field);
            builder.CloseComponent();
            AddValidationMessage(builder, sequence + 11, field);
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one trade-code picker in a col-md-2 column with the given id, labelled through
        /// labelKey and bound through naceCode and setNaceCode. A change calls TradeCodeChanged.
        /// </summary>
        private void AddNaceFieldPick(RenderTreeBuilder builder, int sequence, string columnId, string labelKey, string naceCode, Action<string> setNaceCode, Expression<Func<string>> field)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "col-md-2");
            builder.AddAttribute(sequence + 2, "id", columnId);
            builder.OpenElement(sequence + 3, "div");
            builder.AddAttribute(sequence + 4, "class", "form-floating form-floating-outline");
            builder.OpenComponent<NaceFieldPick>(sequence + 5);
            // The localized label is passed in the picker's TF parameter.
            builder.AddAttribute(sequence + 6, "TF", Loc[labelKey].Value);
            builder.AddAttribute(sequence + 7, "DataChanged", EventCallback.Factory.Create(this, TradeCodeChanged));
            builder.AddAttribute(sequence + 8, "NaceCode", naceCode);
            builder.AddAttribute(sequence + 9, "NaceCodeChanged", EventCallback.Factory.Create<string>(this, setNaceCode));
            builder.CloseComponent();
            AddValidationMessage(builder, sequence + 10, field);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Adds a ValidationMessage for the field using two sequence numbers, sequence and
        /// sequence+1, which callers must leave free.
        /// </summary>
        private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(sequence);
            builder.AddAttribute(sequence + 1, "For", field);
            builder.CloseComponent();
        }
    }
}
