using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;

/// <summary>
/// A text box for a value that may hold dynamic variables; the button beside it opens the
/// dynamic variable editor (PelvevanDynamicVariableDialog) on the same text.
/// </summary>
public partial class PelvevanDynamicVariableTextbox : PelvevanSolutionComponentBase
{
    [Parameter] public string Text { get; set; }

    [Parameter] public EventCallback<string> TextChanged { get; set; }

    [Parameter] public string PlaceHolder { get; set; }

    [Parameter] public string Width { get; set; }

    [Parameter] public bool Enabled { get; set; } = true;

    private async Task SetText(string value)
    {
        if (Text == value) return;
        Text = value;
        await TextChanged.InvokeAsync(value);
    }
}
