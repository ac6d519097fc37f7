/*
 * Lets the user pick a method action for a MethodCallerAction and choose which of its return
 * variables is the main value. Each time parameters are set, it looks up the current method in the
 * solution's actions to get its display name. It filters that method's return variables by
 * ReturnTypes and adds one local variable describing the business entity, or entity list, passed
 * in. MethodSelected and ReturnSelect then set MainValue flags on the shared ReturnParameters
 * objects and update returnValue.
 */
using Blazored.Modal;
using BlazorMonaco;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Http.HttpResults;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.MethodActions;
using Pelvevan.Configuration;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services;
using Pelvevan.Extensions;
using System.Net.Http;
using Microsoft.Extensions.Options;

namespace Pelvevan.Blazor.Editor.Components.General;
public partial class MethodCallerActionPopupComponent : PelvevanSolutionComponentBase
{
    #region properties
    /// <summary>
    /// Popup visibility flag; ClosePopup only ever sets it to false.
    /// </summary>
    bool showEditPopup = false;
    [Inject]
    private ISolutionService solutionService { get; set; } = null;
    [Inject]
    private IActionService actionService { get; set; } = null;
    [Parameter]
    public bool ReturnAllVariables { get; set; }
    [Parameter]
    public MethodCallerAction MethodCallerAction { get; set; }
    [Parameter]
    public BusinessEntityEditModel BSE { get; set; }
    [Parameter]
    public bool IsBusinessEntityList { get; set; }
    /// <summary>
    /// Name of the action that called it usually Create or Edit
    /// </summary>
    [Parameter]
    public string SourceAction { get; set; }
    /// <summary>
    /// Raised when a method action has been selected.
    /// </summary>
    [Parameter]
    public EventCallback<MethodAction> OnMethodActionSelect { get; set; }
    /// <summary>
    /// Return variables are kept only when this list contains their Type; a null list turns
    /// filtering off.
    /// </summary>
    [Parameter]
    public List<ActionVariableTypes?> ReturnTypes { get; set; } = new List<ActionVariableTypes?>() { ActionVariableTypes.All };
    /// <summary>
    /// Filtered return variables; stays null until a method action is resolved or selected.
    /// </summary>
    private List<ActionVariableMeta> ReturnList = null;

    [Parameter]
    public bool ShowClearButton { get; set; } = false;
    [Parameter]
    public string ButtonCss { get; set; } = null;
    [Parameter]
    public string ButtonLabel { get; set; } = "Select";

    /// <summary>
    /// ID of the main return variable, or empty when none is known.
    /// </summary>
    string returnValue = "";
    string methodActionName = null;
    #endregion
    #region lifecycle
    protected override void OnParametersSet()
    {
        if (ReturnAllVariables)
        {
            // Setting this to null makes both filter steps skip, so every return variable is
            // listed. It overwrites the caller's value on every parameter set.
            ReturnTypes = null;
        }
        if (MethodCallerAction == null)
        {
            MethodCallerAction = new MethodCallerAction();
        }
        if (!string.IsNullOrEmpty(MethodCallerAction.MethodId))
        {
            SolutionConfigurations sc = solutionService.GetSolutionConfigurations(Solution);
            // FirstOrDefault takes the first action with a matching ActionId; if none matches, the
            // previous name is kept.
            IAction action = sc.Actions.FirstOrDefault(a => a.ActionId == MethodCallerAction.MethodId);
            if (action != null)
            {
                methodActionName = action.Name;
            }
        }

        // The return list and main value are loaded only when a BSE was supplied, never for the
        // default entity created here.
        if (BSE == null)
        {
            BSE = new BusinessEntityEditModel
            {
                Name = "default"
            };
        }
        else
        {
            if (!string.IsNullOrEmpty(MethodCallerAction.MethodId))
            {
                SolutionConfigurations sc = solutionService.GetSolutionConfigurations(Solution);
                IAction action = sc.Actions.FirstOrDefault(a => a.ActionId == MethodCallerAction.MethodId);
                // The as cast gives null for actions that are not MethodAction, which skips
                // return-variable loading.
                MethodAction ma = action as MethodAction;
                if (ma != null)
                {
                    ReturnList = ma.ReturnVariablesMeta.ToList();
                    if (ReturnTypes != null)
                    {
                        ReturnList = ReturnList.Where(rv => ReturnTypes.Contains(rv.Type)).ToList();
                    }

                    // Looks only among filtered variables, so if the main one was filtered out,
                    // returnValue keeps its previous value.
                    ActionVariableMeta av = ReturnList.FirstOrDefault(av => av.MainValue);
                    if (av != null)
                    {
                        returnValue = av.ID;
                    }
                }
            }
        }

        if (BSE != null)
        {
            if (!IsBusinessEntityList)
            {
                // The duplicate guard is keyed on Source; with SourceAction "Edit" it checks
                // "BusinessEntity:Edit", so repeated parameter sets add the entry once.
                if (!MethodCallerAction.LocalVariablesMeta.Any(av => av.Source == "BusinessEntity:" + SourceAction))
                {
                    MethodCallerAction.LocalVariablesMeta.Add(
                    new ActionVariableMeta
                    {
                        ID = BSE.Name + ":" + SourceAction,
                        Type = ActionVariableTypes.BusinessEntity,
                        BusinessEntityName = BSE.Name,
                        Variable = "BusinessEntityVariable",
                        Name = BSE.Name,
                        Source = "BusinessEntity:" + SourceAction,
                        SourceAction = "BusinessEntity:" + SourceAction,
                    });
                }
            }
            else
            {
                // ID has the same form as the single-entity entry, for example "Customer:Edit";
                // Type, Name "CustomerList" and the Source prefix tell them apart.
                if (!MethodCallerAction.LocalVariablesMeta.Any(av => av.Source == "BusinessEntityList:" + SourceAction))
                {
                    MethodCallerAction.LocalVariablesMeta.Add(
                    new ActionVariableMeta
                    {
                        ID = BSE.Name + ":" + SourceAction,
                        Type = ActionVariableTypes.BusinessEntityList,
                        BusinessEntityName = BSE.Name,
                        Variable = "BusinessEntityVariable",
                        Name = BSE.Name + "List",
                        Source = "BusinessEntityList:" + SourceAction,
                        SourceAction = "BusinessEntityList:" + SourceAction,
                    });
                }
            }
        }
    }

    #endregion
    void MethodSelected(MethodAction action)
    {
        // MainValue changes below are made on the same ActionVariableMeta objects the selected
        // action holds.
        MethodCallerAction.ReturnParameters = action.ReturnVariablesMeta;

        ReturnList = MethodCallerAction.ReturnParameters.ToList();
        if (ReturnTypes != null)
        {
            ReturnList = ReturnList.Where(rv => ReturnTypes.Contains(rv.Type)).ToList();
        }
        // A variable is marked main automatically only when exactly one survives filtering,
        // matched by reference; with zero or several, the flags are left unchanged.
        if (ReturnList.Count == 1)
        {
            foreach (ActionVariableMeta avm in MethodCallerAction.ReturnParameters)
            {
                if (avm == ReturnList.First())
                {
                    avm.MainValue = true;
                }
                else
                {
                    avm.MainValue = false;
                }
            }
        }

        methodActionName = action.Name;
        // Cleared even when a main value was just auto-marked above.
        returnValue = "";
        // The returned task is not awaited, so this method returns before the parent's handler
        // completes.
        OnMethodActionSelect.InvokeAsync(action);
    }
    private void ReturnSelect(Syncfusion.Blazor.DropDowns.SelectEventArgs<ActionVariableMeta> args)
    {
        foreach (ActionVariableMeta avm in MethodCallerAction.ReturnParameters)
        {
            // Matches by Name, so every return parameter sharing the chosen name is flagged as
            // main.
            if (avm.Name == args.ItemData.Name)
            {
                avm.MainValue = true;
            }
            else
            {
                avm.MainValue = false;
            }
        }

        returnValue = args.ItemData.ID;
    }

    #region methods

    private void ClosePopup()
    {
        showEditPopup = false;
    }

    #endregion
}
