using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel.BasementCalls;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.BasementCalls;

/// <summary>
/// Names and saves a basement call. With OnSave it is the Save button of the basement call
/// builder: the new call gets a unique name, joins the solution's list and is handed to OnSave,
/// which applies it. Without OnSave it is the edit dialog of an existing call, opened with
/// OpenModal; saving applies the call to the solution's configuration.
/// </summary>
public partial class SaveBasementCallComponent : PelvevanSolutionComponentBase
{
    [Inject] private IBasementCallEditService basementCallEditService { get; set; } = null!;
    [Inject] private IEditorService editorService { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;

    [Parameter] public BasementCallEditModel BasementCallEditModal { get; set; }

    [Parameter] public string CategoryName { get; set; }

    [Parameter] public EventCallback<BasementCallEditModel> OnSave { get; set; }

    [Parameter] public Action OnClose { get; set; }

    private bool showModal;
    private bool isNew;
    private string name;
    private string function;
    private string error;
    private BasementCallEditModel opened;

    /// <summary>
    /// Opens the dialog on BasementCallEditModal. The list page sets the call it opens and calls
    /// this before it re-renders, so a call that arrives afterwards replaces the one shown.
    /// </summary>
    public void OpenModal()
    {
        opened = null;
        showModal = true;
        Load();
        InvokeAsync(StateHasChanged);
    }

    protected override void OnParametersSet()
    {
        if (showModal) Load();
    }

    private void Load()
    {
        if (BasementCallEditModal is null || ReferenceEquals(BasementCallEditModal, opened)) return;
        opened = BasementCallEditModal;
        var calls = Solution is null ? new List<BasementCallEditModel>() : basementCallEditService.GetList(Solution) ?? new();
        isNew = !calls.Contains(BasementCallEditModal);
        name = BasementCallEditModal.Name;
        function = BasementCallEditModal.Function;
        error = null;
    }

    private async Task Save()
    {
        var calls = basementCallEditService.GetList(Solution) ?? new();
        error = string.IsNullOrWhiteSpace(name) ? "Please enter a name."
            : name.Any(char.IsWhiteSpace) ? "The name cannot contain spaces."
            : calls.Any(x => !ReferenceEquals(x, BasementCallEditModal) && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase))
                ? $"A basement call named {name} already exists."
                : string.IsNullOrWhiteSpace(function) ? "The function is empty." : null;
        if (error != null) return;

        BasementCallEditModal.Name = name.Trim();
        BasementCallEditModal.Function = function.Trim();
        if (isNew)
        {
            calls.Add(BasementCallEditModal);
            await OnSave.InvokeAsync(BasementCallEditModal);
        }
        else
        {
            editorService.ApplyChange(Solution, BasementCallEditModal);
            await OnSave.InvokeAsync(BasementCallEditModal);
        }
        appState.AddPendingSolution(Solution);
        appState.InvokeBasementCallChanged();
        appState.InvokeSuccessNotification($"Basement call {BasementCallEditModal.Name} saved");
        CloseModal();
    }

    private void CloseModal()
    {
        if (!showModal) return;
        showModal = false;
        OnClose?.Invoke();
    }
}
