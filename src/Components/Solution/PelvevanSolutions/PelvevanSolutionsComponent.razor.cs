/*
 * Loads solution configurations through the injected service once on initialization, running the
 * read on a background thread and keeping the result in a list. It tracks a single expanded
 * solution and replaces edited solutions in place. Dispose sets a flag, and a load that completes
 * afterwards checks it before writing state. Load failures are logged, and their message is kept
 * in loadError.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions
{
    public partial class PelvevanSolutionsComponent : PelvevanSolutionComponentBase, IDisposable
    {
        [Inject]
        private ILogger<PelvevanSolutionsComponent> Logger { get; set; }

        [Inject]
        private IConfigurationEditService ceService { get; set; }

        private string filter = "";
        private string? expandedSolutionId;
        private string? loadError;
        private bool disposed;

        private List<SASolutionEditModel> solutions { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await LoadSolutionsAsync();
        }

        private async Task LoadSolutionsAsync()
        {
            // A failed earlier load leaves a message behind, so it is cleared before a new
            // attempt.
            loadError = null;

            try
            {
                // Run the blocking read on a background thread.
                var loadedSolutions = await Task.Run(() => ceService.GetSolutionConfigurations(false));

                // The await can finish after Dispose, and this check stops the results being
                // written to a discarded component.
                if (!disposed)
                {
                    solutions = loadedSolutions;
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Could not load solution configurations.");

                if (!disposed)
                {
                    loadError = exception.Message;
                }
            }
        }

        public void Dispose() => disposed = true;

        private void ToggleSolution(string solutionId)
        {
            // Only one solution is open at a time: with "A" expanded, toggling "A" gives null, and
            // toggling "B" gives "B".
            expandedSolutionId = expandedSolutionId == solutionId ? null : solutionId;
        }

        private void SaveSolution(SASolutionEditModel updatedItem)
        {
            // When no solution has the same SolutionID, the list stays unchanged and the updated
            // item is not added.
            var currentItem = solutions.FirstOrDefault(x => x.SolutionID == updatedItem.SolutionID);

            if (currentItem != null)
            {
                // The replacement is inserted at the old index, so list order holds; an item at
                // index 2 stays at 2.
                var index = solutions.IndexOf(currentItem);
                solutions.Remove(currentItem);
                solutions.Insert(index, updatedItem);
            }
        }
    }
}
