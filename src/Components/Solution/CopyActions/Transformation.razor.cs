/*
 * Renders an editable table of the transformations that belong to a cascaded copy action. Each
 * transformation gets one row of inputs and a validation row, and the table has add and delete
 * buttons. OnInitialized makes sure the Transformations container and its collection exist and
 * fills a static list of user-input options. OnParametersSetAsync, through UpdateBEList, finds the
 * source and target business entities by name in the cascaded entity list, and those two entities
 * feed the property drop-downs of every row. Edits are written straight into each Transformation
 * object, so the copy action holds the edited data and the component only caches the resolved
 * entities.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.CopyAction;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.ObjectModel;
using System.Linq;
using Pelvevan.Models.ViewModels;
using Blazored.Toast;
using Pelvevan.Models.EditModel.BusinessEntity;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using System.Linq.Expressions;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.DropDowns;
using Pelvevan.Services;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;

namespace Pelvevan.Blazor.Editor.Components.Solution.CopyActions
{
    public class TransformationComponent : PelvevanSolutionComponentBase
    {
        #region - Cascading Parameters -

        /// <summary>
        /// The Transformations collection of this object is both what the table renders and what
        /// every edit and delete changes, so the component that cascades it sees all changes
        /// directly.
        /// </summary>
        [CascadingParameter(Name = "CopyAction")]
        public CopyActionEditModel CopyAction { get; set; }


        /// <summary>
        /// UpdateBEList searches this list by Name. If several entities share a name, the first one
        /// wins. The list is used without a null check, so it must be supplied whenever
        /// CopyAction.Source or CopyAction.Target is non-empty.
        /// </summary>
        [CascadingParameter(Name = "BeList")]
        public List<BusinessEntityEditModel> BeList { get; set; }

        #endregion - Cascading Parameters -

        #region - Injected Property -

        [Inject]
        private IEditorService ES { get; set; } = null;

        #endregion - Injected Property -

        /// <summary>
        /// Entity whose Name equals CopyAction.Source, used to fill the Property Name drop-down. It
        /// stays null until Source is set, and it keeps its old value if Source later becomes
        /// empty, because UpdateBEList only assigns it for a non-empty name.
        /// </summary>
        private BusinessEntityEditModel sourceBeem;
        /// <summary>
        /// Entity whose Name equals CopyAction.Target, used to fill the Target Property drop-down.
        /// It follows the same null and keep-last-value rules as sourceBeem.
        /// </summary>
        private BusinessEntityEditModel targetBeem;
        private List<BusinessEntityEditModel> beList;

        /// <summary>
        /// The render tree is written by hand, and each source position keeps a fixed sequence
        /// number. Inside the loop, every row reuses the same numbers and no key is set, so Blazor
        /// matches rows by their order in the collection.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");

            // Header
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.AddMarkupContent(4, "\n        Transformation ");
            builder.OpenElement(5, "span");
            builder.OpenElement(6, "button");
            builder.AddAttribute(7, "class", "btn btn-sm");
            builder.AddAttribute(8, "type", "button");
            // This header button, the one in the last header cell and the one in the footer all
            // call AddNew.
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
            builder.AddAttribute(10, "title", "Add new transformation");
            builder.AddMarkupContent(11, "<i class=\"fas fa-plus text-success\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Body
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "card-body");
            builder.OpenElement(15, "table");
            builder.AddAttribute(16, "class", "table table-sm table-valign-center");
            builder.AddAttribute(17, "style", "table-layout:fixed");

            builder.OpenElement(18, "thead");
            builder.OpenElement(19, "tr");
            builder.AddMarkupContent(20, "<th width=\"18%\" class=\"th-sm\">Property Name</th>");
            builder.AddMarkupContent(21, "<th width=\"16%\" class=\"th-sm\">Property Value</th>");
            builder.AddMarkupContent(22, "<th width=\"18%\" class=\"th-sm\">Target Property</th>");
            builder.AddMarkupContent(23, "<th width=\"16%\" class=\"th-sm\">User Input</th>");
            builder.AddMarkupContent(24, "<th width=\"16%\" class=\"th-sm\">Return Property</th>");
            builder.AddMarkupContent(25, "<th width=\"12%\" class=\"th-sm\">Check Value</th>");
            builder.OpenElement(26, "th");
            builder.AddAttribute(27, "width", "4%");
            builder.AddAttribute(28, "class", "th-sm");
            builder.OpenElement(29, "button");
            builder.AddAttribute(30, "class", "btn btn-sm");
            builder.AddAttribute(31, "type", "button");
            builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
            builder.OpenElement(33, "i");
            builder.AddAttribute(34, "class", "fas fa-plus text-success");
            builder.AddAttribute(35, "title", "Add new transformation");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(37, "tbody");
            // Rows are only emitted when the copy action, its container and at least one
            // transformation exist. With an empty collection the tbody is empty, but the header
            // and footer buttons still let the user add a row.
            if (CopyAction != null && CopyAction.Transformations != null && CopyAction.Transformations.Transformation.Count() > 0)
            {
                foreach (var trans in CopyAction.Transformations.Transformation)
                {
                    builder.OpenElement(38, "tr");

                    // Property Name
                    builder.OpenElement(39, "td");
                    builder.AddAttribute(40, "width", "18%");
                    builder.OpenComponent<BusinessEntityPropertyDropDown>(41);
                    builder.AddComponentParameter(42, "CssClass", "compact adadadad");
                    builder.AddComponentParameter(43, "BusinessEntity", sourceBeem);
                    // Calling StateHasChanged after a drop-down pick re-renders this component, so
                    // the validation row below is re-evaluated against the new PropertyName.
                    builder.AddComponentParameter(44, "ValueHasChanged", EventCallback.Factory.Create<PelvevanComboBoxModel>(this, StateHasChanged));
                    builder.AddComponentParameter(45, "Value", trans.PropertyName);
                    // A plain Action delegate, unlike an EventCallback, does not re-render this
                    // component by itself. The render after a pick comes from the StateHasChanged
                    // wired to ValueHasChanged.
                    builder.AddComponentParameter(46, "ValueChanged", (Action<string>)(value => trans.PropertyName = value));
                    builder.CloseComponent();
                    builder.CloseElement();

                    // Property Value
                    builder.OpenElement(48, "td");
                    builder.AddAttribute(49, "width", "16%");
                    builder.OpenComponent<SfTextBox>(50);
                    builder.AddComponentParameter(51, "CssClass", "compact");
                    builder.AddComponentParameter(52, "Value", trans.PropertyValue);
                    builder.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<string>(this, value => trans.PropertyValue = value));
                    // ValueExpression tells the input which model field it edits, which is how
                    // form validation ties its messages to trans.PropertyValue.
                    builder.AddComponentParameter(54, "ValueExpression", (Expression<Func<string>>)(() => trans.PropertyValue));
                    builder.CloseComponent();
                    builder.CloseElement();

                    // Target Property
                    builder.OpenElement(56, "td");
                    builder.AddAttribute(57, "width", "18%");
                    builder.OpenComponent<BusinessEntityPropertyDropDown>(58);
                    builder.AddComponentParameter(59, "CssClass", "compact");
                    builder.AddComponentParameter(60, "BusinessEntity", targetBeem);
                    builder.AddComponentParameter(61, "ValueHasChanged", EventCallback.Factory.Create<PelvevanComboBoxModel>(this, StateHasChanged));
                    builder.AddComponentParameter(62, "Value", trans.TargetProperty);
                    builder.AddComponentParameter(63, "ValueChanged", (Action<string>)(value => trans.TargetProperty = value));
                    builder.CloseComponent();
                    builder.CloseElement();

                    // User Input
                    builder.OpenElement(65, "td");
                    builder.AddAttribute(66, "width", "16%");
                    builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(67);
                    builder.AddComponentParameter(68, "CssClass", "compact");
                    // The data source is the static userInputList, so every row and every instance
                    // of this component shares the same four options.
                    builder.AddComponentParameter(69, "DataSource", (IEnumerable<PelvevanComboBoxModel>)userInputList);
                    builder.AddComponentParameter(70, "Value", trans.UserInput);
                    builder.AddComponentParameter(71, "ValueChanged", EventCallback.Factory.Create<string>(this, value => trans.UserInput = value));
                    builder.AddComponentParameter(72, "ValueExpression", (Expression<Func<string>>)(() => trans.UserInput));
                    builder.AddAttribute(73, "ChildContent", (RenderFragment)(childBuilder =>
                    {
                        childBuilder.OpenComponent<DropDownListTemplates<PelvevanComboBoxModel>>(74);
                        // Each option shows its Text with a tooltip from GetUserInputTitle. A null
                        // item renders nothing.
                        childBuilder.AddAttribute(75, "ItemTemplate", (RenderFragment<PelvevanComboBoxModel>)(context => itemBuilder =>
                        {
                            if (context != null)
                            {
                                itemBuilder.OpenElement(76, "div");
                                itemBuilder.AddAttribute(77, "class");
                                itemBuilder.AddAttribute(78, "title", GetUserInputTitle(context));
                                itemBuilder.OpenElement(79, "span");
                                itemBuilder.AddAttribute(80, "class");
                                itemBuilder.AddContent(81, context.Text);
                                itemBuilder.CloseElement();
                                itemBuilder.CloseElement();
                            }
                        }));
                        childBuilder.CloseComponent();
                        childBuilder.OpenComponent<DropDownListFieldSettings>(83);
                        // Maps the Value and Text properties of PelvevanComboBoxModel. As a
                        // result, trans.UserInput stores the lowercase value, for example
                        // "required", while the list shows "Required".
                        childBuilder.AddComponentParameter(84, "Value", "Value");
                        childBuilder.AddComponentParameter(85, "Text", "Text");
                        childBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();

                    // Return Property
                    builder.OpenElement(87, "td");
                    builder.AddAttribute(88, "width", "16%");
                    builder.OpenComponent<SfTextBox>(89);
                    builder.AddComponentParameter(90, "CssClass", "compact");
                    builder.AddComponentParameter(91, "Value", trans.ReturnProperty);
                    builder.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<string>(this, value => trans.ReturnProperty = value));
                    builder.AddComponentParameter(93, "ValueExpression", (Expression<Func<string>>)(() => trans.ReturnProperty));
                    builder.CloseComponent();
                    builder.CloseElement();

                    // Check Value
                    builder.OpenElement(95, "td");
                    builder.AddAttribute(96, "width", "12%");
                    builder.OpenComponent<SfCheckBox<bool>>(97);
                    builder.AddComponentParameter(98, "Checked", trans.CheckValue);
                    builder.AddComponentParameter(99, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => trans.CheckValue = value));
                    builder.AddComponentParameter(100, "CheckedExpression", (Expression<Func<bool>>)(() => trans.CheckValue));
                    builder.CloseComponent();
                    builder.CloseElement();

                    // Delete
                    builder.OpenElement(102, "td");
                    builder.AddAttribute(103, "width", "4%");
                    builder.OpenElement(104, "button");
                    builder.AddAttribute(105, "type", "button");
                    builder.AddAttribute(106, "class", "btn btn-sm");
                    builder.AddAttribute(107, "title", "Delete this transformation");
                    // The lambda captures the foreach variable. Since C# 5 that variable is new on
                    // each iteration, so every delete button removes its own transformation.
                    builder.AddAttribute(108, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(trans)));
                    builder.AddMarkupContent(109, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();

                    // Validation row
                    builder.OpenElement(110, "tr");
                    // The validation row is visible when either property name is empty and hidden
                    // with d-none otherwise. For example, PropertyName "Id" with TargetProperty ""
                    // shows the row, and only the target cell holds a message.
                    builder.AddAttribute(111, "class", string.IsNullOrEmpty(trans.PropertyName) || string.IsNullOrEmpty(trans.TargetProperty) ? "" : "d-none");
                    builder.OpenElement(112, "td");
                    builder.AddAttribute(113, "class", "text-nowrap");
                    builder.AddAttribute(114, "width", "18%");
                    builder.AddAttribute(115, "style", "border-color: white !important;");
                    // A ValidationMessage is only emitted for an empty field. It reads messages
                    // from an EditContext, so this component must sit inside a form that cascades
                    // one.
                    if (string.IsNullOrEmpty(trans.PropertyName))
                    {
                        builder.OpenComponent<ValidationMessage<string>>(116);
                        builder.AddComponentParameter(117, "For", (Expression<Func<string>>)(() => trans.PropertyName));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    // Empty filler cells repeat the header widths (18, 16, 18, 16, 16, 12 and 4
                    // percent, which add up to 100) so the messages line up under their columns.
                    builder.AddMarkupContent(118, "<td width=\"16%\" style=\"border-color: white !important;\"></td>");
                    builder.OpenElement(119, "td");
                    builder.AddAttribute(120, "class", "text-nowrap");
                    builder.AddAttribute(121, "style", "border-color: white !important;");
                    builder.AddAttribute(122, "width", "18%");
                    if (string.IsNullOrEmpty(trans.TargetProperty))
                    {
                        builder.OpenComponent<ValidationMessage<string>>(123);
                        builder.AddComponentParameter(124, "For", (Expression<Func<string>>)(() => trans.TargetProperty));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    // These four fillers cover the User Input, Return Property, Check Value and
                    // delete columns.
                    builder.AddMarkupContent(125,
                        "<td width=\"16%\" style=\"border-color: white !important;\"></td>" +
                        "<td width=\"16%\" style=\"border-color: white !important;\"></td>" +
                        "<td width=\"12%\" style=\"border-color: white !important;\"></td>" +
                        "<td width=\"4%\" style=\"border-color: white !important;\"></td>");
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(127, "tfoot");
            builder.OpenElement(128, "tr");
            // Six empty cells push the footer add button under the seventh column, the same column
            // as the delete buttons.
            builder.AddMarkupContent(129, "<td></td><td></td><td></td><td></td><td></td><td></td>");
            builder.OpenElement(130, "td");
            builder.OpenElement(131, "button");
            builder.AddAttribute(132, "class", "btn btn-sm");
            builder.AddAttribute(133, "type", "button");
            builder.AddAttribute(134, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
            builder.AddAttribute(135, "title", "Add new transformation");
            builder.AddMarkupContent(136, "<i class=\"fas fa-plus text-success\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs once before the first OnParametersSetAsync. It makes sure the collection exists
        /// before the first render and before any Remove call. CopyAction is dereferenced without a
        /// null check, so it must already be cascaded at this point.
        /// </summary>
        protected override void OnInitialized()
        {
            if (CopyAction.Transformations == null) 
                CopyAction.Transformations = new Transformations();
            if (CopyAction.Transformations.Transformation == null) 
                CopyAction.Transformations.Transformation = new ObservableCollection<Transformation>();

            // UserInput DropDowns
            if (userInputList == null)
            {
                // The option values are the keys that GetUserInputTitle switches on. Only the
                // first instance fills the list, and later instances reuse it.
                userInputList = new List<PelvevanComboBoxModel>()
                {
                    new PelvevanComboBoxModel("Required","required"),
                    new PelvevanComboBoxModel("Optional","optional"),
                    new PelvevanComboBoxModel("Prohibited","prohibited"),
                    new PelvevanComboBoxModel("Suppress","suppress"),
                };
            }
        }
        /// <summary>
        /// Because the field is static, one list is shared by all instances in the process, and
        /// OnInitialized only creates it while it is still null.
        /// </summary>
        private static List<PelvevanComboBoxModel> userInputList;
        /// <summary>
        /// Runs after initialization and again whenever cascaded values change, so the source and
        /// target entities are looked up again after CopyAction.Source or CopyAction.Target
        /// changes.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await UpdateBEList();
        }

        /// <summary>
        /// If either entity is still unresolved, for example because Source was chosen after the
        /// last parameter update, AddNew tries the lookup again. It then rebuilds the container if
        /// it is missing and appends an empty Transformation. The new row has empty names, so its
        /// validation row shows at once.
        /// </summary>
        private async Task AddNew()
        {
            if (sourceBeem == null || targetBeem == null)
            { 
                await UpdateBEList(); 
            }

            if (CopyAction.Transformations == null) 
                CopyAction.Transformations = new Transformations();
            if (CopyAction.Transformations.Transformation == null) 
                CopyAction.Transformations.Transformation = new ObservableCollection<Transformation>();

            CopyAction.Transformations.Transformation.Add(new Transformation());
        }

        /// <summary>
        /// Removes the first element of the collection that equals trans. Deleting a row whose
        /// object is not in the collection changes nothing.
        /// </summary>
        private void Remove(Transformation trans)
        {
            CopyAction.Transformations.Transformation.Remove(trans);
        }

        /// <summary>
        /// Each lookup is followed by InvokeAsync(StateHasChanged), so this method can request a
        /// re-render even when called from outside the component's render context. That means up to
        /// two render requests per call. A name with no match sets the entity to null, which leaves
        /// the matching drop-down without an entity.
        /// </summary>
        public async Task UpdateBEList()
        {
            if (CopyAction != null)
            { 
                if (!string.IsNullOrEmpty(CopyAction.Source))
                {
                    sourceBeem = BeList.FirstOrDefault(x => x.Name == CopyAction.Source);
                    await InvokeAsync(StateHasChanged);
                }

                if (!string.IsNullOrEmpty(CopyAction.Target))
                {
                    targetBeem = BeList.FirstOrDefault(x => x.Name == CopyAction.Target);
                    await InvokeAsync(StateHasChanged);
                }
            }
        }

        /// <summary>
        /// Maps an option value to its tooltip text. An unrecognised value falls through the switch
        /// and returns an empty string, which gives that item an empty title.
        /// </summary>
        private string GetUserInputTitle(PelvevanComboBoxModel model)
        {
            string toollTip = "";
            switch (model.Value)
            {
                case "required":
                    toollTip = "Required: If no source property or value is supplied, manual input is required";
                    break;
                case "optional":
                    toollTip = "Optional: If no source property or value is supplied, manual input is optional";
                    break;
                case "prohibited":
                    toollTip = "Prohibited: Default value is shown but as read-only";
                    break;
                case "suppress":
                    toollTip = "Suppress: Field is not shown";
                    break;
            }
            return toollTip;
        }
    }
}
