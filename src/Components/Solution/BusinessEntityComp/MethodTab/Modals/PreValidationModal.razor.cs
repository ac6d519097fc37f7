/*
 * A Blazor component that renders an add button or edit and delete buttons for one Validation and,
 * while a Validation is set, a modal Syncfusion dialog for editing its name, button state, error
 * message and parameter list. The buttons set IsVisible to show the dialog. Saving or confirmed
 * deletion hides it and hands the Validation to the parent through OnAddOrUpdate or OnDelete.
 * Parameters are added, edited and removed through nested ParameterModalComponent instances whose
 * callbacks change Validation.Parameters.Parameter in place. The render tree is built by hand with
 * fixed sequence numbers, so each branch and each fragment uses its own number range.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Identity;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Editor.Components.Solution.Buildings.DynamicMenu;
using Pelvevan.BusinessControllers;
using Pelvevan.Extensions;
using Pelvevan.Models;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Collections.ObjectModel;


namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.MethodTab.Modals
{
    /// <summary>
    /// Modal editor for a single method-level Validation, driven by the cascading BusinessEntity
    /// and Method and by the Validation parameter it edits.
    /// </summary>
    public class PreValidationModalComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// To handle to check whethere this modal is for adding new or updating a 
        /// existing validation (since this is the same method and it behaves a little 
        /// different depending on how its used)
        /// </summary>
        [Parameter]
        public bool NewValidation { get; set; } = false;
        /// <summary>
        /// Not a parameter; it is local dialog state fed into the SfDialog Visible parameter. It is
        /// set true by EditValidation and AddNewValidation, and false by save, confirmed delete,
        /// close and overlay click.
        /// </summary>
        public bool IsVisible { get; set; } = false;

        /// <summary>
        /// To get the current businessEntity object as a cascading parameter from 
        /// BusinessEntityComp component.
        /// </summary>
        [CascadingParameter(Name = "BusinessEntity")]
        public BusinessEntityEditModel BusinessEntity { get; set; }

        /// <summary>
        /// To get the current Method object as a cascading parameter from 
        /// MethodTab component.
        /// </summary>
        [CascadingParameter(Name = "Method")]
        public Method Method { get; set; }

        /// <summary>
        /// Raised by both the Add and the Update button with the edited Validation, after the
        /// dialog is hidden; the parent decides whether to insert or replace.
        /// </summary>
        [Parameter]
        public EventCallback<Validation> OnAddOrUpdate { get; set; }

        /// <summary>
        /// Raised only after the user accepts the confirmation prompt in DeleteValidation.
        /// </summary>
        [Parameter]
        public EventCallback<Validation> OnDelete { get; set; }

        /// <summary>
        /// The instance being edited; the dialog's input bindings write straight into its
        /// properties, so edits land on this object as they are typed, before Add or Update is
        /// pressed.
        /// </summary>
        [Parameter]
        public Validation Validation { get; set; }

        /// <summary>
        /// Used only for the confirmation prompt before a delete.
        /// </summary>
        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; } = null;
        /// <summary>
        /// Runs each time the parent supplies parameters and replaces null pieces with empty
        /// objects, so the dialog content can read Validation.Parameters.Parameter without null
        /// checks. For example, a parent passing a null Validation gets a fresh Validation whose
        /// parameter collection is empty.
        /// </summary>
        protected override void OnParametersSet()
        {
                Validation ??= new Validation();
                Validation.Parameters ??= new Parameters();
                Validation.Parameters.Parameter ??= new ObservableCollection<Parameter>();
               
        }
        /// <summary>
        /// Order matters: the dialog is hidden first, then the parent is notified, then a rerender
        /// picks up the closed state. Method is cleared only on this component's local reference.
        /// </summary>
        private async Task OnAddOrUpdateValidation()
        {
            {
                IsVisible = false;
                await OnAddOrUpdate.InvokeAsync(Validation);
                await InvokeAsync(StateHasChanged);
                Method = null;
            }
        }

        private async Task DeleteValidation()
        {
            
            // Confirm resolves to the user's answer; a false result leaves the Validation, the
            // dialog and the parent untouched.
            var del = await jsHandler.Confirm("This change is irreversible, do you want to continue?");
            if (del)
            {
                IsVisible = false;
                Method = null;
                await OnDelete.InvokeAsync(Validation);
                await InvokeAsync(StateHasChanged);
               
            }
        }

        /// <summary>
        /// Bound to the dialog's OnClose event. For a new validation the draft is dropped by
        /// nulling Validation, which also stops the dialog from rendering until AddNewValidation
        /// creates a new one. An existing validation keeps its instance, and with it any edits
        /// already typed.
        /// </summary>
        private void OnModalClose()
        {
            IsVisible = false;
            if (NewValidation)
            {
                this.Validation = null;
            }
            StateHasChanged();
        }
        /// <summary>
        /// Only shows the dialog; the existing Validation is edited as it stands.
        /// </summary>
        private void EditValidation()
        {
            IsVisible = true;
            StateHasChanged();
        }
        /// <summary>
        /// An existing draft is reused. An overlay click only hides the dialog without nulling
        /// Validation, so reopening after that keeps the earlier input.
        /// </summary>
        private void AddNewValidation()
        {
            if (this.Validation == null)
            {
                this.Validation = new();
            }
            IsVisible = true;
            StateHasChanged();
        }
        #region Method Level Parameter Handlers
        /// <summary>
        /// Callback for the header ParameterModalComponent that is rendered with NewParameter true;
        /// it appends the received parameter to the validation's collection and rerenders.
        /// </summary>
        async Task AddParameter(Parameter parameter)
        {
            {
                Validation.Parameters.Parameter.Add(parameter);
               
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// The Contains check makes a parameter that is not in the collection a no-op for the list.
        /// A rerender still follows in every case.
        /// </summary>
        async Task Delete(Parameter parameter)
        {
            if (Validation.Parameters.Parameter.Contains(parameter))
            {
                Validation.Parameters.Parameter.Remove(parameter);
            }
            await InvokeAsync(StateHasChanged);
        }
        #endregion

        #region Rendering
        /// <summary>
        /// The two button branches use separate sequence ranges (0 to 4 for add, 5 to 14 for edit
        /// and delete), so the diff treats them as different content when NewValidation changes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (NewValidation)
            {
                builder.OpenElement(0, "button");
                builder.AddAttribute(1, "type", "button");
                builder.AddAttribute(2, "class", "btn btn-sm text-success");
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewValidation));
                builder.AddMarkupContent(4, "<i class=\"fa fa-plus\"></i>");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(5, "button");
                builder.AddAttribute(6, "type", "button");
                builder.AddAttribute(7, "class", "btn btn-sm text-primary");
                builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditValidation));
                builder.AddMarkupContent(9, "<i class=\"fa fa-edit text-primary\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(10, "\n    ");
                builder.OpenElement(11, "button");
                builder.AddAttribute(12, "class", "btn btn-sm text-danger");
                builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteValidation));
                builder.AddMarkupContent(14, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                builder.CloseElement();
            }

            // The dialog exists only while a Validation is set; a nulled draft removes it from the
            // tree entirely.
            if (Validation != null)
            {
                builder.OpenComponent<SfDialog>(15);
                builder.AddComponentParameter(16, "AllowDragging", true);
                builder.AddComponentParameter(17, "IsModal", true);
                builder.AddComponentParameter(18, "ShowCloseIcon", true);
                builder.AddComponentParameter(19, "Width", "50%");
                builder.AddComponentParameter(20, "Visible", IsVisible);
                // Keeps IsVisible in step when the dialog changes its own visibility, for example
                // through the close icon. Without it the next render would push the stale value
                // back.
                builder.AddComponentParameter(21, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
                // The dialog body is split into RenderDialog, RenderDialogHeader and
                // RenderDialogContent fragments, each with its own slice of sequence numbers.
                builder.AddAttribute(22, "ChildContent", new RenderFragment(RenderDialog));
                builder.CloseComponent();
            }
        }

        private void RenderDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogEvents>(23);
            // A normal close goes through OnModalClose, so a new draft is discarded here.
            builder.AddComponentParameter(24, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, OnModalClose));
            // An overlay click only hides the dialog and keeps any draft, unlike OnClose.
            builder.AddComponentParameter(25, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => IsVisible = false));
            builder.CloseComponent();
            builder.AddMarkupContent(26, "\n        ");
            builder.OpenComponent<DialogTemplates>(27);
            builder.AddAttribute(28, "Header", new RenderFragment(RenderDialogHeader));
            // Sequence 45 comes after the header's range of 29 to 44, keeping numbers unique
            // across fragments.
            builder.AddAttribute(45, "Content", new RenderFragment(RenderDialogContent));
            builder.CloseComponent();
        }

        private void RenderDialogHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(29, "div");
            builder.OpenElement(30, "nav");
            builder.AddAttribute(31, "aria-label", "breadcrumb");
            builder.OpenElement(32, "ol");
            builder.AddAttribute(33, "class", "breadcrumb bg-white");
            builder.OpenElement(34, "li");
            builder.AddAttribute(35, "class", "breadcrumb-item");
            builder.AddContent(36, "BusinessEntity: ");
            // Reads the cascading BusinessEntity, so the header needs that cascade to be present.
            builder.AddContent(37, BusinessEntity.Name);
            builder.CloseElement();
            builder.AddMarkupContent(38, "\n");
            builder.AddMarkupContent(39, "<li class=\"breadcrumb-item\">Methods</li>\n");
            builder.AddMarkupContent(40, "<li class=\"breadcrumb-item\">Validation</li>\n");
            builder.OpenElement(41, "li");
            builder.AddAttribute(42, "class", "breadcrumb-item active");
            builder.AddAttribute(43, "aria-current", "page");
            // A validation with a null or empty name, such as a fresh draft, is labelled "New
            // Validation".
            builder.AddContent(44, string.IsNullOrEmpty(Validation.Name) ? "New Validation" : Validation.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(46, "table");
            builder.AddAttribute(47, "class", "table table-sm");
            builder.OpenElement(48, "tbody");

            builder.OpenElement(49, "tr");
            builder.AddMarkupContent(50, "<td colspan=\"5\">Name</td>\n");
            builder.OpenElement(51, "td");
            builder.AddAttribute(52, "colspan", "5");
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(53);
            // Value, ValueChanged and ValueExpression together are the expanded form of
            // @bind-Value; the lambda writes typed text straight into Validation.Name.
            builder.AddComponentParameter(54, "Value", Validation.Name);
            builder.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Validation.Name = value));
            builder.AddComponentParameter(56, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => Validation.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(57, "\n<td colspan=\"1\"></td>\n");
            builder.AddMarkupContent(58, "<td colspan=\"5\">Button State</td>\n");
            builder.OpenElement(59, "td");
            builder.AddAttribute(60, "colspan", "5");
            builder.OpenComponent<SfDropDownList<string, string>>(61);
            // Button State is limited to these two strings, and the chosen string is stored as it
            // is in Validation.ButtonState.
            builder.AddComponentParameter(62, "DataSource", (IEnumerable<string>)new List<string>() { "Hide", "Disable" });
            builder.AddComponentParameter(63, "Value", Validation.ButtonState);
            builder.AddComponentParameter(64, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Validation.ButtonState = value));
            builder.AddComponentParameter(65, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => Validation.ButtonState));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(66, "\n");

            builder.OpenElement(67, "tr");
            builder.AddMarkupContent(68, "<td colspan=\"5\">Error Message</td>\n");
            builder.OpenElement(69, "td");
            builder.AddAttribute(70, "colspan", "20");
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(71);
            // Error message input is a multiline textbox bound the same way to
            // Validation.ErrorMessage.
            builder.AddComponentParameter(72, "Multiline", true);
            builder.AddComponentParameter(73, "Placeholder", "Error message comes here");
            builder.AddComponentParameter(74, "Value", Validation.ErrorMessage);
            builder.AddComponentParameter(75, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Validation.ErrorMessage = value));
            builder.AddComponentParameter(76, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => Validation.ErrorMessage));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(77, "\n<td colspan=\"1\"></td>\n<td colspan=\"1\"></td>\n<td colspan=\"1\"></td>");
            builder.CloseElement();
            builder.AddMarkupContent(78, "\n");

            builder.OpenElement(79, "tr");
            builder.OpenElement(80, "td");
            builder.AddAttribute(81, "colspan", "25");
            // Guards the parameter card; OnParametersSet normally fills this collection, but
            // Validation can also be replaced outside a parameter pass.
            if (Validation.Parameters.Parameter != null)
            {
                builder.OpenElement(82, "div");
                builder.AddAttribute(83, "class", "card w-100");
                builder.OpenElement(84, "div");
                builder.AddAttribute(85, "class", "card-header");
                builder.AddMarkupContent(86, "\nParameter\n");
                builder.OpenComponent<ParameterModalComponent>(87);
                // The breadcrumb trail passed to the nested modal mirrors the header here plus a
                // Parameters level.
                builder.AddComponentParameter(88, "BreadCrumb", new List<string>() { "Methods", "Validation", "Parameters" });
                builder.AddComponentParameter(89, "OnAddOrUpdate", EventCallback.Factory.Create<Parameter>(this, AddParameter));
                builder.AddComponentParameter(90, "NewParameter", true);
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(91, "\n");
                builder.OpenElement(92, "div");
                builder.AddAttribute(93, "class", "card-body");
                builder.OpenElement(94, "table");
                builder.AddAttribute(95, "class", "table table-sm");
                builder.AddMarkupContent(96, "<thead><tr><th>Property Name</th>\n<th>Value</th>\n<th>Action</th></tr></thead>\n");
                builder.OpenElement(97, "tbody");
                // Each row reuses the same sequence numbers 98 to 110 and has no key, so rows are
                // matched to the previous render by position.
                foreach (var parameter in Validation.Parameters.Parameter)
                {
                    builder.OpenElement(98, "tr");
                    builder.OpenElement(99, "td");
                    builder.AddContent(100, parameter.PropertyName);
                    builder.CloseElement();
                    builder.AddMarkupContent(101, "\n");
                    builder.OpenElement(102, "td");
                    builder.AddContent(103, parameter.Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(104, "\n");
                    builder.OpenElement(105, "td");
                    builder.OpenComponent<ParameterModalComponent>(106);
                    builder.AddComponentParameter(107, "BreadCrumb", new List<string>() { "Methods", "Validation", "Parameters", parameter.PropertyName });
                    // Only rerenders; this component does not touch the collection on an update,
                    // so the row shows whatever the Parameter instance holds afterwards.
                    builder.AddComponentParameter(108, "OnAddOrUpdate", EventCallback.Factory.Create<Parameter>(this, StateHasChanged));
                    // Removal from the collection is done here by Delete, not by the nested modal.
                    builder.AddComponentParameter(109, "OnDelete", EventCallback.Factory.Create<Parameter>(this, Delete));
                    builder.AddComponentParameter(110, "Parameter", parameter);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                // Shows a single placeholder row when the collection is empty, so the table never
                // renders without a body row.
                if (Validation.Parameters.Parameter.Count == 0)
                {
                    builder.AddMarkupContent(111, "<tr><td>No Parameter</td>\n<td></td>\n<td></td></tr>");
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(112, "\n<td colspan=\"1\"></td>\n<td colspan=\"1\"></td>\n<td colspan=\"1\"></td>\n<td colspan=\"1\"></td>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(113, "\n\n");

            builder.OpenElement(114, "div");
            builder.AddAttribute(115, "class", "d-flex justify-content-end mt-2");
            // Both buttons call OnAddOrUpdateValidation and differ only in their label; the parent
            // tells add from update.
            if (!NewValidation)
            {
                builder.OpenElement(116, "button");
                builder.AddAttribute(117, "class", "btn btn-primary");
                builder.AddAttribute(118, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddOrUpdateValidation));
                builder.AddContent(119, "Update");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(120, "button");
                builder.AddAttribute(121, "class", "btn btn-primary");
                builder.AddAttribute(122, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddOrUpdateValidation));
                builder.AddContent(123, "Add");
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        #endregion


    }










}
