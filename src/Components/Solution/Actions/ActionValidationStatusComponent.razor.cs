using Microsoft.AspNetCore.Components;
using Pelvevan.Core;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>
    /// A small mark showing whether the action itself validates; with errors, their number, and a
    /// click opens the list.
    /// </summary>
    public partial class ActionValidationStatusComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public IAction Action { get; set; }

        private bool showPopup;
        private Errors errors = new();

        private string Tooltip => errors.Count == 0 ? "Valid" : string.Join("\n", errors.Select(x => x.Message));

        protected override void OnParametersSet()
        {
            errors = Action is BaseAction baseAction ? baseAction.Validate() ?? new Errors() : new Errors();
        }
    }
}
