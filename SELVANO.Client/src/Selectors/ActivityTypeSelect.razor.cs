/*
 * Renders a filterable Syncfusion drop-down of the activity types held in the injected AppData
 * list and reports the chosen item's Id to the parent through ActivityTypeChanged. The
 * ActivityType parameter sets the shown value. Picking an item writes the value back locally
 * through ValueChanged, and the nested events component calls OnChange, which forwards the Id.
 */
using System.Linq.Expressions;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using static SELVANO.Client.Services.AppData;

namespace SELVANO.Client.Pages.Selectors;
public class ActivityTypeSelect : ComponentBase
{
    [Inject] IStringLocalizer<GlobalRes> Loc { get; set; } = default!;
    [Inject] AppData appData { get; set; } = default!;
    private int DropVal { get; set; } = 3;

    [Parameter] public int ActivityType { get; set; } = 0;
    [Parameter] public EventCallback<int> ActivityTypeChanged { get; set; }
    public async Task OnChange(ChangeEventArgs<int, ActivityTypeData> args)
    {
        // If the change event carries no item, the parent is not notified.
        if (args.ItemData != null)
        {
            await ActivityTypeChanged.InvokeAsync(Convert.ToInt32(args.ItemData.Id));
        }

    }

    /// <summary>
    /// The sequence numbers must stay the same on every render so that Blazor's diffing can match
    /// the frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDropDownList<int, ActivityTypeData>>(0);
        builder.AddAttribute(1, "CssClass", "select2 form-select");
        builder.AddAttribute(2, "AllowFiltering", true);
        builder.AddAttribute(3, "PopupHeight", "300px");
        builder.AddAttribute(4, "PopupWidth", "300px");
        builder.AddAttribute(5, "Placeholder", (string)Loc["Select Type"]);
        builder.AddAttribute(6, "DataSource", (IEnumerable<ActivityTypeData>)appData.activityTypeData);
        builder.AddAttribute(7, "Value", ActivityType);
        // Together with ValueExpression, this works like @bind-Value. It only updates the local
        // field, so the parent hears of changes through OnChange.
        builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<int>(this, value => ActivityType = value));
        builder.AddAttribute(9, "ValueExpression", (Expression<Func<int>>)(() => ActivityType));
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropDownListEvents<int, ActivityTypeData>>(11);
            content.AddAttribute(12, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<int, ActivityTypeData>>(this, OnChange));
            content.CloseComponent();
            content.OpenComponent<DropDownListFieldSettings>(14);
            // These map the display text, icon class and value to the TypeName, Class and Id
            // properties of ActivityTypeData.
            content.AddAttribute(15, "Text", "TypeName");
            content.AddAttribute(16, "IconCss", "Class");
            content.AddAttribute(17, "Value", "Id");
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
