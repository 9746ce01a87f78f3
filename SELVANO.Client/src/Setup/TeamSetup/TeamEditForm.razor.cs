/*
 * Edit form for a team, which is kept as an Employee record. SetEmployee chooses the mode: a
 * non-empty id loads the record from the API, and an empty id starts a new Employee flagged as a
 * team. EmployeeId then decides whether ValidSubmit sends a PUT or a POST, and whether
 * deleteEmployee does anything at all. A successful save, a finished delete and a cancel each end
 * by calling teamBrowseParent.CloseEditDialog. The rendered form validates with data annotations
 * and edits one field, FirstNames, shown under the team-name label.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Popups;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Shared.Models;
using SELVANO.Client.Services;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using BlazorDialog;
namespace SELVANO.Client.Pages.Setup.TeamSetup;
public class TeamEditForm : ComponentBase
{
    /// <summary>
    /// An empty string means a new, unsaved team; any other value is the id of an existing record.
    /// SetEmployee overwrites it.
    /// </summary>
    [Parameter] public string EmployeeId { get; set; }
    [Parameter] public SfDialog parentDialog { get; set; }
    [Parameter] public TeamBrowse teamBrowseParent { get; set; }
    [Inject] IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] IBlazorDialogService dialogService { get; set; }
    [Inject] AppData AppData { get; set; }
    [Inject] HttpClient Http { get; set; }
    /// <summary>
    /// Starts as a blank Employee so the EditForm has a non-null Model before SetEmployee runs.
    /// </summary>
    Employee employee = new Employee();
    public async Task SetEmployee(string id)
    {
        EmployeeId = id;
        if (EmployeeId != "")
        {
            employee = await Http.GetFromJsonAsync<Employee>("/api/Employees/{" + id + "}");
            // SetEmployee is public and may be called from outside this component's own event
            // handlers, so a re-render is requested explicitly after loading.
            StateHasChanged();
        }
        else
        {
            employee = new Employee();
            // The form only edits FirstNames, so a new team is saved with the IsTeam flag and this
            // fixed last name.
            employee.IsTeam = true;
            employee.LastNames = "(Team)";

        }
    }
    protected async Task deleteEmployee()
    {
        // Delete does nothing for a team that has not been saved yet.
        if (EmployeeId != "")
        {

            var result = await dialogService.ShowDialog<string>("confirm-dialog",
            Loc["Areyousureyouwanttodelete"] + " '" + employee.FullName + "'?;" + Loc["Confirm"] );
                // Any dialog result other than "ok" aborts the delete.
                if (result != "ok")
                {
                    return;
                }
            // The response status is not read; the dialog is closed once the request finishes.
            await Http.DeleteAsync("/api/Employees/" + EmployeeId);
            teamBrowseParent.CloseEditDialog();
        }
    }
    /// <summary>
    /// Called by EditForm only after the DataAnnotationsValidator passes. An existing team is sent
    /// with PUT to its ID and a new one with POST; on a non-success status the method returns early
    /// and the dialog stays open with the user's input still there.
    /// </summary>
    protected async Task ValidSubmit()
    {
        if (EmployeeId != "")
        {
            if (!(await Http.PutAsJsonAsync($"/api/Employees/{employee.ID}", employee)).IsSuccessStatusCode) return;
            teamBrowseParent.CloseEditDialog();
        }
        else
        {
            string url = "api/employees";
            if (!(await Http.PostAsJsonAsync(url, employee)).IsSuccessStatusCode) return;
            teamBrowseParent.CloseEditDialog();
        }
    }
    void cancel()
    {
        teamBrowseParent.CloseEditDialog();
    }
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-md-8");
        builder.OpenComponent<EditForm>(4);
        builder.AddAttribute(5, "Model", employee);
        builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
        // The EditContext argument is not used; fields bind directly to the employee field.
        builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
        {
            formBuilder.OpenComponent<DataAnnotationsValidator>(8);
            formBuilder.CloseComponent();
            formBuilder.OpenComponent<ValidationSummary>(10);
            formBuilder.CloseComponent();
            formBuilder.OpenElement(12, "div");
            formBuilder.AddAttribute(13, "class", "form-group");
            formBuilder.OpenElement(14, "label");
            formBuilder.AddAttribute(15, "for", "fname");
            formBuilder.AddAttribute(16, "class", "control-label");
            formBuilder.AddContent(17, Loc["TeamName"].Value);
            formBuilder.CloseElement();
            formBuilder.OpenComponent<InputText>(19);
            formBuilder.AddAttribute(20, "id", "fname");
            formBuilder.AddAttribute(21, "class", "form-control");
            // Value, ValueChanged and ValueExpression together form the two-way binding that
            // @bind-Value would generate; ValueExpression lets validation messages find the
            // FirstNames field.
            formBuilder.AddAttribute(22, "Value", employee.FirstNames);
            formBuilder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => employee.FirstNames = value));
            formBuilder.AddAttribute(24, "ValueExpression", (Expression<Func<string>>)(() => employee.FirstNames));
            formBuilder.CloseComponent();
            formBuilder.OpenComponent<ValidationMessage<string>>(26);
            formBuilder.AddAttribute(27, "For", (Expression<Func<string>>)(() => employee.FirstNames));
            formBuilder.CloseComponent();
            formBuilder.CloseElement();
            formBuilder.AddMarkupContent(28, "<br>");
            formBuilder.OpenElement(29, "div");
            formBuilder.AddAttribute(30, "class", "form-inline");
            formBuilder.OpenElement(31, "input");
            formBuilder.AddAttribute(32, "type", "submit");
            formBuilder.AddAttribute(33, "value", Loc["Save"].Value);
            formBuilder.AddAttribute(34, "class", "btn btn-success");
            formBuilder.CloseElement();
            formBuilder.OpenElement(36, "input");
            formBuilder.AddAttribute(37, "type", "button");
            formBuilder.AddAttribute(38, "value", Loc["Delete"].Value);
            // Delete and Cancel are type "button", so they never submit the form; only the Save
            // input triggers validation and ValidSubmit.
            formBuilder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteEmployee));
            formBuilder.AddAttribute(40, "class", "btn btn-warning");
            formBuilder.CloseElement();
            formBuilder.OpenElement(42, "input");
            formBuilder.AddAttribute(43, "type", "button");
            formBuilder.AddAttribute(44, "value", Loc["Cancel"].Value);
            formBuilder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            formBuilder.AddAttribute(46, "class", "btn btn-secondary");
            formBuilder.CloseElement();
            formBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        // Gives labels a fixed 120px width and floats them left so they sit beside their inputs.
        builder.AddMarkupContent(48, "<style>\n    label {\n        width: 120px;\n        float: left;\n        text-align: left\n    }\n</style>");
    }
}
