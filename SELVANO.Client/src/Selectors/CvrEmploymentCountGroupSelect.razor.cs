/*
 * Renders a filterable, clearable Syncfusion drop-down list of employment-count groups taken from
 * the injected AppData, built by hand in BuildRenderTree. The chosen group's Id is held in
 * CountId. When the list raises its ValueChange event, OnChange passes the new Id to the parent
 * through CountIdChanged and then fires DataChanged.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;

namespace SELVANO.Client.Pages.Selectors;

public class CvrEmploymentCountGroupSelect : ComponentBase
{
    [Parameter] public string?     CountId        { get; set; }
    [Parameter] public EventCallback<string>     CountIdChanged { get; set; }
    [Parameter] public EventCallback             DataChanged    { get; set; }
    
    [Inject] private  IStringLocalizer<GlobalRes> Loc           { get; set; }
    [Inject] private  AppData                     appData       { get; set; }

    private int DropVal { get; set; } = 3;

    /// <summary>
    /// CountIdChanged is always awaited before DataChanged, so the parent receives the new Id
    /// before it is told that the data changed.
    /// </summary>
    public async Task OnChange(ChangeEventArgs<string, AppData.CvrEmploymentCountGroup> args)
    {
        if (args.ItemData != null)
        {
            await CountIdChanged.InvokeAsync(args.ItemData.Id);
            await DataChanged.InvokeAsync();
        }
        else
        {
            // A null ItemData, as after the clear button, is reported as an empty string, not
            // null.
            await CountIdChanged.InvokeAsync("");
            await DataChanged.InvokeAsync();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "height: 22px;");

        builder.OpenComponent<SfDropDownList<string, AppData.CvrEmploymentCountGroup>>(2);
        builder.AddAttribute(3, "CssClass", "form-control");
        builder.AddAttribute(4, "AllowFiltering", true);
        builder.AddAttribute(5, "ShowClearButton", true);
        builder.AddAttribute(6, "PopupHeight", "300px");
        builder.AddAttribute(7, "PopupWidth", "200px");
        // The cast turns the groups collection into the IEnumerable the list expects as its data
        // source.
        builder.AddAttribute(8, "DataSource", (IEnumerable<AppData.CvrEmploymentCountGroup>)appData.CvrEmploymentGroups);
        builder.AddAttribute(9, "Value", CountId);
        // This callback only updates the local CountId. The parent is told of changes through
        // OnChange.
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => CountId = value));
        builder.AddAttribute(11, "ValueExpression", (Expression<Func<string>>)(() => CountId));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropDownListEvents<string, AppData.CvrEmploymentCountGroup>>(13);
            content.AddAttribute(14, "ValueChange",
                EventCallback.Factory.Create<ChangeEventArgs<string, AppData.CvrEmploymentCountGroup>>(this, OnChange));
            content.CloseComponent();

            content.OpenComponent<DropDownListFieldSettings>(16);
            // Items show their DisplayName property, and their Id property becomes the selected
            // value.
            content.AddAttribute(17, "Text", "DisplayName");
            content.AddAttribute(18, "Value", "Id");
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
