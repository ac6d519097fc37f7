// Stand-in for Syncfusion Blazor (namespace Syncfusion.Blazor.Calendars), made for this project:
// the event arguments of the date-time picker and the conversions its pickers share.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.Calendars;

/// <summary>Arguments of DateTimePickerEvents.Selected: the picked value.</summary>
public class SelectedEventArgs<TValue>
{
    public TValue Value { get; set; }
}

internal static class PickerSupport
{
    public static string ToInput(object value, string format) => value switch
    {
        DateTime date => date.ToString(format, CultureInfo.InvariantCulture),
        DateTimeOffset offset => offset.DateTime.ToString(format, CultureInfo.InvariantCulture),
        TimeSpan time => DateTime.Today.Add(time).ToString(format, CultureInfo.InvariantCulture),
        _ => ""
    };

    /// <summary>Reads the input's text (ISO form) into TValue (DateTime, DateTimeOffset or TimeSpan, nullable or not).</summary>
    public static TValue FromInput<TValue>(string text)
    {
        var target = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
        if (string.IsNullOrWhiteSpace(text)) return default;
        object value = null;
        if (target == typeof(TimeSpan) && TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var time)) value = time;
        else if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            value = target == typeof(DateTimeOffset) ? (object)new DateTimeOffset(date) : date;
        return value is TValue typed ? typed : default;
    }

    /// <summary>Opens the browser's own picker of the input (focus, then HTMLInputElement.showPicker when it exists).</summary>
    public static async Task ShowPicker(IJSRuntime js, ElementReference input)
    {
        try
        {
            await input.FocusAsync();
            await js.InvokeVoidAsync("HTMLInputElement.prototype.showPicker.call", input);
        }
        catch (Exception e) when (e is JSException or InvalidOperationException or TaskCanceledException) { }
    }
}
