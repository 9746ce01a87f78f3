/*
 * A modal editor for one contact's user-defined field values. ShowEditor loads every custom field
 * definition and the contact's stored values, keeps only the definitions placed on "Person", and
 * pairs them with values through GetUdefValues before opening the modal. ValidSubmit writes each
 * edited value back onto the same ContactUdef object by reflection, saves it with PUT or else
 * POST, notifies the parent through DataChanged and closes. ShowEditor has to run first, because
 * the submit loop reads the list and object it fills.
 */
#pragma warning disable 1591

namespace SELVANO.Client.Pages.Editors.ContactViews
{
    using SELVANO.Client.Resources;
    using SELVANO.Client.Services;
    using SELVANO.Shared.Models;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.Extensions.Localization;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http.Json;
    using System.Threading.Tasks;

    [Authorize(Roles = "User")]
    public partial class ContactAdditionalPopEdit
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        NavigationManager navigationManager { get; set; }
        [Inject] AppData appData { get; set; }
        [Inject] System.Net.Http.HttpClient Http { get; set; }

        private bool IsVisible;
        private ContactUdef contactFields = new();
        private Field fields = new();
        private List<CustomFields>? ContactCustomFields;
        private ContactUdef contactUdefValues;
        private List<Field> contactCustomFieldsWithValues;
        private bool IsLoadingSave = false;
        private string ModalDisplay { get; set; } = "none";
        private string ModalClass { get; set; } = "";
        [Parameter]
        public EventCallback DataChanged { get; set; }

        public string ContactId { get; set; }

        public async Task ShowEditor(string id)
        {
            // An empty id skips all loading but still opens the modal, so ContactId and both lists
            // keep whatever the previous call left.
            if (id != "")
            {

                ContactId = id;
                var responseFields = await Http.GetFromJsonAsync<CustomFields[]?>("api/customfields");
                var contactUdef = await Http.GetFromJsonAsync<ContactUdef>("api/contactudef/" + ContactId);

                // Reset on each load, so a contact with no stored values ends up with an empty
                // list.
                contactCustomFieldsWithValues = new List<Field>();

                if (responseFields != null)
                {
                    // If the definitions request yields null, ContactCustomFields keeps its
                    // earlier value, which is null on the first call.
                    ContactCustomFields = responseFields.Where(field =>
                    field.FieldPlacement == "Person").ToList();
                }
                if (contactUdef != null)
                {
                    contactUdefValues = contactUdef;
                    contactCustomFieldsWithValues = fields.GetUdefValues(contactUdefValues, ContactCustomFields);
                }
            }
            await OpenModal();
            StateHasChanged();
        }

        protected async Task ValidSubmit()
        {
            IsLoadingSave = true;
            if(ContactId != ""){
            foreach (var field in contactCustomFieldsWithValues)
            {
                // UdefFieldType is used as a property name on ContactUdef, and entries that match
                // no property are skipped.
                var property = this.contactUdefValues.GetType().GetProperty(field.UdefFieldType);
                if (property != null)
                {
                    // For properties whose name starts with "Str", null becomes "", so clearing a
                    // text box still overwrites the stored string below.
                    if(field.UdefFieldType.StartsWith("Str"))
                    {
                        if(string.IsNullOrEmpty(field.UdefValueString))
                        {
                            field.UdefValueString = "";
                        }
                    }
                    // Only the first non-null value is written, checked in the order string, int,
                    // float, date. If all four are null, the property keeps its loaded value.
                    if (field.UdefValueString != null)
                    {
                        property.SetValue(contactUdefValues, field.UdefValueString);
                    }
                    else if (field.UdefValueInt != null)
                    {
                        property.SetValue(contactUdefValues, field.UdefValueInt);
                    }
                    else if (field.UdefValueFloat != null)
                    {
                        property.SetValue(contactUdefValues, field.UdefValueFloat);
                    }
                    else if (field.UdefValueDateTime != null)
                    {
                        property.SetValue(contactUdefValues, field.UdefValueDateTime);
                    }

                }
            }
                // A non-success status from the update falls back to creating the record with
                // POST.
                var response = await Http.PutAsJsonAsync<ContactUdef>("/api/contactudef/{" + ContactId + "}", contactUdefValues);
                if (!response.IsSuccessStatusCode)
                {
                    await Http.PostAsJsonAsync<ContactUdef>("/api/contactudef", contactUdefValues);
                }
                await DataChanged.InvokeAsync();
            }
            IsLoadingSave = false;
            await CloseModal();
            StateHasChanged();
        }

        async Task cancel()
        {
            await CloseModal();
            StateHasChanged();
        }

        public async Task CloseModal()
        {
            // Dropping "show" first leaves 250 ms for the fade-out before the element is hidden.
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }
        public async Task OpenModal()
        {
            // The reverse of CloseModal: the modal is displayed and rendered first, and "show" is
            // added 100 ms later.
            ModalDisplay = "block;";
            StateHasChanged();
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }
    }
}
