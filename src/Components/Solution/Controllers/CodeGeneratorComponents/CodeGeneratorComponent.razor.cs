using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents;

/// <summary>
/// The controller screen's "Code generator" tab: loads the solution's generator models
/// (IGeneratorModelFactory, {solution}.GeneratedCode.json), takes this controller's GController
/// or builds one from the controller, and cascades it as "GController" to the model, property and
/// repository editors. The code itself shows on the CodeEditor page, which reads the same (scoped)
/// generator models, or the saved ones when it is opened directly.
/// </summary>
public partial class CodeGeneratorComponent : PelvevanSolutionComponentBase, IDisposable
{
    [Inject] private IGeneratorModelFactory gModelFactory { get; set; } = null!;
    [Inject] private IGGenerator generator { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;
    [Inject] private IPelvevanJsHandler jsHandler { get; set; } = null!;
    [Inject] private NavigationManager navigationManager { get; set; } = null!;

    [Parameter] public BusinessControllerEditModel SBC { get; set; }

    private GController gController;
    private GProperty selectedProperty;
    private bool repositoryOpen;
    private string message;
    private string error;

    protected override void OnInitialized()
    {
        // A lookup's "Used in" link raises these before it puts the property in the address:
        // the model part opens so the property list selects it.
        appState.GModelAccordionSelected += OpenModel;
        appState.GPropertyTabSelected += OpenModel;
    }

    protected override void OnParametersSet()
    {
        if (SBC == null || Solution == null || gController?.ControllerName == SBC.Name)
            return;
        selectedProperty = null;
        error = null;
        try
        {
            gModelFactory.LoadGControllerJson(Solution);
            gController = gModelFactory.GControllerList.GControllers.FirstOrDefault(x => x.ControllerName == SBC.Name);
            if (gController == null)
            {
                gController = gModelFactory.Create(Solution, SBC);
                gModelFactory.GControllerList.GControllers.Add(gController);
            }
        }
        catch (Exception ex)
        {
            gController = null;
            error = "The generator model of " + SBC.Name + " could not be built: " + ex.Message;
        }
    }

    private void OpenModel(bool open)
    {
        if (!open) return;
        repositoryOpen = false;
        InvokeAsync(StateHasChanged);
    }

    private void Save()
    {
        try
        {
            message = gModelFactory.SaveGControllerJson(Solution) ? "Saved." : "Not saved.";
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            message = "Not saved: " + ex.Message;
        }
    }

    private void Rebuild()
    {
        // Builds the controller's generator model again from its current configuration.
        gModelFactory.GControllerList.GControllers.Remove(gController);
        gController = null;
        OnParametersSet();
    }

    private void ShowCode() =>
        navigationManager.NavigateTo($"/Editor/{Solution.Configuration.ID}/CodeEditor/{SBC.Name}");

    private async Task DownloadModel() =>
        await jsHandler.DownloadFileFromByteArray(gController.Model.ClassName + ".cs", generator.GetModelCsFile(Solution, gController));

    private async Task DownloadRepository() =>
        await jsHandler.DownloadFileFromByteArray(gController.Repository.RepositoryName + ".cs", generator.GetRepositoryCsFile(Solution, gController));

    void IDisposable.Dispose()
    {
        appState.GModelAccordionSelected -= OpenModel;
        appState.GPropertyTabSelected -= OpenModel;
    }
}
