// Stand-in for the CRM server's sales routes (opportunity lines and totals, qualifying questions, quotes, the
// pipeline board, price lists, prices and products) and the command getnextsequence, computed from the store.
using System.Globalization;
using System.Security.Claims;
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    public static class SalesEndpoints
    {
        public static void MapSalesApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();

            Commands.On("getnextsequence", NextSequence);

            // An opportunity saved from its pages: the weighted values follow its value and weight.
            api.MapPut("/opportunities/{id}", async (string id, Opportunity body, CrmStore store) =>
            {
                Opportunity stored = store.Opportunities.Find(Id(id));
                if (stored == null)
                {
                    return Results.NotFound();
                }
                body.ID = stored.ID;
                store.Entry(stored).CurrentValues.SetValues(body);
                stored.wEstimatedValue = stored.EstimatedValue * stored.Weight;
                stored.wEstimatedValueBase = stored.EstimatedValueBase * stored.Weight;
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // Opportunity lines: in rank order, the next rank, moves, bulk insert and the opportunity's totals.
            api.MapGet("/opportunitylines/getlines/{id}", (string id, CrmStore store) =>
                Results.Json(store.OpportunityLines.AsNoTracking().Where(l => l.Opportunity == Id(id)).OrderBy(l => l.Rankorder).ToList()));

            api.MapGet("/opportunitylines/getnextrank/{id}", (string id, CrmStore store) =>
                Results.Json(store.OpportunityLines.Where(l => l.Opportunity == Id(id)).Select(l => l.Rankorder).AsEnumerable().DefaultIfEmpty(0).Max() + 1));

            api.MapGet("/opportunitylines/movelineup/{id}", (string id, CrmStore store) => MoveLine(store, Id(id), -1));
            api.MapGet("/opportunitylines/movelinedown/{id}", (string id, CrmStore store) => MoveLine(store, Id(id), 1));

            api.MapGet("/opportunitylines/calcopportunitylines/{id}", async (string id, CrmStore store) =>
            {
                Opportunity opportunity = store.Opportunities.Find(Id(id));
                if (opportunity == null)
                {
                    return Results.NotFound();
                }
                Totals(store, opportunity);
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // Copied lines arrive with empty ids.
            api.MapPost("/opportunitylines/savelines", async (List<OpportunityLine> lines, CrmStore store) =>
            {
                foreach (OpportunityLine line in lines)
                {
                    AddLine(store, line);
                }
                await store.SaveChangesAsync();
                foreach (Guid opportunity in lines.Select(l => l.Opportunity).Distinct())
                {
                    Totals(store, store.Opportunities.Find(opportunity));
                }
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // The writes of single lines (reads stay with the CRUD routes): the opportunity's totals follow each.
            api.MapPost("/opportunitylines", async (OpportunityLine line, CrmStore store) =>
            {
                if (line.ID != Guid.Empty && store.OpportunityLines.Find(line.ID) != null)
                {
                    return Results.Conflict();
                }
                AddLine(store, line);
                await store.SaveChangesAsync();
                Totals(store, store.Opportunities.Find(line.Opportunity));
                await store.SaveChangesAsync();
                return Results.Json(line);
            });

            api.MapPut("/opportunitylines/{id}", async (string id, OpportunityLine line, CrmStore store) =>
            {
                OpportunityLine stored = store.OpportunityLines.Find(Id(id));
                if (stored == null)
                {
                    return Results.NotFound();
                }
                line.ID = stored.ID;
                store.Entry(stored).CurrentValues.SetValues(line);
                await store.SaveChangesAsync();
                Totals(store, store.Opportunities.Find(stored.Opportunity));
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            api.MapDelete("/opportunitylines/{id}", async (string id, CrmStore store) =>
            {
                OpportunityLine stored = store.OpportunityLines.Find(Id(id));
                if (stored == null)
                {
                    return Results.NotFound();
                }
                store.OpportunityLines.Remove(stored);
                await store.SaveChangesAsync();
                Totals(store, store.Opportunities.Find(stored.Opportunity));
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // Qualifying questions: an opportunity's, and the set-up questions it lacks added to it.
            api.MapGet("/opportunityqqs/getforopportunity/{id}", (string id, CrmStore store) => Results.Json(Questions(store, Id(id))));

            api.MapGet("/opportunityqqs/createandgetforopportunity/{id}", async (string id, CrmStore store) =>
            {
                Guid opportunity = Id(id);
                var asked = store.OpportunityQQs.Where(q => q.Opportunity == opportunity).Select(q => q.Question).ToList();
                foreach (SalesModelQQ question in store.SalesModelQQs.AsEnumerable().Where(q => !asked.Contains(q.Question)))
                {
                    store.OpportunityQQs.Add(new OpportunityQQ
                    {
                        ID = Guid.NewGuid(),
                        Opportunity = opportunity,
                        Question = question.Question,
                        ShowIndex = question.ShowIndex,
                        Checked = false
                    });
                }
                await store.SaveChangesAsync();
                return Results.Json(Questions(store, opportunity));
            });

            // Quotes: the current one (not history) of an opportunity, or an empty quote when it has none.
            api.MapGet("/quotes/byopportunity/{id}", (string id, CrmStore store) =>
            {
                Guid opportunity = Id(id);
                Quote current = store.Quotes.AsNoTracking()
                    .Where(q => q.Opportunity == opportunity && !q.History)
                    .OrderByDescending(q => q.CreateDate)
                    .FirstOrDefault();
                return Results.Json(current ?? new Quote());
            });

            // A new quote becomes the current one and gets a copy of the opportunity's lines.
            api.MapPost("/quotes", async (Quote quote, CrmStore store) =>
            {
                quote.OpportunityNavigation = null;
                quote.OwnerNavigation = null;
                quote.QuoteLines = new HashSet<QuoteLine>();
                if (quote.ID == Guid.Empty)
                {
                    quote.ID = Guid.NewGuid();
                }
                if (store.Quotes.Find(quote.ID) != null)
                {
                    return Results.Conflict();
                }
                quote.History = false;
                MakeCurrent(store, quote);
                store.Quotes.Add(quote);
                foreach (OpportunityLine line in store.OpportunityLines.Where(l => l.Opportunity == quote.Opportunity).OrderBy(l => l.Rankorder).ToList())
                {
                    store.QuoteLines.Add(ToQuoteLine(line, quote.ID));
                }
                await store.SaveChangesAsync();
                return Results.Json(quote.ID.ToString());
            });

            // The quote is closed as an order: frozen.
            api.MapPost("/quotes/quotetoorder/{id}", async (string id, CrmStore store) =>
            {
                Quote quote = store.Quotes.Find(Id(id));
                if (quote == null)
                {
                    return Results.NotFound();
                }
                quote.Frozen = true;
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // The quote becomes the current one: its lines replace the opportunity's, and the totals follow.
            api.MapPost("/quotes/quotetoopportunity/{id}", async (string id, CrmStore store) =>
            {
                Quote quote = store.Quotes.Find(Id(id));
                Opportunity opportunity = quote == null ? null : store.Opportunities.Find(quote.Opportunity);
                if (opportunity == null)
                {
                    return Results.NotFound();
                }
                quote.History = false;
                MakeCurrent(store, quote);
                store.OpportunityLines.RemoveRange(store.OpportunityLines.Where(l => l.Opportunity == opportunity.ID));
                foreach (QuoteLine quoteLine in store.QuoteLines.Where(l => l.Quote == quote.ID).OrderBy(l => l.rankorder).ToList())
                {
                    OpportunityLine line = ToOpportunityLine(quoteLine, opportunity.ID);
                    store.OpportunityLines.Add(line);
                    quoteLine.OpportunityLine = line.ID;
                }
                await store.SaveChangesAsync();
                Totals(store, opportunity);
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // The pipeline board: open opportunities as cards, all or the caller's own; a card moved to
            // another column gives its opportunity that sales stage, the stage's weight and the weighted value.
            api.MapGet("/pipelineitems", (CrmStore store) => Results.Json(Pipeline(store, null)));

            api.MapGet("/pipelineitems/getmine", (ClaimsPrincipal user, CrmStore store) =>
                Results.Json(Pipeline(store, store.FindEmployee(user.Identity?.Name)?.ID ?? Guid.Empty)));

            api.MapPut("/pipelineitems/{id}", async (string id, PipelineItem card, CrmStore store) =>
            {
                Opportunity opportunity = store.Opportunities.Find(Id(id));
                SalesModelStage stage = store.SalesModelStages.Find(Id(card.Status));
                if (opportunity == null || stage == null)
                {
                    return Results.NotFound();
                }
                opportunity.SalesStage = stage.ID;
                opportunity.Weight = stage.Weight ?? opportunity.Weight;
                opportunity.wEstimatedValue = opportunity.EstimatedValue * opportunity.Weight;
                opportunity.wEstimatedValueBase = opportunity.EstimatedValueBase * opportunity.Weight;
                opportunity.ChangedOn = DateTime.UtcNow;
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // Price lists: the default one (active, the base currency's, for no single company), and what
            // still uses one.
            api.MapGet("/pricelists/GetDefaultPricelist", (CrmStore store) =>
            {
                string baseCurrency = store.Currencies.Where(c => c.IsBase).Select(c => c.Currency1).FirstOrDefault();
                Pricelist found = store.Pricelists.AsNoTracking()
                    .Include(p => p.CompanyNavigation).Include(p => p.CurrencyNavigation)
                    .OrderByDescending(p => p.Active)
                    .ThenByDescending(p => p.Company == null)
                    .ThenByDescending(p => p.Currency == baseCurrency)
                    .ThenBy(p => p.Identifier)
                    .FirstOrDefault();
                return Results.Json(found ?? new Pricelist());
            });

            api.MapGet("/pricelists/checkdata/{id}", (string id, CrmStore store) =>
            {
                Guid pricelist = Id(id);
                var uses = new List<string>();
                int prices = store.Prices.Count(p => p.Pricelist == pricelist);
                if (prices > 0)
                {
                    uses.Add("Prices: " + prices);
                }
                int opportunities = store.Opportunities.Count(o => o.Pricelist == pricelist);
                if (opportunities > 0)
                {
                    uses.Add("Opportunities: " + opportunities);
                }
                return Results.Json(uses);
            });

            api.MapDelete("/prices/removeall/{id}", async (string id, CrmStore store) =>
            {
                Guid pricelist = Id(id);
                store.Prices.RemoveRange(store.Prices.Where(p => p.Pricelist == pricelist));
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // Prices of a list from a spreadsheet as the price page exports it (<identifier>, <price>, <quantity>,
            // <specialtax>): a product's price is added or replaced; the answer is "" or what could not be read.
            api.MapPost("/prices/import/{id}", async (string id, FileImport file, CrmStore store) =>
            {
                Guid pricelist = Id(id);
                if (store.Pricelists.Find(pricelist) == null)
                {
                    return Results.Text("The price list is not found.");
                }
                if (!TryReadSheet(file, out var rows, out string error))
                {
                    return Results.Text(error);
                }
                var problems = new List<string>();
                foreach (var (row, cells) in rows)
                {
                    string identifier = cells.GetValueOrDefault("identifier");
                    Product product = store.Products.FirstOrDefault(p => p.Identifier == identifier);
                    if (product == null)
                    {
                        problems.Add($"Row {row}: no product '{identifier}'.");
                        continue;
                    }
                    Price price = store.Prices.FirstOrDefault(p => p.Pricelist == pricelist && p.Product == product.ID);
                    if (price == null)
                    {
                        price = new Price { ID = Guid.NewGuid(), Pricelist = pricelist, Product = product.ID };
                        store.Prices.Add(price);
                    }
                    price.Price1 = Number(cells, "price") ?? price.Price1;
                    price.Quantity = Number(cells, "quantity") ?? price.Quantity;
                    price.SpecialTaxPercent = Number(cells, "specialtax") ?? price.SpecialTaxPercent;
                }
                await store.SaveChangesAsync();
                return Results.Text(string.Join(" ", problems));
            });

            // Products from a spreadsheet as the product page exports it (<identifier>, <description>,
            // <productgroup>, <unit>, <longdescription>, <active>, <crmavailable>, <udef:name>): a product with the
            // identifier is updated, another added with its custom-field row.
            api.MapPost("/Products/ImportProducts", async (FileImport file, CrmStore store) =>
            {
                if (!TryReadSheet(file, out var rows, out string error))
                {
                    return Results.Text(error);
                }
                var fields = store.CustomFields.Where(f => f.FieldPlacement == "Produkt").ToList();
                foreach (var (_, cells) in rows)
                {
                    string identifier = cells.GetValueOrDefault("identifier");
                    if (string.IsNullOrEmpty(identifier))
                    {
                        continue;
                    }
                    Product product = store.Products.FirstOrDefault(p => p.Identifier == identifier);
                    if (product == null)
                    {
                        product = new Product { ID = Guid.NewGuid(), Identifier = identifier, Active = true, CRMAvailable = true };
                        store.Products.Add(product);
                        store.ProductUdefs.Add(new ProductUdef { ProductId = product.ID });
                        await store.SaveChangesAsync();
                    }
                    product.Description = cells.GetValueOrDefault("description") ?? product.Description;
                    product.LongDescription = cells.GetValueOrDefault("longdescription") ?? product.LongDescription;
                    string group = cells.GetValueOrDefault("productgroup");
                    product.ProductGroup = group == null ? product.ProductGroup : store.ProductGroups.FirstOrDefault(g => g.GroupName == group)?.ID;
                    string unit = cells.GetValueOrDefault("unit");
                    product.Unit = unit == null ? product.Unit : store.Units.FirstOrDefault(u => u.Name == unit)?.ID;
                    product.Active = Flag(cells, "active") ?? product.Active;
                    product.CRMAvailable = Flag(cells, "crmavailable") ?? product.CRMAvailable;
                    ProductUdef udef = store.ProductUdefs.Find(product.ID);
                    foreach (CustomFields field in fields)
                    {
                        var property = typeof(ProductUdef).GetProperty(field.FieldType ?? "");
                        if (udef != null && property?.PropertyType == typeof(string) && cells.TryGetValue("udef:" + field.FieldName.ToLowerInvariant(), out string value))
                        {
                            property.SetValue(udef, value);
                        }
                    }
                }
                await store.SaveChangesAsync();
                return Results.Text("");
            });

            // A product is in use when an opportunity or quote line names it.
            api.MapGet("/products/checkuse/{id}", (string id, CrmStore store) =>
            {
                Guid product = Id(id);
                return Results.Json(store.OpportunityLines.Any(l => l.Product == product) || store.QuoteLines.Any(l => l.Product == product));
            });
        }

        /// <summary>
        /// The next number of an area (project, opportunity, quote) in the area's format of SequenceFormat; the
        /// area's counter goes up by one.
        /// </summary>
        private static async Task<string> NextSequence(Command command, CrmStore store, ClaimsPrincipal user)
        {
            string area = (command.Parameters ?? "").Trim().ToLowerInvariant();
            SequenceNumbers counter = store.SequenceNumbers.AsEnumerable().FirstOrDefault(s => string.Equals(s.area, area, StringComparison.OrdinalIgnoreCase));
            if (counter == null)
            {
                counter = new SequenceNumbers { ID = Guid.NewGuid(), area = area, nextid = 1 };
                store.SequenceNumbers.Add(counter);
            }
            SequenceFormat format = store.SequenceFormats.OrderBy(f => f.ID).FirstOrDefault();
            string pattern = area switch
            {
                "project" => format?.ProjectFormat,
                "opportunity" => format?.OpportunityFormat,
                "quote" => format?.QuoteFormat,
                _ => null
            };
            string number = FormatNumber(pattern, counter.nextid);
            counter.nextid++;
            await store.SaveChangesAsync();
            return number;
        }

        /// <summary>
        /// A composite format ("T-{0:0000}") gets the number as its argument; otherwise the last run of zeros is the
        /// number padded to its length ("T00000" gives "T00042"), or the number follows the text when it has none.
        /// </summary>
        internal static string FormatNumber(string pattern, int number)
        {
            if (string.IsNullOrWhiteSpace(pattern))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            if (pattern.Contains('{'))
            {
                return string.Format(CultureInfo.InvariantCulture, pattern, number);
            }
            int end = pattern.LastIndexOf('0') + 1;
            int start = end;
            while (start > 0 && pattern[start - 1] == '0')
            {
                start--;
            }
            string digits = number.ToString(CultureInfo.InvariantCulture).PadLeft(end - start, '0');
            return end == 0 ? pattern + digits : pattern[..start] + digits + pattern[end..];
        }

        /// <summary>
        /// Swaps the line with its neighbour (step -1: the one before, 1: the one after) among its opportunity's
        /// lines in rank order; the ranks are numbered 1, 2, ... afterwards.
        /// </summary>
        private static async Task<IResult> MoveLine(CrmStore store, Guid id, int step)
        {
            OpportunityLine line = store.OpportunityLines.Find(id);
            if (line == null)
            {
                return Results.NotFound();
            }
            var lines = store.OpportunityLines.Where(l => l.Opportunity == line.Opportunity).OrderBy(l => l.Rankorder).ToList();
            int at = lines.IndexOf(line);
            if (at + step >= 0 && at + step < lines.Count)
            {
                lines[at] = lines[at + step];
                lines[at + step] = line;
            }
            for (int i = 0; i < lines.Count; i++)
            {
                lines[i].Rankorder = i + 1;
            }
            await store.SaveChangesAsync();
            return Results.NoContent();
        }

        private static void AddLine(CrmStore store, OpportunityLine line)
        {
            line.OpportunityNavigation = null;
            line.PricelistNavigation = null;
            line.ProductGroupNavigation = null;
            line.ProductNavigation = null;
            line.UnitNavigation = null;
            if (line.ID == Guid.Empty)
            {
                line.ID = Guid.NewGuid();
            }
            store.OpportunityLines.Add(line);
        }

        /// <summary>
        /// The opportunity's values from its lines (alternatives and lost lines left out): estimated value = the
        /// net prices, cost = unit cost x quantity, each turned into the base currency by its currency's rate and
        /// into the opportunity's currency from there; the weighted values = value x Weight; the earning = (value -
        /// cost) / value.
        /// </summary>
        internal static void Totals(CrmStore store, Opportunity opportunity)
        {
            if (opportunity == null)
            {
                return;
            }
            var rates = store.Currencies.AsNoTracking().ToList();
            decimal baseRate = rates.FirstOrDefault(c => c.IsBase)?.Rate ?? 0;
            decimal Rate(string currency)
            {
                decimal rate = rates.FirstOrDefault(c => c.Currency1 == currency)?.Rate ?? 0;
                return rate == 0 || baseRate == 0 ? 1 : rate / baseRate;
            }
            var lines = store.OpportunityLines.AsNoTracking()
                .Where(l => l.Opportunity == opportunity.ID && l.Alternative == 0 && !l.Lost)
                .ToList();
            decimal valueBase = lines.Sum(l => (l.PriceNet ?? 0) * Rate(l.Currency ?? opportunity.Currency));
            decimal costBase = lines.Sum(l => (l.CostBase ?? 0) * (l.Quantity ?? 0));
            decimal own = Rate(opportunity.Currency);
            opportunity.EstimatedValueBase = valueBase;
            opportunity.EstimatedValue = valueBase / own;
            opportunity.wEstimatedValueBase = valueBase * opportunity.Weight;
            opportunity.wEstimatedValue = opportunity.EstimatedValue * opportunity.Weight;
            opportunity.CostValueBase = costBase;
            opportunity.CostValue = costBase / own;
            opportunity.EarningPercent = valueBase == 0 ? null : (valueBase - costBase) / valueBase;
        }

        private static List<OpportunityQQ> Questions(CrmStore store, Guid opportunity)
        {
            return store.OpportunityQQs.AsNoTracking().Where(q => q.Opportunity == opportunity).OrderBy(q => q.ShowIndex).ToList();
        }

        /// <summary>
        /// The opportunity's other quotes become history.
        /// </summary>
        private static void MakeCurrent(CrmStore store, Quote quote)
        {
            foreach (Quote other in store.Quotes.Where(q => q.Opportunity == quote.Opportunity && q.ID != quote.ID))
            {
                other.History = true;
            }
        }

        private static List<PipelineItem> Pipeline(CrmStore store, Guid? kam)
        {
            return store.Opportunities.AsNoTracking()
                .Include(o => o.KAMNavigation).Include(o => o.CompanyNavigation)
                .Where(o => !o.Closed && (kam == null || o.KAM == kam))
                .OrderBy(o => o.CloseDate)
                .AsEnumerable()
                .Select(o => new PipelineItem
                {
                    Id = o.ID.ToString(),
                    Title = o.Name,
                    OwnerID = o.KAM ?? Guid.Empty,
                    OwnerName = o.KAMNavigation?.FullName,
                    Status = o.SalesStage?.ToString() ?? "",
                    CloseDate = o.CloseDate,
                    EstimatedValueBase = o.EstimatedValueBase,
                    EdtimatedValue = o.EstimatedValue,
                    Weight = o.Weight,
                    CompanyName = o.CompanyNavigation?.Name
                })
                .ToList();
        }

        private static QuoteLine ToQuoteLine(OpportunityLine l, Guid quote) => new QuoteLine
        {
            ID = Guid.NewGuid(),
            Quote = quote,
            OpportunityLine = l.ID,
            Product = l.Product,
            Pricelist = l.Pricelist,
            UnitPrice = l.UnitPrice,
            UnitPriceBase = l.UnitPriceBase,
            Quantity = l.Quantity,
            Price = l.Price,
            PriceBase = l.PriceBase,
            Tax = l.Tax,
            TaxBase = l.TaxBase,
            Discount = l.Discount,
            DiscountBase = l.DiscountBase,
            PriceNet = l.PriceNet,
            PriceNetBase = l.PriceNetBase,
            DiscountAsPercent = l.DiscountAsPercent,
            ProductGroup = l.ProductGroup,
            TaxPercent = l.TaxPercent,
            Currency = l.Currency,
            EconLineNumber = l.EconLineNumber,
            rankorder = l.Rankorder,
            alternative = l.Alternative,
            UnitPriceOrigin = l.UnitPriceOrigin,
            UnitPriceOriginBase = l.UnitPriceOriginBase,
            PeriodStart = l.PeriodStart,
            PeriodEnd = l.PeriodEnd,
            Unit = l.Unit,
            Description = l.Description,
            LongDescription = l.LongDescription,
            CostBase = l.CostBase,
            DeliveryDate = l.DeliveryDate,
            Transferred = l.Transferred,
            ProductUdefInfo = l.ProductUdefInfo
        };

        private static OpportunityLine ToOpportunityLine(QuoteLine l, Guid opportunity) => new OpportunityLine
        {
            ID = Guid.NewGuid(),
            Opportunity = opportunity,
            Product = l.Product,
            Pricelist = l.Pricelist,
            UnitPrice = l.UnitPrice,
            UnitPriceBase = l.UnitPriceBase,
            Quantity = l.Quantity,
            Price = l.Price,
            PriceBase = l.PriceBase,
            Tax = l.Tax,
            TaxBase = l.TaxBase,
            Discount = l.Discount,
            DiscountBase = l.DiscountBase,
            PriceNet = l.PriceNet,
            PriceNetBase = l.PriceNetBase,
            DiscountAsPercent = l.DiscountAsPercent,
            ProductGroup = l.ProductGroup,
            TaxPercent = l.TaxPercent,
            Currency = l.Currency,
            EconLineNumber = l.EconLineNumber,
            Rankorder = l.rankorder,
            Alternative = l.alternative,
            UnitPriceOrigin = l.UnitPriceOrigin,
            UnitPriceOriginBase = l.UnitPriceOriginBase,
            PeriodStart = l.PeriodStart,
            PeriodEnd = l.PeriodEnd,
            Unit = l.Unit,
            Description = l.Description,
            LongDescription = l.LongDescription,
            CostBase = l.CostBase,
            DeliveryDate = l.DeliveryDate,
            Transferred = l.Transferred,
            ProductUdefInfo = l.ProductUdefInfo
        };

        /// <summary>
        /// The first sheet of an xlsx file: its rows after the header row, by row number, each as the header's tag
        /// (e.g. "&lt;price&gt;" as "price", in lower case) and the cell's text.
        /// </summary>
        private static bool TryReadSheet(FileImport file, out List<(int Row, Dictionary<string, string> Cells)> rows, out string error)
        {
            rows = new List<(int, Dictionary<string, string>)>();
            error = null;
            if (file?.Input == null || file.Input.Length == 0)
            {
                error = "No file was received.";
                return false;
            }
            try
            {
                using var book = new XLWorkbook(new MemoryStream(file.Input));
                IXLRange used = book.Worksheets.First().RangeUsed();
                if (used == null)
                {
                    return true;
                }
                var headers = used.FirstRow().Cells().Select(c => c.GetString().Trim().Trim('<', '>').ToLowerInvariant()).ToList();
                foreach (IXLRangeRow row in used.RowsUsed().Skip(1))
                {
                    var cells = new Dictionary<string, string>();
                    for (int i = 0; i < headers.Count; i++)
                    {
                        XLCellValue value = row.Cell(i + 1).Value;
                        if (!value.IsBlank && headers[i].Length > 0)
                        {
                            cells[headers[i]] = value.IsNumber ? value.GetNumber().ToString(CultureInfo.InvariantCulture) : value.ToString(CultureInfo.InvariantCulture).Trim();
                        }
                    }
                    rows.Add((row.RowNumber(), cells));
                }
                return true;
            }
            catch (Exception e) when (e is InvalidDataException || e is FileFormatException || e is ArgumentException || e is IOException || e is InvalidOperationException)
            {
                error = "The file is not a spreadsheet (xlsx) that can be read.";
                return false;
            }
        }

        private static decimal? Number(Dictionary<string, string> cells, string name) =>
            decimal.TryParse(cells.GetValueOrDefault(name), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal number) ? number : null;

        private static bool? Flag(Dictionary<string, string> cells, string name) => cells.GetValueOrDefault(name) switch
        {
            "1" or "true" or "TRUE" or "True" => true,
            "0" or "false" or "FALSE" or "False" => false,
            _ => null
        };

        /// <summary>
        /// Ids come plain, in upper case or in braces; one that does not parse names nothing.
        /// </summary>
        private static Guid Id(string text)
        {
            return Guid.TryParse(text?.Trim('{', '}'), out Guid id) ? id : Guid.Empty;
        }
    }
}
