using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.General.Dropdowns;

/// <summary>
/// Picks a business controller of the solution by name. After a pick it reports the name
/// (OnControllerSelect), the name of the controller's main business entity (SbeName) and that
/// business entity itself (OnBusinessEntitySelect).
/// </summary>
public partial class ControllerDropDownComponent : PelvevanSolutionComponentBase
{
    [Inject] private IPelvevanControllerEditService controllerES { get; set; } = null!;
    [Inject] private IBusinessEntityEditService businessEntityES { get; set; } = null!;

    [Parameter] public string Value { get; set; }

    [Parameter] public EventCallback<string> ValueChanged { get; set; }

    [Parameter] public EventCallback<string> OnControllerSelect { get; set; }

    [Parameter] public EventCallback<BusinessEntityEditModel> OnBusinessEntitySelect { get; set; }

    /// <summary>Raised with the name of the chosen controller's business entity.</summary>
    [Parameter] public EventCallback<string> SbeName { get; set; }

    /// <summary>Given the chosen controller's icon, when the configuration has one.</summary>
    [Parameter] public Action<string> ControllerIcon { get; set; }

    [Parameter] public bool Enabled { get; set; } = true;

    [Parameter] public bool ShowClearButton { get; set; }

    [Parameter] public string PlaceHolder { get; set; }

    private List<BusinessControllerEditModel> controllers = new();

    protected override void OnParametersSet()
    {
        controllers = Solution is null ? new() : controllerES.GetControllersList(Solution) ?? new();
    }

    private async Task SelectController(string value)
    {
        if (Value == value) return;
        Value = value;
        await ValueChanged.InvokeAsync(value);
        await OnControllerSelect.InvokeAsync(value);

        var controller = controllers.FirstOrDefault(x => x.Name == value);
        var sbeName = controller?.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name;
        await SbeName.InvokeAsync(sbeName);
        BusinessEntityEditModel bse = string.IsNullOrEmpty(sbeName) ? null : businessEntityES.Get(Solution, sbeName);
        await OnBusinessEntitySelect.InvokeAsync(bse);
    }
}
