/*
 * Defines the editor's shared state, mostly events that components use to tell each other about
 * menu clicks, notifications, tab and accordion selection, and changes to projects, solutions and
 * business entities. Most events have a matching Invoke method. The interface also tracks pending
 * solutions by name and a list of search result ids, and offers saving and cloning.
 */
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Models.PelvevanMenus;
using Pelvevan.Models.ViewModels;
using System.Reflection.Metadata;

using Pelvevan.Core;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Services;
using Microsoft.Extensions.Options;

namespace Pelvevan.Blazor.Editor.Data
{
    public interface IEditorAppState
    {
        /// <summary>
        /// The event carries a Syncfusion menu item, so subscribers depend on that library's type.
        /// ClickMenuItem takes the same type.
        /// </summary>
        event Action<Syncfusion.Blazor.Navigations.MenuItem> OnMenuItemClick;

        event Action<string> OnSuccessNotification;
        event Action<string> OnErrorNotification;
        event Action<bool> BListAccordionSelected;
        event Action<bool> GPropertyTabSelected;
        event Action<bool> GModelAccordionSelected;
        event Action OnProjectUpdate;
        event Action OnSolutionUpdate;
        event Action OnApplicationReload;
        event Action BSEMethodUpdated;
        event Action BSESecurityUpdated;
        event Action BSEListUpdated;
        event Action BSEBaseEntityUpdated;
        event Action SBCMethodUpdated;
        event Action SBCListUpdated;
        event Action BEPromoted;
        event Action BSEPromoted;

        event Action DataTypeChanged;
        event Action BasementCallChanged;

        /// <summary>
        /// Passes a string, which matches pending solutions being kept by name.
        /// </summary>
        event Action<string> SolutionPended;

        /// <summary>
        /// Pending solutions are tracked by name only; the PelvevanSolution overload of
        /// AddPendingSolution takes the same list.
        /// </summary>
        System.Collections.Generic.List<string> PendingSolutions { get; set; }
        List<Guid> SearchResultFound { get; set; }
        PelvevanApplication AppInstance { get; }
  
       

     
        /// <summary>
        /// Each of these three takes the bool that its selection event passes on.
        /// </summary>
        void InvokeListAccordionSelected(bool state);
        void InvokeGPropertyTabSelected(bool state);
        void InvokeGModelAccordionSelected(bool state);

        void InvokeSuccessNotification(string msg);
        void InvokeErrorNotification(string msg);

        void InvokeSolutionUpdate();

        void InvokeBSEMethodUpdated();
        void InvokeBSESecurityUpdated();
        void InvokeBSEListUpdated();
        void InvokeBSEBaseEntityUpdated();
        void InvokeSBCMethodUpdated();
        void InvokeSBCListUpdated();
        void InvokeBEPromoted();
        void InvokeBSEPromoted();
        void InvokeProjectUpdate();
        void InvokeDataTypeChanged();
        void InvokeBasementCallChanged();
        void AddPendingSolution(PelvevanSolution solution);
        void AddPendingSolution(string solutionName);
        void ClickMenuItem(Syncfusion.Blazor.Navigations.MenuItem menuItem);
        /// <summary>
        /// IsSolutionPending and RemovePendingSolution take only a name, so the name is the key for
        /// pending state.
        /// </summary>
        bool IsSolutionPending(string solutionName);
        void RemovePendingSolution(string solutionName);
        void SaveApplicationConfiguration(bool saveBackup);
        void SaveSolution(PelvevanSolution solution);
        /// <summary>
        /// Accepts either the solution object or its id.
        /// </summary>
        void SaveSolution(string solutionId);
        void AddSearchResult(Guid id);
        /// <summary>
        /// Generic over any T, with no constraint on the type.
        /// </summary>
        T Clone<T>(T obj);
    }
}
