// Stand-in for Syncfusion Blazor's SfDateTimePicker<TValue>, DateTimePickerEvents<TValue>,
// SfDatePicker<TValue> and SfTimePicker<TValue> (Syncfusion.Blazor.Calendars), made for this
// project: the browser's own date/time inputs, bound both ways.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.Calendars;

/// <summary>
/// The pickers render as the browser's datetime-local, date and time inputs. SfDateTimePicker and
/// SfTimePicker keep their own current value and take the Value parameter only when it changes. On
/// a change they raise ValueChanged, and the date-time picker also raises Selected on a
/// DateTimePickerEvents child that registered itself through the cascading value.
/// </summary>
public class SfDateTimePicker<TValue> : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; }
    [Parameter] public TValue Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
    /// <summary>Earliest date and time that can be picked.</summary>
    [Parameter] public DateTime Min { get; set; }
    [Parameter] public string Placeholder { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    internal DateTimePickerEvents<TValue> Events { get; set; }
    private ElementReference input;
    private bool initialized;
    private TValue lastParameter, current;

    protected override void OnParametersSet()
    {
        if (initialized && EqualityComparer<TValue>.Default.Equals(Value, lastParameter)) return;
        initialized = true;
        lastParameter = current = Value;
    }

    /// <summary>Opens the picker.</summary>
    public Task ShowPopupAsync(object args = null) => PickerSupport.ShowPicker(JS, input);

    private async Task HandleChange(ChangeEventArgs e)
    {
        var value = PickerSupport.FromInput<TValue>(e.Value?.ToString());
        if (value is DateTime picked && Min != default && picked < Min && StandInSupport.TryConvert(Min, out TValue min)) value = min;
        if (EqualityComparer<TValue>.Default.Equals(value, current)) return;
        current = value;
        await ValueChanged.InvokeAsync(value);
        if (Events != null) await Events.Selected.InvokeAsync(new SelectedEventArgs<TValue> { Value = value });
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        const string format = "yyyy-MM-ddTHH:mm";
        builder.OpenComponent<CascadingValue<SfDateTimePicker<TValue>>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "e-input-group e-control-wrapper e-datetime-wrapper");
        builder.OpenElement(6, "input");
        builder.AddMultipleAttributes(15, HtmlAttributes);
        builder.AddAttribute(7, "class", "e-control e-datetimepicker e-lib e-input");
        builder.AddAttribute(8, "type", "datetime-local");
        builder.AddAttribute(9, "placeholder", Placeholder);
        builder.AddAttribute(10, "title", Placeholder);
        if (Min != default) builder.AddAttribute(11, "min", PickerSupport.ToInput(Min, format));
        builder.AddAttribute(12, "value", PickerSupport.ToInput(current, format));
        builder.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleChange));
        builder.AddElementReferenceCapture(14, reference => input = reference);
        builder.CloseElement();
        builder.CloseElement();
    }
}

/// <summary>Events of a SfDateTimePicker, registered with the picker it sits in.</summary>
public class DateTimePickerEvents<TValue> : ComponentBase
{
    [CascadingParameter] private SfDateTimePicker<TValue> Parent { get; set; }
    [Parameter] public EventCallback<SelectedEventArgs<TValue>> Selected { get; set; }

    protected override void OnInitialized()
    {
        if (Parent != null) Parent.Events = this;
    }
}

/// <summary>Date picker: the editor only keeps a reference to it and opens it.</summary>
public class SfDatePicker<TValue> : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; }
    private ElementReference input;

    /// <summary>Opens the picker.</summary>
    public Task ShowPopupAsync(object args = null) => PickerSupport.ShowPicker(JS, input);

    /// <summary>
    /// This renders only an empty date input with no value or events, while Syncfusion's
    /// SfDatePicker binds a Value.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "class", "e-control e-datepicker e-lib e-input");
        builder.AddAttribute(2, "type", "date");
        builder.AddElementReferenceCapture(3, reference => input = reference);
        builder.CloseElement();
    }
}

/// <summary>Time picker whose Step is in minutes; Format describes how the time is shown.</summary>
public class SfTimePicker<TValue> : ComponentBase
{
    [Parameter] public TValue Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public string Format { get; set; }
    [Parameter] public int Step { get; set; } = 30;

    private bool initialized;
    private TValue lastParameter, current;

    protected override void OnParametersSet()
    {
        if (initialized && EqualityComparer<TValue>.Default.Equals(Value, lastParameter)) return;
        initialized = true;
        lastParameter = current = Value;
    }

    private async Task HandleChange(ChangeEventArgs e)
    {
        var value = PickerSupport.FromInput<TValue>(e.Value?.ToString());
        if (EqualityComparer<TValue>.Default.Equals(value, current)) return;
        current = value;
        await ValueChanged.InvokeAsync(value);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        object shown = current;
        string formatted = null;
        if (!string.IsNullOrEmpty(Format))
        {
            try { formatted = shown is TimeSpan time ? DateTime.Today.Add(time).ToString(Format) : (shown as IFormattable)?.ToString(Format, null); }
            catch (FormatException) { }
        }
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "class", "e-control e-timepicker e-lib e-input");
        builder.AddAttribute(2, "type", "time");
        builder.AddAttribute(3, "step", Math.Max(1, Step) * 60);
        // Format only reaches the title here, while Syncfusion's SfTimePicker shows the value in
        // that format inside the input.
        builder.AddAttribute(4, "title", formatted);
        builder.AddAttribute(5, "value", PickerSupport.ToInput(current, "HH:mm"));
        builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleChange));
        builder.CloseElement();
    }
}
