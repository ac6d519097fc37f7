/*
 * Edits an update-entity action. Two switches suppress notification and error, and a dropdown
 * picks the target business entity. Once a target is known, editors appear for the record
 * identifier and the update parameters. The chosen entity is held in SelectedSource: it is loaded
 * from the stored TargetName at startup and on each parameter set, and replaced by SelectSource
 * when the dropdown reports a pick. Picking a different target clears the update parameters,
 * except for the first pick on an action with no stored target. The dropdown is disabled while any
 * of the action's outgoing variables is in use.
 */
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.PelvevanModels;
using Microsoft.Extensions.Options;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using Pelvevan.Core;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.Controller;
using System;
using System.Linq;
using System.Linq.Expressions;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.UpdateActions
{
    /// <summary>
    /// Writes directly into the UpdateAction parameter. SelectedSource decides whether the
    /// identifier and parameter cards render, and it is passed as BSE to the parameter editor.
    /// </summary>
    public class UpdateActionEditComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// True until the action has a stored record type or one is first picked; that first pick
        /// keeps any saved update values, and later changes clear them.
        /// </summary>
        bool sourceInitial = true;
        #region Injections
        [Parameter] public UpdateEntityAction UpdateAction { get; set; }
        [Inject] public IBusinessEntityEditService BusinessEntityEs { get; set; }
        [Inject] IPelvevanControllerEditService controllerService { get; set; } = null!;
        [Inject] SfDialogService dialogService { get; set; } = null!;
        #endregion Injections
        /// <summary>
        /// While null, the Target Identifier and Update Parameters cards are not rendered.
        /// </summary>
        private BusinessEntityEditModel SelectedSource=null;
        /// <summary>
        /// Set as a side effect of CanChangeTarget during rendering and shown as the dropdown
        /// container's tooltip.
        /// </summary>
        string inUseVariable = "";
        bool hasConfirmationOnChange = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "edit-card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row-flex");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-group w-50");
            builder.AddMarkupContent(6, "<div class=\"card-header \"><div><label></label></div></div>");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-element");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex");
            builder.AddMarkupContent(11, "<div class=\"me-3\">Suppress Notification </div>");
            builder.OpenElement(12, "div");
            builder.OpenComponent<SfSwitch<bool>>(13);
            // Checked, CheckedChanged and CheckedExpression together give two-way binding to
            // SuppressNotification; the expression tells the switch which property it edits.
            builder.AddComponentParameter(14, "Checked", UpdateAction.SuppressNotification);
            builder.AddComponentParameter(15, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => UpdateAction.SuppressNotification = value));
            builder.AddComponentParameter(16, "CheckedExpression", (Expression<Func<bool>>)(() => UpdateAction.SuppressNotification));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "card-group w-50");
            builder.AddMarkupContent(20, "<div class=\"card-header \"><div><label></label></div></div>");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "card-element");
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "d-flex");
            builder.AddMarkupContent(25, "<div class=\"me-3\">Suppress Error </div>");
            builder.OpenElement(26, "div");
            builder.OpenComponent<SfSwitch<bool>>(27);
            builder.AddComponentParameter(28, "Checked", UpdateAction.SuppressError);
            builder.AddComponentParameter(29, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => UpdateAction.SuppressError = value));
            builder.AddComponentParameter(30, "CheckedExpression", (Expression<Func<bool>>)(() => UpdateAction.SuppressError));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "edit-card");
            builder.AddMarkupContent(34, "<div class=\"card-header\"><div><label>Business Controller: </label></div></div>");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "card-element");
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "d-flex w-50");
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "style", "width:30%;");
            builder.AddContent(41, "Source ");
            // Shows the stored target name after the label, which is empty when no target is set
            // yet.
            builder.AddContent(42, UpdateAction.TargetName);
            builder.CloseElement();
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "style", "width:70%;");
            builder.AddAttribute(46, "title", inUseVariable);
            builder.OpenComponent<ControllerDropDownComponent>(47);
            // CanChangeTarget runs during rendering, so each render checks variable usage again
            // and refreshes inUseVariable.
            builder.AddComponentParameter(48, "Enabled", CanChangeTarget());
            // HasDraft reads UpdateParameters, which OnParametersSet creates before the first
            // render.
            builder.AddComponentParameter(49, "PlaceHolder", HasDraft() ? "Cant change if update parameters are used!" : "");
            // A pick goes through SelectSource to update the entity and the parameters, while
            // ValueChanged stores the chosen name in TargetName.
            builder.AddComponentParameter(50, "OnBusinessEntitySelect", EventCallback.Factory.Create<BusinessEntityEditModel>(this, SelectSource));
            builder.AddComponentParameter(51, "Value", UpdateAction.TargetName);
            builder.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<string>(this, value => UpdateAction.TargetName = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (SelectedSource != null)
            {
                builder.OpenElement(53, "div");
                builder.AddAttribute(54, "class", "edit-card");
                builder.AddMarkupContent(55, "<div class=\"card-header\"><label>Target Identifier :</label></div>");
                // TargetIdentifier is created in SelectSource. When the source was only loaded
                // from the stored name, the identifier can still be null, and the card then shows
                // only its header.
                if (UpdateAction.TargetIdentifier != null)
                {
                    builder.OpenElement(56, "div");
                    builder.AddAttribute(57, "class", "card-element");
                    builder.OpenComponent<ParameterValueSelector>(58);
                    builder.AddComponentParameter(59, "Parameter", UpdateAction.TargetIdentifier);
                    builder.AddComponentParameter(60, "ValueContainerWidth", "100%");
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "edit-card");
                builder.AddMarkupContent(63, "<div class=\"card-header\"><label>Update Parameters :</label></div>");
                if (UpdateAction.UpdateParameters != null)
                {
                    builder.OpenElement(64, "div");
                    builder.AddAttribute(65, "class", "card-element");
                    builder.OpenComponent<BusinessEntityParameterInputComponent>(66);
                    // Re-renders this component after a parameter is added or removed, so the
                    // placeholder chosen from HasDraft stays current.
                    builder.AddComponentParameter(67, "OnAdd", EventCallback.Factory.Create(this, StateHasChanged));
                    builder.AddComponentParameter(68, "OnRemove", EventCallback.Factory.Create(this, StateHasChanged));
                    builder.AddComponentParameter(69, "BSE", SelectedSource);
                    builder.AddComponentParameter(70, "Parameters", UpdateAction.UpdateParameters);
                    builder.AddComponentParameter(71, "IsRequiredSeperate", false);
                    builder.AddComponentParameter(72, "Action", (IAction)UpdateAction);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Runs once, before the first OnParametersSet. A stored TargetName loads the entity
        /// through the business entity service and clears sourceInitial, so a later pick of a
        /// different entity replaces the saved update parameters.
        /// </summary>
        protected override void OnInitialized()
        {
            if (!string.IsNullOrEmpty(UpdateAction.TargetName))
            {
                SelectedSource = BusinessEntityEs.Get(Solution, UpdateAction.TargetName);
                sourceInitial = false;
            }
        }
        /// <summary>
        /// On every parameter set, makes sure UpdateParameters exists. When a TargetName is stored,
        /// it looks for a controller whose business entity name matches: a match replaces
        /// SelectedSource with that controller's entity, and a miss keeps the value from
        /// OnInitialized.
        /// </summary>
        protected override void OnParametersSet()
        {

            UpdateAction.UpdateParameters ??= new PelvevanParameters();
            if (!string.IsNullOrEmpty(UpdateAction.TargetName))
            {
                var controllers = controllerService.GetControllersList(Solution);
                var existingController = controllers.FirstOrDefault(x => x.PelvevanBusinessEntity.BusinessEntityName == UpdateAction.TargetName);
                if (existingController != null)
                {
                    SelectedSource =existingController.PelvevanBusinessEntity.BusinessEntity;
                }
            }
        }

        /// <summary>
        /// Ignores a pick with the same Name as the current source. Example: an action saved with
        /// target A, user picks B; sourceInitial is already false, so TargetName becomes B, the
        /// identifier is kept or created, and UpdateParameters becomes an empty set. On a new
        /// action the first pick keeps any existing parameters and only clears sourceInitial.
        /// </summary>
        void SelectSource(BusinessEntityEditModel businessEntityModel)
        {
                    if (SelectedSource == null || SelectedSource.Name != businessEntityModel.Name)
            {
                SelectedSource = businessEntityModel;
                UpdateAction.TargetName = businessEntityModel.Name;
                // The ??= keeps an existing identifier across target changes, while the update
                // parameters may be replaced below.
                UpdateAction.TargetIdentifier ??= new PelvevanParameter();
                UpdateAction.UpdateParameters ??= new PelvevanParameters();
                if(!sourceInitial)
                UpdateAction.UpdateParameters = new PelvevanParameters();
                sourceInitial= false;
            }
        }

        /// <summary>
        /// Checks every outgoing cascaded variable except ActionName and ActionDescription,
        /// collecting its usages by name and by ID. Example: one variable used twice by name gives
        /// a count of 2, so the method returns false and sets the tooltip text. With no usages it
        /// clears the tooltip and returns true.
        /// </summary>
        private bool CanChangeTarget()
        {
            foreach (var variableMeta in UpdateAction.OutgoingCascadedVariablesMeta.Where(x => x.LocalName != "ActionName" && x.LocalName != "ActionDescription" ))
            {
                var varLogs = UpdateAction.VariableNameIsInUse(variableMeta.VariableName).Concat(UpdateAction.VariableIdInUse(variableMeta.ID)).ToList();
                if (varLogs is not null && varLogs.Count > 0)
                {
                    inUseVariable = "There are variables in use and cannot change the lookup!";
                    return false;
                }
            }
            inUseVariable = "";
            return true;
        }



        /// <summary>
        /// True when any update parameter has a non-empty Value. It only chooses the dropdown
        /// placeholder text; whether the dropdown is enabled comes from CanChangeTarget.
        /// </summary>
        private bool HasDraft()
        {
            return UpdateAction.UpdateParameters.Parameters.Any(x => !string.IsNullOrEmpty(x.Value));
        }
    }
}
