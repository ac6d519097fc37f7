/*
 * Declares the editor's action-template operations. These cover listing template files and their
 * parameters, reading an action's incoming variable metadata, turning actions into JSON bytes and
 * back from extracted files, and finding where a method action is used. That search spans actions,
 * subcontrollers, dynamic menus, dashboards and business properties. Being internal, the interface
 * is visible only within this assembly.
 */
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.PelvevanMenus;
using Pelvevan.Application;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Models.EditModel;
using System.IO.Compression;
using Newtonsoft.Json;
using Pelvevan.Models;
using Microsoft.AspNetCore.Mvc;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices
{
    internal interface IActionTemplateService
    {
        List<string> GetAllFilesName(string appPath, string tempType);
        List<string> GetTemplateParameters(string appPath, string tempType, string selectedFile);
        List<ActionVariableMeta> GetIncomingVariableMetasByType(IAction action, ActionVariableTypes type);
        List<ActionVariableMeta> GetIncomingVariableMetasByName(IAction action, string name);
        List<ActionVariableMeta> GetIncomingVariableMetasBySource(IAction action, string source);
        List<string> GetDirectories(string path);
        /// <summary>
        /// Takes the result list by ref, so an implementation works on a list the caller supplies
        /// and may also replace it.
        /// </summary>
        void FindReturnActions(ref List<ReturnAction> returnActions, IAction parrent);
        /// <summary>
        /// Returns the actions as bytes asynchronously. ExtractJsonFiles returns file paths as
        /// strings, and ConvertJsonFilesToAction takes such a path list and returns actions.
        /// </summary>
        Task<byte[]> ConvertToJsonListData(List<IAction> Actions);
        List<string> ExtractJsonFiles(string extractPath);
        List<IAction> ConvertJsonFilesToAction(List<string> jsonFiles);
        List<IAction> MethodActionUsedInActions(IAction action, List<IAction> actionList);
        Dictionary<string, List<string>> MethodActionUsedInSubcontrollers(IAction action, List<BusinessControllerEditModel> sbcList);
        List<string> MethodActionUsedInDynamicMenu(IAction action, PelvevanDynamicMenus sdm);
        List<GridLayoutModel> MethodActionUsedInDashboards(PelvevanSolution solution, IAction action);
        Dictionary<string, List<string>> MethodActionUsedInBusinessProperty(IAction action, List<BusinessEntityEditModel> bseList);
        List<string> GetSourceActionBusinessEntityProperties(PelvevanSolution solution, ActionVariableMeta targetMethodVariable);
        IAction GetParentMainAction(PelvevanSolution solution, string actionId);
        /// <summary>
        /// Like FindReturnActions, this takes a ref list owned by the caller instead of returning
        /// one.
        /// </summary>
        void GetUsedInMethodActions(IAction action, List<IAction> allActions, ref List<IAction> usedMethodActionList);
    }
}
