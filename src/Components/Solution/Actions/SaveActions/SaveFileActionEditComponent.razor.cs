/*
 * Edits a SaveFileAction, creating its missing file name, path and data objects whenever
 * parameters arrive, and setting the path from a list of folder paths.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Navigations;
using Pelvevan.Blazor.Editor.Components.General.FileManagement;
using Pelvevan.Models.Actions;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.SaveActions;
public partial class SaveFileActionEditComponent : PelvevanSolutionComponentBase
{
    private bool showFileSelector = false;
    [Inject]
    private IActionEditService actionEditService { get; set; } = null!;

    [Parameter]
    public SaveFileAction SaveAction { get; set; }
    
    protected override void OnParametersSet()
    {
        // Only null members are replaced, so existing values survive each parameter update.
        SaveAction.FileName ??= new();
        SaveAction.Path ??= new();
        SaveAction.FileData ??= new();
    }

    private void SaveFolderSelected(List<string> folderPath)
    {
        if (folderPath is not null && folderPath.Count > 0)
        {
            SaveAction.Path.Value = folderPath.First();
            // Only the first path is used; for example, C:\Data\Out splits into three parts and
            // gives Name Out, while a trailing backslash gives an empty Name.
            var parts = folderPath.First().Split("\\");
            SaveAction.Path.Name = parts[parts.Length-1];
        }
    }
}
