/*
 * Shows Enable, Disable and Method buttons for a boolean setting that is either fixed to true or
 * false or driven by a selected method, and reports changes through ValueChanged and
 * MethodCallerActionChanged. Which button is active depends on Value together with the private
 * isMethodSelected flag; in method mode Value stays "true" and MethodCallerAction is marked
 * active. OnParametersSet restores method mode when a value exists and the action is active, and
 * it turns an empty Value into "true". The method picker is rendered only while showMethods is
 * set. A picked method updates MethodCallerAction in place before both callbacks are raised.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.General.StateMethodButtons;


public class TriStateMethodActionButtons : PelvevanSolutionComponentBase
{
    [Parameter]
    public string Value { get; set; }
    [Parameter]
    public bool IsBusinessEntityList { get; set; } = false;
    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }
    
    [Parameter]
    public MethodCallerAction MethodCallerAction { get; set; } = null;
    
    [Parameter] 
    public EventCallback<MethodCallerAction> MethodCallerActionChanged { get; set; }

    [Parameter] public string TrueLabel { get; set; } = "True";
    [Parameter] public string FalseLabel { get; set; } = "False";

    [Parameter] public string SourceAction { get; set; } = "HideFromUi";

    /// <summary>
    /// Passed to the method picker as given; by default it holds only Bool.
    /// </summary>
    [Parameter] public List<ActionVariableTypes?> ReturnTypes { get; set; } = [ActionVariableTypes.Bool];
    
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BSE { get; set; }

    private bool showMethods = false;
    private bool isMethodSelected = false;
    /// <summary>
    /// Method mode shows only when Value reads "true" in any letter case and the method flag is
    /// set, because method mode stores "true" as its value.
    /// </summary>
    private bool isMethod => Value != null && Value.ToLower() == "true" && isMethodSelected;
    private bool isTrue => !isMethodSelected && Value != null && Value.ToLower() == "true";
    /// <summary>
    /// A null or empty Value counts as Disable, but OnParametersSet replaces an empty Value with
    /// "true" before the first render.
    /// </summary>
    private bool isFalse => !isMethodSelected && (string.IsNullOrEmpty(Value) || Value.ToLower() == "false");

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "btn-group p-0 m-0 d-flex py-2");
        builder.AddAttribute(6, "role", "group");

        builder.OpenElement(7, "button");
        builder.AddAttribute(8, "class", "btn btn-outline-secondary px-1 py-0 " + (isTrue ? "active" : ""));
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetValue("true", false)));
        // Stops the browser's default click action, such as a button without a type submitting an
        // enclosing form.
        builder.AddEventPreventDefaultAttribute(10, "onclick", true);
        builder.AddContent(11, "Enable");
        builder.CloseElement();
        builder.AddMarkupContent(12, "\n");

        builder.OpenElement(13, "button");
        builder.AddAttribute(14, "class", "btn btn-outline-secondary px-1 py-0 " + (isFalse ? "active" : ""));
        builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetValue("false", false)));
        builder.AddEventPreventDefaultAttribute(16, "onclick", true);
        builder.AddContent(17, "Disable");
        builder.CloseElement();
        builder.AddMarkupContent(18, "\n");

        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "class", "btn btn-outline-secondary px-1 py-0 text-nowrap " + (isMethod ? "active" : ""));
        builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, MethodButtonSelect));
        builder.AddEventPreventDefaultAttribute(22, "onclick", true);
        builder.AddContent(23, "Method");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(24, "\n");

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "col d-flex align-items-center");
        // The picker stays mounted during method mode and gets the same MethodCallerAction object
        // that MethodSelected later changes.
        if (showMethods)
        {
            builder.OpenComponent<MethodCallerActionPopupComponent>(27);
            builder.AddComponentParameter(28, "IsBusinessEntityList", IsBusinessEntityList);
            builder.AddComponentParameter(29, "MethodCallerAction", MethodCallerAction);
            builder.AddComponentParameter(30, "SourceAction", SourceAction);
            builder.AddComponentParameter(31, "BSE", BSE);
            builder.AddComponentParameter(32, "OnMethodActionSelect", EventCallback.Factory.Create<MethodAction>(this, MethodSelected));
            builder.AddComponentParameter(33, "ReturnTypes", ReturnTypes);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        // A new action is created when none is passed, so later code can set IsActive without a
        // null check; the parent hears of it only once a method is picked.
        if (MethodCallerAction == null)
        {
            MethodCallerAction = new MethodCallerAction();
        }
        // Method mode is restored only when a value exists and the action is active; a non-empty
        // value with an inactive action leaves the flags as the clicks set them.
        if (!string.IsNullOrEmpty(Value) && MethodCallerAction.IsActive)
        {
            isMethodSelected = true;
            showMethods = true;
        }
        else if (string.IsNullOrEmpty(Value))
        {
            // An empty value becomes "true" and is reported to the parent at once, so Enable is
            // the default; SetValue also hides the picker and deactivates the action.
            SetValue("true");
            isMethodSelected = false;
        }
    }

    private void SetValue(string value, bool methodSelected = false)
    {
        // Only plain "true" or "false" choices leave method mode; calls with methodSelected true
        // keep the method flags and change only Value.
        if (!methodSelected && (value == "true" || value == "false"))
        {
            showMethods = false;
            MethodCallerAction.IsActive = false;
            isMethodSelected = false;
        }

        Value = value;
        // The returned task is not awaited, so this method continues without waiting for the
        // parent's handler.
        ValueChanged.InvokeAsync(value);
    }

    private void MethodSelected(MethodAction methodAction)
    {
        // The picked method's ActionId becomes MethodId and the action is activated before the
        // parent is told; Value is then set to "true" so that isMethod holds.
        MethodCallerAction.IsActive = true;
        MethodCallerAction.MethodId = methodAction.ActionId;
        MethodCallerActionChanged.InvokeAsync(MethodCallerAction);
        SetValue("true", true);
    }

    private void MethodButtonSelect()
    {
        // Value is cleared here and set to "true" again by SetValue below, which raises
        // ValueChanged with "true".
        Value = "";
        // An action that already has a MethodId becomes active again at once; without one it stays
        // inactive until a method is picked in the popup.
        if (MethodCallerAction != null && !string.IsNullOrEmpty(MethodCallerAction.MethodId))
        {
            MethodCallerAction.IsActive = true;
        }

        isMethodSelected = true;
        SetValue("true", true);
        showMethods = true;
    }
}
