/*
 * A Blazor component, built as a hand-written render tree, renders two table cells for editing one
 * parameter. The first cell holds a split-button menu that picks the parameter's type, and the
 * second holds a value editor chosen by that type. Menu items appear only when their data is
 * supplied, and choosing one sets Parameter.ParameterType through SelectType, so the next render
 * swaps the editor. Every editor writes straight into Parameter.Value, changing the caller's
 * object in place. Only the business-entity and security editors also raise OnValueChange, and
 * OnParametersSet can force the type before rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;
using Pelvevan.Blazor.Editor.Components.Solution.Actions;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.SplitButtons;
using System.Linq.Expressions;





namespace Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions
{
    /// <summary>
    /// Parameter must be supplied by the caller, because rendering and OnParametersSet read its
    /// type and value without checking for null in most paths.
    /// </summary>
    public class ParameterValueSelector : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// A non-null Action adds the IncomingVariables menu item and is passed to the variable
        /// dropdown. When it is a DataParserAction, text files are also included.
        /// </summary>
        [Parameter]
        public IAction? Action { get; set; }
		
        /// <summary>
        /// Passed as the list source to ActionVariableDropdownList in both the OleDB-only path and
        /// the IncomingVariables case.
        /// </summary>
        [Parameter]
        public List<ActionVariableMeta>? ActionVariableDataSource { get; set; }

        /// <summary>
        /// Only a non-empty list adds the BusinessEntityList menu item; the same list then feeds
        /// the string dropdown for that type.
        /// </summary>
        [Parameter]
        public List<string>? BusinessEntityList { get; set; }

        /// <summary>
        /// Works like BusinessEntityList: a non-empty list adds the SbelList item and becomes that
        /// dropdown's data.
        /// </summary>
        [Parameter]
        public List<string>? SbelList { get; set; }

        /// <summary>
        /// A non-null model adds the BusinessEntity menu item and is passed to the property
        /// dropdown.
        /// </summary>
        [Parameter]
        public BusinessEntityEditModel? BusinessEntityEditModel { get; set; }

        [Parameter]
        public PelvevanParameter? Parameter { get; set; }

        /// <summary>
        /// Inserted into the inline style of the value cell. For example, "50%" gives "width:50%;
        /// vertical-align:middle;", and null or empty leaves the width blank.
        /// </summary>
        [Parameter]
        public string? ValueContainerWidth { get; set; }

        [Parameter]
        public EventCallback OnValueChange { get; set; }

        /// <summary>
        /// Only read in OnParametersSet, where it forces IncomingVariables. The type menu is still
        /// drawn when it is set.
        /// </summary>
        [Parameter]
        public bool IncomingVariableMetaOnly { get; set; }

        /// <summary>
        /// When set, the type menu is not drawn and the value cell always shows the action variable
        /// dropdown, whatever ParameterType holds.
        /// </summary>
        [Parameter]
        public bool IsOleDBTypeOnly { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The first cell is emitted even when it stays empty, so the row keeps two columns in
            // OleDB-only mode.
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "align", "left");
            builder.AddAttribute(2, "class", "parameter-type-container");
            builder.AddAttribute(3, "style", "vertical-align:middle;");
            if (!IsOleDBTypeOnly)
            {
                builder.OpenComponent<SfSplitButton>(4);
                // The button caption is the current type's enum name, so it changes after
                // SelectType sets a new type and the component re-renders.
                builder.AddComponentParameter(5, "Content", Parameter.ParameterType.ToString());
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    // ItemSelected is bound with this component as receiver, so the component
                    // re-renders after SelectType runs and the value editor follows the new type.
                    buttonBuilder.OpenComponent<SplitButtonEvents>(7);
                    buttonBuilder.AddComponentParameter(8, "ItemSelected", EventCallback.Factory.Create<MenuEventArgs>(this, SelectType));
                    buttonBuilder.CloseComponent();
                    buttonBuilder.AddMarkupContent(9, "\n            ");
                    buttonBuilder.OpenComponent<DropDownMenuItems>(10);
                    buttonBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(itemsBuilder =>
                    {
                        // Sequence numbers step by three because AddMenuItem uses sequence,
                        // sequence+1 and sequence+2. DynamicVariable, Security and Constant are
                        // always offered; the others depend on their data.
                        AddMenuItem(itemsBuilder, 12, PelvevanParameterType.DynamicVariable);
                        if (Action != null)
                        {
                            AddMenuItem(itemsBuilder, 15, PelvevanParameterType.IncomingVariables);
                        }
                        if (BusinessEntityEditModel != null)
                        {
                            AddMenuItem(itemsBuilder, 18, PelvevanParameterType.BusinessEntity);
                        }
                        if (BusinessEntityList != null && BusinessEntityList.Count > 0)
                        {
                            AddMenuItem(itemsBuilder, 21, PelvevanParameterType.BusinessEntityList);
                        }
                        if (SbelList != null && SbelList.Count > 0)
                        {
                            AddMenuItem(itemsBuilder, 24, PelvevanParameterType.SbelList);
                        }
                        AddMenuItem(itemsBuilder, 27, PelvevanParameterType.Security);
                        itemsBuilder.AddMarkupContent(30, "\n                    ");
                        AddMenuItem(itemsBuilder, 31, PelvevanParameterType.Constant);
                    }));
                    buttonBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(34, "\n");
            builder.OpenElement(35, "td");
            builder.AddAttribute(36, "class", "parameter-value-container w-100");
            // The value cell is always emitted; its content depends on the mode and the type.
            builder.AddAttribute(37, "style", "width:" + (!string.IsNullOrEmpty(ValueContainerWidth) ? ValueContainerWidth : "") + "; vertical-align:middle;");
            // This branch matches the IncomingVariables case except that it never passes
            // IncludeTextFiles.
            if (IsOleDBTypeOnly)
            {
                builder.OpenComponent<ActionVariableDropdownList>(38);
                builder.AddComponentParameter(39, "Action", Action);
                builder.AddComponentParameter(40, "IsDataSource", true);
                builder.AddComponentParameter(41, "DataSource", ActionVariableDataSource);
                builder.AddComponentParameter(42, "Value", Parameter.Value);
                builder.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Parameter.Value = value));
                builder.CloseComponent();
            }
            else
            {
                // A type with no case here leaves the value cell empty.
                switch (Parameter.ParameterType)
                {
                    case PelvevanParameterType.DynamicVariable:
                        builder.OpenComponent<PelvevanDynamicVariableTextbox>(44);
                        builder.AddComponentParameter(45, "Text", Parameter.Value);
                        builder.AddComponentParameter(46, "TextChanged", EventCallback.Factory.Create<string>(this, value => Parameter.Value = value));
                        builder.CloseComponent();
                        break;
                    case PelvevanParameterType.IncomingVariables:
                        builder.OpenComponent<ActionVariableDropdownList>(47);
                        builder.AddComponentParameter(48, "Action", Action);
                        builder.AddComponentParameter(49, "IsDataSource", true);
                        // True only when Action is a DataParserAction.
                        builder.AddComponentParameter(50, "IncludeTextFiles", TextFileCheck());
                        builder.AddComponentParameter(51, "DataSource", ActionVariableDataSource);
                        builder.AddComponentParameter(52, "Value", Parameter.Value);
                        builder.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Parameter.Value = value));
                        builder.CloseComponent();
                        break;
                    case PelvevanParameterType.BusinessEntity:
                        builder.OpenComponent<BusinessEntityPropertyDropDown>(54);
                        builder.AddComponentParameter(55, "BusinessEntity", BusinessEntityEditModel);
                        // ValueHasChanged notifies the parent, while ValueChanged stores the text.
                        // As a plain delegate rather than an EventCallback, ValueChanged does not
                        // by itself re-render this component.
                        builder.AddComponentParameter(56, "ValueHasChanged", EventCallback.Factory.Create<PelvevanComboBoxModel>(this, ValueChanged));
                        builder.AddComponentParameter(57, "Value", Parameter.Value);
                        builder.AddComponentParameter(58, "ValueChanged", (Action<string>)(value => Parameter.Value = value));
                        builder.CloseComponent();
                        break;
                    case PelvevanParameterType.BusinessEntityList:
                        // Starting sequences 59 and 64 leave room for the five numbers
                        // AddStringDropDown uses from each start.
                        AddStringDropDown(builder, 59, BusinessEntityList);
                        break;
                    case PelvevanParameterType.SbelList:
                        AddStringDropDown(builder, 64, SbelList);
                        break;
                    case PelvevanParameterType.Security:
                        builder.OpenComponent<SecurityPropertiesDropdown>(69);
                        builder.AddComponentParameter(70, "ValueHasChanged", EventCallback.Factory.Create<string>(this, ValueChanged));
                        builder.AddComponentParameter(71, "Value", Parameter.Value);
                        builder.AddComponentParameter(72, "ValueChanged", (Action<string>)(value => Parameter.Value = value));
                        builder.CloseComponent();
                        break;
                    case PelvevanParameterType.Constant:
                        builder.OpenComponent<SfTextBox>(73);
                        builder.AddComponentParameter(74, "Value", Parameter.Value);
                        builder.AddComponentParameter(75, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Parameter.Value = value));
                        // Completes the Value, ValueChanged and ValueExpression trio that two-way
                        // binding on the text box expects.
                        builder.AddComponentParameter(76, "ValueExpression", (Expression<Func<string>>)(() => Parameter.Value));
                        builder.CloseComponent();
                        break;
                }
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Sets both Id and Text to the enum name; SelectType matches that Id against nameof
        /// values.
        /// </summary>
        private static void AddMenuItem(RenderTreeBuilder builder, int sequence, PelvevanParameterType type)
        {
            builder.OpenComponent<DropDownMenuItem>(sequence);
            builder.AddComponentParameter(sequence + 1, "Id", type.ToString());
            builder.AddComponentParameter(sequence + 2, "Text", type.ToString());
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses five sequence numbers, sequence to sequence+4, and binds the chosen string back
        /// into Parameter.Value.
        /// </summary>
        private void AddStringDropDown(RenderTreeBuilder builder, int sequence, List<string>? dataSource)
        {
            builder.OpenComponent<SfDropDownList<string, string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "DataSource", (IEnumerable<string>?)dataSource);
            builder.AddComponentParameter(sequence + 2, "Value", Parameter.Value);
            builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Parameter.Value = value));
            builder.AddComponentParameter(sequence + 4, "ValueExpression", (Expression<Func<string>>)(() => Parameter.Value));
            builder.CloseComponent();
        }

        /// <summary>
        /// The menu item Id is the enum name (see AddMenuItem), so each case label here must match
        /// a PelvevanParameterType member name exactly. An Id that matches no case leaves the type
        /// unchanged.
        /// </summary>
        private async Task SelectType(MenuEventArgs args)
        {
            // Parameter.Value is not cleared here, so the previous value carries over into the
            // editor for the new type.
            switch (args.Item.Id)
            {
                case nameof(PelvevanParameterType.DynamicVariable):
                    Parameter.ParameterType = PelvevanParameterType.DynamicVariable;
                    break;
                case nameof(PelvevanParameterType.IncomingVariables):
                    Parameter.ParameterType = PelvevanParameterType.IncomingVariables;
                    break;
                case nameof(PelvevanParameterType.BusinessEntity):
                    Parameter.ParameterType = PelvevanParameterType.BusinessEntity;
                    break;
                case nameof(PelvevanParameterType.BusinessEntityList):
                    Parameter.ParameterType = PelvevanParameterType.BusinessEntityList;
                    break;
                case nameof(PelvevanParameterType.SbelList):
                    Parameter.ParameterType = PelvevanParameterType.SbelList;
                    break;
                case nameof(PelvevanParameterType.Security):
                    Parameter.ParameterType = PelvevanParameterType.Security;
                    break;
                case nameof(PelvevanParameterType.Constant):
                    Parameter.ParameterType = PelvevanParameterType.Constant;
                    break;
                case nameof(PelvevanParameterType.BasementCall):
                    Parameter.ParameterType = PelvevanParameterType.BasementCall;
                    break;
            }
        }

        /// <summary>
        /// Callback arguments are discarded: the parent learns only that a change happened and must
        /// read Parameter itself. The same method serves both the PelvevanComboBoxModel and the
        /// string callbacks.
        /// </summary>
        private async Task ValueChanged()
        {
            await OnValueChange.InvokeAsync();
        }

        /// <summary>
        /// This runs each time parameters arrive, before rendering, so a forced type overrides any
        /// type the user picked whenever the parent passes parameters again.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (IncomingVariableMetaOnly)
            {
                if (Parameter != null)
                {
                    Parameter.ParameterType = PelvevanParameterType.IncomingVariables;
                }
            }
            // Unlike the check above, this path assumes Parameter is non-null.
            if (IsOleDBTypeOnly)
            {
                Parameter.ParameterType = PelvevanParameterType.IncomingVariables;
            }
        }

        /// <summary>
        /// Returns true only for a DataParserAction; a null Action gives false because the type
        /// pattern fails on null.
        /// </summary>
        private bool FileCollectionCheck()
        {
            if (Action is Pelvevan.Models.Actions.DataParserAction)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Makes the same test as FileCollectionCheck; its result becomes IncludeTextFiles for the
        /// incoming-variable dropdown.
        /// </summary>
        private bool TextFileCheck()
        {
            if (Action is Pelvevan.Models.Actions.DataParserAction)
            {
                return true;
            }
            else return false;
        }
    }
}
