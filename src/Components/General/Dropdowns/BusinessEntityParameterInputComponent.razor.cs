using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Blazor.Editor.Components.General.Dropdowns;

/// <summary>
/// Edits the property values an entity action writes: one row per property of the business
/// entity, each property at most once. OnAdd and OnRemove tell the action editor that the list
/// changed.
/// </summary>
public partial class BusinessEntityParameterInputComponent : PelvevanSolutionComponentBase
{
    [Parameter] public PelvevanParameters Parameters { get; set; }

    [Parameter] public BusinessEntityEditModel BSE { get; set; }

    [Parameter] public IAction Action { get; set; }

    /// <summary>Shows the required properties apart from the others (not used by the rows themselves).</summary>
    [Parameter] public bool IsRequiredSeperate { get; set; }

    [Parameter] public EventCallback OnAdd { get; set; }

    [Parameter] public EventCallback OnRemove { get; set; }

    protected override void OnParametersSet()
    {
        if (Parameters != null) Parameters.Parameters ??= new();
    }

    private List<string> UsedNames(PelvevanParameter except) =>
        Parameters.Parameters.Where(x => !ReferenceEquals(x, except) && !string.IsNullOrEmpty(x.Name)).Select(x => x.Name).ToList();

    private async Task Add()
    {
        Parameters.Parameters.Add(new PelvevanParameter());
        await OnAdd.InvokeAsync();
    }

    private async Task Remove(PelvevanParameter parameter)
    {
        Parameters.Parameters.Remove(parameter);
        await OnRemove.InvokeAsync();
    }
}
