/*
 * Lets the user set a property either as dynamic text, edited in a PelvevanDynamicVariableTextbox,
 * or as a method call chosen in a popup picker; MethodOnly skips the toggle and shows only the
 * picker. Text edits go out through ValueChanged. A picked method updates MethodCallerAction in
 * place, clears Value locally and raises MethodCallerActionChanged. OnParametersSet derives the
 * mode from IdentifierType and, when PropertyName and the cascaded business entity are both
 * present, replaces ReturnTypes with the data type of the matching property. At render time
 * GetMethodReturnType turns those type names into the action variable types passed to the picker.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Linq;
using Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.General.StateMethodButtons;


public class TwoStateMethodButtons : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Toggled by the buttons but reset from IdentifierType on every parameter update, so a parent
    /// re-render can switch the view back.
    /// </summary>
    bool isMethod = false;

    [Parameter]
    public string Value { get; set; }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    
    [Parameter]
    public MethodCallerAction MethodCallerAction { get; set; } = null;
    
    [Parameter]
    public EventCallback<MethodCallerAction> MethodCallerActionChanged { get; set; }

    [Parameter]
    public string IdentifierType { get; set; }

    [Parameter]
    public string SourceAction { get; set; } = "HideFromUi";

    /// <summary>
    /// Holds data type names, not enum values; GetMethodReturnType converts them, and
    /// GetPropertyDataType can overwrite this list.
    /// </summary>
    [Parameter] public List<string> ReturnTypes { get; set; } = ["bool"];
    
    [Parameter] public string ButtonCss { get; set; }

    [Parameter] public string PropertyName { get; set; }

    [Parameter]
    public bool MethodOnly { get; set; } = false;
    
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BSE { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (MethodOnly)
        {
            builder.OpenComponent<MethodCallerActionPopupComponent>(0);
            builder.AddComponentParameter(1, "MethodCallerAction", MethodCallerAction);
            builder.AddComponentParameter(2, "SourceAction", SourceAction);
            builder.AddComponentParameter(3, "BSE", BSE);
            builder.AddComponentParameter(4, "OnMethodActionSelect", EventCallback.Factory.Create<MethodAction>(this, MethodSelected));
            builder.AddComponentParameter(5, "ButtonCss", ButtonCss);
            builder.AddComponentParameter(6, "ReturnTypes", GetMethodReturnType());
            // MethodOnly is always true inside this branch, so the label here is always "Select
            // Method".
            builder.AddComponentParameter(7, "ButtonLabel", MethodOnly ? "Select Method" : "Select");
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "row");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-3");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "btn-group p-0 m-0 d-flex py-2");
        builder.AddAttribute(14, "role", "group");

        builder.OpenElement(15, "button");
        // Dynamic is highlighted whenever method mode is off.
        builder.AddAttribute(16, "class", "btn btn-outline-secondary px-1 py-0 " + (!isMethod ? "active" : ""));
        builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SetDynamic));
        builder.AddEventPreventDefaultAttribute(18, "onclick", true);
        builder.AddContent(19, "Dynamic");
        builder.CloseElement();
        builder.AddMarkupContent(20, "\n");

        builder.OpenElement(21, "button");
        builder.AddAttribute(22, "class", "btn btn-outline-secondary px-1 py-0 " + (isMethod ? "active" : ""));
        builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SetMethod));
        builder.AddEventPreventDefaultAttribute(24, "onclick", true);
        builder.AddContent(25, "Method");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(26, "\n");

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "col-9 d-flex align-items-center");
        if (isMethod)
        {
            builder.OpenComponent<MethodCallerActionPopupComponent>(29);
            builder.AddComponentParameter(30, "MethodCallerAction", MethodCallerAction);
            builder.AddComponentParameter(31, "SourceAction", SourceAction);
            builder.AddComponentParameter(32, "BSE", BSE);
            builder.AddComponentParameter(33, "OnMethodActionSelect", EventCallback.Factory.Create<MethodAction>(this, MethodSelected));
            builder.AddComponentParameter(34, "ReturnTypes", GetMethodReturnType());
            builder.AddComponentParameter(35, "ButtonCss", ButtonCss);
            // This branch runs only when MethodOnly is false, so the label resolves to "Select".
            builder.AddComponentParameter(36, "ButtonLabel", MethodOnly ? "Select Method" : "Select");
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "w-100");
            builder.OpenComponent<PelvevanDynamicVariableTextbox>(39);
            builder.AddComponentParameter(40, "Text", Value);
            // Each text change updates Value and passes it to the parent; MethodCallerAction is
            // left unchanged.
            builder.AddComponentParameter(41, "TextChanged", EventCallback.Factory.Create<string>(this, x => SetValue(x)));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        if (MethodCallerAction == null)
        {
            MethodCallerAction = new MethodCallerAction();
        }
        // The mode is recomputed on every parameter update: only the exact lowercase string
        // "method" selects method mode, and any other IdentifierType, null included, selects
        // dynamic.
        isMethod = false;
        if (IdentifierType == "method")
        {
            isMethod = true;
        }

        // The property lookup needs both a name and the cascaded entity; otherwise the ReturnTypes
        // parameter is used as given.
        if (!string.IsNullOrEmpty(PropertyName) && BSE != null)
        {
            GetPropertyDataType();
        }
    }

    private void GetPropertyDataType()
    {
        // The list is replaced before the lookup, so if there is no base entity or no matching
        // property, ReturnTypes ends up empty instead of keeping the parameter's value.
        ReturnTypes = new List<string>();
        // Only the first base entity is searched; properties of any later base entities are not
        // considered.
        var baseEntity = BSE.BaseEntities.FirstOrDefault();
        if (baseEntity == null)
            return;
        var prop = baseEntity.Properties.Property.FirstOrDefault(prop => prop.BaseEntityPropertyName == PropertyName);
        if(prop == null)
            return;
        // Example: a property whose DataType is "datetime" leaves ReturnTypes as ["datetime"],
        // which GetMethodReturnType turns into Date.
        ReturnTypes.Add(prop.DataType);
    }

    private void SetValue(string value)
    {
        Value = value;
        ValueChanged.InvokeAsync(value);
    }

    private void SetDynamic()
    {
        isMethod = false;
        // Deactivates the action but keeps its MethodId, so SetMethod can reactivate the same
        // method later; nothing is reported through MethodCallerActionChanged here.
        MethodCallerAction.IsActive = false;
    }

    private void SetMethod()
    {
        // Reactivates the action only if a method was picked before; otherwise the picker shows
        // and the action stays inactive until MethodSelected runs.
        if (MethodCallerAction != null && !string.IsNullOrEmpty(MethodCallerAction.MethodId))
        {
            MethodCallerAction.IsActive = true;
        }
        isMethod = true;
    }

    private void MethodSelected(MethodAction methodAction)
    {
        MethodCallerAction.IsActive = true;
        MethodCallerAction.MethodId = methodAction.ActionId;
        // Value is cleared only inside this component; ValueChanged is not raised, so the parent
        // learns of the switch only through MethodCallerActionChanged.
        Value = "";
        MethodCallerActionChanged.InvokeAsync(MethodCallerAction);
    }

    

    private List<ActionVariableTypes?> GetMethodReturnType()
    {
        // Each type name maps to zero or more variable types, so the result can be shorter or
        // longer than ReturnTypes and may repeat entries; for example ["int", "short"] gives
        // [Number, Number].
        var types = new List<ActionVariableTypes?>();
        foreach (var dataType in ReturnTypes)
        {
            if (dataType == null)
                continue;
            // Names are compared lowercased and trimmed, so " Bool " matches the bool case.
            switch (dataType.ToLower().Trim())
            {
                case "int":
                case "float":
                case "short":
                    types.Add(ActionVariableTypes.Number);
                    break;
                // A guid adds nothing, so a list holding only "guid" yields an empty result.
                case "guid":
                    break;
                case "bool":
                case "boolean":
                // tinyint is grouped with the boolean names, not with the numeric ones.
                case "tinyint":
                    types.Add(ActionVariableTypes.Bool);
                    break;
                case "datetime":
                case "date":
                    types.Add(ActionVariableTypes.Date);
                    break;
                // oledbimage expands to three array types at once.
                case "oledbimage":
                    types.Add(ActionVariableTypes.Array);
                    types.Add(ActionVariableTypes.StringArray);
                    types.Add(ActionVariableTypes.NumberArray);
                    break;
                // Any name not listed above, for example "varchar", maps to String.
                default:
                    types.Add(ActionVariableTypes.String);
                    break;
            }
        }

        return types;
    }
}
