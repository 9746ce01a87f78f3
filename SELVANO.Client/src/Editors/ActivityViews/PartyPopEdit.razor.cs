/*
 * A modal editor for one party of an activity. ShowEditor records the activity type, then either
 * starts a blank party linked to the activity or loads an existing one from the API, and opens the
 * modal. The employee and contact pickers bind through EmployeeId and ContactId, which keep at
 * most one of the two set. ValidSubmit creates or updates the party and delete removes it after
 * confirmation; each then notifies the parent through DataChanged and closes the modal.
 */
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using static SELVANO.Client.Services.AppData;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.DropDowns;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Editors.ActivityViews
{
    public partial class PartyPopEdit
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] AppData appData { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] BlazorDialog.IBlazorDialogService dialogService { get; set; }
        private bool IsVisible { get; set; }

        [Parameter] public EventCallback DataChanged { get; set; }
        ContactPick contactPick { get; set; }
        EmployeePick employeePick { get; set; }

        /// <summary>
        /// Choosing an employee clears any contact and blanks the contact picker's shown name,
        /// while setting null leaves the contact as it is; contactPick must already be assigned,
        /// since it is used without a null check.
        /// </summary>
        public Guid? EmployeeId
        {
            get => party.Employee;
            set
            {
                party.Employee = value;
                if (value != null)
                    {
                    party.Contact = null;
                    contactPick.SetDisplayName("");
                    }
            }
        }
        public Guid? ContactId
        {
            get => party.Contact;
            set
            {
                party.Contact = value;
                if (value != null)
                {
                    party.Employee = null;
                    employeePick.SetDisplayName("");
                }
            }
        }
        public Guid PartyId { get; set; }
        private int activityType { get; set; }
        ActivityParty party { get; set; } = new ActivityParty();
        string ModalDisplay { get; set; } = "none";
        string ModalClass { get; set; } = "";
        /// <summary>
        /// The modal is shown in two steps: display becomes block first, and the "show" class is
        /// added 100 ms later, so the element is rendered before its class changes.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();

        }
        /// <summary>
        /// Closing runs in reverse order: the class is removed, and display is set to none only
        /// after 250 ms.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();

        }
        /// <summary>
        /// Filters party types by the activity type, for example 5 keeps types with ForMeeting set;
        /// 2 and 4 both keep ForPhone types, and any other value yields null.
        /// </summary>
        public IEnumerable<PartyType> GetPartyTypeDataSource()
        {
            switch (activityType)
            {
                case 3:
                    return appData.partyTypeData.Where(s => s.ForMail);
                case 5:
                    return appData.partyTypeData.Where(s => s.ForMeeting);
                case 2:
                    return appData.partyTypeData.Where(s => s.ForPhone);
                case 4:
                    return appData.partyTypeData.Where(s => s.ForPhone);
                default:
                    return null;
            }

        }
        /// <summary>
        /// The partyid "new" starts a blank party with an empty PartyId; any other value must parse
        /// as a Guid or the constructor throws, and it is sent in upper case in the request path.
        /// </summary>
        public async Task ShowEditor(string partyid,Guid activityid,int activitytype)
        {
            activityType=activitytype;
            if(partyid=="new")
            {
                PartyId = Guid.Empty;
                party=new ActivityParty();
                party.Activity = activityid;
            }
            else 
            {
                PartyId = new Guid(partyid);
                party = await Http.GetFromJsonAsync<ActivityParty>("/api/activityparties/" + PartyId.ToString().ToUpper());
            }
            await OpenModal();
            StateHasChanged();
        }
        private bool IsLoadingSave = false;
        protected async Task ValidSubmit()
        {
            IsLoadingSave = true;
            // An empty PartyId, set only for "new" in ShowEditor, marks a party that has to be
            // created.
            if (PartyId == Guid.Empty)
                {
                var url = $"api/activityparties";
                await Http.PostAsJsonAsync(url, party);
                await DataChanged.InvokeAsync();
                }
            else
            {
                // The update path uses the loaded party's ID, not PartyId.
                await Http.PutAsJsonAsync($"/api/activityparties/{party.ID}", party);
                await DataChanged.InvokeAsync();
            }
            IsLoadingSave = false;
            await CloseModal();
            StateHasChanged();
        }

        protected async Task delete()
        {
            // The message and the confirm label are joined with ";" into one dialog argument; any
            // result other than "ok" leaves the party untouched.
            var result = await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodeletetheparty"] + ";" + Loc["Confirm"]);
            if (result != "ok")
                return;
            await Http.DeleteAsync("/api/activityparties/" + PartyId.ToString().ToUpper());
            await DataChanged.InvokeAsync();
            await CloseModal();
            StateHasChanged();
        }
        /// <summary>
        /// Cancelling only closes the modal, so edits to the party are not sent.
        /// </summary>
        private async Task cancel()
        {
            await CloseModal();
            StateHasChanged();
        }
    }
}
