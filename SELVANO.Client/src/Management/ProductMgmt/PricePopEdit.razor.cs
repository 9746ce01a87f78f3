/*
 * A modal dialog for creating, editing and deleting one price entry of a price list, working
 * against a REST API through HttpClient. A parent holds a reference to the component and calls
 * ShowEditor with either an existing price id or "new". That call loads or builds the Price model,
 * shows the dialog and re-renders. The hand-built render tree wraps an EditForm around that model:
 * a valid submit sends a PUT or a POST, and Delete asks for confirmation before sending a DELETE.
 * PriceId holding "new" is the shared flag that decides which request each action sends, and
 * DataChanged tells the parent to reload after a change.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Popups;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Pages.Selectors;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;

namespace SELVANO.Client.Pages.Management.ProductMgmt
{
    /// <summary>
    /// The attribute names the three roles allowed for this component: Admin, Config and
    /// ProductMgr.
    /// </summary>
    [Authorize(Roles = "Admin,Config,ProductMgr")]
    public class PricePopEdit : ComponentBase
    {

        /// <summary>
        /// Id is either an existing price id or the literal "new". For example, ShowEditor("new",
        /// X) yields a model with a fresh Guid, Product null, Pricelist X and zero quantity, price
        /// and tax. An existing id is fetched from /api/prices/{PricelistId}/{PriceId}.
        /// </summary>
        public async Task ShowEditor(string Id, Guid PricelistId)
        {
            if (Id != "new")
            {
                // PriceId is stored before the fetch. If the fetch fails, PriceId already holds
                // the new id while price still holds the previous model.
                PriceId = Id;
                try
                {
                    // use http call to get price.
                    price = await Http.GetFromJsonAsync<SELVANO.Shared.Models.Price>($"/api/prices/{ PricelistId }/{ PriceId }");

                }
                catch (Exception ex)
                {
                    // Returning here leaves IsVisible untouched, so the dialog does not open after
                    // a failed load.
                    await dialogService.AlertAsync(" Error: " + ex.ToString());
                    return;
                }

            }
            else
            {
                PriceId = Id!;
                // Product starts as null and is filled through ProductPick. Pricelist comes from
                // the argument so the POST carries the owning list.
                price = new SELVANO.Shared.Models.Price()
                {
                    ID = Guid.NewGuid(),
                    Product = null,
                    Pricelist = PricelistId,
                    Quantity = 0,
                    Price1 = 0,
                    SpecialTaxPercent = 0
                };
            }

            IsVisible = true;
            // ShowEditor is called from outside through a component reference rather than from a
            // UI event, so Blazor does not re-render on its own; without this call the dialog
            // would stay hidden.
            StateHasChanged();
        }

        /// <summary>
        /// EditForm calls this only after DataAnnotationsValidator finds no errors. An existing
        /// price is sent with PUT to /api/prices/{PriceId}, without the pricelist segment the GET
        /// uses; a new one goes by POST to the relative path api/prices. On a failed status the
        /// alert shows and the dialog stays open with the edits kept.
        /// </summary>
        protected async Task ValidSubmit()
        {
            Console.WriteLine("Price id = " + PriceId);
            if (PriceId != "new")
            {
                var putResponse = await Http.PutAsJsonAsync<SELVANO.Shared.Models.Price>($"/api/prices/{ PriceId }", price);
                if (!putResponse.IsSuccessStatusCode)
                {
                    await dialogService.AlertAsync("Error on Save !");
                    return;
                }

                // The parent is notified only after a successful status, so its list reloads with
                // the saved data.
                await DataChanged.InvokeAsync();
            }
            else
            {
                // The Guid generated in ShowEditor is sent as the new price's ID. The response
                // body is not read back into the model.
                var responseMessage = await Http.PostAsJsonAsync<SELVANO.Shared.Models.Price>("api/prices", price);
                if (responseMessage.IsSuccessStatusCode == true)
                {
                    await DataChanged.InvokeAsync();
                    IsVisible = false;
                }
                else
                {
                    await dialogService.AlertAsync("Error on Save !");
                    return;
                }
            }
            IsVisible = false;
            // An explicit re-render hides the dialog once IsVisible is false.
            StateHasChanged();
        }

        /// <summary>
        /// Does nothing for a price that has not been saved yet. For a stored price, a confirmation
        /// dialog must return true before anything is sent.
        /// </summary>
        protected async Task deletePrice()
        {
            if (PriceId != "new")
            {
                // Confirm delete of price with MODAL

                if (await dialogService.ConfirmAsync("Are you sure you want to delete the price for '" + price.ProductNavigation.Identifier + "'?") == false)
                {
                    return;
                }

                // The DELETE status code is not inspected, so the parent is told to reload and the
                // dialog closes whatever the server answers.
                await Http.DeleteAsync($"/api/prices/{ PriceId }");
                await DataChanged.InvokeAsync();
                // No StateHasChanged is needed here, because this runs from an onclick
                // EventCallback created with this component as receiver, and Blazor re-renders
                // after such a handler completes.
                IsVisible = false;
            }
        }


        /// <summary>
        /// The parent's handler, invoked after a successful save or after a delete request,
        /// typically to reload its list.
        /// </summary>
        [Parameter]
        public EventCallback DataChanged { get; set; }

        /// <summary>
        /// Bound two-way to SfDialog's Visible property, so closing through the close icon also
        /// resets this flag.
        /// </summary>
        private bool IsVisible;

        /// <summary>
        /// Either "new" or the id of an existing price. Both ValidSubmit and deletePrice branch on
        /// this value.
        /// </summary>
        public string PriceId { get; set; } = null!;

        /// <summary>
        /// The model that the form edits directly. It is replaced on every ShowEditor call, so the
        /// EditForm receives a new Model each time.
        /// </summary>
        private SELVANO.Shared.Models.Price price { get; set; } = null!;

        /// <summary>
        /// Only hides the dialog; nothing is sent to the server. The edited model is discarded at
        /// the next ShowEditor call.
        /// </summary>
        private void cancel()
        {
            IsVisible = false;
            StateHasChanged();
        }

        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; } = null!;

        [Inject]
        private SfDialogService dialogService { get; set; } = null!;

        [Inject]
        private NavigationManager navigationManager { get; set; } = null!;

        [Inject]
        private AppData appData { get; set; } = null!;

        [Inject]
        private HttpClient Http { get; set; } = null!;

        /// <summary>
        /// Sequence numbers are constants tied to each position in the code, so Blazor's diffing
        /// matches the same nodes across renders. Reordering them or making them dynamic would
        /// break that matching.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "Width", "400px");
            builder.AddAttribute(2, "MinHeight", "200px");
            builder.AddAttribute(3, "EnableResize", false);
            builder.AddAttribute(4, "AllowDragging", true);
            builder.AddAttribute(5, "IsModal", true);
            builder.AddAttribute(6, "ShowCloseIcon", true);
            builder.AddAttribute(7, "Visible", IsVisible);
            // Without this callback, a dialog closed by the close icon would leave IsVisible true,
            // and the next render would reopen it.
            builder.AddAttribute(8, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(10);
                dialogBuilder.AddAttribute(11, "Header", (RenderFragment)(headerBuilder =>
                {
                    // The header text comes from the EditPrice resource key.
                    headerBuilder.AddContent(12, Loc["EditPrice"].Value);
                }));
                dialogBuilder.AddAttribute(13, "Content", (RenderFragment)BuildEditForm);
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(104, "\n\n");
            // The style block is emitted after the dialog on every render and defines the narrow
            // form classes used by BuildFormFields.
            builder.AddMarkupContent(105, "<style>\n    .form-group-narrow {\n        margin-bottom: .5rem;\n    }\n\n    .control-label-narrow {\n        margin-bottom: 0;\n        font-size: .750rem;\n    }\n\n    .edit-form-label {\n        padding-top: calc(.25rem + 1px);\n        padding-left: 15px;\n        padding-bottom: calc(.25rem + 1px);\n        font-size: .875rem;\n        line-height: 1.5;\n        font-weight: 700 !important;\n    }\n\n</style>");
        }

        private void BuildEditForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(14);
            // The form validates and binds against whatever object price references at render
            // time.
            builder.AddAttribute(15, "Model", price);
            builder.AddAttribute(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ValidSubmit));
            // The EditContext argument is ignored. The lambda returns BuildFormFields as the
            // RenderFragment for the form body.
            builder.AddAttribute(17, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
            builder.CloseComponent();
        }

        private void BuildFormFields(RenderTreeBuilder builder)
        {
            // The validator checks the data-annotation attributes on Price, and the summary lists
            // every failing message.
            builder.OpenComponent<DataAnnotationsValidator>(18);
            builder.CloseComponent();
            builder.AddMarkupContent(19, "\n                ");
            builder.OpenComponent<ValidationSummary>(20);
            builder.CloseComponent();
            builder.AddMarkupContent(21, "\n                ");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "row");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "col-xl-12 col-lg-12");

            // Product
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "form-group form-group-narrow");
            builder.OpenElement(28, "label");
            builder.AddAttribute(29, "class", "control-label control-label-narrow");
            builder.AddContent(30, Loc["Product"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(31, "\n                            ");
            builder.OpenComponent<ProductPick>(32);
            // The null-conditional is needed because a new price has no ProductNavigation. The
            // picker's selection is written back to price.Product through ProductIdChanged.
            builder.AddAttribute(33, "ProductName", price.ProductNavigation?.Identifier);
            builder.AddAttribute(34, "ProductId", price.Product);
            builder.AddAttribute(35, "ProductIdChanged", EventCallback.Factory.Create<Guid?>(this, value => price.Product = value));
            builder.CloseComponent();
            builder.AddMarkupContent(36, "\n                            ");
            builder.OpenComponent<ValidationMessage<Guid?>>(37);
            // The For expression ties this message to the Product field in the form's EditContext.
            builder.AddAttribute(38, "For", (Expression<Func<Guid?>>)(() => price.Product));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(39, "\n                        ");

            // Price
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "form-group form-group-narrow");
            builder.OpenElement(42, "label");
            builder.AddAttribute(43, "class", "control-label control-label-narrow");
            builder.AddContent(44, Loc["Price"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(45, "\n                            ");
            // The Value, ValueChanged and ValueExpression attributes are the hand-written form of
            // @bind-Value. ValueExpression identifies the field so validation messages and CSS
            // state attach to price.Price1.
            builder.OpenComponent<InputNumber<decimal?>>(46);
            builder.AddAttribute(47, "Format", "C2");
            builder.AddAttribute(48, "Value", price.Price1);
            builder.AddAttribute(49, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => price.Price1 = value));
            builder.AddAttribute(50, "ValueExpression", (Expression<Func<decimal?>>)(() => price.Price1));
            builder.CloseComponent();
            builder.AddMarkupContent(51, "\n                            ");
            builder.OpenComponent<ValidationMessage<decimal?>>(52);
            builder.AddAttribute(53, "For", (Expression<Func<decimal?>>)(() => price.Price1));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(54, "\n                        ");

            // Quantity
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "form-group form-group-narrow");
            builder.OpenElement(57, "label");
            builder.AddAttribute(58, "class", "control-label control-label-narrow");
            builder.AddContent(59, Loc["Quantity"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(60, "\n                            ");
            builder.OpenComponent<InputNumber<decimal?>>(61);
            builder.AddAttribute(62, "Format", "F2");
            builder.AddAttribute(63, "Value", price.Quantity);
            // Same binding pattern as the price input, targeting Quantity.
            builder.AddAttribute(64, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => price.Quantity = value));
            builder.AddAttribute(65, "ValueExpression", (Expression<Func<decimal?>>)(() => price.Quantity));
            builder.CloseComponent();
            builder.AddMarkupContent(66, "\n                            ");
            builder.OpenComponent<ValidationMessage<decimal?>>(67);
            builder.AddAttribute(68, "For", (Expression<Func<decimal?>>)(() => price.Quantity));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(69, "\n                        ");

            // Special tax percent
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "form-group form-group-narrow");
            builder.OpenElement(72, "label");
            builder.AddAttribute(73, "class", "control-label control-label-narrow");
            builder.AddContent(74, Loc["SpecialTaxPercent"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(75, "\n                            ");
            builder.OpenComponent<InputNumber<decimal?>>(76);
            builder.AddAttribute(77, "Format", "P2");
            builder.AddAttribute(78, "Value", price.SpecialTaxPercent);
            // Same binding pattern, targeting SpecialTaxPercent.
            builder.AddAttribute(79, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => price.SpecialTaxPercent = value));
            builder.AddAttribute(80, "ValueExpression", (Expression<Func<decimal?>>)(() => price.SpecialTaxPercent));
            builder.CloseComponent();
            builder.AddMarkupContent(81, "\n                            ");
            builder.OpenComponent<ValidationMessage<decimal?>>(82);
            builder.AddAttribute(83, "For", (Expression<Func<decimal?>>)(() => price.SpecialTaxPercent));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(84, "\n                ");

            // Buttons
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "form-inline");
            builder.OpenElement(87, "input");
            // As a submit input inside the EditForm, Save triggers validation and reaches
            // ValidSubmit only if the model is valid.
            builder.AddAttribute(88, "type", "submit");
            builder.AddAttribute(89, "value", Loc["Save"].Value);
            builder.AddAttribute(90, "class", "btn btn-success");
            builder.CloseElement();
            builder.AddMarkupContent(91, "\n                    ");
            builder.OpenElement(92, "input");
            // Delete and Cancel are plain buttons, so clicking them never submits the form or runs
            // validation.
            builder.AddAttribute(93, "type", "button");
            builder.AddAttribute(94, "value", Loc["Delete"].Value);
            // The Task-returning deletePrice is wrapped as an EventCallback, so its awaits
            // complete before the automatic re-render.
            builder.AddAttribute(95, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, deletePrice));
            builder.AddAttribute(96, "class", "btn btn-warning");
            builder.CloseElement();
            builder.AddMarkupContent(97, "\n                    ");
            builder.OpenElement(98, "input");
            builder.AddAttribute(99, "type", "button");
            builder.AddAttribute(100, "value", Loc["Cancel"].Value);
            builder.AddAttribute(101, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
            builder.AddAttribute(102, "class", "btn btn-secondary");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(103, "\n                <br>");
        }


    }
}
