using Pelvevan.Vru.Models;

namespace Pelvevan.Blazor.Editor.Components.General.FileManagement;

/// <summary>
/// Lists directories and files on the machine's file system for the editor's file manager.
/// Paths are returned in full and sorted by name; a missing or unreadable directory gives an
/// empty list instead of an exception.
/// </summary>
public class FileManagementService : IFileManagementService
{
    public bool CheckRootDirectory(string path) => !string.IsNullOrWhiteSpace(path) && Directory.Exists(path);

    public List<string> GetDirectories(string path) => List(path, Directory.GetDirectories);

    public List<string> GetFiles(string path) => List(path, Directory.GetFiles);

    /// <summary>
    /// Clears the highlight of every given directory and of all directories below it.
    /// </summary>
    public void DeHighlightDirectories(List<DirectoryEditModel> directories)
    {
        if (directories is null) return;
        foreach (var directory in directories)
        {
            directory.IsHighlighted = false;
            DeHighlightDirectories(directory.SubDirectories);
        }
    }

    private static List<string> List(string path, Func<string, string[]> read)
    {
        if (!CheckDirectory(path)) return new List<string>();
        try
        {
            return read(path).OrderBy(x => x, StringComparer.OrdinalIgnoreCase).ToList();
        }
        catch (Exception ex) when (ex is UnauthorizedAccessException or IOException)
        {
            return new List<string>();
        }
    }

    private static bool CheckDirectory(string path) => !string.IsNullOrWhiteSpace(path) && Directory.Exists(path);
}
