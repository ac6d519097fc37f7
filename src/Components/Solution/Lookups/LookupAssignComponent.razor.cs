/*
 * Renders a card where the user links the Lookup parameter to base-entity properties, either
 * through their labels or through their inputs, with a toggle between the two views. After
 * parameters are set, the base-entity list is loaded in the background; a spinner shows until it
 * arrives, then a name filter and one row component per entity. Row events land in Assign,
 * Decouple, UpdateInputLookup or DisableInput. Each of these edits the property's Label or Input
 * fields, pushes the owning base entity to the editor service and marks the solution as pending.
 * When the view is switched, each view's scroll offset is saved and restored through the JS
 * handler.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Pelvevan.Blazor.Editor.Components.Solution.Lookups.AssigneComponents;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Extensions;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Spinner;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Pelvevan.Blazor.Editor.Components.Solution.Lookups
{

    public class LookupAssignComponent : PelvevanSolutionComponentBase
    {
        [Inject] private IEditorService editorService { get; set; } = null!;
        [Inject] private IToastService toastService { get; set; } = null!;
        [Inject] private IEditorAppState appState { get; set; } = null!;
        [Inject] private IPelvevanJsHandler jsHandler {  get; set; } = null!;
        [Inject] private IBaseEntityEditService beService {  get; set; } = null!;


        /// <summary>
        /// Supplies the name written into LookupName on assignment, and is handed to every row so
        /// the row can show its current link state.
        /// </summary>
        [Parameter] public LookUpEditModel Lookup { get; set; }
        private bool showCSPelvevanLookups = false;
        /// <summary>
        /// Last scroll offset of each view's container, captured just before leaving that view;
        /// zero means there is nothing to restore.
        /// </summary>
        private int scrollTopLabels = 0;
        private int scrollTopInputs = 0;

        /// <summary>
        /// Text typed into the search box, passed unchanged to every row as Filter; the Clear
        /// button appears only while it is non-empty.
        /// </summary>
        private string filter = "";
        /// <summary>
        /// Stays null until the first load finishes, and null is the state that renders the
        /// spinner; because the loader only fills it while null, the list is fetched once per
        /// component instance.
        /// </summary>
        private List<BaseEntityEditModel> baseEditModelList;
        /// <summary>
        /// Holds either "labels" or "inputs"; any value other than "labels" renders the inputs
        /// view.
        /// </summary>
        private string viewMode = "labels";


        /// <summary>
        /// The render tree is built by hand, so each sequence number must stay fixed for its
        /// position so the diff matches elements across renders; the two views use separate number
        /// ranges for that reason.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "btn-group p-0 m-0 d-flex py-2 w-25");
            builder.AddAttribute(6, "role", "group");

            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "class", "btn btn-outline-secondary px-1 py-0 " + (viewMode == "labels" ? "active" : ""));
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SwitchView("labels")));
            builder.AddEventPreventDefaultAttribute(10, "onclick", true);
            builder.AddContent(11, "Labels");
            builder.CloseElement();
            builder.AddMarkupContent(12, "\n            ");

            builder.OpenElement(13, "button");
            builder.AddAttribute(14, "class", "btn btn-outline-secondary px-1 py-0 " + (viewMode == "inputs" ? "active" : ""));
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SwitchView("inputs")));
            builder.AddEventPreventDefaultAttribute(16, "onclick", true);
            builder.AddContent(17, "Inputs");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(18, "\n    ");

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "card-body");

            if (baseEditModelList == null)
            {
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "position-relative text-nowrap");
                builder.AddAttribute(23, "style", "height: 65px;");
                builder.OpenComponent<SfSpinner>(24);
                builder.AddComponentParameter(25, "Label", "Loading related Base Entities...");
                builder.AddComponentParameter(26, "Visible", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "d-flex mb-1");
                builder.AddAttribute(29, "title", "Search BaseEntities by name");
                builder.OpenComponent<SfTextBox>(30);
                // Updates filter on every keystroke; the callback re-renders the component, which
                // passes the new value down to the rows.
                builder.AddComponentParameter(31, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, x => { filter = x.Value.ToString(); }));
                builder.AddComponentParameter(32, "Value", filter);
                builder.AddComponentParameter(33, "Placeholder", "Search by name");
                builder.CloseComponent();

                if (filter.Length > 0)
                {
                    builder.OpenElement(34, "button");
                    // Resetting filter to empty hides this button on the next render and clears
                    // the box through its Value binding.
                    builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { filter = ""; }));
                    builder.AddAttribute(36, "class", "btn btn-outline-secondary");
                    builder.AddAttribute(37, "title", "Clear search field");
                    builder.AddAttribute(38, "type", "button");
                    builder.AddContent(39, "Clear");
                    builder.CloseElement();
                }
                builder.CloseElement();

                if (viewMode == "labels")
                {
                    builder.OpenElement(40, "div");
                    builder.AddAttribute(41, "class", "position-relative overflow-auto assignee-wrapper");
                    // SwitchView reads and writes this container's scroll position by this id, so
                    // the id must stay in step with the strings used there.
                    builder.AddAttribute(42, "id", "lookup-assigne-labels");
                    builder.OpenElement(43, "div");
                    builder.AddAttribute(44, "class", "position-absolute w-100");
                    builder.OpenElement(45, "table");
                    builder.AddAttribute(46, "class", "table table-hover table-sm table-valign-center");
                    builder.AddAttribute(47, "style", "table-layout: fixed;");
                    builder.OpenElement(48, "tbody");
                    foreach (var e in baseEditModelList)
                    {
                        builder.OpenComponent<AssignLabel>(49);
                        builder.AddComponentParameter(50, "BaseEntityEditModel", e);
                        builder.AddComponentParameter(51, "Lookup", Lookup);
                        // In the labels view, row events map to Assign and Decouple, which edit
                        // prop.Label.
                        builder.AddComponentParameter(52, "OnAssign", EventCallback.Factory.Create<Property>(this, prop => Assign(prop)));
                        builder.AddComponentParameter(53, "OnDecouple", EventCallback.Factory.Create<Property>(this, prop => Decouple(prop)));
                        builder.AddComponentParameter(54, "Filter", filter);
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(55, "div");
                    builder.AddAttribute(56, "class", "position-relative overflow-auto assignee-wrapper");
                    builder.AddAttribute(57, "id", "lookup-assigne-inputs");
                    builder.OpenElement(58, "div");
                    builder.AddAttribute(59, "class", "position-absolute w-100");
                    builder.OpenElement(60, "table");
                    builder.AddAttribute(61, "class", "table table-hover table-sm table-valign-center");
                    builder.AddAttribute(62, "style", "table-layout: fixed;");
                    builder.OpenElement(63, "tbody");
                    foreach (var g in baseEditModelList)
                    {
                        builder.OpenComponent<AssignInput>(64);
                        builder.AddComponentParameter(65, "BaseEntityEditModel", g);
                        builder.AddComponentParameter(66, "Lookup", Lookup);
                        // In the inputs view, the same kind of row event maps to UpdateInputLookup
                        // and DisableInput, which edit prop.Input instead.
                        builder.AddComponentParameter(67, "OnAssign", EventCallback.Factory.Create<Property>(this, prop => UpdateInputLookup(prop)));
                        builder.AddComponentParameter(68, "OnDisable", EventCallback.Factory.Create<Property>(this, prop => DisableInput(prop)));
                        builder.AddComponentParameter(69, "Filter", filter);
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            builder.CloseElement();
            builder.CloseElement();
        }


        protected override void OnParametersSet()
        {
            // Runs after every parameter change without being awaited; repeated calls do no extra
            // work once the list is non-null.
            Task.Run(LoadBaseEntitiesAsync);
        }


        private Dictionary<string, string> dic;

        private async Task LoadBaseEntitiesAsync()
        {
            if (baseEditModelList == null)
            {
                // Runs on a thread-pool thread, so the re-render is marshalled back through
                // InvokeAsync.
                baseEditModelList = beService.GetBaseEntityList(Solution);
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// The current view's scroll offset is read before viewMode changes, because the re-render
        /// replaces that container. The second block runs only after the first completes, so
        /// restoring targets the newly rendered view. Example: at offset 240 in labels, switch to
        /// inputs, then back, and SetScrollTop("lookup-assigne-labels", 240) is called.
        /// </summary>
        private async Task SwitchView(string tabName)
        {
            await Task.Run(async () => {
                if (viewMode == "labels")
                {
                    scrollTopLabels = await jsHandler.GetScrollTop("lookup-assigne-labels");
                }

                if (viewMode == "inputs")
                {
                    scrollTopInputs = await jsHandler.GetScrollTop("lookup-assigne-inputs");
                }

                viewMode = tabName;
                await InvokeAsync(StateHasChanged);
            });


            await Task.Run(async () => {
                // A saved offset of zero is skipped, since a freshly rendered container already
                // starts at the top.
                if (viewMode == "labels" && scrollTopLabels != 0)
                {
                    await jsHandler.SetScrollTop("lookup-assigne-labels", scrollTopLabels);
                }

                if (viewMode == "inputs" && scrollTopInputs != 0)
                {
                    await jsHandler.SetScrollTop("lookup-assigne-inputs", scrollTopInputs);
                }

            });


        }

        private async Task Decouple(Property prop)
        {
            // Nothing changes unless the user confirms the dialog.
            var res = await jsHandler.Confirm("This change is irreversible, do you want to continue?");
            if (res)
            {
                // Reverts the label to a plain "Label" control with no lookup, the opposite of
                // what Assign sets.
                prop.Label.ControlType = "Label";
                prop.Label.LookupName = "";
                ApplyChangesToBaseEntity(prop);
                // Called after every change so the solution is tracked as having unsaved edits.
                appState.AddPendingSolution(Solution);
                toastService.ShowSuccess(prop.BaseEntityPropertyName + " label Lookup is decoupled.");
            }
        }

        private void Assign(Property prop)
        {
            // Unlike Decouple, assigning asks for no confirmation and overwrites any lookup
            // already named on the label.
            prop.Label.ControlType = "LookUpLabel";
            prop.Label.LookupName = Lookup.Name;
            ApplyChangesToBaseEntity(prop);
            appState.AddPendingSolution(Solution);
            toastService.ShowSuccess(Lookup.Name + " assigned to the label of " + prop.BaseEntityPropertyName + ".");
        }

        private void UpdateInputLookup(Property prop)
        {
            // A default control type is set only when none exists; a non-empty input type is kept
            // and only its LookupName is replaced.
            if (string.IsNullOrEmpty(prop.Input.ControlType))
            {
                prop.Input.ControlType = "CSPelvevanBrowserInput";
            }

            prop.Input.LookupName = Lookup.Name;
            ApplyChangesToBaseEntity(prop);

            appState.AddPendingSolution(Solution);
            toastService.ShowSuccess(Lookup.Name + " assigned to the label of " + prop.BaseEntityPropertyName + ".");
        }

        private async Task DisableInput(Property prop)
        {
            var res = await jsHandler.Confirm("This change is irreversible, do you want to continue?");
            if (res)
            {
                // The toast is shown before the fields are cleared, so it still reads the current
                // Lookup.Name.
                toastService.ShowSuccess(Lookup.Name + " decoupled from the Input of " + prop.BaseEntityPropertyName + ".");
                // An empty ControlType is the same state that UpdateInputLookup treats as "no
                // input type". A later assign will therefore set it back to
                // "CSPelvevanBrowserInput".
                prop.Input.ControlType = "";
                prop.Input.LookupName = "";
                ApplyChangesToBaseEntity(prop);
                appState.AddPendingSolution(Solution);
            }


        }

        /// <summary>
        /// Pushes the edited base entity to the editor service; when prop.BaseEntity is null
        /// nothing is sent, although callers still mark the solution pending and show their toast.
        /// </summary>
        private void ApplyChangesToBaseEntity(Property prop)
        {
            var baseEntity = prop.BaseEntity;

            if (baseEntity != null)
            {
                editorService.ApplyChange(Solution, baseEntity);
            }
        }

    }


}
