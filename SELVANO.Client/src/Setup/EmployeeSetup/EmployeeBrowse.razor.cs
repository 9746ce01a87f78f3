/*
 * Code-behind for a page that lists employees in a Syncfusion grid and edits them in a dialog. On
 * initialization it fills the shared AppData caches of employee roles and business units if they
 * are still empty. A row click or add shows the dialog, pauses, then loads the record into the
 * embedded edit form. Toggling former employees rebuilds GridQuery with a notvisible parameter,
 * and a cell-style handler marks records whose IsVisible is false.
 */
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Net.Http;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using System.Collections.Generic;
using Syncfusion.Blazor.Buttons;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;

namespace SELVANO.Client.Pages.Setup.EmployeeSetup
{
    public partial class EmployeeBrowse
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] AppData AppData { get; set; }
        [Inject] HttpClient Http { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }
        public bool IsInitialRender { get; set; }  //indicates the initial page load
        private SfGrid<Employee> GridEmployeeBrowse { get; set; }  //a reference to the SfGrid component in the .razor file
        private string ApiAddress { get; set; }
        private SfDialog EmployeeEditDlg { get; set; }
        List<object> ContextMenuItems;
        public Query GridQuery { get; set; }
        private EmployeeEditForm employeeEditForm { get; set; }
        public bool ShowEditDialog { get; set; }
        public bool ShowFormerExployees { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Each cache is fetched only while null, so once AppData holds it, later visits to
            // this page reuse it without a request.
            if (AppData.EmployeeRoleCache == null)
            {
                AppData.EmployeeRoleCache = await Http.GetFromJsonAsync<SELVANO.Shared.Models.EmployeeRole[]>("api/employeesroles");
            }
            if (AppData.BusinessUnitCache == null)
            {
                AppData.BusinessUnitCache = await Http.GetFromJsonAsync<SELVANO.Shared.Models.BusinessUnit[]>("api/BusinessUnits");
            }
        }
        public EmployeeBrowse() //Constructor can not access and child controls
        {

            // Built-in Syncfusion context menu items by name, plus one custom item whose Id
            // "reset" is handled in OnContextMenuClick.
            ContextMenuItems = new List<object>() { "Autofit", "AutoFitAll", "SortAscending", "SortDescending",
             "ExcelExport", "CsvExport", new ContextMenuItemModel { Text = "Reset settings", Id = "reset" } };
        }

        private string? GetOdataEmployees()
        {
            // Builds an absolute OData URL from the HttpClient base address; $expand asks the
            // service to include each employee's business unit.
            return Http.BaseAddress.AbsoluteUri + "odata/odemployees?$expand=businessunitnavigation";
        }

        #region Code for "InitialRender"

        public void Enable()
        {
            IsInitialRender = true;
        }


        public void CloseEditDialog()
        {
            ShowEditDialog = false;
            StateHasChanged();
        }

        protected void RefreshGrid()
        {
            GridEmployeeBrowse.Refresh();
        }
        #endregion

        #region code for the go back link

        void SetGridQuery()
        {
            // A fresh Query replaces GridQuery each time and carries only the notvisible
            // parameter, e.g. true after showformerEmployee.
            var query = new Query();
            query = query.AddParams("notvisible", ShowFormerExployees);
            GridQuery = query;
        }

        public void Back()
        {
            NavigationManager.NavigateTo("setup",false,false);
        }
        #endregion

        #region event handlers
        public async Task addEmployee()
        {
            ShowEditDialog = true;
            // The pause lets the page re-render with the dialog shown so employeeEditForm is
            // available before SetEmployee is called; an empty string is passed instead of an ID.
            await Task.Delay(200);
            await employeeEditForm.SetEmployee("");
        }

        public void showformerEmployee()
        {
            ShowFormerExployees = true;
            SetGridQuery();
            StateHasChanged();
        }
        public void hideformerEmployee()
        {
            ShowFormerExployees = false;
            SetGridQuery();
            StateHasChanged();
        }
        public void OnQueryCellStyle(QueryCellInfoEventArgs<Employee> args)
        {
            // Cells of records with IsVisible false get the employeeformer CSS class.
            if (!args.Data.IsVisible)
            {
                args.Cell.AddClass(new string[] { "employeeformer" });
            }
        }
        public async Task RecordClickHandler(RecordClickEventArgs<Employee> args)
        {
            // Same dialog sequence as addEmployee, but passes the clicked row's ID as a string.
            var Id = args.RowData.ID;
            ShowEditDialog = true;
            await Task.Delay(200);
            await employeeEditForm.SetEmployee(Id.ToString());
        }
        public void ToolbarClick(ClickEventArgs args)
        {

            // The branches match on the toolbar item Id; both exports include a header row and set
            // the download file name.
            if (args.Item.Id == "GridEmployeeBrowse_excelexport")
            {
                ExcelExportProperties exportProperties = new ExcelExportProperties();
                exportProperties.FileName = "Employees.xlsx";
                exportProperties.IncludeHeaderRow = true;
                GridEmployeeBrowse.ExportToExcelAsync(exportProperties);
            }
            if (args.Item.Id == "Grid_csvexport")
            {
                ExcelExportProperties exportProperties = new ExcelExportProperties();
                exportProperties.FileName = "Employees.csv";
                exportProperties.IncludeHeaderRow = true;
                GridEmployeeBrowse.ExportToCsvAsync(exportProperties);
            }
        }

        public void OnContextMenuClick(ContextMenuClickEventArgs<Employee> args)
        {
            if (args.Item.Id == "reset")
            {
                // Clears the grid's persisted state, returning its layout to the defaults.
                GridEmployeeBrowse.ResetPersistDataAsync();
            }
        }
        #endregion
    }
}
