/*
 * Lists campaign accept reasons in a paged grid on the /acceptreason/browse page, open to the
 * Admin and Config roles. The list is fetched on initialization and again by RefreshGrid, which
 * the embedded AcceptReasonEditDlg triggers through its DataChanged callback after a save or
 * delete. Clicking a row opens that dialog for the row's ID, and the Add button opens it with
 * "new" for a blank record. The grid and dialog references these handlers use are captured during
 * rendering, so they exist only after the first render.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;

namespace SELVANO.Client.Pages.Setup.CampaignAcceptReasonSetup
{
    [Authorize(Roles = "Admin,Config")]
    [Route("/acceptreason/browse")]
    public class AcceptReasonBrowse : ComponentBase
    {
        [Inject]
        private IStringLocalizer<Resources.GlobalRes> Loc { get; set; }
        [Inject]
        private SELVANO.Client.Services.AppData AppData { get; set; }
        /// <summary>
        /// Set by the reference capture in BuildRenderTree; RefreshGrid calls Refresh on it.
        /// </summary>
        SfGrid<CampaignAcceptReason>? Grid;
        /// <summary>
        /// Stays null until the first GET completes, so the first render passes the grid a null
        /// DataSource.
        /// </summary>
        CampaignAcceptReason[]? campaignAcceptReasons = null;
        AcceptReasonEditDlg? acceptReasonEditDlg;
        /// <summary>
        /// Refetches the whole list and re-renders so the grid gets the new array as its
        /// DataSource, then asks the grid to refresh its view.
        /// </summary>
        protected async Task RefreshGrid()
        {
            campaignAcceptReasons = await Http.GetFromJsonAsync<CampaignAcceptReason[]>($"api/campaignacceptreasons");
            StateHasChanged();
            await Grid.Refresh();
        }

        [Inject]
        private HttpClient Http { get; set; }

        [Inject]
        NavigationManager NavigationManager { get; set; }

        public void Back()
        {
            // The relative URI is resolved against the app's base address, and forceLoad false
            // keeps the navigation client-side.
            NavigationManager.NavigateTo($"setup", false);
        }

        protected async Task addAcceptReason()
        {
            // "new" is the value the edit dialog treats as a request to create a blank record.
            await acceptReasonEditDlg.ShowEditor("new");
        }

        public async Task RecordClickHandler(RecordClickEventArgs<CampaignAcceptReason> args)
        {
            // Passes the clicked row's key as a string; the dialog uppercases it when building the
            // request URL.
            var campaignAcceptReasonId = args.RowData.ID;
            await acceptReasonEditDlg.ShowEditor(campaignAcceptReasonId.ToString());
        }

        protected override async Task OnInitializedAsync()
        {
            campaignAcceptReasons = await Http.GetFromJsonAsync<CampaignAcceptReason[]>($"api/campaignacceptreasons");
        }

        /// <summary>
        /// The edit dialog is rendered after the page div but inside this component, so it is
        /// present on every render and can be opened through its captured reference.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "control-section main-padded");
            builder.OpenElement(2, "h3");
            builder.AddContent(3, Loc["Accept Causes"].Value);
            builder.CloseElement();

            builder.OpenComponent<SfGrid<CampaignAcceptReason>>(5);
            builder.AddAttribute(6, "ID", "Grid");
            builder.AddAttribute(7, "DataSource", campaignAcceptReasons);
            builder.AddAttribute(8, "AllowPaging", true);
            builder.AddAttribute(9, "ChildContent", new RenderFragment(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEvents<CampaignAcceptReason>>(10);
                gridBuilder.AddAttribute(11, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<CampaignAcceptReason>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(13);
                gridBuilder.AddAttribute(14, "ChildContent", new RenderFragment(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(15);
                    columnsBuilder.AddAttribute(16, "Field", "ID");
                    columnsBuilder.AddAttribute(17, "HeaderText", "ID");
                    columnsBuilder.AddAttribute(18, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(19, "Width", "20");
                    // The hidden ID column is the grid's primary key, so rows are keyed by ID even
                    // though it is not shown.
                    columnsBuilder.AddAttribute(20, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(21, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(23);
                    columnsBuilder.AddAttribute(24, "Field", "Reason");
                    columnsBuilder.AddAttribute(25, "HeaderText", Loc["AcceptReason"].Value);
                    columnsBuilder.AddAttribute(26, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(27, "Width", "100");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(29);
                    columnsBuilder.AddAttribute(30, "Field", "Description");
                    columnsBuilder.AddAttribute(31, "HeaderText", Loc["Description"].Value);
                    columnsBuilder.AddAttribute(32, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(33, "Width", "200");
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the grid instance in Grid once it is rendered; a reference capture must come
            // after the component's attributes and before CloseComponent.
            builder.AddComponentReferenceCapture(34, value => Grid = (SfGrid<CampaignAcceptReason>)value);
            builder.CloseComponent();

            builder.OpenElement(36, "input");
            builder.AddAttribute(37, "style", "margin-top:10px");
            builder.AddAttribute(38, "type", "button");
            builder.AddAttribute(39, "value", Loc["AddAcceptReason"].Value);
            builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, addAcceptReason));
            builder.AddAttribute(41, "class", "btn btn-primary");
            builder.CloseElement();

            builder.OpenElement(43, "input");
            builder.AddAttribute(44, "style", "margin-top:10px");
            builder.AddAttribute(45, "type", "button");
            builder.AddAttribute(46, "value", Loc["Back"].Value);
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
            builder.AddAttribute(48, "class", "btn btn-primary");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<AcceptReasonEditDlg>(50);
            // Wiring DataChanged to RefreshGrid makes each successful save or delete in the dialog
            // reload the grid.
            builder.AddAttribute(51, "DataChanged", EventCallback.Factory.Create(this, RefreshGrid));
            builder.AddComponentReferenceCapture(52, value => acceptReasonEditDlg = (AcceptReasonEditDlg)value);
            builder.CloseComponent();

            // Narrows the page with side margins, using smaller margins on screens up to 768px
            // wide.
            builder.AddMarkupContent(54, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }
    }
}
