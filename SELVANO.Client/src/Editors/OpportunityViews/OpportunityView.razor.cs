/*
 * Shows one opportunity, chosen by the route id, as a read-only page with a header, custom field
 * values, a grid of lines and the current quote and order numbers, and runs the actions picked
 * from its menu and toolbar. Blazor calls OnInitializedAsync first: it waits for the signed-in
 * employee, fills the shared reason and stage caches in appData once, loads the custom tabs and
 * fields, and makes sure a custom-field (udef) record exists. OnParametersSetAsync then loads the
 * opportunity, records navigation history and calls RefreshDetails, which reloads the opportunity,
 * its custom values, the lines grid and the quote numbers. Most other actions hand work to popup
 * editor components or call the API and then refresh.
 */
using Blazored.LocalStorage;
using SELVANO.Client.Pages.Documents;
using SELVANO.Client.Pages.Frames;
using SELVANO.Client.Services;
using SELVANO.Shared.Enum;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Editors.OpportunityViews
{
    [Authorize(Roles = "User")]
    [Route("/opportunity/view/{OpportunityId}")]
    public partial class OpportunityView : ComponentBase
    {

        [Inject] private IStringLocalizer<Resources.GlobalRes> Loc { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private SfDialogService dialogService { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] public IJSRuntime JsRuntime { get; set; }
        [Parameter] public string OpportunityId { get; set; }
        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// Starts as an empty instance so markup bound to it can render before the first load
        /// finishes. Each call to RefreshDetails replaces it with a fresh copy from the API.
        /// </summary>
        private Opportunity opportunity { get; set; } = new Opportunity();
        /// <summary>
        /// Holds the raw custom-field record for this opportunity. GetUdefValues turns it into
        /// opportunityCustomFieldsWithValues.
        /// </summary>
        private OpportunityUdef opportunityUdefValues = new OpportunityUdef();
        /// <summary>
        /// Used only to call GetUdefValues; its own values are not read here.
        /// </summary>
        private Field fields = new Field();

        private string pageTitle { get; set; } = "ChannelCRM";


        /// <summary>
        /// Custom fields merged with their stored values, rebuilt after every load of the udef
        /// record and formatted for display by GetValue.
        /// </summary>
        private List<Field> opportunityCustomFieldsWithValues = new List<Field>();

        private List<CustomTabs> OpportunityCustomTabs { get; set; }
        private List<CustomFields> OpportunityCustomFields { get; set; }
        private SfGrid<OpportunityLine> GridLines { get; set; }
        OpportunityLine[] lines { get; set; }
        OpportunityLineEdit opportunityLineEdit { get; set; }
        OpportunityBasicPopEdit opportunityBasicPopEdit { get; set; }
        OpportunitySegmentPopEdit opportunitySegmentPopEdit { get; set; }
        OpportunityAdditionalPopEdit opportunityAdditionalPopEdit { get; set; }
        CreateDocumentDlg createDocumentDlg { get; set; }
        QuotesFrame QuotesFrame { get; set; }
        SfTab Tab { get; set; }
        bool ShowOrderDialog { get; set; } = false;
        bool ShowCancelOrderDialog { get; set; } = false;
        bool SpinnerVisible { get; set; } = false;
        private int selectedTabIndex { get; set; }
        private bool IsInitialRender { get; set; }
        private bool opportunityclosed { get; set; }
        private bool IsLoadingBasic { get; set; }
        private bool IsLoadingEditAdditional { get; set; }
        private bool IsLoadingEditAdditionalSegment { get; set; }
        private bool IsWon { get; set; }
        public string[] ToolbarItems { get; set; } = new string[] { "ColumnChooser" };

        /// <summary>
        /// One-shot flags set by MoveLineUp and MoveLineDown just before a row click arrives.
        /// LineClickHandler reads them to choose between moving the line and opening the editor,
        /// then clears both.
        /// </summary>
        bool lineup {get;set;} = false;
        bool linedown {get;set;} = false;
        public void MoveLineUp()
        {
            lineup = true;
        }
        public void MoveLineDown() {  
            linedown = true;
        }




        protected override async Task OnParametersSetAsync()
        {
            // The opportunity must be loaded before the grid query and history entries below,
            // because they use its ID, name and number.
            opportunity = await Http.GetFromJsonAsync<Opportunity>("/api/opportunities/{" + OpportunityId + "}");
            if (opportunity != null)
            {
                GridQuery = new Syncfusion.Blazor.Data.Query().AddParams("OpportunityId", OpportunityId);

                // The history label joins name and number with a space, so "Roof job" and "1042"
                // give "Roof job 1042".
                appData.AddToHistory("opportunity", opportunity.ID, opportunity.Name + " " + opportunity.OpportunityNumber);
                appData.AddPageToHistory(navigationManager.Uri);

                pageTitle = opportunity.Name + " " + opportunity.OpportunityNumber;

                // When the user last worked on the quotes tab (CurrentTabId "quotes"), the
                // JavaScript function activaTab reopens that tab after reload.
                if (appData.CurrentTabId == "quotes")
                {
                    await JsRuntime.InvokeVoidAsync("activaTab", "quotes-tab");
                }
                // GetWonLostReason only overwrites the text when it finds a matching reason, so
                // the text is cleared first to keep a previous opportunity's reason from showing.
                GetWonLostReasonText = string.Empty;
                GetWonLostReason();
            }
            else
            {
                // When the API returns no opportunity, the user is warned and sent back to the
                // browse list.
                await dialogService.AlertAsync(@Loc["OpportunityNotFound"]);
                navigationManager.NavigateTo("opportunity/browse");
            }
            opportunityclosed = opportunity.Closed == true;
            await RefreshDetails();
        }
        protected override async Task OnInitializedAsync()
        {
            SpinnerVisible = true;
            GridQuery = new Syncfusion.Blazor.Data.Query().AddParams("OpportunityId", OpportunityId);
            // Polls once a second until another part of the app sets the current employee. There
            // is no timeout, so the page stays on the spinner until that happens.
            while (appData.CurrentEmployee == null)
            {
                await Task.Delay(1000);
            }
            // These caches live in the shared appData, so each list is fetched once and then
            // reused by every opportunity page. GetWonLostReason depends on the accept and reject
            // caches being filled here.
            if (appData.OpportunityAcceptReasonCache == null)
            {
                appData.OpportunityAcceptReasonCache = await Http.GetFromJsonAsync<OpportunityAcceptReason[]>("api/opportunityacceptreasons");
            }
            if (appData.OpportunityRejectReasonCache == null)
            {
                appData.OpportunityRejectReasonCache = await Http.GetFromJsonAsync<OpportunityRejectReason[]>("api/opportunityrejectreasons");
            }
            if (appData.SalesModelStageCache == null)
            {
                appData.SalesModelStageCache = await Http.GetFromJsonAsync<SalesModelStage[]>("api/salesmodelstages");
            }

            opportunityCustomFieldsWithValues = new List<Field>();

            CustomTabs[] response = await Http.GetFromJsonAsync<CustomTabs[]>("api/CustomTabs");
            CustomFields[] fieldsResponse = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");

            if (response != null)
            {
                // Keeps only the tabs and fields whose placement equals the literal
                // "Salgsmulighed". If either response is null, the matching list stays null.
                OpportunityCustomTabs = response.Where(tab => tab.TabPlacement == "Salgsmulighed").ToList();
            }
            if (fieldsResponse != null)
            {
                OpportunityCustomFields = fieldsResponse.Where(field => field.FieldPlacement == "Salgsmulighed").ToList();
            }
            try
            {
                // Any exception while loading the udef record, such as an error status, is taken
                // to mean the record is missing. The catch block then creates it and reads it
                // back.
                OpportunityUdef opportunityUdef = await Http.GetFromJsonAsync<OpportunityUdef>("api/opportunityudef/" + OpportunityId);
                if (opportunityUdef != null)
                {
                    opportunityUdefValues = opportunityUdef;
                    opportunityCustomFieldsWithValues = fields.GetUdefValues<OpportunityUdef>(opportunityUdefValues, OpportunityCustomFields);

                }

            }
            catch
            {
                OpportunityUdef newOpportunityUdef = new OpportunityUdef();
                // Guid.Parse throws if the route id is not a valid GUID, and nothing here catches
                // that exception.
                newOpportunityUdef.OpportunityId = Guid.Parse(OpportunityId);
                await Http.PostAsJsonAsync("api/opportunityudef", newOpportunityUdef); //create it it doesn't exist

                OpportunityUdef opportunityUdef = await Http.GetFromJsonAsync<OpportunityUdef>("api/opportunityudef/" + OpportunityId);
                if (opportunityUdef != null)
                {
                    opportunityUdefValues = opportunityUdef;
                    opportunityCustomFieldsWithValues = fields.GetUdefValues<OpportunityUdef>(opportunityUdefValues, OpportunityCustomFields);
                }
            }
            SpinnerVisible = false;
            // Marks the first data load as done once the spinner has been hidden.
            IsInitialRender = true;
        }
    


        /// <summary>
        /// Formats the first stored value a field has, checked in this order: string, int, float,
        /// date. For example, an int of 12345 gives "12,345" in an English culture, a float of
        /// 3.14159 gives "3.14", and "d" gives the culture's short date. A null field, or one with
        /// no values, gives an empty string.
        /// </summary>
        private string GetValue(Field field)
        {
            if (field == null)
            {
                return string.Empty;
            }
            if (field.UdefValueString != null)
            {
                return field.UdefValueString;
            }
            else if (field.UdefValueInt != null)
            {
                return field.UdefValueInt.Value.ToString("N0");
            }
            else if (field.UdefValueFloat != null)
            {
                return field.UdefValueFloat.Value.ToString("N2");
            }
            else if (field.UdefValueDateTime != null)
            {
                return field.UdefValueDateTime.Value.ToString("d");
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Rebuilds the value from its parts down to whole seconds, so milliseconds are dropped,
        /// and marks it Local. Because the kind is already Local, ToLocalTime returns it without
        /// shifting the hours.
        /// </summary>
        public DateTime GetLocalTime(DateTime globalTime)
        {
            DateTime date = new DateTime(globalTime.Year, globalTime.Month, globalTime.Day, globalTime.Hour, globalTime.Minute, globalTime.Second, DateTimeKind.Local);
            return date.ToLocalTime();
        }
        public Syncfusion.Blazor.Data.Query GridQuery { get; set; }
        /// <summary>
        /// Builds the absolute OData URL for the lines grid from the HttpClient base address. The
        /// $expand asks for the opportunity, product, product group and unit navigation data with
        /// each line.
        /// </summary>
        private string GetOdataAddress()
        {
            return this.Http.BaseAddress.AbsoluteUri + "odata/odopportunitylines/getopportunitylines()?$expand=opportunitynavigation,productnavigation,productgroupnavigation,unitnavigation"; ;
        }
        /// <summary>
        /// Reloads everything that can change after an edit. It needs OpportunityCustomFields from
        /// OnInitializedAsync and a GridLines reference that exists only once the grid has
        /// rendered, so it must run after the first render setup.
        /// </summary>
        protected async Task RefreshDetails()
        {
            opportunity = await Http.GetFromJsonAsync<Opportunity>("/api/opportunities/{" + OpportunityId + "}");
            OpportunityUdef opportunityUdef = await Http.GetFromJsonAsync<OpportunityUdef>("api/opportunityudef/{" + OpportunityId + "}");
            opportunityUdefValues = opportunityUdef;
            opportunityCustomFieldsWithValues = fields.GetUdefValues<OpportunityUdef>(opportunityUdefValues, OpportunityCustomFields);

            await GridLines.Refresh();
            
            // IsWon keeps its previous value when the opportunity has no sales stage.
            if (opportunity.SalesStageNavigation != null)
            {
                IsWon = opportunity.SalesStageNavigation.EqualsWon;
            }
            // The numbers are cleared before the lookup, so a failed request or a missing quote
            // leaves both empty.
            CurrentQuoteNumber = String.Empty;
            FutureOrderNumber = String.Empty;
            var response = await Http.GetAsync("api/quotes/byopportunity/" + OpportunityId);
            if (response.IsSuccessStatusCode)
            {
                Quote quote = await response.Content.ReadFromJsonAsync<Quote>();
                // An empty ID means no quote exists. In that case the quote and order numbers
                // stay empty.
                if (quote.ID != Guid.Empty)
                {
                    CurrentQuoteNumber = quote.QuoteNumber;
                    // The future order number swaps every "T" in the quote number for "O", so
                    // "T1042" becomes "O1042". SaveConvert uses this value as the new opportunity
                    // number.
                    FutureOrderNumber = CurrentQuoteNumber.Replace("T", "O");
                }
            }
            // Clearing this removes the "saved" message that BodyTextSave shows, once the refresh
            // finishes.
            saveoktext = "";
        }

        /// <summary>
        /// Lost is checked first, so a closed and lost opportunity shows Lost, a closed one that is
        /// not lost shows Won, and anything else shows Open.
        /// </summary>
        public string GetWonLostText()
        {
            if (opportunity.Lost)
            {
                return @Loc["Lost"];
            }
            if (opportunity.Closed && !opportunity.Lost)
            {
                return @Loc["Won"];
            }
            return @Loc["Open"];
        }

        private string GetWonLostReasonText { get; set; } = string.Empty;

        /// <summary>
        /// Looks up the reason text in the caches filled by OnInitializedAsync, using the accept
        /// reason for a won stage and the reject reason for a lost one. When no reason id is set,
        /// the text keeps its previous value, which is why callers clear it first. An id with no
        /// match in the cache gives an empty string.
        /// </summary>
        public string GetWonLostReason()
        {
            if (opportunity.SalesStageNavigation != null)
            {
                if (opportunity.SalesStageNavigation.EqualsWon)
                {
                    if (opportunity.AcceptReason != null)
                    {
                        var _reason = appData.OpportunityAcceptReasonCache.FirstOrDefault(r => r.ID.Equals(opportunity.AcceptReason));
                        GetWonLostReasonText = _reason?.Reason.ToString() ?? string.Empty;
                    }
                }
                if (opportunity.SalesStageNavigation.EqualsLost)
                {
                    if (opportunity.RejectReason != null)
                    {
                        var _reason = appData.OpportunityRejectReasonCache.FirstOrDefault(r => r.ID.Equals(opportunity.RejectReason));
                        GetWonLostReasonText = _reason?.Reason.ToString() ?? string.Empty;
                    }
                }
            }
            return GetWonLostReasonText;
        }

        public async Task LineClickHandler(RecordClickEventArgs<OpportunityLine> args)
        {
            // The row's ID is used both for the move calls and as the editor key.
            var Id = args.RowData.ID;
            // If both flags were set, both move requests are sent, up first and then down.
            if (lineup == true)
            {
                 System.Console.WriteLine("Lineup: " + Id.ToString());
                 await Http.GetAsync($"/api/OpportunityLines/movelineup/{Id}");
                 
            }
            if (linedown == true)
            {
                System.Console.WriteLine("Linedown: " + Id.ToString());
                await Http.GetAsync($"/api/OpportunityLines/movelinedown/{Id}");
            }
            if ((lineup == false)&&(linedown == false))
            {
                // A plain click with no pending move opens the line editor for this row.
                await opportunityLineEdit.ShowEditor(Id.ToString(), opportunity);
            }
            // Both flags are reset after every click so the next click behaves normally. The grid
            // refresh then shows the new order or the edited line.
            lineup = false;
            linedown = false;
            await GridLines.Refresh();
        }
        /// <summary>
        /// The loading flag is set while the popup is open, and the reason text is rebuilt
        /// afterwards because the basic edit can change the stage or the reasons.
        /// </summary>
        protected async Task EditBasic()
        {
            IsLoadingBasic = true;
            GetWonLostReasonText = "";
            await opportunityBasicPopEdit.ShowEditor(OpportunityId);
            GetWonLostReason();
            IsLoadingBasic = false;
        }
        protected async Task EditSegment()
        {
            IsLoadingEditAdditionalSegment = true;
            await opportunitySegmentPopEdit.ShowEditor(OpportunityId);
            IsLoadingEditAdditionalSegment = false;
        }
        protected async Task EditAdditional()
        {
            IsLoadingEditAdditional = true;
            await opportunityAdditionalPopEdit.ShowEditor(OpportunityId);
            IsLoadingEditAdditional = false;
        }

        public void AddActivity()
        {
            // Passes context to the activity editor page through shared appData: a new meeting
            // starting at the next half-hour slot from the helper, with zero duration, and linked
            // to the current employee, this opportunity and its contact and company.
            appData.crmContext = new CrmContext();
            appData.crmContext.activityType = enumActivityType.Meeting;
            appData.crmContext.activityLocalStart = Helpers.Utils.GetNextHalfHourSlotStart(DateTime.Now);
            appData.crmContext.activityDuration = 0;
            appData.crmContext.employee = appData.CurrentEmployee;
            appData.crmContext.opportunity = opportunity;
            appData.crmContext.contact = opportunity.ContactNavigation;
            appData.crmContext.company = opportunity.CompanyNavigation;
            navigationManager.NavigateTo("activity/edit/new");
        }
        /// <summary>
        /// The target stage for the convert dialogs. It starts as Guid.Empty, and MenuSelected sets
        /// it to null each time a dialog opens.
        /// </summary>
        private Guid? newSalesStage { get; set; } = Guid.Empty;
        string CurrentQuoteNumber { get; set; } = String.Empty;
        string FutureOrderNumber { get; set; } = String.Empty;
        string numberconversion { get; set; } = String.Empty;
        public void CancelConvert()
        {
            ShowOrderDialog = false;
            ShowCancelOrderDialog = false;
        }
        /// <summary>
        /// Writes whatever stage newSalesStage holds into the opportunity, then clears it. When a
        /// quote exists, the opportunity also takes the derived order number, for example "O1042".
        /// After the PUT and a two-second wait, both dialogs close and the page reloads from the
        /// API.
        /// </summary>
        public async Task SaveConvert()
        {
            Console.WriteLine("Save Convert !!");
            opportunity.SalesStage = newSalesStage;
            Console.WriteLine(" Before Guid = '" + newSalesStage.ToString() + "'");
            newSalesStage = null;
            Console.WriteLine(" After Guid = '" + newSalesStage.ToString() + "'");

            if (!string.IsNullOrEmpty(FutureOrderNumber))
            {
                opportunity.OpportunityNumber = FutureOrderNumber;
            }
            await Http.PutAsJsonAsync($"/api/opportunities/{opportunity.ID}", opportunity);
            await Task.Delay(2000);
            ShowOrderDialog = false;
            ShowCancelOrderDialog = false;
            StateHasChanged();
            await RefreshDetails();
        }
        /// <summary>
        /// Copies the chosen stage's weight into the opportunity in memory only; nothing is saved
        /// here. A stage without a weight leaves the current weight as it was.
        /// </summary>
        public void OnStageChange(ChangeEventArgs<Guid?, SalesModelStage> args)
        {
            if (args.ItemData != null)
            {
                if (args.ItemData.Weight.HasValue)
                {
                    opportunity.Weight = args.ItemData.Weight.Value;
                }
            }
        }
        public async Task AddOpportunityLine()
        {
            // The tab id is reset so that a later reload does not switch to the quotes tab.
            appData.CurrentTabId = "opportunity";
            await opportunityLineEdit.ShowEditor("new", opportunity);
        }
        /// <summary>
        /// Unknown toolbar commands are ignored.
        /// </summary>
        public async Task toolbarItemsClicked(string args)
        {
            switch (args)
            {
                case "refresh":
                    await GridLines.Refresh();
                    break;
                case "add":
                    await AddOpportunityLine();
                    break;
                case "columns":
                    await GridLines.OpenColumnChooserAsync();
                    break;
                default:
                    break;
            }
        }
        private async Task MenuSelected(string args)
        {
            switch (args)
            {
                case "back":
                    // The tab id is reset before going back so the next opportunity page opens on
                    // its main tab.
                    appData.CurrentTabId = "opportunity";
                    navigationManager.NavigateTo(appData.GetGoBackPage());
                    break;
                case "editall":
                    navigationManager.NavigateTo("opportunity/edit/" + opportunity.ID.ToString());
                    break;

                case "editbasic":
                    await EditBasic();
                    break;
                case "editsegment":
                    await EditSegment();
                    break;
                case "editadditional":
                    await EditAdditional();
                    break;
                case "refresh":
                    await RefreshDetails();
                    break;
                case "addquote":
                    // The quotes tab is activated before the quote is created so the new quote
                    // shows up in the visible frame.
                    await JsRuntime.InvokeVoidAsync("activaTab", "quotes-tab");
                    await QuotesFrame.CreateQuote();
                    break;
                case "cloneopportunity":
                    await Cloneopportunity();
                    break;
                case "converttoorder":
                    // Both convert actions clear the target stage and open their dialog.
                    // SaveConvert or CancelConvert closes either dialog.
                    newSalesStage = null;
                    ShowOrderDialog = true;
                    break;
                case "ordertopipeline":
                    newSalesStage = null;
                    ShowCancelOrderDialog = true;
                    break;

                default:
                    break;
            }

        }
        private async Task Cloneopportunity()
        {
            var oldopportunityId = OpportunityId;


            Opportunity newopportunity = new Opportunity();
            // newopportunity refers to the same object as opportunity, so the new ID, owner, date,
            // closed flag and "(copy)" name are also applied to the page's own opportunity.
            newopportunity = opportunity;
            // The copy's ID is created on the client, so the udef record and the lines below can
            // point to it before the opportunity is posted.
            newopportunity.ID = Guid.NewGuid();
            newopportunity.KAM = appData.CurrentEmployee.ID;
            newopportunity.KAMNavigation = appData.CurrentEmployee;
            newopportunity.CloseDate = DateTime.Now;
            newopportunity.Closed = false;
            newopportunity.Name = opportunity.Name + "(" + @Loc["copy"] + ")";

            // With sequences turned on, the server command "getnextsequence" returns the next
            // number as plain text. If the request fails, the copy keeps the original
            // opportunity's number.
            if (appData.UseSequence.UseInOpportunity == true)
            {
                var command = new Command();
                command.CommandId = "getnextsequence";
                command.Body = "";
                command.Parameters = "opportunity";
                var response = await Http.PostAsJsonAsync<Command>("api/commands", command);
                if (response.IsSuccessStatusCode)
                {
                    newopportunity.OpportunityNumber = await response.Content.ReadAsStringAsync();
                }

            }

            // An empty udef record is created for the new ID, so custom values are not copied. The
            // page's custom field list then shows the blank record.
            OpportunityUdef Udef = new OpportunityUdef();
            Udef.OpportunityId = newopportunity.ID;
            await Http.PostAsJsonAsync("api/opportunityUdef", Udef);
            OpportunityUdef opportunityUdef = await Http.GetFromJsonAsync<OpportunityUdef>("api/opportunityUdef/" + newopportunity.ID.ToString());
            if (opportunityUdef != null)
            {
                opportunityUdefValues = opportunityUdef;
                opportunityCustomFieldsWithValues = fields.GetUdefValues<OpportunityUdef>(opportunityUdefValues, OpportunityCustomFields);
            }

            await Http.PostAsJsonAsync("api/Opportunities", newopportunity);

            List<OpportunityLine> oldLines = new List<OpportunityLine>();
            // The lines are read by the id saved at the start, because ID now holds the copy's new
            // id.
            oldLines = await Http.GetFromJsonAsync<List<OpportunityLine>>("api/opportunitylines/getlines/" + oldopportunityId);
            List<OpportunityLine> newlines = new List<OpportunityLine>();

            foreach (var oldl in oldLines)
            {
                // Each line is copied field by field into a new object with a default ID. Dates,
                // the transferred flag and the closed and lost status are reset, while prices,
                // tax, discount, ordering and descriptions are carried over.
                OpportunityLine l = new OpportunityLine();
                l.Opportunity = newopportunity.ID;
                l.Product = oldl.Product;
                l.Pricelist = oldl.Pricelist;
                l.UnitPrice = oldl.UnitPrice;
                l.UnitPriceBase = oldl.UnitPriceBase;
                l.Quantity = oldl.Quantity;
                l.Price = oldl.Price;
                l.PriceBase = oldl.PriceBase;
                l.Tax = oldl.Tax;
                l.TaxBase = oldl.TaxBase;
                l.Discount = oldl.Discount;
                l.DiscountBase = oldl.DiscountBase;
                l.PriceNet = oldl.PriceNet;
                l.PriceNetBase = oldl.PriceNetBase;
                l.DiscountAsPercent = oldl.DiscountAsPercent;
                l.ProductGroup = oldl.ProductGroup;
                l.UnitPriceOrigin = oldl.UnitPriceOrigin;
                l.UnitPriceOriginBase = oldl.UnitPriceOriginBase;
                l.Currency = oldl.Currency;
                l.TaxPercent = oldl.TaxPercent;
                l.PeriodStart = oldl.PeriodStart;
                l.PeriodEnd = oldl.PeriodEnd;
                l.Unit = oldl.Unit;
                l.EconLineNumber = oldl.EconLineNumber;
                l.Description = oldl.Description;
                l.LongDescription = oldl.LongDescription;
                l.CostBase = oldl.CostBase;
                l.DeliveryDate = null;
                l.InvoiceDate = null;
                l.CloseDate = null;
                l.Transferred = false;
                l.Closed = false;
                l.Lost = false;
                l.Alternative = oldl.Alternative;
                l.Rankorder = oldl.Rankorder;
                l.ProductUdefInfo = oldl.ProductUdefInfo;
                newlines.Add(l);
            }
            await Http.PostAsJsonAsync("api/opportunitylines/savelines", newlines);

            // Navigating to the copy's URL reloads the page for the new opportunity.
            navigationManager.NavigateTo("opportunity/view/" + newopportunity.ID.ToString());
        }
        string saveoktext { get; set; } = String.Empty;
        /// <summary>
        /// The message is rendered before the PUT so the user sees it while saving. RefreshDetails
        /// then clears it when it finishes.
        /// </summary>
        private async Task BodyTextSave()
        {
            saveoktext = "Text is saved !";
            StateHasChanged();
            await Http.PutAsJsonAsync($"/api/opportunities/{opportunity.ID}", opportunity);
            await RefreshDetails();
        }
        /// <summary>
        /// Attribute dictionary that sets rows to 14 on whatever element it is applied to.
        /// </summary>
        private Dictionary<string, object> htmlAttribute = new Dictionary<string, object>()
        {
            { "rows","14" },
        };
    }
}
