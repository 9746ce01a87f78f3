// Stand-in for Syncfusion.Blazor.Grids.SfGrid<TValue>: a table that reads its SfDataManager (OData v4) or its DataSource,
// pages, sorts, filters, selects, edits a row inline, exports and raises the events the pages handle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    public partial class SfGrid<TValue> : IDataManagerHost, IGrid
    {
        private static readonly string[] BuiltInToolbarItems = { "ExcelExport", "CsvExport", "Edit", "Cancel", "Update" };

        private readonly string generatedId = "sfgrid-" + Guid.NewGuid().ToString("N");
        private readonly List<GridColumn> columns = new List<GridColumn>();
        private readonly List<GridSortColumn> initialSorts = new List<GridSortColumn>();
        private readonly List<GridFilterColumn> initialFilters = new List<GridFilterColumn>();
        private readonly Dictionary<string, string> filterTexts = new Dictionary<string, string>();
        private readonly HashSet<object> expanded = new HashSet<object>();
        private List<SortEntry> sorts = new List<SortEntry>();
        private List<FilterEntry> filters = new List<FilterEntry>();
        private List<TValue> rows = new List<TValue>();
        private GridPageSettings pageSettings;
        private GridFilterSettings filterSettings;
        private GridSelectionSettings selectionSettings;
        private GridEditSettings editSettings;
        private GridTemplates templates;
        private SfDataManager manager;
        private string managerUrl;
        private object lastDataSource;
        private string lastQueryKey;
        private bool initialized;
        private bool loadPending;
        private bool dataBoundPending;
        private int loadVersion;
        private int filterStamp;
        private int currentPage = 1;
        private int pageSize = 12;
        private bool chooserOpen;
        private int? editIndex;
        private Dictionary<string, object> editValues = new Dictionary<string, object>();
        private bool menuOpen;
        private string menuStyle;
        private GridColumn menuColumn;
        private ContextMenuItemModel openSubmenu;
        private List<(ContextMenuItemModel Model, string BuiltIn)> menuItems = new List<(ContextMenuItemModel, string)>();
        private IJSObjectReference module;

        [Inject] private IServiceProvider Services { get; set; }
        [Inject] private IJSRuntime JS { get; set; }

        [Parameter] public string ID { get; set; }
        [Parameter] public IEnumerable<TValue> DataSource { get; set; }
        [Parameter] public Query Query { get; set; }
        [Parameter] public bool AllowPaging { get; set; }
        [Parameter] public bool AllowSorting { get; set; }
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public bool AllowSelection { get; set; } = true;
        [Parameter] public bool AllowExcelExport { get; set; }
        [Parameter] public bool AllowPdfExport { get; set; }
        [Parameter] public bool AllowResizing { get; set; }
        [Parameter] public bool AllowReordering { get; set; }
        [Parameter] public bool AllowGrouping { get; set; }
        [Parameter] public bool AllowTextWrap { get; set; }
        [Parameter] public bool ShowColumnChooser { get; set; }
        [Parameter] public bool EnablePersistence { get; set; }
        [Parameter] public bool EnableAltRow { get; set; }
        [Parameter] public bool EnableAdaptiveUI { get; set; }
        [Parameter] public bool EnableInfiniteScrolling { get; set; }
        [Parameter] public double RowHeight { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public ClipMode ClipMode { get; set; }
        [Parameter] public GridLine GridLines { get; set; }
        [Parameter] public PrintMode PrintMode { get; set; }
        [Parameter] public object Toolbar { get; set; }
        [Parameter] public object ContextMenuItems { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

        internal GridEvents<TValue> Events { get; set; }

        public List<TValue> SelectedRecords { get; private set; } = new List<TValue>();

        public int TotalItemCount { get; private set; }

        public List<GridColumn> Columns => columns;

        private string ElementId => ID ?? generatedId;

        private HttpClient Http => Services.GetService<HttpClient>();

        private bool CaseSensitive => filterSettings?.EnableCaseSensitivity ?? false;

        private List<GridColumn> VisibleColumns => columns.Where(c => c.Visible).ToList();

        private RenderFragment<object> Detail => templates?.DetailTemplate;

        private int PageCount => Math.Max(1, (TotalItemCount + pageSize - 1) / Math.Max(1, pageSize));

        private bool HasContextMenu => ContextMenuItems != null;

        // ---- registration of the child components ----

        void IDataManagerHost.SetDataManager(SfDataManager dataManager)
        {
            if (manager != dataManager || managerUrl != dataManager.Url)
            {
                manager = dataManager;
                managerUrl = dataManager.Url;
                RequestLoad();
            }
        }

        void IGrid.Register(object part)
        {
            switch (part)
            {
                case GridColumn column:
                    columns.Add(column);
                    break;
                case GridPageSettings settings:
                    pageSettings = settings;
                    pageSize = settings.PageSize;
                    break;
                case GridSortColumn sort:
                    initialSorts.Add(sort);
                    break;
                case GridFilterColumn filter:
                    initialFilters.Add(filter);
                    break;
                case GridFilterSettings settings:
                    filterSettings = settings;
                    break;
                case GridSelectionSettings settings:
                    selectionSettings = settings;
                    break;
                case GridEditSettings settings:
                    editSettings = settings;
                    break;
                case GridTemplates gridTemplates:
                    templates = gridTemplates;
                    break;
            }
            IndexColumns();
        }

        void IGrid.Unregister(object part)
        {
            if (part is GridColumn column)
            {
                columns.Remove(column);
                IndexColumns();
            }
        }

        void IGrid.PartChanged()
        {
            if (pageSettings != null && pageSettings.PageSize != pageSize)
            {
                pageSize = pageSettings.PageSize;
                currentPage = 1;
                RequestLoad();
            }
            else
            {
                InvokeAsync(StateHasChanged);
            }
        }

        private void IndexColumns()
        {
            for (var i = 0; i < columns.Count; i++)
            {
                columns[i].Index = i;
            }
        }

        // ---- loading ----

        protected override void OnParametersSet()
        {
            if (!initialized)
            {
                return;
            }
            if (manager != null)
            {
                if (QueryKey(Query) != lastQueryKey)
                {
                    currentPage = 1;
                    RequestLoad();
                }
            }
            else
            {
                ApplyLocal();
                if (!ReferenceEquals(DataSource, lastDataSource))
                {
                    lastDataSource = DataSource;
                    SelectedRecords = new List<TValue>();
                    editIndex = null;
                    dataBoundPending = true;
                }
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                sorts = initialSorts.Select(s => new SortEntry { Field = s.Field, Direction = s.Direction }).ToList();
                filters = initialFilters.Select(f => new FilterEntry { Field = f.Field, Operator = f.Operator, Value = f.Value }).ToList();
                await LoadAsync();
            }
            else if (loadPending)
            {
                loadPending = false;
                await LoadAsync();
            }
            else if (dataBoundPending)
            {
                dataBoundPending = false;
                if (Events != null)
                {
                    await Events.DataBound.InvokeAsync(null);
                }
            }
        }

        private void RequestLoad()
        {
            if (initialized)
            {
                loadPending = true;
                InvokeAsync(StateHasChanged);
            }
        }

        private async Task LoadAsync()
        {
            initialized = true;
            var version = ++loadVersion;
            lastQueryKey = QueryKey(Query);
            lastDataSource = DataSource;
            editIndex = null;
            if (manager != null)
            {
                try
                {
                    var result = await manager.ReadAsync<TValue>(Http, Query, Options(true));
                    if (version != loadVersion)
                    {
                        return;
                    }
                    rows = result.Result;
                    TotalItemCount = result.Count;
                }
                catch (Exception ex) when (!(ex is OperationCanceledException))
                {
                    // A failed read is only written to the error console, and the grid then shows
                    // no rows. Syncfusion's grid raises its OnActionFailure event for a failed
                    // data operation.
                    Console.Error.WriteLine("SfGrid " + ID + ": " + ex.Message);
                    rows = new List<TValue>();
                    TotalItemCount = 0;
                }
                if (AllowPaging && currentPage > PageCount)
                {
                    currentPage = PageCount;
                    await LoadAsync();
                    return;
                }
            }
            else
            {
                ApplyLocal();
            }
            if (SelectedRecords.Count > 0)
            {
                SelectedRecords = new List<TValue>();
                await RaiseAsync(e => e.RowDeselected, new RowDeselectEventArgs<TValue>());
            }
            dataBoundPending = manager != null || DataSource != null;
            StateHasChanged();
        }

        private void ApplyLocal()
        {
            var all = GridData.ApplyLocal(DataSource, filters, sorts, CaseSensitive);
            TotalItemCount = all.Count;
            if (AllowPaging && currentPage > PageCount)
            {
                currentPage = PageCount;
            }
            rows = AllowPaging ? all.Skip((currentPage - 1) * pageSize).Take(pageSize).ToList() : all;
        }

        private string Options(bool paging)
        {
            var options = new List<string>();
            if (paging && AllowPaging)
            {
                options.Add("$skip=" + ((currentPage - 1) * pageSize).ToString(CultureInfo.InvariantCulture));
                options.Add("$top=" + pageSize.ToString(CultureInfo.InvariantCulture));
            }
            options.Add("$count=true");
            if (sorts.Count > 0)
            {
                options.Add("$orderby=" + Uri.EscapeDataString(GridData.OrderBy(sorts)));
            }
            if (filters.Count > 0)
            {
                options.Add("$filter=" + Uri.EscapeDataString(GridData.Filter(filters, CaseSensitive)));
            }
            return string.Join("&", options);
        }

        private static string QueryKey(Query query) =>
            query == null ? "" : string.Join("&", query.Params.Select(p => p.Key + "=" + p.Value));

        private async Task<List<TValue>> AllFilteredRowsAsync()
        {
            if (manager != null)
            {
                return (await manager.ReadAsync<TValue>(Http, Query, Options(false))).Result;
            }
            return GridData.ApplyLocal(DataSource, filters, sorts, CaseSensitive);
        }

        private Task RaiseAsync<T>(Func<GridEvents<TValue>, EventCallback<T>> pick, T args) =>
            Events == null ? Task.CompletedTask : pick(Events).InvokeAsync(args);

        // ---- methods the pages call ----

        public Task Refresh() => LoadAsync();

        /// <summary>
        /// Does nothing in this stub. Syncfusion's AutoFitColumnsAsync resizes the columns to fit
        /// their content.
        /// </summary>
        public Task AutoFitColumnsAsync() => Task.CompletedTask;

        /// <summary>
        /// Does nothing in this stub. In Syncfusion, ResetPersistDataAsync clears the grid state
        /// saved under EnablePersistence and returns the grid to its initial settings.
        /// </summary>
        public Task ResetPersistDataAsync() => Task.CompletedTask;

        public async Task<object> GetFilteredRecordsAsync() => (await AllFilteredRowsAsync()).Cast<object>().ToList();

        public Task<List<TValue>> GetSelectedRecordsAsync() => Task.FromResult(SelectedRecords.ToList());

        /// <summary>
        /// x and y are ignored, and a second call closes the chooser again. Syncfusion's
        /// OpenColumnChooserAsync opens the chooser, at the given point when one is passed.
        /// </summary>
        public Task OpenColumnChooserAsync(double? x = null, double? y = null)
        {
            chooserOpen = !chooserOpen;
            StateHasChanged();
            return Task.CompletedTask;
        }

        public async Task SortColumnAsync(string columnName, SortDirection direction, bool? isMultiSort = null)
        {
            if (isMultiSort != true)
            {
                sorts.Clear();
            }
            sorts.RemoveAll(s => s.Field == columnName);
            sorts.Add(new SortEntry { Field = columnName, Direction = direction });
            await LoadAsync();
        }

        /// <summary>
        /// Here predicate, ignoreAccent and the actual* arguments are ignored, and any earlier
        /// filter on the same field is replaced. Syncfusion uses predicate to join this condition
        /// with others on the column and ignoreAccent to match letters regardless of accents.
        /// </summary>
        public async Task FilterByColumnAsync(string fieldName, string filterOperator, object filterValue, string predicate = "and",
            bool? matchCase = null, bool? ignoreAccent = null, object actualFilterValue = null, object actualOperator = null, object actualPredicate = null)
        {
            filters.RemoveAll(f => f.Field == fieldName);
            Enum.TryParse<Operator>(filterOperator, true, out var op);
            filters.Add(new FilterEntry { Field = fieldName, Operator = op, Value = filterValue, MatchCase = matchCase });
            filterTexts[fieldName] = filterValue?.ToString();
            currentPage = 1;
            await LoadAsync();
        }

        public async Task ClearFilteringAsync()
        {
            filterTexts.Clear();
            if (filters.Count > 0)
            {
                filters.Clear();
                currentPage = 1;
                await LoadAsync();
            }
        }

        public async Task ClearFilteringAsync(string fieldName)
        {
            filterTexts.Remove(fieldName);
            if (filters.RemoveAll(f => f.Field == fieldName) > 0)
            {
                currentPage = 1;
                await LoadAsync();
            }
        }

        public async Task SelectRowAsync(int rowIndex, bool? isToggle = null)
        {
            if (rowIndex < 0 || rowIndex >= rows.Count)
            {
                return;
            }
            var row = rows[rowIndex];
            if (isToggle == true && SelectedRecords.Contains(row))
            {
                SelectedRecords.Remove(row);
                await RaiseAsync(e => e.RowDeselected, new RowDeselectEventArgs<TValue>());
            }
            else
            {
                await SelectOnlyAsync(row);
            }
            StateHasChanged();
        }

        public async Task ClearSelectionAsync()
        {
            if (SelectedRecords.Count > 0)
            {
                SelectedRecords = new List<TValue>();
                await RaiseAsync(e => e.RowDeselected, new RowDeselectEventArgs<TValue>());
            }
            StateHasChanged();
        }

        public async Task PrintAsync()
        {
            await (await ModuleAsync()).InvokeVoidAsync("printElement", ElementId);
        }

        public async Task ExportToExcelAsync(ExcelExportProperties excelExportProperties = null)
        {
            var table = await ExportTableAsync(excelExportProperties?.DataSource, excelExportProperties?.Columns, excelExportProperties?.IncludeTemplateColumn ?? false);
            var bytes = GridExport.Xlsx(table.Headers, table.Values, excelExportProperties?.IncludeHeaderRow ?? true);
            await DownloadAsync(excelExportProperties?.FileName ?? "Export.xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", bytes);
        }

        public async Task ExportToCsvAsync(ExcelExportProperties excelExportProperties = null)
        {
            var table = await ExportTableAsync(excelExportProperties?.DataSource, excelExportProperties?.Columns, excelExportProperties?.IncludeTemplateColumn ?? false);
            var bytes = GridExport.Csv(table.Headers, Texts(table), excelExportProperties?.IncludeHeaderRow ?? true);
            await DownloadAsync(excelExportProperties?.FileName ?? "Export.csv", "text/csv", bytes);
        }

        /// <summary>
        /// The Columns and IncludeTemplateColumn settings of the export properties are not passed
        /// on here, so the PDF always holds the default export columns. Syncfusion exports the
        /// listed columns when they are given.
        /// </summary>
        public async Task ExportToPdfAsync(PdfExportProperties pdfExportProperties = null)
        {
            var table = await ExportTableAsync(pdfExportProperties?.DataSource, null, false);
            var bytes = GridExport.Pdf(table.Headers, Texts(table), table.Columns.Select(c => c.Width).ToList(),
                pdfExportProperties?.IncludeHeaderRow ?? true, pdfExportProperties?.PageOrientation == PageOrientation.Landscape);
            await DownloadAsync(pdfExportProperties?.FileName ?? "Export.pdf", "application/pdf", bytes);
        }

        // ---- export ----

        private class ExportTable
        {
            public List<GridColumn> Columns;
            public List<string> Headers;
            public List<object[]> Values;
        }

        private async Task<ExportTable> ExportTableAsync(object dataSource, List<GridColumn> exportColumns, bool includeTemplateColumn)
        {
            var source = dataSource != null ? GridData.AsObjects(dataSource).ToList() : (await AllFilteredRowsAsync()).Cast<object>().ToList();
            var cols = exportColumns ?? columns.Where(c => c.Visible && c.Type != ColumnType.CheckBox && c.Commands.Count == 0
                && !string.IsNullOrEmpty(c.Field) && (c.Template == null || includeTemplateColumn)).ToList();
            var values = new List<object[]>();
            foreach (var row in source)
            {
                var line = new object[cols.Count];
                for (var i = 0; i < cols.Count; i++)
                {
                    line[i] = cols[i].GetDisplayValue(row);
                    if (Events?.ExcelQueryCellInfoEvent != null)
                    {
                        var args = new ExcelQueryCellInfoEventArgs<TValue>
                        {
                            Data = row is TValue data ? data : default,
                            Column = cols[i],
                            Cell = new ExcelCell { Value = line[i] }
                        };
                        Events.ExcelQueryCellInfoEvent(args);
                        line[i] = args.Cell.Value;
                    }
                }
                values.Add(line);
            }
            return new ExportTable { Columns = cols, Headers = cols.Select(c => c.HeaderText ?? c.Field).ToList(), Values = values };
        }

        private static List<string[]> Texts(ExportTable table) =>
            table.Values.Select(line => line.Select((v, i) => FormatValue(v, table.Columns[i].Format)).ToArray()).ToList();

        private async Task DownloadAsync(string fileName, string contentType, byte[] bytes)
        {
            await (await ModuleAsync()).InvokeVoidAsync("download", fileName, contentType, bytes);
        }

        private async Task<IJSObjectReference> ModuleAsync() =>
            module ??= await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Syncfusion.Blazor/sfgrid.js");

        // ---- user actions ----

        private async Task SelectOnlyAsync(TValue row)
        {
            var hadOthers = SelectedRecords.Any(r => !Equals(r, row));
            SelectedRecords = new List<TValue> { row };
            if (hadOthers)
            {
                await RaiseAsync(e => e.RowDeselected, new RowDeselectEventArgs<TValue>());
            }
            await RaiseAsync(e => e.RowSelected, new RowSelectEventArgs<TValue>());
        }

        private async Task ToggleRowAsync(TValue row)
        {
            if (SelectedRecords.Contains(row))
            {
                SelectedRecords.Remove(row);
                await RaiseAsync(e => e.RowDeselected, new RowDeselectEventArgs<TValue>());
            }
            else
            {
                // A checkbox column selects rows one by one, whatever the selection type (checkbox mode Default).
                SelectedRecords.Add(row);
                await RaiseAsync(e => e.RowSelected, new RowSelectEventArgs<TValue>());
            }
        }

        private bool AllSelected => rows.Count > 0 && rows.All(r => SelectedRecords.Contains(r));

        private async Task ToggleAllAsync()
        {
            if (AllSelected)
            {
                SelectedRecords = new List<TValue>();
                await RaiseAsync(e => e.RowDeselected, new RowDeselectEventArgs<TValue>());
            }
            else
            {
                SelectedRecords = rows.ToList();
                await RaiseAsync(e => e.RowSelected, new RowSelectEventArgs<TValue>());
            }
        }

        private async Task CellClickAsync(int rowIndex, GridColumn column, int cellIndex)
        {
            if (rowIndex >= rows.Count || editIndex == rowIndex)
            {
                return;
            }
            var row = rows[rowIndex];
            if (AllowSelection)
            {
                if (column.Type == ColumnType.CheckBox)
                {
                    await ToggleRowAsync(row);
                }
                else if (selectionSettings?.CheckboxOnly != true)
                {
                    await SelectOnlyAsync(row);
                }
            }
            await RaiseAsync(e => e.OnRecordClick, new RecordClickEventArgs<TValue> { RowData = row, RowIndex = rowIndex, CellIndex = cellIndex, Column = column });
        }

        private async Task HeaderClickAsync(GridColumn column)
        {
            if (!AllowSorting || !column.AllowSorting || string.IsNullOrEmpty(column.Field) || column.Type == ColumnType.CheckBox)
            {
                return;
            }
            var current = sorts.FirstOrDefault(s => s.Field == column.Field);
            var direction = current?.Direction == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;
            await SortColumnAsync(column.Field, direction);
        }

        private string SortMark(GridColumn column)
        {
            var sort = sorts.FirstOrDefault(s => s.Field == column.Field);
            return sort == null ? "" : sort.Direction == SortDirection.Ascending ? " \u25B2" : " \u25BC";
        }

        private async Task GoToPageAsync(int page)
        {
            currentPage = Math.Min(Math.Max(1, page), PageCount);
            await LoadAsync();
        }

        private async Task PageSizeChangedAsync(ChangeEventArgs e)
        {
            pageSize = int.Parse(e.Value?.ToString() ?? "12", CultureInfo.InvariantCulture);
            currentPage = 1;
            await LoadAsync();
        }

        private IEnumerable<int> PageNumbers()
        {
            var first = Math.Max(1, currentPage - 4);
            var last = Math.Min(PageCount, first + 9);
            return Enumerable.Range(first, last - first + 1);
        }

        // ---- filter bar ----

        private bool CanFilter(GridColumn column) =>
            column.AllowFiltering && !string.IsNullOrEmpty(column.Field) && column.Type != ColumnType.CheckBox && column.Commands.Count == 0;

        private PredicateModel PredicateFor(GridColumn column) =>
            new PredicateModel { Value = filters.FirstOrDefault(f => f.Field == column.Field)?.Value ?? "" };

        private string FilterText(GridColumn column) => filterTexts.TryGetValue(column.Field, out var text) ? text : "";

        private async Task FilterInputAsync(GridColumn column, ChangeEventArgs e)
        {
            filterTexts[column.Field] = e.Value?.ToString();
            if (filterSettings?.Mode == FilterBarMode.Immediate)
            {
                var stamp = ++filterStamp;
                await Task.Delay(filterSettings.ImmediateModeDelay);
                if (stamp == filterStamp)
                {
                    await ApplyFilterTextAsync(column);
                }
            }
        }

        private async Task FilterKeyAsync(GridColumn column, KeyboardEventArgs e)
        {
            if (e.Key == "Enter")
            {
                ++filterStamp;
                await ApplyFilterTextAsync(column);
            }
        }

        private async Task ApplyFilterTextAsync(GridColumn column)
        {
            var text = FilterText(column);
            filters.RemoveAll(f => f.Field == column.Field);
            var value = string.IsNullOrEmpty(text) ? null : GridData.Parse(text, GridData.GetFieldType(typeof(TValue), column.Field));
            if (value != null)
            {
                var op = column.FilterSettings?.Operator ?? 0;
                if (op == 0)
                {
                    op = value is string ? Operator.StartsWith : Operator.Equal;
                }
                filters.Add(new FilterEntry { Field = column.Field, Operator = op, Value = value });
            }
            currentPage = 1;
            await LoadAsync();
        }

        // ---- toolbar, column chooser, commands, context menu ----

        private List<string> ToolbarNames => GridData.AsObjects(Toolbar).Select(o => o.ToString()).ToList();

        private string ToolbarItemId(string name) =>
            ID + "_" + (BuiltInToolbarItems.Contains(name) ? name.ToLowerInvariant() : name);

        private async Task ToolbarClickAsync(string name)
        {
            await RaiseAsync(e => e.OnToolbarClick, new ClickEventArgs { Item = new ItemModel { Id = ToolbarItemId(name) } });
            switch (name)
            {
                case "Edit":
                    var selected = SelectedRecords.Count > 0 ? rows.IndexOf(SelectedRecords[0]) : -1;
                    if (selected >= 0)
                    {
                        StartEdit(selected);
                    }
                    break;
                case "Cancel":
                    editIndex = null;
                    break;
                case "Update":
                    await SaveEditAsync();
                    break;
            }
        }

        private Task CommandAsync(TValue row) => RaiseAsync(e => e.CommandClicked, new CommandClickEventArgs<TValue> { RowData = row });

        private void OpenContextMenu(MouseEventArgs e, GridColumn column)
        {
            if (!HasContextMenu)
            {
                return;
            }
            menuItems = GridData.AsObjects(ContextMenuItems)
                .Select(o => o is ContextMenuItemModel model ? (model, (string)null)
                    : (new ContextMenuItemModel { Id = ID + "_" + o.ToString().ToLowerInvariant(), Text = o.ToString() }, o.ToString()))
                .ToList();
            menuColumn = column;
            openSubmenu = null;
            // Shown by its own style: the page script hides any ".dropdown-menu.show" on a click, which would close it on opening a submenu.
            menuStyle = FormattableString.Invariant($"display:block;position:fixed;left:{e.ClientX}px;top:{e.ClientY}px;z-index:1051");
            menuOpen = true;
        }

        private async Task MenuClickAsync(ContextMenuItemModel item, string builtIn)
        {
            if (item.Items?.Count > 0)
            {
                openSubmenu = openSubmenu == item ? null : item;
                return;
            }
            menuOpen = false;
            // Only these four built-in items act in the stub. Others, such as PdfExport, Copy or
            // AutoFit, only raise ContextMenuItemClicked, whereas Syncfusion's grid carries out
            // each built-in item itself.
            switch (builtIn)
            {
                case "SortAscending":
                case "SortDescending":
                    if (!string.IsNullOrEmpty(menuColumn?.Field))
                    {
                        await SortColumnAsync(menuColumn.Field, builtIn == "SortAscending" ? SortDirection.Ascending : SortDirection.Descending);
                    }
                    break;
                case "ExcelExport":
                    await ExportToExcelAsync();
                    break;
                case "CsvExport":
                    await ExportToCsvAsync();
                    break;
            }
            await RaiseAsync(e => e.ContextMenuItemClicked, new ContextMenuClickEventArgs<TValue> { Item = item });
        }

        private Task SubMenuClickAsync(MenuItem sub) => MenuClickAsync(new ContextMenuItemModel { Id = sub.Id, Text = sub.Text }, null);

        // ---- inline editing (GridEditSettings Mode Normal) ----

        private bool Editable(GridColumn column) =>
            column.AllowEditing && !column.IsPrimaryKey && !string.IsNullOrEmpty(column.Field) && column.Template == null && column.Type != ColumnType.CheckBox;

        private void StartEdit(int rowIndex)
        {
            if (editSettings?.AllowEditing == true && rowIndex < rows.Count)
            {
                editIndex = rowIndex;
                editValues = columns.Where(Editable).ToDictionary(c => c.Field, c => GridData.GetValue(rows[rowIndex], c.Field));
            }
        }

        private void EditValueChanged(GridColumn column, object value)
        {
            var type = GridData.GetFieldType(typeof(TValue), column.Field);
            editValues[column.Field] = value is string text ? (string.IsNullOrEmpty(text) ? null : GridData.Parse(text, type)) : value;
        }

        private async Task SaveEditAsync()
        {
            if (editIndex == null || editIndex >= rows.Count)
            {
                return;
            }
            var row = rows[editIndex.Value];
            foreach (var value in editValues)
            {
                GridData.SetValue(row, value.Key, value.Value);
            }
            var index = editIndex;
            editIndex = null;
            var begin = new ActionEventArgs<TValue> { RequestType = Action.Save, Data = row };
            await RaiseAsync(e => e.OnActionBegin, begin);
            if (begin.Cancel)
            {
                // A cancelled save keeps the row in edit mode with the values typed.
                editIndex = index;
                return;
            }
            await RaiseAsync(e => e.OnActionComplete, new ActionEventArgs<TValue> { RequestType = Action.Save, Data = row });
        }

        // ---- rendering helpers ----

        private RowDOM RowDom(TValue row)
        {
            var dom = new RowDOM();
            Events?.RowDataBound?.Invoke(new RowDataBoundEventArgs<TValue> { Data = row, Row = dom });
            return dom;
        }

        private CellDOM CellDom(TValue row, GridColumn column)
        {
            var dom = new CellDOM();
            Events?.QueryCellInfo?.Invoke(new QueryCellInfoEventArgs<TValue> { Data = row, Column = column, Cell = dom });
            return dom;
        }

        private string RowClass(TValue row, RowDOM dom)
        {
            var classes = new List<string>(dom.Classes);
            if (SelectedRecords.Contains(row))
            {
                classes.Add("table-active");
            }
            return classes.Count == 0 ? null : string.Join(" ", classes);
        }

        private string RowStyle => RowHeight > 0 ? FormattableString.Invariant($"height:{RowHeight}px") : null;

        private string TableClass =>
            "table table-sm table-hover sf-grid-table" + (GridLines == GridLine.Both ? " table-bordered" : "") + (EnableAltRow ? " table-striped" : "");

        private string ContentStyle => Height == null ? null : "height:" + Px(Height) + ";overflow:auto";

        private string RootStyle => Width == null ? "position:relative" : "position:relative;width:" + Px(Width);

        private string HeaderStyle(GridColumn column) =>
            (column.Width != null ? "width:" + Px(column.Width) + ";" : "") + "text-align:" + Align(column) + ";overflow:hidden;text-overflow:ellipsis;white-space:nowrap"
            + (AllowSorting && column.AllowSorting && !string.IsNullOrEmpty(column.Field) ? ";cursor:pointer" : "");

        private string CellStyle(GridColumn column, CellDOM dom) =>
            "text-align:" + Align(column) + (AllowTextWrap ? "" : ";white-space:nowrap;overflow:hidden;text-overflow:ellipsis")
            + string.Concat(dom.Styles.Select(s => ";" + s));

        private string Tooltip(TValue row, GridColumn column) =>
            (ClipMode == ClipMode.EllipsisWithTooltip || column.ClipMode == ClipMode.EllipsisWithTooltip) && column.Template == null && !column.DisplayAsCheckBox
                ? FormatValue(column.GetDisplayValue(row), column.Format) : null;

        private static string Align(GridColumn column) => column.TextAlign switch
        {
            TextAlign.Right => "right",
            TextAlign.Center => "center",
            _ => "left"
        };

        private static string Px(string size) => size.All(ch => char.IsDigit(ch) || ch == '.') ? size + "px" : size;

        internal static string FormatValue(object value, string format) => value switch
        {
            null => "",
            IFormattable f when !string.IsNullOrEmpty(format) => f.ToString(format, CultureInfo.CurrentCulture),
            _ => value.ToString()
        };

        private int ColSpan => Math.Max(1, VisibleColumns.Count + (Detail != null ? 1 : 0));

        private void ToggleDetail(TValue row)
        {
            if (!expanded.Remove(row))
            {
                expanded.Add(row);
            }
        }
    }
}
