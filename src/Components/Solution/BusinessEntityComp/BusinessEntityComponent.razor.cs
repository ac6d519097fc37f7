/*
 * Renders the editor for one business entity received as a cascading value. With no entity it
 * shows only a placeholder message; otherwise it shows a breadcrumb, an apply-changes bar, a
 * four-tab editor and a modal dialog for copying the entity under a new name. The render tree is
 * built by hand and wrapped in a cascading list of editor suggestions that is rebuilt on every
 * render. Tab selection is turned into URI updates through the injected URI service, and the
 * component also listens to that service's event to rewrite its own Uri, subscribing in
 * OnInitialized and unsubscribing in Dispose. Copying starts in StartCloning, which seeds the
 * dialog input, and finishes in SaveBusinessEntityPreCheck, which validates the name before
 * handing the clone to the editor service.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Core;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Buttons;
using Newtonsoft.Json;
using Pluralize.NET;
using Syncfusion.Blazor;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.DashboardTab;
using Microsoft.AspNetCore.WebUtilities;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel;
using Pelvevan.Models;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;

/// <summary>
/// The base class supplies Solution, which the list reload and the clone step both use. IDisposable
/// exists so the URI event handler attached in OnInitialized is detached again.
/// </summary>
public class BusinessEntityComponent : PelvevanSolutionComponentBase, IDisposable
{
    #region Services

    /// <summary>
    /// Reloaded from the list service for the current Solution at the end of every OnParametersSet.
    /// </summary>
    private List<BusinessEntityListEditModel> belList = new List<BusinessEntityListEditModel>();
    [Inject] private ISolutionService solutionService { get; set; }
    [Inject] private JsonSerializerSettings jsonSettings { get; set; }
    [Inject] private IActionEditService actionEditService { get; set; }
    [Inject] private IEditorService ES { get; set; }
    [Inject] private IPluralize pluralize { get; set; }
    [Inject] private IBusinessEntityListEditService belService { get; set; }
    [Inject] private IBusinessEntityEditService businessEES { get; set; }
    [Inject] private IPelvevanJsHandler jsHandler { get; set; }
    [Inject] private IAppUriUpdate uriUpdate { get; set; }
    [Inject] private IEditorAppState appState { get; set; }
    #endregion

    #region CascadingVariables
    
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BSE { get; set; }


    /// <summary>
    /// Entities whose names a copy must not reuse; SaveBusinessEntityPreCheck compares against it
    /// with exact, case-sensitive string equality.
    /// </summary>
    [CascadingParameter(Name = "BeList")] public List<BusinessEntityEditModel> BeList { get; set; }
    private bool listSelectionChanged { get; set; } = false;
    
    [Parameter] public EventCallback<Dictionary<string, BusinessEntityEditModel>> OnNewBSEAdded { get; set; }

    /// <summary>
    /// A tab ID such as "Actions", turned into a tab index in OnParametersSet.
    /// </summary>
    [Parameter] public string? SelectedTabName { get; set; }

    #endregion
    
    /// <summary>
    /// Captured during rendering, so it is null before the first render; OnParametersSet and
    /// OnSelect use it to look up tab items.
    /// </summary>
    private SfTab? businessTab;
    /// <summary>
    /// Index of the active tab, kept in sync with SfTab through SelectedItem and
    /// SelectedItemChanged.
    /// </summary>
    int selectedTab;
    /// <summary>
    /// Visibility of the copy dialog, set by StartCloning and cleared after a successful save.
    /// </summary>
    private bool secondBSEPopup = false;
    /// <summary>
    /// Created anew by StartCloning and after each successful save; the dialog binds its name, UI
    /// name and controller switch, and lists its Errors.
    /// </summary>
    private CloneBusinessEntityInput clonedBusinessEntityInput { get;  set; }

    private BusinessEntityBreadCrumbComponent? breadCrumb;
    
    [Parameter]public string? Uri { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Without a cascaded entity, only this static message is emitted, so no tabs, dialog or
        // suggestion cascade exist in that state.
        if (BSE == null)
        {
            builder.AddMarkupContent(0, "<div class=\" h-100 d-flex align-items-center justify-content-center radial-background\"><div class><h1 class=\"display-4\">Business Entity not selected!</h1>\n            <p class=\"lead\">Please select a Business Entity from the list</p></div></div>");
            return;
        }

        // Descendants get the suggestion list under the name "SuggestionVariables", and it is
        // recomputed on every render, so it follows changes to BSE.
        builder.OpenComponent<CascadingValue<List<MonacoSuggestionModel>>>(1);
        builder.AddAttribute(2, "Name", "SuggestionVariables");
        builder.AddAttribute(3, "Value", GetSbeSuggestions());
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(body =>
        {
            body.OpenComponent<BusinessEntityBreadCrumbComponent>(5);
            body.AddAttribute(6, "Uri", Uri);
            // Kept so UpdateUI can ask the breadcrumb to refresh itself.
            body.AddComponentReferenceCapture(7, value => breadCrumb = (BusinessEntityBreadCrumbComponent)value);
            body.CloseComponent();

            body.OpenElement(8, "div");
            body.AddAttribute(9, "class", "d-flex align-items-center");
            body.OpenComponent<ApplyChangeComponent>(10);
            body.AddAttribute(11, "EditModel", (BaseEditModel)BSE);
            body.CloseComponent();
            body.OpenElement(12, "div");
            body.AddAttribute(13, "class", "ms-auto me-2");
            body.OpenElement(14, "button");
            body.AddAttribute(15, "class", "btn btn-primary");
            body.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, StartCloning));
            body.AddContent(17, "Make A Copy");
            body.CloseElement();
            body.CloseElement();
            body.CloseElement();

            body.OpenComponent<SfTab>(18);
            body.AddAttribute(19, "SelectedItem", selectedTab);
            // Writing the new index back here keeps a later re-render from sending the tab back to
            // the old selectedTab value.
            body.AddAttribute(20, "SelectedItemChanged", EventCallback.Factory.Create<int>(this, value => { selectedTab = value; }));
            body.AddAttribute(21, "ChildContent", (RenderFragment)RenderTabContent);
            body.AddComponentReferenceCapture(22, value => businessTab = (SfTab)value);
            body.CloseComponent();

            body.OpenComponent<SfDialog>(23);
            body.AddAttribute(24, "CloseOnEscape", true);
            body.AddAttribute(25, "IsModal", true);
            body.AddAttribute(26, "ShowCloseIcon", true);
            body.AddAttribute(27, "MinHeight", "500px");
            body.AddAttribute(28, "Width", "700px");
            body.AddAttribute(29, "Visible", secondBSEPopup);
            // Keeps secondBSEPopup false when the user closes the dialog with Escape or the close
            // icon; otherwise the next render would show it again.
            body.AddAttribute(30, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { secondBSEPopup = value; }));
            body.AddAttribute(31, "ChildContent", (RenderFragment)RenderCloneDialog);
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the SfTab body: both animation directions set to no effect with a 50 ms duration, the
    /// select and selecting handlers, and four tab items with fixed indexes 0 to 3.
    /// </summary>
    private void RenderTabContent(RenderTreeBuilder tabs)
    {
        tabs.OpenComponent<TabAnimationSettings>(0);
        tabs.AddAttribute(1, "ChildContent", (RenderFragment)(animation =>
        {
            animation.OpenComponent<TabAnimationPrevious>(0);
            animation.AddAttribute(1, "Effect", AnimationEffect.None);
            animation.AddAttribute(2, "Duration", 50);
            animation.CloseComponent();
            animation.OpenComponent<TabAnimationNext>(3);
            animation.AddAttribute(4, "Effect", AnimationEffect.None);
            animation.AddAttribute(5, "Duration", 50);
            animation.CloseComponent();
        }));
        tabs.CloseComponent();

        tabs.OpenComponent<TabEvents>(2);
        // Selected runs after a tab change and updates the URI; Selecting runs before it and can
        // cancel the change.
        tabs.AddAttribute(3, "Selected", EventCallback.Factory.Create<SelectEventArgs>(this, OnSelect));
        tabs.AddAttribute(4, "Selecting", EventCallback.Factory.Create<SelectingEventArgs>(this, DisableSwiping));
        tabs.CloseComponent();

        tabs.OpenComponent<TabItems>(5);
        tabs.AddAttribute(6, "ChildContent", (RenderFragment)(items =>
        {
            // Each tab's ID is also its header text. These IDs are what OnSelect writes into the
            // URI and what SelectedTabName is matched against, so "Layouts" maps to index 3.
            AddTabItem(items, "Edit", 0, content =>
            {
                content.OpenComponent<EditTabComponent>(0);
                content.AddAttribute(1, "Uri", Uri);
                content.CloseComponent();
            });
            AddTabItem(items, "QuickEditor", 1, content =>
            {
                content.OpenComponent<QuickEditorTabCompnent>(0);
                content.AddAttribute(1, "Uri", Uri);
                content.CloseComponent();
            });
            AddTabItem(items, "Actions", 2, content =>
            {
                content.OpenComponent<ActionTabComponent>(0);
                content.AddAttribute(1, "Uri", Uri);
                content.CloseComponent();
            });
            AddTabItem(items, "Layouts", 3, content =>
            {
                content.OpenComponent<DashboardTabComponent>(0);
                content.AddAttribute(1, "Uri", Uri);
                // Unlike the other tabs, the layouts tab is given the entity directly as well as
                // the Uri.
                content.AddAttribute(2, "BSE", BSE);
                content.CloseComponent();
            });
        }));
        tabs.CloseComponent();
    }

    /// <summary>
    /// Static because it uses only its arguments; id serves as both the item ID and the header
    /// text, and content becomes the tab body.
    /// </summary>
    private static void AddTabItem(RenderTreeBuilder items, string id, int tabIndex, RenderFragment content)
    {
        items.OpenComponent<TabItem>(0);
        items.AddAttribute(1, "ID", id);
        items.AddAttribute(2, "TabIndex", tabIndex);
        items.AddAttribute(3, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenComponent<TabHeader>(0);
            header.AddAttribute(1, "Text", id);
            header.CloseComponent();
        }));
        items.AddAttribute(4, "ContentTemplate", content);
        items.CloseComponent();
    }

    /// <summary>
    /// Builds the copy dialog: a fixed header, validation messages from the last Add attempt,
    /// inputs bound to clonedBusinessEntityInput, and one Add button.
    /// </summary>
    private void RenderCloneDialog(RenderTreeBuilder dialog)
    {
        dialog.OpenComponent<DialogTemplates>(0);
        dialog.AddAttribute(1, "Header", (RenderFragment)(header =>
        {
            header.AddMarkupContent(0, "<div>\n                        Add BusinessEntity\n                    </div>");
        }));
        dialog.AddAttribute(2, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "bse-content");
            // One red line per error, each prefixed with "* "; the list is empty until Add has
            // been pressed at least once.
            foreach (var error in clonedBusinessEntityInput.Errors)
            {
                content.OpenElement(2, "div");
                content.AddAttribute(3, "class", "text-danger");
                content.AddContent(4, "* " + error.Message);
                content.CloseElement();
            }

            content.OpenElement(5, "div");
            content.AddAttribute(6, "class", "d-flex w-50");
            content.AddMarkupContent(7, "<div class=\"w-25\">Name</div>");
            content.OpenElement(8, "div");
            content.AddAttribute(9, "class", "w-75");
            content.OpenComponent<SfTextBox>(10);
            content.AddAttribute(11, "Value", clonedBusinessEntityInput.BusinessEntityName);
            content.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { clonedBusinessEntityInput.BusinessEntityName = value; }));
            // Supplying ValueExpression along with Value and ValueChanged gives SfTextBox the same
            // wiring as @bind-Value, naming the bound property.
            content.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => clonedBusinessEntityInput.BusinessEntityName));
            content.CloseComponent();
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(14, "div");
            content.AddAttribute(15, "class", "d-flex w-50 mt-2");
            content.AddMarkupContent(16, "<div class=\"w-25\">Ui Name</div>");
            content.OpenElement(17, "div");
            content.AddAttribute(18, "class", "w-75");
            content.OpenComponent<SfTextBox>(19);
            content.AddAttribute(20, "Placeholder", "The default ui name is Business Entity name ");
            content.AddAttribute(21, "Value", clonedBusinessEntityInput.BusinessEntityUiName);
            content.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { clonedBusinessEntityInput.BusinessEntityUiName = value; }));
            content.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => clonedBusinessEntityInput.BusinessEntityUiName));
            content.CloseComponent();
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(24, "div");
            content.AddAttribute(25, "class", "d-flex w-100 mt-2");
            content.AddMarkupContent(26, "<div class=\"w-25\">BusinessController</div>");
            content.OpenElement(27, "div");
            content.AddAttribute(28, "class", "w-75");
            // Sets whether the copy includes a controller, passed on to the clone call with the
            // rest of the input.
            content.OpenComponent<SfSwitch<bool>>(29);
            content.AddAttribute(30, "Checked", clonedBusinessEntityInput.IncludeController);
            content.AddAttribute(31, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => { clonedBusinessEntityInput.IncludeController = value; }));
            content.AddAttribute(32, "CheckedExpression", (Expression<Func<bool>>)(() => clonedBusinessEntityInput.IncludeController));
            content.CloseComponent();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }));
        dialog.CloseComponent();

        dialog.OpenComponent<DialogButtons>(3);
        dialog.AddAttribute(4, "ChildContent", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<DialogButton>(0);
            buttons.AddAttribute(1, "IsPrimary", true);
            // Runs validation; when any check fails the dialog stays open and shows the messages.
            buttons.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBusinessEntityPreCheck));
            buttons.AddAttribute(3, "ChildContent", (RenderFragment)(label => label.AddContent(0, "Add")));
            buttons.CloseComponent();
        }));
        dialog.CloseComponent();
    }

    /// <summary>
    /// Starts with the security suggestions from the action edit service, then lets the static
    /// helper add the current entity's suggestions with the label "Local".
    /// </summary>
    private List<MonacoSuggestionModel> GetSbeSuggestions()
    {
        var suggestions = new List<MonacoSuggestionModel>();
        suggestions.AddRange(actionEditService.GetSecuritySuggestions());
       
        ActionEditService.AddBusinessEntitySuggestions(suggestions, BSE, "Local");
        return suggestions;
    }
    
    
    protected override void OnInitialized()
    {
        // Paired with the removal in Dispose, so a disposed component no longer rewrites Uri when
        // the event is raised.
        uriUpdate.BSEUriUpdate += OnBSEUriUpdate;
    }

    /// <summary>
    /// Keeps the part of Uri before the first "BusinessEntities" and appends the new path. For
    /// example, Uri "/s/BusinessEntities/A/Edit" with UriPath "BusinessEntities/B" gives
    /// "/s/BusinessEntities/B". If Uri lacks that word, Split returns the whole string and the path
    /// is appended after it.
    /// </summary>
    private void OnBSEUriUpdate(UriInfo uri)
    {
        var newUri = uri.UriPath;
        var oldUri = Uri.Split("BusinessEntities");
        Uri = oldUri[0] + newUri;
    }

    public void Dispose()
    {
        uriUpdate.BSEUriUpdate -= OnBSEUriUpdate;
    }

    /// <summary>
    /// SelectedTabName is applied only when an entity is present and the tab reference already
    /// exists, which requires a prior render. An unknown ID falls back to the first tab. The list
    /// reload runs in every case.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (BSE != null)
        {
            if (!string.IsNullOrEmpty(SelectedTabName))
            {
                if (businessTab != null)
                {
                    var tab = businessTab.GetTabItemById(SelectedTabName);
                    if (tab == null)
                    {
                        selectedTab = 0;
                    }
                    else
                    {
                        selectedTab = tab.TabIndex;
                    }
                }
            }
        }

        belList = belService.GetList(Solution);
    }


    /// <summary>
    /// Reads the ID of the newly chosen tab. With an ID, it goes into the URI as the only segment
    /// and the list accordion is deselected. Without one, the URI holds just the entity name, and
    /// the accordion is selected exactly when Uri contains "/list", ignoring case.
    /// </summary>
    private void OnSelect(SelectEventArgs args)
    {
        var tabId = businessTab.GetTabItemByIndex(args.SelectedIndex)?.ID;
        if (string.IsNullOrEmpty(tabId))
        {
            var uriInfo = new UriInfo(false, false, UriInfo.UriEntityType.BusinessEntity, BSE.Name, new List<string>());
            uriUpdate.InvokeBSEUriUpdate(uriInfo);
            if (!string.IsNullOrEmpty(Uri))
            {
                if (Uri.ToLower().Contains("/list"))
                {
                    appState.InvokeListAccordionSelected(true);
                }
                else
                {
                    appState.InvokeListAccordionSelected(false);
                }
            }
        }
        else
        {
            uriUpdate.InvokeBSEUriUpdate(new UriInfo(false, false, UriInfo.UriEntityType.BusinessEntity, BSE.Name,
                new List<string> { tabId ?? "" }));
            appState.InvokeListAccordionSelected(false);
        }
    }

    /// <summary>
    /// Public hook so other code can refresh the breadcrumb; does nothing before the breadcrumb
    /// reference has been captured.
    /// </summary>
    public void UpdateUI()
    {
        breadCrumb?.ChangeState();
    }

    /// <summary>
    /// Cancels tab changes started by a swipe, so tabs switch only by header click or by binding.
    /// </summary>
    public void DisableSwiping(SelectingEventArgs args)
    {
        if (args.IsSwiped)
        {
            args.Cancel = true;
        }
    }

    /// <summary>
    /// Errors is reset first, so only the current attempt's messages show. The checks add up: a
    /// name that matches an existing one and is also plural yields two messages.
    /// </summary>
    private void SaveBusinessEntityPreCheck()
    {
        clonedBusinessEntityInput.Errors = new Errors();
        if (string.IsNullOrEmpty(clonedBusinessEntityInput.BusinessEntityName))
        {
            clonedBusinessEntityInput.Errors.Add(new Error("Name is empty"));
        }

        // StartCloning seeds the source entity's own name, so if BeList contains that entity this
        // check fails until the user edits the name.
        if (BeList.Any(x => x.Name == clonedBusinessEntityInput.BusinessEntityName))
        {
            clonedBusinessEntityInput.Errors.Add(new Error("Duplicated Name"));
        }

        // Uses the injected pluralizer, so a word it treats as plural, such as "Orders", is
        // rejected in favour of "Order".
        if (pluralize.IsPlural(clonedBusinessEntityInput.BusinessEntityName))
        {
            clonedBusinessEntityInput.Errors.Add(new Error("Name is plural , Please enter singular word"));
        }

        // On success the clone is made, then the input is replaced so old values do not carry
        // over, the dialog closes, the solution is marked pending and its cache entry is removed.
        if (clonedBusinessEntityInput.Errors.Count == 0)
        {
            ES.CloneBusinessEntity(Solution, BSE, clonedBusinessEntityInput);
            clonedBusinessEntityInput = new CloneBusinessEntityInput();
            secondBSEPopup = false;
            appState.AddPendingSolution(Solution);
            solutionService.RemoveCache(Solution);
        }
    }

    /// <summary>
    /// Each opening starts from a new input, which clears earlier errors and fields. The name field
    /// is prefilled with the source entity's name, or null when no entity is set.
    /// </summary>
    private void StartCloning()
    {
        clonedBusinessEntityInput = new CloneBusinessEntityInput();
        clonedBusinessEntityInput.BusinessEntityName = BSE?.Name;
        secondBSEPopup = true;
    }
}
