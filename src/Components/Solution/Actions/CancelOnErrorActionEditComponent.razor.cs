using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>Switches whether a starting action's flow stops at the first failing step.</summary>
    public partial class CancelOnErrorActionEditComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public ICancelOnErrorAction CancelOnErrorAction { get; set; }
    }
}
