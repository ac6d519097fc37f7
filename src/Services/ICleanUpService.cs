/*
 * Declares the contract for finding and removing items in a PelvevanSolution. Each
 * Get...References method takes the solution plus one item and returns a List<BaseEditModel>. Each
 * Remove method takes the solution plus the item to delete. Errors is exposed as a separate
 * property alongside those results.
 */
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BasementCalls;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using System.Text.Json;
namespace Pelvevan.Blazor.Editor.Services
{
    public interface ICleanUpService
    {
        /// <summary>
        /// Takes the item as its edit model, not by name or id, so callers need the loaded model
        /// instance.
        /// </summary>
        List<BaseEditModel> GetBasementCallReferences(PelvevanSolution solution, BasementCallEditModel basementCall);
        List<BaseEditModel> GetControllersReferences(PelvevanSolution solution, BusinessControllerEditModel controller);
        /// <summary>
        /// Takes the same BusinessControllerEditModel parameter as GetControllersReferences but is
        /// a separate operation.
        /// </summary>
        List<BaseEditModel> GetLinkedListsReferences(PelvevanSolution solution, BusinessControllerEditModel controller);
        List<BaseEditModel> GetBusinessEntityReferences(PelvevanSolution solution, BusinessEntityEditModel businessEntityEditModel);
        List<BaseEditModel> GetLookupReferences(PelvevanSolution solution, LookUpEditModel lookup);
        /// <summary>
        /// Each Remove method reports its outcome through a PelvevanActionResult.
        /// </summary>
        PelvevanActionResult RemoveBaseEntity(PelvevanSolution solution, BaseEntityEditModel baseEntity);
        PelvevanActionResult RemoveBasementCall(PelvevanSolution solution, BasementCallEditModel basementCall);
        PelvevanActionResult RemoveBusinessEntity(PelvevanSolution solution, BusinessEntityEditModel businessEntityEditModel);
        PelvevanActionResult RemoveBusinessEntityList(PelvevanSolution solution, BusinessEntityListEditModel blistEditModel);
        PelvevanActionResult RemoveController(PelvevanSolution solution, BusinessControllerEditModel controller);
        /// <summary>
        /// Here the list is named by string together with its owning
        /// PelvevanBusinessEntityEditModel, rather than passed as its own edit model.
        /// </summary>
        PelvevanActionResult RemoveLinkedList(PelvevanSolution solution, PelvevanBusinessEntityEditModel sbe, string listName);
        PelvevanActionResult RemoveLookup(PelvevanSolution solution, LookUpEditModel lookup);
        PelvevanActionResult RemoveCopyAction(PelvevanSolution solution, Pelvevan.Models.EditModel.CopyAction.CopyActionEditModel copyAction);
        PelvevanActionResult RemovePelvevanBusinessEntity(PelvevanSolution solution, PelvevanBusinessEntityEditModel sbe);
        /// <summary>
        /// Parameters are typed as object, so callers can pass values of any type. It returns
        /// nothing and takes no solution.
        /// </summary>
        void ReplaceValueInDept(object obj, object oldValue, object newValue);
        /// <summary>
        /// Get-only, so callers read it but cannot replace it.
        /// </summary>
        Errors Errors { get; }
    }
}
