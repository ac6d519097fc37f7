using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Services
{
    /// <summary>
    /// One finding of IActionsValidationHandler: an action that needs the user (Action), and the
    /// main action whose flow holds it (ParentAction). When Action is a MethodAction, it is a called
    /// method that is itself interactive.
    /// </summary>
    public class HasInterActiveActionsLog
    {
        public IAction Action { get; set; }

        public IAction ParentAction { get; set; }
    }
}
