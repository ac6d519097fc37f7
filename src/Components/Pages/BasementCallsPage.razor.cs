/*
 * Serves the basement-call editor page for one solution: it lists the solution's basement calls in
 * a collapsible, filterable left pane, edits them in a shared modal, deletes them after a
 * reference check, and builds new calls from configured category and function metadata.
 * OnParametersSetAsync loads the solution and the list, and the render tree is built by hand and
 * gated by an AuthorizeView whose role is the solution's configuration name. Choosing a category
 * fills the function dropdown, and choosing a function resolves its metadata.
 * GenerateFunctionString then writes the call text into createBCall.Function, and
 * BCallFunctionViewer renders that text as highlighted markup. Saving goes through UpdateList,
 * which applies the change and resets the selector; delete state lives in three shared fields read
 * by the confirmation dialog.
 */
using Blazored.Toast.Services;
using BlazorMonaco.Editor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Blazor.Editor.Components.Solution.BasementCalls;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BasementCalls;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.ViewModels;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Layouts;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Pelvevan.Blazor.ExtendedServices;
using Microsoft.AspNetCore.Components.Authorization;
using Pelvevan.Models.EditModel.Controller;
using Microsoft.Extensions.Options;
namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Layout(typeof(Pelvevan.Blazor.Editor.Components.Shared.EditorMainLayout))]
    [Route("/Editor/{SolutionId}/BasementCalls")]
    [Route("/Editor/{SolutionId}/BasementCalls/{BasementCallName}")]
    public class BasementCallsPage : PelvevanSolutionComponentBase, IDisposable
    {
        /// <summary>
        /// Used only by the delete flow, to find where a call is referenced, to remove the call,
        /// and to rewrite those references.
        /// </summary>
        [Inject] private Services.ICleanUpService cleanUpService { get; set; }
        [Inject] private NavigationManager navManager { get; set; }
        [Inject] private IToastService toastService { get; set; }
        [Inject] private IEditorService editorService { get; set; }
        [Inject] private IEditorAppState appState { get; set; }
        [Inject] private IPelvevanJsHandler pelvevanJsHandler { get; set; }
        /// <summary>
        /// Category, then function group, then function metadata; it feeds both selector dropdowns
        /// and the parameter inputs.
        /// </summary>
        [Inject] private IOptions<BasementCallsMetaDataConfiguration> basementCallConfig { get; set; }

        [Inject] private ISolutionService solutionService { get; set; }
        [Inject] private IBasementCallEditService basementCallEditService { get; set; }
        /// <summary>
        /// Matched with string.Contains against each name, so it is case-sensitive; an empty filter
        /// matches every call.
        /// </summary>
        string filter = "";
        [Parameter] public string SolutionId { get; set; }
        [Parameter] public string BasementCallName { get; set; }
        public List<BusinessEntityEditModel> BeList { get; set; }
        public string TestValue { get; set; }

        /// <summary>
        /// Stays null until the first load finishes; while it is null the left pane renders no
        /// table at all.
        /// </summary>
        List<BasementCallEditModel> BasementCalls { get; set; }
        /// <summary>
        /// The call bound to the shared edit modal; a list row is marked active only when it is
        /// this exact instance.
        /// </summary>
        BasementCallEditModel editBCall = new BasementCallEditModel();
        /// <summary>
        /// The call being assembled by the selector; a new instance replaces it on every parameter
        /// set and after each save, which discards any partly built call.
        /// </summary>
        BasementCallEditModel createBCall;
        /// <summary>
        /// Replaced by the reference captured during render; OpenModal is always called on the
        /// captured instance.
        /// </summary>
        private SaveBasementCallComponent editBCallComponent = new SaveBasementCallComponent();
        /// <summary>
        /// Captured from RenderSelector so that UpdateList can call ApplyChanges on the component
        /// bound to createBCall.
        /// </summary>
        private ApplyChangeComponent applyChange;
        /// <summary>
        /// When non-empty, the whole authorized area is replaced by this alert.
        /// </summary>
        string? error;
        /// <summary>
        /// Keeps repeated OnParametersSetAsync calls from adding the reload handler more than once;
        /// Dispose reads it to unsubscribe.
        /// </summary>
        bool applicationReloadSubscribed;
        /// <summary>
        /// Deep linking waits for this, because OpenModal needs the captured modal component.
        /// </summary>
        bool editModalCaptured;
        /// <summary>
        /// Set before the name lookup, so the deep link is tried only once even when no call
        /// matches.
        /// </summary>
        bool deepLinkOpened;

        #region Render
        /// <summary>
        /// Renders nothing until Solution is loaded. It then cascades Solution under the name
        /// "Solution" and shows the editor only to users in the role named after the solution's
        /// configuration; everyone else gets the login component for that solution.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Solution == null)
            {
                return;
            }
            // Sequence numbers are fixed per call site so Blazor's diff can match frames between
            // renders; each must stay unique and must not depend on loop data.
            builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
            builder.AddComponentParameter(1, "Name", "Solution");
            builder.AddComponentParameter(2, "Value", Solution);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(solutionContent =>
            {
                solutionContent.OpenComponent<AuthorizeView>(4);
                solutionContent.AddComponentParameter(5, "Roles", Solution.Configuration.Name);
                // The authentication state is ignored; the authorized content is always
                // RenderAuthorized.
                solutionContent.AddAttribute(6, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderAuthorized));
                solutionContent.AddAttribute(179, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
                {
                    notAuthorized.OpenComponent<Pelvevan.Blazor.Components.User.Login>(180);
                    notAuthorized.AddComponentParameter(181, "SolutionName", Solution.Configuration.Name);
                    notAuthorized.CloseComponent();
                }));
                solutionContent.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderAuthorized(RenderTreeBuilder builder)
        {
            // An error short-circuits the page: the splitter, edit modal and delete dialog are not
            // rendered.
            if (error != null && error.Length > 0)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "alert alert-danger");
                builder.AddAttribute(9, "role", "alert");
                builder.AddContent(10, error);
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<SfSplitter>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(splitter =>
            {
                splitter.OpenComponent<SplitterEvents>(13);
                // Both Collapsed and Expanded simply flip displaySearchBar, which RenderListPane
                // reads to decide whether the list is absolutely positioned.
                splitter.AddComponentParameter(14, "Collapsed", EventCallback.Factory.Create<ExpandedEventArgs>(this, () => displaySearchBar = !displaySearchBar));
                splitter.AddComponentParameter(15, "Expanded", EventCallback.Factory.Create<ExpandedEventArgs>(this, () => displaySearchBar = !displaySearchBar));
                splitter.CloseComponent();
                splitter.OpenComponent<SplitterPanes>(17);
                splitter.AddAttribute(18, "ChildContent", (RenderFragment)(panes =>
                {
                    panes.OpenComponent<SplitterPane>(19);
                    panes.AddComponentParameter(20, "Collapsible", true);
                    panes.AddComponentParameter(21, "Resizable", true);
                    // The list pane starts at 250px; the list inside is fixed at 246px to fit
                    // within it.
                    panes.AddComponentParameter(22, "Size", "250px");
                    panes.AddAttribute(23, "ChildContent", (RenderFragment)RenderListPane);
                    panes.CloseComponent();
                    panes.OpenComponent<SplitterPane>(65);
                    panes.AddComponentParameter(66, "Resizable", false);
                    panes.AddAttribute(67, "ChildContent", (RenderFragment)(editorPane =>
                    {
                        // Exceptions thrown while rendering the selector are contained here, so
                        // the list pane and modals stay usable.
                        editorPane.OpenComponent<ErrorBoundary>(68);
                        editorPane.AddAttribute(69, "ChildContent", (RenderFragment)(boundary =>
                        {
                            // Cascades createBCall under the name "BasementCall" to the selector
                            // and its child components, including the save component.
                            boundary.OpenComponent<CascadingValue<BasementCallEditModel>>(70);
                            boundary.AddComponentParameter(71, "Name", "BasementCall");
                            boundary.AddComponentParameter(72, "Value", createBCall);
                            boundary.AddAttribute(73, "ChildContent", (RenderFragment)RenderSelector);
                            boundary.CloseComponent();
                        }));
                        editorPane.CloseComponent();
                    }));
                    panes.CloseComponent();
                }));
                splitter.CloseComponent();
            }));
            builder.CloseComponent();

            // A single edit modal serves every row; rows only change editBCall and call OpenModal
            // on the captured instance.
            builder.OpenComponent<SaveBasementCallComponent>(175);
            builder.AddComponentParameter(176, "BasementCallEditModal", editBCall);
            // On close, HandleClose puts the address back to baseUri, undoing the name appended by
            // SelectBasementCall.
            builder.AddComponentParameter(177, "OnClose", new Action(() => HandleClose()));
            // Capturing the reference also sets editModalCaptured, which unlocks the deep-link
            // check in OnAfterRender.
            builder.AddComponentReferenceCapture(178, component =>
            {
                editBCallComponent = (SaveBasementCallComponent)component;
                editModalCaptured = true;
            });
            builder.CloseComponent();

            // The confirmation that Delete opens: it lists the references and removes the call.
            builder.OpenComponent<DeleteBCallReferenceComponent>(182);
            // True while Delete or UpdateBasementCalls is working in the background.
            builder.AddComponentParameter(183, "IsLoading", isLoadingDeleteRefrence);
            builder.AddComponentParameter(184, "BCallName", deleteBasement);
            // Clearing both fields ends the pending delete, so no call name or reference list is
            // left for the dialog.
            builder.AddComponentParameter(185, "CloseDialog", EventCallback.Factory.Create(this, () => { deleteBasementRefrences = null; deleteBasement = null; }));
            builder.AddComponentParameter(186, "DeleteBCallReferences", deleteBasementRefrences);
            // Rewrites references to the pending call to an empty string. ApplyReplaceBCall
            // instead points them at another call: deleting Foo and choosing Bar turns
            // "BasementCall:Foo" into "BasementCall:Bar".
            builder.AddComponentParameter(187, "ClearBCall", EventCallback.Factory.Create(this, () => UpdateBasementCalls("")));
            // The dialog calls DeleteBCall, which removes the call stored in deleteBasement.
            builder.AddComponentParameter(188, "DeleteBCall", EventCallback.Factory.Create(this, DeleteBCall));
            builder.AddComponentParameter(189, "ApplyReplaceBCall", EventCallback.Factory.Create<string>(this, value => UpdateBasementCalls("BasementCall:" + value)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the search box and the call table; the filter updates on each keystroke as well
        /// as on change, and the Clear button appears only while the filter is non-empty.
        /// </summary>
        private void RenderListPane(RenderTreeBuilder builder)
        {
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "style", "height: 100%;");

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "d-flex p-1");
            builder.AddAttribute(28, "title", "Search look ups by name");
            builder.OpenComponent<SfTextBox>(29);
            builder.AddComponentParameter(30, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs>(this, x => filter = x.Value));
            builder.AddComponentParameter(31, "oninput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, x => filter = x.Value.ToString()));
            builder.AddComponentParameter(32, "Placeholder", "Search by name");
            builder.CloseComponent();
            if (filter.Length > 0)
            {
                builder.OpenElement(33, "button");
                builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => filter = ""));
                builder.AddAttribute(35, "class", "btn btn-outline-secondary");
                builder.AddContent(36, "Clear");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(38, "div");
            // With displaySearchBar false the list is absolutely positioned; otherwise it stays in
            // normal flow.
            builder.AddAttribute(39, "class", "list-group " + (displaySearchBar ? "" : "position-absolute") + " overflow-auto");
            builder.AddAttribute(40, "style", "height: 95%; width:246px;scrollbar-gutter: stable;");
            if (BasementCalls != null)
            {
                // The empty-list hint is followed by an empty table, since the table is still
                // opened.
                if (BasementCalls.Count == 0)
                {
                    builder.AddMarkupContent(41, "<div><small>There is no basement call make a new one</small></div>");
                }
                builder.OpenElement(42, "table");
                builder.AddAttribute(43, "class", "table table-sm table-hover table-valign-center custom-hoverable-table list-page table-borderless");
                builder.OpenElement(44, "tbody");
                // Ordinal, case-sensitive match: filter "ab" keeps "xabc" but not "ABC".
                foreach (var bCall in BasementCalls.Where(x => x.Name.Contains(filter)))
                {
                    // Calls at level "System" get a disabled delete button with a tooltip and no
                    // click handler.
                    bool isSystem = ((BaseComponentEditModel)bCall).Level == "System";
                    builder.OpenElement(45, "tr");

                    builder.OpenElement(46, "td");
                    // Hovering a name shows the call's stored value.
                    builder.AddAttribute(47, "title", bCall.BasementCallValue);
                    builder.OpenElement(48, "button");
                    builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SelectBasementCall(bCall)));
                    // ReferenceEquals means highlighting follows object identity, not the name: a
                    // different object with the same name is not highlighted.
                    builder.AddAttribute(50, "class", "py-2 list-group-item list-group-item-action truncate-with-three-td " + (ReferenceEquals(bCall, editBCall) ? "active" : ""));
                    // Stops the click from bubbling to the surrounding row and table.
                    builder.AddEventStopPropagationAttribute(51, "onclick", true);
                    builder.AddContent(52, bCall.Name);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(54, "td");
                    if (isSystem)
                    {
                        builder.OpenElement(55, "button");
                        builder.AddAttribute(56, "class", "btn disabled-button");
                        builder.AddAttribute(57, "title", bCall.Name + " is not removeable because it is System Basement Calls");
                        builder.AddMarkupContent(58, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(59, "button");
                        builder.AddAttribute(60, "class", "btn");
                        // Delete only records the call and loads its references to open the
                        // confirmation; nothing is removed yet.
                        builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Delete(bCall)));
                        builder.AddAttribute(62, "title", "Delete " + bCall.Name);
                        builder.AddMarkupContent(63, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                        builder.CloseElement();
                    }
                    builder.CloseElement();

                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Draws the new-call builder: a category dropdown, a function dropdown, the chosen
        /// function's details and parameter inputs, the formatted call text, and a save button once
        /// the text is complete.
        /// </summary>
        private void RenderSelector(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ApplyChangeComponent>(74);
            // The ApplyChangeComponent is bound to the current createBCall; its reference is what
            // UpdateList uses to commit.
            builder.AddComponentParameter(75, "EditModel", (BaseEditModel)createBCall);
            builder.AddComponentReferenceCapture(76, component => applyChange = (ApplyChangeComponent)component);
            builder.CloseComponent();

            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "d-flex p-1 flex-column card-body overflow-hidden");
            builder.AddMarkupContent(80, "<div class=\"card-header\"> Basement Call Selector</div>");
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "card-body");

            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "w-50");
            builder.AddMarkupContent(85, "<label>Category</label>");
            builder.OpenComponent<SfDropDownList<string, BasementCallsMetaData>>(86);
            // Categories come straight from configuration, with the metadata "name" field used as
            // both text and value.
            builder.AddComponentParameter(87, "DataSource", (IEnumerable<BasementCallsMetaData>)basementCallConfig.Value.BasementCallsMetaData);
            builder.AddComponentParameter(88, "Value", categoryName);
            // ValueChanged only stores the name; the separate ValueChange event runs
            // SelectCategory to rebuild the function list.
            builder.AddComponentParameter(89, "ValueChanged", EventCallback.Factory.Create<string>(this, value => categoryName = value));
            builder.AddComponentParameter(90, "ValueExpression", (Expression<Func<string>>)(() => categoryName));
            builder.AddAttribute(91, "ChildContent", (RenderFragment)(categoryContent =>
            {
                categoryContent.OpenComponent<DropDownListFieldSettings>(92);
                categoryContent.AddComponentParameter(93, "Text", "name");
                categoryContent.AddComponentParameter(94, "Value", "name");
                categoryContent.CloseComponent();
                categoryContent.OpenComponent<DropDownListEvents<string, BasementCallsMetaData>>(96);
                categoryContent.AddComponentParameter(97, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, BasementCallsMetaData>>(this, SelectCategory));
                categoryContent.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "w-50 mt-1");
            builder.AddMarkupContent(101, "<label>Function</label>");
            builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(102);
            // Functions can be filtered by substring and are grouped by the combo model's GroupBy
            // field, as SelectCategory builds them.
            builder.AddComponentParameter(103, "AllowFiltering", true);
            builder.AddComponentParameter(104, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            builder.AddComponentParameter(105, "DataSource", (IEnumerable<PelvevanComboBoxModel>)functionList);
            builder.AddComponentParameter(106, "Value", functionName);
            builder.AddComponentParameter(107, "ValueChanged", EventCallback.Factory.Create<string>(this, value => functionName = value));
            builder.AddComponentParameter(108, "ValueExpression", (Expression<Func<string>>)(() => functionName));
            builder.AddAttribute(109, "ChildContent", (RenderFragment)(functionContent =>
            {
                functionContent.OpenComponent<DropDownListFieldSettings>(110);
                functionContent.AddComponentParameter(111, "GroupBy", "GroupBy");
                functionContent.AddComponentParameter(112, "Text", "Text");
                functionContent.AddComponentParameter(113, "Value", "Value");
                functionContent.CloseComponent();
                functionContent.OpenComponent<DropDownListEvents<string, PelvevanComboBoxModel>>(115);
                functionContent.AddComponentParameter(116, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, PelvevanComboBoxModel>>(this, SelectFunction));
                functionContent.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // The details block appears only once SelectFunction has resolved metadata; a function
            // without parameters shows its description, example and a no-parameters note.
            if (basementFunction != null)
            {
                builder.OpenElement(117, "div");
                builder.AddAttribute(118, "class", "mt-1 w-full");
                if (basementFunction.Parameters == null)
                {
                    builder.OpenElement(119, "div");
                    builder.AddMarkupContent(120, "<span class=\"font-weight-bold\">Description: </span>");
                    builder.AddContent(121, basementFunction.description);
                    builder.CloseElement();
                    builder.OpenElement(123, "div");
                    builder.AddMarkupContent(124, "<span class=\"font-weight-bold\"> Example Usage: </span>");
                    builder.AddContent(125, basementFunction.exampleUsage);
                    builder.CloseElement();
                    builder.AddMarkupContent(127, "<div>This function does not have any parameters.</div>");
                }
                else
                {
                    builder.OpenElement(128, "div");
                    builder.AddMarkupContent(129, "<span class=\"font-weight-bold\">Description: </span>");
                    builder.AddContent(130, basementFunction.description);
                    builder.CloseElement();
                    builder.OpenElement(132, "div");
                    builder.AddMarkupContent(133, "<span class=\"font-weight-bold\"> Example Usage: </span>");
                    builder.AddContent(134, basementFunction.exampleUsage);
                    builder.CloseElement();
                    builder.AddMarkupContent(136, "<div class=\"font-weight-bold my-1 mt-2\">Parameters</div>");
                    builder.OpenElement(137, "table");
                    builder.AddAttribute(138, "class", "table table-sm");
                    // All parameters go in a single table row, one cell per parameter.
                    builder.OpenElement(139, "tr");
                    foreach (var parameter in basementFunction.Parameters)
                    {
                        builder.OpenElement(140, "td");
                        builder.OpenElement(141, "div");
                        builder.AddAttribute(142, "class", "d-flex flex-column justify-content-between position-relative");
                        builder.OpenElement(143, "label");
                        builder.AddContent(144, parameter.name);
                        builder.AddContent(145, ": ");
                        builder.AddContent(146, parameter.dataType);
                        builder.CloseElement();
                        builder.OpenComponent<SfTextBox>(148);
                        // ValueChange regenerates the call text, while ValueChanged writes the
                        // typed text into InputValue on the parameter metadata object itself.
                        builder.AddComponentParameter(149, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs>(this, GenerateFunctionString));
                        builder.AddComponentParameter(150, "Placeholder", parameter.exampleValue);
                        builder.AddComponentParameter(151, "Value", parameter.InputValue);
                        builder.AddComponentParameter(152, "ValueChanged", EventCallback.Factory.Create<string>(this, value => parameter.InputValue = value));
                        builder.AddComponentParameter(153, "ValueExpression", (Expression<Func<string>>)(() => parameter.InputValue));
                        builder.CloseComponent();
                        builder.OpenElement(155, "div");
                        builder.AddAttribute(156, "class", "position-absolute");
                        builder.AddAttribute(157, "style", "top:50%; right:0%;");
                        builder.OpenComponent<GenerateParameterComponent>(158);
                        builder.AddComponentParameter(159, "ParameterName", parameter.name);
                        // A generated value is written straight into the parameter's InputValue.
                        builder.AddComponentParameter(160, "GeneratedParameter", EventCallback.Factory.Create<string>(this, autoGen => parameter.InputValue = autoGen));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.OpenElement(161, "div");
            builder.AddAttribute(162, "class", "w-full d-flex flex-row");
            // Shown when a function name is set while the category is still null.
            if (categoryName == null && functionName != null)
            {
                builder.AddMarkupContent(163, "<div class=\"text-danger mt-1\">Please select a category first, and then select the function!</div>");
            }
            builder.OpenElement(164, "h4");
            builder.AddAttribute(165, "class", "text-break");
            // Values are HTML-encoded inside BCallFunctionViewer, so its output is inserted as raw
            // markup to keep the coloured spans.
            string functionView = BCallFunctionViewer(basementCallFunction);
            if (functionView != null)
            {
                builder.AddContent(166, (MarkupString)functionView);
            }
            builder.CloseElement();
            // showCopybutton is true only once GenerateFunctionString has produced complete text,
            // or when a parameterless function is chosen.
            if (showCopybutton)
            {
                builder.OpenElement(167, "div");
                builder.AddAttribute(168, "class", "d-flex justify-content-end p-2");
                builder.AddAttribute(169, "style", "min-width:120px;");
                builder.OpenComponent<SaveBasementCallComponent>(170);
                // Saving calls UpdateList, which commits createBCall and resets the selector.
                builder.AddComponentParameter(171, "OnSave", EventCallback.Factory.Create<BasementCallEditModel>(this, UpdateList));
                builder.AddComponentParameter(172, "CategoryName", categoryName);
                builder.AddComponentParameter(173, "BasementCallEditModal", createBCall);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
        #endregion


        /// <summary>
        /// The work runs on a thread-pool task, so the re-render is requested through InvokeAsync.
        /// It reloads the solution, subscribes to reload events once, and gives the page a fresh
        /// createBCall and baseUri. The list is loaded even when the solution lookup fails.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await Task.Run(() =>
            {
                Solution = solutionService.GetSolutionById(SolutionId);
                if (!applicationReloadSubscribed)
                {
                    appState.OnApplicationReload += OnApplicationReload;
                    applicationReloadSubscribed = true;
                }
                if (Solution == null)
                {
                    error = "solution not found!";
                }
                else
                {
                    createBCall = new BasementCallEditModel();
                    // With SolutionId S1 this yields {BaseUri}Editor/S1/BasementCalls;
                    // OnAfterRender replaces it on the first render.
                    baseUri = $"{this.navManager.BaseUri}Editor/{this.SolutionId}/BasementCalls";

                }
                BasementCalls = basementCallEditService.GetList(Solution);
                InvokeAsync(StateHasChanged);

            });

        }

        /// <summary>
        /// Re-fetches only the solution, not the call list; the event may arrive off the renderer's
        /// thread, hence InvokeAsync.
        /// </summary>
        private void OnApplicationReload()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// The deep-link branch returns early, so in the render where it runs, the first-render
        /// baseUri rewrite below is skipped.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            //Possibility for deep-link via route to open update page for a certain basement call

            if (!deepLinkOpened && editModalCaptured && !string.IsNullOrEmpty(this.BasementCallName) && BasementCalls != null)
            {
                deepLinkOpened = true;
                // The route name is matched case-insensitively. With no match the modal is not
                // opened.
                var match = BasementCalls.FirstOrDefault(x => x.Name.ToLower() == this.BasementCallName.ToLower());
                if (match != null)
                {
                    editBCall = match;
                    // Queues a render so the modal receives the matched call as its parameter
                    // before it opens.
                    StateHasChanged();
                    editBCallComponent.OpenModal();
                }
                return;
            }
            if (firstRender)
            {
                string search = new Uri(navManager.Uri).Query;
                // Removes a "?new" suffix from the current address to form the base used when
                // closing the modal.
                baseUri  = navManager.Uri.Replace("?new", "");
            }
        }

        /// <summary>
        /// Flipped by the splitter's collapse and expand events; false puts the list in absolute
        /// position.
        /// </summary>
        bool displaySearchBar = false;

        /// <summary>
        /// This method is used to open the modal when clicking on a basement call on the left panel
        /// </summary>
        /// <param name="bcall"></param>
        private async Task SelectBasementCall(BasementCallEditModel bcall)
        {
            editBCall = bcall;
            editBCallComponent.OpenModal();
            // The address then ends in the selected call's name, matching the deep-link route;
            // HandleClose later resets it to baseUri.
            await pelvevanJsHandler.UpdateUrl(baseUri + "/" +this.editBCall.Name, false);
        }
        string baseUri;

        
        /// <summary>
        /// Reloads the list after a save so the new call appears in the left pane.
        /// </summary>
        private void GetList()
        {
            this.BasementCalls = basementCallEditService.GetList(Solution, false);
        }
        #region Delete
        /// <summary>
        /// Name of the call awaiting deletion; null means no delete is in progress.
        /// </summary>
        string deleteBasement;
        /// <summary>
        /// Models that refer to the pending call; UpdateBasementCalls rewrites them, and the dialog
        /// closes by setting this to null.
        /// </summary>
        List<BaseEditModel> deleteBasementRefrences;
        bool isLoadingDeleteRefrence = false;
        /// <summary>
        /// Only records which call is pending deletion and loads the places that use it, which
        /// opens the confirmation. Nothing is removed here; DeleteBCall does that by the stored name.
        /// </summary>
        private async Task Delete(BasementCallEditModel bCall)
        {
            // The name is stored first, so the dialog can show it while the references are still
            // loading.
            deleteBasement = bCall.Name;
            isLoadingDeleteRefrence = true;
            if (bCall != null)
            {
                // The lookup runs on a background task. The page re-renders when this handler
                // completes, because it is an EventCallback on this component.
                await Task.Run(() =>
                {
                    deleteBasementRefrences = cleanUpService.GetBasementCallReferences(Solution, bCall);
                    isLoadingDeleteRefrence = false;
                });
            }
        }
        /// <summary>
        /// Looks up the pending call by exact, case-sensitive name; if none matches, nothing
        /// changes and the dialog state is kept. On a match it removes the call, reports the
        /// result, reloads the list and closes the dialog.
        /// </summary>
        private void DeleteBCall()
        {
            var bc = BasementCalls.FirstOrDefault(x => x.Name == deleteBasement);
            if (bc != null)
            {
                PelvevanActionResult sar = cleanUpService.RemoveBasementCall(Solution, bc);
                // The solution is marked pending whether or not removal reported errors.
                appState.AddPendingSolution(Solution);
                if (sar.Errors.Count == 0)
                {
                    appState.InvokeSuccessNotification($"{deleteBasement} deleted successfully");
                }
                else
                {
                    appState.InvokeErrorNotification("Delete Failed! " + sar.MainMessage);
                }
                BasementCalls = basementCallEditService.GetList(Solution, false);

                deleteBasementRefrences = null;
                deleteBasement = null;
                StateHasChanged();

            }

        }
        /// <summary>
        /// For each reference that is a business entity or a business controller, replaces
        /// "BasementCall:" plus the pending name with val and applies the change to the solution;
        /// other model types are skipped. The call itself is not deleted here.
        /// </summary>
        private async Task UpdateBasementCalls(string val)
        {
            await Task.Run(() =>
            {
                isLoadingDeleteRefrence = true;
                if (deleteBasementRefrences != null)
                {
                    foreach (BaseEditModel bem in deleteBasementRefrences)
                    {
                        if (bem as BusinessEntityEditModel != null)
                        {
                            cleanUpService.ReplaceValueInDept((BusinessEntityEditModel)bem, "BasementCall:" + deleteBasement, val);
                            editorService.ApplyChange(Solution, (BusinessEntityEditModel)bem);
                        }
                        if (bem as BusinessControllerEditModel != null)
                        {
                            cleanUpService.ReplaceValueInDept((BusinessControllerEditModel)bem, "BasementCall:" + deleteBasement, val);
                            editorService.ApplyChange(Solution, (BusinessControllerEditModel)bem);
                        }
                    }
                    // Emptied in place rather than set to null, so the dialog still gets a list,
                    // now with no items.
                    deleteBasementRefrences.Clear();
                }
                isLoadingDeleteRefrence = false;
            });

        }
        #endregion


        #region Copy-BCall
        bool showCopyMessage = false;

        #endregion
        #region Create Basement Call 
        /// <summary>
        /// Holds either the generated call text or the fill-all-parameters prompt;
        /// BCallFunctionViewer formats whichever is stored.
        /// </summary>
        string basementCallFunction;

        /// <summary>
        /// Combo items for the function dropdown; rebuilt only when a category with function groups
        /// is selected.
        /// </summary>
        List<PelvevanComboBoxModel> functionList;
        BasementFunction? basementFunction;
        bool showCopybutton = false;
        /// <summary>
        /// Reset to an empty string after a save, not null, so the select-a-category warning stays
        /// hidden afterwards.
        /// </summary>
        string categoryName;
        string functionName;

        /// <summary>
        /// Finds the category by exact name and flattens every group's functions into one combo
        /// item each, built from the text groupName + ": " + functionName together with the
        /// function and group names. An unknown category leaves the previous function list in
        /// place.
        /// </summary>
        private void SelectCategory(ChangeEventArgs<string, BasementCallsMetaData> args)
        {
            var result = basementCallConfig.Value.BasementCallsMetaData.FirstOrDefault(x => x.name == args.Value)?.FunctionGroup;
            if (result != null)
            {
                functionList = result.SelectMany(bfg => bfg.BasementFunction.Select(bf => new PelvevanComboBoxModel(bfg.name+": "+bf.name,bf.name,bfg.name))).ToList();
            }
             StateHasChanged();
        }
        /// <summary>
        /// Clears the previous function, then, only when a category is set, takes the first
        /// function in any of that category's groups whose name equals the selected value. A
        /// parameterless function enables saving at once. A resolved function then gets its call
        /// text generated before the re-render.
        /// </summary>
        private async void SelectFunction(ChangeEventArgs<string, PelvevanComboBoxModel> args)
        {
            this.basementFunction = null;
           
            if (this.categoryName!=null)
            {
               
                var func = basementCallConfig.Value.BasementCallsMetaData.FirstOrDefault(x => x.name == categoryName)?.FunctionGroup?.SelectMany(x => x.BasementFunction).ToList();

                if (func != null)
                {
                    this.basementFunction = func.FirstOrDefault(x => x.name == args.Value);
                   

                }
                if(this.basementFunction!=null&&this.basementFunction.Parameters==null)
                {
                    showCopybutton= true;
                }else
                {
                    showCopybutton = false;
                }

                if (this.basementFunction != null)
                {
                    await GenerateFunctionString();
                }
                StateHasChanged();
            }

        }
        /// <summary>
        /// Any parameter with a null or empty InputValue blocks output: the prompt is stored and
        /// saving is hidden. Otherwise each parameter becomes dataType:value, joined by commas:
        /// category Math, function Add and two int parameters 1 and 2 give
        /// "Basement:Math.Add(int:1,int:2)", and a parameterless function gives
        /// "Basement:Math.Now()".
        /// </summary>
        private async Task GenerateFunctionString()
        {
            if (basementFunction.Parameters != null && basementFunction.Parameters.Any(x=>x.InputValue==null||x.InputValue==""))
            {
                basementCallFunction =  "Please fill all parameters first!";
                this.showCopybutton = false;
               
            }
            else
            {
                this.showCopybutton = true ;
                string paramString = "";
                if (basementFunction.Parameters != null && basementFunction.Parameters.Count > 0)
                {
                    var parameters = new List<string>();

                    //concatinate parameters with ","
                    foreach (var parameter in basementFunction.Parameters)
                    {
                        parameters.Add($"{parameter.dataType}:{parameter.InputValue}");
                    }

                    paramString = String.Join(",", parameters);

                }

                // The name comes from the functionName field bound to the dropdown, not from the
                // resolved metadata.
                basementCallFunction = $"Basement:{categoryName}.{functionName}({paramString})";
                // Set only on success, so the model keeps its earlier Function value while the
                // prompt is shown.
                createBCall.Function = basementCallFunction;
                
            }
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Runs on a background task: it commits createBCall through the captured
        /// ApplyChangeComponent, reloads the list, then clears the selector with a fresh model and
        /// empty strings before asking for a re-render.
        /// </summary>
        private async Task UpdateList(BasementCallEditModel bCall)
        {
            await Task.Run(() =>
            {
                applyChange.ApplyChanges();
                GetList();
                this.createBCall = new BasementCallEditModel();
                this.basementFunction=null;
                this.showCopybutton = false;
                this.categoryName = "";
                this.functionName = "";
                this.basementCallFunction = "";

                InvokeAsync(StateHasChanged);
                


            });
        }

        /// <summary>
        /// Turns call text into spans: it splits on "(", "," and ")", keeps the first piece whole
        /// and splits the rest on ":". "Basement:Math.Add(int:1,int:2)" gives Basement:Math.Add,
        /// int, 1, int, 2; odd indexes (types) are red and followed by ":", and even indexes
        /// (values) are followed by "," except the last. Empty input returns an empty string.
        /// </summary>
        public string BCallFunctionViewer(string functionString)
        {
            List<string> substrings = new List<string>();
            List<string> values = new List<string>();

            string displayFunctionString = "";
            string[] delimiterChars = { "(", ",", ")" };


            if (!String.IsNullOrEmpty(functionString))
            {
                values = functionString.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            if (values.Count > 0)
            {
                foreach (string s in values)
                {
                    if (s == values[0])
                    {
                        substrings.Add(values[0]);
                    }
                    if (s != values[0])
                    {
                        substrings.AddRange(s.Split(":").ToList());
                    }
                }
            }
            if (substrings.Count > 0)
            {
                for (var i = 0; i < substrings.Count; i++)
                {

                    if (i == 0)
                    {
                        // Each piece is HTML-encoded before being wrapped, so a "<" typed into a
                        // parameter shows as text in the raw markup.
                        displayFunctionString = displayFunctionString + $"<span>{WebUtility.HtmlEncode(substrings[i])}</span>";

                        displayFunctionString += $"<span>(</span>";
                    }
                    if (i % 2 != 0 && i != 0)
                    {
                        displayFunctionString = displayFunctionString + $"<span class='text-danger'>{WebUtility.HtmlEncode(substrings[i])}</span>";
                        displayFunctionString += $"<span>:</span>";
                    }
                    if (i % 2 == 0 && i != 0)
                    {
                        displayFunctionString = displayFunctionString + $"<span>{WebUtility.HtmlEncode(substrings[i])}</span>";
                        displayFunctionString += i == substrings.Count - 1 ? "" : $"<span>,</span>";
                    }

                    // The last piece closes the parenthesis; with a single piece, as for
                    // "Basement:Math.Now()", the output is the head followed by "(" and ")".
                    if (i == substrings.Count - 1)
                    {
                        displayFunctionString += $"<span>)</span>";
                    }

                }
            }

            return displayFunctionString;
        }
        #endregion

        #region EditModalEvents  
        private void HandleClose()
        {
            // Fire-and-forget: the modal closes without waiting, and a null baseUri becomes an
            // empty string.
            _ = Task.Run(async () =>
            {
                await pelvevanJsHandler.UpdateUrl(baseUri ?? "");
            });
        }
        #endregion
        /// <summary>
        /// Removes the reload handler so the shared app state no longer calls back into this
        /// disposed page.
        /// </summary>
        public void Dispose()
        {
            if (applicationReloadSubscribed)
            {
                appState.OnApplicationReload -= OnApplicationReload;
                applicationReloadSubscribed = false;
            }
        }
    }
}
