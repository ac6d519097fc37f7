using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components.General.FileManagement;

/// <summary>
/// Browses the server's folders: the solution's managed directories are offered as starting
/// points, any path can be typed in. A click selects a folder, a double click opens it; the
/// files of the open folder are listed by FileViewerFileListComponent, whose selection is kept in
/// the shared FileManagerShareState.
/// </summary>
public partial class GoFileViewerComponent : PelvevanSolutionComponentBase
{
    /// <summary>One file of the open folder.</summary>
    public class FileEditModel
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string Name { get; set; }
        public string Path { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>What the file lists of one browser share: the selected paths and folder.</summary>
    public class FileManagerShareState
    {
        /// <summary>Full paths of the selected files.</summary>
        public List<string> SelectedFiles { get; set; } = new();

        public string SelectedDirectory { get; set; }

        /// <summary>Raised with the file id when a file is deselected from outside its list.</summary>
        public event Action<string> OnDeSelecteFile;

        public void DeSelectFile(FileEditModel file)
        {
            file.IsSelected = false;
            SelectedFiles.Remove(file.Path);
            OnDeSelecteFile?.Invoke(file.Id);
        }
    }

    [Inject] private IFileManagementService fileManagementService { get; set; } = null!;

    [Parameter] public FileManagerShareState ShareState { get; set; } = new();

    [Parameter] public bool ShowFiles { get; set; } = true;

    [Parameter] public bool IsMultipleSelector { get; set; }

    /// <summary>Raised when the selected folder or files change.</summary>
    [Parameter] public EventCallback OnSelectionChange { get; set; }

    public string CurrentPath { get; private set; }

    private Dictionary<string, string> Roots { get; set; } = new();
    private List<string> directories = new();
    private List<FileEditModel> files = new();
    private string error;

    protected override void OnInitialized()
    {
        var managed = Solution?.Configuration?.DirectoryManagement?.Directories;
        if (managed != null)
        {
            foreach (var directory in managed.Where(x => !string.IsNullOrEmpty(x.Path) && fileManagementService.CheckRootDirectory(x.Path)))
            {
                Roots.TryAdd(string.IsNullOrEmpty(directory.DirectoryName) ? directory.Path : directory.DirectoryName, directory.Path);
            }
        }
        Open(Roots.Values.FirstOrDefault() ?? Directory.GetCurrentDirectory());
    }

    private void Open(string path)
    {
        if (!fileManagementService.CheckRootDirectory(path))
        {
            error = $"The folder {path} does not exist.";
            return;
        }
        error = null;
        CurrentPath = Path.GetFullPath(path);
        ShareState.SelectedDirectory = CurrentPath;
        directories = fileManagementService.GetDirectories(CurrentPath);
        files = fileManagementService.GetFiles(CurrentPath)
            .Select(x => new FileEditModel { Name = Path.GetFileName(x), Path = x, IsSelected = ShareState.SelectedFiles.Contains(x) })
            .ToList();
        OnSelectionChange.InvokeAsync();
    }

    private void Up()
    {
        var parent = Directory.GetParent(CurrentPath ?? "");
        if (parent != null) Open(parent.FullName);
    }

    private void SelectDirectory(string directory)
    {
        ShareState.SelectedDirectory = directory;
        OnSelectionChange.InvokeAsync();
    }
}
