/*
 * Declares a check on whether a method action has interactive actions. It reports through a log
 * list and a list of scanned method ids, both owned by the caller and passed by ref.
 */
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Application;


namespace Pelvevan.Blazor.Editor.Services
{
    public interface IActionsValidationHandler
    {
        void ValidateMethodHasInteractiveActions(PelvevanSolution solution, 
            MethodAction method, 
            ref List<HasInterActiveActionsLog> resultLog,
            ref List<string> scannedMethodIds);
    }
}
