/*
 * Keeps a copy action's icon and button class in local fields, lists the controllers whose
 * business entity matches the action's target, and collects entities with no same-named controller
 * for disabling. Each parameter set rebuilds both lists, and CopyActionUpdated asks the parent to
 * refresh the entity list before rebuilding the controller list. If several controllers match and
 * none equals the current target controller, the first is assigned and an alert is shown.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.CopyAction;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.CopyActions;

public partial class CopyActionAttributes : PelvevanSolutionComponentBase
{
    [Parameter] public EventCallback<BusinessEntityEditModel> SourceSelected { get; set; }
    [CascadingParameter(Name = "CopyAction")] public CopyActionEditModel CopyAction { get; set; }
    [CascadingParameter(Name = "CopyActions")] public List<CopyActionEditModel> CopyActions { get; set; }
    [CascadingParameter(Name = "SBCList")] public List<BusinessControllerEditModel> SBCList { get; set; }
    [CascadingParameter(Name = "BeList")] public List<BusinessEntityEditModel> BeList { get; set; }
    [Parameter] public EventCallback UpdateBeList { get; set; }
    [Parameter] public EventCallback UpdateCopyAction { get; set; }

    private string copyActionIcon = "";
    private string copyActionButtonClass = "";
    [Inject] private IPelvevanJsHandler pelvevanJsHandler { get; set; }

    protected override void OnParametersSet()
    {
        GetTargetControllerList();

        // A null or empty Icon leaves the previous field value in place instead of clearing it.
        if (!string.IsNullOrEmpty(CopyAction.Icon))
        {
            copyActionIcon = CopyAction.Icon;
        }

        if (!string.IsNullOrEmpty(CopyAction.ButtonClass))
        {
            copyActionButtonClass = CopyAction.ButtonClass;
        }
        
        
        // entities of BeList that have no controller with the same name in SBCList are put into disableItemList
        if (BeList != null && SBCList != null)
        {
            // Example: BeList {A, B} with controller names {A} gives disableItemList {B}. If every
            // entity has a match, the list is not reassigned and keeps its earlier contents.
            if (BeList.Any(be => !SBCList.Any(sbc => be.Name == sbc.Name)))
            {
                disableItemList ??= new List<BusinessEntityEditModel>();
                disableItemList = BeList.Where(be => !SBCList.Any(sbc => be.Name == sbc.Name)).ToList();
            }
        }
    }

    private List<string> targetControllerList;
    private List<BusinessEntityEditModel> disableItemList;
    

    public void CopyActionUpdated()
    {
        // notify the parent to refresh the business entity list
        UpdateBeList.InvokeAsync();

        // The parent callback is started but not awaited, so this reads SBCList and CopyAction as
        // they stand now.
        GetTargetControllerList();
    }

    private async void GetTargetControllerList()
    {
        // With no Target, the previous controller list is kept.
        if (!string.IsNullOrEmpty(CopyAction.Target))
        {
            targetControllerList ??= new List<string>();
            targetControllerList.Clear();
                
            // Matches on the name of the controller's business entity; controllers without one
            // fail the comparison through the null-conditional access.
            var sbcList = SBCList.Where(bc => bc.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name == CopyAction.Target).ToList();
            if (sbcList is { Count: > 0 })
            {
                targetControllerList = sbcList.Select(x => x.Name).ToList();

                // Example: matches {X, Y} with TargetController "Z" sets it to "X" and alerts. A
                // single match leaves TargetController untouched.
                if (targetControllerList.Count > 1 && !targetControllerList.Any(x => x == CopyAction.TargetController))
                {
                    CopyAction.TargetController = targetControllerList.FirstOrDefault();
                    await pelvevanJsHandler.Alert("Target controller of copyaction was not set. we set it on first available. feel free to change it if needed");
                }
            }
        }
    }
}
