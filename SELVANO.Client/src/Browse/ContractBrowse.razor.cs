/*
 * Code-behind for a contracts browse page restricted to the Admin and Config roles. On startup it
 * loads the custom fields placed on contracts and every contract udef record, then fetches
 * contracts, employees and contacts and refreshes the Syncfusion grid. FindUdef picks one
 * contract's udef record, creating and posting one when none is cached, and maps it onto field
 * values that GetValue renders as text. Toggle handlers rebuild the shown list from the full
 * server list, while toolbar and row-click handlers navigate or refresh the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Pages;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;

namespace SELVANO.Client.Pages.Browse
{
    [Authorize(Roles = "Admin,Config")]

    public partial class ContractBrowse
    {
        // attributes
        private SfGrid<Contract> Grid;

        // injects
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private HttpClient Http { get; set; } = default!;
        // variables

        List<Company> companies;
        List<Contact> contacts;
        List<Contract> contracts;
        /// <summary>
        /// Full list from the server; ShowMin and ShowFin each rebuild contracts from it, so
        /// switching either toggle off shows every contract regardless of the other.
        /// </summary>
        List<Contract> originalContracts;
        List<Employee> employees;

        // custom fields and udefs
        List<CustomFields> ContractCustomFields;
        ContractUdef contractUdefValues = new ContractUdef();
        /// <summary>
        /// Cache of all udef records loaded at startup; FindUdef appends the records it creates.
        /// </summary>
        List<ContractUdef> udefValuesList = new List<ContractUdef>();
        List<Field> contractCustomFieldsWithValues;
        Field fields = new Field();
        /// <summary>
        /// Set true once the custom-field requests finish, even when they failed.
        /// </summary>
        public bool ColumnsLoaded = false;

        // button switch
        public bool showMine = false;
        public bool showFinished = false;
        protected override async Task OnInitializedAsync()
        {
            // custom fields

            try
            {
                var fieldResult = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
                if (fieldResult != null)
                {
                    // Only custom fields whose placement is "Kontrakt" are kept.
                    ContractCustomFields = fieldResult.Where(field => field.FieldPlacement == "Kontrakt").ToList();
                }

                var udefResult = await Http.GetFromJsonAsync<ContractUdef[]>("api/contractudef");
                if (udefResult != null)
                {
                    udefValuesList = udefResult.ToList();
                }
            }
            catch (Exception e)
            {
                // A failure in either request is only logged, so ContractCustomFields stays null
                // if the first request threw.
                Console.WriteLine(e.Message);
            }

            ColumnsLoaded = true;

            // Re-renders before the slower contract, employee and contact requests start.
            StateHasChanged();

            // These requests sit outside the try, so any exception here leaves OnInitializedAsync.
            var result2 = await Http.GetFromJsonAsync<List<Contract>>("api/contracts");
            if (result2 != null)
            {
                contracts = result2;
                // Both names now refer to the same list instance.
                originalContracts = contracts;
            }

            var result3 = await Http.GetFromJsonAsync<List<Employee>>("api/employees");
            if (result3 != null)
            {
                employees = result3;
            }

            var result4 = await Http.GetFromJsonAsync<List<Contact>>("api/contacts");
            if (result4 != null)
            {
                contacts = result4;
            }

            // The grid is refreshed only after all three lists have been assigned.
            await Grid.Refresh();
            StateHasChanged();
        }
        public void FindUdef(Guid id)
        {
            // FirstOrDefault yields the first cached record with this contract id, or null.
            contractUdefValues = udefValuesList.FirstOrDefault(u => u.ContractId == id);
            if (contractUdefValues == null)
            {
                // If no cached udef matches, one is posted with this contract's id and kept in the
                // cache.
                var newUdef = new ContractUdef { ContractId = id };

                // Post it and don't wait for anything. We just need the function to return the value
                Task.Run(async () => await Http.PostAsJsonAsync("api/contractudef", newUdef));

                // Caching the new record means a later call with the same id finds it instead of
                // posting again.
                udefValuesList.Add(newUdef);
                var result = newUdef;
                if (result != null)
                {
                    contractUdefValues = result;

                    // Assign the values to the fields
                    contractCustomFieldsWithValues = fields.GetUdefValues(contractUdefValues, ContractCustomFields);
                }
            }

            // Assign the values to the fields
            contractCustomFieldsWithValues = fields.GetUdefValues(contractUdefValues, ContractCustomFields);
        }

        // get value in datatype to display it in the table and change the val from an integer value to a string
        public string GetValue(Field field)
        {
            // String wins over int, int over float; for example a null string with UdefValueInt 5
            // gives "5", and a null field or all-null values give an empty string.
            if (field != null)
            {
                if (field.UdefValueString != null)
                {
                    return field.UdefValueString;
                }
                else if (field.UdefValueInt != null)
                {
                    return field.UdefValueInt.ToString();
                }
                else if (field.UdefValueFloat != null)
                {
                    return field.UdefValueFloat.ToString();
                }
            }

            return string.Empty;
        }

        private void Back()
        {
            navigationManager.NavigateTo("setup");
        }

        private void Add()
        {
            navigationManager.NavigateTo("contract/edit/new");
        }

        public void ShowMin()
        {
            if (showMine)
            {
                // Keeps only contracts whose Owner equals the logged-in employee's ID.
                contracts = originalContracts.Where(c => c.Owner == appData.CurrentEmployee.ID).ToList();
            }
            else
            {
                contracts = originalContracts;
            }
        }

        public void ShowFin()
        {
            if (showFinished)
            {
                // Keeps only contracts with Terminated set to true.
                contracts = originalContracts.Where(c => c.Terminated == true).ToList();
            }
            else
            {
                contracts = originalContracts;
            }
        }

        
        public void RecordClickHandler(RecordClickEventArgs<Contract> args)
        {
            // The row's Contract Id is appended to the view route.
            navigationManager.NavigateTo("/contract/view/" + (args.RowData as Contract).Id);
        }

        /// <summary>
        /// Being async void, callers cannot await the end of the grid refresh.
        /// </summary>
        protected async void RefreshGrid()
        {
            await Grid.Refresh();
        }

        public async Task ToolbarClickHandler(ClickEventArgs args)
        {
            // The toolbar item Id chooses the action; any other Id does nothing.
            if (args.Item.Id == "ContractGrid_Generate")
            {
                Add();
            }
            else if (args.Item.Id == "ContractGrid_Refresh")
            {
                // This await finishes before the grid refresh does, because RefreshGrid returns at
                // its first await.
                await Task.Run(RefreshGrid);
            }
        }
    }
}
