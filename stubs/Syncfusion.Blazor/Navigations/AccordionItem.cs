// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// One item of SfAccordion: a header that toggles it and its ContentTemplate while expanded.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Navigations;

public class AccordionItem : ComponentBase, IDisposable
{
    [CascadingParameter] private SfAccordion Accordion { get; set; }

    [Parameter] public string Header { get; set; }
    [Parameter] public string Id { get; set; }
    [Parameter] public bool Expanded { get; set; }
    [Parameter] public EventCallback<bool> ExpandedChanged { get; set; }
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public RenderFragment ContentTemplate { get; set; }

    protected override void OnInitialized() => Accordion?.AddItem(this);

    /// <summary>Expands or collapses this item and raises ExpandedChanged and the accordion's event.</summary>
    internal async Task SetExpandedAsync(bool expanded)
    {
        if (Expanded == expanded)
        {
            return;
        }
        Expanded = expanded;
        StateHasChanged();
        await ExpandedChanged.InvokeAsync(expanded);
        if (Accordion != null)
        {
            // Only Expanded or Collapsed is raised here. Syncfusion's accordion first raises a
            // cancellable Expanding or Collapsing; this stub has no such step, so a handler cannot
            // stop the change.
            await (expanded ? Accordion.ItemExpandedAsync(this) : Accordion.ItemCollapsedAsync(this));
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-acrdn-item" + (Expanded ? " e-select e-expand-state" : ""));
        if (!string.IsNullOrEmpty(Id))
        {
            builder.AddAttribute(2, "id", Id);
        }
        if (!Visible)
        {
            builder.AddAttribute(3, "style", "display:none;");
        }

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "e-acrdn-header");
        builder.AddAttribute(6, "role", "button");
        builder.AddAttribute(7, "aria-expanded", Expanded ? "true" : "false");
        builder.AddAttribute(8, "style", "display:flex;align-items:center;cursor:pointer;padding:8px 12px;border-bottom:1px solid #dee2e6;");
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetExpandedAsync(!Expanded)));
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "e-acrdn-header-content");
        builder.AddAttribute(12, "style", "flex:1 1 auto;");
        builder.AddContent(13, Header);
        builder.CloseElement();
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "e-toggle-icon");
        builder.AddContent(16, Expanded ? "\u25b4" : "\u25be");
        builder.CloseElement();
        builder.CloseElement();

        if (Expanded)
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "e-acrdn-panel");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "e-acrdn-content");
            builder.AddAttribute(21, "style", "padding:8px 12px;");
            builder.AddContent(22, ContentTemplate);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    public void Dispose() => Accordion?.RemoveItem(this);
}
