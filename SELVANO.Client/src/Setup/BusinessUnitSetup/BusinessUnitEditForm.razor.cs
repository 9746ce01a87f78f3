/*
 * Edits one business unit inside a dialog that a browse component owns. SetBusinessUnit must run
 * first: it loads the record for a given id, or starts a blank one when the id is empty. That
 * empty id then means create mode for the later save and delete calls. Save, delete and cancel all
 * end by asking the parent browse to close the edit dialog.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Navigations;
using System.Net.Http.Json;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Setup.BusinessUnitSetup
{
    public partial class BusinessUnitEditForm : ComponentBase
    {
        [Parameter]
        public string BusinessUnitId { get; set; }
        public async Task SetBusinessUnit(string id)
        {
            BusinessUnitId = id;
            // An empty id means a new unit, so nothing is fetched and a blank record is used.
            if (BusinessUnitId != "")
            {
                var result = await Http.GetFromJsonAsync<BusinessUnit>("/api/BusinessUnits/" + id);
                businessUnit = result;
                StateHasChanged();
            }
            else
            {
                businessUnit = new BusinessUnit();
            }

        }

        [Parameter]
        public SfDialog parentDialog { get; set; }

        [Parameter]
        public BusinessUnitBrowse businessUnitBrowseParent { get; set; }

        protected async Task deleteBusinessUnit()
        {
            if (BusinessUnitId != "")
            {
                // Nothing is deleted unless the user confirms, and the prompt quotes the unit's
                // name.
                if (await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"]+" '" + businessUnit.UnitName + "'?"))
                {
                    await Http.DeleteAsync("/api/BusinessUnits/" + BusinessUnitId);
                    // The dialog closes after the delete request whatever status the server
                    // returns.
                    businessUnitBrowseParent.CloseEditDialog();
                }
            }
        }

        protected async Task ValidSubmit()
        {
            if (BusinessUnitId != "")
            {

                // The update goes to the record's own ID. A failed status returns early, so the
                // dialog stays open with the edits.
                if (!(await Http.PutAsJsonAsync($"/api/BusinessUnits/{businessUnit.ID}", businessUnit)).IsSuccessStatusCode) return;
                businessUnitBrowseParent.CloseEditDialog();
            }
            else
            {
                var url = $"api/BusinessUnits";
                if (!(await Http.PostAsJsonAsync(url, businessUnit)).IsSuccessStatusCode) return;
                businessUnitBrowseParent.CloseEditDialog();
            }
        }
        private void cancel()
        {
            businessUnitBrowseParent.CloseEditDialog();
        }
        private BusinessUnit businessUnit = new BusinessUnit();

    }
}
