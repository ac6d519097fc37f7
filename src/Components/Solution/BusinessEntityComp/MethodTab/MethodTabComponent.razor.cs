/*
 * Renders a business entity's method list next to a detail panel for the selected method, and
 * handles adding, selecting and deleting methods. OnParametersSet runs before each render, so it
 * can guarantee the method collection exists and can restore the selection from the Uri parameter.
 * The selection lives in bseMethod, which the render, select, delete and parameter code all read
 * or write. Selecting a row rewrites the app URI through IAppUriUpdate. Adding or deleting a
 * method raises a method-updated notification through IEditorAppState.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.MethodTab.Modals;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.BusinessEntity;
using System.Collections.ObjectModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.MethodTab
{
    public class MethodTabComponent : PelvevanSolutionComponentBase
    {
        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; } = null!;

        [Inject]
        private IAppUriUpdate uriUpdate { get; set; } = null!;

        [Inject]
        private IEditorAppState appState { get; set; } = null!;

        [CascadingParameter(Name = "BusinessEntity")]
        public BusinessEntityEditModel BusinessEntity { get; set; } = null!;

        [Parameter]
        public string? Uri { get; set; }

        /// <summary>
        /// The currently selected method, or null when the detail panel should show its
        /// placeholder.
        /// </summary>
        private Method? bseMethod;

        /// <summary>
        /// Recomputed from the entity's Level on every parameter set. When true, every row gets an
        /// inert delete button instead of a working one.
        /// </summary>
        private bool disableMethodDeleteButton = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2");

            // Add method modal
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "p-2");
            // The add modal is created with NewMethod true. It hands the method it builds back to
            // AddMethod, which decides whether it is accepted.
            builder.OpenComponent<MethodModalComponent>(4);
            builder.AddComponentParameter(5, "NewMethod", true);
            builder.AddComponentParameter(6, "OnUpdateOrAdd", EventCallback.Factory.Create<Method>(this, AddMethod));
            builder.AddComponentParameter(7, "BusinessEntity", BusinessEntity);
            builder.CloseComponent();
            builder.CloseElement();

            // OnParametersSet replaces null Methods and Method values before rendering, so this
            // branch is normally taken.
            if (BusinessEntity.Methods != null && BusinessEntity.Methods.Method != null)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "row m-0");

                // Method list
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "col-2 p-0 overflow-auto");
                builder.OpenElement(12, "table");
                builder.AddAttribute(13, "class", "table table-sm table-hover table-valign-center custom-hoverable-table");
                builder.AddMarkupContent(14, "<thead><tr><th>Method Name</th>\n                            <th>Usage</th>\n                            <th>Actions</th></tr></thead>\n                    ");
                builder.OpenElement(15, "tbody");

                // Sequence numbers 16 to 33 repeat on each iteration. They identify source
                // positions, not rows, which is why they stay constant inside the loop.
                foreach (var method in BusinessEntity.Methods.Method)
                {
                    builder.OpenElement(16, "tr");
                    // A C# foreach gives each iteration its own variable, so each row's closure
                    // selects its own method rather than the last one.
                    builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectMethod(method)));
                    // The row is marked active when it holds the same method as bseMethod,
                    // compared with ==.
                    builder.AddAttribute(18, "class", bseMethod == method ? "active" : "");

                    builder.OpenElement(19, "td");
                    builder.AddContent(20, method.Name);
                    builder.CloseElement();
                    builder.AddMarkupContent(21, "\n                                ");
                    builder.AddMarkupContent(22, "<td>?</td>\n                                ");

                    builder.OpenElement(23, "td");
                    if (disableMethodDeleteButton)
                    {
                        // This button has no click handler. Stopping propagation still keeps a
                        // click on it from reaching the row's select handler.
                        builder.OpenElement(24, "button");
                        builder.AddAttribute(25, "class", "btn btn-sm disabled-button");
                        builder.AddAttribute(26, "title", method.Name + " is not removeable because it is System Business Entity Method");
                        builder.AddEventStopPropagationAttribute(27, "onclick", true);
                        builder.AddMarkupContent(28, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(29, "button");
                        builder.AddAttribute(30, "class", "btn btn-sm text-danger");
                        // Without stopping propagation, clicking delete would also bubble to the
                        // row and select the method being deleted.
                        builder.AddEventStopPropagationAttribute(31, "onclick", true);
                        builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteMethod(method)));
                        builder.AddMarkupContent(33, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                        builder.CloseElement();
                    }
                    builder.CloseElement();

                    builder.CloseElement();
                }

                // An empty collection still renders the table, with a single placeholder row so it
                // is never blank.
                if (BusinessEntity.Methods.Method.Count == 0)
                {
                    builder.AddMarkupContent(34, "<tr><td>No Method</td>\n                                <td></td>\n                                <td></td></tr>");
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(35, "\n            ");

                // Selected method details
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "col");

                // The three detail components all receive the same Method instance, so edits made
                // in one are seen by the others.
                if (bseMethod != null)
                {
                    builder.OpenElement(38, "div");
                    builder.AddAttribute(39, "class", "row m-0");
                    builder.OpenComponent<MethodAttributesComponent>(40);
                    builder.AddComponentParameter(41, "Method", bseMethod);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.AddMarkupContent(42, "\n                        ");

                    builder.OpenElement(43, "div");
                    builder.AddAttribute(44, "class", "row m-0 mt-2");

                    builder.OpenElement(45, "div");
                    builder.AddAttribute(46, "class", "col-6 p-0");
                    builder.OpenComponent<MethodPreValidationComponent>(47);
                    builder.AddComponentParameter(48, "Method", bseMethod);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.AddMarkupContent(49, "\n                            ");

                    builder.OpenElement(50, "div");
                    builder.AddAttribute(51, "class", "col-6 p-0 pl-1");
                    builder.OpenComponent<MethodParametersComponent>(52);
                    builder.AddComponentParameter(53, "Method", bseMethod);
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.CloseElement();
                }

                if (bseMethod == null)
                {
                    builder.AddMarkupContent(54, "<div class=\"jumbotron jumbotron-fluid\"><div class=\"container\"><h1 class=\"display-4\">No Method!</h1>\n                            <p class=\"lead\">Please select or add a new method.</p></div></div>");
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            BusinessEntity.Methods ??= new Methods();

            BusinessEntity.Methods.Method ??= new ObservableCollection<Method>();

            if (!string.IsNullOrEmpty(Uri) && Uri.Contains("Methods"))
            {
                // The segment count decides whether a method name is present at all. Example: a
                // Uri that splits on "/" into seven pieces yields its seventh piece, index 6, as
                // the method name.
                var urlSplitCount = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;

                if (urlSplitCount > 6)
                {
                    // Get Method Name
                    var methodName = Uri.Split("/")[6];

                    // A name with no match sets the selection to null. A Uri without "Methods"
                    // leaves the previous selection untouched, because this branch is skipped.
                    bseMethod = BusinessEntity.Methods.Method.FirstOrDefault(x => x.Name == methodName);

                    StateHasChanged();
                }
            }

            // This flag follows the current entity's level, so only a "System" entity disables
            // delete.
            disableMethodDeleteButton = BusinessEntity.Level == "System";
        }

        private void SelectMethod(Method method)
        {
            bseMethod = method;
            // The new URI path ends in the segments "Methods" and the method name. OnParametersSet
            // reads that name back at index 6 when the Uri parameter arrives.
            var uriInfo = new UriInfo(pushToStack: false, stateHasChanged: false, UriInfo.UriEntityType.BusinessEntities, BusinessEntity.Name, ["Methods", method.Name]);
            uriUpdate.InvokeBSEUriUpdate(uriInfo);
        }

        private void AddMethod(Method method)
        {
            // Names are compared with ==, so the match is exact and case-sensitive. Methods is
            // non-null here because OnParametersSet has already replaced a null value.
            if (BusinessEntity.Methods!.Method.Any(x => x.Name == method.Name))
            {
                // A duplicate name leaves the collection unchanged and only shows an error
                // notification.
                appState.InvokeErrorNotification("Another method with this name exists! Please choose another name!");
            }
            else
            {
                // Adding to the ObservableCollection raises its change events before the app-state
                // notification goes out.
                BusinessEntity.Methods!.Method.Add(method);
                appState.InvokeBSEMethodUpdated();
            }
        }

        private async Task DeleteMethod(Method method)
        {
            // Nothing is removed until the JavaScript confirmation returns true. A cancelled
            // prompt leaves the collection and the selection as they were.
            var res = await jsHandler.Confirm("This change is irreversible, do you want to continue?");

            if (res)
            {
                BusinessEntity.Methods!.Method.Remove(method);
                appState.InvokeBSEMethodUpdated();

                // Clearing the selection keeps the detail panel from showing a method that is no
                // longer in the list. After the awaited handler finishes, the component re-renders
                // with the placeholder.
                if (bseMethod == method)
                {
                    bseMethod = null;
                }
            }
        }
    }
}
