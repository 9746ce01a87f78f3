/*
 * Edit form for a single merge template category, rendered inside a dialog that belongs to a
 * TemplateCategoryBrowse component. SetTemplateCategory stores the id and either loads the
 * category from /api/MergeTemplateCategories/{id} or starts a blank one when the id is empty. That
 * id then decides whether a valid submit sends PUT (update) or POST (create), and whether Delete
 * does anything at all. Save, delete and cancel each end by calling CloseEditDialog on the parent,
 * but save does so only after a success status code. The form binds the category's Name field with
 * data-annotation validation.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using BlazorDialog;
using System.Threading.Tasks;
using System.Net.Http;
using Syncfusion.Blazor.Popups;
using System.Net.Http.Json;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Setup.MergeTemplateCategorySetup
{
public class TemplateCategoryEditForm : ComponentBase
{
	[Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] private IBlazorDialogService dialogService { get; set; }

    [Inject] private AppData AppData { get; set; }

    [Inject] private HttpClient Http { get; set; }

    /// <summary>
    /// An empty string means a new category; every branch compares only against "", so any other
    /// value, null included, takes the existing-category paths.
    /// </summary>
    [Parameter] public string TemplateCategoryId { get; set; }
    [Parameter] public SfDialog parentDialog { get; set; }
    /// <summary>
    /// Every action calls CloseEditDialog on this parent, so it must be set before any button is
    /// used.
    /// </summary>
    [Parameter] public TemplateCategoryBrowse TemplateCategoryBrowseParent { get; set; }

    /// <summary>
    /// Model bound to the EditForm; SetTemplateCategory replaces the whole instance rather than
    /// editing it.
    /// </summary>
    MergeTemplateCategory mergeTemplateCategory = new MergeTemplateCategory();

    /// <summary>
    /// Public entry point that sets the id and loads or resets the model before the form is used.
    /// </summary>
    public async Task SetTemplateCategory(string id)
    {
       TemplateCategoryId = id;

        if (TemplateCategoryId != "") {
            var TempDB = await Http.GetFromJsonAsync<MergeTemplateCategory>("/api/MergeTemplateCategories/" + id);

            mergeTemplateCategory = TempDB;

            // A re-render is requested only after the fetch; the blank branch does not call
            // StateHasChanged itself.
            StateHasChanged();
        }else {
            mergeTemplateCategory = new MergeTemplateCategory();
        }
    }



    /// <summary>
    /// Works only for an existing category. The dialog text joins the question and the confirm
    /// label with ";", for example a category named Letters gives "&lt;question&gt;
    /// 'Letters'?;&lt;confirm label&gt;". Deletion goes ahead only when the dialog returns "ok".
    /// </summary>
    protected async Task deleteTemplateCategory()
    {
        if (TemplateCategoryId != "")
        {
             if (await dialogService.ShowDialog<string>("confirm-dialog", Loc["Areyousureyouwanttodelete"] + " '" + mergeTemplateCategory.Name + "'?;" + Loc["Confirm"]) != "ok")
                return;

            // The parent dialog is closed whatever status the DELETE returns, unlike ValidSubmit,
            // which checks the status.
            await Http.DeleteAsync(@"/api/MergeTemplateCategories/" + TemplateCategoryId);
            TemplateCategoryBrowseParent.CloseEditDialog();
        }
    }


    /// <summary>
    /// Runs only after DataAnnotationsValidator passes. The PUT URL is built from the model's ID,
    /// not from TemplateCategoryId. On a non-success status the method returns and the dialog stays
    /// open with the user's edits still in place.
    /// </summary>
    protected async Task ValidSubmit()
    {
        if (TemplateCategoryId != "")
        {
            if (!(await Http.PutAsJsonAsync($"/api/MergeTemplateCategories/{mergeTemplateCategory.ID}", mergeTemplateCategory)).IsSuccessStatusCode) return;
            TemplateCategoryBrowseParent.CloseEditDialog();

        }else {
            var url = "api/MergeTemplateCategories";
            if (!(await Http.PostAsJsonAsync(url, mergeTemplateCategory)).IsSuccessStatusCode) return;
            TemplateCategoryBrowseParent.CloseEditDialog();
        }
    }



    /// <summary>
    /// Closes without saving; any edits stay in mergeTemplateCategory until SetTemplateCategory
    /// replaces it.
    /// </summary>
    void cancel()
    {
         TemplateCategoryBrowseParent.CloseEditDialog();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-md-8");
        builder.OpenComponent<EditForm>(4);
        builder.AddAttribute(5, "Model", mergeTemplateCategory);
        builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
        builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
        {
            formBuilder.OpenComponent<DataAnnotationsValidator>(8);
            formBuilder.CloseComponent();
            formBuilder.AddMarkupContent(9, "\n            ");
            formBuilder.OpenComponent<ValidationSummary>(10);
            formBuilder.CloseComponent();
            formBuilder.AddMarkupContent(11, "\n            ");
            formBuilder.OpenElement(12, "div");
            formBuilder.AddAttribute(13, "class", "form-group");
            formBuilder.OpenElement(14, "label");
            formBuilder.AddAttribute(15, "for", "name");
            formBuilder.AddAttribute(16, "class", "control-label");
            formBuilder.AddContent(17, Loc["TemplateCategory"].Value);
            formBuilder.CloseElement();
            formBuilder.AddMarkupContent(18, "\n                ");
            formBuilder.OpenComponent<InputText>(19);
            formBuilder.AddAttribute(20, "id", "name");
            formBuilder.AddAttribute(21, "class", "form-control");
            // Value, ValueChanged and ValueExpression together form the two-way binding on Name;
            // the expression lets InputText and validation locate the field.
            formBuilder.AddAttribute(22, "Value", mergeTemplateCategory.Name);
            formBuilder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { mergeTemplateCategory.Name = value; }));
            formBuilder.AddAttribute(24, "ValueExpression", (Expression<Func<string>>)(() => mergeTemplateCategory.Name));
            formBuilder.CloseComponent();
            formBuilder.AddMarkupContent(25, "\n                ");
            // Shows only the errors for Name, while the ValidationSummary above lists all errors.
            formBuilder.OpenComponent<ValidationMessage<string>>(26);
            formBuilder.AddAttribute(27, "For", (Expression<Func<string>>)(() => mergeTemplateCategory.Name));
            formBuilder.CloseComponent();
            formBuilder.CloseElement();
            formBuilder.AddMarkupContent(28, "\n            \n            ");
            formBuilder.OpenElement(29, "div");
            formBuilder.AddAttribute(30, "style", "margin-top:20px");
            formBuilder.AddAttribute(31, "class", "form-inline");
            // The submit input triggers EditForm validation and then OnValidSubmit.
            formBuilder.OpenElement(32, "input");
            formBuilder.AddAttribute(33, "type", "submit");
            formBuilder.AddAttribute(34, "value", Loc["Save"].Value);
            formBuilder.AddAttribute(35, "class", "btn btn-success");
            formBuilder.CloseElement();
            formBuilder.AddMarkupContent(36, "\n                ");
            // type "button" keeps Delete from submitting the form, so deleting does not run
            // validation.
            formBuilder.OpenElement(37, "input");
            formBuilder.AddAttribute(38, "type", "button");
            formBuilder.AddAttribute(39, "value", Loc["Delete"].Value);
            formBuilder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deleteTemplateCategory));
            formBuilder.AddAttribute(41, "class", "btn btn-warning");
            formBuilder.CloseElement();
            formBuilder.AddMarkupContent(42, "\n                ");
            formBuilder.OpenElement(43, "input");
            formBuilder.AddAttribute(44, "type", "button");
            formBuilder.AddAttribute(45, "value", Loc["Cancel"].Value);
            formBuilder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            formBuilder.AddAttribute(47, "class", "btn btn-secondary");
            formBuilder.CloseElement();
            formBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(48, "\n\n");
        // An unscoped style element in the markup, so the 120px floated label rule applies to
        // every label on the page while the form is shown.
        builder.AddMarkupContent(49, "<style>\n\n    label {\n        width: 120px;\n        float: left;\n        text-align: left\n    }\n</style>");
    }
}
}
