/*
 * Backs a Blazor component that lists the quotes belonging to a parent record in a Syncfusion grid
 * and can create a new quote from an opportunity. OnParametersSet turns ParentType and ParentId
 * into a query parameter for the grid, which reads from an OData address built on the HttpClient
 * base address. Clicking a row stores the quotes tab in shared AppData and navigates to the quote
 * editor. CreateQuote loads the opportunity's lines and, when there is at least one, builds a
 * quote from the opportunity, optionally fetches a sequence number, posts the quote and refreshes
 * the grid.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.Data;
using Microsoft.JSInterop;
using SELVANO.Client.Services;
using Microsoft.Extensions.Localization;
using Quote = SELVANO.Shared.Models.Quote;

namespace SELVANO.Client.Pages.Frames
{
    public partial class QuotesFrame
    {
        [Parameter]
        public string ParentId { get; set; }

        [Parameter]
        public EventCallback<string> ParentIdChanged { get; set; }

        [Parameter]
        public string ParentType { get; set; }

        [Parameter]
        public object parentView { get; set; }

        private bool IsInitialRender;

        private SfGrid<Quote> GridQuotes { get; set; }

        public Query GridQuotesQuery { get; set; }

        string GetOdataAddressQuotes()
        {
            string address;
            
            // The $expand option asks the OData service to return each quote's owner entity along
            // with it.
            address = Http.BaseAddress.AbsoluteUri + "odata/odquotes?$expand=ownernavigation";

            return address;
        }

        public DateTime GetLocalTime(DateTime globalTime)
        {
            // Rebuilding the value with DateTimeKind.Utc makes ToLocalTime treat it as UTC
            // whatever its original Kind; milliseconds are dropped, so 14:30:05.250 becomes
            // 14:30:05 UTC before conversion.
            DateTime convert = new DateTime(globalTime.Year, globalTime.Month, globalTime.Day, globalTime.Hour, globalTime.Minute, globalTime.Second, DateTimeKind.Utc);
            return convert.ToLocalTime();
        }

        protected override void OnParametersSet()
        {
            // A ParentType outside these five cases leaves GridQuotesQuery as it was, which is
            // null if it was never set.
            switch (ParentType)
            {
                case "company":
                    GridQuotesQuery = new Query().AddParams("CompanyId", ParentId);
                    break;

                case "contact":
                    GridQuotesQuery = new Query().AddParams("ContactId", ParentId);
                    break;

                case "project":
                    GridQuotesQuery = new Query().AddParams("ProjectId", ParentId);
                    break;

                case "opportunity":
                    GridQuotesQuery = new Query().AddParams("OpportunityId", ParentId);
                    break;

                case "activity":
                    GridQuotesQuery = new Query().AddParams("ActivityId", ParentId);
                    break;
            }

            IsInitialRender = true;
        }

        public void QuoteClickHandler(RecordClickEventArgs<Quote> args)
        {
            appData.CurrentTabId = "quotes";
            Guid quoteId;
            quoteId = args.RowData.ID;
            string quoteidstring = quoteId.ToString();
            // The route carries the GUID in upper case.
            navigationManager.NavigateTo("quote/edit/" + quoteidstring.ToUpper());
        }


        public async Task CreateQuote()
        {
            await Task.Delay(1);

            List<OpportunityLine> lines = new List<OpportunityLine>();

            // ParentId is used as an opportunity id here whatever ParentType is.
            lines = await Http.GetFromJsonAsync<List<OpportunityLine>>("api/OpportunityLines/getlines/" + ParentId);

            bool linesexist = false;

            if (lines.Count > 0)
            {
                linesexist = true;
            }

            if (linesexist)
            {
                opportunity = await Http.GetFromJsonAsync<Opportunity>("api/Opportunities/" + ParentId);

                Quote newQuote = new Quote();
                newQuote.ID = Guid.NewGuid();

                // A sequence number is requested only when sequencing is enabled for quotes; on a
                // non-success status QuoteNumber stays unset and the quote is still posted.
                if (appData.UseSequence.UseInQuote)
                {
                    Command GetNextSequence = new();
                    GetNextSequence.CommandId = "getnextsequence";
                    GetNextSequence.Body = "";
                    GetNextSequence.Parameters = "quote";
                    var resp = await Http.PostAsJsonAsync("api/commands", GetNextSequence);
                    if (resp.IsSuccessStatusCode == true)
                    {
                        newQuote.QuoteNumber = await resp.Content.ReadAsStringAsync();
                    }
                }

                newQuote.Opportunity = opportunity.ID;
                newQuote.History = false;
                newQuote.Frozen = false;
                newQuote.Owner = (Guid)opportunity.KAM;
                newQuote.Name = opportunity.Name;
                newQuote.CreateDate = DateTime.UtcNow;
                newQuote.ValidFrom = DateTime.UtcNow.Date;
                // ValidFrom is today's UTC date and ValidTo is one month later; from 31 January
                // AddMonths gives the last day of February.
                newQuote.ValidTo = DateTime.UtcNow.AddMonths(1).Date;
                newQuote.BodyText1 = opportunity.BodyText1;
                newQuote.BodyText2 = opportunity.BodyText2;

                var path = $"api/quotes";
                var response = await Http.PostAsJsonAsync(path, newQuote);
                var responseContent = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // The response body is a JSON string, so its quote marks are stripped before
                    // the text is parsed as a Guid.
                    responseContent = responseContent.Replace("\"", "");
                    var id = new Guid(responseContent);
                }

                // The grid is refreshed whether or not the post succeeded.
                await GridQuotes.Refresh();
            }
            else
            {
                // The message text is a key into the GlobalRes localizer.
                await dialogService.AlertAsync(Loc["There are no lines on this opportunity. Please add at least 1 line and try again."]);
            }
        }

        public void Refresh()
        {
            // Lets a parent reload the grid; the refresh task is started without being awaited.
            GridQuotes.Refresh();
        }

        [Inject]
        IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }
        [Inject]
        private AppData appData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }

        [Inject] Syncfusion.Blazor.Popups.SfDialogService dialogService { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }
        private Opportunity opportunity { get; set; }
    }
}
