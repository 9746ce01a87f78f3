/*
 * Shows a read-only dashboard page for the current employee. On initialization it polls shared app
 * state until an employee is set, then fetches that employee's panel list as JSON. The render tree
 * places a Syncfusion dashboard layout with a loading spinner and one panel component per enabled
 * panel model. Component references to the layout and panels are captured while rendering, so they
 * can be refreshed when the layout is created and when the window is resized. A link button
 * records the current address in the app history and opens the dashboard editor.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Layouts;
using Syncfusion.Blazor.Spinner;

namespace SELVANO.Client.Pages.Dashboards
{
    [Route("/dashboard/dashboardview")]
    public class DashboardView : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; } = default!;
        [Inject]
        private NavigationManager navigationManager { get; set; } = default!;
        [Inject]
        private HttpClient http { get; set; } = default!;
        [Inject]
        private AppData appData { get; set; } = default!;

        /// <summary>
        /// Set by the reference capture in the render tree, so it is null until the first render;
        /// the null-forgiving uses in OnCreated and ResizingWindow rely on those layout events
        /// arriving after that capture.
        /// </summary>
        private SfDashboardLayout? DashboardLayout { get; set; }
        private List<PanelModelLayout> PanelModelLayouts { get; set; } = new List<PanelModelLayout>();
        private List<PanelModel>? PanelModels { get; set; }
        /// <summary>
        /// Write-only setter that appends instead of replacing, so the panel reference capture adds
        /// one entry to PanelModelLayouts for each panel it reports.
        /// </summary>
        private PanelModelLayout PanelModelLayout { set => PanelModelLayouts.Add(value); }
        private bool SpinnerVisible { get; set; }

        /// <summary>
        /// Pushes the current absolute URI onto the app history before navigating to the editor by
        /// a relative path.
        /// </summary>
        public void NavigateToEditor(MouseEventArgs args)
        {
            appData.AddPageToHistory(navigationManager.Uri);
            navigationManager.NavigateTo("dashboard/dashboardeditor");
        }

        public async Task ResizingWindow(ResizeArgs args)
        {
            // Only user-driven resizes refresh; the layout is refreshed before the charts so the
            // charts redraw inside the resized panels.
            if (args.IsInteracted)
            {
                await DashboardLayout!.RefreshAsync();
                await RefreshPanels();
            }
        }

        private async Task OnCreated()
        {
            await DashboardLayout!.RefreshAsync();
        }

        private async Task RefreshPanels()
        {
            // Charts are refreshed one at a time, each awaited before the next starts.
            foreach (var panelModelLayout in PanelModelLayouts)
                await panelModelLayout.RefreshChartAsync();
        }

        /// <summary>
        /// The polling loop has no timeout, so if CurrentEmployee is never set, the fetch below
        /// never runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Sørger for at vi har en CurrentEmployee før vi henter dashboards
            while (appData.CurrentEmployee == null)
                await Task.Delay(1000);
            // The spinner only appears when the component re-renders during the awaited HTTP call
            // below.
            SpinnerVisible = true;
            if (appData.CurrentEmployee is not null)
                PanelModels = await http.GetFromJsonAsync<List<Syncfusion.Blazor.Layouts.PanelModel>>("api/Dashboards/GetDashboardPanels/{" + appData.CurrentEmployee.ID.ToString() + "}");
            SpinnerVisible = false;
        }

        /// <summary>
        /// Sequence numbers are fixed per source position so Blazor's diff can match frames across
        /// renders; they must stay constant and must not be computed at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<JsInitializer>(0);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "content-wrapper");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container-xxl flex-grow-1 container-p-y");

            builder.OpenElement(6, "h4");
            builder.AddAttribute(7, "class", "py-0 mb-3");
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", "text-muted fw-light");
            builder.AddContent(10, Loc["Dashboard"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "card-datatable table-responsive pt-0");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "id", "DataTables_Table_0_wrapper");
            builder.AddAttribute(18, "class", "dataTables_wrapper dt-bootstrap5 no-footer");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "card-body");
            builder.AddAttribute(21, "style", "min-height:300px;");

            // Twelve columns with a cell aspect ratio of 1 gives square cells, and resizing,
            // dragging and floating are off because this view is not meant for editing.
            builder.OpenComponent<SfDashboardLayout>(22);
            builder.AddAttribute(23, "Columns", 12);
            builder.AddAttribute(24, "AllowResizing", false);
            builder.AddAttribute(25, "AllowDragging", false);
            builder.AddAttribute(26, "AllowFloating", false);
            builder.AddAttribute(27, "CellAspectRatio", 1d);
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(layoutContent =>
            {
                layoutContent.OpenComponent<SfSpinner>(29);
                layoutContent.AddAttribute(30, "Label", Loc["Dashboard loading..."].Value);
                // SpinnerVisible is read at render time, so the spinner follows each re-render
                // during initialization.
                layoutContent.AddAttribute(31, "Visible", SpinnerVisible);
                layoutContent.CloseComponent();

                layoutContent.OpenComponent<DashboardLayoutEvents>(33);
                layoutContent.AddAttribute(34, "Created", EventCallback.Factory.Create<object>(this, OnCreated));
                layoutContent.AddAttribute(35, "OnWindowResize", EventCallback.Factory.Create<ResizeArgs>(this, ResizingWindow));
                layoutContent.CloseComponent();

                layoutContent.OpenComponent<DashboardLayoutPanels>(37);
                layoutContent.AddAttribute(38, "ChildContent", (RenderFragment)(panelsContent =>
                {
                    // PanelModels stays null until the fetch completes, so no panels render before
                    // then.
                    if (PanelModels != null)
                    {
                        foreach (var panelModel in PanelModels)
                        {
                            // Disabled panels are not rendered, so they are neither captured nor
                            // refreshed.
                            if (panelModel.Enabled)
                            {
                                panelsContent.OpenComponent<PanelModelLayout>(39);
                                panelsContent.AddAttribute(40, "PanelModel", panelModel);
                                panelsContent.AddAttribute(41, "Editable", false);
                                // Assigns through the appending setter, which is how RefreshPanels
                                // gets its list.
                                panelsContent.AddComponentReferenceCapture(42, component => PanelModelLayout = (PanelModelLayout)component);
                                panelsContent.CloseComponent();
                            }
                        }
                    }
                }));
                layoutContent.CloseComponent();
            }));
            // Captures the layout instance that OnCreated and ResizingWindow call RefreshAsync on.
            builder.AddComponentReferenceCapture(43, component => DashboardLayout = (SfDashboardLayout)component);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The editor link sits below the card, aligned to the right.
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "style", "padding-right:10px;padding-bottom:10px;text-align: right;");
            builder.OpenComponent<SfButton>(47);
            builder.AddAttribute(48, "CssClass", "e-btn e-link");
            builder.AddAttribute(49, "Content", "Klik her hvis du vil ændre hvilke grafer der vises");
            builder.AddAttribute(50, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToEditor));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
