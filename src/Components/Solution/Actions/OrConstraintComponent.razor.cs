/*
 * Code-behind for editing one group of OR constraints with form validation. On each parameter set
 * it builds a fresh EditContext over Action, else SBE, else a new IfAction. It then attaches a
 * validation handler and a message store to that context. When validation runs, the handler adds
 * an error for every constraint whose PropertyName is blank.
 */
using Pelvevan.Blazor.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Runtime.CompilerServices;
using Microsoft.JSInterop;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    public partial class OrConstraintComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public IAction Action { get; set; } = null;
        [Parameter] public Pelvevan.Models.EditModel.CopyAction.ConstraintsEditModel Constraints { get; set; } = null;
        [Parameter] public string Title { get; set; } = null;
        [Parameter] public EventCallback OnConstraintDelete { get; set; }
        [Parameter] public Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel SBE { get; set; } = null;
        [Parameter] public Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel TargetSbe { get; set; } = null;
        [Parameter] public bool DoubleSideCompare { get; set; } = false;
        [Parameter] public List<string> DataSource { get; set; } = null;

        [Parameter] public List<Pelvevan.Models.ViewModels.PelvevanComboBoxModel> DataTypeList { get; set; }

        [Parameter] public bool HasProperty { get; set; } = true;

        private EditContext? editContext;
        private ValidationMessageStore? messageStore;

        protected override void OnParametersSet()
        {
            if (Action != null)
            {
                editContext = new EditContext(Action);
            }
            else if (SBE != null)
            {
                editContext = new EditContext(SBE);
            }
            else
            {
                editContext = new EditContext(new Pelvevan.Models.Actions.IfAction());
            }

            // For an IfAction or EventAction, the context is rebuilt over that same object,
            // replacing the one made above.
            if (Action is Pelvevan.Models.Actions.IfAction ifAction)
            {
                editContext = new EditContext(ifAction);
            }
            else if (Action is Pelvevan.Models.Actions.EventAction eventAction)
            {
                editContext = new EditContext(eventAction);
            }

            // A new context is created on every parameter set, so the handler is attached only to
            // the newest context and older ones are simply dropped.
            editContext.OnValidationRequested += HandleValidationRequested;

            messageStore = new(editContext);
        }

        public void Submit(EditContext context)
        {
            // Old messages are cleared first so that a field the user has since filled in stops
            // showing its error; Validate then raises OnValidationRequested, which runs
            // HandleValidationRequested.
            messageStore?.Clear();

            context.Validate();
        }

        private void HandleValidationRequested(object? sender, ValidationRequestedEventArgs args)
        {
            // Constraints must be non-null when validation runs, or the loop throws.
            foreach (var con in Constraints.Constraint)
            {
                if (string.IsNullOrWhiteSpace(con.PropertyName))
                {
                    // The lambda ties the message to that constraint's PropertyName field. For
                    // example, with three constraints of which one is blank, exactly one message
                    // is recorded, and it is on that one.
                    messageStore?.Add(() => con.PropertyName, "Field cannot be empty!");
                }
            }
        }
    }
}
