/*
 * Shows a modal dialog for creating a new KpiRule from a chosen template and posts it to the
 * server, with the whole UI built by hand in BuildRenderTree rather than markup. Picking a
 * template copies its name, text and ID into PlanRule and sets four flags. On the next render
 * those flags decide whether the relation, category, goal and day-count inputs appear. Open shows
 * the dialog through the reference captured during rendering, so the component must have rendered
 * once before Open or Close is called. A successful save calls Close, which replaces PlanRule with
 * a blank rule and hides the dialog, and the dialog's OnClose callback asks the parent
 * KpiSetupView to refresh.
 */
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using SELVANO.Client.Resources;
using SELVANO.Shared.Models;
using SELVANO.Shared;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.KpiSetup
{
    public class PlanForm : ComponentBase
    {
        /// <summary>
        /// Supplies every visible label, placeholder and button caption; each lookup's Value is
        /// added to the tree as plain text.
        /// </summary>
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] HttpClient http { get; set; }
        [Inject] AppData appData { get; set; }

        /// <summary>
        /// Parent view whose RefreshHandler runs whenever the dialog closes, so it has to be
        /// supplied or OnCloseHandler fails.
        /// </summary>
        [Parameter]
        public KpiSetupView KpiSetupView { get; set; }
        /// <summary>
        /// Choices for the template dropdown; a selected item's ID becomes PlanRule.Template, and
        /// its Has* flags control which optional inputs are rendered.
        /// </summary>
        [Parameter]
        public IEnumerable<KpiTemplate> PlanTemplates { get; set; }
        /// <summary>
        /// Data source for the category dropdown, which is rendered only while HasActivityCategory
        /// is true.
        /// </summary>
        [Parameter]
        public IEnumerable<ActivityCategory> ActivityCategories { get; set; }
        /// <summary>
        /// Data source for the relation dropdown, which is rendered only while HasCompanyRelation
        /// is true.
        /// </summary>
        [Parameter]
        public IEnumerable<Relation> Relations { get; set; }
        /// <summary>
        /// Data source for the role dropdown, which is always rendered and stores the role's
        /// integer ID in PlanRule.Profile.
        /// </summary>
        [Parameter]
        public IEnumerable<EmployeeRole> EmployeeRoles { get; set; }


        /// <summary>
        /// Assigned by the reference capture at the end of BuildRenderTree, so it stays null until
        /// the first render completes.
        /// </summary>
        private SfDialog Dialog { get; set; }
        /// <summary>
        /// The single model that every input writes into and that is posted on save; Close swaps in
        /// a new instance so the next opening starts empty.
        /// </summary>
        private KpiRule PlanRule { get; set; } = new();
        /// <summary>
        /// These four flags are set only by SelectTemplateHandler and start false, so before any
        /// template is picked only the always-present fields show.
        /// </summary>
        private bool HasGoal { get; set; }
        private bool HasNumDays { get; set; }
        private bool HasActivityCategory { get; set; }
        private bool HasCompanyRelation { get; set; }

        /// <summary>
        /// Fires when the user selects a template; it overwrites Name and Text, so edits made to
        /// Text are lost on switching templates. For each flag that turns false, the matching value
        /// is cleared so a hidden field never posts a stale value. Example: template A has a goal
        /// and the user enters 10; switching to template B, whose HasGoal is false, sets Goal back
        /// to null before anything is saved.
        /// </summary>
        protected void SelectTemplateHandler(SelectEventArgs<KpiTemplate> args)
        {
            PlanRule.Template = args.ItemData.ID;
            PlanRule.Name = args.ItemData.Name;
            PlanRule.Text = args.ItemData.TextTemplate;
            HasGoal = args.ItemData.HasGoal;
            HasNumDays = args.ItemData.HasNumDays;
            HasActivityCategory = args.ItemData.HasActivityCategory;
            HasCompanyRelation = args.ItemData.HasCompanyRelation;
            if (!HasGoal) PlanRule.Goal = null;
            if (!HasNumDays) PlanRule.NumDays = null;
            if (!HasActivityCategory) PlanRule.ActivityCategory = null;
            if (!HasCompanyRelation) PlanRule.CompanyRelation = null;
        }

        /// <summary>
        /// Called by the EditForm only after DataAnnotationsValidator finds no errors. The rule is
        /// sent as JSON to api/KpiRules; on a non-success status the method returns with the dialog
        /// open and the input kept, showing no message. Only a success status leads to Close.
        /// </summary>
        protected async Task OnValidSubmitHandler()
        {
            var response = await http.PostAsJsonAsync("api/KpiRules", PlanRule);
            if (!response.IsSuccessStatusCode) return;
            await Close();
        }

        /// <summary>
        /// Bound to the dialog's OnClose event, so the parent list is reloaded whenever the dialog
        /// closes, whether after a save, a cancel, an overlay click or the close icon.
        /// </summary>
        protected async Task OnCloseHandler()
        {
            await KpiSetupView.RefreshHandler();
        }

        /// <summary>
        /// Requires Dialog to have been captured, which means the component must have rendered at
        /// least once.
        /// </summary>
        public async Task Open()
        {
            await Dialog.ShowAsync();
        }

        /// <summary>
        /// Resets the model before hiding, which discards any unsaved input. Save success, the
        /// Cancel button and a click on the modal overlay all route through here.
        /// </summary>
        public async Task Close()
        {
            PlanRule = new KpiRule();
            await Dialog.HideAsync();
        }

        /// <summary>
        /// Each builder call uses a fixed sequence number that Blazor's diff relies on to match
        /// frames between renders. When adding a field, give the new calls unused numbers that
        /// follow source order, and do not compute them at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            // The dialog starts hidden and is only shown through Open.
            builder.AddAttribute(1, "Visible", false);
            builder.AddAttribute(2, "IsModal", true);
            builder.AddAttribute(3, "ShowCloseIcon", true);
            builder.AddAttribute(4, "Width", "600px");
            builder.AddAttribute(5, "MinHeight", "200px");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogEvents>(7);
                // Clicking the dark overlay outside the dialog acts like Cancel and throws away
                // the entered values.
                dialog.AddAttribute(8, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, Close));
                dialog.AddAttribute(9, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, OnCloseHandler));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogTemplates>(10);
                dialog.AddAttribute(11, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(12, Loc["New Plan"].Value);
                }));
                dialog.AddAttribute(13, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<EditForm>(14);
                    // Close assigns a new PlanRule, so the next render passes a different object
                    // here, and EditForm then builds a fresh EditContext with no leftover
                    // validation messages.
                    content.AddAttribute(15, "Model", PlanRule);
                    content.AddAttribute(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmitHandler));
                    // The EditContext argument is not used; the fields bind directly to PlanRule.
                    content.AddAttribute(17, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        // Turns validation attributes on the model's properties into messages and
                        // gates OnValidSubmit on them.
                        form.OpenComponent<DataAnnotationsValidator>(18);
                        form.CloseComponent();

                        // Plan template
                        form.OpenElement(19, "div");
                        form.AddAttribute(20, "class", "form-group");
                        form.OpenElement(21, "label");
                        form.AddAttribute(22, "class", "e-control-label");
                        form.AddContent(23, Loc["Plan template"].Value);
                        form.CloseElement();
                        form.OpenComponent<SfDropDownList<Guid, KpiTemplate>>(24);
                        form.AddAttribute(25, "DataSource", PlanTemplates);
                        form.AddAttribute(26, "Placeholder", Loc["Select a Plan template"].Value);
                        form.AddAttribute(27, "Value", PlanRule.Template);
                        // Stores only the ID; the rest of the template's data is copied by
                        // SelectTemplateHandler through the OnValueSelect event wired below.
                        form.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<Guid>(this, (Guid value) => { PlanRule.Template = value; }));
                        // The expression names the bound property so EditContext can track it and
                        // ValidationMessage can show its errors.
                        form.AddAttribute(29, "ValueExpression", (Expression<Func<Guid>>)(() => PlanRule.Template));
                        form.AddAttribute(30, "ChildContent", (RenderFragment)(list =>
                        {
                            list.OpenComponent<DropDownListTemplates<KpiTemplate>>(31);
                            list.AddAttribute(32, "ItemTemplate", (RenderFragment<KpiTemplate>)(temp => item =>
                            {
                                item.OpenElement(33, "div");
                                item.AddContent(34, temp.Name);
                                item.CloseElement();
                                item.OpenElement(35, "div");
                                item.AddContent(36, temp.TextTemplate);
                                item.CloseElement();
                            }));
                            // The closed dropdown shows both name and text of the chosen template,
                            // the same as each list item.
                            list.AddAttribute(37, "ValueTemplate", (RenderFragment<KpiTemplate>)(temp => item =>
                            {
                                item.OpenElement(38, "div");
                                item.AddContent(39, temp.Name);
                                item.CloseElement();
                                item.OpenElement(40, "div");
                                item.AddContent(41, temp.TextTemplate);
                                item.CloseElement();
                            }));
                            list.CloseComponent();
                            list.OpenComponent<DropDownListFieldSettings>(42);
                            // These field names are strings and must match KpiTemplate's property
                            // names exactly, since the compiler does not check them; ID here is
                            // the same value SelectTemplateHandler reads.
                            list.AddAttribute(43, "Value", "ID");
                            list.AddAttribute(44, "Text", "Name");
                            list.CloseComponent();
                            list.OpenComponent<DropDownListEvents<Guid, KpiTemplate>>(45);
                            // Selecting an item is what copies the template fields and sets the
                            // Has* flags that reshape the form.
                            list.AddAttribute(46, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<KpiTemplate>>(this, SelectTemplateHandler));
                            list.CloseComponent();
                        }));
                        form.CloseComponent();
                        form.OpenComponent<ValidationMessage<Guid>>(47);
                        form.AddAttribute(48, "For", (Expression<Func<Guid>>)(() => PlanRule.Template));
                        form.CloseComponent();
                        form.CloseElement();

                        // Name
                        form.OpenElement(49, "div");
                        form.AddAttribute(50, "class", "form-group");
                        form.OpenElement(51, "label");
                        form.AddAttribute(52, "class", "e-control-label");
                        form.AddContent(53, Loc["Name"].Value);
                        form.CloseElement();
                        form.OpenComponent<SfTextBox>(54);
                        // Name can't be typed; it is filled only from the chosen template.
                        // ValueChanged is still wired so the binding stays two-way.
                        form.AddAttribute(55, "Readonly", true);
                        form.AddAttribute(56, "Enabled", false);
                        form.AddAttribute(57, "Value", PlanRule.Name);
                        form.AddAttribute(58, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { PlanRule.Name = value; }));
                        form.AddAttribute(59, "ValueExpression", (Expression<Func<string>>)(() => PlanRule.Name));
                        form.CloseComponent();
                        form.OpenComponent<ValidationMessage<string>>(60);
                        form.AddAttribute(61, "For", (Expression<Func<string>>)(() => PlanRule.Name));
                        form.CloseComponent();
                        form.CloseElement();

                        // Relation
                        form.OpenElement(62, "div");
                        // The wrapper div is emitted even when the relation input is hidden, so
                        // the empty group keeps its spacing class.
                        form.AddAttribute(63, "class", "form-group");
                        // The input is rendered only while the chosen template uses a company
                        // relation; otherwise SelectTemplateHandler has already cleared
                        // CompanyRelation.
                        if (HasCompanyRelation)
                        {
                            form.OpenElement(64, "label");
                            form.AddAttribute(65, "class", "e-control-label");
                            form.AddContent(66, Loc["Relation"].Value);
                            form.CloseElement();
                            form.OpenComponent<SfDropDownList<Guid?, Relation>>(67);
                            form.AddAttribute(68, "DataSource", Relations);
                            form.AddAttribute(69, "Placeholder", Loc["Select a relation"].Value);
                            // The clear button lets the value return to null, which the nullable
                            // Guid binding accepts.
                            form.AddAttribute(70, "ShowClearButton", true);
                            form.AddAttribute(71, "Value", PlanRule.CompanyRelation);
                            form.AddAttribute(72, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, (Guid? value) => { PlanRule.CompanyRelation = value; }));
                            form.AddAttribute(73, "ValueExpression", (Expression<Func<Guid?>>)(() => PlanRule.CompanyRelation));
                            form.AddAttribute(74, "ChildContent", (RenderFragment)(list =>
                            {
                                list.OpenComponent<DropDownListTemplates<Relation>>(75);
                                list.AddAttribute(76, "ItemTemplate", (RenderFragment<Relation>)(rel => item =>
                                {
                                    item.OpenElement(77, "div");
                                    item.AddContent(78, rel.Name);
                                    item.CloseElement();
                                }));
                                list.CloseComponent();
                                list.OpenComponent<DropDownListFieldSettings>(79);
                                // Relation is bound through a property spelled Id, unlike the ID
                                // used for templates and roles; the string must match Relation's
                                // property name.
                                list.AddAttribute(80, "Value", "Id");
                                list.AddAttribute(81, "Text", "Name");
                                list.CloseComponent();
                            }));
                            form.CloseComponent();
                        }
                        form.CloseElement();

                        // Category
                        form.OpenElement(82, "div");
                        form.AddAttribute(83, "class", "form-group");
                        // Shown only for templates with an activity category; when hidden, the
                        // value was cleared at template selection.
                        if (HasActivityCategory)
                        {
                            form.OpenElement(84, "label");
                            form.AddAttribute(85, "class", "e-control-label");
                            form.AddContent(86, Loc["Category"].Value);
                            form.CloseElement();
                            form.OpenComponent<SfDropDownList<Guid?, ActivityCategory>>(87);
                            form.AddAttribute(88, "DataSource", ActivityCategories);
                            form.AddAttribute(89, "Placeholder", Loc["Select a category"].Value);
                            form.AddAttribute(90, "ShowClearButton", true);
                            form.AddAttribute(91, "Value", PlanRule.ActivityCategory);
                            form.AddAttribute(92, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, (Guid? value) => { PlanRule.ActivityCategory = value; }));
                            form.AddAttribute(93, "ValueExpression", (Expression<Func<Guid?>>)(() => PlanRule.ActivityCategory));
                            form.AddAttribute(94, "ChildContent", (RenderFragment)(list =>
                            {
                                list.OpenComponent<DropDownListTemplates<ActivityCategory>>(95);
                                list.AddAttribute(96, "ItemTemplate", (RenderFragment<ActivityCategory>)(cat => item =>
                                {
                                    item.OpenElement(97, "div");
                                    item.AddContent(98, cat.Name);
                                    item.CloseElement();
                                }));
                                list.CloseComponent();
                                list.OpenComponent<DropDownListFieldSettings>(99);
                                // The string must match ActivityCategory's property name, here
                                // spelled Id.
                                list.AddAttribute(100, "Value", "Id");
                                list.AddAttribute(101, "Text", "Name");
                                list.CloseComponent();
                            }));
                            form.CloseComponent();
                        }
                        form.CloseElement();

                        // Text
                        form.OpenElement(102, "div");
                        form.AddAttribute(103, "class", "form-group");
                        form.OpenElement(104, "label");
                        form.AddAttribute(105, "class", "e-control-label");
                        form.AddContent(106, Loc["Text"].Value);
                        form.CloseElement();
                        form.OpenComponent<SfTextBox>(107);
                        // Pre-filled from the template's TextTemplate and left editable, with its
                        // own validation message below.
                        form.AddAttribute(108, "Multiline", true);
                        form.AddAttribute(109, "Value", PlanRule.Text);
                        form.AddAttribute(110, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { PlanRule.Text = value; }));
                        form.AddAttribute(111, "ValueExpression", (Expression<Func<string>>)(() => PlanRule.Text));
                        form.CloseComponent();
                        form.OpenComponent<ValidationMessage<string>>(112);
                        form.AddAttribute(113, "For", (Expression<Func<string>>)(() => PlanRule.Text));
                        form.CloseComponent();
                        form.CloseElement();

                        // Goal
                        form.OpenElement(114, "div");
                        form.AddAttribute(115, "class", "form-group");
                        // Goal input appears only for templates with HasGoal; it has no
                        // ValidationMessage, unlike Name and Text.
                        if (HasGoal)
                        {
                            form.OpenElement(116, "label");
                            form.AddAttribute(117, "class", "e-control-label");
                            form.AddContent(118, Loc["Goal"].Value);
                            form.CloseElement();
                            form.OpenComponent<SfNumericTextBox<decimal?>>(119);
                            // N0 displays the number without decimal places.
                            form.AddAttribute(120, "Format", "N0");
                            form.AddAttribute(121, "Value", PlanRule.Goal);
                            form.AddAttribute(122, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, (decimal? value) => { PlanRule.Goal = value; }));
                            form.AddAttribute(123, "ValueExpression", (Expression<Func<decimal?>>)(() => PlanRule.Goal));
                            form.CloseComponent();
                        }
                        form.CloseElement();

                        // Number of days
                        form.OpenElement(124, "div");
                        form.AddAttribute(125, "class", "form-group");
                        // Day-count input appears only for templates with HasNumDays; otherwise
                        // NumDays was reset to null on selection.
                        if (HasNumDays)
                        {
                            form.OpenElement(126, "label");
                            form.AddAttribute(127, "class", "e-control-label");
                            form.AddContent(128, Loc["Number of days"].Value);
                            form.CloseElement();
                            form.OpenComponent<SfNumericTextBox<int?>>(129);
                            form.AddAttribute(130, "Value", PlanRule.NumDays);
                            form.AddAttribute(131, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => { PlanRule.NumDays = value; }));
                            form.AddAttribute(132, "ValueExpression", (Expression<Func<int?>>)(() => PlanRule.NumDays));
                            form.CloseComponent();
                        }
                        form.CloseElement();

                        // Role
                        form.OpenElement(133, "div");
                        form.AddAttribute(134, "class", "form-group");
                        form.OpenElement(135, "label");
                        form.AddAttribute(136, "class", "e-control-label");
                        form.AddContent(137, Loc["Role"].Value);
                        form.CloseElement();
                        // The value type is a nullable int, so the role's ID property must be an
                        // int for the binding to work.
                        form.OpenComponent<SfDropDownList<int?, EmployeeRole>>(138);
                        form.AddAttribute(139, "DataSource", EmployeeRoles);
                        form.AddAttribute(140, "Placeholder", Loc["Select a employee role"].Value);
                        form.AddAttribute(141, "ShowClearButton", true);
                        form.AddAttribute(142, "Value", PlanRule.Profile);
                        form.AddAttribute(143, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => { PlanRule.Profile = value; }));
                        form.AddAttribute(144, "ValueExpression", (Expression<Func<int?>>)(() => PlanRule.Profile));
                        form.AddAttribute(145, "ChildContent", (RenderFragment)(list =>
                        {
                            list.OpenComponent<DropDownListTemplates<EmployeeRole>>(146);
                            list.AddAttribute(147, "ItemTemplate", (RenderFragment<EmployeeRole>)(role => item =>
                            {
                                item.OpenElement(148, "div");
                                item.AddContent(149, role.RoleName);
                                item.CloseElement();
                            }));
                            list.CloseComponent();
                            list.OpenComponent<DropDownListFieldSettings>(150);
                            // Must match EmployeeRole's property names exactly; the list shows
                            // RoleName and stores ID in PlanRule.Profile.
                            list.AddAttribute(151, "Value", "ID");
                            list.AddAttribute(152, "Text", "RoleName");
                            list.CloseComponent();
                        }));
                        form.CloseComponent();
                        form.CloseElement();

                        // Index
                        form.OpenElement(153, "div");
                        form.AddAttribute(154, "class", "form-group");
                        form.OpenElement(155, "label");
                        form.AddAttribute(156, "class", "e-control-label");
                        form.AddContent(157, Loc["Index"].Value);
                        form.CloseElement();
                        // VisibleIndex is optional and free-form; nothing here checks its range or
                        // uniqueness.
                        form.OpenComponent<SfNumericTextBox<int?>>(158);
                        form.AddAttribute(159, "Value", PlanRule.VisibleIndex);
                        form.AddAttribute(160, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => { PlanRule.VisibleIndex = value; }));
                        form.AddAttribute(161, "ValueExpression", (Expression<Func<int?>>)(() => PlanRule.VisibleIndex));
                        form.CloseComponent();
                        form.CloseElement();

                        // Active
                        form.OpenElement(162, "div");
                        form.AddAttribute(163, "class", "form-group");
                        form.OpenElement(164, "label");
                        form.AddAttribute(165, "class", "e-control-label");
                        form.AddContent(166, Loc["Active"].Value);
                        form.CloseElement();
                        form.OpenElement(167, "div");
                        // A nullable bool switch, so Active can stay null if the user never
                        // touches it.
                        form.OpenComponent<SfSwitch<bool?>>(168);
                        form.AddAttribute(169, "OnLabel", Loc["Ja"].Value);
                        form.AddAttribute(170, "OffLabel", Loc["Nej"].Value);
                        form.AddAttribute(171, "Checked", PlanRule.Active);
                        form.AddAttribute(172, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, (bool? value) => { PlanRule.Active = value; }));
                        form.AddAttribute(173, "CheckedExpression", (Expression<Func<bool?>>)(() => PlanRule.Active));
                        form.CloseComponent();
                        form.CloseElement();
                        form.CloseElement();

                        // Buttons
                        form.OpenElement(174, "div");
                        form.AddAttribute(175, "class", "form-group");
                        // A submit input inside the EditForm triggers validation first and reaches
                        // OnValidSubmitHandler only if it passes.
                        form.OpenElement(176, "input");
                        form.AddAttribute(177, "type", "submit");
                        form.AddAttribute(178, "value", Loc["Save"].Value);
                        form.AddAttribute(179, "class", "e-btn e-primary");
                        form.CloseElement();
                        form.OpenElement(180, "input");
                        // Typed as button so it does not submit the form; it just calls Close and
                        // discards the input.
                        form.AddAttribute(181, "type", "button");
                        form.AddAttribute(182, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                        form.AddAttribute(183, "value", Loc["Cancel"].Value);
                        form.AddAttribute(184, "class", "e-btn");
                        form.CloseElement();
                        form.CloseElement();
                    }));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            // Stores the rendered SfDialog so Open and Close can call ShowAsync and HideAsync.
            // Blazor requires this capture to come after the component's attributes and before
            // CloseComponent.
            builder.AddComponentReferenceCapture(185, value => Dialog = (SfDialog)value);
            builder.CloseComponent();
            // A plain style element is not scoped to this component, so these rules apply to every
            // matching element on the page while the dialog is rendered.
            builder.AddMarkupContent(186, "<style>\n    .form-group {\n        margin-bottom: 1em;\n    }\n\n    .e-dlg-content {\n        padding: 24px !important;\n    }\n</style>");
        }
    }
}
