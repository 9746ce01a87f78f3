/*
 * Code-behind for a Blazor picker that lets the user choose an opportunity through a Syncfusion
 * text box and a modal that holds an opportunity grid and a recent-history grid. Typing text or
 * pressing the button sets IsInitialRender and opens the modal. Clicking a row in either grid
 * records it in appData's history, updates the shown name, raises OpportunityIdChanged with the
 * row's ID and closes the modal. Clearing the text or pressing clear raises null instead. The
 * modal is shown and hidden through the ModalDisplay and ModalClass strings.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Selectors
{
    public partial class OpportunityPick
    {
        private SfTextBox oppPick;
        private string opportunityString = "opportunity";
        private string SelectedTab = "opportunity";
        /// <summary>
        /// Setting the type to "button" keeps a click from submitting an enclosing HTML form.
        /// </summary>
        private Dictionary<string, object> btnAttributes = new Dictionary<string, object> { { "type", "button" }, { "style" ,"margin-left: -4px; width: 31px; height:32px; padding-left:8px" } };
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private AppData appData { get; set; }
        [Parameter]
        public string LabelName { get; set; }
        [Parameter]
        public string? OpportunityName { get; set; }
        [Parameter]
        public Guid? OpportunityId { get; set; }
        [Parameter]
        public EventCallback<Guid?> OpportunityIdChanged { get; set; }
        private SfDialog PickDlg;
        public bool ShowPickDialog;
        private SfGrid<Opportunity> GridOpportunityPick;
        private SfGrid<History> GridRecentPick;
        private bool IsInitialRender;
        public bool ShowOpportunityNumber;
        /// <summary>
        /// Seeded from OpportunityName only once, in OnInitialized, so later parameter changes
        /// reach the shown text only through SetDisplayName or a pick.
        /// </summary>
        private string DisplayOpportunityName;
        private string ModalDisplay = "none";
        private string ModalClass = "";

        /// <summary>
        /// Sets the display first and adds the "show" class only after a 100 ms delay, so the two
        /// changes come in separate steps. CloseModal reverses this order and waits 250 ms.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }

        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        protected override void OnInitialized()
        {
            ShowOpportunityNumber = appData.UseSequence.UseInOpportunity;
            DisplayOpportunityName = OpportunityName;
        }

        private async Task OnInput(ChangeEventArgs args)
        {
            // An emptied box clears the selection without opening the modal: the parent receives
            // null and the shown name is blanked.
            if(args.Value.ToString()=="")
            {
                await OpportunityIdChanged.InvokeAsync(null);
                DisplayOpportunityName="";
            } else {
                IsInitialRender=true;
                await OpenModal();
            }
        }

        private async Task onButtonClick(MouseEventArgs args)
        {
            IsInitialRender = true;
            await OpenModal();
        }

        private async Task onClearButtonClick(MouseEventArgs args)
        {
            await OpportunityIdChanged.InvokeAsync(null);
            DisplayOpportunityName="";
            await CloseModal();
        }

        private async Task onCloseButtonClick(MouseEventArgs args)
        {
            await CloseModal();
        }

        public async Task RecordClickHandler(RecordClickEventArgs<Opportunity> args)
        {
            // Uses the same "opportunity" key as RecordRecentClickHandler, so picks from either
            // grid go into one history list.
            appData.AddToHistory("opportunity", args.RowData.ID, args.RowData.Name);
            DisplayOpportunityName = args.RowData.Name;
            await OpportunityIdChanged.InvokeAsync(args.RowData.ID);
            await CloseModal();
        }

        public async Task RecordRecentClickHandler(RecordClickEventArgs<History> args)
        {
            appData.AddToHistory("opportunity", args.RowData.TargetID, args.RowData.TargetText);
            await OpportunityIdChanged.InvokeAsync(args.RowData.TargetID);
            DisplayOpportunityName = args.RowData.TargetText;
            // The recent grid is refreshed after the history call and before the modal closes.
            await GridRecentPick.Refresh();
            await CloseModal();
        }

        public async Task OverlayClick(OverlayModalClickEventArgs args)
        {
            await CloseModal();
        }
        private string GetOdataAddress(string path)
        {
            // No separator is inserted, so a base address ending in "/api/" with path
            // "Opportunities" gives ".../api/odata/Opportunities".
            return $"{Http.BaseAddress.AbsoluteUri}odata/{path}";
        }

        public void SetDisplayName(string name)
        {
            DisplayOpportunityName = name;
        }

        private async Task OnClosedValueChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?> args)
        {
            // A tri-state check: true or false filters the Closed column by equality, and null
            // removes that column's filter so both kinds show.
            if (args.Checked != null)
            {
                await GridOpportunityPick.FilterByColumnAsync("Closed", "equal", args.Checked);
            }
            else
            {
                await GridOpportunityPick.ClearFilteringAsync("Closed");
            }
        }
    }
}
