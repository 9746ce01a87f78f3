/*
 * Lists sales model QQ records in a grid and opens an edit dialog for a new record or a clicked
 * row. The array is fetched once on initialization, and RefreshGrid fetches it again. Opening sets
 * ShowEditDialog, then waits for the edit form reference before loading a record into it. The form
 * calls CloseEditDialog when it is done.
 */
using Syncfusion.Blazor.Grids;
using System;
using System.Threading.Tasks;
using System.Net.Http.Json;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Setup.SalesModelQQSetup
{  
    public partial class SalesModelQQBrowse
    {        
        private SfGrid<SalesModelQQ>? Grid;
        private SalesModelQQ[]? salesModelQQs;
       
        //Edit Sales Model QQ Dialog
        private SfDialog? SalesModelQQEditDlg;
        private SalesModelQQEditForm? salesModelQQEditForm;
        public bool ShowEditDialog = false;

        public void CloseEditDialog()
        {
            ShowEditDialog = false;
            StateHasChanged();
        }

        protected async Task RefreshGrid()
        {
            salesModelQQs = await Http.GetFromJsonAsync<SalesModelQQ[]>($"api/salesmodelqqs");
            // Re-render first so the grid is bound to the new array, then tell the grid to
            // refresh.
            StateHasChanged();
            await Grid.Refresh();
        }

        public async Task addSalesModelQQ()
        {
            ShowEditDialog = true;
            // Polls every 200 ms until the form reference is assigned by rendering, since
            // SetSalesModelQQ can't be called before then.
            do
            {
                await Task.Delay(200);//To avoid race condition
            } while (salesModelQQEditForm == null);
            // An empty id tells the form to start a new blank record.
            await salesModelQQEditForm.SetSalesModelQQ("");
        }

        public async Task RecordClickHandler(RecordClickEventArgs<SalesModelQQ> args)
        {
            Guid Id = args.RowData.ID;
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);//To avoid race condition
            } while (salesModelQQEditForm == null);
            // The row's Guid is passed as text, which puts the form into edit mode for that
            // record.
            await salesModelQQEditForm.SetSalesModelQQ(Id.ToString());
        }
        protected override async Task OnInitializedAsync()
        {
            salesModelQQs = await Http.GetFromJsonAsync<SalesModelQQ[]>($"api/salesmodelqqs");
        }                
                       
    }
}
