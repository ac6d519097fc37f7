using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BasementCalls;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.General.BasementCalls;

/// <summary>
/// Picks a basement call of the solution by name (for security methods, validators and
/// parameter values). Names in ExcludedBCall are not offered; Invalid marks the box as an error.
/// </summary>
public partial class BasementCallSelector : PelvevanSolutionComponentBase
{
    [Inject] private IBasementCallEditService basementCallEditService { get; set; } = null!;

    private string value;

    [Parameter]
    public string Value
    {
        get => value;
        set
        {
            // Same contract as the other dropdowns: a different value is reported through the
            // synchronous ValueChanged before it is stored.
            if (this.value != value)
            {
                ValueChanged?.Invoke(value);
            }
            this.value = value;
        }
    }

    [Parameter] public Action<string> ValueChanged { get; set; }

    [Parameter] public bool Invalid { get; set; }

    [Parameter] public string[] ExcludedBCall { get; set; }

    private List<BasementCallEditModel> basementCalls = new();

    protected override void OnParametersSet()
    {
        var all = Solution is null ? new List<BasementCallEditModel>() : basementCallEditService.GetList(Solution) ?? new();
        basementCalls = all.Where(x => ExcludedBCall == null || !ExcludedBCall.Contains(x.Name)).ToList();
    }
}
