/*
 * Renders a page at /globalsearch/{SearchValue} with a toolbar of eight labelled switches above a
 * GlobalSearchBrowse results component. Each switch is bound two-way to one private flag through
 * AddSwitchItem, and the same flags are passed to GlobalSearchBrowse on every render. Toggling a
 * switch sets its flag and re-renders the page, which hands the new filter set to the results
 * component. Initialization is held until the shared AppData has a current company ID.
 */
using System.Linq.Expressions;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SELVANO.Client.Resources;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;

namespace SELVANO.Client.Pages.GlobalSearch;

[Route("/globalsearch/{SearchValue}")]

public class GlobalSearchView : ComponentBase
{
    [Inject]
    private IStringLocalizer<GlobalRes> Loc { get; set; }

    [Inject]
    private HttpClient http { get; set; }

    [Inject]
    private AppData appdata { get; set; }

    [Parameter]
    public string SearchValue { get; set; }

    private bool SearchCompanies { get; set; } = true;
    private bool SearchContacts { get; set; } = true;
    private bool SearchActivities { get; set; } = true;
    private bool SearchProjects { get; set; } = true;
    private bool SearchOpportunities { get; set; } = true;
    private bool SearchQuotes { get; set; } = true;
    private bool SearchDocuments { get; set; } = true;
    /// <summary>
    /// The seven category flags start true and this one starts false, so the first search covers
    /// every category without the company option.
    /// </summary>
    private bool SearchOnCompany { get; set; } = false;

    protected override async Task OnInitializedAsync()
    {

        // Polls once a second with no timeout, so initialization never completes if
        // CurrentCompanyID never gets a value.
        while (!appdata.CurrentCompanyID.HasValue)
        {
            await Task.Delay(1000);
        }

    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfToolbar>(0);
        builder.AddAttribute(1, "Width", "100%");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(toolbar =>
        {
            toolbar.OpenComponent<ToolbarItems>(0);
            toolbar.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
            {
                // Each call gets its own sequence number from 0 to 7, which AddSwitchItem uses to
                // open a region. The setter lambda and the getter expression point at the same
                // flag.
                AddSwitchItem(items, 0, "Companies", SearchCompanies, value => SearchCompanies = value, () => SearchCompanies);
                AddSwitchItem(items, 1, "Contacts", SearchContacts, value => SearchContacts = value, () => SearchContacts);
                AddSwitchItem(items, 2, "Activities", SearchActivities, value => SearchActivities = value, () => SearchActivities);
                AddSwitchItem(items, 3, "Projects", SearchProjects, value => SearchProjects = value, () => SearchProjects);
                AddSwitchItem(items, 4, "Opportinities", SearchOpportunities, value => SearchOpportunities = value, () => SearchOpportunities);
                AddSwitchItem(items, 5, "Quotes", SearchQuotes, value => SearchQuotes = value, () => SearchQuotes);
                AddSwitchItem(items, 6, "Documents", SearchDocuments, value => SearchDocuments = value, () => SearchDocuments);
                AddSwitchItem(items, 7, "On Company", SearchOnCompany, value => SearchOnCompany = value, () => SearchOnCompany);
            }));
            toolbar.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n");
        // The flags are read at render time, so a switch change reaches this component only after
        // the page re-renders.
        builder.OpenComponent<GlobalSearchBrowse>(4);
        builder.AddAttribute(5, "SearchValue", SearchValue);
        builder.AddAttribute(6, "SearchOnCompany", SearchOnCompany);
        builder.AddAttribute(7, "SearchActivities", SearchActivities);
        builder.AddAttribute(8, "SearchCompanies", SearchCompanies);
        builder.AddAttribute(9, "SearchContacts", SearchContacts);
        builder.AddAttribute(10, "SearchDocuments", SearchDocuments);
        builder.AddAttribute(11, "SearchOpportunities", SearchOpportunities);
        builder.AddAttribute(12, "SearchQuotes", SearchQuotes);
        builder.AddAttribute(13, "SearchProjects", SearchProjects);
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\n\n");
        // Right-aligns the toolbar items and puts a 0.5rem gap between them.
        builder.AddMarkupContent(15, "<style>\n    .e-toolbar .e-toolbar-items {\n        justify-content: right;\n        width: 100%;\n        gap: 0.5rem;\n    }\n</style>");
    }

    /// <summary>
    /// Adds one Input-type toolbar item whose template shows the label followed by an SfSwitch. The
    /// region opened from sequence lets the inner sequence numbers restart at 0 for every item
    /// without clashing.
    /// </summary>
    private void AddSwitchItem(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<ToolbarItem>(0);
        builder.AddAttribute(1, "Type", ItemType.Input);
        builder.AddAttribute(2, "Template", (RenderFragment)(template =>
        {
            template.AddMarkupContent(0, "<span>" + label + "</span>\n                ");
            template.OpenComponent<SfSwitch<bool>>(1);
            template.AddAttribute(2, "Checked", value);
            // Creating the callback with this as receiver makes the page re-render after setValue
            // updates the flag.
            template.AddAttribute(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
            template.AddAttribute(4, "CheckedExpression", valueExpression);
            template.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

}
