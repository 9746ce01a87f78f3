/*
 * Renders, in C# rather than markup, an edit form for one employee record that sits inside a
 * dialog owned by a browse component. The parent calls SetEmployee, which either loads the record
 * over HTTP or starts a blank one. The form binds each input to a property of the shared employee
 * instance through a setter lambda paired with a field expression, so binding and validation
 * messages point at the same property. Save sends PUT when EmployeeId is set and POST when it is
 * empty. Delete first asks the server which areas still use the employee. Successful saves,
 * confirmed deletes and cancel all end with the parent's CloseEditDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Blazored.LocalStorage;
using System.Net.Http;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Setup.EmployeeSetup
{
    /// <summary>
    /// Overrides BuildRenderTree directly, so the sequence numbers given to the builder are the
    /// stable identities Blazor uses when diffing renders.
    /// </summary>
    public class EmployeeEditForm : ComponentBase
    {
        [Inject]
        IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject]
        SfDialogService dialogService { get; set; }
        /// <summary>
        /// An empty string marks a new employee. Each method compares against "" only, so a null
        /// value takes the existing-employee branches.
        /// </summary>
        [Parameter]
        public string EmployeeId { get; set; }
        [Parameter]
        public SfDialog? parentDialog { get; set; }
        /// <summary>
        /// Must be set before any button is used, because save, delete and cancel all call
        /// CloseEditDialog on it.
        /// </summary>
        [Parameter]
        public EmployeeBrowse employeeBrowseParent { get; set; }
        /// <summary>
        /// Assigns EmployeeId before loading, so a later save or delete acts on this id whichever
        /// branch runs.
        /// </summary>
        public async Task SetEmployee(string id)
        {
            EmployeeId = id;
            if (EmployeeId != "")
            {
                employee = await Http.GetFromJsonAsync<Employee>("/api/Employees/{" + id + "}");
                // The parent calls this method from outside the component's own event handlers, so
                // a re-render is requested here to show the loaded values.
                StateHasChanged();
            }
            else
            {
                //Brand new employee
                employee = new Employee();
                // A new record starts with IsTeam set explicitly to false before the user edits
                // it.
                employee.IsTeam = false;
            }
        }
        
        /// <summary>
        /// Does nothing for a new employee, because an empty id skips the whole body.
        /// </summary>
        protected async Task deleteEmployee()
        {
            List<string> areas = new List<string>();
            string totalareas = String.Empty;
            if (EmployeeId != "")
            {
                //Get resources that are using this employee
                areas = await Http.GetFromJsonAsync<List<string>>("/api/Employees/checkdata/" + EmployeeId);
                // Any area returned blocks the delete. The areas are listed in an alert and the
                // dialog stays open.
                if (areas.Count > 0)
                {
                    foreach (var area in areas)
                    {
                        totalareas = totalareas + area + ",";
                    }
                    // For areas ["Projects","Budgets"] the loop builds "Projects,Budgets," and
                    // this trims it to "Projects,Budgets". It runs only after at least one area
                    // was appended, so the string is never empty here.
                    totalareas = totalareas.Substring(0, totalareas.Length - 1); //remove last comma
                    await dialogService.AlertAsync("'" + employee.FirstNames + "' owns data the following places (" + totalareas + ") and cannot be deleted.");
                    return;
                }
                else
                {
                    // Answering no to the localized confirmation leaves the record and the dialog
                    // untouched.
                    if (await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + employee.FirstNames + "'?") == false)
                        return;
                }
                // The status of the delete response is not inspected; the dialog is closed
                // whatever comes back.
                var result = await Http.DeleteAsync("/api/Employees/" + EmployeeId);
                employeeBrowseParent.CloseEditDialog();
            }
        }
        /// <summary>
        /// EditForm invokes this only after the DataAnnotationsValidator finds no errors. Invalid
        /// input never reaches the server.
        /// </summary>
        protected async Task ValidSubmit()
        {
            if (EmployeeId != "")
            {
                // The route takes employee.ID from the loaded record, while the branch is chosen
                // by EmployeeId.
                var result = await Http.PutAsJsonAsync($"/api/Employees/{employee.ID}", employee);
                if (!result.IsSuccessStatusCode)
                {
                    // On failure the numeric status is shown, for example 400 gives "(400)", and
                    // the dialog stays open so the edits are kept.
                    await dialogService.AlertAsync("'" + employee.FirstNames + "' could not be saved (" + (int)result.StatusCode + ").");
                    return;
                }
                employeeBrowseParent.CloseEditDialog();
            }
            else
            {
                // An empty EmployeeId means the record is new, so it is created with POST to the
                // collection route.
                var url = "api/employees";
                var result = await Http.PostAsJsonAsync(url, employee);
                if (!result.IsSuccessStatusCode)
                {
                    await dialogService.AlertAsync("'" + employee.FirstNames + "' could not be saved (" + (int)result.StatusCode + ").");
                    return;
                }
                employeeBrowseParent.CloseEditDialog();
            }
        }

        private void cancel()
        {
            employeeBrowseParent.CloseEditDialog();
        }

        /// <summary>
        /// Layout is row &gt; col-md-12 &gt; EditForm, followed by a style block that narrows
        /// inputs and fixes label width at 120px so fields line up.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-12");
            builder.OpenComponent<EditForm>(4);
            builder.AddAttribute(5, "Model", employee);
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext argument is ignored. The fields reach the model through closures
            // over employee instead.
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => new RenderFragment(RenderFormFields)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(8, "\n\n\n");
            builder.AddMarkupContent(9, "<style>\n    .form-control {\n      padding: 2px;\n      height: 26px\n    }\n\n    label {\n        width: 120px;\n        float: left;\n        text-align: left\n    }\n</style>");
        }

        /// <summary>
        /// The helper calls each take one outer sequence number (1–8, 11, 14–17) and open a region
        /// for it. The surrounding elements use the numbers in between, and every number is fixed
        /// in code.
        /// </summary>
        private void RenderFormFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            // Each call passes the current value, a setter and an expression for the same
            // property. The expression lets the input and its ValidationMessage find that field in
            // the EditContext.
            RenderTextField(builder, 1, "fname", "First Names", null, employee.FirstNames, value => employee.FirstNames = value, () => employee.FirstNames);
            RenderTextField(builder, 2, "lname", "Last Names", null, employee.LastNames, value => employee.LastNames = value, () => employee.LastNames);
            RenderTextField(builder, 3, "title", "Title", null, employee.JobTitle, value => employee.JobTitle = value, () => employee.JobTitle);
            // The suffix is appended unlocalized after the localized caption, so both mail rows
            // share the "Mail" key and differ only by " 1 " or " 2 (optional) ".
            RenderTextField(builder, 4, "mail1", "Mail", " 1 ", employee.Mail1, value => employee.Mail1 = value, () => employee.Mail1);
            RenderTextField(builder, 5, "mail2", "Mail", " 2 (optional) ", employee.Mail2, value => employee.Mail2 = value, () => employee.Mail2);
            RenderTextField(builder, 6, "mobile", "Mobile", null, employee.PhoneMobile, value => employee.PhoneMobile = value, () => employee.PhoneMobile);
            RenderTextField(builder, 7, "direct", "Direct", null, employee.PhoneDirect, value => employee.PhoneDirect = value, () => employee.PhoneDirect);
            RenderTextField(builder, 8, "home", "Home", null, employee.PhoneHome, value => employee.PhoneHome = value, () => employee.PhoneHome);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "row");
            RenderCheckBoxColumn(builder, 11, "budget", "HasBudget", employee.HasBudget, value => employee.HasBudget = value, () => employee.HasBudget);
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "row");
            RenderCheckBoxColumn(builder, 14, "false", "IsVisible", employee.IsVisible, value => employee.IsVisible = value, () => employee.IsVisible);
            RenderCheckBoxColumn(builder, 15, "false", "IsUser", employee.IsUser, value => employee.IsUser = value, () => employee.IsUser);
            builder.CloseElement();

            // Items come from AppData caches. RoleName and UnitName are the display text, and
            // RenderComboField maps each item's ID property to the bound value.
            RenderComboField<int?, EmployeeRole>(builder, 16, "emprole", "EmployeeRole", AppData.EmployeeRoleCache, "RoleName",
                employee.EmployeeRole, value => employee.EmployeeRole = value, () => employee.EmployeeRole);
            RenderComboField<Guid?, BusinessUnit>(builder, 17, "bunit", "Business Unit", AppData.BusinessUnitCache, "UnitName",
                employee.BusinessUnit, value => employee.BusinessUnit = value, () => employee.BusinessUnit);

            builder.AddMarkupContent(18, "\n            <br>\n            ");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "form-inline");
            builder.OpenElement(21, "input");
            // A submit input inside the EditForm triggers validation and then ValidSubmit. The
            // other two buttons are type button, so they do not submit the form.
            builder.AddAttribute(22, "type", "submit");
            builder.AddAttribute(23, "value", Loc["Save"].Value);
            builder.AddAttribute(24, "class", "btn btn-success");
            builder.CloseElement();
            builder.AddMarkupContent(25, "\n                ");
            builder.OpenElement(26, "input");
            builder.AddAttribute(27, "type", "button");
            builder.AddAttribute(28, "value", Loc["Delete"].Value);
            builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteEmployee));
            builder.AddAttribute(30, "class", "btn btn-warning");
            builder.CloseElement();
            builder.AddMarkupContent(31, "\n                ");
            builder.OpenElement(32, "input");
            builder.AddAttribute(33, "type", "button");
            builder.AddAttribute(34, "value", Loc["Cancel"].Value);
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddAttribute(36, "class", "btn btn-secondary");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(37, "\n            <br>");
        }

        /// <summary>
        /// OpenRegion gives each call its own sequence-number space, so the inner numbers 0–16 can
        /// repeat across the eight text fields without clashing.
        /// </summary>
        private void RenderTextField(RenderTreeBuilder builder, int sequence, string id, string caption, string suffix,
            string value, Action<string> setValue, Expression<Func<string>> field)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-inline");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "for", id);
            builder.AddAttribute(4, "class", "control-label");
            // The caption is a localizer key, while the suffix is written raw.
            builder.AddContent(5, Loc[caption].Value);
            if (suffix != null)
                builder.AddContent(6, suffix);
            builder.CloseElement();
            builder.AddMarkupContent(7, "\n                ");
            builder.OpenComponent<InputText>(8);
            builder.AddAttribute(9, "id", id);
            builder.AddAttribute(10, "class", "form-control");
            builder.AddAttribute(11, "Value", value);
            // The callback is created with this as receiver, so after the setter runs this
            // component re-renders with the new value.
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(13, "ValueExpression", field);
            builder.CloseComponent();
            builder.AddMarkupContent(14, "\n                ");
            builder.OpenComponent<ValidationMessage<string>>(15);
            builder.AddAttribute(16, "For", field);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a col-md-6 column so two checkboxes fit side by side in the row the caller
        /// opens.
        /// </summary>
        private void RenderCheckBoxColumn(RenderTreeBuilder builder, int sequence, string id, string caption,
            bool value, Action<bool> setValue, Expression<Func<bool>> field)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-6");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "for", "budget");
            builder.AddAttribute(4, "class", "control-label");
            builder.AddContent(5, Loc[caption].Value);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n                    ");
            builder.OpenComponent<SfCheckBox<bool>>(7);
            builder.AddAttribute(8, "id", id);
            builder.AddAttribute(9, "Checked", value);
            builder.AddAttribute(10, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddAttribute(11, "CheckedExpression", field);
            builder.CloseComponent();
            builder.AddMarkupContent(12, "\n                    ");
            builder.OpenComponent<ValidationMessage<bool>>(13);
            builder.AddAttribute(14, "For", field);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Generic so one helper serves both combos: TValue is the bound type (int? for roles,
        /// Guid? for units) and TItem is the cached item type.
        /// </summary>
        private void RenderComboField<TValue, TItem>(RenderTreeBuilder builder, int sequence, string id, string caption,
            IEnumerable<TItem> dataSource, string textField, TValue value, Action<TValue> setValue, Expression<Func<TValue>> field)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-inline");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "for", id);
            builder.AddAttribute(4, "class", "control-label");
            builder.AddContent(5, Loc[caption].Value);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n                ");
            builder.OpenComponent<SfComboBox<TValue, TItem>>(7);
            builder.AddAttribute(8, "id", id);
            builder.AddAttribute(9, "PopupHeight", "230px");
            builder.AddAttribute(10, "Width", "220px");
            // Autofill completes the typed text from the first matching item in the data source.
            builder.AddAttribute(11, "Autofill", true);
            builder.AddAttribute(12, "DataSource", dataSource);
            builder.AddAttribute(13, "Value", value);
            builder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(15, "ValueExpression", field);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<ComboBoxFieldSettings>(0);
                settings.AddAttribute(1, "Text", textField);
                // The selected item's ID property becomes the bound value, so TValue has to match
                // the type of that property on TItem.
                settings.AddAttribute(2, "Value", "ID");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(17, "\n                ");
            builder.OpenComponent<ValidationMessage<TValue>>(18);
            builder.AddAttribute(19, "For", field);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private AppData AppData { get; set; }
        private string returnUrl { get; set; } = "";
        /// <summary>
        /// Starts as an empty Employee so the first render, before SetEmployee runs, still gives
        /// EditForm a non-null Model. EditForm throws if it has neither a Model nor an EditContext.
        /// </summary>
        private Employee employee { get; set; } = new Employee();

        
    }
}
