// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// One item of SfTab. It registers with the tab, which renders its header (HeaderTemplate, or the
// TabHeader text in ChildContent) and its ContentTemplate.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations;

public class TabItem : ComponentBase, IDisposable
{
    [CascadingParameter] private SfTab Tab { get; set; }

    [Parameter] public string ID { get; set; }
    [Parameter] public int TabIndex { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter] public RenderFragment ContentTemplate { get; set; }
    [Parameter] public RenderFragment HeaderTemplate { get; set; }

    internal string HeaderText { get; set; }

    internal void HeaderChanged() => Tab?.HeaderChanged();

    protected override void OnInitialized() => Tab?.AddItem(this);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // ChildContent holds the TabHeader, which hands its text to this item.
        builder.OpenComponent<CascadingValue<TabItem>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
    }

    public void Dispose() => Tab?.RemoveItem(this);
}
