/*
 * Edits a delete-entity-list action. It offers switches for the notification and error suppression
 * flags and a controller dropdown for TargetName. Once a controller is chosen, it shows a
 * where-constraint card that can add or remove the action's WhereConstraints and passes them on to
 * ActionConstraintComponent. SelectedSource and the sourceInitial flag work together: constraints
 * stored with a fresh action survive the first controller pick, while a later switch to a
 * different controller starts over with an empty ConstraintsEditModel. The switches, dropdown and
 * add/remove buttons write directly into the DeleteEntityListAction parameter object.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.DeleteEntityListActions;

public class DeleteEntityListActionEditComponent : PelvevanSolutionComponentBase
{
    [Parameter]
    public DeleteEntityListAction DeleteEntityListAction { get; set; }

    [Inject]
    public IBusinessEntityEditService BusinessEntityEs { get; set; }

    /// <summary>
    /// The business entity whose constraints are edited; while it is null, neither the
    /// where-constraint card nor ActionConstraintComponent is rendered.
    /// </summary>
    private BusinessEntityEditModel SelectedSource;

    /// <summary>
    /// Runs once per instance. An action that already names a controller counts as past its first
    /// selection, so any later pick of a different controller clears its constraints.
    /// </summary>
    protected override void OnInitialized()
    {
        if (!string.IsNullOrEmpty(DeleteEntityListAction.TargetName))
        {
            SelectedSource = BusinessEntityEs.Get(Solution, DeleteEntityListAction.TargetName);
            sourceInitial = false;
        }
    }

    /// <summary>
    /// True until the action has a stored controller or one is first picked, so constraints
    /// loaded with an action without a target survive that pick and later changes clear them.
    /// </summary>
    private bool sourceInitial = true;
    /// <summary>
    /// Called by the dropdown with the chosen model. For a new action with no TargetName, picking
    /// "A" keeps or creates the constraints and sets sourceInitial to false; picking "A" again does
    /// nothing; picking "B" then replaces the constraints with an empty model. Only Name is
    /// compared, so two models with the same name count as the same controller.
    /// </summary>
    private void SelectSource(BusinessEntityEditModel businessEntityModel)
    {
        // ONLY change if it was new controller not the same
        if (SelectedSource == null || SelectedSource.Name != businessEntityModel.Name)
        {
            SelectedSource = businessEntityModel;

            // set Actual source already exists
            DeleteEntityListAction.WhereConstraints ??= new ConstraintsEditModel();

            // reset them when the source changes after the first selection
            if (!sourceInitial)
                DeleteEntityListAction.WhereConstraints = new ConstraintsEditModel();
            // Cleared after the first accepted pick, so from then on every change of controller
            // resets the constraints.
            sourceInitial = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "edit-card");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row-flex");
        AddSwitchGroup(builder, 4, "Suppress Notification ",
            DeleteEntityListAction.SuppressNotification,
            value => DeleteEntityListAction.SuppressNotification = value,
            () => DeleteEntityListAction.SuppressNotification);
        AddSwitchGroup(builder, 5, "Suppress Error ",
            DeleteEntityListAction.SuppressError,
            value => DeleteEntityListAction.SuppressError = value,
            () => DeleteEntityListAction.SuppressError);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "edit-card");
        builder.AddMarkupContent(8, "<div class=\"card-header\"><div><label>Business Controller: </label></div></div>");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "card-element");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex w-50");
        builder.AddMarkupContent(13, "<div style=\"width:30%;\">Source</div>");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "style", "width:70%;");
        builder.OpenComponent<ControllerDropDownComponent>(16);
        builder.AddComponentParameter(17, "OnBusinessEntitySelect", EventCallback.Factory.Create<BusinessEntityEditModel>(this, SelectSource));
        builder.AddComponentParameter(18, "Value", DeleteEntityListAction.TargetName);
        // Only the name is stored here; SelectSource, fed by OnBusinessEntitySelect, is what
        // updates SelectedSource and the constraints.
        builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DeleteEntityListAction.TargetName = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        if (SelectedSource != null)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "edit-card");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "card-header");
            builder.OpenElement(24, "div");
            builder.OpenElement(25, "label");
            builder.AddContent(26, "Where Constraint : ");
            // A null WhereConstraints renders an add button that creates an empty model; otherwise
            // a remove button sets it back to null. Each handler re-renders this component because
            // the callback's receiver is this.
            if (DeleteEntityListAction.WhereConstraints == null)
            {
                builder.OpenElement(27, "span");
                builder.AddAttribute(28, "class", "ms-3");
                builder.OpenElement(29, "button");
                builder.AddAttribute(30, "class", "btn btn-sm p-0 text-success");
                builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteEntityListAction.WhereConstraints = new ConstraintsEditModel()));
                builder.AddMarkupContent(32, "<i class=\"fas fa-plus\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(33, "span");
                builder.AddAttribute(34, "class", "ms-3");
                builder.OpenElement(35, "button");
                builder.AddAttribute(36, "class", "btn btn-sm p-0 text-danger");
                builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteEntityListAction.WhereConstraints = null));
                builder.AddMarkupContent(38, "<i class=\"fas fa-times\"></i>");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "card-element");
            builder.OpenComponent<ActionConstraintComponent>(41);
            // This component is rendered even when WhereConstraints is null. It receives the whole
            // action as an IAction together with the selected entity, not the constraints alone.
            builder.AddComponentParameter(42, "Action", (IAction)DeleteEntityListAction);
            builder.AddComponentParameter(43, "SelectedBSE", SelectedSource);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    private void AddSwitchGroup(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        // The region restarts sequence numbers at 0 so the two calls with outer sequences 4 and 5
        // do not collide.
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
        builder.AddComponentParameter(10, "Checked", value);
        // Each toggle writes through setValue straight into the action's flag, and
        // CheckedExpression names that same property.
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
