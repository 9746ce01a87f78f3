/*
 * Shows the user's sales pipeline as a Kanban board whose columns are the cached sales model
 * stages flagged for the pipeline chart. Cards come from either the user's own items or all items,
 * chosen by a toggle kept in the shared appData. OnInitializedAsync builds the columns and does
 * the first load, and Refresh reloads the cards and redraws the board. Dragging a card into
 * another column sends the changed card back to the server.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Kanban;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Pipeline
{
    [Authorize(Roles = "User")]
    [Route("/pipeline")]
    public partial class Pipeline
    {
        [Inject]
        private Microsoft.Extensions.Localization.IStringLocalizer<Resources.GlobalRes> Loc { get; set; }
        [Inject]
        private AppData appData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        public bool isMine = false;

        // Kanban components
        private SfKanban<PipelineItem> PKanban;
        public List<ColumnModel> ColumnData { get; set; } = new List<ColumnModel>();
        public List<PipelineItem> PipelineData { get; set; }
        private bool IsInitialRender { get; set; } = false;
        private bool EnableTooltip { get; set; } = true;
        private string draggedStatus = "";

        protected override async Task OnInitializedAsync()
        {
            // The stage list is fetched only when appData has none, so later visits reuse the same
            // array.
            if (appData.SalesModelStageCache == null)
            {
                appData.SalesModelStageCache = await Http.GetFromJsonAsync<SalesModelStage[]>("api/salesmodelstages");
            }
            ColumnData = new List<ColumnModel>();
            foreach (var stage in appData.SalesModelStageCache.Where(s => s.InPipelineChart == true))
            {
                ColumnModel stageColumn = new ColumnModel();
                stageColumn.HeaderText = stage.Name;
                stageColumn.AllowToggle = true;
                stageColumn.ShowItemCount = true;
                // The column holds cards whose key value equals the stage ID as text; for example,
                // stage 3 matches the key "3".
                stageColumn.KeyField = new List<string>() { stage.ID.ToString() };
                ColumnData.Add(stageColumn);
            }
            PipelineData = null;
            // Reading the toggle from appData keeps the user's last choice across visits to this
            // page.
            isMine = appData.PipelineMine;
            if (isMine)
            {
                PipelineData = await Http.GetFromJsonAsync<List<PipelineItem>>($"api/pipelineitems/getmine");
            }
            else
            {
                PipelineData = await Http.GetFromJsonAsync<List<PipelineItem>>($"api/pipelineitems");
            }
            // An empty list is replaced by null, and Refresh does the same, so both load paths
            // leave the board in the same state.
            if (PipelineData.Count == 0)
            {
                PipelineData = null;
            }
            IsInitialRender = true;
        }

        public async Task OnMineChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            // The choice is stored in appData so that the next OnInitializedAsync starts from it.
            appData.PipelineMine = args.Checked;
            isMine = args.Checked;
            await Refresh();
        }

        public async Task Refresh()
        {
            if (isMine)
            {
                PipelineData = await Http.GetFromJsonAsync<List<PipelineItem>>($"api/pipelineitems/getmine");
            }
            else
            {
                PipelineData = await Http.GetFromJsonAsync<List<PipelineItem>>($"api/pipelineitems");
            }
            if (PipelineData.Count == 0)
            {
                PipelineData = null;
            }
            // The board is told to redraw after the data is swapped, because assigning a new list
            // alone is not relied on here.
            await PKanban.RefreshAsync();
            EnableTooltip = true;
        }

        public async Task toolbarClicked(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            switch (args.Item.Id)
            {
                case "refresh":
                    await Refresh();
                    break;
                case "add":
                    break;
            }
        }
        private void OnDialogOpen(DialogOpenEventArgs<PipelineItem> args)
        {
            // Cancelling stops the built-in edit dialog, so double-clicking a card opens the
            // opportunity page instead.
            args.Cancel = true;
        }

        private void OnCardDoubleClick(CardClickEventArgs<PipelineItem> args)
        {
            string url = args.Data.Id;
            // The card's Id is upper-cased and appended to the opportunity view route.
            navigationManager.NavigateTo("/opportunity/view/" + url.ToUpper(), false,false);
        }

        public void DragStartHandler(DragEventArgs<PipelineItem> args)
        {
            // Capture card status at dragsstart
            draggedStatus = args.Data.FirstOrDefault().Status;
        }
        public async Task DragStopHandler(DragEventArgs<PipelineItem> args)
        {
            // Only process the change if status has changed
            if (draggedStatus != "" && args.Data.FirstOrDefault().Status != draggedStatus)
            {
                PipelineItem card = args.Data.FirstOrDefault();
                await Http.PutAsJsonAsync<PipelineItem>("/api/pipelineitems/" + card.Id, card);
            }
            // Ready for next draggstart
            draggedStatus = "";
        }
    }
}
