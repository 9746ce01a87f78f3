// Stand-in for Syncfusion.Blazor.Grids.GridForeignColumn<TValue>: shows ForeignKeyValue of the ForeignDataSource item
// whose ForeignKeyField equals the row's Field.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Grids
{
    public class GridForeignColumn<TValue> : GridColumn
    {
        [Parameter] public IEnumerable<TValue> ForeignDataSource { get; set; }
        [Parameter] public string ForeignKeyField { get; set; }
        [Parameter] public string ForeignKeyValue { get; set; }

        internal override object GetDisplayValue(object row)
        {
            var key = GridData.GetValue(row, Field);
            var item = (ForeignDataSource ?? Enumerable.Empty<TValue>())
                .FirstOrDefault(i => Equals(GridData.GetValue(i, ForeignKeyField), key));
            return item == null ? null : GridData.GetValue(item, ForeignKeyValue);
        }
    }
}
