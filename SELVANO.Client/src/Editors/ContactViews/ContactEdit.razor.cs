/*
 * Code-behind for a Blazor contact editor that loads, creates, saves and deletes a contact along
 * with its separate record of custom field values (the udef record). On initialization it fetches
 * the custom field definitions for the "Person" placement. It then branches on the ContactId route
 * value: an existing id loads the contact and its udef record, "lead" takes a contact prepared in
 * the shared AppData, and "new" builds a fresh contact and posts an empty udef record. ValidSubmit
 * copies the edited field values back into the udef object by reflection, saves both objects, then
 * navigates using AppData's page history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Services;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Shared.Models;

namespace SELVANO.Client.Pages.Editors.ContactViews
{
    public partial class ContactEdit
    {
        // injected
        [Inject] IStringLocalizer<Resources.GlobalRes> Loc { get; set; } = default!;
        [Inject] BlazorDialog.IBlazorDialogService dialogService { get; set; } = default!;
        [Inject] private NavigationManager navigationManager { get; set; } = default!;
        [Inject] AppData appData { get; set; } = default!;
        [Inject] HttpClient Http { get; set; } = default!;

        // nav string
        [Parameter]
        public string ContactId { get; set; }

        // vars
        private Contact contact = new Contact();
        /// <summary>
        /// Used here only for its GetUdefValues helper, which pairs the udef record with the field
        /// definitions.
        /// </summary>
        private Field fields = new Field();
        List<CustomFields> ContactCustomFields;
        ContactUdef contactUdefValues;

        /// <summary>
        /// Starts as an empty list, so the save loop in ValidSubmit does nothing when no udef
        /// record was loaded.
        /// </summary>
        List<Field> contactCustomFieldsWithValues;

        CompanyPick companyPick;

        Guid guid;
        bool IsLoadingSave = false;

        protected override async Task OnInitializedAsync()
        {

            contactCustomFieldsWithValues = new List<Field>();

            var customfields = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");

            if (customfields != null)
            {
                // If the request returns null, ContactCustomFields stays null.
                this.ContactCustomFields = customfields.Where(field => field.FieldPlacement == "Person").ToList();
            }

            // Any value other than the two keywords is treated as an existing contact's Guid.
            if (ContactId != "new" && ContactId != "lead")
            {
                // If fetching the udef record throws, the catch posts a new record keyed by this
                // contact's id and reads it back.
                try
                {
                    var udef = await Http.GetFromJsonAsync<ContactUdef>("api/contactUdef/" + ContactId);
                    if (udef != null)
                    {
                        contactUdefValues = udef;
                        this.contactCustomFieldsWithValues = fields.GetUdefValues(contactUdefValues, ContactCustomFields);
                    }

                }
                catch
                {
                    // Guid.Parse throws if ContactId is not a valid Guid, and that exception
                    // propagates out of OnInitializedAsync.
                    var newudef = new ContactUdef { ContactId = Guid.Parse(ContactId) };
                    await Http.PostAsJsonAsync("api/contactUdef", newudef);
                    var udef = await Http.GetFromJsonAsync<ContactUdef>("api/contactUdef/" + ContactId);
                    if (udef != null)
                    {
                        contactUdefValues = udef;
                        this.contactCustomFieldsWithValues = fields.GetUdefValues(contactUdefValues, ContactCustomFields);
                    }
                }


                var c = await Http.GetFromJsonAsync<Contact>("/api/contacts/{" + ContactId + "}");
                contact = c;

                // Records this page so a later GetGoBackPage call can return here.
                appData.AddPageToHistory(navigationManager.Uri);
            }

            if (ContactId == "lead")
            {
                contact = appData.conFromLeads;
                // A fresh ID means ValidSubmit saves this contact through its POST branch as a new
                // record.
                contact.ID = Guid.NewGuid();


                // The company picked on the lead's conversion page.
                if (appData.CurrentCompany != null)
                {
                    contact.EmployingCompany = appData.CurrentCompany.ID;
                    contact.EmployingCompanyNavigation = appData.CurrentCompany;
                }

                // In both the lead and new paths the KAM defaults to the current employee.
                contact.KAM = appData.CurrentEmployee.ID;
                contact.KAMNavigation = appData.CurrentEmployee;

            }

            if (ContactId == "new")
            {
                contact = new Contact();
                contact.ID = Guid.NewGuid();
                contact.Retired = false;

                guid = contact.ID;


                if (appData.crmContext.company != null)
                {
                    contact.EmployingCompany = appData.crmContext.company.ID;
                    contact.EmployingCompanyNavigation = appData.crmContext.company;
                }

                contact.KAM = appData.CurrentEmployee.ID;
                contact.KAMNavigation = appData.CurrentEmployee;


                // The udef record is created before the contact itself exists, keyed by the
                // generated guid, so ValidSubmit can later PUT to contact.ID.
                var newudef = new ContactUdef { ContactId = guid };
                await Http.PostAsJsonAsync("api/contactUdef", newudef);


                var udef = await Http.GetFromJsonAsync<ContactUdef>("api/contactUdef/" + guid.ToString());

                if (udef != null)
                {
                    contactUdefValues = udef;
                    this.contactCustomFieldsWithValues = fields.GetUdefValues(contactUdefValues, ContactCustomFields);
                }
            }

        }

        /// <summary>
        /// Replaces the contact being edited with one supplied by the caller.
        /// </summary>
        public void GetFromConvertLead(Contact con)
        {
            contact = con;
        }

        protected async Task ValidSubmit()
        {

            IsLoadingSave = true;

            foreach (var field in contactCustomFieldsWithValues)
            {
                // UdefFieldType names a property on ContactUdef, and a field whose name matches no
                // property is skipped.
                System.Reflection.PropertyInfo p = contactUdefValues.GetType().GetProperty(field.UdefFieldType);
                if (p != null)
                {
                    // String-typed fields that are null or empty become "" so they take the first
                    // branch below and store an empty value.
                    if (field.UdefFieldType.StartsWith("Str") && string.IsNullOrEmpty(field.UdefValueString) == true)
                    {
                        field.UdefValueString = "";
                    }


                    // The first non-null value in the order string, int, float, date wins; for
                    // example, a field with a null string and UdefValueInt 5 sets the property to
                    // 5.
                    if (field.UdefValueString != null)
                    {
                        p.SetValue(contactUdefValues, field.UdefValueString, null);
                    }
                    else if (field.UdefValueInt != null)
                    {
                        p.SetValue(contactUdefValues, field.UdefValueInt, null);
                    }
                    else if (field.UdefValueFloat != null)
                    {
                        p.SetValue(contactUdefValues, field.UdefValueFloat, null);
                    }
                    else if (field.UdefValueDateTime != null)
                    {
                        p.SetValue(contactUdefValues, field.UdefValueDateTime, null);
                    }
                }

            }

            var resudef = await this.Http.PutAsJsonAsync("/api/contactudef/" + contact.ID.ToString(), contactUdefValues);

            // The POST fallback runs only when the PUT call itself returns null.
            if (resudef == null)
            {
                await this.Http.PostAsJsonAsync("/api/contactudef", contactUdefValues);
            }

            // Existing contacts are updated with PUT and the user returns to the previous page,
            // while new and lead contacts are posted.
            if (ContactId != "new" && ContactId != "lead")
            {
                await this.Http.PutAsJsonAsync($"/api/contacts/{contact.ID}", contact);
                this.navigationManager.NavigateTo(appData.GetGoBackPage());
            }
            else
            {
                var path = "api/contacts";

                var res = await this.Http.PostAsJsonAsync(path, contact);

                string result = await res.Content.ReadAsStringAsync();

                if (res.IsSuccessStatusCode==true)
                {
                    // The body carries the new id as a quoted JSON string, so the quotes are
                    // stripped before it is parsed as a Guid.
                    result = result.Replace("\"", "");
                    Guid id = new Guid(result);
                    // While the lead conversion list has entries, the user goes back to the
                    // conversion page for CurrentLead rather than to the new contact.
                    if (appData.leadsContactList.Count > 0)
                    {
                        this.navigationManager.NavigateTo("setup/convertlead/" + appData.CurrentLead);
                    }
                    else
                    {
                        this.navigationManager.NavigateTo("contact/view/" + id.ToString()); 
                    }
                }
               else
                {
                    this.navigationManager.NavigateTo(appData.GetGoBackPage());
                }
            }
            // Clears the saving flag only after every await and navigation call above has
            // returned.
            IsLoadingSave = false;
        }

        protected async Task deleteContact()
        {
            // An unsaved new contact has nothing on the server to delete.
            if (ContactId != "new")
            {
                // The dialog text holds the question and the button label separated by a
                // semicolon, and only the result "ok" proceeds.
                var result = await dialogService.ShowDialog<string>("confirm-dialog", $"{Loc["Areyousureyouwanttodelete"]} '{contact.FullName}'?;{Loc["Confirm"]}");
                if (result == "ok")
                {
                    await Http.DeleteAsync("/api/contacts/" + ContactId);
                    // The udef record shares the contact's id, so both are removed by the same
                    // key.
                    await Http.DeleteAsync("/api/contactudef/" + ContactId);
                    // One history entry is removed before the go-back page is read.
                    this.appData.PopBackPage();
                    this.navigationManager.NavigateTo(appData.GetGoBackPage());
                }
            }
        }

        private void cancel()
        {
            // Leaves without saving, though a udef record already posted for a "new" contact stays
            // on the server.
            this.navigationManager.NavigateTo(appData.GetGoBackPage());
        }
    }
}
