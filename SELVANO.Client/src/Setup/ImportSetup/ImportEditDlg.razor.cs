/*
 * Dialog component that creates or edits a file-import record and sends it to the server.
 * ShowEditor must run first: it loads an existing record by id over HTTP, or builds a blank one
 * for "new", binds it to a fresh EditContext and shows the dialog. LoadFile copies the chosen
 * upload into that record, and SaveAndRun2 validates it, posts new records or puts existing ones,
 * then raises DataChanged.
 */
using BlazorDialog;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Inputs;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.ImportSetup;

public partial class ImportEditDlg : ComponentBase
{
    [Parameter] public EventCallback DataChanged { get; set; }
    [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] IBlazorDialogService dialogService { get; set; }
    [Inject] private NavigationManager navigationManager { get; set; }
    [Inject] private AppData appData { get; set; }
    [Inject] private HttpClient Http { get; set; }

    private FileImport fileImport = new FileImport();

    Dictionary<string, object> htmlAttribute = new Dictionary<string, object>()
    {
        {"rows", "8"}
    };

    private bool IsVisible;
    private EditContext? editContext;
    /// <summary>
    /// Holds -1 for a record not yet saved, which makes SaveAndRun2 post instead of put.
    /// </summary>
    public int FileImportId { set; get; }

    public async Task ShowEditor(string id)
    {
        if (id != "new")
        {
            // Convert.ToInt32 throws if id is neither "new" nor numeric.
            FileImportId = Convert.ToInt32(id);
            fileImport = await Http.GetFromJsonAsync<FileImport>("/api/fileimports/" + FileImportId.ToString());
            editContext = new EditContext(fileImport);

        }
        else
        {
            FileImportId = -1;
            fileImport = new FileImport();
            fileImport.InputType = "xlsx";
            editContext = new EditContext(fileImport);
        }

        fileImport.Taken = true;
        IsVisible = true;

        StateHasChanged();
    }

    bool SpinnerVisible { get; set; } = false;
    /// <summary>
    /// Passing run as true saves Taken as false, and false saves it as true.
    /// </summary>
    async Task SaveAndRun2(bool run)
    {
        SpinnerVisible = true;

        fileImport.Taken = !run;

        if (!editContext.Validate())
        {
            // On failed validation Taken returns to its value on opening and the dialog stays
            // visible for correction.
            fileImport.Taken = true;

            SpinnerVisible = false;

            return;
        }
        IsVisible = false;

        if (FileImportId != -1)
        {
            if (!(await Http.PutAsJsonAsync("/api/fileimports/" + FileImportId.ToString(), fileImport)).IsSuccessStatusCode) return;
            await DataChanged.InvokeAsync();
        }
        else
        {
            string url = $"api/fileimports";
            if (!(await Http.PostAsJsonAsync(url, fileImport)).IsSuccessStatusCode) return;
            await DataChanged.InvokeAsync();
        }

        StateHasChanged();
        SpinnerVisible = false;
    }
    private async Task LoadFile(InputFileChangeEventArgs e)
    {
        fileImport.Input = null;

        try
        {
            fileImport.FileName = e.File.Name;
            // Reading throws above 8,000,000 bytes; the catch then leaves Input null while
            // FileName already holds the new name.
            fileImport.Input = await new StreamContent(e.File.OpenReadStream(8000000)).ReadAsByteArrayAsync();
            fileImport.InputType = "xlsx";
        }
        catch
        {
        }
    }

    private string GetAcceptedExtensions()
    {
        return ".xlsx";
    }

    void Cancel()
    {
        IsVisible = false;

        StateHasChanged();
    }

    protected override void OnInitialized()
    {
        // Gives the form an edit context before ShowEditor binds the real record.
        editContext = new EditContext(new FileImport());
    }
}
