/*
 * Code-behind for a dropdown that offers every ActionVariableTypes name and binds the chosen value
 * two ways through Value and ValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    public partial class VariableTypeSelectionDropdownComponent : PelvevanSolutionComponentBase
    {
        private List<string> dataTypeList;
        private ActionVariableTypes? _value;

        [Parameter] public EventCallback<ActionVariableTypes?> ValueChanged { get; set; }
        [Parameter]
        public ActionVariableTypes? Value
        {
            get => _value;
            set
            {
                // ValueChanged is raised only when the value actually changes, before the field is
                // updated, and its task is not awaited.
                if (_value != value)
                {
                    ValueChanged.InvokeAsync(value);
                    _value = value;
                }
            }
        }

        [Parameter] public bool Enable { get; set; }

        protected override void OnParametersSet()
        {
            // The list is rebuilt on every parameter set and holds the names in the enum's
            // declaration order.
            dataTypeList = Enum.GetNames(typeof(ActionVariableTypes)).ToList();
        }
    }
}
