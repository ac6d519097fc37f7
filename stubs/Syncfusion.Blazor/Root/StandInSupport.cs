// Stand-in for Syncfusion Blazor, made for this project: shared internal helpers of the
// stand-in components (reading data-source fields, converting values, forwarding the HTML
// event attributes that callers put on a component). Not part of the public surface.
using System.Collections;
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor;

internal static class StandInSupport
{
    /// <summary>Reads a property or field by name (exact first, then ignoring case); dictionaries by key.</summary>
    public static object ReadMember(object item, string name)
    {
        if (item == null || string.IsNullOrEmpty(name)) return null;
        if (item is IDictionary dictionary) return dictionary.Contains(name) ? dictionary[name] : null;
        var type = item.GetType();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
        var property = type.GetProperty(name, flags) ?? type.GetProperty(name, flags | BindingFlags.IgnoreCase);
        if (property != null && property.GetIndexParameters().Length == 0) return property.GetValue(item);
        var field = type.GetField(name, flags) ?? type.GetField(name, flags | BindingFlags.IgnoreCase);
        return field?.GetValue(item);
    }

    /// <summary>Converts a value to T: same type, enum from name or number, IConvertible, or string.</summary>
    public static bool TryConvert<T>(object value, out T result)
    {
        result = default;
        if (value is T typed) { result = typed; return true; }
        if (value == null) return default(T) == null;
        var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        try
        {
            object converted;
            if (target.IsEnum)
                converted = value is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
            else if (target == typeof(string))
                converted = Convert.ToString(value, CultureInfo.InvariantCulture);
            else if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                converted = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            else
                return false;
            result = (T)converted;
            return true;
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException or ArgumentException)
        {
            return false;
        }
    }

    /// <summary>The attributes without the named ones (which the component handles itself).</summary>
    public static Dictionary<string, object> Without(IReadOnlyDictionary<string, object> attributes, params string[] names)
    {
        var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        if (attributes == null) return result;
        foreach (var pair in attributes)
            if (!names.Contains(pair.Key, StringComparer.OrdinalIgnoreCase)) result[pair.Key] = pair.Value;
        return result;
    }

    /// <summary>Raises the handler a caller put on the component as an HTML event attribute (e.g. "oninput").</summary>
    public static async Task InvokeAttribute<TArgs>(IReadOnlyDictionary<string, object> attributes, string name, TArgs args)
    {
        if (attributes == null) return;
        var handler = attributes.FirstOrDefault(pair => string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        switch (handler)
        {
            case null:
                return;
            case EventCallback<TArgs> typed:
                await typed.InvokeAsync(args);
                return;
            case EventCallback untyped:
                await untyped.InvokeAsync(args);
                return;
            case Delegate function:
                var result = function.Method.GetParameters().Length == 0 ? function.DynamicInvoke() : function.DynamicInvoke(args);
                if (result is Task task) await task;
                return;
            default:
                // Any other EventCallback<T>: call its InvokeAsync(T) when the argument fits.
                var invoke = handler.GetType().GetMethod("InvokeAsync", new[] { typeof(TArgs) });
                if (invoke?.Invoke(handler, new object[] { args }) is Task other) await other;
                return;
        }
    }

    public static string Classes(params string[] parts) => string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));
}
