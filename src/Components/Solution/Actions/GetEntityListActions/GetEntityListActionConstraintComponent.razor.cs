/*
 * Wraps a constraints list for a GetEntityAction in an edit form and adds one custom rule: every
 * constraint must have a non-blank property name. OnParametersSet builds an EditContext over
 * GetEntityAction, hooks HandleValidationRequested to it and creates a ValidationMessageStore
 * bound to that context. Both objects are cascaded by the names "EditContext" and "MessageStore",
 * so nested components share the same context and store. On submit, Submit clears the store and
 * then calls Validate, which raises the validation event that fills the store again.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Models.Actions;
using Pelvevan.Models;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.EditModel;
using System.Web;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Forms;
using System.Linq.Expressions;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.GetEntityListActions
{
    public class GetEntityListActionConstraintComponent:PelvevanSolutionComponentBase
    {
        [Parameter]
        public GetEntityAction GetEntityAction { get; set; }

        [Parameter]
        public ConstraintsEditModel Constraints { get; set; }

        [Parameter]
        public string Title { get; set; }

        /// <summary>
        /// Validation context over GetEntityAction, replaced every time parameters are set so the
        /// form follows the current action; null until then.
        /// </summary>
        private EditContext? editContext;
        /// <summary>
        /// Holds the custom blank-name messages; recreated together with editContext because a
        /// store is tied to the context it was built with.
        /// </summary>
        private ValidationMessageStore? messageStore;
    /// <summary>
    /// Lays out a single full-width table cell holding the form; when Constraints is null the form
    /// still renders but contains no list.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "table");
        __builder.AddAttribute(1, "class", "table table-sm p-2 w-100 table-valign-center");
        __builder.AddAttribute(2, "style", "table-layout:fixed;max-width:1000px");
        __builder.OpenElement(3, "tbody");
        __builder.OpenElement(4, "tr");
        __builder.OpenElement(5, "td");
        __builder.AddAttribute(6, "colspan", "2");
        __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(7);
        // The form gets an existing EditContext rather than a model, so submitting uses the
        // context whose validation event is hooked in OnParametersSet.
        __builder.AddComponentParameter(8, "EditContext", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(editContext));
        __builder.AddComponentParameter(9, "OnSubmit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<EditContext>(this, Submit)));
        __builder.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<EditContext>)((context) => (__builder2) =>
        {
            __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(11);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(12, "\r\n                    ");
            __builder2.OpenComponent<CascadingValue<EditContext>>(13);
            // Children look these cascades up by name, so the strings "EditContext" and
            // "MessageStore" must match what the nested components request.
            __builder2.AddComponentParameter(14, "Name", "EditContext");
            __builder2.AddComponentParameter(15, "Value", editContext);
            __builder2.AddComponentParameter(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<CascadingValue<ValidationMessageStore>>(17);
                __builder3.AddComponentParameter(18, "Name", "MessageStore");
                __builder3.AddComponentParameter(19, "Value", messageStore);
                __builder3.AddComponentParameter(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    if (Constraints != null)
                    {
                        __builder4.OpenComponent<Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions.ConstraintsListComponent>(21);
                        __builder4.AddComponentParameter(22, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Title));
                        __builder4.AddComponentParameter(23, "Constratins", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Constraints));
                        __builder4.CloseComponent();
                    }
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        }
        /// <summary>
        /// Called by the EditContext during Validate(); each constraint with a null, empty or
        /// whitespace PropertyName gets one message keyed to that constraint's PropertyName field.
        /// For names "Id", "" and " ", two messages are added, and Validate then returns false
        /// because messages exist.
        /// </summary>
        private void HandleValidationRequested(object? sender, ValidationRequestedEventArgs args)
        {
            foreach (var con in Constraints.Constraint)
            {
                if (String.IsNullOrWhiteSpace(con.PropertyName))
                {
                    messageStore?.Add(()=>con.PropertyName,"Field cannot be empty!");
                }
            }
        }

        protected override void OnParametersSet()
        {
            // The store must be created after the context it attaches to, so these three steps
            // keep this order.
            editContext = new EditContext(GetEntityAction);
            editContext.OnValidationRequested += HandleValidationRequested;
            messageStore = new ValidationMessageStore(editContext);
        }

        public void Submit(EditContext context)
        {
            // Clearing first drops messages from an earlier submit; without it a name filled in
            // since then would still leave Validate returning false.
            messageStore?.Clear();
            var valid = context.Validate();
            if (valid)
            {
            }
        }
    }
}
