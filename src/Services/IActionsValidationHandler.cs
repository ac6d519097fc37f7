using Pelvevan.Models.EditModel.Controller.Method;
using Pelvevan.Models.EditModel.Controller.Method.Action;
using Pelvevan.Models.EditModel.Controller.Method.Action.View;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.Security;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller.Method.Variable;
using Pelvevan.Models.EditModel.Controller.Method.View.View;
using Pelvevan.Models.EditModel.Controller.Method.Action.Star;
using Pelvevan.Models.EditModel.Controller.Method.Action.Star.Reader;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Application;


namespace Pelvevan.Blazor.Editor.Services
{
    public interface IActionsValidationHandler
    {
        /// <summary>
        /// Findings go to resultLog. The ids in scannedMethodIds are kept across calls by ref, so
        /// one list can hold every method already checked.
        /// </summary>
        void ValidateMethodHasInteractiveActions(PelvevanSolution solution, 
            MethodAction method, 
            ref List<HasInterActiveActionsLog> resultLog,
            ref List<string> scannedMethodIds);
    }
}
