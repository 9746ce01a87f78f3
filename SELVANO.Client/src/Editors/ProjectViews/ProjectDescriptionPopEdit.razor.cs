/*
 * Edits a project's description in a modal. ShowEditor fetches the project by id and opens the
 * modal, textChanged puts newly typed text in front of the existing description, and ValidSubmit
 * PUTs the project back and raises DataChanged before closing. Visibility uses two strings,
 * ModalDisplay and ModalClass, changed in separate renders with short delays.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using SELVANO.Shared.Models;
using SELVANO.Client.Services;
using Syncfusion.Blazor;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Buttons;
using static SELVANO.Client.Resources.GlobalRes;
using Microsoft.Extensions.Localization;
using SELVANO.Client.Resources;

namespace SELVANO.Client.Pages.Editors.ProjectViews;
public partial class ProjectDescriptionPopEdit : ComponentBase
{
    private bool IsVisible;
    private string textToAdd;
    private bool IsLoadingSave;
    [Parameter]
    public EventCallback DataChanged { get; set; }
    public string ProjectId { get; set; }
    Project project = new Project();

    public async Task ShowEditor(string id)
    {
        // An empty id skips the fetch, so the modal reopens on the previously loaded project and
        // text.
        if (id != "")
        {
            editHidden = true;
            textToAdd = null;

            ProjectId = id;
            project = await Http.GetFromJsonAsync<Project>("/api/projects/" + ProjectId);
        }
        await OpenModal();
        StateHasChanged();
    }

    protected void textChanged()
    {
        // Newest text goes on top: with textToAdd "B" and description "A", the result is "B", a
        // newline, then "A".
        project.Description = textToAdd + System.Environment.NewLine + project.Description;
        textToAdd = null;
    }
    bool editHidden = true;

    void InvalidFormSubmitted(EditContext editContext)
    {
        editHidden = false;
    }


    protected async Task ValidSubmit()
    {
        IsLoadingSave = true;

        if (ProjectId != "")
        {
            var response = await Http.PutAsJsonAsync($"/api/projects/{project.ID}", project);
            // On a failed response the modal stays open and DataChanged is not raised.
            if (!response.IsSuccessStatusCode)
            {
                IsLoadingSave = false;
                StateHasChanged();
                return;
            }
            await DataChanged.InvokeAsync();
        }

        IsLoadingSave = false;
        await CloseModal();
        

        StateHasChanged();
    }

    private async Task cancel()
    {
        await CloseModal();
        StateHasChanged();
    }

    #region Modal Stuff
    public async Task CloseModal()
    {
        ModalClass = "";
        // Removing the show class first gives it 250 ms to take effect visually before the element
        // is hidden with display none.
        await Task.Delay(250);
        ModalDisplay = "none;";
        StateHasChanged();
    }

    string ModalDisplay { get; set; } = "none";


    string ModalClass { get; set; } = "";

    public async Task OpenModal()
    {
        ModalDisplay = "block;";
        StateHasChanged(); // cause the next case to render 
        // The element must already be rendered with display block when show is added, or the class
        // change is not seen as a transition.
        await Task.Delay(100); // <<<<< key here 
        ModalClass = "show";
        StateHasChanged();
    }
    #endregion

    Dictionary<string, object> htmlAttribute = new Dictionary<string, object>() { { "rows", "20" } };
}
