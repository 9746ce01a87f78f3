// Stand-in for Syncfusion.Blazor.DropDowns.ComboBoxTemplates<TItem> and DropDownListTemplates<TItem>: the item
// (and selected-value) templates of the parent drop-down.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    internal interface IItemTemplateHost<TItem>
    {
        void SetTemplates(RenderFragment<TItem> itemTemplate, RenderFragment<TItem> valueTemplate);
    }

    public class ComboBoxTemplates<TItem> : ComponentBase
    {
        [CascadingParameter] internal IItemTemplateHost<TItem> Host { get; set; }

        /// <summary>
        /// This stub takes only ItemTemplate, while Syncfusion's ComboBoxTemplates also has header,
        /// footer, group and no-records templates.
        /// </summary>
        [Parameter] public RenderFragment<TItem> ItemTemplate { get; set; }

        protected override void OnParametersSet()
        {
            Host?.SetTemplates(ItemTemplate, null);
        }
    }

    public class DropDownListTemplates<TItem> : ComponentBase
    {
        [CascadingParameter] internal IItemTemplateHost<TItem> Host { get; set; }

        [Parameter] public RenderFragment<TItem> ItemTemplate { get; set; }
        [Parameter] public RenderFragment<TItem> ValueTemplate { get; set; }

        protected override void OnParametersSet()
        {
            Host?.SetTemplates(ItemTemplate, ValueTemplate);
        }
    }
}
