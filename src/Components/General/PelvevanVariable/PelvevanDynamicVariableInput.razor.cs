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

    private string passedValue;
    private string shownValue;

    protected override async Task OnParametersSetAsync()
    {
        // The editor reads Value only when it is created, so a value the parent changed is pushed
        // into it; the same value passed again (e.g. by a cascade update) leaves the editor alone.
        if (Value == passedValue) return;
        passedValue = Value;
        if (editor != null && Value != shownValue)
            await editor.SetValue(Value ?? string.Empty);
        shownValue = Value;
    }

    private async Task ContentChanged(ModelContentChangedEvent _)
    {
        Value = await editor.GetValue();
        shownValue = Value;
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
