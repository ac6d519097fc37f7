/*
 * Handles clicks and selection for the file list that the other half of this partial class
 * renders. A click changes the entry's IsSelected flag. In select mode it also changes
 * SelectedFiles, a list of paths on the cascaded FileManagerShareState that other components
 * share. OnInitialized subscribes to OnDeSelecteFile and Dispose unsubscribes.
 * FileManagerShareState must be cascaded before OnInitialized runs, or the subscription throws.
 */
using Microsoft.AspNetCore.Components;
using static Pelvevan.Blazor.Editor.Components.General.FileManagement.GoFileViewerComponent;

namespace Pelvevan.Blazor.Editor.Components.General.FileManagement;

public partial class FileViewerFileListComponent : PelvevanSolutionComponentBase, IDisposable
{
    [Parameter]
    public List<FileEditModel> Files { get; set; }
    [Parameter]
    public EventCallback OnFileClick { get; set; }

    [Parameter]
    public bool IsFileSelectMode { get; set; }
    [Parameter]
    public bool IsMultipleSelector { get; set; }

    [CascadingParameter(Name = nameof(FileManagerShareState))]
    public FileManagerShareState FileManagerShareState { get; set; }

    protected override void OnInitialized()
    {
        FileManagerShareState.OnDeSelecteFile += DeSelecteFileHandler;
    }

    /// <summary>
    /// Re-renders only when the id matches an entry in Files. It changes no flags itself, so the
    /// render shows whatever IsSelected values are already set.
    /// </summary>
    private void DeSelecteFileHandler(string id)
    {
        if (Files != null && Files.Any(f => f.Id == id))
        {
            StateHasChanged();
        }
    }

    public void Dispose()
    {
        if (FileManagerShareState != null)
        {
            FileManagerShareState.OnDeSelecteFile -= DeSelecteFileHandler;
        }
    }
    private void FileClickHandler(FileEditModel file)
    {
        // In multi-select mode each click flips the flag. For example, clicking a selected file in
        // select mode clears IsSelected and removes its path from SelectedFiles.
        if (IsMultipleSelector)
        {
            file.IsSelected = !file.IsSelected;
            if (IsFileSelectMode)
            {
                if (file.IsSelected)
                {

                    FileManagerShareState.SelectedFiles.Add(file.Path);
                }
                else
                {

                    FileManagerShareState.SelectedFiles.Remove(file.Path);
                }
            }
        }
        else
        {
            // OnFileClick is fired without being awaited. In select mode the path is added only
            // when it is not already listed, so repeated clicks add no duplicates.
            OnFileClick.InvokeAsync();
            file.IsSelected = true;
            if (!FileManagerShareState.SelectedFiles.Any(p => p == file.Path) && IsFileSelectMode)
            {

                FileManagerShareState.SelectedFiles.Add(file.Path);
            }
        }
    }
}
