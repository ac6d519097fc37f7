/*
 * Renders and edits the ordered list of extended methods on a business controller. It shows a
 * spinner until the business entity list is loaded, then a table of methods on the left and, for
 * the selected method, attribute and security editors on the right, passing both the entity list
 * and the selection down as named cascading values. OnParametersSet loads the entity list, makes
 * sure the method collection exists and picks the selection from the last segment of Uri, while
 * row clicks set the selection and push a matching URI. Rows can be deleted after a JavaScript
 * confirm unless the controller's Level is System, and reordered by drag and drop: StartDrag
 * records the dragged index, DragOver tracks the hovered row, and Drop moves the item within the
 * controller's own collection. The component re-renders when the app state raises BSEMethodUpdated
 * and unsubscribes in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Extensions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.Navigation;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Spinner;
using System.Collections.ObjectModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.ExtendedMethodsComponents
{
    public class ExtendedMethodsComponent : PelvevanSolutionComponentBase, IDisposable
    {
        #region Parameters
        /// <summary>
        /// Used to handle setting of URInfo.
        /// </summary>
        [Parameter]
        public BusinessControllerEditModel SBC { get; set; }

        /// <summary>
        /// Used to handle and route when user type on the url "url uri"
        /// </summary>
        [Parameter]                                                            
        public Action<string> UriChanged { get; set; }

        /// <summary>
        /// Value of Uri to be passed so that the page is able to handle going in and out 
        /// </summary>
        [Parameter]
        public string Uri { get; set; }
        /// <summary>
        /// Not a parameter: filled by OnParametersSet from the entity service and cascaded as
        /// BeList to the child editors; while it is null only the spinner renders.
        /// </summary>
        public List<BusinessEntityEditModel> BeList { get; set; }

        #endregion

        #region Inject Services
        [Inject] private IAppUriUpdate uriUpdate { get; set; } = null;
        [Inject] private IEditorAppState appState { get; set; } = null;
        [Inject] private IPelvevanJsHandler jsHandler { get; set; } = null;
        [Inject] private IBusinessEntityEditService beService { get; set; } = null;

        [Inject] private IPelvevanControllerEditService controllerES { get; set; } = null;
        #endregion

        #region Properties

        /// <summary>
        /// Added as a bare attribute to every element built here; the same attribute is also
        /// written inline into each markup string, so elements from both sources carry it.
        /// </summary>
        private const string CssScope = "b-b3kz1iqrxr";

        /// <summary>
        /// The method whose details are shown on the right; null shows the placeholder panel. Set
        /// by a row click or by Uri in OnParametersSet, and cleared when that method is deleted.
        /// </summary>
        private ExtendedMethod extendedMethod;
        /// <summary>
        /// Index of the row last dragged over, used only to give one drop zone the over class.
        /// </summary>
        private int dragOverIndex;
        /// <summary>
        /// Index of the row being dragged; Drop takes the item at this index and then moves the
        /// index to where the item landed.
        /// </summary>
        private int currentIndex;

        /// <summary>
        /// True from the first drag event until dragend; while set, drop zones and the dragged-row
        /// class render, and OnParametersSet leaves BeList and the selection alone.
        /// </summary>
        private bool dragStarted = false;
        private bool disableEcMethodDeleterButton = false;
        #endregion

        #region Rendering
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The two checks are independent: with BeList null only the spinner renders, and with
            // SBC null and BeList loaded nothing renders at all.
            if (BeList == null)
            {
                RenderLoading(builder);
            }

            if (SBC != null && BeList != null)
            {
                // RenderLoading writes sequence numbers 0 to 9 into this same builder, so this
                // branch continues at 10.
                builder.OpenComponent<CascadingValue<List<BusinessEntityEditModel>>>(10);
                builder.AddComponentParameter(11, "Name", "BeList");
                builder.AddComponentParameter(12, "Value", BeList);
                builder.AddComponentParameter(13, "ChildContent", (RenderFragment)RenderContent);
                builder.CloseComponent();
            }
        }

        private void RenderLoading(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "position-relative");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "position-absolute");
            builder.AddAttribute(5, "style", "left: 50%;top: 15rem;");
            builder.AddAttribute(6, CssScope);
            builder.OpenComponent<SfSpinner>(7);
            builder.AddComponentParameter(8, "Label", "loading");
            builder.AddComponentParameter(9, "Visible", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            // toolbar with the modal to add a new extended method
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex p-2");
            builder.AddAttribute(5, CssScope);
            builder.OpenComponent<ExtendedMethodModalComponent>(6);
            builder.AddComponentParameter(7, "SBC", SBC);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row m-0");
            builder.AddAttribute(10, CssScope);

            // list of extended methods
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "col-2 p-0");
            builder.AddAttribute(13, CssScope);
            builder.OpenElement(14, "table");
            // table-hover is added only when the collection holds at least one method.
            string hoverClass = SBC.ExtendedMethods?.ExtendedMethod.Count != 0 ? "table-hover" : "";
            builder.AddAttribute(15, "class", "table table-sm " + hoverClass + " table-valign-center custom-hoverable-table");
            // A plain JavaScript handler rather than a Blazor callback: the browser fires drop
            // only on targets whose dragover default was prevented, and that has to happen
            // synchronously in the page.
            builder.AddAttribute(16, "ondragover", "event.preventDefault();");
            builder.AddAttribute(17, CssScope);
            builder.AddMarkupContent(18, "<thead b-b3kz1iqrxr><tr b-b3kz1iqrxr><th colspan=\"2\" b-b3kz1iqrxr>Name</th>\n                            <th colspan=\"2\" b-b3kz1iqrxr>Action</th></tr></thead>");
            builder.OpenElement(19, "tbody");
            builder.AddAttribute(20, CssScope);

            if (SBC.ExtendedMethods != null && SBC.ExtendedMethods.ExtendedMethod != null && SBC.ExtendedMethods.ExtendedMethod.Count > 0)
            {
                foreach (var exMethod in SBC.ExtendedMethods.ExtendedMethod)
                {
                    // The dragged row never gets a zone. Zones go above rows that sit above the
                    // dragged one and below rows under it, matching where Drop lands the item: in
                    // [A,B,C,D], dragging index 3 onto index 1 gives [A,D,B,C], and dragging index
                    // 0 onto index 2 gives [B,C,A,D].
                    bool showDropZone = dragStarted && exMethod != SBC.ExtendedMethods.ExtendedMethod[currentIndex];

                    if (showDropZone && currentIndex > GetIndex(exMethod))
                    {
                        RenderDropZone(builder, exMethod);
                    }

                    RenderMethodRow(builder, exMethod);

                    if (showDropZone && currentIndex < GetIndex(exMethod))
                    {
                        RenderDropZone(builder, exMethod);
                    }
                }
            }

            // Exclusive with the non-empty branch above: an empty collection shows a single
            // message row instead.
            if (SBC.ExtendedMethods != null && SBC.ExtendedMethods.ExtendedMethod != null && SBC.ExtendedMethods.ExtendedMethod.Count == 0)
            {
                builder.AddMarkupContent(21, "<tr b-b3kz1iqrxr><td colspan=\"4\" b-b3kz1iqrxr>This controller doesn't have any extended method.</td></tr>");
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // details of the selected extended method
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "col");
            builder.AddAttribute(24, CssScope);

            // The selection is cascaded under the name ExtendedMethod; the attribute and security
            // editors receive only SBC as a parameter.
            if (extendedMethod != null && SBC.ExtendedMethods != null)
            {
                builder.OpenComponent<CascadingValue<ExtendedMethod>>(25);
                builder.AddComponentParameter(26, "Name", "ExtendedMethod");
                builder.AddComponentParameter(27, "Value", extendedMethod);
                builder.AddComponentParameter(28, "ChildContent", (RenderFragment)RenderDetails);
                builder.CloseComponent();
            }

            if (extendedMethod == null)
            {
                builder.AddMarkupContent(29, "<div class=\"jumbotron jumbotron-fluid\" b-b3kz1iqrxr><div class=\"container\" b-b3kz1iqrxr><h1 class=\"display-4\" b-b3kz1iqrxr>No Extended Method!</h1>\n                        <p class=\"lead\" b-b3kz1iqrxr>Please select or add a new extended method.</p></div></div>");
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderDropZone(RenderTreeBuilder builder, ExtendedMethod exMethod)
        {
            builder.OpenElement(0, "tr");
            // Dropping on the thin zone row has the same effect as dropping on the method row it
            // belongs to.
            builder.AddAttribute(1, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => Drop(exMethod)));
            // dragOverIndex is 0 until the first dragover event, so the first row's zone shows as
            // "over" at the start of a drag; an index left beyond the list marks no zone.
            builder.AddAttribute(2, "class", "drag-zone " + (dragOverIndex < SBC.ExtendedMethods.ExtendedMethod.Count && exMethod == SBC.ExtendedMethods.ExtendedMethod[dragOverIndex] ? "over" : ""));
            builder.AddAttribute(3, CssScope);
            builder.AddMarkupContent(4, "<td class=\"p-0\" colspan=\"4\" height=\"1px\" b-b3kz1iqrxr></td>");
            builder.CloseElement();
        }

        private void RenderMethodRow(RenderTreeBuilder builder, ExtendedMethod exMethod)
        {
            builder.OpenElement(0, "tr");
            // Stopping propagation keeps a row click from reaching elements around the table.
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectExtendedMethod(exMethod)));
            builder.AddEventStopPropagationAttribute(2, "onclick", true);
            builder.AddAttribute(3, "draggable", "true");
            // active marks the selected method by reference, not by name.
            builder.AddAttribute(4, "class", (extendedMethod == exMethod ? "active" : "") + " " + RowClass(exMethod));
            builder.AddAttribute(5, "tabindex", "1");
            builder.AddAttribute(6, "ondragover", EventCallback.Factory.Create<DragEventArgs>(this, () => DragOver(exMethod)));
            // ondrag fires repeatedly while the pointer moves, so StartDrag runs many times per
            // drag; each call sets the same flag and index and asks for a render.
            builder.AddAttribute(7, "ondrag", EventCallback.Factory.Create<DragEventArgs>(this, () => StartDrag(exMethod)));
            // Ends the drag whether or not a drop happened, which hides every zone and the
            // dragged-row class on the next render.
            builder.AddAttribute(8, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => dragStarted = false));
            builder.AddAttribute(9, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => Drop(exMethod)));
            builder.AddAttribute(10, CssScope);
            // Keying rows by the method object lets the diff move existing row elements when Drop
            // reorders the collection, instead of rewriting each row in place.
            builder.SetKey(exMethod);

            builder.OpenElement(11, "th");
            builder.AddAttribute(12, "colspan", "2");
            builder.AddAttribute(13, CssScope);
            builder.AddContent(14, exMethod.Name);
            builder.CloseElement();

            builder.OpenElement(15, "td");
            builder.AddAttribute(16, "colspan", "2");
            builder.AddAttribute(17, CssScope);

            // Set in OnParametersSet from the controller's Level; for "System" every row then
            // gets the inert button and Delete is never wired.
            if (disableEcMethodDeleterButton)
            {
                builder.OpenElement(18, "button");
                builder.AddAttribute(19, "class", "btn btn-sm disabled-butt");
                builder.AddAttribute(20, "title", exMethod.Name + " is not removeable because it is System Buisiness Controller Method");
                // Still stops propagation, so clicking the inert button does not select the row.
                builder.AddEventStopPropagationAttribute(21, "onclick", true);
                builder.AddAttribute(22, CssScope);
                builder.AddMarkupContent(23, "<i class=\"fas fa-trash-alt text-danger\" b-b3kz1iqrxr></i>");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(24, "button");
                builder.AddAttribute(25, "class", "btn btn-sm text-danger");
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(exMethod)));
                // Stopping propagation keeps a delete click from also running the row's
                // SelectExtendedMethod.
                builder.AddEventStopPropagationAttribute(27, "onclick", true);
                builder.AddAttribute(28, CssScope);
                builder.AddMarkupContent(29, "<i class=\"fas fa-trash-alt text-danger\" b-b3kz1iqrxr></i>");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderDetails(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row m-0");
            builder.AddAttribute(2, CssScope);
            builder.OpenComponent<ExtendedMethodAttributeComponent>(3);
            builder.AddComponentParameter(4, "SBC", SBC);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row m-0 mt-2");
            builder.AddAttribute(7, CssScope);
            builder.OpenComponent<ExtendedMethodSecurityComponent>(8);
            builder.AddComponentParameter(9, "SBC", SBC);
            builder.CloseComponent();
            builder.CloseElement();
        }
        #endregion

        #region Life Cycle Methods
        protected override void OnInitialized()
        {
            // Re-renders from whatever thread raises the event; InvokeAsync marshals
            // StateHasChanged onto the renderer's dispatcher. Detached in Dispose.
            appState.BSEMethodUpdated += OnBSEMethodUpdated;

            // OnInitialized runs before the first OnParametersSet, so ExtendedMethods may still be
            // null here; SBC itself must already be set.
            if (SBC.ExtendedMethods?.ExtendedMethod != null)
            {
                foreach (var item in SBC.ExtendedMethods?.ExtendedMethod)
                {
                    // Gives each method SuccessUrl and FailureUrl objects where they are missing;
                    // existing ones are kept.
                    item.SuccessUrl ??= new NewNavigationUrl();
                    item.FailureUrl ??= new NewNavigationUrl();
                }
            }

            StateHasChanged();

        }

        /// <summary>
        /// The returned task is not awaited; the event raiser does not wait for the render.
        /// </summary>
        private void OnBSEMethodUpdated() => InvokeAsync(StateHasChanged);

        public void Dispose() => appState.BSEMethodUpdated -= OnBSEMethodUpdated;

        protected override void OnParametersSet()
        {
            // Creates the container and collection when missing, so the render and drag code can
            // index the collection directly.
            SBC.ExtendedMethods ??= new ExtendedMethods();
            SBC.ExtendedMethods.ExtendedMethod ??= new ObservableCollection<ExtendedMethod>();

            if (BeList == null && !dragStarted)
            {
                // Runs only while BeList is null, so the list is loaded once per component, and
                // never in the middle of a drag.
                BeList = beService.GetList(Solution);
            }

            //if the uri names an extended method, select it
            if (!string.IsNullOrEmpty(Uri) && Uri.Contains("ExtendedMethods") && !dragStarted)
            {
                // For example, Uri "a/b/ExtendedMethods/Save" splits into four parts and the
                // method named Save is selected; a name with no match sets the selection to null,
                // and a Uri of two parts or fewer changes nothing.
                var length = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;
                if (length > 2)
                {
                    var url = Uri.Split("/");
                    string methodName = url[^1];

                    extendedMethod = SBC.ExtendedMethods.ExtendedMethod.FirstOrDefault(x => x.Name == methodName);
                }
            }

            // Recomputed on every parameter set, so a changed Level shows on the next render.
            disableEcMethodDeleterButton = SBC.Level == "System";

            StateHasChanged();
        }

        /// <summary>
        /// Used to handle a click in the list of ExtendedMethods. 
        /// </summary>
        /// <param name="exMethod"></param>
        private void SelectExtendedMethod(ExtendedMethod exMethod)
        {
            // The EventCallback that calls this re-renders the component afterwards, which updates
            // the row highlight and details panel.
            extendedMethod = exMethod;

            //uri navigation handler
            var uriData = new UriInfo(false, false, UriInfo.UriEntityType.BusinessControllers, SBC.Name, new List<string>() { "ExtendedMethods", exMethod.Name });
            uriUpdate.InvokeControllerUriUpdate(uriData);
        }

        /// <summary>
        /// Used to handle the delete click from the UI to delete an extendedMethod
        /// </summary>
        /// <param name="extendedMethod"></param>
        /// <returns></returns>
        private async Task Delete(ExtendedMethod extendedMethod)
        {
            // The confirm is awaited; cancelling leaves both the collection and the selection
            // untouched.
            bool dialogResult = await jsHandler.Confirm("This change is irreversible, do you want to continue?");

            if (dialogResult)
            {
                // Remove the extended method
                if (SBC.ExtendedMethods.ExtendedMethod.Contains(extendedMethod))
                {
                    SBC.ExtendedMethods.ExtendedMethod.Remove(extendedMethod);
                    // Raised after removal, so listeners see the collection without the method.
                    appState.InvokeSBCMethodUpdated();

                    // Clear the reference if the deleted method is the same as the one selected
                    if (this.extendedMethod != null && this.extendedMethod.Name == extendedMethod.Name)
                    {
                        this.extendedMethod = null;
                    }

                    await InvokeAsync(StateHasChanged);
                }
            }
        }
		#endregion

		#region Drag ExtendedMethod
		private void DragOver(ExtendedMethod method)
        {
            // Only records the index; the EventCallback's automatic render then shows the over
            // class.
            dragOverIndex = GetIndex(method);
        }
        private void StartDrag(ExtendedMethod method)
        {
            dragStarted = true;
            InvokeAsync(StateHasChanged);

            // Looked up by reference on each call, so it follows the item even after a Drop has
            // moved it.
            currentIndex = GetIndex(method);
        }

        private string RowClass(ExtendedMethod method)
        {
            if (!dragStarted)
            {                
                return "";
            }

            // Compared by reference with the item at currentIndex, so only the dragged row gets
            // dragged-row.
            if (method == SBC.ExtendedMethods.ExtendedMethod[currentIndex])
            {
                return "dragged-row";
            }
            return "";
        }

        private void ClickItem(ExtendedMethod method)
        {
            currentIndex = GetIndex(method);
        }

        private int GetIndex(ExtendedMethod method)
        {
            // Reference lookup; returns -1 for a method that is not in the collection.
            return SBC.ExtendedMethods.ExtendedMethod.IndexOf(method); 
        }
        private void Drop(ExtendedMethod method)
        {
            if (method != null)
            {
                // The target index is taken before removal: if the dragged item sat above the
                // target, removing it shifts the target up one, so the item lands just after it;
                // if it sat below, it lands just before. Dropping a row on itself removes and
                // reinserts it at the same place.
                int index = GetIndex(method);
                ExtendedMethod movingMethod = SBC.ExtendedMethods.ExtendedMethod[currentIndex];

                SBC.ExtendedMethods.ExtendedMethod.RemoveAt(currentIndex);
                SBC.ExtendedMethods.ExtendedMethod.Insert(index, movingMethod);
                // Keeps currentIndex on the moved item for the rest of the drag.
                currentIndex = index;

                RecaclutePositionAbove();
                StateHasChanged();
            }
            else 
            {
                Console.WriteLine("Drop - null");
            }
        }

        private void RecaclutePositionAbove() { }
        #endregion
    }
}
