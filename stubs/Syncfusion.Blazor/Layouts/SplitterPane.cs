// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Layouts), made for this project.
// One pane of SfSplitter showing its ContentTemplate or ChildContent, Size wide (or sharing the
// rest). Every pane but the first draws the split bar before it; the bar's button collapses and
// expands the pane before it, or this one, whichever is Collapsible. A collapsed pane's content
// stays rendered, hidden. Panes are not resized by dragging here.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Layouts;

public class SplitterPane : ComponentBase, IDisposable
{
    private bool collapsed;

    [CascadingParameter] private SfSplitter Splitter { get; set; }

    [Parameter] public string Size { get; set; }
    [Parameter] public bool Collapsible { get; set; }
    [Parameter] public bool Resizable { get; set; } = true;
    [Parameter] public string CssClass { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter] public RenderFragment ContentTemplate { get; set; }

    protected override void OnInitialized() => Splitter?.AddPane(this);

    private async Task ToggleAsync()
    {
        collapsed = !collapsed;
        StateHasChanged();
        if (Splitter != null)
        {
            await Splitter.PaneToggledAsync(collapsed);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var previous = Splitter?.Previous(this);
        if (previous != null)
        {
            // The pane that collapses from this bar: the one before it first, else this one.
            var target = previous.Collapsible ? previous : Collapsible ? this : null;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-split-bar e-split-bar-horizontal" + (previous.Resizable && Resizable ? " e-resizable-split-bar" : ""));
            builder.AddAttribute(2, "style", "flex:0 0 " + (target == null ? "1px" : "12px")
                + ";display:flex;align-items:center;justify-content:center;background:#dee2e6;");
            if (target != null)
            {
                // The arrow points the way the bar moves.
                var towardsPrevious = target == previous ^ target.collapsed;
                builder.OpenElement(3, "button");
                builder.AddAttribute(4, "type", "button");
                builder.AddAttribute(5, "class", target.collapsed ? "e-expand" : "e-collapse");
                builder.AddAttribute(6, "title", target.collapsed ? "Expand" : "Collapse");
                builder.AddAttribute(7, "style", "border:none;background:none;padding:0;font-size:10px;cursor:pointer;");
                builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, target.ToggleAsync));
                builder.AddContent(9, towardsPrevious ? "\u25c2" : "\u25b8");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "e-pane" + (collapsed ? " e-collapsed" : "") + (Resizable ? " e-resizable" : "")
            + (string.IsNullOrEmpty(CssClass) ? "" : " " + CssClass));
        builder.AddAttribute(12, "style", (collapsed ? "display:none;" : "")
            + (string.IsNullOrEmpty(Size) ? "flex:1 1 0;min-width:0;" : $"flex:0 0 {Size};width:{Size};")
            + "overflow:auto;height:100%;");
        builder.AddContent(13, ContentTemplate);
        builder.AddContent(14, ChildContent);
        builder.CloseElement();
    }

    public void Dispose() => Splitter?.RemovePane(this);
}
