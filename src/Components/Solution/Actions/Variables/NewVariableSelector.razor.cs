/*
 * Code-behind for a Blazor component that lists action variable metadata, passes the variable the
 * user picks to the parent through OnSelect, and edits a variable's type, source and file type in
 * place. For data table variables it finds the column names by looking up the action that produced
 * the variable. It then follows that loop or data parser action to its input variable's lookup,
 * read through the lookup edit service.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.Actions;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.Variables
{
    public partial class NewVariableSelector
    {
        [CascadingParameter(Name = "NodeGraphEditorState")]
        public NodeGraphEditState NodeGraphEditState { get; set; }

        [Parameter]
        public bool IsIncomingMeta { get; set; } = false;
        [Parameter]
        public List<ActionVariableMeta> ActionVariableMetaList { get; set; }
        [Parameter]
        public EventCallback<ActionVariableMeta> OnSelect { get; set; }

        [Parameter]
        public string errorAvId { get; set; }
        [Inject]
        private ILookupEditService lookupEs { get; set; } = null;
        [Inject]
        private IActionTemplateService actionTemplateService { get; set; } = null;
        [Inject]
        private IBusinessEntityEditService businessEntityEs { get; set; } = null;

        /// <summary>
        /// Maps each listed variable to its business entity value. It is rebuilt from
        /// ActionVariableMetaList on every parameter update.
        /// </summary>
        private Dictionary<ActionVariableMeta, string> incomingVariablePathList;
        /// <summary>
        /// ActionVariableMetaList must be non-null here. Dictionary.Add throws if the same key
        /// appears twice in the list.
        /// </summary>
        protected override void OnParametersSet()
        {
            Console.WriteLine("NewVariableSelector for Node");
            incomingVariablePathList = new Dictionary<ActionVariableMeta, string>();

            foreach (ActionVariableMeta v in ActionVariableMetaList)
            {
                incomingVariablePathList.Add(v, v.BusinessEntityValue);
            }
        }

        void SelectVariable(ActionVariableMeta av)
        {
            // Hands the chosen metadata to the parent component's callback.
            OnSelect.InvokeAsync(av);
        }

        /// <summary>
        /// The type must have a value, since type.Value throws when it is null. Only FormParameter
        /// variables keep a source name; every other type clears it to an empty string.
        /// </summary>
        void OnParameterTypeChange(ActionVariableMeta av, ActionVariableTypes? type, string sourceName)
        {
            av.Type = type.Value;
            if (av.Type == ActionVariableTypes.FormParameter)
            {
                av.Source = sourceName;
            }
            else
            {
                av.Source = "";
            }
        }

        void OnParameterFileExtensionChange(ActionVariableMeta av, string fileType)
        {
            av.FileType = fileType;
        }

        /// <summary>
        /// Resolves the columns via the source action's DataTable-typed incoming variables. For a
        /// loop, that is the variable matching LoopTarget; for a data parser, the one matching
        /// InputParameter.
        /// </summary>
        private List<string> GetDataTableColumns(ActionVariableMeta av)
        {
            var mainAction = this.NodeGraphEditState.MainAction as IAction;
            IAction fromAction = mainAction.GetActionById(av.SourceActionId);

            var metaList = actionTemplateService.GetIncomingVariableMetasByType(fromAction, ActionVariableTypes.DataTable);

            if (fromAction is LoopAction loopAction)
            {
                var target = metaList.FirstOrDefault(e => e.ID == loopAction.LoopTarget);
                var dtColumns = GetLookupActionColumns(target, mainAction);
                if(dtColumns != null)
                {
                    return dtColumns;
                }
            }
            else if (fromAction is DataParserAction dataParserAction)
            {
                if (dataParserAction.InputParameter != null)
                {
                    var target = metaList.FirstOrDefault(a => a.ID == dataParserAction.InputParameter.Value);
                    var dtColumns = GetLookupActionColumns(target, mainAction);
                    if (dtColumns != null) return dtColumns;
                }
            }
            // Any other action type, or a failed match, gives an empty list rather than null.
            return new List<string>();
        }

        /// <summary>
        /// Returns null instead of an empty list, so callers can tell "no lookup" apart and fall
        /// through.
        /// </summary>
        private List<string> GetLookupActionColumns(ActionVariableMeta avMeta, IAction mainAction)
        {
            if (avMeta != null)
            {
                if (avMeta.LookupName != null)
                {
                    var lookup = lookupEs.GetLookup(this.Solution, avMeta.LookupName);
                    return lookup.GetColumns();
                }
            }

            return null;
        }
    }
}
