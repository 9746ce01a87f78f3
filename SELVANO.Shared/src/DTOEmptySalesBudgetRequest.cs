/*
 * Pairs employee and product group lists; both start null until assigned.
 */
using System.Collections.Generic;

namespace SELVANO.Shared.Models;

public class DTOEmptySalesBudgetRequest
{
    public List<Employee> Employees { get; set; }
    public List<ProductGroup> ProductGroups { get; set; }
}
