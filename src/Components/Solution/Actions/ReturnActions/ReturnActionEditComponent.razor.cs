/*
 * Edits a return action in a node graph: on each parameter set it adds to the return action a
 * return parameter for every return variable of the graph's main method action that it lacks, then
 * collects the incoming single-entity and entity-collection variables. The helper methods copy a
 * chosen variable's source or lookup details onto a parameter and list the action's data-table
 * variables. OnParametersSet needs the cascaded edit state and ReturnAction to be set.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;
using Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ReturnActions;

public partial class ReturnActionEditComponent
{
    [Parameter] public ReturnAction? ReturnAction { get; set; }
    
    [CascadingParameter(Name = "NodeGraphEditorState")] 
    public Data.NodeGraphEditState? NodeGraphEditState { get; set; }
    [Inject] private IActionEditService actionEditService { get; set; } = null!;
    private List<ActionVariableMeta> incomingBusinessEntityMeta = new();
    private List<ActionVariableMeta> incomingBusinessListEntityMeta = new();
    private MethodAction? MainMethodAction;
    protected override void OnParametersSet()
    {
        // The cast yields null when the main action is not a MethodAction, and the loop below then
        // throws.
        MainMethodAction = NodeGraphEditState!.MainAction as MethodAction;
        foreach (var av in MainMethodAction!.ReturnVariablesMeta)
        {
            // Matching is by name only, so repeated parameter sets add nothing twice, and existing
            // parameters keep their values even if the main action's variable changed.
            if (ReturnAction!.ReturnParameters.Any( x=> x.Name == av.Name) == false)
            {
                var avd = new ActionVariableDynamicMeta(ReturnAction)
                {
                    BusinessEntityName = av.BusinessEntityName,
                    BusinessEntityValue = av.BusinessEntityValue,
                    Description = av.Description,
                    LookupName = av.LookupName,
                    Type = av.Type,
                    EditMode = av.EditMode,
                    IsRequired = av.IsRequired,
                    Name = av.Name,
                    ParseMode = av.ParseMode,
                    Source = av.Source,
                    Variable = av.Variable,
                    SourceAction = av.SourceAction
                };
                ReturnAction.ReturnParameters.Add(avd);
            }
        }
        // Direct, cascaded and index incoming variables are joined in that order, and duplicates
        // across the three lists are kept.
        incomingBusinessEntityMeta = ReturnAction!.IncomingVariableMeta.Where(meta => meta.Type == ActionVariableTypes.BusinessEntityMeta)
            .Concat(ReturnAction!.IncomingCascadedVariablesMeta.Where(meta =>
                meta.Type == ActionVariableTypes.BusinessEntityMeta))
            .Concat(ReturnAction!.IncomingIndexVariablesMeta.Where(meta =>
                meta.Type == ActionVariableTypes.BusinessEntityMeta)).ToList();
        incomingBusinessListEntityMeta = ReturnAction!.IncomingVariableMeta
            .Where(meta => meta.Type == ActionVariableTypes.BusinessEntityCollection)
            .Concat(ReturnAction!.IncomingCascadedVariablesMeta.Where(meta =>
                meta.Type == ActionVariableTypes.BusinessEntityCollection))
            .Concat(ReturnAction!.IncomingIndexVariablesMeta.Where(meta =>
                meta.Type == ActionVariableTypes.BusinessEntityCollection)).ToList();
    }

    /// <summary>
    /// Only Source and SourceActionId are copied, so the old variable's other fields stay as they
    /// were.
    /// </summary>
    private void BSEListValueChange(ActionVariableMeta newAvArgs , ActionVariableMeta oldAv)
    {
        oldAv.Source = newAvArgs.Source;
        oldAv.SourceActionId = newAvArgs.SourceActionId;
    }

    private void OnDataTableSelect(ActionVariableDynamicMeta avdm, ActionVariableMeta avm)
    {
        avdm.SourceActionId = avm.SourceActionId;
        avdm.LookupName = avm.LookupName;
    }

    private List<ActionVariableMeta> GetDataTableActionVariables(ActionVariableDynamicMeta avdm)
    {
        var dataTables = ReturnAction!.GetActionVariables().Where(av => av.Type == ActionVariableTypes.DataTable)
            .ToList();
        // A null LookupName returns every data table; otherwise, for example, a parameter with
        // LookupName "Orders" gets only data tables whose LookupName is also "Orders".
        return avdm.LookupName == null ? dataTables : dataTables.Where(x => x.LookupName == avdm.LookupName).ToList();
    }
}
