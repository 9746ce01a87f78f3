/*
 * Code-behind for a Blazor page, limited to the Admin and Config roles, that lists sales model
 * stages in a Syncfusion grid backed by an OData endpoint. Adding a stage or clicking a row sets
 * ShowEditDialog, waits until the dialog's form reference exists, then hands the form a stage ID.
 * A new stage gets an empty string as its ID.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;

namespace SELVANO.Client.Pages.Setup.SalesStageSetup
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/salesmodelstage/browse")]
    public partial class SalesStageBrowse
    {

        public bool IsInitialRender;
        private SfGrid<SalesModelStage> Grid;

        [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; }

        [Inject] private HttpClient Http { get; set; }

        [Inject] private NavigationManager NavigationManager { get; set; }

        private Syncfusion.Blazor.Popups.SfDialog SalesStageEditDlg;
        private SalesStageEditForm salesStageEditForm;
        public bool ShowEditDialog = false;

        public void Enable()
        {
            IsInitialRender = true;
        }

        public void CloseEditDialog()
        {
            ShowEditDialog = false;
            // Changing the flag alone does not re-render the component, so a render is requested
            // explicitly.
            StateHasChanged();
        }




        protected void RefreshGrid()
        {
            Grid.Refresh();
        }


        public void Back()
        {
            NavigationManager.NavigateTo("setup", false, false);

        }


        private string GetOdataAddress()
        {
            // The endpoint is built from the HttpClient base address, so it follows the configured
            // host.
            return Http.BaseAddress.AbsoluteUri + "odata/odsalesmodelstages";
        }




        public async Task addSalesStage()
        {
            ShowEditDialog = true;
            // The form reference is bound only after the dialog renders, so this loop rechecks it
            // every 200 ms.
            do
            {
                await Task.Delay(200);
            } while (salesStageEditForm == null);
            await salesStageEditForm.SetSalesStage("");
        }



        public async Task RecordClickHandler(RecordClickEventArgs<SalesModelStage> args)
        {


            Guid Id = args.RowData.ID;
            ShowEditDialog = true;
            do
            {
                await Task.Delay(200);
            } while (salesStageEditForm == null);
            // The GUID goes over as a string, as the add path's empty string does.
            await salesStageEditForm.SetSalesStage(Id.ToString());

        }




    }


}
