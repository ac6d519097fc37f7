using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>
    /// The actions overview of a solution: its main actions by kind (user, event, background and
    /// method actions), each kind in its own section. Deleting an action removes it from the
    /// solution's action configuration and saves it.
    /// </summary>
    public partial class MainActionPage : PelvevanSolutionComponentBase
    {
        [Inject] private ISolutionService solutionService { get; set; } = null!;
        [Inject] private IEditorAppState appState { get; set; } = null!;

        /// <summary>The business entity whose Actions tab shows this overview (ActionTabComponent); null on the actions page.</summary>
        [Parameter] public Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel BSE { get; set; }

        private List<IAction> actions = new();
        private SolutionConfigurations configurations;

        /// <summary>The four sections, as the export and import dialogs group the actions.</summary>
        private readonly List<string> mainActionTypes = new() { "User Actions", "Event Actions", "Background Actions", "Method Actions" };

        protected override void OnParametersSet()
        {
            configurations = Solution == null ? null : solutionService.GetSolutionConfigurations(Solution);
            actions = configurations?.Actions?.ToList() ?? new();
        }

        private List<IAction> Of<T>() where T : IAction => actions.Where(x => x is T).ToList();

        private void Delete(IAction action)
        {
            var configurations = solutionService.GetSolutionConfigurations(Solution);
            configurations.Actions.Remove(action);
            solutionService.SaveSolutionConfigurations(Solution, configurations);
            actions.Remove(action);
            appState.InvokeSuccessNotification($"Action {action.Name} deleted");
        }

        /// <summary>
        /// Adds the actions chosen in the import dialog to the solution's actions (an action with
        /// the ActionId of one the solution has replaces that one) and saves them.
        /// </summary>
        private void Import(List<IAction> imported)
        {
            var configurations = solutionService.GetSolutionConfigurations(Solution);
            foreach (var action in imported)
            {
                var existing = configurations.Actions.FirstOrDefault(x => x.ActionId == action.ActionId);
                if (existing == null) configurations.Actions.Add(action);
                else configurations.Actions[configurations.Actions.IndexOf(existing)] = action;
            }
            solutionService.SaveSolutionConfigurations(Solution, configurations);
            actions = configurations.Actions.ToList();
            appState.InvokeSuccessNotification($"{imported.Count} actions imported");
        }
    }
}
