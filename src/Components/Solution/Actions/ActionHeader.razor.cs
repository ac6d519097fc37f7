/*
 * Code-behind for the header of an action node. On parameter updates it prepares the bound action:
 * a GetEntityAction gets a non-null IncludedSubControllers map, and a blank display name is
 * defaulted once. Mouse enter and leave events are forwarded to the NodeGraphEditState cascaded
 * from an ancestor, which must be supplied or these handlers throw.
 */
using System.Security.Principal;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Spinner;
using PelvevanActions = Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    public partial class ActionHeader : PelvevanSolutionComponentBase
    {
        [Parameter] public IAction Action { get; set; } = null;
        [Parameter] public EventCallback OnEditClick { get; set; }

        [CascadingParameter(Name = "NodeGraphEditorState")] public NodeGraphEditState NodeGraphEditorState { get; set; }

        [CascadingParameter(Name = "ActionDebugHandler")] public ActionDebugHandler ActionDebugHandler { get; set; }


        [Inject] IActionEditService actionEditService { get; set; } = null;

        [Inject] IBusinessEntityEditService bseService { get; set; } = null;

        private bool showEditPopup = false;
        private bool firstInit = true;
        protected override void OnParametersSet()
        {
            // Only GetEntityAction needs this setup; a null IncludedSubControllers is replaced
            // with an empty dictionary so later readers never see null.
            if (Action is GetEntityAction)
            {
                var action = Action as GetEntityAction;
                action.IncludedSubControllers ??= new Dictionary<string, string>();
            }

            // The default name is applied only on the first parameter set of this instance. A name
            // the user later clears is left empty, and a different Action passed in afterwards
            // does not get the default either.
            if (firstInit)
            {
                // Action is dereferenced here without a null check, so a null Action parameter
                // throws.
                if (string.IsNullOrEmpty(Action.DisplayName))
                {
                    Action.DisplayName = "New";
                }
                firstInit = false;
            }
        }

        /// <summary>
        /// The hovered element's id is passed along with the action so the shared editor state can
        /// tell which error marker is under the pointer.
        /// </summary>
        private async Task MouseOver(string id)
        {
            await NodeGraphEditorState.MouseOverError(Action, id);
        }

        private async Task MouseLeave()
        {
            await NodeGraphEditorState.MouseLeaveNode(Action);
        }
    }
}
