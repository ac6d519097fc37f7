// Stand-in for Syncfusion Blazor's SfButtonGroup and ButtonGroupButton
// (Syncfusion.Blazor.SplitButtons), made for this project: a row of plain buttons. In Single mode
// they act as radio buttons (choosing one reports the others as unselected); otherwise each
// toggles on its own. Selected binds both ways through SelectedChanged.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.SplitButtons;

public class SfButtonGroup : ComponentBase
{
    [Parameter] public SelectionMode? Mode { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    internal readonly List<ButtonGroupButton> Buttons = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-btn-group");
        builder.AddAttribute(2, "role", Mode == SelectionMode.Single ? "radiogroup" : "group");
        builder.AddAttribute(3, "style", "display:inline-flex");
        builder.OpenComponent<CascadingValue<SfButtonGroup>>(4);
        builder.AddComponentParameter(5, "Value", this);
        builder.AddComponentParameter(6, "IsFixed", true);
        builder.AddComponentParameter(7, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }
}

public class ButtonGroupButton : ComponentBase, IDisposable
{
    [CascadingParameter] private SfButtonGroup Group { get; set; }
    [Parameter] public bool Selected { get; set; }
    [Parameter] public EventCallback<bool> SelectedChanged { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    private bool initialized, lastParameter;
    internal bool IsSelected { get; private set; }

    protected override void OnInitialized() => Group?.Buttons.Add(this);

    protected override void OnParametersSet()
    {
        if (initialized && Selected == lastParameter) return;
        initialized = true;
        lastParameter = IsSelected = Selected;
    }

    internal async Task SetSelected(bool selected)
    {
        if (IsSelected == selected) return;
        IsSelected = selected;
        StateHasChanged();
        await SelectedChanged.InvokeAsync(selected);
    }

    private async Task Click()
    {
        if (Group?.Mode == SelectionMode.Single)
        {
            if (IsSelected) return;
            foreach (var other in Group.Buttons.Where(b => b != this && b.IsSelected).ToList()) await other.SetSelected(false);
            await SetSelected(true);
        }
        else await SetSelected(!IsSelected);
    }

    public void Dispose() => Group?.Buttons.Remove(this);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", IsSelected ? "e-btn e-active" : "e-btn");
        builder.AddAttribute(3, "aria-pressed", IsSelected ? "true" : "false");
        builder.AddAttribute(4, "disabled", Disabled);
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
        builder.AddContent(6, ChildContent);
        builder.CloseElement();
    }
}
