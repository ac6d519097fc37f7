/*
 * Edits a GetEntityListAction in place: two switches for SuppressNotification and SuppressError, a
 * dropdown that picks the source business entity, and, once a source is known, a where-constraint
 * card. OnInitialized loads the source entity through the injected service when the action already
 * names a target. The dropdown writes TargetName through ValueChanged and calls SelectSource
 * through OnBusinessEntitySelect. SelectSource keeps SelectedSource and WhereConstraints in step,
 * using sourceInitial to decide whether existing constraints survive a pick. CanChangeTarget runs
 * on every render, locks the dropdown while any of the action's own outgoing variables is in use,
 * and sets the tooltip text.
 */
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.GetEntityListActions
{
    public class GetEntityListActionEditComponent:PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Edited directly: the switches, dropdown and constraint buttons all assign into this
        /// object.
        /// </summary>
        [Parameter]
        public GetEntityListAction GetEntitiesListAction { get; set; }
        [Inject]
        public IBusinessEntityEditService BusinessEntityEs { get; set; }

        /// <summary>
        /// Null until a target is loaded or picked; the constraint card renders only when it is
        /// set, and SelectSource compares it by Name.
        /// </summary>
        private BusinessEntityEditModel SelectedSource;

        /// <summary>
        /// Tooltip text for the source dropdown: a message while the target is locked, empty when
        /// it is free, null before the first check.
        /// </summary>
        string? inUseVariable;
        /// <summary>
        /// Runs once per component instance, so SelectedSource is not reloaded if the parameter
        /// later points to another action. Clearing sourceInitial here means switching an action
        /// that already had a target to another source empties its constraints.
        /// </summary>
        protected override void OnInitialized()
        {
            if (!string.IsNullOrEmpty(GetEntitiesListAction.TargetName))
            {
                SelectedSource = BusinessEntityEs.Get(Solution, GetEntitiesListAction.TargetName);
                sourceInitial = false;
            }
        }

        /// <summary>
        /// True until a source is stored on the action or first selected; only a first pick on an
        /// action without a source keeps existing conditions, later picks of another source discard them.
        /// </summary>
        private bool sourceInitial = true;

        /// <summary>
        /// Acts only when the picked entity's name differs from the current one. New action:
        /// picking A keeps or creates WhereConstraints and clears sourceInitial; picking B then
        /// replaces them with an empty model; picking B again changes nothing.
        /// </summary>
        private void SelectSource(BusinessEntityEditModel businessEntityModel)
        {
            if (SelectedSource==null||SelectedSource.Name!=businessEntityModel.Name)
            {
                SelectedSource = businessEntityModel;
                // On the first pick this keeps constraints already on the action and guarantees a
                // model exists; the next line overrides it only after an earlier source.
                GetEntitiesListAction.WhereConstraints??=new ConstraintsEditModel();
                if (!sourceInitial)
                {
                    GetEntitiesListAction.WhereConstraints = new ConstraintsEditModel();
                }
                sourceInitial=false;
            }
        }

        /// <summary>
        /// Returns true when none of the outgoing cascaded variables, other than ActionName and
        /// ActionDescription, is reported in use. An empty variable list gives true and clears the
        /// message.
        /// </summary>
        private bool CanChangeTarget()
        {
            foreach (var actionVar in GetEntitiesListAction.OutgoingCascadedVariablesMeta.Where(x=>x.LocalName!="ActionName"&&x.LocalName!="ActionDescription"))
            {
                // Usage is looked up both by variable name and by ID, and either kind of hit
                // counts, so a variable found by only one of the two lookups still blocks the
                // change.
                var variableInUse = GetEntitiesListAction.VariableNameIsInUse(actionVar.VariableName).Concat(GetEntitiesListAction.VariableIdInUse(actionVar.ID)).ToList();
                if (variableInUse!=null&&variableInUse.Count>0)
                {
                    inUseVariable = $"There are variables in use and cannot change the lookup!";
                    // Stops at the first variable in use; one is enough to lock the dropdown.
                    return false;
                }
            }
            inUseVariable = "";
            return true;
        }
    /// <summary>
    /// Renders the two switch cards, the source card, and, when a source is selected, the
    /// where-constraint card.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "edit-card");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "row-flex");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "card-group w-50");
        __builder.AddMarkupContent(6, "<div class=\"card-header \"><div><label></label></div></div>\r\n            ");
        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "class", "card-element");
        __builder.OpenElement(9, "div");
        __builder.AddAttribute(10, "class", "d-flex");
        __builder.AddMarkupContent(11, "<div class=\"me-3\">Suppress Notification </div>\r\n                    ");
        __builder.OpenElement(12, "div");
        __builder.OpenComponent<SfSwitch<bool>>(13);
        __builder.AddComponentParameter(14, "Checked", GetEntitiesListAction.SuppressNotification);
        // Two-way binding: toggling the switch writes straight into the action, and the expression
        // names the bound property for the switch.
        __builder.AddComponentParameter(15, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => GetEntitiesListAction.SuppressNotification = __value, GetEntitiesListAction.SuppressNotification)));
        __builder.AddComponentParameter(16, "CheckedExpression", (Expression<Func<bool>>)(() => GetEntitiesListAction.SuppressNotification));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(17, "\r\n        ");
        __builder.OpenElement(18, "div");
        __builder.AddAttribute(19, "class", "card-group w-50");
        __builder.AddMarkupContent(20, "<div class=\"card-header \"><div><label></label></div></div>\r\n            ");
        __builder.OpenElement(21, "div");
        __builder.AddAttribute(22, "class", "card-element");
        __builder.OpenElement(23, "div");
        __builder.AddAttribute(24, "class", "d-flex");
        __builder.AddMarkupContent(25, "<div class=\"me-3\">Suppress Error </div>\r\n                    ");
        __builder.OpenElement(26, "div");
        __builder.OpenComponent<SfSwitch<bool>>(27);
        __builder.AddComponentParameter(28, "Checked", GetEntitiesListAction.SuppressError);
        __builder.AddComponentParameter(29, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => GetEntitiesListAction.SuppressError = __value, GetEntitiesListAction.SuppressError)));
        __builder.AddComponentParameter(30, "CheckedExpression", (Expression<Func<bool>>)(() => GetEntitiesListAction.SuppressError));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(31, "\r\n\r\n");
        __builder.OpenElement(32, "div");
        __builder.AddAttribute(33, "class", "edit-card");
        __builder.AddMarkupContent(34, "<div class=\"card-header\"><div><label>Business Controller:</label></div></div>\r\n    ");
        __builder.OpenElement(35, "div");
        __builder.AddAttribute(36, "class", "card-element");
        __builder.OpenElement(37, "div");
        __builder.AddAttribute(38, "class", "d-flex w-50");
        __builder.AddMarkupContent(39, "<div style=\"width:30%;\">Source</div>\r\n            ");
        __builder.OpenElement(40, "div");
        __builder.AddAttribute(41, "style", "width:70%;");
        // Hover text on the dropdown's wrapper, carrying the reason set by CanChangeTarget.
        __builder.AddAttribute(42, "title", inUseVariable);
        __builder.OpenComponent<Pelvevan.Blazor.Editor.Components.General.Dropdowns.ControllerDropDownComponent>(43);
        // Evaluated on every render, so the dropdown locks as soon as the usage lookups report a
        // variable and unlocks when none do.
        __builder.AddComponentParameter(44, "Enabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(CanChangeTarget()));
        // Selection runs through two separate callbacks: ValueChanged stores the name in
        // TargetName, while OnBusinessEntitySelect updates SelectedSource and the constraints.
        __builder.AddComponentParameter(45, "OnBusinessEntitySelect", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel>(this, SelectSource)));
        __builder.AddComponentParameter(46, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(GetEntitiesListAction.TargetName));
        __builder.AddComponentParameter(47, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => GetEntitiesListAction.TargetName = __value, GetEntitiesListAction.TargetName))));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        // The constraint editor needs a selected entity, so the card is hidden until one is loaded
        // or picked.
        if(SelectedSource!=null)
        {
        __builder.OpenElement(48, "div");
        __builder.AddAttribute(49, "class", "edit-card");
        __builder.OpenElement(50, "div");
        __builder.AddAttribute(51, "class", "card-header");
        __builder.OpenElement(52, "div");
        __builder.OpenElement(53, "label");
        __builder.AddMarkupContent(54, "\r\n                    Where Constraint :\r\n");
            // With no constraint model a plus button creates an empty one; otherwise a cross
            // button sets it to null, removing all constraints at once.
            if (GetEntitiesListAction.WhereConstraints==null)
            {
        __builder.OpenElement(55, "span");
        __builder.AddAttribute(56, "class", "ms-3");
        __builder.OpenElement(57, "button");
        __builder.AddAttribute(58, "class", "btn btn-sm p-0 text-success");
        __builder.AddAttribute(59, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ()=>GetEntitiesListAction.WhereConstraints=new ConstraintsEditModel()));
        __builder.AddMarkupContent(60, "<i class=\"fas fa-plus\"></i>");
        __builder.CloseElement();
        __builder.CloseElement();
            }
            else
            {
        __builder.OpenElement(61, "span");
        __builder.AddAttribute(62, "class", "ms-3");
        __builder.OpenElement(63, "button");
        __builder.AddAttribute(64, "class", "btn btn-sm p-0 text-danger");
        __builder.AddAttribute(65, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ()=>GetEntitiesListAction.WhereConstraints=null));
        __builder.AddMarkupContent(66, "<i class=\"fas fa-times\"></i>");
        __builder.CloseElement();
        __builder.CloseElement();
            }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(67, "\r\n        ");
        __builder.OpenElement(68, "div");
        __builder.AddAttribute(69, "class", "card-element");
        __builder.OpenComponent<ActionConstraintComponent>(70);
        // The constraint editor gets the action through its IAction interface together with the
        // selected entity, and is rendered whether or not WhereConstraints is null.
        __builder.AddComponentParameter(71, "Action", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<IAction>(GetEntitiesListAction));
        __builder.AddComponentParameter(72, "SelectedBSE", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(SelectedSource));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        }
        }
    }
}
