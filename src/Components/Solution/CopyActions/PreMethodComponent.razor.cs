/*
 * Renders a card where the user picks which methods of the source business entity a copy action
 * runs before it, recording them in CopyAction.PreMethods by name. The entity is resolved in
 * OnParametersSet by matching CopyAction.Source against the cascaded BeList. The render then shows
 * a method table with per-row Add or Remove buttons, a no-methods note with an optional
 * create-method modal, or a prompt to choose a source. A method created in the modal is written to
 * the entity and the solution. The shared BSEMethodUpdated event is then raised, and subscribed
 * components, this one included, redraw in response.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.MethodTab.Modals;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Services.EditorServices;
using System.Collections.ObjectModel;
using Method = Pelvevan.Models.EditModel.BusinessEntity.Method;

namespace Pelvevan.Blazor.Editor.Components.Solution.CopyActions
{
    public class PreMethodComponent : PelvevanSolutionComponentBase, IDisposable
    {
        [Inject]
        IToastService toastService { get; set; } = null;

        [Inject]
        IEditorAppState appState { get; set; } = null;

        [Inject]
        IEditorService editorService { get; set; } = null;

        [Inject]
        IBusinessEntityEditService beService { get; set; } = null;

        /// <summary>
        /// Resolved in OnParametersSet. It stays null when no entity carries the source name, and
        /// it keeps its old value if BeList is null.
        /// </summary>
        private BusinessEntityEditModel be { get; set; }

        [CascadingParameter(Name = "CopyAction")]
        public CopyActionEditModel CopyAction { get; set; }

        [CascadingParameter(Name = "BeList")]
        public List<BusinessEntityEditModel> BeList { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.AddMarkupContent(2, "<div class=\"card-header\">Pre Methods</div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-body");

            // Every level from the entity down to its method collection must be non-null and
            // non-empty for the table to appear.
            if (be != null && be.Methods != null && be.Methods.Method != null && be.Methods.Method.Count > 0)
            {
                builder.OpenElement(5, "table");
                builder.AddAttribute(6, "class", "table table-sm table-valign-center");
                builder.AddAttribute(7, "style", "table-layout:fixed");
                builder.AddMarkupContent(8, "<thead><tr><th class=\"th-sm\">Method Name</th><th class=\"th-sm\">Add/Remove</th></tr></thead>");
                builder.OpenElement(9, "tbody");

                // Rows share the same fixed sequence numbers, which lets the renderer diff them
                // from one render to the next.
                foreach (var method in be.Methods.Method)
                {
                    builder.OpenElement(10, "tr");

                    builder.OpenElement(11, "td");
                    builder.OpenElement(12, "div");
                    builder.AddAttribute(13, "class", "d-flex");
                    builder.OpenComponent<BSEMethodIndicator>(14);
                    builder.AddAttribute(15, "BSE", be);
                    builder.AddAttribute(16, "ShowSingleMethod", true);
                    builder.AddAttribute(17, "SingleMethodName", method.Name);
                    builder.CloseComponent();
                    builder.OpenElement(18, "span");
                    builder.AddAttribute(19, "class", "ml-2");
                    builder.AddContent(20, method.Name);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(21, "td");
                    // The button depends on whether PreMethods already holds an entry with exactly
                    // this name, compared case-sensitively. For example, with entity methods Load
                    // and Check and PreMethods holding Load, Load offers Remove and Check offers
                    // Add.
                    if (!CopyAction.PreMethods.Methods.Any(x => x.Name == method.Name))
                    {
                        builder.OpenElement(22, "button");
                        builder.AddAttribute(23, "type", "button");
                        builder.AddAttribute(24, "class", "btn btn-sm");
                        // Each closure holds its own row's method. The EventCallback is bound to
                        // this component, so it re-renders after the handler and the row flips
                        // state.
                        builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddMethod(method)));
                        builder.AddMarkupContent(26, " Add <i class=\"fas fa-plus text-green\"></i>");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(27, "button");
                        builder.AddAttribute(28, "type", "button");
                        builder.AddAttribute(29, "class", "btn btn-sm");
                        builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveMethod(method)));
                        builder.AddMarkupContent(31, " Remove <i class=\"fas fa-trash text-danger\"></i>");
                        builder.CloseElement();
                    }
                    builder.CloseElement();

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }
            else if (!string.IsNullOrEmpty(CopyAction.Source))
            {
                builder.OpenElement(32, "div");
                builder.AddMarkupContent(33, "This BusinessEntity doesn't have any method.");
                builder.OpenElement(34, "div");
                // The modal is offered only when Methods is null. If the container exists but its
                // list is empty, or no entity matched the source, only the message shows.
                if (be != null && be.Methods == null)
                {
                    builder.OpenElement(35, "div");
                    builder.AddAttribute(36, "title", "Add new extended method to " + be.Name + " BusinessEntity");
                    builder.OpenComponent<MethodModalComponent>(37);
                    builder.AddAttribute(38, "NewMethod", true);
                    builder.AddAttribute(39, "BusinessEntity", be);
                    builder.AddAttribute(40, "AddToBSEText", true);
                    // AddMethodsToBSE receives the method that the modal produces.
                    builder.AddAttribute(41, "OnUpdateOrAdd", EventCallback.Factory.Create<Method>(this, AddMethodsToBSE));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(42, "<div>Please select a source to modify pre methods.</div>");
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The handler is subscribed here and unsubscribed in Dispose, so the shared app state
        /// holds a reference to this component only while it is on the page.
        /// </summary>
        protected override void OnInitialized()
        {
            appState.BSEMethodUpdated += OnBSEMethodUpdated;
        }

        /// <summary>
        /// Reruns whenever parameters change, so selecting another source switches the entity. If
        /// several entities share the name, the first one wins.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (BeList != null)
            {
                be = BeList.FirstOrDefault(x => x.Name == CopyAction.Source);
            }
        }

       /// <summary>
       /// Appends an entry carrying just the method name. The guard prevents duplicate names in
       /// PreMethods.
       /// </summary>
       private void AddMethod(Method method)
        {
        if (!CopyAction.PreMethods.Methods.Any(x => x.Name == method.Name))
        {
            CopyAction.PreMethods.Methods.Add(new Pelvevan.Models.EditModel.CopyAction.Method { Name = method.Name });
            toastService.ShowSuccess(method.Name + " ADDED to " + CopyAction.Name + " copy action");
        }
        }

        /// <summary>
        /// Deletes the first entry with a matching name. If none is found, no change is made and no
        /// toast is shown.
        /// </summary>
        private void RemoveMethod(Method method)
        {
            if (CopyAction.PreMethods.Methods.Any(x => x.Name == method.Name))
            {
                var m = CopyAction.PreMethods.Methods.FirstOrDefault(x => x.Name == method.Name);
                CopyAction.PreMethods.Methods.Remove(m);
                toastService.ShowSuccess(method.Name + " REMOVED from " + CopyAction.Name + " copy action");
            }
        }

        /// <summary>
        /// Fills in any missing Methods container and collection before adding the method, so a
        /// null container is not an obstacle. It then applies the change to Solution, marks the
        /// solution pending, and notifies. The final BSEMethodUpdated call makes all subscribed
        /// components redraw with the new method.
        /// </summary>
        private void AddMethodsToBSE(Method method)
        {
            be.Methods ??= new();
            be.Methods.Method ??= new ObservableCollection<Method>();
            be.Methods.Method.Add(method);
            editorService.ApplyChange(Solution, be);
            appState.AddPendingSolution(Solution);
            appState.InvokeSuccessNotification("Property Changes applied!");
            appState.InvokeBSEMethodUpdated();
        }

        /// <summary>
        /// The handler may run off the renderer's context, so StateHasChanged is routed through
        /// InvokeAsync.
        /// </summary>
        private void OnBSEMethodUpdated() => InvokeAsync(StateHasChanged);

        /// <summary>
        /// Detaches the handler registered in OnInitialized.
        /// </summary>
        public void Dispose()
        {
            appState.BSEMethodUpdated -= OnBSEMethodUpdated;
        }
    }
}
