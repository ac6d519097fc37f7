using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Pelvevan.Vru.Models;
using Pelvevan.Blazor.Editor.Components.General.FileManagement;

namespace Pelvevan.Blazor.Editor.Components.General.FileManagement;


/// <summary>
/// 
/// Provides Services for Manage files and Directories any where within the OS file and Directory system
/// 
/// Core methods include list files or directories under the given deirectoy path.
/// Check the existing of specified dirtectory.
/// 
/// </summary>
public interface IFileManagementService
{
    /// <summary>
    /// Checks the directory at the given path.
    /// </summary>
    bool CheckRootDirectory(string path);
    /// <summary>
    /// Lists entries directly under the given path.
    /// </summary>
    List<string> GetDirectories(string path);
    List<string> GetFiles(string path);

    /// <summary>
    /// Changes the passed models in place and returns nothing.
    /// </summary>
    void DeHighlightDirectories(List<DirectoryEditModel> directories);


}
