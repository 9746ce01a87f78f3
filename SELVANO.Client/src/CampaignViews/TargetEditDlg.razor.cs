/*
 * Shows a modal dialog for editing or creating one campaign target and sends it to the server. A
 * caller opens it through one of the ShowEditor overloads: the one-argument overload loads an
 * existing target by id, and the two-argument overload starts a blank target tied to a campaign
 * when the id is "new". Both fill lookup caches held in the injected AppData only while they are
 * still null, then make the dialog visible. The render tree is built by hand: an SfDialog wraps an
 * EditForm bound to the campaignTarget field, and BuildFormContent fills it with pickers, combo
 * boxes, a date picker and a text box that write straight into that object. On a valid submit the
 * object is PUT or POSTed, the parent is told through DataChanged, and the dialog hides.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Shared.Models;
using System.Linq.Expressions;
using System.Net.Http.Json;
using BlazorDialog;
using SELVANO.Client.Services; 
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.CampaignViews
{
    public class TargetEditDlg : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private IBlazorDialogService dialogService { get; set; } = default!;
        [Inject] private NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Shared holder for the accept reason, reject reason and status lists, so each list is
        /// fetched only once while it stays non-null.
        /// </summary>
        [Inject] private AppData appData { get; set; }

        [Inject] private HttpClient Http { get; set; }
        

        /// <summary>
        /// The record every input in the form reads from and writes to; ShowEditor replaces it, and
        /// EditForm then gets the new instance as its Model on the next render.
        /// </summary>
        CampaignTarget campaignTarget = new CampaignTarget();
        /// <summary>
        /// Passed as HtmlAttributes to the comments text box so the multiline box renders with four
        /// rows.
        /// </summary>
        Dictionary<string, object> htmlAttribute = new Dictionary<string, object>() { { "rows", "4" } };

        [Parameter]
        public EventCallback DataChanged { get; set; }
        /// <summary>
        /// Drives the SfDialog Visible attribute; ShowEditor sets it, and ValidSubmit, Cancel and
        /// the dialog's own close icon clear it.
        /// </summary>
        private bool IsVisible;
        /// <summary>
        /// Either a target id, sent uppercased in the API path, or the literal "new", which
        /// switches the form to create mode and ValidSubmit to POST.
        /// </summary>
        public string CampaignTargetId { get; set; }

        /// <summary>
        /// Appended after the dialog in BuildRenderTree; the form-group-narrow,
        /// control-label-narrow and row-indent classes used in the form come from here.
        /// </summary>
        private const string FormStyle = "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n\n    .row-indent {\n        padding-left: 15px;\n    }\n\n</style>";


        /// <summary>
        /// Exposes NextCall in local time for the date picker, while the model keeps it in UTC. For
        /// example, with a local offset of UTC+2, a stored 08:00 UTC shows as 10:00, and picking
        /// 10:00 stores 08:00 UTC again.
        /// </summary>
        public DateTime? LocalNextCall
        {
            get
            {
                // DateTime.MinValue counts as no date, so the picker shows empty instead of year
                // 1. ToLocalTime treats a value whose Kind is Unspecified as UTC.
                if (campaignTarget.NextCall != null && campaignTarget.NextCall > DateTime.MinValue)
                {
                    return campaignTarget.NextCall.Value.ToLocalTime();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    // ToUniversalTime treats a value whose Kind is Unspecified as local time,
                    // which matches what the picker hands back.
                    campaignTarget.NextCall = value.Value.ToUniversalTime();
                }
                else
                {
                    campaignTarget.NextCall = null;
                }
            }
        }



        /// <summary>
        /// Opens the editor on an existing target. With "new" it keeps whatever campaignTarget and
        /// CampaignTargetId are already set and only refreshes the caches and shows the dialog.
        /// </summary>
        public async Task ShowEditor(string id)
        {
            if (id != "new")
            {
                CampaignTargetId = id;
                // Replaces the whole model with the server copy, so edits left behind by an
                // earlier Cancel are discarded here.
                campaignTarget = await Http.GetFromJsonAsync<CampaignTarget>("/api/campaigntargets/" + CampaignTargetId.ToUpper());
                // Read in OnAfterRender after the picker exists; the contact of an existing target
                // is kept from expanding.
                DisableContactExpand = true;
            }
            // Each cache is fetched only when null, so data loaded earlier by any component
            // sharing AppData is reused as is.
            if (appData.AcceptReasonCache == null)
                appData.AcceptReasonCache = await Http.GetFromJsonAsync<CampaignAcceptReason[]>("api/campaignacceptreasons");
            if (appData.RejectReasonCache == null)
                appData.RejectReasonCache = await Http.GetFromJsonAsync<CampaignRejectReason[]>("api/campaignrejectreasons");
            if (appData.CampaignTargetStatusCache == null)
                appData.CampaignTargetStatusCache = await Http.GetFromJsonAsync<CampaignTargetStatus[]>("api/campaigntargetStatuses");

            // Visibility is set only after all awaits complete, so the form first renders with the
            // loaded model and lists.
            IsVisible = true;
            StateHasChanged();
        }

        /// <summary>
        /// Filled by the reference capture in BuildFormContent; it stays null until the form has
        /// rendered once, which is why it is used in OnAfterRender and not before.
        /// </summary>
        SELVANO.Client.Pages.Selectors.ContactPick contactPick;
        bool DisableContactExpand;
        /// <summary>
        /// Runs after every render, so DisableExpandButton is called again on each re-render while
        /// DisableContactExpand is true. On the first render with the dialog hidden, contactPick
        /// can still be null and the call is skipped.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            if (contactPick != null && DisableContactExpand)
            {
                contactPick.DisableExpandButton();
            }
        }

        /// <summary>
        /// Create-mode entry point. It takes effect only when id is "new"; any other id just
        /// refreshes two caches and shows the dialog with the current model.
        /// </summary>
        public async Task ShowEditor(string id, string campaignid)
        {
            if (id == "new")
            {
                CampaignTargetId = id;
                // A fresh instance clears every field left over from an earlier edit.
                campaignTarget = new CampaignTarget();
                // The Guid constructor throws FormatException when campaignid is not Guid text, so
                // the dialog would not open.
                campaignTarget.Campaign = new Guid(campaignid);
                // Lets the contact picker expand again after an earlier edit of an existing target
                // had disabled it.
                DisableContactExpand = false;
            }
            // Only the accept and reject lists are checked here; the status combo uses whatever
            // CampaignTargetStatusCache holds at render time.
            if (appData.AcceptReasonCache == null)
                appData.AcceptReasonCache = await Http.GetFromJsonAsync<CampaignAcceptReason[]>("api/campaignacceptreasons");
            if (appData.RejectReasonCache == null)
                appData.RejectReasonCache = await Http.GetFromJsonAsync<CampaignRejectReason[]>("api/campaignrejectreasons");
            IsVisible = true;
            StateHasChanged();
        }
        /// <summary>
        /// PUT when editing, POST when CampaignTargetId is "new". A success body is read as a JSON
        /// string holding a Guid, and Guid.Empty means the server did not add the target because it
        /// duplicates an existing one. A non-success status shows an alert and leaves the dialog
        /// open with the edits, without notifying the parent.
        /// </summary>
        protected async Task ValidSubmit()
        {
            HttpResponseMessage r;
            string s;
            if (CampaignTargetId != "new")
            {
                // The model is sent as JSON in the body, and the id goes in the path in upper
                // case.
                r = await Http.PutAsJsonAsync("/api/campaigntargets/" + CampaignTargetId.ToUpper(), campaignTarget);
                if (!r.IsSuccessStatusCode)
                {
                    await dialogService.ShowDialog<string>("alert-dialog", r.StatusCode.ToString() + ";" + Loc["Alert"]);
                    return;
                }
                // On the edit path the parent is notified before the body is read, so it refreshes
                // even when the duplicate alert follows.
                await DataChanged.InvokeAsync();
                // A body that is not Guid text after the quotes are stripped makes new Guid throw,
                // which ends the method before the dialog hides.
                s = await r.Content.ReadAsStringAsync();
                if (r.IsSuccessStatusCode)
                {
                    // The body is a JSON string such as "\"6f1c...\"". Dropping every double quote
                    // leaves the bare Guid text for the constructor.
                    s = s.Replace("\"", "");
                    if (new Guid(s) == Guid.Empty)
                    {
                        await dialogService.ShowDialog<string>(
                        "alert-dialog",
                        Loc["campaigntargetnotaddednotunique"] + "." + ";" + Loc["Alert"]
                        );
                    }
                }
            }
            else
            {
                // Relative URI, resolved against the HttpClient BaseAddress.
                string requestUri = $"api/campaigntargets";

                r = await Http.PostAsJsonAsync(requestUri, campaignTarget);
                if (!r.IsSuccessStatusCode)
                {
                    await dialogService.ShowDialog<string>("alert-dialog", r.StatusCode.ToString() + ";" + Loc["Alert"]);
                    return;
                }
                s = await r.Content.ReadAsStringAsync();
                if (r.IsSuccessStatusCode)
                {
                    s = s.Replace("\"", "");
                    if (new Guid(s) == Guid.Empty)
                    {
                        await dialogService.ShowDialog<string>(
                        "alert-dialog",
                        Loc["campaigntargetnotaddednotunique"] + "." + ";" + Loc["Alert"]
                        );
                    }
                }
                // On the create path the parent is notified after the duplicate check, including
                // when Guid.Empty reported a duplicate, so the dialog still closes after that
                // alert.
                await DataChanged.InvokeAsync();
            }

            // Hidden only after the request succeeded.
            IsVisible = false;
            StateHasChanged();
        }
        /// <summary>
        /// Hides the dialog without undoing edits. The model object keeps them until a later
        /// ShowEditor replaces it.
        /// </summary>
        private void Cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// Sequence numbers are fixed constants per source position, so Blazor can match frames
        /// between renders. Nested fragments carry on the numbering, and the style markup takes
        /// 221, above every number used inside.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "600px");
            builder.AddAttribute(2, "MinHeight", "200px");
            builder.AddAttribute(3, "AllowDragging", true);
            builder.AddAttribute(4, "IsModal", true);
            builder.AddAttribute(5, "ShowCloseIcon", true);
            // Visible and VisibleChanged together form a two-way binding, so closing through the
            // close icon also clears IsVisible here.
            builder.AddAttribute(6, "Visible", IsVisible);
            builder.AddAttribute(7, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogTemplates>(9);
                dialog.AddAttribute(10, "Header", (RenderFragment)(header => header.AddContent(11, Loc["Target"].Value)));
                dialog.AddAttribute(12, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<EditForm>(13);
                    // Validation runs against this same object the inputs write into, so
                    // DataAnnotations on CampaignTarget decide whether ValidSubmit is reached.
                    content.AddAttribute(14, "Model", campaignTarget);
                    // OnValidSubmit fires only when the DataAnnotationsValidator inside the form
                    // reports no errors; invalid input keeps the dialog open and shows the
                    // messages.
                    content.AddAttribute(15, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
                    // The EditContext passed to the template is not used; every field reaches the
                    // model through the captured campaignTarget.
                    content.AddAttribute(16, "ChildContent", (RenderFragment<EditContext>)(context => form => BuildFormContent(form)));
                    content.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
            // Placed outside the dialog component, so the style block is part of this component's
            // markup whether or not the dialog is visible.
            builder.AddMarkupContent(221, FormStyle);
        }

        /// <summary>
        /// Lays out a bootstrap grid of rows and columns. Each OpenElement must pair with a
        /// CloseElement in order, and every section closes exactly the divs it opened.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder form)
        {
            // Reads the data annotations on the model and feeds the ValidationSummary and the
            // ValidationMessage components added after each input.
            form.OpenComponent<DataAnnotationsValidator>(17);
            form.CloseComponent();
            form.OpenComponent<ValidationSummary>(19);
            form.CloseComponent();
            form.OpenElement(21, "div");
            form.AddAttribute(22, "class", "row");
            form.OpenElement(23, "div");
            form.AddAttribute(24, "class", "col-xl-12 col-lg-12");

            // company and contact
            form.OpenElement(25, "div");
            form.AddAttribute(26, "class", "row");
            form.OpenElement(27, "div");
            form.AddAttribute(28, "class", "col-lg-6");
            form.OpenElement(29, "div");
            form.AddAttribute(30, "class", "form-group form-group-narrow");
            // The company can be chosen only while creating; an existing target shows its company
            // name as plain text.
            if (CampaignTargetId == "new")
            {
                form.OpenComponent<CompanyPick>(31);
                form.AddAttribute(32, "CompanyName", campaignTarget.CompanyNavigation?.Name);
                form.AddAttribute(33, "LabelName", Loc["Company"].Value);
                form.AddAttribute(34, "CompanyId", campaignTarget.Company);
                form.AddAttribute(35, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, value => campaignTarget.Company = value));
                form.CloseComponent();
                // Sequence 37 takes 37 and 38 inside AddValidationMessage, so the else branch
                // starts at 39.
                AddValidationMessage(form, 37, () => campaignTarget.Company);
            }
            else
            {
                // AddLabel uses 39 to 41, which leaves a gap before the div at 43.
                AddLabel(form, 39, "Company");
                form.OpenElement(43, "div");
                form.AddAttribute(44, "class", "row row-indent");
                form.AddContent(45, campaignTarget.CompanyNavigation?.Name);
                form.CloseElement();
            }
            form.CloseElement();
            form.CloseElement();

            form.OpenElement(47, "div");
            form.AddAttribute(48, "class", "col-lg-6");
            form.OpenElement(49, "div");
            form.AddAttribute(50, "class", "form-group form-group-narrow");
            // Rendered in both modes and bound to Contact and Company at once, so a contact choice
            // can also set the company through CompanyIdChanged.
            form.OpenComponent<ContactPick>(51);
            form.AddAttribute(52, "LabelName", Loc["Contact"].Value);
            form.AddAttribute(53, "ContactName", campaignTarget.ContactNavigation?.FullName);
            form.AddAttribute(54, "ContactId", campaignTarget.Contact);
            form.AddAttribute(55, "ContactIdChanged", EventCallback.Factory.Create<Guid?>(this, value => campaignTarget.Contact = value));
            form.AddAttribute(56, "CompanyId", campaignTarget.Company);
            form.AddAttribute(57, "CompanyIdChanged", EventCallback.Factory.Create<Guid?>(this, value => campaignTarget.Company = value));
            // Keeps the live picker instance so OnAfterRender can call DisableExpandButton on it.
            form.AddComponentReferenceCapture(58, component => contactPick = (ContactPick)component);
            form.CloseComponent();
            AddValidationMessage(form, 60, () => campaignTarget.Contact);
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();

            // phoner
            form.OpenElement(63, "div");
            form.AddAttribute(64, "class", "form-group form-group-narrow");
            // Sets ActionOwner, shown under the Phoner label.
            form.OpenComponent<EmployeePick>(65);
            form.AddAttribute(66, "EmployeeFullName", campaignTarget.ActionOwnerNavigation?.FullName);
            form.AddAttribute(67, "LabelName", Loc["Phoner"].Value);
            form.AddAttribute(68, "EmployeeId", campaignTarget.ActionOwner);
            form.AddAttribute(69, "EmployeeIdChanged", EventCallback.Factory.Create<Guid?>(this, value => campaignTarget.ActionOwner = value));
            form.CloseComponent();
            AddValidationMessage(form, 71, () => campaignTarget.ActionOwner);
            form.CloseElement();

            // status
            form.OpenElement(74, "div");
            form.AddAttribute(75, "class", "row");
            form.OpenElement(76, "div");
            form.AddAttribute(77, "class", "col-lg-6");
            form.OpenElement(78, "div");
            form.AddAttribute(79, "class", "form-group form-group-narrow");
            AddLabel(form, 80, "Status");
            // Status is an int key. The list comes from CampaignTargetStatusCache, which can still
            // be null when the dialog opened through the create overload on an empty cache.
            form.OpenComponent<SfComboBox<int?, CampaignTargetStatus>>(84);
            form.AddAttribute(85, "PopupWidth", "300px");
            form.AddAttribute(86, "Autofill", true);
            form.AddAttribute(87, "DataSource", appData.CampaignTargetStatusCache);
            form.AddAttribute(88, "Value", campaignTarget.Status);
            form.AddAttribute(89, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => campaignTarget.Status = value));
            // ValueExpression tells the input which model field it stands for, so validation state
            // and messages attach to campaignTarget.Status.
            form.AddAttribute(90, "ValueExpression", (Expression<Func<int?>>)(() => campaignTarget.Status));
            form.AddAttribute(91, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<ComboBoxFieldSettings>(92);
                // The display field name comes from a helper that appends a language postfix to
                // "Name"; the key field is always "ID".
                fields.AddAttribute(93, "Text", SELVANO.Client.Helpers.Utils.SetLanguagePostfix("Name"));
                fields.AddAttribute(94, "Value", "ID");
                fields.CloseComponent();
            }));
            form.CloseComponent();
            AddValidationMessage(form, 96, () => campaignTarget.Status);
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();

            // next call and recent action
            form.OpenElement(99, "div");
            form.AddAttribute(100, "class", "row");
            form.OpenElement(101, "div");
            form.AddAttribute(102, "class", "col-lg-6");
            form.OpenElement(103, "div");
            form.AddAttribute(104, "class", "form-group form-group-narrow");
            AddLabel(form, 105, "NextCall");
            // Bound through LocalNextCall, not the model field, so the picker works in local time
            // and the model keeps UTC.
            form.OpenComponent<SfDateTimePicker<DateTime?>>(109);
            form.AddAttribute(110, "Value", LocalNextCall);
            form.AddAttribute(111, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => LocalNextCall = value));
            // The expression points at LocalNextCall while the message below is keyed to
            // campaignTarget.NextCall, so the two name different fields.
            form.AddAttribute(112, "ValueExpression", (Expression<Func<DateTime?>>)(() => LocalNextCall));
            form.CloseComponent();
            AddValidationMessage(form, 114, () => campaignTarget.NextCall);
            form.CloseElement();
            form.CloseElement();

            form.OpenElement(117, "div");
            form.AddAttribute(118, "class", "col-lg-6");
            form.OpenElement(119, "div");
            form.AddAttribute(120, "class", "form-group form-group-narrow");
            AddLabel(form, 121, "RecentAction");
            form.OpenElement(125, "div");
            form.AddAttribute(126, "class", "row row-indent");
            // Shown read-only; nothing in this form writes RecentAction.
            form.AddContent(127, campaignTarget.RecentAction);
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();

            // accept and reject reasons
            form.OpenElement(129, "div");
            form.AddAttribute(130, "class", "row");
            form.OpenElement(131, "div");
            form.AddAttribute(132, "class", "col-lg-6");
            form.OpenElement(133, "div");
            form.AddAttribute(134, "class", "form-group form-group-narrow");
            AddLabel(form, 135, "AcceptReason");
            // Accept and reject reasons are Guid keys, listed from the AppData caches with Reason
            // as text and ID as value.
            form.OpenComponent<SfComboBox<Guid?, CampaignAcceptReason>>(139);
            form.AddAttribute(140, "PopupWidth", "300px");
            form.AddAttribute(141, "Autofill", true);
            form.AddAttribute(142, "DataSource", appData.AcceptReasonCache);
            form.AddAttribute(143, "Value", campaignTarget.AcceptReason);
            form.AddAttribute(144, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => campaignTarget.AcceptReason = value));
            form.AddAttribute(145, "ValueExpression", (Expression<Func<Guid?>>)(() => campaignTarget.AcceptReason));
            form.AddAttribute(146, "ChildContent", (RenderFragment)(combo =>
            {
                combo.OpenComponent<ComboBoxFieldSettings>(147);
                combo.AddAttribute(148, "Text", "Reason");
                combo.AddAttribute(149, "Value", "ID");
                combo.CloseComponent();
                combo.OpenComponent<ComboBoxTemplates<CampaignAcceptReason>>(151);
                combo.AddAttribute(152, "ItemTemplate", (RenderFragment<CampaignAcceptReason>)(reason => item =>
                {
                    item.OpenElement(153, "div");
                    item.AddAttribute(154, "class", "name");
                    // The title attribute shows the reason's Description as a hover tooltip on
                    // each list item.
                    item.AddAttribute(155, "title", reason.Description);
                    item.AddContent(156, reason.Reason);
                    item.CloseElement();
                }));
                combo.CloseComponent();
            }));
            form.CloseComponent();
            AddValidationMessage(form, 158, () => campaignTarget.AcceptReason);
            form.CloseElement();
            form.CloseElement();

            form.OpenElement(161, "div");
            form.AddAttribute(162, "class", "col-lg-6");
            form.OpenElement(163, "div");
            form.AddAttribute(164, "class", "form-group form-group-narrow");
            AddLabel(form, 165, "RejectReason");
            // Same layout as the accept reason combo, using RejectReason and its own cache.
            form.OpenComponent<SfComboBox<Guid?, CampaignRejectReason>>(169);
            form.AddAttribute(170, "PopupWidth", "300px");
            form.AddAttribute(171, "Autofill", true);
            form.AddAttribute(172, "DataSource", appData.RejectReasonCache);
            form.AddAttribute(173, "Value", campaignTarget.RejectReason);
            form.AddAttribute(174, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => campaignTarget.RejectReason = value));
            form.AddAttribute(175, "ValueExpression", (Expression<Func<Guid?>>)(() => campaignTarget.RejectReason));
            form.AddAttribute(176, "ChildContent", (RenderFragment)(combo =>
            {
                combo.OpenComponent<ComboBoxFieldSettings>(177);
                combo.AddAttribute(178, "Text", "Reason");
                combo.AddAttribute(179, "Value", "ID");
                combo.CloseComponent();
                combo.OpenComponent<ComboBoxTemplates<CampaignRejectReason>>(181);
                combo.AddAttribute(182, "ItemTemplate", (RenderFragment<CampaignRejectReason>)(reason => item =>
                {
                    item.OpenElement(183, "div");
                    item.AddAttribute(184, "class", "name");
                    item.AddAttribute(185, "title", reason.Description);
                    item.AddContent(186, reason.Reason);
                    item.CloseElement();
                }));
                combo.CloseComponent();
            }));
            form.CloseComponent();
            AddValidationMessage(form, 188, () => campaignTarget.RejectReason);
            form.CloseElement();
            form.CloseElement();
            form.CloseElement();

            // comments
            form.OpenElement(191, "div");
            form.AddAttribute(192, "class", "form-group form-group-narrow");
            form.OpenElement(193, "label");
            form.AddAttribute(194, "for", "name");
            form.AddAttribute(195, "class", "control-label control-label-narrow");
            form.AddContent(196, Loc["Comments"].Value);
            form.CloseElement();
            // Multiline text box for the free-text Comments field; its height comes from
            // htmlAttribute.
            form.OpenComponent<SfTextBox>(198);
            form.AddAttribute(199, "Multiline", true);
            form.AddAttribute(200, "HtmlAttributes", htmlAttribute);
            form.AddAttribute(201, "Value", campaignTarget.Comments);
            form.AddAttribute(202, "ValueChanged", EventCallback.Factory.Create<string>(this, value => campaignTarget.Comments = value));
            form.AddAttribute(203, "ValueExpression", (Expression<Func<string>>)(() => campaignTarget.Comments));
            form.CloseComponent();
            AddValidationMessage(form, 205, () => campaignTarget.Comments);
            form.CloseElement();

            form.CloseElement();
            form.CloseElement();

            // buttons
            form.OpenElement(208, "div");
            form.AddAttribute(209, "class", "form-inline");
            // The submit input triggers EditForm validation, and ValidSubmit runs only when
            // validation passes.
            form.OpenElement(210, "input");
            form.AddAttribute(211, "type", "submit");
            form.AddAttribute(212, "value", Loc["Save"].Value);
            form.AddAttribute(213, "class", "btn btn-success");
            form.CloseElement();
            form.AddMarkupContent(214, " ");
            // Type "button" keeps this input from submitting the form, so Cancel skips validation
            // and saving.
            form.OpenElement(215, "input");
            form.AddAttribute(216, "type", "button");
            form.AddAttribute(217, "value", Loc["Cancel"].Value);
            form.AddAttribute(218, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            form.AddAttribute(219, "class", "btn btn-secondary");
            form.CloseElement();
            form.CloseElement();
        }

        /// <summary>
        /// Renders a localized label for the resource key. It takes sequence, sequence + 1 and
        /// sequence + 2, so callers leave at least three numbers free.
        /// </summary>
        private void AddLabel(RenderTreeBuilder builder, int sequence, string key)
        {
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "class", "control-label control-label-narrow");
            builder.AddContent(sequence + 2, Loc[key].Value);
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a ValidationMessage for the field named by the expression, using sequence and
        /// sequence + 1. The expression has to name the same model field the input's
        /// ValueExpression names, or the message stays empty.
        /// </summary>
        private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(sequence);
            builder.AddAttribute(sequence + 1, "For", field);
            builder.CloseComponent();
        }
    }
}
