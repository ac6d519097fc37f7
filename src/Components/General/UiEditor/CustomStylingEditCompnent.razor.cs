using BlazorMonaco.Editor;
using Microsoft.AspNetCore.Components;
using Pelvevan.Models;

namespace Pelvevan.Blazor.Editor.Components.General.UiEditor;

/// <summary>
/// Edits a custom styling of the solution: its name, type (a style sheet or a script) and
/// content in a code editor. Save hands it to OnSave; Cancel to OnCancel.
/// </summary>
public partial class CustomStylingEditCompnent : PelvevanSolutionComponentBase
{
    private static readonly List<string> StylingTypes = new() { "css", "scss", "js" };

    private readonly string editorId = "custom-styling-" + Guid.NewGuid().ToString("N");
    private StandaloneCodeEditor editor;
    private string error;

    [Parameter] public CustomStylingModel CustomStyleEditModel { get; set; }

    [Parameter] public EventCallback<CustomStylingModel> OnSave { get; set; }

    [Parameter] public EventCallback OnCancel { get; set; }

    private StandaloneEditorConstructionOptions EditorOptions(StandaloneCodeEditor _) => new()
    {
        AutomaticLayout = true,
        Language = CustomStyleEditModel?.StylingType == "js" ? "javascript" : CustomStyleEditModel?.StylingType ?? "css",
        Value = CustomStyleEditModel?.Content ?? string.Empty,
        Minimap = new EditorMinimapOptions { Enabled = false }
    };

    private CustomStylingModel shownModel;

    protected override async Task OnParametersSetAsync()
    {
        // The editor reads its text only when it is created, so another model is pushed into it.
        if (editor != null && CustomStyleEditModel != null && !ReferenceEquals(CustomStyleEditModel, shownModel))
            await editor.SetValue(CustomStyleEditModel.Content ?? string.Empty);
        shownModel = CustomStyleEditModel;
    }

    private async Task ContentChanged(ModelContentChangedEvent _)
    {
        CustomStyleEditModel.Content = await editor.GetValue();
    }

    private async Task Save()
    {
        error = string.IsNullOrWhiteSpace(CustomStyleEditModel.Name) ? "Please enter a name." : null;
        if (error != null) return;
        CustomStyleEditModel.StylingType ??= "css";
        await OnSave.InvokeAsync(CustomStyleEditModel);
    }
}
