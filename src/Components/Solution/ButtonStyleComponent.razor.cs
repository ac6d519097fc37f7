using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components.Solution;

/// <summary>
/// Chooses the css style of a button: one of the standard styles, shown as sample buttons, or
/// (with CustomText) any css classes typed in. The chosen style is reported through
/// ButtonStyleChanged.
/// </summary>
public partial class ButtonStyleComponent : PelvevanSolutionComponentBase
{
    private static readonly string[] Styles =
    {
        "btn-primary", "btn-secondary", "btn-success", "btn-danger", "btn-warning", "btn-info", "btn-light", "btn-dark",
        "btn-outline-primary", "btn-outline-secondary", "btn-outline-success", "btn-outline-danger"
    };

    [Parameter] public string ButtonStyle { get; set; }

    [Parameter] public EventCallback<string> ButtonStyleChanged { get; set; }

    /// <summary>Allows css classes other than the standard styles to be typed in.</summary>
    [Parameter] public bool CustomText { get; set; }

    private bool IsSelected(string style) =>
        !string.IsNullOrEmpty(ButtonStyle) && ButtonStyle.Split(' ', StringSplitOptions.RemoveEmptyEntries).Contains(style);

    private static string Label(string style) =>
        style.Replace("btn-outline-", "outline ").Replace("btn-", "");

    private async Task SetStyle(string style)
    {
        if (ButtonStyle == style) return;
        ButtonStyle = style;
        await ButtonStyleChanged.InvokeAsync(style);
    }
}
