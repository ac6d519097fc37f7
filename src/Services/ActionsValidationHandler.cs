/*
 * Walks a method's child actions and records in resultLog each interactive action, and each called
 * method marked IsUserInteractive. It then follows every call into the called method recursively.
 * scannedMethodIds is shared by ref across the recursion so that no method is walked twice, which
 * also ends call cycles. An entry's ParentAction is the method whose flow held the action; for an
 * action reached through a call, that is the called method, not the method first passed in.
 */
using Pelvevan.Application;
using Pelvevan.Models.Actions;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Services
{
    /// <summary>
    /// Checks whether a method's flow talks to the user: through an interactive action of its own
    /// (a form, confirmation, alert, toast, navigation, loading indicator or download), or by
    /// calling a method that is interactive. A method with such a flow cannot be made
    /// non-interactive.
    /// </summary>
    public class ActionsValidationHandler : IActionsValidationHandler
    {
        private readonly ISolutionService solutionService;

        public ActionsValidationHandler(ISolutionService solutionService)
        {
            this.solutionService = solutionService;
        }

        public void ValidateMethodHasInteractiveActions(PelvevanSolution solution,
            MethodAction method,
            ref List<HasInterActiveActionsLog> resultLog,
            ref List<string> scannedMethodIds)
        {
            resultLog ??= new List<HasInterActiveActionsLog>();
            scannedMethodIds ??= new List<string>();
            // The id is marked before the children are walked, so a method that calls itself,
            // directly or through others, returns at once on the second visit.
            if (method is null || scannedMethodIds.Contains(method.ActionId)) return;
            scannedMethodIds.Add(method.ActionId);

            foreach (var action in method.GetAllChildActions() ?? new List<IAction>())
            {
                if (IsInteractive(action))
                {
                    resultLog.Add(new HasInterActiveActionsLog { Action = action, ParentAction = method });
                }
                else if (action is MethodCallerAction caller && !string.IsNullOrEmpty(caller.MethodId))
                {
                    var called = GetMethods(solution).FirstOrDefault(x => x.ActionId == caller.MethodId);
                    // A MethodId that matches none of the solution's MethodActions is skipped.
                    if (called is null) continue;
                    // A called interactive method is logged only once in the whole log, by
                    // ActionId, even when several flows call it. The first caller found becomes
                    // its ParentAction.
                    if (called.IsUserInteractive && !resultLog.Any(x => x.Action.ActionId == called.ActionId))
                    {
                        resultLog.Add(new HasInterActiveActionsLog { Action = called, ParentAction = method });
                    }
                    // The walk goes into the called method whether or not it is marked
                    // interactive, so interactive actions further down the call chain are logged
                    // too.
                    ValidateMethodHasInteractiveActions(solution, called, ref resultLog, ref scannedMethodIds);
                }
            }
        }

        private static bool IsInteractive(IAction action) =>
            action is InputAction or ConfirmAction or AlertAction or ToastAction or NavigationAction
                or LoadingAction or DownloadAction or CreateEntityFormAction or UpdateEntityFormAction;

        private IEnumerable<MethodAction> GetMethods(PelvevanSolution solution)
        {
            if (solution is null) return Enumerable.Empty<MethodAction>();
            var actions = solutionService.GetSolutionConfigurations(solution)?.Actions;
            return actions is null ? Enumerable.Empty<MethodAction>() : actions.OfType<MethodAction>();
        }
    }
}
