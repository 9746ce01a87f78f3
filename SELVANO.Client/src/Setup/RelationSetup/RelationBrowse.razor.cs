/*
 * Code-behind for an admin page that lists relations in a Syncfusion grid and opens an edit dialog
 * for a new or clicked row. Both dialog paths show the dialog, then poll every 200 ms until the
 * form component reference is set, and only then call SetRelation with an empty string (add) or
 * the row's Id (click). Toolbar clicks export the grid to Excel or CSV.
 */
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Inputs;
using System.Net.Http.Json;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.DropDowns;
using Microsoft.AspNetCore.Components.Forms;
using System.Net.Http.Headers;
using System.Text.Json;

namespace SELVANO.Client.Pages.Setup.RelationSetup
{
    [Authorize (Roles = "Admin,Config")]
    public partial class RelationBrowse
    {
        public bool IsInitialRender { get; set; }
        [Inject] private IStringLocalizer<GlobalRes> Loc { set; get; }
        [Inject] private HttpClient Http { set; get; }
        [Inject] private NavigationManager NavigationManager { get; set; }

        private SfGrid<SELVANO.Shared.Models.Relation> Grid { set; get; }
        private string ApiAddress { set; get; }
 
        private SfDialog RelationEditDlg { set; get; }
        private RelationEditForm relationEditForm { get; set; }

        public void Enable()
        {
            // Enable is the only shown code that sets this flag.
            IsInitialRender = true;

        }

        public async Task CloseEditDialog()
        {
            await RelationEditDlg.HideAsync();
            StateHasChanged();
        }

        public void Back()
        {
            // Relative path, so it resolves against the app's base address.
            NavigationManager.NavigateTo(("setup"));
        }

        protected void RefreshGrid()
        {
            Grid.Refresh();
        }

        string GetOdataAddress(string path)
        {
            return Http.BaseAddress.AbsoluteUri + "odata/" + path;
        }

        public async Task addRelation()
        {
            await RelationEditDlg.ShowAsync();
            // relationEditForm is null until the dialog content exists, so this waits for it;
            // there is no timeout, and the loop runs for as long as it stays null.
            do
            {
                await Task.Delay(200);
            } while (relationEditForm == null);
            // The add path passes an empty string where RecordClickHandler passes the row Id.
            await relationEditForm.SetRelation("");
        }

        public async Task RecordClickHandler(RecordClickEventArgs<SELVANO.Shared.Models.Relation> args)
        {
            // The Id is captured before the awaits that follow.
            Guid Id = args.RowData.Id;
            await RelationEditDlg.ShowAsync();
            do
            {
                await Task.Delay(200);
            } while (relationEditForm == null);
            await relationEditForm.SetRelation(Id.ToString());
        }

        public async Task ToolbarClick(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // The two Ids are checked separately, and any other toolbar item falls through with no
            // action.
            if (args.Item.Id == "Grid_excelexport")
            {
                ExcelExportProperties ExportProperties = new ExcelExportProperties
                {
                    FileName = "CompanyRelations2.xlsx",
                    IncludeHeaderRow = true
                };

                await this.Grid.ExportToExcelAsync(ExportProperties);
            }
            if (args.Item.Id == "Grid_csvexport")
            {
                ExcelExportProperties ExportProperties = new ExcelExportProperties
                {
                    FileName = "CompanyRelations.csv",
                    IncludeHeaderRow = true
                };

                await this.Grid.ExportToCsvAsync(ExportProperties);
            }
        }
    }
}
