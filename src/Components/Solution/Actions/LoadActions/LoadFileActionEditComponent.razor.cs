using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.LoadActions;

/// <summary>
/// Edits a file load: the folder and name of the file on the server and how it is read; the file's data is handed on.
/// </summary>
public partial class LoadFileActionEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [Parameter] public LoadFileAction LoadAction { get; set; } = null!;

    private static readonly List<string> FileTypes = new() { "Text", "Binary", "Base64", "Json", "Xml", "Csv" };

    private bool showFileSelector;

    /// <summary>A browsed file fills the folder and the file name.</summary>
    private void FileSelected(List<string> files)
    {
        if (files is null || files.Count == 0) return;
        var path = files.First();
        LoadAction.Path.Value = System.IO.Path.GetDirectoryName(path);
        LoadAction.FileName.Value = System.IO.Path.GetFileName(path);
    }

    protected override void OnParametersSet()
    {
        // The markup binds these parameters directly, so each must exist before rendering.
        LoadAction.Path ??= new();
        LoadAction.FileName ??= new();
    }
}
