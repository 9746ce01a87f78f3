/*
 * Runs a Blazor setup page for custom lists, with one grid of lists and one grid of the selected
 * list's items, loaded from the API at start-up. Each list keeps its items as JSON text in
 * ListValues. Selecting a list turns that text into CustomValueItems, and every item add, edit or
 * removal writes the whole array back and PUTs the list. Renaming a list also updates each custom
 * field whose FieldList held the old name, and deleting a list clears that field link. The Add,
 * Edit and row-click handlers set curCustomList, curValueItem, the newlist/newitem flags and the
 * original names before the matching save or remove runs.
 */
using Syncfusion.Blazor.Grids;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using SELVANO.Shared.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using System.Collections.Generic;
using Syncfusion.Blazor.Popups;
using Newtonsoft.Json;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;

namespace SELVANO.Client.Pages.Setup.CustomSetup
{
    public partial class CustomListsSetup : ComponentBase
    {

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }

        [Inject]
        private SfDialogService dialogService { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Parameter]
        public string Id { get; set; }

        [Inject]
        private AppData appData { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        private List<CustomLists> customlists = new List<CustomLists>();

        /// <summary>
        /// The list being shown or edited; SaveItem and RemoveItem keep its ListValues in step with
        /// CustomValueItems.
        /// </summary>
        private CustomLists curCustomList { get; set; }

        SfGrid<CustomLists> DataGridList;

        /// <summary>
        /// Items of curCustomList, deserialized from its ListValues JSON.
        /// </summary>
        private List<CustomListItem> CustomValueItems = new List<CustomListItem>();

        private CustomListItem curValueItem { get; set; }

        SfGrid<CustomListItem> DataGridItem;

        private List<CustomFields> customListFields = new List<CustomFields>();
        /// <summary>
        /// Loaded once at start-up; rename and delete read FieldList here to find fields linked to
        /// a list by its name.
        /// </summary>
        private CustomFields[] allCustomFields { get; set; }

        private string Listname = "";
        /// <summary>
        /// Name before editing, captured by EditCustomList so SaveCustomList can find fields still
        /// pointing at the old name.
        /// </summary>
        private string OrgListname = "";
        /// <summary>
        /// Item name before editing; items are found by name, so with duplicate names the first
        /// match is the one changed or removed.
        /// </summary>
        private string orgitemvalue = "";
        private string listheader = "";

        private bool ShowAddListDialog { get; set; }
        private bool ShowAddItemDialog { get; set; }
        private bool enableItemAdd { get; set; } = true;
        private bool newitem { get; set; }
        private bool newlist { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            var responseCustomList = await Http.GetFromJsonAsync<List<CustomLists>>("/api/CustomLists");
            this.customlists = responseCustomList;

            // With no lists, curCustomList stays null and the item grid starts empty.
            if (customlists.Count > 0)
            {
                curCustomList = customlists[0];
                CustomValueItems = JsonConvert.DeserializeObject<List<CustomListItem>>(curCustomList.ListValues);
                Listname = curCustomList.ListName + " list items";
            }

            var response = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
            if (response != null)
            {
                allCustomFields = response;
            }
            // The collections were replaced after the grids were created, so both grids are
            // refreshed to show the loaded data.
            StateHasChanged();
            await DataGridList.Refresh();
            await DataGridItem.Refresh();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Selects the first list row once the grid reference exists, which is only after
                // the first render.
                await this.DataGridList.SelectRowAsync(0);
            }
        }

        public void Back()
        {
            navigationManager.NavigateTo("setup");
        }

        private void ListSelectHandler()
        {
            // Acts only on a single selection; with none or several rows selected, the current
            // list and items stay as they are.
            if (DataGridList.SelectedRecords.Count == 1)
            {
                enableItemAdd = true;
                curCustomList = DataGridList.SelectedRecords[0];
                CustomValueItems = JsonConvert.DeserializeObject<List<CustomListItem>>(DataGridList.SelectedRecords[0].ListValues);
                Listname = curCustomList.ListName + " list items";
                StateHasChanged();
                // The refresh is not awaited, because this handler is synchronous.
                DataGridItem.Refresh();
            }
        }
        public void EditCustomList()
        {
            newlist = false;
            OrgListname = curCustomList.ListName;
            listheader = Loc["Edit custom list"];
            ShowAddListDialog = true;
        }
        public async void SaveCustomList()
        {
            // Only null is rejected, so an empty string passes; the check against "employee"
            // ignores case, so "EMPLOYEE" is refused too.
            if (curCustomList.ListName == null)
            {
                await dialogService.AlertAsync("List name cant be blank !");
            }
            else if (curCustomList.ListName.ToLower() == "employee")
            {
                await dialogService.AlertAsync("Cant have a list with the name Employee !");
            }
            else
            {
                // An ID of Guid.Empty marks a list that has not been posted yet.
                if (curCustomList.ID == Guid.Empty)
                {
                    curCustomList.ID = Guid.NewGuid();
                    // A new list starts as an empty JSON array, so selecting it later deserializes
                    // to an empty item list.
                    curCustomList.ListValues = "[]";
                    CustomValueItems = new List<CustomListItem>();
                    await Http.PostAsJsonAsync<CustomLists>("/api/customlists", curCustomList);
                    customlists.Add(curCustomList);
                }
                else
                {
                    await Http.PutAsJsonAsync<CustomLists>("/api/customlists", curCustomList);
                    // For example, renaming "Colors" to "Shades" gives every field with FieldList
                    // "Colors" the value "Shades", with one PUT per field.
                    customListFields = allCustomFields.Where(s => s.FieldList == OrgListname).ToList();
                    foreach (CustomFields cf in customListFields)
                    {
                        cf.FieldList = curCustomList.ListName;
                        await Http.PutAsJsonAsync<CustomFields>($"api/customFields/{cf.FieldID}", cf);
                    }
                }
                Listname = curCustomList.ListName + " list items";
                this.ShowAddListDialog = false;
                StateHasChanged();
                await DataGridList.Refresh();
            }
        }
        public void AddCustomList()
        {
            curCustomList = new CustomLists();
            newlist = true;
            listheader = Loc["Add custom list"];
            this.ShowAddListDialog = true;
        }
        public async void DeleteCustomList()
        {
            bool confirmed = await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " this list ?", "Delete list");
            if (confirmed)
            {
                // Only a list with an ID is looked up in the local collection before it is
                // removed.
                if (curCustomList.ID != Guid.Empty)
                {
                    var index = customlists.FindIndex(x => x.ID == curCustomList.ID);
                    this.customlists.RemoveAt(index);
                }
                await Http.DeleteAsync($"/api/customlists/{curCustomList.ID}");

                // Each field whose FieldList equals OrgListname gets an empty FieldList and is
                // saved with its own PUT.
                customListFields = allCustomFields.Where(s => s.FieldList == OrgListname).ToList();
                foreach (CustomFields cf in customListFields)
                {
                    cf.FieldList = "";
                    await Http.PutAsJsonAsync<CustomFields>($"api/customFields/{cf.FieldID}", cf);
                }
            }
            // The dialog closes and the grid refreshes whether or not the delete was confirmed.
            this.ShowAddListDialog = false;
            StateHasChanged();
            await DataGridList.Refresh();
        }
        public async Task ItemClickHandlerAsync(RecordClickEventArgs<CustomListItem> args)
        {
            await Task.Delay(200);
            newitem = false;
            // The row is copied into a new object, so the grid row does not change while the
            // dialog is open, only when SaveItem writes it back.
            this.curValueItem = new CustomListItem() { Itemname = args.RowData.Itemname, Tooltip = args.RowData.Tooltip };
            orgitemvalue = args.RowData.Itemname;
            this.ShowAddItemDialog = true;

        }
        public void AddItem()
        {
            this.curValueItem = new CustomListItem();
            this.ShowAddItemDialog = true;
            newitem = true;
        }
        public async void SaveItem()
        {
            if (curValueItem.Itemname == null)
            {
                await dialogService.AlertAsync("Item name cant be blank !");
            }
            else
            {
                // newitem is set to true by AddItem and to false by ItemClickHandlerAsync, and
                // picks add or rename.
                if (newitem)
                {
                    CustomValueItems.Add(curValueItem);
                }
                else
                {
                    // Only the name is copied back onto the first item with the old name; the
                    // dialog's Tooltip is not written to it.
                    var itemlist = CustomValueItems.FirstOrDefault(x => x.Itemname == orgitemvalue);
                    itemlist.Itemname = curValueItem.Itemname;
                }

                // The whole item list is serialized again and the list is PUT; adding "Blue" to a
                // list holding "Red" sends both items.
                curCustomList.ListValues = JsonConvert.SerializeObject(CustomValueItems);
                await Http.PutAsJsonAsync<CustomLists>("/api/CustomLists", curCustomList);
                this.ShowAddItemDialog = false;
                StateHasChanged();
                await DataGridItem.Refresh();
            }
        }
        public async void RemoveItem()
        {
            if (curValueItem != null)
            {
                // Items are matched by their original name; FindIndex gives -1 when nothing
                // matches, so nothing is removed but the list is still saved.
                var index = CustomValueItems.FindIndex(x => x.Itemname == orgitemvalue);
                if (index >= 0)
                    this.CustomValueItems.RemoveAt(index);
            }
            curCustomList.ListValues = JsonConvert.SerializeObject(CustomValueItems);
            await Http.PutAsJsonAsync<CustomLists>("/api/CustomLists", curCustomList);
            this.ShowAddItemDialog = false;
            StateHasChanged();
            await DataGridItem.Refresh();

        }
    }
}
