/*
 * Edits an update-form action. It shows two switches for the suppress flags and a dropdown for the
 * target business entity. Once an entity is known, it adds an editor for the target identifier and
 * one for the update parameters. OnInitialized resolves a stored TargetName to SelectedSource
 * through the edit service, and SelectSource handles picks made in the dropdown. CanChangeTarget
 * runs on every render, so the dropdown locks as soon as any outgoing variable other than
 * ActionName and ActionDescription is referenced elsewhere.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.PelvevanModels;
using Syncfusion.Blazor.Buttons;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.UpdateEntityFormActions
{
    public class UpdateEntityFormActionEditPopup : PelvevanSolutionComponentBase
    {
        [Parameter]
        public UpdateEntityFormAction UpdateEntityFormAction { get; set; }
        [Inject] public Pelvevan.Services.EditorServices.IBusinessEntityEditService BusinessEntityEs { get; set; }

        /// <summary>
        /// Entity model that feeds the identifier and parameter editors; while it is null,
        /// BuildRenderTree stops after the dropdown card.
        /// </summary>
        BusinessEntityEditModel SelectedSource;
        /// <summary>
        /// True until the action has a stored entity or one is first picked, so the parameters
        /// loaded with an action without a target survive that pick.
        /// </summary>
        bool sourceInitial = true;


        /// <summary>
        /// Tooltip text for the dropdown wrapper; CanChangeTarget sets it to a message when it
        /// returns false and to empty when it returns true.
        /// </summary>
        string inUseVariable = "";

        /// <summary>
        /// Runs once; when no TargetName is stored, SelectedSource stays null and sourceInitial
        /// stays true, so the first pick keeps whatever parameters the action already carries.
        /// </summary>
        protected override void OnInitialized()
        {
            if (!string.IsNullOrEmpty(UpdateEntityFormAction.TargetName))
            {
                SelectedSource = BusinessEntityEs.Get(Solution, UpdateEntityFormAction.TargetName);
                sourceInitial = false;
            }

        }



        protected override void OnParametersSet()
        {
            // Guarantees a parameters object before rendering, because HasDraft reads
            // UpdateParameters.Parameters directly.
            UpdateEntityFormAction.UpdateParameters ??= new();
          
        }

        /// <summary>
        /// Called through the dropdown's OnBusinessEntitySelect; choosing the entity already
        /// selected does nothing. Example: an action loaded without a target but with parameters
        /// keeps them when "A" is first picked; a later switch to "B" replaces UpdateParameters
        /// with an empty set. TargetIdentifier is only created when null, so it survives a target
        /// switch unchanged.
        /// </summary>
        private void SelectSource(BusinessEntityEditModel businessEntityModel)
        {
            if (SelectedSource == null || SelectedSource.Name != businessEntityModel.Name)
            {
                SelectedSource = businessEntityModel;

                UpdateEntityFormAction.TargetName = businessEntityModel.Name;
                UpdateEntityFormAction.TargetIdentifier ??= new();
                UpdateEntityFormAction.UpdateParameters ??= new();

                if (!sourceInitial)
                {
                    UpdateEntityFormAction.UpdateParameters = new();
                }
                sourceInitial = false;

            }
        }
        bool CanChangeTarget()
        {
            // Each outgoing variable is checked both by name and by ID; the first one found in use
            // disables the dropdown and ends the loop.
            foreach (var item in UpdateEntityFormAction.OutgoingCascadedVariablesMeta.Where(x => x.LocalName != "ActionName" && x.LocalName != "ActionDescription"))
            {
                var inUseVariableModel = UpdateEntityFormAction.VariableNameIsInUse(item.VariableName).Concat(UpdateEntityFormAction.VariableIdInUse(item.ID)).ToList();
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
            // True when any update parameter has a non-empty value; it only changes the dropdown's
            // placeholder text and does not disable it.
            return UpdateEntityFormAction.UpdateParameters.Parameters.Any(x => !string.IsNullOrEmpty(x.Value));
        }

        /// <summary>
        /// Sequence numbers are fixed per call site so Blazor's diff can match frames between
        /// renders; the two cards after the early return use numbers that the top cards never
        /// reuse.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "edit-card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row-flex");
            // Each switch writes straight into the action through its setter, and the expression
            // is passed so the switch can bind its field.
            RenderSwitchGroup(builder, 4, "Suppress Notification ", UpdateEntityFormAction.SuppressNotification,
                value => UpdateEntityFormAction.SuppressNotification = value,
                () => UpdateEntityFormAction.SuppressNotification);
            RenderSwitchGroup(builder, 5, "Suppress Error ", UpdateEntityFormAction.SuppressError,
                value => UpdateEntityFormAction.SuppressError = value,
                () => UpdateEntityFormAction.SuppressError);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "edit-card");
            builder.AddMarkupContent(8, "<div class=\"card-header\"><div><label>Business Controller:</label></div></div>");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-element");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex w-50");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "style", "width:30%;");
            builder.AddContent(15, "Source ");
            builder.AddContent(16, UpdateEntityFormAction.TargetName);
            builder.CloseElement();
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "style", "width:70%;");
            builder.AddAttribute(19, "title", inUseVariable);
            builder.OpenComponent<ControllerDropDownComponent>(20);
            // Evaluated during render, so adding or removing a variable reference takes effect on
            // the next render.
            builder.AddComponentParameter(21, "Enabled", CanChangeTarget());
            builder.AddComponentParameter(22, "PlaceHolder", HasDraft() ? "Cant change if update parameters are used!" : "");
            // A selection also sets TargetName inside SelectSource, while ValueChanged writes only
            // TargetName and touches neither SelectedSource nor the parameters.
            builder.AddComponentParameter(23, "OnBusinessEntitySelect", EventCallback.Factory.Create<BusinessEntityEditModel>(this, SelectSource));
            builder.AddComponentParameter(24, "Value", UpdateEntityFormAction.TargetName);
            builder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, value => UpdateEntityFormAction.TargetName = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Without a resolved entity there is nothing to bind the identifier or parameter
            // editors to.
            if (SelectedSource == null)
            {
                return;
            }

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "edit-card");
            builder.AddMarkupContent(28, "<div class=\"card-header\"><label>\n                Target Identifier :\n            </label></div>");
            // The header still renders when TargetIdentifier is null, for example when the target
            // came from the stored action and no identifier was ever created.
            if (UpdateEntityFormAction.TargetIdentifier != null)
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "card-element");
                builder.OpenComponent<ParameterValueSelector>(31);
                builder.AddComponentParameter(32, "Parameter", UpdateEntityFormAction.TargetIdentifier);
                builder.AddComponentParameter(33, "ValueContainerWidth", "100%");
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "edit-card");
            builder.AddMarkupContent(36, "<div class=\"card-header\"><label>\n                Update Parameters :\n            </label></div>");
            if (UpdateEntityFormAction.UpdateParameters != null)
            {
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "card-element");
                builder.OpenComponent<BusinessEntityParameterInputComponent>(39);
                // Re-rendering after an add or remove refreshes HasDraft and so the placeholder.
                builder.AddComponentParameter(40, "OnAdd", EventCallback.Factory.Create(this, StateHasChanged));
                builder.AddComponentParameter(41, "OnRemove", EventCallback.Factory.Create(this, StateHasChanged));
                builder.AddComponentParameter(42, "BSE", SelectedSource);
                builder.AddComponentParameter(43, "Parameters", UpdateEntityFormAction.UpdateParameters);
                builder.AddComponentParameter(44, "IsRequiredSeperate", false);
                builder.AddComponentParameter(45, "Action", (IAction)UpdateEntityFormAction);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private void RenderSwitchGroup(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setter, Expression<Func<bool>> expression)
        {
            // The region gives the switch markup its own sequence space, so both calls can reuse
            // inner numbers 0–14 while the outer numbers 4 and 5 keep them apart.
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
