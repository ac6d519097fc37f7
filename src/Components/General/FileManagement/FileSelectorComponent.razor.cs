using Microsoft.AspNetCore.Components;
using static Pelvevan.Blazor.Editor.Components.General.FileManagement.GoFileViewerComponent;

namespace Pelvevan.Blazor.Editor.Components.General.FileManagement;

/// <summary>
/// A dialog for choosing files, or one folder (Folder and Directory modes), on the server. The
/// chosen full paths go to OnFilesSelect.
/// </summary>
public partial class FileSelectorComponent : PelvevanSolutionComponentBase
{
    public enum FileSelectionMode
    {
        File,
        Folder,
        Directory
    }

    [Parameter] public bool ShowPopup { get; set; }

    [Parameter] public FileSelectionMode SelectionMode { get; set; } = FileSelectionMode.File;

    [Parameter] public bool IsMultipleSelector { get; set; }

    /// <summary>Choosing the folder of a new managed directory of the solution.</summary>
    [Parameter] public bool IsDirectoryManagementMode { get; set; }

    [Parameter] public EventCallback<List<string>> OnFilesSelect { get; set; }

    [Parameter] public EventCallback OnClose { get; set; }

    private readonly FileManagerShareState shareState = new();

    private string Title => SelectionMode == FileSelectionMode.File
        ? "Select file"
        : IsDirectoryManagementMode ? "Select the folder of the directory" : "Select folder";

    private List<string> Selection() => SelectionMode == FileSelectionMode.File
        ? shareState.SelectedFiles.ToList()
        : string.IsNullOrEmpty(shareState.SelectedDirectory) ? new List<string>() : new List<string> { shareState.SelectedDirectory };

    private async Task Select()
    {
        var selection = Selection();
        if (selection.Count == 0) return;
        await OnFilesSelect.InvokeAsync(selection);
        await Close();
    }

    private Task Close() => OnClose.InvokeAsync();
}
