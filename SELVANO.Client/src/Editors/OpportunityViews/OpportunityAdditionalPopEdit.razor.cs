/*
 * Shows a modal that edits an opportunity's user-defined fields. ShowEditor loads the field
 * definitions and the opportunity's value record from the API, pairs them into editable Field
 * entries, then opens the modal; ValidSubmit copies each edited value back onto the record by
 * reflection and saves it. ValidSubmit depends on OpportunityId, opportunityUdefValues and
 * opportunityCustomFieldsWithValues, which ShowEditor sets, so ShowEditor must run first.
 * Visibility is driven by ModalDisplay and ModalClass, changed in two steps with short delays.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using SELVANO.Client.Services;
using System.Net.Http.Json;
using SELVANO.Shared.Models;
using SELVANO.Client.Resources;
using Microsoft.AspNetCore.Components.Forms;
using System.Reflection.Metadata;
using Syncfusion.Blazor.Data;
using System.Reflection;

namespace SELVANO.Client.Pages.Editors.OpportunityViews
{
    [Authorize(Roles = "User")]
    public partial class OpportunityAdditionalPopEdit
    {
        [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] AppData appData { get; set; }
        [Inject] private HttpClient Http { get; set; }

        /// <summary>
        /// Raised only after a save with a non-empty id, so the parent can refresh; cancel does not
        /// raise it.
        /// </summary>
        [Parameter] public EventCallback DataChanged { get; set; }
        public string OpportunityId { get; set; }
        private List<string> UdefListValues { get; set; } = new List<string>();
        /// <summary>
        /// Used only for its GetUdefValues method, which pairs definitions with the record's
        /// values.
        /// </summary>
        private Field fields = new Field();
        private bool IsVisible = false;

        private string ModalDisplay { get; set; } = "none";
        private string ModalClass { get; set; } = "";

        /// <summary>
        /// Definitions whose FieldPlacement equals "Salgsmulighed"; if the API returns null it
        /// keeps its previous value, initially null.
        /// </summary>
        private List<CustomFields> OpportunityCustomFields;
        private OpportunityUdef opportunityUdefValues;
        /// <summary>
        /// Rebuilt as an empty list on every ShowEditor call, so an empty id or a failed reload
        /// opens the modal with no fields.
        /// </summary>
        private List<Field> opportunityCustomFieldsWithValues;

        private bool IsLoadingAdditionalSave = false;
        private bool FinishedLoading = false;

        /// <summary>
        /// An empty id skips all loading and still opens the modal; FinishedLoading is false while
        /// fetching and set true just before opening.
        /// </summary>
        public async Task ShowEditor(string id)
        {
            FinishedLoading = false;
            opportunityCustomFieldsWithValues = new List<Field>();
            if (id != "")
            {
                OpportunityId = id;
                var customFields = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
                if (customFields != null)
                    OpportunityCustomFields = customFields.Where(field => field.FieldPlacement == "Salgsmulighed").ToList();
                // Any exception from the GET or the pairing lands in the catch, which posts a new
                // record holding only OpportunityId and fetches it again; Guid.Parse there throws
                // if the id is not a GUID.
                try
                {
                    var opportunityudef = await Http.GetFromJsonAsync<OpportunityUdef>("api/opportunityudef/" + OpportunityId);
                    if (opportunityudef != null)
                    {
                        opportunityUdefValues = opportunityudef;
                        opportunityCustomFieldsWithValues = fields.GetUdefValues<OpportunityUdef>(opportunityUdefValues, OpportunityCustomFields);
                    }
                }
                catch
                {
                    // Opportunityudef række mangler, derfor oprettes den
                    OpportunityUdef opportunityUdef = new() { OpportunityId = Guid.Parse(OpportunityId) };
                    await Http.PostAsJsonAsync("api/opportunityudef", opportunityUdef);
                    var opportunityudef = await Http.GetFromJsonAsync<OpportunityUdef>("api/opportunityudef/" + OpportunityId);
                    if (opportunityudef != null)
                    {
                        opportunityUdefValues = opportunityudef;
                        opportunityCustomFieldsWithValues = fields.GetUdefValues<OpportunityUdef>(opportunityUdefValues, OpportunityCustomFields);
                    }
                }
            }
            FinishedLoading = true;
            await OpenModal();
            StateHasChanged();
        }

        /// <summary>
        /// Finds a list in appData.CustomLists by exact name and returns its items' Itemname in
        /// stored order from the JSON in ListValues; an unknown name gives an empty list, e.g.
        /// items A and B give ["A", "B"].
        /// </summary>
        protected List<string> GetUdefListValues(string listname)
        {
            List<string> stringList = new List<string>();
            CustomLists SelectedList = new CustomLists();
            SelectedList = appData.CustomLists.FirstOrDefault(u => u.ListName == listname);
            if (SelectedList != null)
            {
                string jsonStr = SelectedList.ListValues;
                var doc = JsonConvert.DeserializeObject<List<CustomListItem>>(jsonStr);
                foreach (CustomListItem item in doc)
                {
                    stringList.Add(item.Itemname);
                }
            }
            return stringList;
        }

        protected async Task ValidSubmit()
        {
            // save de tilføjede felter til Opportunityudef hvis OpportunityId er oprettet
            IsLoadingAdditionalSave = true;
            if (OpportunityId != "")
            {
                PropertyInfo myPropInfo;
                foreach (var customField in opportunityCustomFieldsWithValues)
                {
                    // UdefFieldType is used as a property name; fields matching no property on the
                    // record are skipped.
                    myPropInfo = opportunityUdefValues.GetType().GetProperty(customField.UdefFieldType);
                    if (myPropInfo != null)
                    {
                        // A null or empty value on a "Str" property becomes "", so the string
                        // branch below is taken and the property is cleared instead of falling
                        // through to the int, float or date checks.
                        if (customField.UdefFieldType.StartsWith("Str"))
                        {
                            if (String.IsNullOrEmpty(customField.UdefValueString))
                                customField.UdefValueString = "";
                        }
                        // The first non-null value wins, in the order string, int, float, date; if
                        // all are null the property keeps its loaded value.
                        if (customField.UdefValueString != null)
                            myPropInfo.SetValue(opportunityUdefValues, customField.UdefValueString);
                        else if (customField.UdefValueInt != null)
                            myPropInfo.SetValue(opportunityUdefValues, customField.UdefValueInt);
                        else if (customField.UdefValueFloat != null)
                            myPropInfo.SetValue(opportunityUdefValues, customField.UdefValueFloat);
                        else if (customField.UdefValueDateTime != null)
                            myPropInfo.SetValue(opportunityUdefValues, customField.UdefValueDateTime);
                    }
                }
                // Tries an update first; any non-success status falls back to posting the same
                // object.
                var response = await this.Http.PutAsJsonAsync($"/api/opportunityudef/{{{OpportunityId}}}", opportunityUdefValues);
                if (!response.IsSuccessStatusCode)
                    await this.Http.PostAsJsonAsync($"/api/opportunityudef", opportunityUdefValues);

                // Opdater Opportunitygrid
                await DataChanged.InvokeAsync();
            }
            IsLoadingAdditionalSave = false;
            await CloseModal();
            StateHasChanged();
        }

        /// <summary>
        /// Closes without saving; edits left in the field list are dropped when ShowEditor rebuilds
        /// it.
        /// </summary>
        private async Task cancel()
        {
            await CloseModal();
            StateHasChanged();
        }

        /// <summary>
        /// Removes "show" first and waits 250 ms before hiding, so the closing transition can
        /// finish while the element is still displayed.
        /// </summary>
        public async Task CloseModal()
        {
            ModalClass = "";
            await Task.Delay(250);
            ModalDisplay = "none;";
            StateHasChanged();
        }

        /// <summary>
        /// Displays and renders the element first, then adds "show" after 100 ms so the opening
        /// transition starts from a visible element.
        /// </summary>
        public async Task OpenModal()
        {
            ModalDisplay = "block;";
            StateHasChanged();
            await Task.Delay(100);
            ModalClass = "show";
            StateHasChanged();
        }
    }
}
