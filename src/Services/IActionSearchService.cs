/*
 * Declares searching a solution's actions by a term, with optional case and whole-word matching,
 * both off by default.
 */
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.Actions;

using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Lookup;
using System.Collections.Generic;
using Pelvevan.Blazor.Editor.Components.General.FileManagement;

using Pelvevan.Application;

namespace Pelvevan.Blazor.Editor.Services
{
    public interface IActionSearchService
    {
        IEnumerable<IBaseEditModel> SearchActionCustom(PelvevanSolution solution, string searchTerm, bool matchCase = false, bool matchWhole = false);
        /// <summary>
        /// Takes the found list by ref, so it works on a list the caller supplies. It has the same
        /// search options as SearchActionCustom.
        /// </summary>
        void GetSearchedAction(IAction action, ref List<IAction> fondActions, string searchTerm, bool matchCase = false, bool matchWhole = false);
    }
}
