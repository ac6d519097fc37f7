/*
 * Edits an update-list action with the same layout: suppress switches, an entity dropdown, then a
 * where-constraint card and an update-parameters card once an entity is known. The selected entity
 * is resolved in two places. OnInitialized asks the entity edit service, and OnParametersSet,
 * which runs after it and again on each parent re-render, looks for a controller whose entity name
 * matches TargetName. If such a controller exists, its entity overwrites SelectedSource. When the
 * target changes after the first selection, SelectSource clears both the constraints and the
 * update parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.PelvevanModels;
using Syncfusion.Blazor.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.UpdateEntityListActions
{
    public class UpdateEntityListActionEditComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public UpdateEntityListAction UpdateEntityListAction { get; set; }
        [Inject] public Pelvevan.Services.EditorServices.IBusinessEntityEditService BusinessEntityEs { get; set; }
        /// <summary>
        /// Drives the constraint and parameter editors; it can be replaced by OnParametersSet as
        /// well as by SelectSource.
        /// </summary>
        BusinessEntityEditModel SelectedSource;
        /// <summary>
        /// True until an entity is stored on the action or first selected; only a first pick on an
        /// action without a target keeps the constraints and parameters already loaded with it.
        /// </summary>
        bool sourceInitial = true;


        /// <summary>
        /// Tooltip for the dropdown wrapper, filled by CanChangeTarget when the target is locked.
        /// </summary>
        string inUseVariable = "";
        protected override void OnInitialized()
        {
            if (!string.IsNullOrEmpty(UpdateEntityListAction.TargetName))
            {
                SelectedSource = BusinessEntityEs.Get(Solution, UpdateEntityListAction.TargetName);
                // A stored target counts as the first selection.
                sourceInitial = false;
            }
          
        }

        /// <summary>
        /// Reselecting the current entity is a no-op. Example: an action with no stored target
        /// keeps its loaded constraints and parameters on its first pick; every later switch to a
        /// different entity replaces both with empty objects.
        /// </summary>
        private void SelectSource(BusinessEntityEditModel businessEntityModel)
        {
            if (SelectedSource == null || SelectedSource.Name != businessEntityModel.Name)
            {
                SelectedSource = businessEntityModel;

                // These two assignments fill only missing objects; on a later pick the block below
                // replaces them anyway.
                UpdateEntityListAction.WhereConstraints ??= new();
                UpdateEntityListAction.UpdateParameters ??= new();

                if (!sourceInitial)
                {
                    UpdateEntityListAction.WhereConstraints = new();
                    UpdateEntityListAction.UpdateParameters = new();
                }
                sourceInitial = false;

            }
        }

        /// <summary>
        /// Parameter sets happen after OnInitialized and on later parent renders, so a matching
        /// controller's entity wins over the service lookup. When no controller matches, the
        /// earlier SelectedSource is left as it was.
        /// </summary>
        protected override void OnParametersSet()
        {
            UpdateEntityListAction.UpdateParameters ??= new();

            if (!string.IsNullOrEmpty(UpdateEntityListAction.TargetName))
            {

                // The controller list is fetched on every parameter set, not cached.
                List<Pelvevan.Models.EditModel.Controller.BusinessControllerEditModel> _controllers = controllerService.GetControllersList(Solution);

                // If several controllers wrap an entity with the same name, only the first is
                // used.
                var controller = _controllers.FirstOrDefault(x => x.PelvevanBusinessEntity.BusinessEntityName == UpdateEntityListAction.TargetName);
                if (controller != null)
                {
                    this.SelectedSource = controller.PelvevanBusinessEntity.BusinessEntity;
                }
            }
        }

        bool CanChangeTarget()
        {
            // ActionName and ActionDescription are excluded; any other outgoing variable that is
            // referenced by name or ID locks the target.
            foreach (var item in UpdateEntityListAction.OutgoingCascadedVariablesMeta.Where(x => x.LocalName != "ActionName" && x.LocalName != "ActionDescription"))
            {
                var inUseVariableModel = UpdateEntityListAction.VariableNameIsInUse(item.VariableName).Concat(UpdateEntityListAction.VariableIdInUse(item.ID)).ToList();
                if (inUseVariableModel != null && inUseVariableModel.Count > 0)
                {
                    this.inUseVariable = "There are variables in use and cannot change the lookup!";
                    return false;
                }
            }
            inUseVariable = "";
            return true;

        }
        bool HasDraft()
        {
            // Relies on OnParametersSet having ensured UpdateParameters is not null.
            return UpdateEntityListAction.UpdateParameters.Parameters.Any(x => !string.IsNullOrEmpty(x.Value));
        }

        /// <summary>
        /// Used only by OnParametersSet to map TargetName to a controller's entity.
        /// </summary>
        [Inject] private Pelvevan.Services.EditorServices.IPelvevanControllerEditService controllerService { get; set; } = default!;

        /// <summary>
        /// Sequence numbers 22–54 belong to the cards after the early return; the switch groups use
        /// their own regions at 4 and 5.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "edit-card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row-flex");
            RenderSwitchGroup(builder, 4, "Suppress Notification ", UpdateEntityListAction.SuppressNotification,
                value => UpdateEntityListAction.SuppressNotification = value,
                () => UpdateEntityListAction.SuppressNotification);
            RenderSwitchGroup(builder, 5, "Suppress Error ", UpdateEntityListAction.SuppressError,
                value => UpdateEntityListAction.SuppressError = value,
                () => UpdateEntityListAction.SuppressError);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "edit-card");
            builder.AddMarkupContent(8, "<div class=\"card-header\"><div><label>Business Entity : </label></div></div>");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-element");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex w-50");
            builder.AddMarkupContent(13, "<div style=\"width:30%;\">Source</div>");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "style", "width:70%;");
            builder.AddAttribute(16, "title", inUseVariable);
            builder.OpenComponent<ControllerDropDownComponent>(17);
            builder.AddComponentParameter(18, "Enabled", CanChangeTarget());
            builder.AddComponentParameter(19, "OnBusinessEntitySelect", EventCallback.Factory.Create<BusinessEntityEditModel>(this, SelectSource));
            builder.AddComponentParameter(20, "Value", UpdateEntityListAction.TargetName);
            builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => UpdateEntityListAction.TargetName = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Until an entity is resolved, only the switches and the dropdown are shown.
            if (SelectedSource == null)
            {
                return;
            }

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "edit-card");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "card-header");
            builder.OpenElement(26, "div");
            builder.OpenElement(27, "label");
            builder.AddContent(28, "Where Constraint :");
            builder.OpenElement(29, "span");
            builder.AddAttribute(30, "class", "ms-3");
            builder.OpenElement(31, "button");
            // The button toggles the constraints: it shows a plus that creates an empty
            // ConstraintsEditModel when there are none, and a cross that sets them to null
            // otherwise. The EventCallback re-renders this component, so the icon flips right
            // away.
            if (UpdateEntityListAction.WhereConstraints == null)
            {
                builder.AddAttribute(32, "class", "btn btn-sm p-0 text-success");
                // Each branch uses its own sequence numbers (32–34 and 35–37), so the diff treats
                // the two button states as distinct frames.
                builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateEntityListAction.WhereConstraints = new ConstraintsEditModel()));
                builder.AddMarkupContent(34, "<i class=\"fas fa-plus\"></i>");
            }
            else
            {
                builder.AddAttribute(35, "class", "btn btn-sm p-0 text-danger");
                builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateEntityListAction.WhereConstraints = null));
                builder.AddMarkupContent(37, "<i class=\"fas fa-times\"></i>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "card-element");
            // The constraint component is rendered whether or not WhereConstraints is null and
            // receives the action itself, not the constraints object.
            builder.OpenComponent<ActionConstraintComponent>(40);
            builder.AddComponentParameter(41, "Action", (IAction)UpdateEntityListAction);
            builder.AddComponentParameter(42, "SelectedBSE", SelectedSource);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "edit-card");
            builder.AddMarkupContent(45, "<div class=\"card-header\"><label>\n                Update Parameters :\n            </label></div>");
            if (UpdateEntityListAction.UpdateParameters != null)
            {
                builder.OpenElement(46, "div");
                builder.AddAttribute(47, "class", "card-element");
                builder.OpenComponent<BusinessEntityParameterInputComponent>(48);
                // Re-rendering after each add or remove keeps this component's view of the
                // parameters current.
                builder.AddComponentParameter(49, "OnAdd", EventCallback.Factory.Create(this, StateHasChanged));
                builder.AddComponentParameter(50, "OnRemove", EventCallback.Factory.Create(this, StateHasChanged));
                builder.AddComponentParameter(51, "BSE", SelectedSource);
                builder.AddComponentParameter(52, "Parameters", UpdateEntityListAction.UpdateParameters);
                builder.AddComponentParameter(53, "IsRequiredSeperate", false);
                builder.AddComponentParameter(54, "Action", (IAction)UpdateEntityListAction);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private void RenderSwitchGroup(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setter, Expression<Func<bool>> expression)
        {
            // The region gives this group its own sequence space, so both calls share inner
            // numbers 0–14 without clashing.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card-group w-50");
            builder.AddMarkupContent(2, "<div class=\"card-header \"><div><label></label></div></div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-element");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "me-3");
            builder.AddContent(9, label);
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.OpenComponent<SfSwitch<bool>>(11);
            builder.AddComponentParameter(12, "Checked", value);
            builder.AddComponentParameter(13, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.AddComponentParameter(14, "CheckedExpression", expression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
