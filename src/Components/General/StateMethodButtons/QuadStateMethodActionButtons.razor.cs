/*
 * Renders a four-way choice between the fixed values Allow, Block and PreCheck and a method-driven
 * mode, and keeps a string Value and a MethodCallerAction in sync with the parent through their
 * Changed callbacks. The three fixed buttons go through SetValue, which turns off any method
 * action and reports the new Value. The Method button only opens the method popup. Picking a
 * method there comes back through MethodSelected, which activates the action, reports it, and then
 * reports Value "Method". OnParametersSet rebuilds the method-selected state from the incoming
 * parameters on every parameter pass, so the highlighted button follows what the parent holds.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.General.StateMethodButtons;

public class QuadStateMethodActionButtons : PelvevanSolutionComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row w-100");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-9");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "btn-group p-0 m-0 d-flex py-2");
        builder.AddAttribute(6, "role", "group");

        builder.OpenElement(7, "button");
        builder.AddAttribute(8, "type", "button");
        // The active class comes from the derived flags below, so the highlight follows Value and
        // the method-selected state rather than which button was last clicked.
        builder.AddAttribute(9, "class", $"btn btn-outline-secondary px-1 py-0 {(isAllow ? "active" : "")}");
        // Each fixed choice goes through SetValue, which also switches the method action off.
        // Preventing the default keeps the click from triggering any browser action beyond the
        // handler.
        builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetValue("Allow")));
        builder.AddEventPreventDefaultAttribute(11, "onclick", true);
        builder.AddContent(12, "Allow");
        builder.CloseElement();

        builder.OpenElement(13, "button");
        builder.AddAttribute(14, "type", "button");
        builder.AddAttribute(15, "class", $"btn btn-outline-secondary px-1 py-0 {(isBlock ? "active" : "")}");
        builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetValue("Block")));
        builder.AddEventPreventDefaultAttribute(17, "onclick", true);
        builder.AddContent(18, "Block");
        builder.CloseElement();

        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "type", "button");
        builder.AddAttribute(21, "class", $"btn btn-outline-secondary px-1 py-0 {(isPreCheck ? "active" : "")}");
        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetValue("PreCheck")));
        builder.AddEventPreventDefaultAttribute(23, "onclick", true);
        builder.AddContent(24, "PreCheck");
        builder.CloseElement();

        builder.OpenElement(25, "button");
        builder.AddAttribute(26, "class", $"btn btn-outline-secondary px-1 py-0 text-nowrap {(isMethod ? "active" : "")}");
        // Unlike the fixed choices, this button sends nothing to the parent; it only switches into
        // method mode and opens the picker.
        builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, MethodButtonSelect));
        builder.AddEventPreventDefaultAttribute(28, "onclick", true);
        builder.AddContent(29, "Method");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "col-3 d-flex align-items-center");
        // The popup is shown only while showMethods is true, which the Method button or an already
        // active method action sets. The popup gets the list flag, action, source action, BSE and
        // return types unchanged.
        if (showMethods)
        {
            builder.OpenComponent<MethodCallerActionPopupComponent>(32);
            builder.AddComponentParameter(33, "IsBusinessEntityList", IsBusinessEntityList);
            builder.AddComponentParameter(34, "MethodCallerAction", MethodCallerAction);
            builder.AddComponentParameter(35, "SourceAction", SourceAction);
            builder.AddComponentParameter(36, "BSE", BSE);
            // A method picked in the popup comes back here and is written into MethodCallerAction.
            builder.AddComponentParameter(37, "OnMethodActionSelect", EventCallback.Factory.Create<MethodAction>(this, MethodSelected));
            builder.AddComponentParameter(38, "ReturnTypes", ReturnTypes);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// The flags below compare Value without regard to case, but SetValue matches the fixed values
    /// with exact case.
    /// </summary>
    [Parameter] public string Value { get; set; }
    
    [Parameter]
    public bool IsBusinessEntityList { get; set; }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public MethodCallerAction MethodCallerAction { get; set; }

    [Parameter]
    public EventCallback<MethodCallerAction> MethodCallerActionChanged { get; set; }

    [Parameter]
    public string TrueLabel { get; set; } = "True";

    [Parameter]
    public string FalseLabel { get; set; } = "False";

    /// <summary>
    /// SourceAction is passed to the popup unchanged and defaults to "HideFromUi".
    /// </summary>
    [Parameter]
    public string SourceAction { get; set; } = "HideFromUi";
    
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BSE { get; set; }

    /// <summary>
    /// OnParametersSet never clears showMethods; only choosing a fixed value through SetValue hides
    /// the popup again.
    /// </summary>
    bool showMethods = false;
    bool isMethodSelected = false;
    /// <summary>
    /// Every flag lowercases Value first, so "ALLOW" still lights Allow. An empty or null Value
    /// satisfies both isBlock and isPreCheck, but OnParametersSet turns an empty Value into "Allow"
    /// before that can show.
    /// </summary>
    bool isMethod => Value?.ToLower() == "method" && isMethodSelected;
    bool isAllow => !isMethodSelected && Value?.ToLower() == "allow";
    bool isBlock => !isMethodSelected && (string.IsNullOrEmpty(Value) || Value.ToLower() == "block");
    bool isPreCheck => !isMethodSelected && (string.IsNullOrEmpty(Value) || Value.ToLower() == "precheck");

    /// <summary>
    /// By default only Boolean is allowed as a return type. The list is passed to the popup as is.
    /// </summary>
    [Parameter]
    public List<ActionVariableTypes?> ReturnTypes { get; set; } = new () {ActionVariableTypes.Boolean};
    
    protected override void OnParametersSet()
    {
        // A null action from the parent is replaced so that SetValue, MethodSelected and the check
        // below can set its fields without null checks.
        MethodCallerAction ??= new ();
        isMethodSelected = false;
        
        // While the action is active, isAllow, isBlock and isPreCheck all read false, whatever
        // Value holds, because isMethodSelected is true.
        if (!string.IsNullOrEmpty(Value) && MethodCallerAction.IsActive)
        {
            isMethodSelected = true;
            showMethods = true;
        }
        else if (string.IsNullOrEmpty(Value))
            SetValue("Allow");
    }

    void SetValue(string value, bool methodSelected = false)
    {
        // The methodSelected flag keeps this reset from undoing the method state that
        // MethodSelected has just set.
        if (!methodSelected && (value == "Allow" || value == "Block" || value == "PreCheck"))
        {
            showMethods = false;
            MethodCallerAction.IsActive = false;
            isMethodSelected = false;
        }
        Value = value;
        // The returned task is not awaited, so SetValue returns before the parent's handler has
        // finished.
        ValueChanged.InvokeAsync(value);
    }

    void MethodSelected(MethodAction methodAction)
    {
        // The action is activated and given the chosen id, and the parent is told, before Value
        // switches to "Method".
        MethodCallerAction.IsActive = true;
        MethodCallerAction.MethodId = methodAction.ActionId;
        MethodCallerActionChanged.InvokeAsync(MethodCallerAction);
        SetValue("Method", methodSelected: true);
    }

    void MethodButtonSelect()
    {
        // Value changes only locally here; the parent keeps its old value until a method is
        // picked. An existing action is re-activated only if it already holds a MethodId, so a new
        // one stays inactive until MethodSelected runs.
        Value = "Method";
        if (MethodCallerAction != null && !string.IsNullOrEmpty(MethodCallerAction.MethodId))
            MethodCallerAction.IsActive = true;
        
        isMethodSelected = true;
        showMethods = true;
    }
}
