using BlazorMonaco.Editor;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;

/// <summary>
/// Code editor for a text with dynamic variables (HTML, JSON, XML or plain text, from the
/// cascaded "DynamicVariableType"). The cascaded "SuggestionVariables" are listed beside it; a
/// click inserts the variable at the cursor.
/// </summary>
public partial class PelvevanDynamicVariableInput : PelvevanSolutionComponentBase
{
    private readonly string editorId = "dynamic-variable-" + Guid.NewGuid().ToString("N");
    private StandaloneCodeEditor editor;

    [Parameter] public string Value { get; set; }

    [Parameter] public EventCallback<string> ValueChanged { get; set; }

    /// <summary>Raised after every change of the text.</summary>
    [Parameter] public EventCallback OnValueChange { get; set; }

    [Parameter] public string CssClass { get; set; }

    [CascadingParameter(Name = "SuggestionVariables")]
    public List<MonacoSuggestionModel> SuggestionVariables { get; set; }

    [CascadingParameter(Name = "DynamicVariableType")]
    public DynamicVariableTypes? DynamicVariableType { get; set; }

    private StandaloneEditorConstructionOptions EditorOptions(StandaloneCodeEditor _) => new()
    {
        AutomaticLayout = true,
        Language = Language(),
        Value = Value ?? string.Empty,
        Minimap = new EditorMinimapOptions { Enabled = false },
        WordWrap = "on"
    };

    private string Language() => DynamicVariableType?.ToString().ToLowerInvariant() switch
    {
        "html" => "html",
        "json" => "json",
        "xml" => "xml",
        _ => "plaintext"
    };

    /// <summary>The editor's current text.</summary>
    public async Task<string> GetValueAsync() => editor is null ? Value : await editor.GetValue();

    private async Task ContentChanged(ModelContentChangedEvent _)
    {
        Value = await editor.GetValue();
        await ValueChanged.InvokeAsync(Value);
        await OnValueChange.InvokeAsync();
    }

    private async Task Insert(MonacoSuggestionModel suggestion)
    {
        if (editor is null) return;
        await editor.InsertText(suggestion.InsertText ?? suggestion.Name);
        await editor.Focus();
    }
}
