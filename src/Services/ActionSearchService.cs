/*
 * Searches the actions of a solution for a term in their name, display name or description.
 * SearchActionCustom walks the solution's actions. For each one it has GetSearchedAction collect
 * the matches in that action and its child actions. The action becomes a result when anything was
 * collected and it is also an IBaseEditModel. Both methods stop early on a null input or a blank
 * term, and every comparison goes through one regex built from the trimmed, escaped term.
 */
using System.Text.RegularExpressions;
using Pelvevan.Application;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Services
{
    /// <summary>
    /// Finds the actions of a solution whose name, kind or description contains a search term,
    /// for the editor's search page. A main action is a result when it or any action of its flow
    /// matches; GetSearchedAction then lists the matching actions of one flow.
    /// </summary>
    public class ActionSearchService : IActionSearchService
    {
        private readonly ISolutionService solutionService;

        public ActionSearchService(ISolutionService solutionService)
        {
            this.solutionService = solutionService;
        }

        public IEnumerable<IBaseEditModel> SearchActionCustom(PelvevanSolution solution, string searchTerm, bool matchCase = false, bool matchWhole = false)
        {
            if (solution is null || string.IsNullOrWhiteSpace(searchTerm)) return Enumerable.Empty<IBaseEditModel>();
            var actions = solutionService.GetSolutionConfigurations(solution)?.Actions;
            if (actions is null) return Enumerable.Empty<IBaseEditModel>();

            var result = new List<IBaseEditModel>();
            foreach (IAction action in actions)
            {
                var found = new List<IAction>();
                GetSearchedAction(action, ref found, searchTerm, matchCase, matchWhole);
                // A top-level action whose flow matches but which is not an IBaseEditModel is
                // dropped, so the result can hold fewer entries than there are matching flows.
                if (found.Count > 0 && action is IBaseEditModel model)
                {
                    result.Add(model);
                }
            }
            return result;
        }

        public void GetSearchedAction(IAction action, ref List<IAction> fondActions, string searchTerm, bool matchCase = false, bool matchWhole = false)
        {
            if (action is null || string.IsNullOrWhiteSpace(searchTerm)) return;
            // The list comes in by ref, so a null list is replaced here and the caller gets the
            // new one. Matches already in the list are not added twice, so several calls can share
            // one list.
            fondActions ??= new List<IAction>();
            var flow = new List<IAction> { action };
            // GetAllChildActions may give null. The action itself is checked first, and Distinct
            // drops an action that appears twice in the flow.
            flow.AddRange(action.GetAllChildActions() ?? new List<IAction>());
            foreach (var item in flow.Distinct())
            {
                if (IsMatch(item, searchTerm, matchCase, matchWhole) && !fondActions.Contains(item))
                {
                    fondActions.Add(item);
                }
            }
        }

        private static bool IsMatch(IAction action, string searchTerm, bool matchCase, bool matchWhole) =>
            new[] { action.Name, action.DisplayName, action.Description }
                .Any(text => IsMatch(text, searchTerm, matchCase, matchWhole));

        private static bool IsMatch(string? text, string searchTerm, bool matchCase, bool matchWhole)
        {
            if (string.IsNullOrEmpty(text)) return false;
            var options = matchCase ? RegexOptions.None : RegexOptions.IgnoreCase;
            var pattern = Regex.Escape(searchTerm.Trim());
            // The lookarounds allow no word character right before or after the term, which also
            // works when the term starts or ends with punctuation. For example, "a.b" with
            // matchWhole finds "x a.b y" but not "xa.b".
            if (matchWhole) pattern = $@"(?<!\w){pattern}(?!\w)";
            return Regex.IsMatch(text, pattern, options);
        }
    }
}
