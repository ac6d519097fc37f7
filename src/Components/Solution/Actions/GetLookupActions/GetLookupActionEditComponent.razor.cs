/*
 * Edits a get-lookup action. When parameters arrive, it makes sure a constraints model exists. If
 * the action already names a target, it finds that lookup among the solution's lookups and writes
 * its name onto the action's lookup-typed outgoing cascaded variables. Choosing a different lookup
 * asks for confirmation when constraints exist, then drops every constraint whose property is not
 * a column of the new lookup. CanChangeLookup reports whether the action's outgoing variables are
 * referenced, and leaves a message in inUseVariable.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using Pelvevan.Core;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models.EditModel.Lookup;
using System.Collections.ObjectModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.GetLookupActions;

public partial class GetLookupActionEditComponent : PelvevanSolutionComponentBase
{
    [Inject] SfDialogService? DialogService { get; set; } = default!;
    [Inject] IEditorService? ES { get; set; } = default!;

    [Inject]  ILookupEditService lookupService { get; set; } = default!;

    [Parameter]
    public GetLookupAction GetLookupAction { get; set; }
    /// <summary>
    /// Replaced by the result of lookupService each time GetLookups runs.
    /// </summary>
    List<LookUpEditModel> lookupList;
    /// <summary>
    /// Stays null when TargetName is empty or no lookup has that exact name.
    /// </summary>
    LookUpEditModel? selectedLookup = null; 
    /// <summary>
    /// Holds the blocking message after a failed CanChangeLookup and is set to empty after a
    /// passing one.
    /// </summary>
    string inUseVariable;
    protected override void OnParametersSet()
	{
        if (GetLookupAction.Constraints == null)
        {
            GetLookupAction.Constraints = new ConstraintsEditModel();
        }
        if (!string.IsNullOrEmpty(GetLookupAction.TargetName))
        {
            var lookups = GetLookups();
            // Matching is by exact Name, and if two lookups share a name the first one wins.
            selectedLookup = lookups.FirstOrDefault(l => l.Name == GetLookupAction.TargetName);
            if (selectedLookup != null)
            {
                // Only Lookup-typed cascaded variables are retargeted; variables of other types
                // keep their values.
                foreach (var c in GetLookupAction.OutgoingCascadedVariablesMeta.Where(x => x.Type == ActionVariableTypes.Lookup))
                {
                    c.LookupName = selectedLookup.Name;
                }
            }
        }
	}

    private List<LookUpEditModel> GetLookups()
    {
        lookupList = lookupService.GetLookups(Solution);
        return lookupList;
    }

    private async Task OnLookupSelected(Syncfusion.Blazor.DropDowns.SelectEventArgs<LookUpEditModel> args)
    {
        if (args.ItemData == null) return;
        // Picking the lookup that is already selected, compared by name, leaves the constraints
        // untouched.
        if (selectedLookup != null && selectedLookup.Name == args.ItemData.Name)
        {
            return;
        }
        // A null Constraints or Constraint collection, or an empty one, skips the prompt.
        if (GetLookupAction.Constraints?.Constraint?.Count > 0)
        {
            bool confirmed = await DialogService.ConfirmAsync("There are parameters on current lookup. By changing it, invalid parameters will be removed!");
            if (!confirmed)
            {
                // Cancelling keeps the dropdown on its previous item, and selectedLookup and the
                // constraints stay unchanged.
                args.Cancel = true;
                return;
            }
        }
        selectedLookup = args.ItemData;
        GetLookupAction.Constraints ??= new ConstraintsEditModel();

        GetLookupAction.Constraints.Constraint ??= new ObservableCollection<ConstraintEditModel>();

        var columns = selectedLookup.GetColumns();
        // Collected with ToList before removal so the collection is not changed while it is being
        // enumerated. For example, with columns {Id, Name} and constraints on Id and Age, only the
        // Age constraint is removed.
        var removableConstraints = GetLookupAction.Constraints.Constraint
            .Where(constraint => !columns.Contains(constraint.PropertyName))
            .ToList();
        foreach (var item in removableConstraints)
        {
            GetLookupAction.Constraints.Constraint.Remove(item);
        }
    }

    private List<LookupAppend> GetAppends()
    {
        // Copies the Append entries from the selected lookup's OleDB where-extensions into a new
        // list.
        List<LookupAppend> appends = selectedLookup.Domain.OleDB.QueryExtensions.Where.Append.ToList();
        return appends;
    }


    private bool CanChangeLookup()
    {
        // ActionName and ActionDescription are skipped and never block a change.
        foreach (var variable in GetLookupAction.GetAllOutGoingVariablesMetas().Where(x => x.LocalName != "ActionName" && x.LocalName != "ActionDescription"))
        {
            // A variable counts as in use if it is referenced by name or by ID, and the first one
            // found stops the check.
            var result = GetLookupAction.VariableNameIsInUse(variable.VariableName).Concat(GetLookupAction.VariableIdInUse(variable.ID)).ToList();
            if (result != null && result.Count > 0)
            {
                inUseVariable = "There are variables in use and cannot change the lookup!";
                return false;
            }
        }
        inUseVariable = "";
        return true;
    }
}
