/*
 * Builds the markup of a card that shows one company account's details and its invoices, written
 * by hand with RenderTreeBuilder. BuildRenderTree lays out the outer wrappers and, once
 * IsInitialRender is set, hands off to RenderCardBody. RenderCardBody renders a tab strip, a
 * refresh button, the account table and two Syncfusion grids, in that order. Each helper takes a
 * sequence number from its caller and opens a region with it, so its own numbering restarts at 0
 * and the helper can be called many times without clashing. The invoice grid drives the
 * invoice-line grid: a record click sets the line grid's query and switches on its data source.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Syncfusion.Blazor.Grids;

namespace SELVANO.Client.Pages.Frames {
    public partial class BCInfoFrame {
        /// <summary>
        /// Default class for label cells; RenderLabelCell falls back to it when no class is passed,
        /// while the country label passes its own string.
        /// </summary>
        private const string LabelClass = "labelcolumn control-label control-label-narrow";

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "table-responsive pt-0");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "dataTables_wrapper dt-bootstrap5 no-footer");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-md-12");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card mb-3 h-100");
            builder.AddAttribute(11, "style", "min-height:400px;");
            // The card body is left out until IsInitialRender is true. The code-behind sets that
            // flag after awaiting the account lookup in OnInitializedAsync, and again in
            // OnParametersSet. Until then the card is an empty box held at 400px high, and the
            // grids are not built while companyAccount and InvoiceQuery are still unset.
            if (IsInitialRender) {
                RenderCardBody(builder, 12);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The style element is emitted after the card, outside its wrappers. As a plain style
            // element, its rules reach every table, th and td in the document: tables are 800px
            // wide, and label and data cells are 150px and 250px wide.
            builder.AddMarkupContent(13, "<style>\n    table {\n        width: 800px;\n        border-collapse: collapse;\n    }\n\n    th, td {\n        border: 0px solid black;\n        padding: 1px;\n        text-align: left; /* Align text to the left */\n        min-width: 100px;\n    }\n\n    .labelcolumn {\n        width: 150px;\n    }\n\n    .datacolumn {\n        width: 250px;\n    }\n</style>");
        }

        /// <summary>
        /// Renders the tab strip and the customer pane; the sequence argument becomes a region, so
        /// the literals 0 to 42 below only need to rise within this method.
        /// </summary>
        private void RenderCardBody(RenderTreeBuilder builder, int sequence) {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card-body");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-md-12");

            builder.OpenElement(6, "ul");
            builder.AddAttribute(7, "class", "nav nav-tabs");
            builder.AddAttribute(8, "id", "modalTabs");
            builder.AddAttribute(9, "role", "tablist");
            // Only the As Customer tab starts active; RenderTab derives its target from the name,
            // so "as-customer" here must match the as-customer-tab-pane id given to the pane
            // below.
            RenderTab(builder, 10, "as-customer", "As Customer", true);
            RenderTab(builder, 11, "as-supplier", "As Supplier", false);
            RenderTab(builder, 12, "keynumbers", "Keynumbers", false);
            RenderTab(builder, 13, "delivery-address", "Delivery Addresses", false);
            // A final list item holds no button, only a text span with erpsystemname, which stays
            // empty until BCERPInfo has run.
            builder.OpenElement(14, "li");
            builder.AddAttribute(15, "class", "nav-item");
            builder.AddAttribute(16, "role", "presentation");
            builder.OpenElement(17, "span");
            builder.AddContent(18, erpsystemname);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The pane id and aria-labelledby follow the naming that RenderTab builds, so this is
            // the pane the As Customer tab button toggles.
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "m-0 tab-content p-0 pt-2");
            builder.AddAttribute(21, "id", "modalTabContent");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "id", "as-customer-tab-pane");
            builder.AddAttribute(24, "role", "tabpanel");
            builder.AddAttribute(25, "aria-labelledby", "as-customer-tab");
            builder.AddAttribute(26, "tabindex", "0");

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "me-3");
            builder.OpenElement(29, "button");
            builder.AddAttribute(30, "style", "margin-right: -8px;");
            builder.AddAttribute(31, "type", "button");
            builder.AddAttribute(32, "class", "btn btn-outline-secondary btn-sm-768 btn-custom-size");
            // Refresh reloads the account first and then refreshes the invoice grid through its
            // captured reference.
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
            builder.AddMarkupContent(34, "<i class=\"me-2 mdi mdi-refresh\"></i>");
            builder.AddContent(35, Loc["Refresh"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // Content order inside the container: the account table, the invoice grid, then the
            // invoice-line grid, which is filled by clicks on the invoice grid.
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "container");
            RenderInfoTable(builder, 38);
            builder.AddMarkupContent(39, "<br>");
            RenderInvoiceGrid(builder, 40);
            builder.AddMarkupContent(41, "<br>");
            RenderInvoiceLineGrid(builder, 42);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one Bootstrap tab button from a base name. For "as-customer" it gives the id
        /// "as-customer-tab", the data-bs-target "#as-customer-tab-pane" and the aria-controls
        /// "as-customer-tab-pane". The active flag drives both the active class and aria-selected,
        /// so the two always agree. The title is a localizer key, not display text.
        /// </summary>
        private void RenderTab(RenderTreeBuilder builder, int sequence, string name, string title, bool active) {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "nav-item");
            builder.AddAttribute(2, "role", "presentation");
            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "class", active ? "nav-link active w-100" : "nav-link w-100");
            builder.AddAttribute(5, "id", name + "-tab");
            builder.AddAttribute(6, "data-bs-toggle", "tab");
            builder.AddAttribute(7, "data-bs-target", "#" + name + "-tab-pane");
            builder.AddAttribute(8, "type", "button");
            builder.AddAttribute(9, "role", "tab");
            builder.AddAttribute(10, "aria-controls", name + "-tab-pane");
            builder.AddAttribute(11, "aria-selected", active ? "true" : "false");
            builder.OpenElement(12, "span");
            builder.AddContent(13, Loc[title].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Lays out the account as a four-column table of label and value pairs. Every value is
        /// read with ?., so a missing companyAccount gives empty cells rather than an exception.
        /// The two amounts go through FormatDecimal, which turns null into a formatted zero, so
        /// they show zero instead of a blank.
        /// </summary>
        private void RenderInfoTable(RenderTreeBuilder builder, int sequence) {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "table");

            // The first row is built inline rather than through RenderInfoRow because the Land
            // label takes a class other than LabelClass.
            builder.OpenElement(1, "tr");
            RenderLabelCell(builder, 2, "Debitornummer");
            RenderDataCell(builder, 3, companyAccount?.DebtorNumber);
            RenderLabelCell(builder, 4, "Land", "labelcolumn columncontrol-label control-label-narrow");
            RenderDataCell(builder, 5, companyAccount?.Country);
            builder.CloseElement();

            RenderInfoRow(builder, 6, "CVR", companyAccount?.VAT, "Balance", FormatDecimal(companyAccount?.Balance, "N2"));
            RenderInfoRow(builder, 7, "Firma", companyAccount?.CompanyName, "Kreditmaksimum", FormatDecimal(companyAccount?.CreditMaximum, "N2"));
            RenderInfoRow(builder, 8, "Afdeling", companyAccount?.Department, "Valutakode", companyAccount?.CurrencyCode);
            RenderInfoRow(builder, 9, "Gade", companyAccount?.Street1, "EAN", companyAccount?.EAN);
            RenderInfoRow(builder, 10, "Gade2", companyAccount?.Street2, "Betalingsbetingelser Id", companyAccount?.TermsOfPaymentId);
            RenderInfoRow(builder, 11, "Gade3", companyAccount?.Street3, "Debitorgruppe nummer", companyAccount?.DebtorGroupNumber);
            RenderInfoRow(builder, 12, "By", companyAccount?.City, "Prisgruppe nummer", companyAccount?.PriceGroupNumber);
            RenderInfoRow(builder, 13, "Postnummer", companyAccount?.Zip, "Ydernummer", companyAccount?.CINumber);
            RenderInfoRow(builder, 14, "Stat", companyAccount?.State, "Telefon", companyAccount?.Phone);

            // This row leaves its left data cell empty, so the label stands alone above the
            // contact fields in the rows that follow.
            builder.OpenElement(15, "tr");
            RenderLabelCell(builder, 16, "Faktureringskontakt");
            builder.AddMarkupContent(17, "<td></td>");
            RenderLabelCell(builder, 18, "Landenavn");
            RenderDataCell(builder, 19, companyAccount?.CountryName);
            builder.CloseElement();

            // IsOpen is passed as object, so AddContent writes its text form rather than rendering
            // a check box.
            RenderInfoRow(builder, 20, "E-mail-adresse", companyAccount?.ContactEmail, "Åben", companyAccount?.IsOpen);
            RenderInfoRow(builder, 21, "Firma", companyAccount?.CompanyName, "Faktura e-mail", companyAccount?.InvoiceEMail);
            RenderInfoRow(builder, 22, "Person", companyAccount?.ContactName, "Vores reference", companyAccount?.OurReference);

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes one table row holding two label and value pairs, left and right, each through the
        /// cell helpers below.
        /// </summary>
        private void RenderInfoRow(RenderTreeBuilder builder, int sequence, string label, object value, string otherLabel, object otherValue) {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            RenderLabelCell(builder, 1, label);
            RenderDataCell(builder, 2, value);
            RenderLabelCell(builder, 3, otherLabel);
            RenderDataCell(builder, 4, otherValue);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Puts a localized label in its own td. The text passed in is the lookup key into Loc, so
        /// every caption given by the callers is a key.
        /// </summary>
        private void RenderLabelCell(RenderTreeBuilder builder, int sequence, string label, string cssClass = LabelClass) {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.OpenElement(1, "label");
            builder.AddAttribute(2, "class", cssClass);
            builder.AddContent(3, Loc[label].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes the value as the text content of a datacolumn cell; a null value leaves the cell
        /// empty.
        /// </summary>
        private void RenderDataCell(RenderTreeBuilder builder, int sequence, object value) {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "class", "datacolumn");
            builder.AddContent(2, value);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds the invoice grid, whose rows come from an OData v4 endpoint through
        /// SfDataManager. The rows are narrowed by InvoiceQuery, which BCERPInfo sets to carry the
        /// account's DebtorNumber. The grid pages 10 rows at a time, starts sorted by InvoiceDate
        /// descending, and sends row clicks to InvoiceRecordClickHandler to load that invoice's
        /// lines.
        /// </summary>
        private void RenderInvoiceGrid(RenderTreeBuilder builder, int sequence) {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfGrid<BCInvoice>>(0);
            builder.AddAttribute(1, "ID", "GridPricePick");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(5, "AllowSorting", true);
            builder.AddAttribute(6, "AllowFiltering", true);
            // Query is read when this is rendered, so a new InvoiceQuery object from BCERPInfo
            // takes effect on the next render.
            builder.AddAttribute(7, "Query", InvoiceQuery);
            // Sequence numbers start again at 0 inside each RenderFragment lambda because each one
            // writes its own list of child frames.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(grid => {
                if (IsInitialRender) {
                    grid.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(0);
                    grid.AddAttribute(1, "Url", GetInvoiceData());
                    grid.AddAttribute(2, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }
                grid.OpenComponent<GridPageSettings>(3);
                grid.AddAttribute(4, "PageSize", 10);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<BCInvoice>>(5);
                grid.AddAttribute(6, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<BCInvoice>>(this, InvoiceRecordClickHandler));
                grid.CloseComponent();

                // Sorting needs nested fragments: GridSortSettings holds GridSortColumns, which
                // holds the single GridSortColumn.
                grid.OpenComponent<GridSortSettings>(7);
                grid.AddAttribute(8, "ChildContent", (RenderFragment)(sortSettings => {
                    sortSettings.OpenComponent<GridSortColumns>(0);
                    sortSettings.AddAttribute(1, "ChildContent", (RenderFragment)(sortColumns => {
                        sortColumns.OpenComponent<GridSortColumn>(0);
                        sortColumns.AddAttribute(1, "Field", "InvoiceDate");
                        sortColumns.AddAttribute(2, "Direction", SortDirection.Descending);
                        sortColumns.CloseComponent();
                    }));
                    sortSettings.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(9);
                // Filters are applied when the user presses Enter, and they compare
                // case-sensitively.
                grid.AddAttribute(10, "Mode", FilterBarMode.OnEnter);
                grid.AddAttribute(11, "ImmediateModeDelay", 300);
                grid.AddAttribute(12, "EnableCaseSensitivity", true);
                grid.AddAttribute(13, "ChildContent", (RenderFragment)(filterSettings => {
                    filterSettings.OpenComponent<GridFilterColumns>(0);
                    filterSettings.CloseComponent();
                }));
                grid.CloseComponent();

                // Number is the primary key and keeps default filtering, while the typed columns
                // added through RenderColumn have filtering turned off.
                grid.OpenComponent<GridColumns>(14);
                grid.AddAttribute(15, "ChildContent", (RenderFragment)(columns => {
                    columns.OpenComponent<GridColumn>(0);
                    columns.AddAttribute(1, "Field", "Number");
                    columns.AddAttribute(2, "HeaderText", Loc["Invoicenumber"].Value);
                    columns.AddAttribute(3, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(4, "Width", "80");
                    columns.AddAttribute(5, "IsPrimaryKey", true);
                    columns.AddAttribute(6, "Visible", true);
                    columns.CloseComponent();
                    RenderColumn(columns, 7, "TextLine1", "Tekst1", TextAlign.Left, "150");
                    RenderColumn(columns, 8, "InvoiceDate", "InvoiceDate", TextAlign.Center, "100", ColumnType.DateOnly, "d");
                    RenderColumn(columns, 9, "DueDate", "DueDate", TextAlign.Center, "100", ColumnType.DateOnly, "d");
                    RenderColumn(columns, 10, "Currency", "Currency", TextAlign.Left, "40");
                    RenderColumn(columns, 11, "NetAmount", "NetAmount", TextAlign.Right, "100", ColumnType.Decimal, "N2");
                    RenderColumn(columns, 12, "VatAmount", "VatAmount", TextAlign.Right, "100", ColumnType.Decimal, "N2");
                    RenderColumn(columns, 13, "GrossAmount", "GrossAmount", TextAlign.Right, "100", ColumnType.Decimal, "N2");
                    RenderColumn(columns, 14, "Remainder", "Remainder", TextAlign.Right, "100", ColumnType.Decimal, "N2");
                }));
                grid.CloseComponent();
            }));
            // The captured instance lets Refresh call GridBCInvoice.Refresh after reloading the
            // account.
            builder.AddComponentReferenceCapture(9, value => GridBCInvoice = (SfGrid<BCInvoice>)value);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds the invoice-line grid. Its SfDataManager is added only once a click on an invoice
        /// sets IsInvoiceReady, so before that the grid has no data source. After the click,
        /// InvoiceLineQuery carries the clicked InvoiceNumber. Sorting is off and the key column is
        /// hidden.
        /// </summary>
        private void RenderInvoiceLineGrid(RenderTreeBuilder builder, int sequence) {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfGrid<BCInvoiceLine>>(0);
            builder.AddAttribute(1, "ID", "GridPricePick");
            builder.AddAttribute(2, "AllowResizing", true);
            builder.AddAttribute(3, "AllowPaging", true);
            builder.AddAttribute(4, "ClipMode", ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(5, "AllowSorting", false);
            builder.AddAttribute(6, "AllowFiltering", true);
            builder.AddAttribute(7, "Query", InvoiceLineQuery);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(grid => {
                if (IsInvoiceReady) {
                    grid.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(0);
                    grid.AddAttribute(1, "Url", GetInvoiceLineData());
                    grid.AddAttribute(2, "Adaptor", Syncfusion.Blazor.Adaptors.ODataV4Adaptor);
                    grid.CloseComponent();
                }
                grid.OpenComponent<GridPageSettings>(3);
                grid.AddAttribute(4, "PageSize", 10);
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(5);
                grid.AddAttribute(6, "Mode", FilterBarMode.OnEnter);
                grid.AddAttribute(7, "ImmediateModeDelay", 300);
                grid.AddAttribute(8, "EnableCaseSensitivity", true);
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(9);
                grid.AddAttribute(10, "ChildContent", (RenderFragment)(columns => {
                    columns.OpenComponent<GridColumn>(0);
                    columns.AddAttribute(1, "Field", "InvoiceNumber");
                    columns.AddAttribute(2, "HeaderText", Loc["Nummer"].Value);
                    columns.AddAttribute(3, "TextAlign", TextAlign.Left);
                    columns.AddAttribute(4, "Width", "20");
                    columns.AddAttribute(5, "IsPrimaryKey", true);
                    columns.AddAttribute(6, "Visible", false);
                    columns.CloseComponent();
                    RenderColumn(columns, 7, "ProductNumber", "ProductNumber", TextAlign.Left, "150");
                    RenderColumn(columns, 8, "Product", "Product", TextAlign.Left, "200");
                    RenderColumn(columns, 9, "Description", "Description", TextAlign.Left, "300");
                    RenderColumn(columns, 10, "Quantity", "Quantity", TextAlign.Right, "100", ColumnType.Decimal, "N2");
                    RenderColumn(columns, 11, "UnitName", "Unit", TextAlign.Left, "100", ColumnType.String, "d");
                    RenderColumn(columns, 12, "TotalNetAmount", "TotalNetAmount", TextAlign.Right, "100", ColumnType.Decimal, "N2");
                    // The template divides DiscountAsPercent by 100 before P0 formatting, because
                    // P0 multiplies by 100: a stored 15 becomes 0.15 and shows as 15 percent. A
                    // null discount passes the != 0 test, but GetValueOrDefault turns it into 0,
                    // so it shows as 0 percent.
                    RenderColumn(columns, 13, "DiscountAsPercent", "Discount", TextAlign.Right, "100", ColumnType.Decimal, "P0", context => cell => {
                        int n = 100;
                        var line = context as BCInvoiceLine;
                        decimal discount = 0;
                        if (line.DiscountAsPercent != 0)
                        {
                            discount = line.DiscountAsPercent.GetValueOrDefault() / n;
                        }
                        cell.AddContent(0, $"{discount:P0}");
                    });
                    // Null dates and DateTime.MinValue render as an empty cell. Any other date is
                    // written as day-month-year with dashes, which replaces the column's "d"
                    // format in the cell.
                    RenderColumn(columns, 14, "DeliveryDate", "DeliveryDate", TextAlign.Center, "100", ColumnType.DateOnly, "d", context => cell => {
                        var line = context as BCInvoiceLine;
                        cell.AddContent(0, line.DeliveryDate.HasValue && line.DeliveryDate != DateTime.MinValue ? line.DeliveryDate.Value.ToString("dd-MM-yyyy") : "");
                    });
                }));
                grid.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(9, value => GridBCInvoiceLines = (SfGrid<BCInvoiceLine>)value);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds one GridColumn with a localized header. Type, Format and AllowFiltering=false are
        /// set together, and only when a type is given, so typed columns lose filtering and a
        /// format is dropped for untyped ones. The skipped sequence numbers are allowed because
        /// only their rising order matters. The optional template receives the row as object and
        /// replaces the default cell content.
        /// </summary>
        private void RenderColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, TextAlign textAlign, string width, ColumnType? type = null, string format = null, RenderFragment<object> template = null) {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", Loc[headerText].Value);
            builder.AddAttribute(3, "TextAlign", textAlign);
            if (type.HasValue) {
                builder.AddAttribute(4, "Type", type.Value);
                builder.AddAttribute(5, "Format", format);
                builder.AddAttribute(6, "AllowFiltering", false);
            }
            builder.AddAttribute(7, "Width", width);
            if (template != null) {
                builder.AddAttribute(8, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
