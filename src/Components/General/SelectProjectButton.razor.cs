/*
 * Shows the project directories reported by the transport handler. When one is chosen, it restarts
 * the application on that path and then signals a project update through the editor app state.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Data;
using static Pelvevan.Blazor.Startup;
using Pelvevan.Models;
using Pelvevan.Services;
using System.Collections.Generic;
using System.IO;

namespace Pelvevan.Blazor.Editor.Components.General;
public partial class SelectProjects: PelvevanSolutionComponentBase
{
    [Inject] private IEditorAppState appState { get; set; } = null!;
    [Inject] private IProjectTransportHandler pth { get; set; } = null!;

    List<DirectoryInfo> Projects;

    // Called when the component is loaded
    protected override void OnParametersSet()
    {
        // The directory list is fetched again on every parameter update, not only at first load.
        Projects = pth.GetProjectInfos();
    }

    // Triggered when a project button is selected
    private void SelectProject(string projectPath)
    {
        // RestartPelvevanApplication is the static Startup member brought in by the using static
        // import.
        RestartPelvevanApplication(projectPath);
        appState.InvokeProjectUpdate();
    }
}
