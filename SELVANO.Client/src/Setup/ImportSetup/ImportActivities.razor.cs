/*
 * Blazor page where an Admin, Config or CampaignMgr user uploads a spreadsheet of activities and
 * sends it to the server for import. Choosing a file runs OnChange, which reads the file's bytes
 * into the shared fileImport object. When the uploader reports that its action is complete, the
 * Import button is enabled. StartImport then posts fileImport as JSON and treats any non-empty
 * response text as an error to show in an alert.
 */
using Syncfusion.Blazor.Buttons;
using System.Net.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Security.Claims;
using SELVANO.Client.Services;
using System.Net.Http.Json;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;
using Syncfusion.Blazor.Inputs;
using System.Threading.Tasks;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Popups;
using System.IO;
using Syncfusion.XlsIO;
using SELVANO.Shared.Models;


namespace SELVANO.Client.Pages.Setup.ImportSetup
{
    [Authorize(Roles = "Admin,Config,CampaignMgr")]
    [Route("/imports")]
    public class ImportActivities : ComponentBase
    {
        [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
        [Inject] private AppData appData { get; set; }
        [Inject] private SfDialogService dialogService { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Holds the state shared by OnChange and StartImport: the file name, the raw bytes and the
        /// type tag. It is sent as the JSON request body, so it still holds the last file read when
        /// Import is clicked.
        /// </summary>
        private FileImport fileImport = new FileImport();
        public bool Loading { get; set; } = false;
        public bool Importing { get; set; } = false;
        /// <summary>
        /// Starts true, so Import stays disabled until ImportControl runs after an upload.
        /// CloseUpload sets it back to true.
        /// </summary>
        public bool DisableImport { get; set; } = true;


        private async Task OnChange(UploadChangeEventArgs args)
        {
            Loading = true;
            using (var stream = new MemoryStream())
            {
                await args.Files[0].File.OpenReadStream(long.MaxValue).CopyToAsync(stream);
            }
            // Input is cleared before the read, so a failed read leaves it null and does not keep
            // the previous file's bytes.
            fileImport.Input = null;
            try
            {
                fileImport.FileName = args.Files[0].File.Name;
                // OpenReadStream throws if the file is larger than 8,000,000 bytes. The empty
                // catch below swallows that, so the name may be set while Input stays null.
                StreamContent content = new StreamContent(args.Files[0].File.OpenReadStream(8000000));
                fileImport.Input = await content.ReadAsByteArrayAsync();
                // The type tag is always "xlsx", whatever extension the chosen file had.
                fileImport.InputType = "xlsx";
            }
            catch
            {
            }
            this.StateHasChanged();
            Loading = false;
        }

        public void CloseUpload()
        {
            DisableImport = true;
            navigationManager.NavigateTo("/setup", false, false);
        }

        private async Task StartImport()
        {
            Importing = true;
            string result;
            try
            {
                var response = await Http.PostAsJsonAsync("api/activities/import", fileImport);
                result = await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                // A request that gets no answer is shown as the import error as well.
                result = ex.Message;
            }

            Importing = false;
            // An empty response body counts as success. Any other text, whether an error body from
            // the server or an exception message from above, is shown to the user.
            if (result != "")
            {
                await dialogService.AlertAsync("Import went wrong: " + result);
            }
            StateHasChanged();

        }

        public void ImportControl()
        {
            // Runs when the uploader raises OnActionComplete. Re-rendering then passes false to
            // the Import button's Disabled attribute.
            DisableImport = false;
        }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diffing can match elements between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Import Activities</h3>\n\n");
            builder.OpenElement(1, "label");
            builder.AddAttribute(2, "class", "switch-description");
            builder.AddContent(3, Loc["Choose spreadsheet (excel) file with activity data for importing"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(4, "\n\n");

            builder.OpenComponent<SfUploader>(5);
            builder.AddAttribute(6, "ID", "UploadFiles");
            // Only one file can be chosen, which is why OnChange reads only Files[0].
            builder.AddAttribute(7, "AllowMultiple", false);
            builder.AddAttribute(8, "AllowedExtensions", ".xlsx, .xls, .xlms, .xml");
            builder.AddAttribute(9, "ShowProgressBar", true);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(uploaderBuilder =>
            {
                uploaderBuilder.OpenComponent<UploaderEvents>(11);
                uploaderBuilder.AddAttribute(12, "ValueChange", EventCallback.Factory.Create<UploadChangeEventArgs>(this, OnChange));
                uploaderBuilder.AddAttribute(13, "OnActionComplete", EventCallback.Factory.Create<ActionCompleteEventArgs>(this, ImportControl));
                uploaderBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(14, "\n\n<br>\n");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "style", "margin-top: 5px; align-items:center");

            builder.OpenComponent<SfButton>(17);
            builder.AddAttribute(18, "CssClass", "e-success");
            // Disabled is read from DisableImport on each render, so the button's state changes
            // only after a re-render.
            builder.AddAttribute(19, "Disabled", DisableImport);
            builder.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, StartImport));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(22, Loc["Import"].Value);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(23, "\n    ");

            builder.OpenComponent<SfButton>(24);
            builder.AddAttribute(25, "CssClass", "e-warning");
            builder.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseUpload));
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(28, Loc["Back"].Value);
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.AddMarkupContent(29, "\n<br>");
        }


    }
}
