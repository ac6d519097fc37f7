using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>
    /// Edits the variables an action declares (its LocalVariablesMeta): name, type and value. The
    /// variables are handed on to the following actions, which find them by ID; names must be
    /// unique within the flow and contain no spaces.
    /// </summary>
    public partial class LocalVariablesEditComponent : PelvevanSolutionComponentBase
    {
        private static readonly List<ActionVariableTypes?> Types = Enum.GetValues<ActionVariableTypes>().Select(x => (ActionVariableTypes?)x).ToList();

        [Parameter] public IAction Action { get; set; }

        [Parameter] public string Title { get; set; } = "Variables";

        [Parameter] public string ValueTitle { get; set; } = "Value";

        private List<ActionVariableMeta> Variables => Action.LocalVariablesMeta ??= new List<ActionVariableMeta>();

        private void Add()
        {
            var index = Variables.Count + 1;
            while (Variables.Any(x => x.Name == $"variable{index}")) index++;
            Variables.Add(new ActionVariableMeta(Action) { Name = $"variable{index}", Type = ActionVariableTypes.String });
        }

        private void Rename(ActionVariableMeta variable, string name)
        {
            variable.Name = name?.Replace(" ", "");
        }

        private bool IsDuplicate(ActionVariableMeta variable) =>
            string.IsNullOrEmpty(variable.Name) || Variables.Count(x => x.Name == variable.Name) > 1;
    }
}
