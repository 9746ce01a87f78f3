/*
 * Code-behind for a Blazor dialog that edits which roles may open a report. ShowEditor loads the
 * report and the role list from the API, turns the report's semicolon-separated Roles string into
 * the listbox selection, then shows the dialog. Submit rebuilds that string from the selection,
 * saves it with a PUT, raises DataChanged and hides the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using SELVANO.Client.Resources;
using System.Net.Http.Json;
using Microsoft.Extensions.Localization;
using SELVANO.Shared.Models;
using SELVANO.Client.Services;
using Syncfusion.Blazor.DropDowns;

namespace SELVANO.Client.Pages.Reports
{
    public partial class ReportEditDlg
    {
        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        NavigationManager navigationManager { get; set; }
        [Inject]
        AppData appData { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        [Parameter]
        public EventCallback DataChanged { get; set; }
        public string ReportId { get; set; }

        private Report Report { get; set; } = new Report();
        bool IsVisible { get; set; }
        AspNetRole[] AspNetRoles { get; set; }
        SfListBox<string[], AspNetRole> ListBoxRoles { get; set; }
        bool IsCHanged { get; set; }
        string[] SelectedRoles { get; set; }

        public string GetReportName()
        {
            // A UI culture such as "da-DK" gets the Danish name; every other culture gets the US
            // name.
            if (System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.Name.ToLower().StartsWith("da"))
                return Report.Name_da;
            else
                return Report.Name_us;
        }

        public async Task ShowEditor(string id)
        {
            // With an empty id nothing is loaded, so the previous report and selection stay and
            // the dialog just opens.
            if (id != "")
            {
                ReportId = id;
                Report = await Http.GetFromJsonAsync<Report>($"api/reports/{ReportId}");
                AspNetRoles = await Http.GetFromJsonAsync<AspNetRole[]>($"api/aspnetroles");

                // Example: "Admin;;Foo;User" splits to Admin, Foo, User, and the switch drops Foo,
                // so the selection is Admin and User.
                var roles = Report.Roles.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                var fields = new List<string>();
                foreach (var rr in roles)
                    switch (rr)
                    {
                        case "Admin":
                        case "Config":
                        case "SalesMgr":
                        case "ProductMgr":
                        case "CampaignMgr":
                        case "Deletor":
                        case "KAMChange":
                        case "User":
                            fields.Add(rr);
                            break;
                    }

                SelectedRoles = fields.ToArray();
            }
            IsVisible = true;
            StateHasChanged();
        }
        protected async Task Submit()
        {
            if (ReportId != "")
            {
                Report.Roles = "";
                // Each role is followed by ";", so Admin and User become "Admin;User;".
                foreach (var role in SelectedRoles)
                    Report.Roles += role + ";";
                if (!Report.Roles.Contains("Admin"))
                    Report.Roles = "Admin;" + Report.Roles;

                var response1 = await Http.PutAsJsonAsync($"/api/reports/" + Report.ID, Report);
                // On failure the dialog stays open and DataChanged is not raised.
                if (!response1.IsSuccessStatusCode)
                    return;
            }
            await DataChanged.InvokeAsync();
            IsVisible = false;
            StateHasChanged();
        }



        /// <summary>
        /// Closes without saving. Edits stay in memory until the next ShowEditor call reloads the
        /// report.
        /// </summary>
        void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }
    }
}
