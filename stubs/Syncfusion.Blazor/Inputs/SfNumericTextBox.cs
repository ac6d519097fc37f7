// Stand-in for Syncfusion Blazor's SfNumericTextBox<TValue> (Syncfusion.Blazor.Inputs), made for
// this project: a plain text input that parses numbers, keeps them within Min/Max, shows them with
// Format/Currency when not focused, offers spin buttons, and binds both ways.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Inputs;

/// <summary>
/// Unlike Syncfusion's SfNumericTextBox, it lets any text be typed and parses it only when the
/// change event fires, first with the current culture and then with the invariant one; the arrow
/// keys and the mouse wheel do not step the value here.
/// </summary>
public class SfNumericTextBox<TValue> : ComponentBase
{
    private bool hasMin, hasMax;

    [Parameter] public TValue Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
    [Parameter] public TValue Min { get; set; }
    [Parameter] public TValue Max { get; set; }
    [Parameter] public string Format { get; set; }
    /// <summary>ISO currency code shown by currency formats ("c", "c2" ...).</summary>
    [Parameter] public string Currency { get; set; }
    [Parameter] public string Placeholder { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public bool Enabled { get; set; } = true;
    [Parameter] public bool ShowClearButton { get; set; }
    [Parameter] public bool ShowSpinButton { get; set; } = true;
    /// <summary>When set, values outside Min/Max are brought back within them.</summary>
    [Parameter] public bool StrictMode { get; set; } = true;
    [Parameter] public FloatLabelType? FloatLabelType { get; set; }
    [Parameter] public EventCallback<ChangeEventArgs> OnChange { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    private bool initialized, focused;
    private TValue lastParameter, current;
    private string typed;

    public override Task SetParametersAsync(ParameterView parameters)
    {
        if (parameters.TryGetValue<object>(nameof(Min), out var minimum)) hasMin = minimum != null;
        if (parameters.TryGetValue<object>(nameof(Max), out var maximum)) hasMax = maximum != null;
        return base.SetParametersAsync(parameters);
    }

    protected override void OnParametersSet()
    {
        if (!initialized || !EqualityComparer<TValue>.Default.Equals(Value, lastParameter))
        {
            initialized = true;
            lastParameter = current = Value;
            typed = null;
        }
    }

    private static decimal? ToDecimal(TValue value)
    {
        if (value == null) return null;
        try { return Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
        catch (OverflowException) { return null; }
    }

    private bool OutOfRange(decimal? number) =>
        number != null && ((hasMin && number < ToDecimal(Min)) || (hasMax && number > ToDecimal(Max)));

    private string DisplayText()
    {
        if (focused && typed != null) return typed;
        var number = ToDecimal(current);
        if (number == null) return "";
        if (focused || string.IsNullOrEmpty(Format)) return ((IFormattable)current).ToString(null, CultureInfo.CurrentCulture);
        var format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
        if (!string.IsNullOrEmpty(Currency)) format.CurrencySymbol = CurrencySymbol(Currency);
        try { return ((IFormattable)current).ToString(Format, format); }
        catch (FormatException) { return ((IFormattable)current).ToString(null, CultureInfo.CurrentCulture); }
    }

    private static string CurrencySymbol(string isoCode)
    {
        foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
        {
            try
            {
                var region = new RegionInfo(culture.Name);
                if (string.Equals(region.ISOCurrencySymbol, isoCode, StringComparison.OrdinalIgnoreCase)) return region.CurrencySymbol;
            }
            catch (ArgumentException) { }
        }
        return isoCode;
    }

    private async Task SetNumber(decimal? number)
    {
        if (number != null && StrictMode)
        {
            if (hasMin && number < ToDecimal(Min)) number = ToDecimal(Min);
            if (hasMax && number > ToDecimal(Max)) number = ToDecimal(Max);
        }
        typed = null;
        if (!StandInSupport.TryConvert(number, out TValue value)) value = default;
        if (!EqualityComparer<TValue>.Default.Equals(value, current))
        {
            current = value;
            await ValueChanged.InvokeAsync(value);
        }
        await OnChange.InvokeAsync(new ChangeEventArgs { Value = value });
    }

    private async Task HandleInput(ChangeEventArgs e)
    {
        typed = e.Value?.ToString() ?? "";
        await StandInSupport.InvokeAttribute(HtmlAttributes, "oninput", e);
    }

    private Task HandleChange(ChangeEventArgs e)
    {
        var text = (e.Value?.ToString() ?? "").Trim();
        if (text.Length == 0) return SetNumber(null);
        const NumberStyles styles = NumberStyles.Number | NumberStyles.AllowCurrencySymbol;
        if (decimal.TryParse(text, styles, CultureInfo.CurrentCulture, out var number)
            || decimal.TryParse(text, styles, CultureInfo.InvariantCulture, out number))
            return SetNumber(number);
        typed = null; // not a number: show the last value again
        return Task.CompletedTask;
    }

    /// <summary>
    /// Syncfusion steps by its Step parameter, 1 by default; this stub has no Step, so each click
    /// moves the value by exactly 1, and an empty value steps from 0.
    /// </summary>
    private Task Spin(int step) => SetNumber((ToDecimal(current) ?? 0) + step);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var text = DisplayText();
        var floating = FloatLabelType == Inputs.FloatLabelType.Always
            || (FloatLabelType == Inputs.FloatLabelType.Auto && text.Length > 0);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", StandInSupport.Classes("e-input-group e-control-wrapper e-numeric",
            Enabled ? null : "e-disabled", OutOfRange(ToDecimal(current)) ? "e-error" : null, CssClass));
        builder.AddAttribute(2, "style", $"display:inline-flex;align-items:center;width:{(string.IsNullOrEmpty(Width) ? "100%" : Width)}");
        if (floating && !string.IsNullOrEmpty(Placeholder))
        {
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", "e-float-text e-label-top");
            builder.AddContent(5, Placeholder);
            builder.CloseElement();
        }
        builder.OpenElement(6, "input");
        builder.AddMultipleAttributes(7, StandInSupport.Without(HtmlAttributes, "oninput"));
        builder.AddAttribute(8, "class", "e-control e-numerictextbox e-lib e-input");
        builder.AddAttribute(9, "type", "text");
        builder.AddAttribute(10, "inputmode", "decimal");
        builder.AddAttribute(11, "placeholder", floating ? null : Placeholder);
        if (!Enabled) builder.AddAttribute(12, "disabled", true);
        builder.AddAttribute(13, "value", text);
        builder.AddAttribute(14, "onfocus", EventCallback.Factory.Create(this, () => focused = true));
        builder.AddAttribute(15, "onblur", EventCallback.Factory.Create(this, () => { focused = false; typed = null; }));
        builder.AddAttribute(16, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleInput));
        builder.AddAttribute(17, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleChange));
        builder.CloseElement();
        if (ShowClearButton && Enabled && text.Length > 0)
        {
            builder.OpenElement(18, "span");
            builder.AddAttribute(19, "class", "e-clear-icon");
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create(this, () => SetNumber(null)));
            builder.AddContent(21, "×");
            builder.CloseElement();
        }
        if (ShowSpinButton && Enabled)
        {
            builder.OpenElement(22, "span");
            builder.AddAttribute(23, "class", "e-input-group-icon e-spin-down");
            builder.AddAttribute(24, "role", "button");
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create(this, () => Spin(-1)));
            builder.AddContent(26, "−");
            builder.CloseElement();
            builder.OpenElement(27, "span");
            builder.AddAttribute(28, "class", "e-input-group-icon e-spin-up");
            builder.AddAttribute(29, "role", "button");
            builder.AddAttribute(30, "onclick", EventCallback.Factory.Create(this, () => Spin(1)));
            builder.AddContent(31, "+");
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
