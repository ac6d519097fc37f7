// Stand-in for Syncfusion Blazor's SfCheckBox<TChecked> and SfSwitch<TChecked>
// (Syncfusion.Blazor.Buttons), made for this project: plain checkbox inputs whose state binds both
// ways (Checked/CheckedChanged) and raises ValueChange; extra attributes go on the input.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Buttons;

/// <summary>
/// Each component keeps its checked state in a ToggleState, which takes the Checked parameter on
/// the first call and after that only when it differs from the last one passed in, so a user's flip
/// survives re-renders that repeat the old value. A change then converts the new on/off to TChecked
/// and raises CheckedChanged before ValueChange.
/// </summary>
public class SfCheckBox<TChecked> : ComponentBase
{
    [Parameter] public TChecked Checked { get; set; }
    [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
    [Parameter] public Expression<Func<TChecked>> CheckedExpression { get; set; }
    [Parameter] public Expression<Func<TChecked>> ValueExpression { get; set; }
    [Parameter] public string Label { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public bool Indeterminate { get; set; }
    [Parameter] public EventCallback<ChangeEventArgs<TChecked>> ValueChange { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    private readonly ToggleState<TChecked> state = new();

    protected override void OnParametersSet() => state.Take(Checked);

    private async Task HandleChange(ChangeEventArgs e)
    {
        var value = await state.Toggle(e, CheckedChanged, ValueChange);
        await StandInSupport.InvokeAttribute(HtmlAttributes, "onchange", new ChangeEventArgs { Value = value });
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", StandInSupport.Classes("e-checkbox-wrapper e-wrapper", Disabled ? "e-checkbox-disabled" : null, CssClass));
        builder.OpenElement(2, "input");
        builder.AddMultipleAttributes(3, StandInSupport.Without(HtmlAttributes, "onchange"));
        builder.AddAttribute(4, "type", "checkbox");
        builder.AddAttribute(5, "class", "e-control e-checkbox e-lib");
        builder.AddAttribute(6, "checked", state.IsOn);
        builder.AddAttribute(7, "disabled", Disabled);
        // Indeterminate only sets aria-checked here, while Syncfusion's SfCheckBox also draws the
        // mixed state on the box.
        if (Indeterminate) builder.AddAttribute(8, "aria-checked", "mixed");
        builder.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleChange));
        builder.CloseElement();
        if (!string.IsNullOrEmpty(Label))
        {
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "e-label");
            builder.AddContent(12, Label);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

public class SfSwitch<TChecked> : ComponentBase
{
    [Parameter] public TChecked Checked { get; set; }
    [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
    [Parameter] public Expression<Func<TChecked>> CheckedExpression { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public string Name { get; set; }
    [Parameter] public EventCallback<ChangeEventArgs<TChecked>> ValueChange { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    private readonly ToggleState<TChecked> state = new();

    protected override void OnParametersSet() => state.Take(Checked);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", StandInSupport.Classes("e-switch-wrapper", state.IsOn ? "e-switch-active" : null, Disabled ? "e-switch-disabled" : null, CssClass));
        builder.AddAttribute(2, "style", "display:inline-flex;align-items:center;cursor:pointer");
        builder.OpenElement(3, "input");
        builder.AddMultipleAttributes(4, StandInSupport.Without(HtmlAttributes, "TValue"));
        builder.AddAttribute(5, "type", "checkbox");
        builder.AddAttribute(6, "role", "switch");
        builder.AddAttribute(7, "class", "e-control e-switch e-lib");
        builder.AddAttribute(8, "name", Name);
        builder.AddAttribute(9, "checked", state.IsOn);
        if (Disabled) builder.AddAttribute(10, "disabled", true);
        builder.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => state.Toggle(e, CheckedChanged, ValueChange)));
        builder.CloseElement();
        builder.OpenElement(12, "span");
        builder.AddAttribute(13, "class", state.IsOn ? "e-switch-inner e-switch-active" : "e-switch-inner");
        builder.CloseElement();
        builder.CloseElement();
    }
}

/// <summary>The checked state shared by SfCheckBox and SfSwitch: kept from the parameter, flipped by the user.</summary>
internal sealed class ToggleState<TChecked>
{
    private bool initialized;
    private TChecked lastParameter, current;

    public bool IsOn => current is bool on && on;

    public void Take(TChecked parameter)
    {
        if (initialized && EqualityComparer<TChecked>.Default.Equals(parameter, lastParameter)) return;
        initialized = true;
        lastParameter = current = parameter;
    }

    public async Task<TChecked> Toggle(ChangeEventArgs e, EventCallback<TChecked> changed, EventCallback<ChangeEventArgs<TChecked>> valueChange)
    {
        var on = e.Value is bool b ? b : !IsOn;
        StandInSupport.TryConvert(on, out TChecked value);
        current = value;
        await changed.InvokeAsync(value);
        await valueChange.InvokeAsync(new ChangeEventArgs<TChecked> { Checked = value });
        return value;
    }
}
