/*
 * Renders an editor page where a solution's dynamic menus can be listed, filtered, created,
 * edited, discarded and deleted. OnParametersSetAsync loads the solution named by the SolutionId
 * route value and its configurations. It also picks the selected menu from DynamicMenuName or a
 * "new" query key, and subscribes once to the app reload event, which Dispose removes.
 * BuildRenderTree shows either an error or a two-pane Syncfusion splitter: the menu list with a
 * filter on the left, and on the right a DynamicMenuComponent bound to SelectedSdm, whose
 * callbacks go to UpsertMenu and Discard. SelectedSdm, originalSdm, filter, error and
 * SolutionConfigurations are shared page state that the handlers change before asking for a
 * rerender.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Pelvevan.Models;
using Pelvevan.Models.PelvevanMenus;
using Pelvevan.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Services.EditorServices;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Data;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Components.Pages;

[Layout(typeof(Shared.EditorMainLayout))]
[Route("/Editor/{SolutionId}/Buildings/DynamicMenus")]
[Route("/Editor/{SolutionId}/Buildings/DynamicMenus/{DynamicMenuName}")]
public partial class DynamicMenusPage : PelvevanSolutionComponentBase, IDisposable 
{

    // Services
    [Inject]
    NavigationManager navManager { get; set; }

    /// <summary>
    /// Used for the confirm prompts before switching away from unsaved edits and before deleting,
    /// and for UpdateUrl when a menu is selected.
    /// </summary>
    [Inject]
    IPelvevanJsHandler jsHandler { get; set; }

    /// <summary>
    /// Raises OnApplicationReload, which the page handles, and receives AddPendingSolution after
    /// every upsert.
    /// </summary>
    [Inject]
    IEditorAppState appState { get; set; }

    [Inject]
    IEditorService editService { get; set; }

    /// <summary>
    /// Loads the solution and its configurations by id and persists the whole configurations object
    /// on upsert and delete.
    /// </summary>
    [Inject]
    ISolutionService solutionService { get; set; }

    // Fields
    string? error;

    /// <summary>
    /// Renders nothing while Solution is null; once it is set, Solution is cascaded under the name
    /// "Solution" and the body is wrapped in an AuthorizeView. Each sequence number is a fixed
    /// literal per call site, which Blazor's diffing relies on, so new frames need their own
    /// numbers rather than reused ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (Solution != null)
        {
            __builder.OpenComponent<CascadingValue<Pelvevan.Application.PelvevanSolution>>(0);
            __builder.AddComponentParameter(1, "Name", "Solution");
            __builder.AddComponentParameter(2, "Value", Solution);
            __builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(solutionBuilder =>
            {
                solutionBuilder.OpenComponent<AuthorizeView>(4);
                // The Roles value is the solution configuration's name, so only users holding a
                // role of that exact name reach the editor; others get the NotAuthorized fragment.
                solutionBuilder.AddComponentParameter(5, "Roles", Solution.Configuration.Name);
                solutionBuilder.AddComponentParameter(6, "Authorized", (RenderFragment<AuthenticationState>)(securityContext => authorizedBuilder =>
                {
                    // A non-empty error replaces the whole splitter, so the list and editor are
                    // hidden until a later parameter set clears it.
                    if (error != null && error.Length > 0)
                    {
                        authorizedBuilder.OpenElement(7, "div");
                        authorizedBuilder.AddAttribute(8, "class", "alert alert-danger");
                        authorizedBuilder.AddAttribute(9, "role", "alert");
                        authorizedBuilder.AddContent(10, error);
                        authorizedBuilder.CloseElement();
                    }
                    else
                    {
                        authorizedBuilder.OpenComponent<Syncfusion.Blazor.Layouts.SfSplitter>(11);
                        authorizedBuilder.AddComponentParameter(12, "ChildContent", (RenderFragment)(splitterBuilder =>
                        {
                            splitterBuilder.OpenComponent<Syncfusion.Blazor.Layouts.SplitterPanes>(13);
                            splitterBuilder.AddComponentParameter(14, "ChildContent", (RenderFragment)(panesBuilder =>
                            {
                                panesBuilder.OpenComponent<Syncfusion.Blazor.Layouts.SplitterPane>(15);
                                panesBuilder.AddComponentParameter(16, "Collapsible", true);
                                panesBuilder.AddComponentParameter(17, "Resizable", true);
                                // Left pane holding the menu list: fixed at 220px initially, and
                                // the user can collapse or resize it.
                                panesBuilder.AddComponentParameter(18, "Size", "220px");
                                panesBuilder.AddComponentParameter(19, "ChildContent", (RenderFragment)(listBuilder =>
                                {
                                    listBuilder.OpenElement(20, "div");
                                    // While SolutionConfigurations is null the spinner wrapper is
                                    // shown; once loaded it gets "d-none" and the spinner's
                                    // Visible turns false, so the spinner stays in the tree but is
                                    // hidden.
                                    listBuilder.AddAttribute(21, "class", "position-relative mt-5 " + (this.SolutionConfigurations != null ? "d-none" : ""));
                                    listBuilder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(22);
                                    listBuilder.AddComponentParameter(23, "Label", "Loading DynamicMenus");
                                    listBuilder.AddComponentParameter(24, "Visible", this.SolutionConfigurations == null);
                                    listBuilder.CloseComponent();
                                    listBuilder.CloseElement();
                                    if (this.SolutionConfigurations != null)
                                    {
                                        listBuilder.OpenElement(25, "div");
                                        listBuilder.AddAttribute(26, "class", "p-1");

                                        listBuilder.OpenElement(27, "div");
                                        listBuilder.AddAttribute(28, "class", "d-flex justify-content-between mb-1");
                                        listBuilder.OpenElement(29, "button");
                                        listBuilder.AddAttribute(30, "type", "button");
                                        listBuilder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
                                        listBuilder.AddAttribute(32, "class", "btn btn-primary");
                                        listBuilder.AddContent(33, "New Menu");
                                        listBuilder.CloseElement();
                                        listBuilder.CloseElement();
                                        listBuilder.AddMarkupContent(34, "\n");

                                        listBuilder.OpenElement(35, "div");
                                        listBuilder.AddAttribute(36, "class", "d-flex");
                                        listBuilder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(37);
                                        // The filter is set both on ValueChange and on each input
                                        // event, so the list narrows while the user types rather
                                        // than only after the box loses focus.
                                        listBuilder.AddComponentParameter(38, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangedEventArgs>(this, (Syncfusion.Blazor.Inputs.ChangedEventArgs x) => filter = x.Value));
                                        listBuilder.AddComponentParameter(39, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, (ChangeEventArgs x) => filter = x.Value.ToString()));
                                        listBuilder.CloseComponent();
                                        // The Clear button appears only while the filter is
                                        // non-empty, and clicking it resets the filter to an empty
                                        // string, which matches every menu again.
                                        if (filter.Length > 0)
                                        {
                                            listBuilder.OpenElement(40, "button");
                                            listBuilder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => filter = ""));
                                            listBuilder.AddAttribute(42, "class", "btn btn-outline-secondary");
                                            listBuilder.AddContent(43, "Clear");
                                            listBuilder.CloseElement();
                                        }
                                        listBuilder.CloseElement();
                                        listBuilder.AddMarkupContent(44, "\n");

                                        listBuilder.OpenElement(45, "div");
                                        listBuilder.AddAttribute(46, "class", "list-group pr-2 ");
                                        // The "no Menu" message checks the unfiltered count, so
                                        // when menus exist but none match the filter, the list is
                                        // simply empty with no message.
                                        if (SolutionConfigurations.Building.DynamicMenus.Menus.Count == 0)
                                        {
                                            listBuilder.AddMarkupContent(47, "<div><small>There is no Menu. make a new one!</small></div>");
                                        }
                                        else
                                        {
                                            // string.Contains is ordinal and case-sensitive:
                                            // filter "Main" matches "MainMenu" but not "mainmenu",
                                            // and the empty filter matches all names.
                                            foreach (var sdm in SolutionConfigurations.Building.DynamicMenus.Menus.Where(x => x.Name.Contains(filter)))
                                            {
                                                listBuilder.OpenElement(48, "div");
                                                listBuilder.AddAttribute(49, "class", "main-card-container  d-flex");
                                                listBuilder.AddAttribute(50, "title", sdm.Name);

                                                listBuilder.OpenElement(51, "div");
                                                listBuilder.AddAttribute(52, "class", "button-container w-100");
                                                listBuilder.OpenElement(53, "button");
                                                listBuilder.AddAttribute(54, "type", "button");
                                                // Each foreach iteration has its own sdm variable,
                                                // so every row's click and delete handlers act on
                                                // that row's menu.
                                                listBuilder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectDynamicMenu(sdm)));
                                                listBuilder.AddAttribute(56, "class", "py-2 list-group-item list-group-item-action " + (sdm == SelectedSdm ? "active" : "") + " ");
                                                listBuilder.AddContent(57, sdm.Name);
                                                listBuilder.CloseElement();
                                                listBuilder.CloseElement();
                                                listBuilder.AddMarkupContent(58, "\n");

                                                listBuilder.OpenElement(59, "div");
                                                listBuilder.AddAttribute(60, "class", "side-btn-container");
                                                listBuilder.OpenElement(61, "button");
                                                listBuilder.AddAttribute(62, "class", "btn");
                                                listBuilder.AddAttribute(63, "title", "Delete Dynamic Menu");
                                                // Per-row delete; the confirmation prompt and saving
                                                // happen in Delete.
                                                listBuilder.AddAttribute(64, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(sdm)));
                                                listBuilder.AddMarkupContent(65, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                                                listBuilder.CloseElement();
                                                listBuilder.CloseElement();

                                                listBuilder.CloseElement();
                                            }
                                        }
                                        listBuilder.CloseElement();

                                        listBuilder.CloseElement();
                                    }
                                }));
                                panesBuilder.CloseComponent();
                                panesBuilder.AddMarkupContent(66, "\n");

                                panesBuilder.OpenComponent<Syncfusion.Blazor.Layouts.SplitterPane>(67);
                                panesBuilder.AddComponentParameter(68, "Resizable", false);
                                panesBuilder.AddComponentParameter(69, "ChildContent", (RenderFragment)(contentBuilder =>
                                {
                                    // Right pane: cascades SolutionConfigurations under the name
                                    // "SolutionConfigurations" to the editor component below it.
                                    if (Solution != null)
                                    {
                                        contentBuilder.OpenComponent<CascadingValue<SolutionConfigurations>>(70);
                                        contentBuilder.AddComponentParameter(71, "Name", "SolutionConfigurations");
                                        contentBuilder.AddComponentParameter(72, "Value", SolutionConfigurations);
                                        contentBuilder.AddComponentParameter(73, "ChildContent", (RenderFragment)(menuBuilder =>
                                        {
                                            // There are three outcomes: a selected menu shows the
                                            // editor; no name in the route shows the "not
                                            // selected" prompt; a name that matched no menu shows
                                            // the "does not exist" prompt.
                                            if (SelectedSdm != null)
                                            {
                                                menuBuilder.OpenComponent<Pelvevan.Blazor.Editor.Components.Solution.Buildings.DynamicMenu.DynamicMenuComponent>(74);
                                                menuBuilder.AddComponentParameter(75, "Menu", SelectedSdm);
                                                // Apply in the editor goes to UpsertMenu and discard
                                                // goes to Discard, both with this page as the
                                                // callback receiver, so Blazor rerenders the page
                                                // after they finish.
                                                menuBuilder.AddComponentParameter(76, "OnMenuUpsert", EventCallback.Factory.Create<PelvevanDynamicMenu>(this, UpsertMenu));
                                                menuBuilder.AddComponentParameter(77, "OnDiscard", EventCallback.Factory.Create<PelvevanDynamicMenu>(this, Discard));
                                                menuBuilder.CloseComponent();
                                            }
                                            else if (string.IsNullOrEmpty(DynamicMenuName))
                                            {
                                                menuBuilder.AddMarkupContent(78, "<div class=\" h-100 d-flex align-items-center justify-content-center radial-background\"><div class><h1 class=\"display-4\">Pelvevan menu not selected!</h1>\n<p class=\"lead\">Please select a menu from the list or create a new one.</p></div></div>");
                                            }
                                            else
                                            {
                                                menuBuilder.AddMarkupContent(79, "<div class=\" h-100 d-flex align-items-center justify-content-center radial-background\"><div class><h1 class=\"display-4\">Pelvevan does not exist!</h1>\n<p class=\"lead\">Please select a menu from the list or create a new one.</p></div></div>");
                                            }
                                        }));
                                        contentBuilder.CloseComponent();
                                    }
                                }));
                                panesBuilder.CloseComponent();
                            }));
                            splitterBuilder.CloseComponent();
                        }));
                        authorizedBuilder.CloseComponent();
                    }
                }));
                // Unauthorized users see the Login component for this solution's configuration
                // name instead of the editor.
                solutionBuilder.AddComponentParameter(80, "NotAuthorized", (RenderFragment<AuthenticationState>)(securityContext => loginBuilder =>
                {
                    loginBuilder.OpenComponent<Pelvevan.Blazor.Components.User.Login>(81);
                    loginBuilder.AddComponentParameter(82, "SolutionName", Solution.Configuration.Name);
                    loginBuilder.CloseComponent();
                }));
                solutionBuilder.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// First route segment after /Editor; it must parse as a Guid, otherwise OnParametersSetAsync
    /// sets the "solutionIdNotValid" error.
    /// </summary>
    [Parameter]
    public string SolutionId { get; set; }

    /// <summary>
    /// Optional last route segment; it is matched exactly against menu names to choose the
    /// initially selected menu.
    /// </summary>
    [Parameter]
    public string? DynamicMenuName { get; set; }

    /// <summary>
    /// Runs on every parameter set, including navigation between menu URLs, so selection is
    /// recomputed from the route each time. The error is cleared first, and the synchronous service
    /// calls run inside Task.Run.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        error = null;
        await Task.Run(() =>
        {
            // The Guid parse only validates the format; the original string is what is passed to
            // GetSolutionById and used in baseUri.
            if (SolutionId != null && Guid.TryParse(SolutionId, out var g))
            {
                base.Solution = solutionService.GetSolutionById(SolutionId);
                // The flag keeps repeated parameter sets from adding the reload handler more than
                // once, and Dispose uses it to know whether to unsubscribe.
                if (!applicationReloadSubscribed)
                {
                    appState.OnApplicationReload += OnApplicationReload;
                    applicationReloadSubscribed = true;
                }

                if (Solution == null)
                {
                    // Setting error here makes BuildRenderTree show the alert instead of the
                    // splitter.
                    error = "solution not found!";
                }
                SolutionConfigurations = solutionService.GetSolutionConfigurations(Solution);

                // Prefix used by SelectDynamicMenu: for SolutionId X, selecting menu "Main"
                // produces BaseUri + "Editor/X/Buildings/DynamicMenus/Main".
                this.baseUri = navManager.BaseUri + "Editor/" + SolutionId + "/Buildings/DynamicMenus";

                // The name lookup runs only when a name is given and the Building, DynamicMenus
                // and Menus chain is all non-null; any other case falls through to the "new" query
                // check.
                if (DynamicMenuName != null && SolutionConfigurations.Building != null && SolutionConfigurations.Building.DynamicMenus != null && SolutionConfigurations.Building.DynamicMenus.Menus != null)
                {
                    SelectedSdm = SolutionConfigurations.Building.DynamicMenus.Menus.FirstOrDefault(x => x.Name == DynamicMenuName);
                    // The clone is the snapshot that Discard restores, so it has to be taken
                    // before the editor starts changing SelectedSdm.
                    if (SelectedSdm != null)
                        originalSdm = SelectedSdm.Clone();
                }
                else
                {

                    var queryFromUri = new Uri(navManager.Uri).Query;
                    var queryParams = QueryHelpers.ParseQuery(queryFromUri);
                    // Only the presence of the "new" key matters, not its value; the result is the
                    // same unsaved, tracked menu that AddNew creates.
                    if (queryParams.ContainsKey("new"))
                    {
                        SelectedSdm = new PelvevanDynamicMenu(true);
                        SelectedSdm.AttachTracker(new ChangeTracker(), true);
                    }
                }

            }
            else
            {
                error = "solutionIdNotValid";
            }


        });

    }

    bool applicationReloadSubscribed = false;
    /// <summary>
    /// Refreshes only Solution, not SolutionConfigurations. The event may be raised outside the
    /// renderer's context, so StateHasChanged goes through InvokeAsync and the returned task is
    /// discarded.
    /// </summary>
    void OnApplicationReload()
    {
        base.Solution = solutionService.GetSolutionById(SolutionId);
        _ = InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Unsubscribing stops appState from holding a reference to this page and from calling
    /// OnApplicationReload after the component is gone.
    /// </summary>
    public void Dispose()
    {
        if (applicationReloadSubscribed)
        {
            appState.OnApplicationReload -= OnApplicationReload;
            applicationReloadSubscribed = false;
        }
    }

    /// <summary>
    /// Must never be null, because rendering reads filter.Length and passes it to Contains; it
    /// starts empty and Clear resets it to empty.
    /// </summary>
    string filter = "";

    SolutionConfigurations SolutionConfigurations;
    /// <summary>
    /// The new menu is not added to the list until UpsertMenu runs, so Discard on it finds no
    /// matching Id and just clears the selection.
    /// </summary>
    async Task AddNew()
    {
        SelectedSdm = new PelvevanDynamicMenu(true);
        SelectedSdm.AttachTracker(new ChangeTracker(), true);
        await InvokeAsync(StateHasChanged);
    }

    string baseUri = "";

    public PelvevanDynamicMenu SelectedSdm;
    public PelvevanDynamicMenu originalSdm;
    /// <summary>
    /// With unsaved tracked changes, confirming saves the current menu first, while declining
    /// cancels the switch entirely and keeps the current menu selected. After that the URL is
    /// updated, the list instance becomes SelectedSdm and a fresh clone becomes the discard
    /// snapshot.
    /// </summary>
    async Task SelectDynamicMenu(PelvevanDynamicMenu sdm)
    {
        if (SelectedSdm != null && SelectedSdm.ChangeTracker.HasChanges)
        {

            bool confirm = await this.jsHandler.Confirm("You have done some changes on current Menu without applying. would you like to apply it?");
            if (confirm)
            {
                await UpsertMenu(SelectedSdm);
            }
            else
            {
                return;
            }
        }
        await jsHandler.UpdateUrl(this.baseUri + "/" + sdm.Name, true);
        SelectedSdm = sdm;
        originalSdm = sdm.Clone();
        await InvokeAsync(StateHasChanged);
    }

    async Task UpsertMenu(PelvevanDynamicMenu sdm)
    {

        // Menus are matched by Id, not by reference or name, so a renamed menu still replaces its
        // own entry.
        var menuInConfig = SolutionConfigurations.Building.DynamicMenus.Menus.FirstOrDefault(x => x.Id == sdm.Id);
        if (menuInConfig == null)
        {
            SolutionConfigurations.Building.DynamicMenus.Menus.Add(sdm);
        }
        else
        {
            // Replacing at the found index keeps the menu's place in the list, whereas new menus
            // are appended at the end.
            var index = SolutionConfigurations.Building.DynamicMenus.Menus.IndexOf(menuInConfig);
            SolutionConfigurations.Building.DynamicMenus.Menus[index] = sdm;
        }
        solutionService.SaveSolutionConfigurations(Solution, SolutionConfigurations);
        appState.AddPendingSolution(Solution);
        // After saving, the configurations are reloaded from the service so the page reflects what
        // the service returns.
        this.SolutionConfigurations = solutionService.GetSolutionConfigurations(Solution);
    }

    /// <summary>
    /// Restores the snapshot taken at selection into the same list position. A new clone is
    /// inserted, so originalSdm itself stays unmodified and later discards start from the same
    /// snapshot.
    /// </summary>
    void Discard()
    {
        if (SolutionConfigurations.Building.DynamicMenus.Menus.Any(x => x.Id == SelectedSdm.Id))
        {
            // The index is looked up by Id, as the presence check is, so a reloaded list still
            // yields the right position for the reinsert.
            var idx = SolutionConfigurations.Building.DynamicMenus.Menus.IndexOf(SolutionConfigurations.Building.DynamicMenus.Menus.First(x => x.Id == SelectedSdm.Id));

            SolutionConfigurations.Building.DynamicMenus.Menus.RemoveAt(idx);
            SelectedSdm = originalSdm.Clone();
            SolutionConfigurations.Building.DynamicMenus.Menus.Insert(idx, SelectedSdm);
        }
        else
        {
            SelectedSdm = null;
        }
    }

    /// <summary>
    /// Asks the user to confirm before removing the menu instance from the list and saving the
    /// configurations; if the user declines, nothing changes.
    /// </summary>
    async Task Delete(PelvevanDynamicMenu sdm)
    {
        var confirm = await jsHandler.Confirm("Do you confirm to delete dynamic menu " + sdm.Name);
        if (confirm)
        {
            SolutionConfigurations.Building.DynamicMenus.Menus.Remove(sdm);

            solutionService.SaveSolutionConfigurations(Solution, SolutionConfigurations);
        }
    }
}
