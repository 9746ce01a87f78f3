using System;
using System.Linq;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Tests.Support
{
    /// <summary>
    /// The set-up rows the sales jobs stand on, put straight into the server stand-in's store: sales stages, a
    /// company, a price list with two products and their prices, and an opportunity with its lines.
    /// </summary>
    public static class SalesSteps
    {
        /// <summary>
        /// Stages Lead (10 %), Offer (50 %) in the pipeline and Won (100 %) outside it.
        /// </summary>
        public static void AddStages(this ServerFixture server)
        {
            server.ChangeStore(s => s.SalesModelStages.AddRange(
                new SalesModelStage { ID = Guid.NewGuid(), Name = "Lead", Weight = 0.1m, InPipelineChart = true, ShowIndex = 1 },
                new SalesModelStage { ID = Guid.NewGuid(), Name = "Offer", Weight = 0.5m, InPipelineChart = true, ShowIndex = 2 },
                new SalesModelStage { ID = Guid.NewGuid(), Name = "Won", Weight = 1m, EqualsWon = true, ShowIndex = 3 }));
        }

        public static SalesModelStage Stage(this ServerFixture server, string name)
        {
            return server.ReadStore(s => s.SalesModelStages.Single(t => t.Name == name));
        }

        /// <summary>
        /// Price list PL-DKK with products P-100 (12,000, cost 4,000) and S-200 (950, cost 500); gives the list's id.
        /// </summary>
        public static Guid AddPricelist(this ServerFixture server)
        {
            Guid pricelist = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                s.Pricelists.Add(new Pricelist { ID = pricelist, Identifier = "PL-DKK", Description = "Standard prices", Currency = "DKK", TaxPercent = 0.25m, Active = true });
                foreach ((string identifier, string description, decimal price, decimal cost) in new[] { ("P-100", "Server rack", 12000m, 4000m), ("S-200", "Installation", 950m, 500m) })
                {
                    var product = new Product { ID = Guid.NewGuid(), Identifier = identifier, Description = description, CostBase = cost, Active = true, CRMAvailable = true };
                    s.Products.Add(product);
                    s.ProductUdefs.Add(new ProductUdef { ProductId = product.ID });
                    s.Prices.Add(new Price { ID = Guid.NewGuid(), Pricelist = pricelist, Product = product.ID, Price1 = price, Quantity = 1 });
                }
            });
            return pricelist;
        }

        /// <summary>
        /// An opportunity of the signed-in employee in stage Lead (AddStages first), in DKK, without lines.
        /// </summary>
        public static Guid AddOpportunity(this ServerFixture server, string name)
        {
            Guid id = Guid.NewGuid();
            server.ChangeStore(s =>
            {
                Employee kam = s.Employees.First(e => !e.IsTeam);
                SalesModelStage lead = s.SalesModelStages.Single(t => t.Name == "Lead");
                var company = new Company { ID = Guid.NewGuid(), Name = name + " A/S" };
                s.Companies.Add(company);
                s.Opportunities.Add(new Opportunity
                {
                    ID = id, Name = name, Company = company.ID, KAM = kam.ID, SalesStage = lead.ID, Weight = lead.Weight.Value,
                    Currency = "DKK", CloseDate = DateTime.UtcNow.Date.AddMonths(1)
                });
                s.OpportunityUdefs.Add(new OpportunityUdef { OpportunityId = id });
            });
            return id;
        }

        /// <summary>
        /// A line with a net price and unit cost, in rank order after the others.
        /// </summary>
        public static OpportunityLine Line(Guid opportunity, string description, decimal quantity, decimal unitPrice, decimal cost, int rank) => new OpportunityLine
        {
            Opportunity = opportunity, Description = description, Quantity = quantity, UnitPrice = unitPrice, PriceNet = quantity * unitPrice,
            CostBase = cost, Currency = "DKK", Rankorder = rank
        };
    }
}
