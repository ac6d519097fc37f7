/*
 * Edits a delete-entity action. Two switches toggle its SuppressNotification and SuppressError
 * flags, a controller dropdown sets its TargetName, and once a business entity is known a card
 * shows the target identifier. The selected entity is held in SelectedSource. It is loaded from
 * the edit service on initialization when a TargetName is already stored, and replaced whenever
 * the dropdown reports a selection. The switches and the dropdown write straight into the
 * DeleteEntityAction parameter object, so the caller sees those changes without a separate save
 * step here.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json.Linq;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.DeleteEntityActions;

public class DeleteEntityActionEditComponent : PelvevanSolutionComponentBase
{
    [Parameter]
    public DeleteEntityAction DeleteEntityAction { get; set; }

    [Inject]
    public IBusinessEntityEditService BusinessEntityEs { get; set; }

    enum TargetMode
    {
        Identifier,
        Condition
    }

    /// <summary>
    /// Null until a controller is known, and while null the target identifier card is not rendered
    /// at all.
    /// </summary>
    private BusinessEntityEditModel SelectedSource;

    /// <summary>
    /// Runs once per component instance, so the stored TargetName is looked up only here;
    /// afterwards SelectedSource changes only through SelectSource. A null or empty name leaves it
    /// null.
    /// </summary>
    protected override void OnInitialized()
    {
        if (!string.IsNullOrEmpty(DeleteEntityAction.TargetName))
        {
            SelectedSource = BusinessEntityEs.Get(Solution, DeleteEntityAction.TargetName);
        }
    }

    /// <summary>
    /// Called from the dropdown's OnBusinessEntitySelect callback. Because that callback is created
    /// with this component as receiver, the component re-renders afterwards and the identifier card
    /// can appear.
    /// </summary>
    private void SelectSource(BusinessEntityEditModel businessEntityModel)
    {
        SelectedSource = businessEntityModel;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "edit-card");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row-flex");
        AddSwitchGroup(builder, 4, "Suppress Notification ",
            DeleteEntityAction.SuppressNotification,
            value => DeleteEntityAction.SuppressNotification = value,
            () => DeleteEntityAction.SuppressNotification);
        AddSwitchGroup(builder, 5, "Suppress Error ",
            DeleteEntityAction.SuppressError,
            value => DeleteEntityAction.SuppressError = value,
            () => DeleteEntityAction.SuppressError);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "edit-card");
        builder.AddMarkupContent(8, "<div class=\"card-header\"><div><label>Business Controller:</label></div></div>");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "card-element");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex w-50");
        builder.AddMarkupContent(13, "<div style=\"width:30%;\">Source</div>");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "style", "width:70%;");
        builder.OpenComponent<ControllerDropDownComponent>(16);
        builder.AddComponentParameter(17, "OnBusinessEntitySelect", EventCallback.Factory.Create<BusinessEntityEditModel>(this, SelectSource));
        builder.AddComponentParameter(18, "Value", DeleteEntityAction.TargetName);
        // ValueChanged and OnBusinessEntitySelect are separate callbacks: this one stores only the
        // name on the action, while the other supplies the full model for SelectedSource.
        builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DeleteEntityAction.TargetName = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        if (SelectedSource != null)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "edit-card");
            builder.AddMarkupContent(22, "<div class=\"card-header\"><label>Target Identifier :</label></div>");
            // The identifier card keeps its header even when TargetIdentifier is null; only the
            // selector itself is skipped.
            if (DeleteEntityAction.TargetIdentifier != null)
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "card-element");
                builder.OpenComponent<ParameterValueSelector>(25);
                builder.AddComponentParameter(26, "Parameter", (PelvevanParameter)DeleteEntityAction.TargetIdentifier);
                builder.AddComponentParameter(27, "ValueContainerWidth", "100%");
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    private void AddSwitchGroup(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        // The region restarts sequence numbers at 0 inside the helper, so both switch groups share
        // this layout while the caller gives them distinct outer sequences 4 and 5.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card-group w-50");
        builder.AddMarkupContent(2, "<div class=\"card-header \"><div><label></label></div></div>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-element");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex");
        builder.AddMarkupContent(7, $"<div class=\"me-3\">{label}</div>");
        builder.OpenElement(8, "div");
        builder.OpenComponent<SfSwitch<bool>>(9);
        // Checked shows the current flag, CheckedChanged writes it back through setValue, and
        // CheckedExpression passes the expression naming the bound property.
        builder.AddComponentParameter(10, "Checked", value);
        builder.AddComponentParameter(11, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.AddComponentParameter(12, "CheckedExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
