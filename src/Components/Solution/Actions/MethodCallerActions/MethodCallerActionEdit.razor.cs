/*
 * Renders the editor for a MethodCallerAction. The first card holds a method dropdown, and a
 * second card for required parameters appears once a method id is set. A pick in the dropdown goes
 * to MethodSelected, which stores the new id and rebuilds RequiredParameters from the method's
 * incoming variable metadata. It then either passes the selection to the parent through
 * OnMethodActionSelect or re-renders this component. CheckOutputDropdown runs on every render and
 * turns the dropdown off while any outgoing variable is in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.MethodCallerActions
{
    public class MethodCallerActionEditComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public MethodCallerAction MethodCallerAction { get; set; }

        [Parameter]
        public EventCallback<MethodAction> OnMethodActionSelect { get; set; }

        /// <summary>
        /// Passed straight to the dropdown's MethodTypes parameter.
        /// </summary>
        [Parameter]
        public List<ActionVariableTypes?> MethodTypes { get; set; }

        /// <summary>
        /// Sets the dropdown's IsBaseMethodSelection, and decides whether a selection is reported
        /// to the parent or only re-rendered here.
        /// </summary>
        [Parameter]
        public bool IsBaseMethodCaller { get; set; } = false;

        /// <summary>
        /// Sent to the dropdown as IgnoreVoidMethods.
        /// </summary>
        [Parameter]
        public bool ReturnAllVariables { get; set; } = false;

        /// <summary>
        /// Shown as the tooltip of the dropdown wrapper; CheckOutputDropdown sets it.
        /// </summary>
        private string inUseVariableMessage = "";

        [Inject]
		private ISolutionService solutionService { get; set; } = null;

		[Inject]
		private IActionService actionService { get; set; } = null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "edit-card");
            builder.AddMarkupContent(2, "<div class=\"card-header\"><label>Select Method: </label></div>");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-element");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "w-100");
            builder.AddAttribute(7, "title", inUseVariableMessage);

            builder.OpenComponent<MethodSelectionDropdownListComponent>(8);
            builder.AddComponentParameter(9, "Enable", CheckOutputDropdown());
            builder.AddComponentParameter(10, "IgnoreVoidMethods", ReturnAllVariables);
            builder.AddComponentParameter(11, "OnInputSelect", EventCallback.Factory.Create<MethodAction>(this, MethodSelected));
            builder.AddComponentParameter(12, "MethodTypes", MethodTypes);
            builder.AddComponentParameter(13, "IsBaseMethodSelection", IsBaseMethodCaller);
            builder.AddComponentParameter(14, "Value", MethodCallerAction.MethodId);
            builder.AddComponentParameter(15, "ValueChanged", new Action<string>(value => MethodCallerAction.MethodId = value));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The parameters block uses sequence numbers 16 to 24, apart from the 0 to 15 used
            // above, so the render diff can track this optional block.
            if (!string.IsNullOrEmpty(MethodCallerAction.MethodId))
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "edit-card");
                builder.AddMarkupContent(18, "<div class=\"card-header\"><div><label>Required Parameters : </label></div></div>");

                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "card-element");
                builder.OpenElement(21, "div");

                builder.OpenComponent<MethodRequiredParametersComponent>(22);
                builder.AddComponentParameter(23, "Action", (IAction)MethodCallerAction);
                builder.AddComponentParameter(24, "RequiredParameters", MethodCallerAction.RequiredParameters);
                builder.CloseComponent();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        private void MethodSelected(MethodAction methodAction)
        {
            // When the same method is picked again, nothing happens, so the parameter entries
            // already there are kept.
            if (methodAction.ActionId != MethodCallerAction.MethodId)
            {
                MethodCallerAction.MethodId = methodAction.ActionId;
                // A new list drops every parameter of the method chosen before.
                MethodCallerAction.RequiredParameters = new List<ActionVariableDynamicMeta>();

                foreach (var av in methodAction.RequiredIncomingVariablesMeta)
                {
                    // Repeated names are skipped, so the first wins: two incoming variables named
                    // "Id" give one parameter.
                    if (!MethodCallerAction.RequiredParameters.Any(x => x.Name == av.Name))
                    {
                        var actionVariableDynamicMeta = new ActionVariableDynamicMeta(MethodCallerAction)
                        {
                            BusinessEntityName = av.BusinessEntityName,
                            BusinessEntityValue = av.BusinessEntityValue,
                            Description = av.Description,
                            Type = av.Type,
                            EditMode = av.EditMode,
                            IsRequired = av.IsRequired,
                            Name = av.Name,
                            ParseMode = av.ParseMode,
                            Source = av.Source,
                            Variable = av.Variable,
                            SourceAction = av.SourceAction
                        };
                        MethodCallerAction.RequiredParameters.Add(actionVariableDynamicMeta);
                    }
                }
                // For a base caller the parent takes the selected method; otherwise
                // StateHasChanged shows the new parameters card.
                if (IsBaseMethodCaller)
                    OnMethodActionSelect.InvokeAsync(methodAction);
                else
                    StateHasChanged();
            }
        }

        /// <summary>
        /// Returns false, and fills the tooltip message, as soon as one outgoing cascaded variable
        /// has a non-empty in-use list from VariableIsInUse. Otherwise it returns true and leaves
        /// the message empty.
        /// </summary>
        private bool CheckOutputDropdown()
        {
            inUseVariableMessage = "";
            // ActionName and ActionDescription are not checked, so being in use does not lock the
            // method.
            var filteredOutgoingVariablesMeta = MethodCallerAction.OutgoingCascadedVariablesMeta
            .Where(x => x.LocalName != "ActionName" && x.LocalName != "ActionDescription");
            var logs = filteredOutgoingVariablesMeta?.ToList();

            foreach (var result in logs)
            {
                var actionVariablesInUseLogs = MethodCallerAction.VariableIsInUse(result);
                if (actionVariablesInUseLogs != null && actionVariablesInUseLogs.Count > 0)
                {
                    inUseVariableMessage = "Method cannot be changed because one or more action variables are used in a child action";
                    return false;
                }
            }
            return true;
        }
    }
}
