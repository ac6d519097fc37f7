// Stand-in for Syncfusion Blazor's SfTextBox (Syncfusion.Blazor.Inputs), made for this project:
// a plain <input>/<textarea> whose text binds both ways and raises ValueChange/OnInput/OnChange.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Inputs;

public class SfTextBox : ComponentBase
{
    [Parameter] public string Value { get; set; }
    [Parameter] public EventCallback<string> ValueChanged { get; set; }
    [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
    [Parameter] public string Placeholder { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool Enabled { get; set; } = true;
    [Parameter] public bool Readonly { get; set; }
    [Parameter] public bool Multiline { get; set; }
    [Parameter] public bool ShowClearButton { get; set; }
    /// <summary>When set, the bound value follows every keystroke instead of each committed change.</summary>
    [Parameter] public bool ValidateOnInput { get; set; }
    [Parameter] public string ID { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public InputType Type { get; set; } = InputType.Text;
    [Parameter] public FloatLabelType? FloatLabelType { get; set; }
    [Parameter] public AutoComplete? Autocomplete { get; set; }
    [Parameter] public EventCallback<ChangedEventArgs> ValueChange { get; set; }
    [Parameter] public EventCallback<ChangeEventArgs> OnInput { get; set; }
    [Parameter] public EventCallback<ChangeEventArgs> OnChange { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    private bool initialized;
    private string lastParameter;
    private string text;          // what the box shows
    private string current;       // the value as last reported through ValueChanged
    private string lastCommitted; // the value of the last ValueChange

    protected override void OnParametersSet()
    {
        if (!initialized || Value != lastParameter)
        {
            initialized = true;
            lastParameter = Value;
            text = current = lastCommitted = Value;
        }
    }

    private async Task HandleInput(ChangeEventArgs e)
    {
        text = e.Value?.ToString() ?? "";
        if (ValidateOnInput && text != current)
        {
            current = text;
            await ValueChanged.InvokeAsync(current);
        }
        await OnInput.InvokeAsync(e);
    }

    private async Task HandleChange(ChangeEventArgs e)
    {
        text = e.Value?.ToString() ?? "";
        await Commit();
        await OnChange.InvokeAsync(e);
    }

    private async Task Commit()
    {
        if (text != current)
        {
            current = text;
            await ValueChanged.InvokeAsync(current);
        }
        if (text != lastCommitted)
        {
            lastCommitted = text;
            await ValueChange.InvokeAsync(new ChangedEventArgs { Value = text });
        }
    }

    private async Task Clear()
    {
        text = "";
        await Commit();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var floating = FloatLabelType == Inputs.FloatLabelType.Always
            || (FloatLabelType == Inputs.FloatLabelType.Auto && !string.IsNullOrEmpty(text));
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", StandInSupport.Classes("e-input-group e-control-wrapper", Multiline ? "e-multi-line-input" : null,
            FloatLabelType != null ? "e-float-input" : null, Enabled ? null : "e-disabled", CssClass));
        if (!string.IsNullOrEmpty(Width)) builder.AddAttribute(2, "style", $"width:{Width}");
        if (floating && !string.IsNullOrEmpty(Placeholder))
        {
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", "e-float-text e-label-top");
            builder.AddAttribute(5, "for", ID);
            builder.AddContent(6, Placeholder);
            builder.CloseElement();
        }
        builder.OpenElement(7, Multiline ? "textarea" : "input");
        builder.AddMultipleAttributes(8, HtmlAttributes);
        builder.AddAttribute(9, "id", ID);
        builder.AddAttribute(10, "class", "e-control e-textbox e-lib e-input");
        if (!Multiline) builder.AddAttribute(11, "type", Type == InputType.Password ? "password" : "text");
        builder.AddAttribute(12, "placeholder", floating ? null : Placeholder);
        if (!Enabled) builder.AddAttribute(13, "disabled", true);
        builder.AddAttribute(14, "readonly", Readonly);
        if (Autocomplete == AutoComplete.Off) builder.AddAttribute(15, "autocomplete", "off");
        builder.AddAttribute(16, "value", text);
        builder.AddAttribute(17, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleInput));
        builder.AddAttribute(18, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleChange));
        builder.CloseElement();
        if (ShowClearButton && Enabled && !Readonly && !string.IsNullOrEmpty(text))
        {
            builder.OpenElement(19, "span");
            builder.AddAttribute(20, "class", "e-clear-icon");
            builder.AddAttribute(21, "title", "Clear");
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create(this, Clear));
            builder.AddContent(23, "×");
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
