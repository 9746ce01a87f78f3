/*
 * Lists import records fetched from api/fileimports in a grid under a toolbar, and keeps polling
 * that endpoint while any record lacks a FinishTime. OnInitializedAsync loads the array, sets
 * oneRunning and starts a timer whose callback re-fetches every five seconds while oneRunning
 * holds and fewer than 100 polls have run. Refresh repeats the same load when the toolbar asks for
 * it and when the edit dialog raises DataChanged. Row clicks and the Add button open the captured
 * ImportEditDlg, with either the row ID or "new". The render tree is built by hand, and two static
 * helpers emit toolbar items and columns at fixed sequence offsets.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Setup.ImportSetup
{

    [Authorize(Roles = "Admin,Config,CampaignMgr")]
    [Route("/fileimport/browse")]

    public class ImportBrowse : ComponentBase, IDisposable
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        public SfGrid<FileImport> Grid;
        public ImportEditDlg importEditDlg;
        /// <summary>
        /// Null until the first fetch completes; the grid's DataSource is bound to whatever array
        /// this holds at render time, so each reload replaces it wholesale.
        /// </summary>
        public FileImport[] imports = null;
        
        /// <summary>
        /// True when at least one loaded record has no FinishTime; the timer only fetches while
        /// this is set, and every load recomputes it.
        /// </summary>
        private bool oneRunning = false;
        /// <summary>
        /// Counts timer fetches; it is reset only in OnInitializedAsync, so Refresh calls do not
        /// restore the 100-poll budget.
        /// </summary>
        private int fetchCount = 0;
        private System.Threading.Timer timer = null;

        protected override async Task OnInitializedAsync()
        {
            fetchCount = 0;

            // The page history is cleared and then started again with this page's URI.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);
            imports = await Http.GetFromJsonAsync<FileImport[]>("api/fileimports");
            
            // See if there are any still outstanding
            oneRunning = false;
            // A single unfinished record is enough to keep polling; an empty array leaves
            // oneRunning false and the timer idle.
            foreach (var im in imports)
            {
                if (!im.FinishTime.HasValue)
                {
                    oneRunning = true;
                }
            }

            // Start a timer that checks on a periodic basis to see if any are still running
            timer = new System.Threading.Timer(async (object stateInfo) =>
            {
                // With a 5000 ms delay and period, the 100-fetch cap ends polling after about 500
                // seconds (roughly 8 minutes) even if a record never finishes; the timer keeps
                // ticking and each later tick does nothing.
                if (oneRunning && fetchCount < 100)
                {
                    imports = await Http.GetFromJsonAsync<FileImport[]>("api/fileimports");

                    oneRunning = false;
                    foreach (var im in imports)
                    {
                        if (!im.FinishTime.HasValue)
                        {
                            oneRunning = true;
                        }
                    }
                    fetchCount += 1;
                    // The fetch happens outside any UI event, so without this call the component
                    // would not re-render with the new array.
                    StateHasChanged();
                }
            }, new System.Threading.AutoResetEvent(false), 5000, 5000);
        }

        public async Task RecordClickHandler(RecordClickEventArgs<FileImport> args)
        {
            // The grid supplies the clicked row; its ID is passed as a string because the editor
            // takes either an ID or "new".
            int id = args.RowData.ID;
            await importEditDlg.ShowEditor(id.ToString());
        }

        public async Task addFileImport()
        {
            // The shared crmContext on AppData is replaced with a fresh instance before the editor
            // opens in "new" mode.
            appData.crmContext = new Services.CrmContext();
            await importEditDlg.ShowEditor("new");
        }

        public async Task Refresh()
        {
            // Same load and unfinished-record check as initialisation, so a reload can set
            // oneRunning again and let the timer resume; fetchCount is left as it is.
            imports = await Http.GetFromJsonAsync<FileImport[]>("api/fileimports");

            oneRunning = false;
            foreach (var im in imports)
            {
                if (!im.FinishTime.HasValue)
                {
                    oneRunning = true; 
                }
            }
            StateHasChanged();
        }

        public void Back()
        {
            navigationManager.NavigateTo($"/setup", false);
        }

        public void Dispose()
        {
            // Disposing the timer stops further callbacks once the component is removed; the
            // null-conditional covers disposal before OnInitializedAsync has created it.
            timer?.Dispose();
            timer = null;
        }


        public async Task toolbarClicked(ClickEventArgs args)
        {
            // The ids match those passed to AddToolbarButton in BuildRenderTree; an unknown id
            // falls through and does nothing.
            switch (args.Item.Id)
            {
                case "refresh":
                    await Refresh();
                    break;
                case "add":
                    await addFileImport();
                    break;
                case "back":
                    Back();
                    break;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match each frame across
            // renders; every helper call takes five numbers, which is why the literals jump.
            builder.OpenComponent<SfToolbar>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<ToolbarEvents>(2);
                toolbar.AddAttribute(3, "Clicked", EventCallback.Factory.Create<ClickEventArgs>(this, toolbarClicked));
                toolbar.CloseComponent();
                toolbar.OpenComponent<ToolbarItems>(5);
                toolbar.AddAttribute(6, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<ToolbarItem>(7);
                    // This disabled item acts as the toolbar's title text rather than a button.
                    items.AddAttribute(8, "Disabled", true);
                    items.AddAttribute(9, "Text", (string)Loc["FileImports"]);
                    items.AddAttribute(10, "CssClass", "e-txt-toolbar-title");
                    items.CloseComponent();
                    items.OpenComponent<ToolbarItem>(12);
                    items.AddAttribute(13, "Type", ItemType.Separator);
                    items.CloseComponent();
                    // The Add button takes sequences 15 to 19 inside the helper, so the next call
                    // starts at 21, and Back then starts at 27.
                    AddToolbarButton(items, 15, Loc["Add"], "add", "e-icons sf-icon-add", Loc["AddFileImport"]);
                    AddToolbarButton(items, 21, Loc["Refresh"], "refresh", "e-icons sf-icon-refresh", Loc["Refresh Data"]);
                    AddToolbarButton(items, 27, Loc["Back"], "back", "e-icons sf-icon-refresh", Loc["Back"]);
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "main-padded");
            builder.OpenComponent<SfGrid<FileImport>>(35);
            builder.AddAttribute(36, "ID", "FileImportBrowse");
            builder.AddAttribute(37, "RowHeight", 30d);
            builder.AddAttribute(38, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(39, "DataSource", (IEnumerable<FileImport>)imports);
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridEvents<FileImport>>(41);
                grid.AddAttribute(42, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<FileImport>>(this, RecordClickHandler));
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(44);
                grid.AddAttribute(45, "ChildContent", (RenderFragment)(columns =>
                {
                    // The hidden ID column marks the grid's primary key without showing it to the
                    // user.
                    columns.OpenComponent<GridColumn>(46);
                    columns.AddAttribute(47, "Field", "ID");
                    columns.AddAttribute(48, "HeaderText", "ID");
                    columns.AddAttribute(49, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(50, "Width", "20");
                    columns.AddAttribute(51, "IsPrimaryKey", true);
                    columns.AddAttribute(52, "Visible", false);
                    columns.CloseComponent();
                    AddColumn(columns, 54, "FileName", Loc["Name"], "150");
                    AddColumn(columns, 60, "UploadTime", Loc["UploadTime"], "100");
                    AddColumn(columns, 66, "StartTime", Loc["StartTime"], "100");
                    AddColumn(columns, 72, "FinishTime", Loc["FinishTime"], "100");
                    columns.OpenComponent<GridColumn>(78);
                    columns.AddAttribute(79, "Field", "Success");
                    columns.AddAttribute(80, "DisplayAsCheckBox", true);
                    columns.AddAttribute(81, "HeaderText", (string)Loc["Success"]);
                    columns.AddAttribute(82, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(83, "Width", "100");
                    columns.CloseComponent();
                    AddColumn(columns, 85, "Comments", Loc["Result"], "250");
                }));
                grid.CloseComponent();
            }));
            // The grid reference is assigned when the component is rendered, so Grid stays null
            // before the first render.
            builder.AddComponentReferenceCapture(90, value => Grid = (SfGrid<FileImport>)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<ImportEditDlg>(92);
            // DataChanged from the dialog calls Refresh, so the grid reloads and the polling flag
            // is recomputed after an edit.
            builder.AddAttribute(93, "DataChanged", EventCallback.Factory.Create(this, Refresh));
            builder.AddComponentReferenceCapture(94, value => importEditDlg = (ImportEditDlg)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence through sequence+4 for the item and its four attributes; the caller must
        /// leave that range free, as in 15 to 19 for the Add button.
        /// </summary>
        private static void AddToolbarButton(RenderTreeBuilder builder, int sequence, string text, string id, string prefixIcon, string tooltipText)
        {
            builder.OpenComponent<ToolbarItem>(sequence);
            builder.AddAttribute(sequence + 1, "Text", text);
            builder.AddAttribute(sequence + 2, "Id", id);
            builder.AddAttribute(sequence + 3, "PrefixIcon", prefixIcon);
            builder.AddAttribute(sequence + 4, "TooltipText", tooltipText);
            builder.CloseComponent();
        }

        /// <summary>
        /// Same five-number layout as AddToolbarButton, always left-aligned; a call at 54 uses 54
        /// to 58, and the next column starts at 60.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, string width)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddAttribute(sequence + 1, "Field", field);
            builder.AddAttribute(sequence + 2, "HeaderText", headerText);
            builder.AddAttribute(sequence + 3, "TextAlign", TextAlign.Left);
            builder.AddAttribute(sequence + 4, "Width", width);
            builder.CloseComponent();
        }
    }

}
