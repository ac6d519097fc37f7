using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components.General;

/// <summary>
/// Edits an inline css style ("color: red; width: 100px") as one row per declaration. Rows
/// without a property name are left out of the value.
/// </summary>
public partial class CssStyleEditor : PelvevanSolutionComponentBase
{
    private static readonly string[] CommonProperties =
    {
        "background-color", "border", "border-radius", "color", "display", "font-size", "font-weight", "height",
        "margin", "max-width", "min-width", "padding", "text-align", "width"
    };

    private sealed class Rule
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    [Parameter] public string Value { get; set; }

    [Parameter] public EventCallback<string> ValueChanged { get; set; }

    private List<Rule> rules = new();
    private string parsedValue;

    protected override void OnParametersSet()
    {
        // An unchanged value is not reparsed. Reparsing would drop rows still being typed, such as
        // ones without a name.
        if (parsedValue == Value && rules.Count > 0) return;
        parsedValue = Value;
        rules = (Value ?? string.Empty)
            .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(x => x.Split(':', 2))
            .Select(x => new Rule { Name = x[0].Trim(), Value = x.Length > 1 ? x[1].Trim() : string.Empty })
            .ToList();
    }

    private void Update()
    {
        // Rows (color, red), ("", x) and (width, 100px) give "color: red; width: 100px".
        Value = string.Join("; ", rules.Where(x => !string.IsNullOrWhiteSpace(x.Name)).Select(x => $"{x.Name.Trim()}: {x.Value?.Trim()}"));
        // Recording the value here stops the echoed parameter from reparsing and losing unnamed
        // rows.
        parsedValue = Value;
        ValueChanged.InvokeAsync(Value);
    }
}
