/*
 * Renders one parameter row of an editor table by building the render tree by hand: an optional
 * warning row, a cell for the target name, a ParameterValueSelector for the value, and remove
 * buttons. BuildRenderTree decides whether the cells get their own tr. BuildCells emits the name
 * editor and the value selector, and BuildRemoveCell raises OnRemove with the current Parameter.
 * Edits from the name editor are written straight into Parameter.Name. CheckForIncomingAction and
 * CheckForOleDBTypeOnly adjust the selector when the chosen target property has the "oledbimage"
 * data type.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.Actions;
using Pelvevan.Blazor.Editor.Components.General.Dialogs;
using Pelvevan.Models.ViewModels;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Security;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Syncfusion.Blazor.Inputs;
using Property = Pelvevan.Models.EditModel.Property;

namespace Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions
{
	public class ParameterRowComponent : PelvevanSolutionComponentBase
	{
        [Parameter]
        public IAction Action { get; set; }
        
        [Parameter]
        public List<ActionVariableMeta> ActionVariableDataSource { get; set; }

        [Parameter]
        public bool HideRemoveButton { get; set; }

        [Parameter]
        public List<string> ExcludedProperties { get; set; }

        [Parameter]
        public EventCallback OnTargetChange { get; set; }

        [Parameter]
        public bool ShowLabel { get; set; }

        [Parameter]
        public bool ValueOnly { get; set; }

        [Parameter]
        public string PlaceHolder { get; set; }

        [Parameter]
        public PelvevanParameter Parameter { get; set; }

        [Parameter]
        public EventCallback<PelvevanParameter> OnRemove { get; set; }

        [Parameter]
        public string ValueContainerWidth { get; set; }

        [Parameter]
        public bool IsDeleteAble { get; set; }

        [Parameter]
        public bool IsOleDBTypeOnly { get; set; }

		/// <summary>
		/// Entity that CheckRequired uses to resolve Parameter.Value; it is also handed to the
		/// value selector.
		/// </summary>
		[Parameter]
		public BusinessEntityEditModel? BSE { get; set; }

        /// <summary>
        /// When set, the name is picked from this entity's properties instead of typed, and the
        /// chosen property is checked for the "oledbimage" type.
        /// </summary>
        [Parameter]
        public BusinessEntityEditModel? TargetBse { get; set; }

        [Parameter]
		public List<string> BeList { get; set; }

		[Parameter]
		public List<string> SbelList { get; set; }

		[Inject]
		private IBusinessEntityEditService businessEES { get; set; } = null;

		/// <summary>
		/// Defaults to true. When false, the row has no name cell, no not-required warning and no
		/// constraint remove button, so only the value selector and an optional delete cell remain.
		/// </summary>
		[Parameter]
        public bool IsConstraint { get; set; } = true;

        /// <summary>
        /// Emits the cells without an enclosing tr, for a host that supplies its own row.
        /// </summary>
        [Parameter]
        public bool IsNotRow { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The warning is its own three-cell row placed before the parameter row. It shows when
            // a property parameter does not resolve to a required, key or identity property.
            if (Parameter.ParameterType == PelvevanParameterType.Property && !CheckRequired(Parameter) && IsConstraint)
            {
                builder.AddMarkupContent(0, "<tr><td></td>\n            <td></td>\n            <td><div class=\"text-warning\">\n                    Possible null value (Property is not required)\n                </div></td></tr>");
            }

            if (IsNotRow)
            {
                // Regions give BuildCells its own sequence-number space, so both branches can
                // reuse it with numbering that starts at 0.
                builder.OpenRegion(1);
                BuildCells(builder);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenElement(2, "tr");
                // Produces " " when the label is shown and " hide-label" otherwise.
                builder.AddAttribute(3, "class", " " + (ShowLabel ? "" : "hide-label"));
                builder.OpenRegion(4);
                BuildCells(builder);
                builder.CloseRegion();
                builder.CloseElement();
            }
        }

        private void BuildCells(RenderTreeBuilder builder)
        {
            if (IsConstraint)
            {
                builder.OpenElement(0, "td");
                if (!ValueOnly)
                {
                    if (TargetBse != null)
                    {
                        // The dropdown's own change event and the name write-back are separate.
                        // ValueHasChanged only notifies the parent through OnTargetChange.
                        builder.OpenComponent<BusinessEntityPropertyDropDown>(1);
                        builder.AddComponentParameter(2, "BusinessEntity", TargetBse);
                        builder.AddComponentParameter(3, "ExcludedProperties", ExcludedProperties);
                        builder.AddComponentParameter(4, "ValueHasChanged", EventCallback.Factory.Create<PelvevanComboBoxModel>(this, () => OnTargetChange.InvokeAsync()));
                        builder.AddComponentParameter(5, "Value", Parameter.Name);
                        // A plain Action writes the name back but does not go through this
                        // component's EventCallback handling, so it does not re-render this row by
                        // itself.
                        builder.AddComponentParameter(6, "ValueChanged", new System.Action<string>(value => Parameter.Name = value));
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenComponent<SfTextBox>(7);
                        // OnChange fires when the text box commits its value and notifies the
                        // parent. The typed text reaches Parameter.Name through ValueChanged.
                        builder.AddComponentParameter(8, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => OnTargetChange.InvokeAsync()));
                        builder.AddComponentParameter(9, "Value", Parameter.Name);
                        builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Parameter.Name = value));
                        // Blazor input components need ValueExpression alongside Value and
                        // ValueChanged to identify the bound field.
                        builder.AddComponentParameter(11, "ValueExpression", (Expression<Func<string>>)(() => Parameter.Name));
                        builder.CloseComponent();
                    }
                }

                // PlaceHolder is rendered as plain text inside the name cell after the editor, not
                // as an input placeholder attribute.
                if (!string.IsNullOrWhiteSpace(PlaceHolder))
                {
                    builder.AddContent(12, PlaceHolder);
                }
                builder.CloseElement();
            }

            builder.OpenComponent<ParameterValueSelector>(13);
            builder.AddComponentParameter(14, "BusinessEntityEditModel", BSE);
            builder.AddComponentParameter(15, "Parameter", Parameter);
            // Re-rendering this row after a value change runs CheckRequired again, so the warning
            // row follows the newly chosen value.
            builder.AddComponentParameter(16, "OnValueChange", EventCallback.Factory.Create(this, StateHasChanged));
            builder.AddComponentParameter(17, "ValueContainerWidth", ValueContainerWidth);
            builder.AddComponentParameter(18, "BusinessEntityList", BeList);
            builder.AddComponentParameter(19, "SbelList", SbelList);
            // Null unless the target permits it, see CheckForIncomingAction.
            builder.AddComponentParameter(20, "Action", CheckForIncomingAction());
            builder.AddComponentParameter(21, "IsOleDBTypeOnly", CheckForOleDBTypeOnly());
            builder.AddComponentParameter(22, "ActionVariableDataSource", ActionVariableDataSource);
            builder.CloseComponent();

            // The two conditions are independent. Each one that holds adds its own remove cell.
            if (IsDeleteAble)
            {
                builder.OpenRegion(23);
                BuildRemoveCell(builder);
                builder.CloseRegion();
            }

            if (IsConstraint && !HideRemoveButton)
            {
                builder.OpenRegion(24);
                BuildRemoveCell(builder);
                builder.CloseRegion();
            }
        }

        private void BuildRemoveCell(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "td");
            builder.OpenElement(1, "button");
            builder.AddAttribute(2, "class", "btn");
            // The Parameter instance is passed so the parent can tell which row asked to be
            // removed.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRemove.InvokeAsync(Parameter)));
            builder.AddAttribute(4, "type", "button");
            builder.AddMarkupContent(5, "<i class=\"fas fa-times text-danger\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        /// <summary>
        /// Returns true when the property named by Value is required, a primary key, or an
        /// identity. Returns false when Value is empty or the property is not found. For example,
        /// Required=false, PrimaryKey=false, IsIdentity=true gives !(true &amp;&amp; true) || true,
        /// which is true. If IsIdentity were also false the result would be false and the warning
        /// would show.
        /// </summary>
        private bool CheckRequired(PelvevanParameter property)
        {
            if (!string.IsNullOrEmpty(property.Value))
            {
                var baseProperty = this.BSE.GetBaseProperty(property.Value);
                if (baseProperty == null)
                    return false;
				return !(!baseProperty.Required && !baseProperty.PrimaryKey) || baseProperty.IsIdentity;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns true if the flag forces it. Otherwise it returns true only when TargetBse has a
        /// property named Parameter.Name whose DataType is exactly "oledbimage" (an ordinal,
        /// case-sensitive comparison).
        /// </summary>
        private bool CheckForOleDBTypeOnly()
        {
            if (IsOleDBTypeOnly)
            {
                return true;
            }
            else
            {
                if (TargetBse != null)
                {
                    if (!string.IsNullOrEmpty(this.Parameter.Name))
                    {
                        var selectedProp = this.TargetBse.GetBaseProperty(this.Parameter.Name);
                        if (selectedProp != null && selectedProp.DataType == "oledbimage")
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Looks up Parameter.Name on TargetBse only when Parameter.Value is non-empty. Otherwise
        /// it returns a freshly constructed Property.
        /// </summary>
        private Property GetBasePropertyByName()
        {
            Property baseProperty = new();

            if (!string.IsNullOrEmpty(this.Parameter.Value))
            {
                baseProperty = this.TargetBse.GetBaseProperty(this.Parameter.Name);
            }

            return baseProperty;
        }

        /// <summary>
        /// Passes Action through when there is no target entity. With a target entity, Action is
        /// passed only if the named target property is "oledbimage". An empty name or any other
        /// type yields null.
        /// </summary>
        private IAction? CheckForIncomingAction()
        {
            if (this.TargetBse != null)
            {
                if (!string.IsNullOrEmpty(this.Parameter.Name) && this.TargetBse.GetBaseProperty(this.Parameter.Name)?.DataType == "oledbimage")
                {
                    return this.Action;
                }
                else
                {
                    return null;
                }
            }
            else
                return Action;
        }
    }
}
