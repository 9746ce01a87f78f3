/*
 * Drives a modal editor for a single opportunity line. ShowEditor either loads the line by id or
 * builds a new one from the opportunity's currency, price list and default tax, loads the product
 * custom fields, and opens the modal. Picking a row in the price grid fills in the product, prices
 * and tax, and fetches the product's extra values. The field change handlers then keep quantity,
 * unit price, discount, discount percent, net, tax and gross consistent, all measured against
 * UnitPriceOrigin. ValidSubmit and deleteOpportunityLine write to the API, raise DataChanged and
 * close the modal through the ModalDisplay and ModalClass pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.SplitButtons;
namespace SELVANO.Client.Pages.Editors.OpportunityViews;

public partial class OpportunityLineEdit
{
    private bool IsVisible;
    /// <summary>
    /// The line being edited. Every change handler mutates it in place, and ValidSubmit sends it
    /// exactly as it stands.
    /// </summary>
    private OpportunityLine opportunityLine = new OpportunityLine();
    private bool IsInitialRender;
    [Parameter] public EventCallback DataChanged { get; set; }
    [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] private SfDialogService dialogService { get; set; }
    /// <summary>
    /// Holds "new" for an unsaved line and the line id otherwise. ValidSubmit reads it to choose
    /// between POST and PUT.
    /// </summary>
    public string OpportunityLineId { get; set; }
    [Inject] private NavigationManager navigationManager { get; set; }
    [Inject] private AppData appData { get; set; }
    [Inject] private HttpClient Http { get; set; }
    private SfGrid<Price> GridPricePick;
    /// <summary>
    /// Parameters for the price grid, with PricelistId always set and SearchText set only after a
    /// search. ShowEditor and SetGridQuery replace it.
    /// </summary>
    private Query PriceQuery;
    private SfTab tabs;

    private bool EnableCostBase = false;
    /// <summary>
    /// Margin as a whole percent of the unit price, taken from GetEarnPercent.
    /// </summary>
    private int Earnpercent = 0;
    /// <summary>
    /// Cost base times quantity. It is null when either operand is null.
    /// </summary>
    private decimal? TotalCost;
    private bool IsLoadingSave;
    
    private bool ProductInfoIsVisible { get; set; }
    /// <summary>
    /// Only custom fields whose FieldPlacement is "Produkt". ShowEditor fills it, and
    /// EditProductInfo maps values against it.
    /// </summary>
    private List<CustomFields> ProductCustomFields { get; set; }
    /// <summary>
    /// Product extra values fetched when a price row is picked. They are serialized into the line's
    /// ProductUdefInfo.
    /// </summary>
    private ProductUdef ProductUdefInfo;
    /// <summary>
    /// Holds the deserialized ProductUdefInfo between EditProductInfo and productinfosave.
    /// </summary>
    private ProductUdef productUdefValues { get; set; }
    private List<Field> productCustomFieldsWithValues { get; set; }
    private Field fields { get; set; }

    /// <summary>
    /// The id "new" builds a line with defaults, and any other id loads the stored line. Both paths
    /// then compute margin and total cost, set the price query and load custom fields before the
    /// modal opens.
    /// </summary>
    public async Task ShowEditor(string lineid, Opportunity opportunity)
    {
        // if not new, get the opportunity line from db
        if (lineid != "new")
        {
            OpportunityLineId = lineid; //return the opportunitylinid to calling component
            // The id is upper-cased before it goes into the request path.
            opportunityLine = await Http.GetFromJsonAsync<OpportunityLine>("/api/opportunitylines/" + OpportunityLineId.ToUpper());
        }
        else
        {
            OpportunityLineId = lineid;
            opportunityLine = new OpportunityLine();
            opportunityLine.Opportunity = opportunity.ID;
            opportunityLine.Quantity = 1;
            opportunityLine.Lost = false; // Initialize as not lost by default
            opportunityLine.Currency = opportunity.Currency;
            opportunityLine.Pricelist = opportunity.Pricelist;
            opportunityLine.UnitPrice = 0;
            opportunityLine.CostBase = 0;
            opportunityLine.TaxPercent = appData.SettingsGlobalCache.DefaultTaxPercent;
            opportunityLine.Discount = 0;
            opportunityLine.DiscountBase = 0;
            opportunityLine.DiscountAsPercent = 0;
            opportunityLine.Alternative = 0;
            // The server supplies the next rank for this opportunity, so the new line sorts after
            // the existing ones.
            opportunityLine.Rankorder = await Http.GetFromJsonAsync<int>($"/api/opportunitylines/getnextrank/{opportunity.ID}");
        }
        EnableCostBase = true;
        // Null cost and price become 0 before the .Value reads below, which would throw on null.
        if (opportunityLine.CostBase == null) opportunityLine.CostBase = 0;
        if (opportunityLine.UnitPrice == null) opportunityLine.UnitPrice = 0;
        // For example, a unit price of 100 and a cost of 60 give an earn percent of 40.
        Earnpercent = GetEarnPercent(opportunityLine.UnitPrice.Value, opportunityLine.CostBase.Value);
        TotalCost = opportunityLine.CostBase * opportunityLine.Quantity;
        PriceQuery = new Query()
            .AddParams("PricelistId", opportunityLine.Pricelist);

        ProductUdef produdef = new ProductUdef();
        productCustomFieldsWithValues = new List<Field>();
        
        try
        {
            // Only NullReferenceException is caught here. An HTTP or JSON failure propagates out
            // of ShowEditor before the modal opens.
            CustomFields[] fieldArray = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
            if (fieldArray != null)
                ProductCustomFields = fieldArray.Where(field => field.FieldPlacement == "Produkt").ToList();
        }
        catch(NullReferenceException nu)
        {
            Console.WriteLine(nu.Message);
        }
        // The modal opens only after the line, the query and the fields are ready.
        await OpenModal();
        StateHasChanged();
    }

    /// <summary>
    /// Search text for the price grid. SearchInput turns it into the grid's SearchText parameter.
    /// </summary>
    private string pricesearchValue { get; set; }
    private void SearchInput()
    {
        Console.WriteLine("Search value entered: " + pricesearchValue);
        SetGridQuery();
    }
    void SetGridQuery()
    {
        // The query is rebuilt with the line's price list, as ShowEditor builds it, and SearchText
        // is added only for a non-empty search text.
        Query query = new Query().AddParams("PricelistId", opportunityLine.Pricelist);
        if (pricesearchValue != null && pricesearchValue != "")
            query = query.AddParams("SearchText", Uri.EscapeDataString(pricesearchValue));

        PriceQuery = query;

        // The grid reference is null until the grid has rendered. Refresh makes the grid fetch
        // again with the new PriceQuery.
        if (GridPricePick != null)
            GridPricePick.Refresh();
    }
    [Inject]
    public IJSRuntime JsRuntime { get; set; }

    /// <summary>
    /// Returns the margin as a percent of the price. A zero cost gives 100 even when the price is
    /// 0. A zero price with a non-zero cost gives 0. For example, price 80 and cost 100 give (−20 /
    /// 80) × 100 = −25. decimal.Round with 0 decimals rounds midpoints to even.
    /// </summary>
    public int GetEarnPercent(decimal Price, decimal Cost)
    {
        decimal percent = 0;
        if (Cost == 0)
        {
            percent = 100;
        }
        else
        {
            if (Price != 0)
                percent = decimal.Round(((Price - Cost) / Price) * 100, 0);
            else
                percent = 0;
        }
        
        return int.Parse(percent.ToString());
    }

    /// <summary>
    /// A missing value counts as 0. The margin uses the newly entered cost, not the line's stored
    /// cost.
    /// </summary>
    public void OnChangeCostBase(ChangeEventArgs<decimal?> args)
    {
        if (!args.Value.HasValue) args.Value = 0;
        if (opportunityLine.UnitPrice == null) opportunityLine.UnitPrice = 0;
        Earnpercent = GetEarnPercent(opportunityLine.UnitPrice.Value, args.Value.Value);
        
        TotalCost = opportunityLine.CostBase * opportunityLine.Quantity;
    }
    /// <summary>
    /// Replaces an empty cost base with 0 so later .Value reads and products stay defined.
    /// </summary>
    public void OnBlurCostBase()
    {
        if (opportunityLine.CostBase == null) opportunityLine.CostBase = 0;
    }
    
    /// <summary>
    /// Builds the editable list from the line's stored JSON and the product custom fields. Any
    /// failure, such as missing or invalid JSON, is swallowed. The dialog still opens, showing the
    /// list as it was before.
    /// </summary>
    protected async Task EditProductInfo()
    {
        try
        {
            productUdefValues = JsonSerializer.Deserialize<ProductUdef>(opportunityLine.ProductUdefInfo);
            if (productUdefValues != null)
            {
                productCustomFieldsWithValues =  fields.GetUdefValues(productUdefValues, ProductCustomFields);
            }

        }
        catch (System.Exception)
        {

        }
        ProductInfoIsVisible = true;
    }

    /// <summary>
    /// Closes the dialog without writing anything back and calls the JavaScript function activaTab
    /// with "line-tab".
    /// </summary>
    protected async Task productinfocancel()
    {
        ProductInfoIsVisible = false;
        await JsRuntime.InvokeVoidAsync("activaTab", "line-tab");
    }

    /// <summary>
    /// Writes each edited field back onto productUdefValues and then re-serializes it into the
    /// line's ProductUdefInfo.
    /// </summary>
    protected async Task productinfosave()
    {
        ProductInfoIsVisible = false;
        if (productCustomFieldsWithValues.Count > 0)
            foreach (var fielditem in productCustomFieldsWithValues)
            {
                // The property is looked up by the field's UdefFieldType name. A field with no
                // matching property is skipped.
                var prop = productUdefValues.GetType().GetProperty(fielditem.UdefFieldType);
                if (prop != null)
                {
                    // Fields whose type name starts with "Str" get an empty string in place of
                    // null, so the string branch below writes them.
                    if (fielditem.UdefFieldType.StartsWith("Str") && string.IsNullOrEmpty(fielditem.UdefValueString))
                    {
                        fielditem.UdefValueString = "";
                    }
                    // Only the first non-null value is written, checked in the order string, int,
                    // float, date.
                    if (null != fielditem.UdefValueString)
                        prop.SetValue(productUdefValues, fielditem.UdefValueString);
                    else if (null != fielditem.UdefValueInt)
                        prop.SetValue(productUdefValues, fielditem.UdefValueInt);
                    else if (null != fielditem.UdefValueFloat)
                        prop.SetValue(productUdefValues, fielditem.UdefValueFloat);
                    else if (null != fielditem.UdefValueDateTime)
                        prop.SetValue(productUdefValues, fielditem.UdefValueDateTime);
                }
            }
        opportunityLine.ProductUdefInfo = JsonSerializer.Serialize(productUdefValues);
        await JsRuntime.InvokeVoidAsync("activaTab", "line-tab");
    }

    /// <summary>
    /// Finds the first custom list with the given name in appData and returns the Itemname of each
    /// item in its JSON ListValues. An unknown name returns an empty list.
    /// </summary>
    protected List<string> GetUdefListValues(string listname)
    {
        List<string> Result = new List<string>();
        List<CustomListItem> customListItems = new();
        CustomLists customList = new CustomLists();
        customList = appData.CustomLists.FirstOrDefault(u => u.ListName == listname);
        if (customList != null)
        {
            foreach (var item in JsonSerializer.Deserialize<List<CustomListItem>>(customList.ListValues))
            {
                Result.Add(item.Itemname);
            }
        }
        return Result;
    }
    
    /// <summary>
    /// An empty quantity becomes 0, and the discount is cleared. Net, tax, gross, discount and
    /// total cost are then recomputed, and any null operand makes that result null. For example,
    /// quantity 3, unit price 50 and tax 0.25 give net 150, tax 37.5 and price 187.5.
    /// </summary>
    public void OnChangeQuantity(ChangeEventArgs<decimal?> args)
    {
        if (!args.Value.HasValue)
        {
            opportunityLine.Quantity = 0;
            opportunityLine.Discount = 0;
        }
        else
        {
            opportunityLine.Quantity = args.Value;
        }

        opportunityLine.PriceNet = opportunityLine.Quantity * opportunityLine.UnitPrice;
        opportunityLine.Tax = opportunityLine.PriceNet * opportunityLine.TaxPercent;
        opportunityLine.Price = opportunityLine.PriceNet + opportunityLine.Tax;
        // The discount amount comes from the list price, not from the current unit price.
        opportunityLine.Discount = opportunityLine.UnitPriceOrigin * opportunityLine.Quantity * opportunityLine.DiscountAsPercent;
        TotalCost = opportunityLine.CostBase * opportunityLine.Quantity;
    }
    /// <summary>
    /// Replaces an empty quantity with 0 and clears the discount.
    /// </summary>
    public void OnBlurQuantity()
    {
        if (!opportunityLine.Quantity.HasValue)
        {
            opportunityLine.Quantity = 0;
            opportunityLine.Discount = 0;
        }
    }
    /// <summary>
    /// When UnitPriceOrigin is unset or 0, the entered price becomes the origin, so the discount
    /// starts at 0. For example, origin 100, new price 80 and quantity 2 give net 160, discount
    /// percent 0.2 and discount 40.
    /// </summary>
    public void OnChangeUnitPrice(ChangeEventArgs<decimal?> args)
    {
        if (!args.Value.HasValue) args.Value = 0;
        if (opportunityLine.UnitPriceOrigin == null || opportunityLine.UnitPriceOrigin == 0) opportunityLine.UnitPriceOrigin = args.Value.Value;
        
        opportunityLine.PriceNet = args.Value * opportunityLine.Quantity;
        // The discount percent is stored as a fraction of the origin, 0.2 for 20 %.
        opportunityLine.DiscountAsPercent = (opportunityLine.UnitPriceOrigin - args.Value) / opportunityLine.UnitPriceOrigin;
        opportunityLine.Discount = opportunityLine.UnitPriceOrigin * opportunityLine.Quantity * opportunityLine.DiscountAsPercent;
        opportunityLine.Tax = opportunityLine.PriceNet * opportunityLine.TaxPercent;
        opportunityLine.Price = opportunityLine.PriceNet + opportunityLine.Tax; 
    }
    
    public void OnBlurUnitPrice()
    {
        if (!opportunityLine.UnitPrice.HasValue)
        {
            opportunityLine.UnitPrice = 0;
        }
    }
    public void OnChangeDiscount(ChangeEventArgs<decimal?> args)
    {
        if (!args.Value.HasValue) args.Value = 0;

        // The entered amount is subtracted from the list price times quantity, and the unit price
        // is then derived back from it. For example, net 200, quantity 2 and discount 20 give net
        // 180 and unit price 90.
        opportunityLine.PriceNet = opportunityLine.UnitPriceOrigin * opportunityLine.Quantity - args.Value;
        // A quantity of 0 keeps the old unit price instead of dividing by zero.
        opportunityLine.UnitPrice = opportunityLine.Quantity == 0 ? opportunityLine.UnitPrice : opportunityLine.PriceNet / opportunityLine.Quantity;
        opportunityLine.DiscountAsPercent = (opportunityLine.UnitPriceOrigin - opportunityLine.UnitPrice) / opportunityLine.UnitPriceOrigin;
        opportunityLine.Tax = opportunityLine.PriceNet * opportunityLine.TaxPercent;
        opportunityLine.Price = opportunityLine.PriceNet + opportunityLine.Tax;        
    }
    
    
    public void OnBlurDiscount()
    {
        if (!opportunityLine.Discount.HasValue)
        {
            opportunityLine.Discount = 0;
        }
    }
    /// <summary>
    /// The control supplies percent units, which are stored as a fraction. The stored value is
    /// replaced only when PreviousValue differs from the entered value times 100. For example,
    /// entering 20 stores 0.2, and with origin 100 and quantity 2 this gives unit price 80,
    /// discount 40 and net 160.
    /// </summary>
    public void OnChangeDiscountAsPercent(ChangeEventArgs<decimal?> args)
    {
        const int DISHUNDRED = 100;
        const int DONE = 1;
        if (!args.Value.HasValue) args.Value = 0;
        var OldPercentValue = args.PreviousValue;
        var NewPercentValue = args.Value * DISHUNDRED;
        if (OldPercentValue != NewPercentValue)
        {
            opportunityLine.DiscountAsPercent = args.Value / DISHUNDRED;
        }
        opportunityLine.UnitPrice = opportunityLine.UnitPriceOrigin * (DONE - opportunityLine.DiscountAsPercent);
        opportunityLine.Discount = opportunityLine.UnitPriceOrigin * opportunityLine.Quantity * opportunityLine.DiscountAsPercent;
        opportunityLine.PriceNet = opportunityLine.UnitPrice * opportunityLine.Quantity;
        opportunityLine.Tax = opportunityLine.PriceNet * opportunityLine.TaxPercent;
        opportunityLine.Price = opportunityLine.PriceNet + opportunityLine.Tax;
    }

    public void OnBlurDiscountAsPercent()
    {
        if (!opportunityLine.DiscountAsPercent.HasValue)
        {
            opportunityLine.DiscountAsPercent = 0;
        }
    }

    /// <summary>
    /// The entered net drives everything else. For example, origin 100, quantity 2 and net 150 give
    /// unit price 75, discount 50 and discount percent 0.25.
    /// </summary>
    public void OnChangePriceNet(ChangeEventArgs<decimal?> args)
    {
        if (!args.Value.HasValue) args.Value = 0;

        // A quantity of 0 leaves the unit price unchanged and avoids division by zero.
        opportunityLine.UnitPrice = opportunityLine.Quantity == 0 ? opportunityLine.UnitPrice : args.Value / opportunityLine.Quantity;
        opportunityLine.Discount = opportunityLine.UnitPriceOrigin * opportunityLine.Quantity - args.Value;
        opportunityLine.DiscountAsPercent = (opportunityLine.UnitPriceOrigin - opportunityLine.UnitPrice) / opportunityLine.UnitPriceOrigin;
        opportunityLine.Tax = args.Value * opportunityLine.TaxPercent;
        opportunityLine.Price = args.Value + opportunityLine.Tax;
    }

    public void OnBlurPriceNet()
    {
        if (!opportunityLine.PriceNet.HasValue)
        {
            opportunityLine.PriceNet = 0;
        }
    }

    /// <summary>
    /// Same percent-to-fraction handling as the discount percent. For example, entering 25 stores
    /// 0.25, so a net of 200 gives tax 50 and price 250.
    /// </summary>
    public void OnTaxPercentChange(ChangeEventArgs<decimal?> args)
    {
        const int DISHUNDRED = 100;
        if (!args.Value.HasValue) args.Value = 0;

        var OldPercentValue = args.PreviousValue;
        var NewPercentValue = args.Value * DISHUNDRED;
        if (OldPercentValue != NewPercentValue)
        {
            opportunityLine.TaxPercent = args.Value / DISHUNDRED;
        }
        opportunityLine.Tax = opportunityLine.PriceNet * opportunityLine.TaxPercent;
        opportunityLine.Price = opportunityLine.PriceNet + opportunityLine.Tax;
        
    }

    public void OnBlurTaxPercent()
    {
        if (opportunityLine.TaxPercent == null) opportunityLine.TaxPercent = 0;
    }
    /// <summary>
    /// Negative values are raised to 0 in the event arguments. ValidSubmit separately clamps the
    /// line's Alternative before saving.
    /// </summary>
    private void OnChangeAlternative(ChangeEventArgs<int> args)
    {
        if (args.Value < 0)
        {
            args.Value = 0;
        }
    }

    /// <summary>
    /// Applies a picked price row to the line. Tax and discounts are reset, and quantity becomes 1.
    /// Origin, unit price and net are all set to the row's Price1, and product, unit, group and
    /// price-list data are copied from the expanded navigations.
    /// </summary>
    public async Task PriceRecordClickHandler(RecordClickEventArgs<Price> args)
    {
        Price row = args.RowData;
        opportunityLine.CostBase = 0;
        opportunityLine.Tax= 0;
        opportunityLine.Discount = 0;
        opportunityLine.TaxPercent = 0;
        opportunityLine.DiscountAsPercent = 0;
        opportunityLine.Quantity = 1;
        opportunityLine.Product = row.Product;
        opportunityLine.ProductNavigation = row.ProductNavigation;
        opportunityLine.Description = row.ProductNavigation.Description;
        opportunityLine.LongDescription = row.ProductNavigation.LongDescription;
        opportunityLine.UnitPriceOrigin = row.Price1;
        opportunityLine.UnitPrice = row.Price1;
        opportunityLine.PriceNet = row.Price1;
        opportunityLine.Currency = row.PricelistNavigation.Currency;
        opportunityLine.Pricelist = row.Pricelist;
        opportunityLine.PricelistNavigation = row.PricelistNavigation;
        opportunityLine.ProductGroup = row.ProductNavigation.ProductGroup;
        opportunityLine.ProductGroupNavigation = row.ProductNavigation.ProductGroupNavigation;
        // A missing product cost base is stored as 0.
        if (row.ProductNavigation == null || row.ProductNavigation.CostBase == null) opportunityLine.CostBase = 0;
        else opportunityLine.CostBase = row.ProductNavigation.CostBase;

        opportunityLine.Unit = row.ProductNavigation.Unit;
        opportunityLine.UnitNavigation = row.ProductNavigation.UnitNavigation;

        // A positive special tax percent on the price row wins. Otherwise the price list's tax
        // percent is used.
        if (row.SpecialTaxPercent == null || row.SpecialTaxPercent <= 0) opportunityLine.TaxPercent = row.PricelistNavigation.TaxPercent;
        else opportunityLine.TaxPercent = row.SpecialTaxPercent;


        if (opportunityLine.TaxPercent != null && opportunityLine.TaxPercent > 0)
            opportunityLine.Tax = opportunityLine.PriceNet * opportunityLine.TaxPercent;
        else opportunityLine.Tax = 0;

        opportunityLine.Price = opportunityLine.PriceNet + opportunityLine.Tax;
        // Any failure or null result is ignored. ProductUdefInfo then keeps whatever it held
        // before, and that value is what gets serialized below.
        try
        {
            ProductUdef prUdef = await Http.GetFromJsonAsync<ProductUdef>($"api/productudef/{row.ProductNavigation.ID}");
            if (prUdef != null)
                ProductUdefInfo = prUdef;
        }
        catch (System.Exception)
        {

        }
        if (ProductUdefInfo != null)
        {
            opportunityLine.ProductUdefInfo = JsonSerializer.Serialize<ProductUdef>(ProductUdefInfo);
        }
        await JsRuntime.InvokeVoidAsync("activaTab", "line-tab");
    }

    /// <summary>
    /// Builds the absolute OData address for the price grid from the HttpClient base address. It
    /// expands the product (with its unit and group) and the price list, which
    /// PriceRecordClickHandler reads from each row.
    /// </summary>
    public string GetOdataPrices()
    {
        return Http.BaseAddress.AbsoluteUri + "odata/odprices/GetPricelistPrices()?$expand=productnavigation($expand=unitnavigation,productgroupnavigation),pricelistnavigation";
    }
    
    protected async Task ValidSubmit()
    {
        // The flag is cleared on every exit path, both on failure and before closing.
        IsLoadingSave = true;
        if(opportunityLine.Alternative < 0)
            opportunityLine.Alternative = 0;
        // The id "new" means POST, and any other id means PUT. DataChanged is raised after either
        // succeeds so the caller can reload.
        if (OpportunityLineId != "new")
        {
            var putResult = await Http.PutAsJsonAsync<OpportunityLine>($"/api/opportunitylines/{opportunityLine.ID}", opportunityLine);
            // On a failed request the modal stays open and DataChanged is not raised.
            if (!putResult.IsSuccessStatusCode) { IsLoadingSave = false; return; }
            await DataChanged.InvokeAsync();
        }
        else
        {
            string url = $"api/opportunitylines";
            var result = await Http.PostAsJsonAsync<OpportunityLine>(url, opportunityLine);
            if (!result.IsSuccessStatusCode) { IsLoadingSave = false; return; }
            await DataChanged.InvokeAsync();
        }
        IsLoadingSave = false;
        await CloseModal();
        StateHasChanged();
    }

    /// <summary>
    /// A line with an empty Guid has never been saved, so nothing happens. Otherwise a confirmation
    /// naming the product identifier is shown. Confirming deletes the line, raises DataChanged and
    /// closes the modal, and declining also closes it.
    /// </summary>
    protected async Task deleteOpportunityLine()
    {
        if (opportunityLine.ID != Guid.Empty)
        {
            if (await dialogService.ConfirmAsync(Loc["Areyousureyouwanttodelete"] + " '" + opportunityLine.ProductNavigation?.Identifier + "'?"))
            {
                await Http.DeleteAsync("/api/opportunitylines/" + opportunityLine.ID.ToString().ToUpper());
                await DataChanged.InvokeAsync();
                await CloseModal();
                StateHasChanged();
            }

            await  CloseModal();
            StateHasChanged();
        }
    }

    async Task cancel()
    {
        await  CloseModal();
        StateHasChanged();
    }


    private string ModalDisplay { get; set; } = "none;";
    private string ModalClass { get; set; } = "";
    /// <summary>
    /// The "show" class is removed first, and after 250 ms the modal is hidden, with each step in
    /// its own render.
    /// </summary>
    public async Task CloseModal()
    {
        ModalClass = "";
        await Task.Delay(250);
        ModalDisplay = "none;";
        StateHasChanged();
    }
    /// <summary>
    /// The modal is first made displayable and rendered, and "show" is added 100 ms later in a
    /// separate render, so the two changes never land in the same render.
    /// </summary>
    public async Task OpenModal()
    {
        ModalDisplay = "block;";
        StateHasChanged();
        await Task.Delay(100);
        ModalClass = "show";
        StateHasChanged();
    }
}
