/*
 * Admin-only page that lists the application's users in a Syncfusion grid, lets an admin switch
 * each user's active flag against a license limit, and opens invite and edit dialogs.
 * OnInitializedAsync loads the users from the API, forces every Owner to be active, and counts the
 * active users. BuildRenderTree then draws a spinner, a license summary, the grid, the buttons and
 * three dialogs. The user array, ActiveUsersCount and the captured Grid reference are shared
 * between the event handlers and rendering. The grid only exists once loading has finished, so
 * Grid stays null until then.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using SELVANO.Client.Resources;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup.Access;

[Authorize(Roles = "Admin")]
[Route("/accessusers/browse")]
public class AccessUsersBrowse : ComponentBase
{
    /// <summary>
    /// Filled in by the reference capture on the grid component. It stays null while the spinner is
    /// showing, because the grid is not rendered during that time.
    /// </summary>
    private SfGrid<AspNetUser> Grid;
    /// <summary>
    /// Used as the grid's DataSource. It is loaded in OnInitializedAsync and fetched again by
    /// RefreshGrid and CloseAccessUserInviteForm.
    /// </summary>
    private AspNetUser[] aspNetUsers;
    private AccessUserEditDlg EditDlg;
    /// <summary>
    /// Stays true until the first load completes. The same flag disables both the Invite and the
    /// Back buttons.
    /// </summary>
    public bool DisableAddUserButton { get; set; } = true;
    /// <summary>
    /// Two-way bound to the invite dialog's Visible parameter, so setting it to true opens the
    /// dialog.
    /// </summary>
    public bool ShowInviteDialog { get; set; } = false;
    private SfDialog AccessUsersInviteFormDlg;
    private AccessUserInviteForm AccessUserInviteForm;
    private SfDialog CantEditOwnUserDlg;
    /// <summary>
    /// Bound to the information dialog's visibility. DlgButtonClick clears it.
    /// </summary>
    public bool ShowCantEditOwnUserDlg { get; set; } = false;
    /// <summary>
    /// Recomputed in OnInitializedAsync and then adjusted by Clicked. It is compared against
    /// AppData.Licenseinfo.LicenseNumber both for display and for the license check.
    /// </summary>
    private int ActiveUsersCount { get; set; } = 1;

    [Inject] private IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject] private SfDialogService dialogService { get; set; }
    [Inject] private AppData AppData { get; set; }
    [Inject] private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; }
    [Inject] private HttpClient Http { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }


    public void addNewUser()
    {
        ShowInviteDialog = true;
    }

    private void Back()
    {
        // forceLoad is false, so this is client-side navigation to the "setup" path relative to
        // the app's base URI.
        NavigationManager.NavigateTo("setup", false);
    }

    /// <summary>
    /// Redraws the grid from the array it already holds, without fetching from the API. It is wired
    /// to the invite dialog's OnClose.
    /// </summary>
    protected async Task RefreshAccessUsersGrid()
    {
        await Grid.Refresh();
    }

    /// <summary>
    /// Wired to the edit dialog's DataChanged callback. StateHasChanged re-renders the page so the
    /// grid gets the newly fetched array as its DataSource before Refresh runs.
    /// </summary>
    protected async Task RefreshGrid()
    {
        aspNetUsers = await Http.GetFromJsonAsync<AspNetUser[]>("api/aspnetusers");

        StateHasChanged();
        await Grid.Refresh();
    }

    private void DlgButtonClick()
    {
        ShowCantEditOwnUserDlg = false;
    }

    /// <summary>
    /// Runs from the button in the Active cell. Owner rows return before anything is changed, so
    /// owners never take part in ActiveUsersCount.
    /// </summary>
    public async void Clicked(AspNetUser val)
    {
        if (val.AspNetUserRoles.Any(r => r.Role.Name.Equals("Owner")))
        {
            await dialogService.AlertAsync("The owner must be an active user.");
            return;
        }
        if (val.Active)
        {
            val.Active = false;
            ActiveUsersCount -= 1;
        }
        else
        {
            val.Active = true;
            ActiveUsersCount += 1;
        }
        // Example: the license number is 5 and the count is 5. Activating an inactive user raises
        // the count to 6, which is above 5, so the alert is shown, the count goes back to 5 and
        // the user is set inactive again.
        if (ActiveUsersCount > AppData.Licenseinfo.LicenseNumber)
        {
            await dialogService.AlertAsync("You have no more licenses. Goto Subscritions to get more.");
            ActiveUsersCount -= 1;
            val.Active = false;
        }
        // Sends the user's final Active state to the API on every path that gets this far. The
        // response is not checked.
        await Http.PutAsJsonAsync<AspNetUser>("/api/aspnetusers/" + val.Id, val);
        StateHasChanged();
        await Grid.Refresh();
    }

    public async Task RecordClickHandler(RecordClickEventArgs<AspNetUser> args)
    {
        // Clicks in the Active column are ignored here, so pressing the toggle button there does
        // not also open the editor.
        if (args.Column.Field != "Active")
        {
            var Id = args.RowData.Id;
            var authstate = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();

            aspNetUsers.Where(u => u.UserName == authstate.User.Identity.Name.ToString())
                .FirstOrDefault();

            // The editor is given only the row's Id.
            await EditDlg.ShowEditor(Id);
        }
    }

    /// <summary>
    /// Joins the user's role names with ", " and then removes the trailing separator. For example,
    /// Admin and Owner become "Admin, Owner, " and then "Admin, Owner". A user with no roles gives
    /// an empty string.
    /// </summary>
    protected string GetRolesString(AspNetUser usr)
    {
        string roles = "";
        foreach (var r in usr.AspNetUserRoles)
        {
            roles += r.Role.Name + ", ";
        }
        char[] charsToTrim = { ',', ' ' };
        if (roles != "")
        {
            // TrimEnd strips every trailing comma and space, including any that end the last role
            // name itself.
            roles = roles.TrimEnd(charsToTrim);
        }

        return roles;
    }

    /// <summary>
    /// While this is true, only the spinner and the dialogs are rendered.
    /// </summary>
    private bool SpinnerVisible { get; set; }
    protected override async Task OnInitializedAsync()
    {
        SpinnerVisible = true;
        aspNetUsers = await Http.GetFromJsonAsync<AspNetUser[]>("api/aspnetusers");
        DisableAddUserButton = false;
        // Any Owner stored as inactive is set active and saved, one PUT per such user, before
        // counting starts.
        foreach (var u in aspNetUsers)
        {
            if (u.AspNetUserRoles.Any(r => r.Role.Name.Equals("Owner")) && !u.Active)
            {
                u.Active = true;
                await Http.PutAsJsonAsync<AspNetUser>("/api/aspnetusers/" + u.Id, u);
            }
        }
        ActiveUsersCount = aspNetUsers.Where(c => c.Active.Equals(true)).Count();
        ActiveUsersCount -= 1; //Owner don't count
        SpinnerVisible = false;
    }

    /// <summary>
    /// Closes the invite dialog and fetches the users again. It then re-renders so the grid
    /// receives the new array before it is refreshed.
    /// </summary>
    public async Task CloseAccessUserInviteForm()
    {
        ShowInviteDialog = false;
        aspNetUsers = await Http.GetFromJsonAsync<AspNetUser[]>("api/aspnetusers");

        StateHasChanged();
        await Grid.Refresh();
    }

    /// <summary>
    /// The sequence numbers are fixed constants for each position in the tree. The renderer diffs
    /// by these numbers, so they must stay constant and must not be reused for different content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfSpinner>(0);
        builder.AddAttribute(1, "Label", (string)Loc["Loading users..."]);
        builder.AddAttribute(2, "Visible", SpinnerVisible);
        builder.AddAttribute(3, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => SpinnerVisible = value));
        builder.CloseComponent();

        // The header, the grid and the buttons appear only after loading has finished.
        if (!SpinnerVisible)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "control-section main-padded");
            builder.AddMarkupContent(6, "<br>\n        ");
            builder.OpenElement(7, "h3");
            builder.AddContent(8, (string)Loc["Login & Security Management"]);
            builder.CloseElement();
            builder.OpenElement(10, "p");
            // Renders text such as "3 active users of 5 available", with localized words around
            // the two numbers.
            builder.AddContent(11, ActiveUsersCount);
            builder.AddContent(12, " ");
            builder.AddContent(13, (string)Loc["active users of"]);
            builder.AddContent(14, " ");
            builder.AddContent(15, AppData.Licenseinfo.LicenseNumber);
            builder.AddContent(16, " ");
            builder.AddContent(17, (string)Loc["available"]);
            builder.CloseElement();

            builder.OpenComponent<SfGrid<AspNetUser>>(19);
            builder.AddAttribute(20, "ID", "Grid");
            builder.AddAttribute(21, "DataSource", aspNetUsers);
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridEvents<AspNetUser>>(23);
                // Row clicks go to RecordClickHandler, which opens the edit dialog.
                gridBuilder.AddAttribute(24, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<AspNetUser>>(this, RecordClickHandler));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(26);
                gridBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(28);
                    columnsBuilder.AddAttribute(29, "Field", "Id");
                    columnsBuilder.AddAttribute(30, "HeaderText", "ID");
                    columnsBuilder.AddAttribute(31, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(32, "Width", "20");
                    // The hidden Id column is the grid's primary key, and the editor also receives
                    // this Id.
                    columnsBuilder.AddAttribute(33, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(34, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(36);
                    columnsBuilder.AddAttribute(37, "Field", "UserName");
                    columnsBuilder.AddAttribute(38, "HeaderText", (string)Loc["UserId"]);
                    columnsBuilder.AddAttribute(39, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(40, "Width", "100");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(42);
                    // The Field is UserName, but the Template replaces the cell content with the
                    // joined role names.
                    columnsBuilder.AddAttribute(43, "Field", "UserName");
                    columnsBuilder.AddAttribute(44, "HeaderText", (string)Loc["Roles"]);
                    columnsBuilder.AddAttribute(45, "TextAlign", TextAlign.Left);
                    columnsBuilder.AddAttribute(46, "Width", "200");
                    columnsBuilder.AddAttribute(47, "Template", (RenderFragment<object>)(context => cellBuilder =>
                    {
                        var usr = context as AspNetUser;
                        cellBuilder.OpenElement(48, "div");
                        cellBuilder.AddContent(49, GetRolesString(usr));
                        cellBuilder.CloseElement();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(51);
                    columnsBuilder.AddAttribute(52, "Field", "Active");
                    columnsBuilder.AddAttribute(53, "DisplayAsCheckBox", true);
                    columnsBuilder.AddAttribute(54, "HeaderText", (string)Loc["Active"]);
                    columnsBuilder.AddAttribute(55, "TextAlign", TextAlign.Center);
                    columnsBuilder.AddAttribute(56, "Width", "50");
                    // Shows a check-icon button that is green when the user is active and red when
                    // inactive. Either one calls Clicked with that row's user.
                    columnsBuilder.AddAttribute(57, "Template", (RenderFragment<object>)(context => cellBuilder =>
                    {
                        var usr = context as AspNetUser;
                        cellBuilder.OpenElement(58, "div");
                        cellBuilder.AddAttribute(59, "class", "image");
                        if (usr.Active)
                        {
                            cellBuilder.OpenComponent<SfButton>(60);
                            cellBuilder.AddAttribute(61, "style", "color: green");
                            cellBuilder.AddAttribute(62, "IconCss", "e-icons e-check-small");
                            cellBuilder.AddAttribute(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Clicked(usr)));
                            cellBuilder.CloseComponent();
                        }
                        else
                        {
                            cellBuilder.OpenComponent<SfButton>(64);
                            cellBuilder.AddAttribute(65, "style", "color: red");
                            cellBuilder.AddAttribute(66, "IconCss", "e-icons e-check-small");
                            cellBuilder.AddAttribute(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Clicked(usr)));
                            cellBuilder.CloseComponent();
                        }
                        cellBuilder.CloseElement();
                    }));
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Assigns Grid once the grid component exists. The refresh methods depend on this
            // reference.
            builder.AddComponentReferenceCapture(68, value => Grid = (SfGrid<AspNetUser>)value);
            builder.CloseComponent();

            builder.AddMarkupContent(69, "\n        <br>\n        ");
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "text-right");
            builder.OpenComponent<SfButton>(72);
            builder.AddAttribute(73, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, addNewUser));
            builder.AddAttribute(74, "IsPrimary", true);
            builder.AddAttribute(75, "Disabled", DisableAddUserButton);
            builder.AddAttribute(76, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(77, "Invite new user")));
            builder.CloseComponent();
            builder.OpenComponent<SfButton>(79);
            builder.AddAttribute(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
            builder.AddAttribute(81, "IsPrimary", true);
            // Back uses the same flag as Invite, so both stay disabled until loading is done.
            builder.AddAttribute(82, "Disabled", DisableAddUserButton);
            builder.AddAttribute(83, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(84, "Back")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<SfDialog>(85);
        builder.AddAttribute(86, "Width", "400px");
        builder.AddAttribute(87, "MinHeight", "200px");
        builder.AddAttribute(88, "AllowDragging", true);
        builder.AddAttribute(89, "IsModal", true);
        builder.AddAttribute(90, "ShowCloseIcon", true);
        builder.AddAttribute(91, "Visible", ShowInviteDialog);
        builder.AddAttribute(92, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowInviteDialog = value));
        builder.AddAttribute(93, "ChildContent", (RenderFragment)(dialogBuilder =>
        {
            dialogBuilder.OpenComponent<DialogTemplates>(94);
            dialogBuilder.AddAttribute(95, "Header", (RenderFragment)(headerBuilder => headerBuilder.AddContent(96, "Invite User")));
            dialogBuilder.AddAttribute(97, "Content", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<AccessUserInviteForm>(98);
                contentBuilder.AddAttribute(99, "parentDialog", AccessUsersInviteFormDlg);
                contentBuilder.AddAttribute(100, "AccessUsersBrowseParent", this);
                contentBuilder.AddComponentReferenceCapture(101, value => AccessUserInviteForm = (AccessUserInviteForm)value);
                contentBuilder.CloseComponent();
            }));
            dialogBuilder.CloseComponent();
            dialogBuilder.OpenComponent<DialogEvents>(103);
            // Closing the dialog redraws the grid from the current array without fetching from the
            // server.
            dialogBuilder.AddAttribute(104, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, RefreshAccessUsersGrid));
            dialogBuilder.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(105, value => AccessUsersInviteFormDlg = (SfDialog)value);
        builder.CloseComponent();

        // Always rendered, even while loading, so EditDlg is set by the time a row can be clicked.
        // Its DataChanged callback reloads the users.
        builder.OpenComponent<AccessUserEditDlg>(107);
        builder.AddAttribute(108, "DataChanged", EventCallback.Factory.Create(this, RefreshGrid));
        builder.AddComponentReferenceCapture(109, value => EditDlg = (AccessUserEditDlg)value);
        builder.CloseComponent();

        // A modal information dialog shown whenever ShowCantEditOwnUserDlg is true. Its OK button
        // hides it through DlgButtonClick.
        builder.OpenComponent<SfDialog>(111);
        builder.AddAttribute(112, "Width", "335px");
        builder.AddAttribute(113, "IsModal", true);
        builder.AddAttribute(114, "Visible", ShowCantEditOwnUserDlg);
        builder.AddAttribute(115, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCantEditOwnUserDlg = value));
        builder.AddAttribute(116, "ChildContent", (RenderFragment)(dialogBuilder =>
        {
            dialogBuilder.OpenComponent<DialogTemplates>(117);
            dialogBuilder.AddAttribute(118, "Header", (RenderFragment)(headerBuilder => headerBuilder.AddContent(119, " Information ")));
            dialogBuilder.AddAttribute(120, "Content", (RenderFragment)(contentBuilder => contentBuilder.AddMarkupContent(121, "<p>Du kan ikke lave ændringer til din egen bruger.</p>")));
            dialogBuilder.CloseComponent();
            dialogBuilder.OpenComponent<DialogButtons>(123);
            dialogBuilder.AddAttribute(124, "ChildContent", (RenderFragment)(buttonsBuilder =>
            {
                buttonsBuilder.OpenComponent<DialogButton>(125);
                buttonsBuilder.AddAttribute(126, "Content", "OK");
                buttonsBuilder.AddAttribute(127, "IsPrimary", true);
                buttonsBuilder.AddAttribute(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DlgButtonClick));
                buttonsBuilder.CloseComponent();
            }));
            dialogBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Inline global style that sets 20% side margins on .control-section, narrowed to 10% on
        // screens 768px wide or less.
        builder.AddMarkupContent(130, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
    }

}
