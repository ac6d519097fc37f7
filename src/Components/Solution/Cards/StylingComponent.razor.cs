using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.Template;

namespace Pelvevan.Blazor.Editor.Components.Solution.Cards;

/// <summary>
/// Edits the style of a card control: flex direction, alignment, wrapping, css classes, margin
/// and padding. Which sections are open is kept for the session in IUiStyleState.
/// </summary>
public partial class StylingComponent : PelvevanSolutionComponentBase
{
    private static readonly List<string> Directions = new() { "h", "v" };
    private static readonly List<string> Alignments = new() { "start", "center", "end", "stretch", "baseline" };
    private static readonly List<string> Justifications = new() { "start", "center", "end", "between", "around", "evenly" };

    [Inject] private IUiStyleState StyleState { get; set; } = null!;

    [Parameter] public UiStyleBase UiStyle { get; set; }

    protected override void OnParametersSet()
    {
        if (UiStyle == null) return;
        UiStyle.Margin ??= new Spacing();
        UiStyle.Padding ??= new Spacing();
    }
}
