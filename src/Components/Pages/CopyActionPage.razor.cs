/*
 * A routed Blazor page lists a solution's copy actions grouped by source and edits the selected
 * one in a split view, with the whole view built by hand through RenderTreeBuilder calls.
 * OnParametersSetAsync loads the solution from the route id and fetches the copy actions, business
 * entities and controllers. It then picks the selection from the route name or a "new" query flag
 * and stores baseUri for later address updates. Rendering chains from BuildRenderTree through an
 * authorization view, a splitter and two panes: the list pane raises new, select, duplicate and
 * delete actions, and the editor pane cascades the lists to a child editor that calls back for
 * upsert and discard. SelectedCopyAction and originalcopyAction form a pair, the second being a
 * clone taken on selection so that Discard can restore it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Pelvevan.Application;
using Pelvevan.Blazor.Components.User;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Components.Solution.CopyActions;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Layouts;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Primitives;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    /// <summary>
    /// Both routes bind SolutionId; the second also binds CopyActionName, which selects that item
    /// and scrolls it into view after the first render.
    /// </summary>
    [Layout(typeof(EditorMainLayout))]
    [Route("/Editor/{SolutionId}/CopyActions")]
    [Route("/Editor/{SolutionId}/CopyActions/{CopyActionName}")]
    public class CopyActionPage : PelvevanSolutionComponentBase, IDisposable
    {
        [Parameter]
        public string? SolutionId { get; set; }
        [Parameter]
        public string? CopyActionName { get; set; }
        /// <summary>
        /// Set from SolutionId in OnParametersSetAsync and again in OnApplicationReload; while it
        /// is null, BuildRenderTree emits nothing.
        /// </summary>
        public PelvevanSolution? Solution { get; set; }
        /// <summary>
        /// Any non-empty text here makes RenderAuthorized show an alert in place of the splitter;
        /// it is reset at the start of every parameter set.
        /// </summary>
        private string? error = null;
        public CopyActionEditModel? SelectedCopyAction = null;
        /// <summary>
        /// Baseline clone of the selection, taken when an item is loaded, selected or first
        /// inserted; Discard rebuilds the selection from it, and it is null after New or after
        /// deleting the selected item.
        /// </summary>
        private CopyActionEditModel? originalcopyAction = null;
        /// <summary>
        /// The list address without a selected name; SelectCopyAction appends "/" plus the name,
        /// and New and Delete navigate back to it.
        /// </summary>
        private string? baseUri = null;
        private CopyActionComponent? cpComp;
        #region Injection
        [Inject]
        private ICleanUpService cleanUpService { get; set; } = null!;
        [Inject]
        private IPelvevanControllerEditService controllerService { get; set; } = null!;
        [Inject]
        private IBusinessEntityEditService beService { get; set; } = null!;
        [Inject]
        private IPelvevanJsHandler pelvevanJsHandler { get; set; } = null!;
        [Inject]
        private NavigationManager navManager { get; set; } = null!;
        /// <summary>
        /// Same service type as pelvevanJsHandler; confirmations and address updates go through one
        /// or the other.
        /// </summary>
        [Inject] private IPelvevanJsHandler jsHandler { get; set; } = null!;
        [Inject] private IEditorAppState appState { get; set; } = null!;
        [Inject] private IEditorService ES { get; set; } = null!;
        [Inject] private ICopyActionEditService copyAES { get; set; } = null!;
        [Inject] private ISolutionService solutionService { get; set; } = null!;


        #endregion



        /// <summary>
        /// Text from the search box; the list shows only names containing it, compared
        /// case-sensitively, and the empty default matches every name.
        /// </summary>
        private string filter = "";
        /// <summary>
        /// Null until GetBusinessEntities returns; while null, the New button and every name button
        /// are disabled.
        /// </summary>
        public List<BusinessEntityEditModel>? BeList = null;
        public List<CopyActionEditModel> copyActions { get; set; } = null!;
        /// <summary>
        /// Starts false and is flipped by the splitter's collapse and expand events; while false
        /// the list container is absolutely positioned.
        /// </summary>
        private bool displaySearchBar = false;

        /// <summary>
        /// Cascades Solution under the name "Solution" to everything below, with the authorization
        /// view as the child content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Solution == null)
            {
                return;
            }
            builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
            builder.AddComponentParameter(1, "Name", "Solution");
            builder.AddComponentParameter(2, "Value", Solution);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderAuthorization);
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on every parameter change, so moving between names refetches copyActions and
        /// reselects; BeList and SBCList are fetched only while still null, so they load once per
        /// page instance.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            error = null;
            originalcopyAction = null;
            // The string only has to parse as a Guid; the original string, not the parsed value,
            // is passed to the service. For example "abc" fails the parse and sets error to
            // "solutionIdNotValid".
            if (SolutionId != null && Guid.TryParse(SolutionId, out Guid res))
            {

                Solution = solutionService.GetSolutionById(SolutionId);
                // The handler may be raised outside the render context. It reloads the solution
                // and rerenders through InvokeAsync. It is removed before it is added, so one
                // subscription is kept; Dispose removes it.
                appState.OnApplicationReload -= OnApplicationReload;
                appState.OnApplicationReload += OnApplicationReload;

                if (Solution == null)
                {
                    error = "solution not found!";
                }

                // The list is replaced by a fresh one on each parameter set, so the selection
                // below is looked up by name in this new list.
                copyActions = copyAES.GetCopyActions(Solution,false);
                if (BeList == null)
                {
                    await GetBusinessEntities();
                }
                if (SBCList == null)
                {
                    await GetControllers();

                }

                if (CopyActionName != null)
                {
                    // First exact name match; an unknown name leaves the selection null, and
                    // originalcopyAction stays null from the reset above.
                    SelectedCopyAction = copyActions.FirstOrDefault(x => x.Name == CopyActionName);
                    if (SelectedCopyAction != null)
                    {
                        originalcopyAction = SelectedCopyAction.Clone();
                        // Removing "/" plus the selected name turns
                        // ".../Editor/abc/CopyActions/Foo" into ".../Editor/abc/CopyActions".
                        baseUri = navManager.Uri.Replace("/" + SelectedCopyAction.Name, "");
                    }
                    else
                    {
                        // When the name is not found, the base is built from the application's
                        // base address rather than from the current address.
                        baseUri = navManager.BaseUri + "Solution/CopyActions";
                    }
                }
                else
                {

                    // With "?new", ".../Editor/abc/CopyActions?new" becomes ".../Editor/abc/CopyActions".
                    // Without it, the address is kept unchanged as baseUri.
                    var query = new Uri(navManager.Uri).Query;
                    baseUri = navManager.Uri.Replace("?new", "");

                    // ParseQuery on "?new" yields the key "new" with an empty value, so
                    // ContainsKey is true whatever value follows it.
                    var queryValues = QueryHelpers.ParseQuery(query);
                    if (queryValues.ContainsKey("new"))
                    {
                        // A blank model opens the editor for a new copy action, with no baseline
                        // to restore.
                        SelectedCopyAction = new();
                        StateHasChanged();
                        return;
                    }

                }
            }
            else
            {
                error = "solutionIdNotValid";
            }
        }
        /// <summary>
        /// The service call runs on a thread-pool thread through Task.Run, and the rerender is then
        /// marshalled back through InvokeAsync; once BeList is set, the disabled buttons become
        /// active.
        /// </summary>
        private async Task GetBusinessEntities()
        {
             await Task.Run(() => { BeList = beService.GetList(Solution); });
            await InvokeAsync(StateHasChanged);
        }
        /// <summary>
        /// Controller list cascaded to the editor as "SBCList"; filled once, in the same way as
        /// BeList.
        /// </summary>
        public List<BusinessControllerEditModel>? SBCList { get; set; } = null;

        private async Task GetControllers()
        {
            await Task.Run(() => { SBCList = controllerService.GetControllersList(Solution); });
            await InvokeAsync(StateHasChanged);
        }
        /// <summary>
        /// Only on the first render, and only when the route named an item; the target id is the
        /// lowercased name that RenderCopyActionRow writes, so "Foo" scrolls to
        /// "copyaction-list-items-foo".
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                if (CopyActionName != null)
                {
                    await jsHandler!.ScrollIntoView("copyaction-list-items-" + CopyActionName.ToLower());
                }
            }
        }
        /// <summary>
        /// Invoked by the editor through OnCopyActionUpsert. An Id already in the list counts as an
        /// update. Otherwise the model gets a fresh Guid, joins the list and becomes the new
        /// baseline, cloned after the Id is set so that a later Discard keeps that Id. Both paths
        /// register the solution as pending with appState.
        /// </summary>
        private async Task UpsertCopyAction(CopyActionEditModel copyAction)
        {
            if (copyActions.Any(x => x.Id == copyAction.Id))
            {
                ES.ApplyChange(Solution, SelectedCopyAction);
            }
            else
            {
                copyAction.Id = Guid.NewGuid().ToString();
                copyActions.Add(copyAction);
                originalcopyAction = copyAction.Clone();
                ES.ApplyChange(Solution, copyAction);
            }
            appState.AddPendingSolution(Solution);
        }

        /// <summary>
        /// The body runs on the renderer's dispatcher through InvokeAsync, so state changes do not
        /// race a render; the click awaits it, so its exceptions are not lost. If the user
        /// declines, the current selection and address stay as they are.
        /// </summary>
        private Task SelectCopyAction(CopyActionEditModel copyAction)
        {
            return InvokeAsync(async () =>
            {
                if (SelectedCopyAction != null)
                {
                    if (SelectedCopyAction.ChangeTracker.HasChanges)
                    {
                        bool result = await pelvevanJsHandler!.Confirm("By switching to another Copy Action your changes to current Copy Action will be discarded. Do you want to continue to another Copy Action?");
                        if (result)
                        {
                            if (SelectedCopyAction.Id == Guid.NewGuid().ToString())
                            {
                                SelectedCopyAction = null;
                            }
                            else
                            {
                                Discard();
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                SelectedCopyAction = copyAction;
                // The clone becomes the baseline Discard restores, so edits made from here on can
                // be rolled back.
                originalcopyAction = copyAction.Clone();
                // For example, with baseUri ".../Editor/abc/CopyActions" and name "Foo", the
                // address becomes ".../Editor/abc/CopyActions/Foo".
                await pelvevanJsHandler!.UpdateUrl(baseUri + "/" + copyAction.Name, true);
                await InvokeAsync(StateHasChanged);
            });

        }
        /// <summary>
        /// Replaces the edited object at its list position with a clone of the baseline, so the row
        /// keeps its place and the editor receives a new object. A selection that is in the list
        /// needs a non-null originalcopyAction; a selection not in the list, such as an unsaved new
        /// model, is replaced by a blank model with a new ChangeTracker.
        /// </summary>
        private void Discard()
        {
            // List.IndexOf locates the entry through the model's Equals.
            var index = copyActions.IndexOf(SelectedCopyAction!);
            if (index != -1)
            {
                copyActions.Remove(SelectedCopyAction!);
                SelectedCopyAction = originalcopyAction!.Clone();
                copyActions.Insert(index, SelectedCopyAction);
            }
            else
            {
                SelectedCopyAction = new CopyActionEditModel(new ChangeTracker());
            }
        }
        /// <summary>
        /// After the user confirms, the service creates the copy. On success the list is refetched
        /// so the copy shows up, and on failure each error the service collected is shown as its
        /// own notification. The current selection is left unchanged.
        /// </summary>
        private async Task Duplicate(CopyActionEditModel copyAction)
        {
            bool confirm = await jsHandler.Confirm($"Do you confirm to duplicate copy action {copyAction.Name}");
            if (confirm)
            {
                var success = copyAES.Duplicate(Solution, copyAction);
                if (success) { appState.InvokeSuccessNotification($"Copy action {copyAction.Name} is duplicated"); copyActions = copyAES.GetCopyActions(Solution,false); }
                else
                {
                    foreach (var error in copyAES.Errors)
                    {
                        appState.InvokeErrorNotification(error.Message);
                    }
                }
            }
        }
        /// <summary>
        /// After confirmation the cleanup service removes the item and the list is refetched. If
        /// the deleted item has the selected name, the address returns to baseUri and both
        /// selection fields are cleared. Any error shows one notification built from MainMessage.
        /// </summary>
        private async Task DeleteCopyAction(CopyActionEditModel copyAction)
        {
            bool confirm = await jsHandler.Confirm($"Do you confirm to delete copy action {copyAction.Name}");
            if (confirm)
            {
                var result = cleanUpService.RemoveCopyAction(Solution, copyAction);
                if (result.Errors.Count == 0)
                {
                    appState.InvokeSuccessNotification($"{copyAction.Name} deleted successfully");
                    copyActions = copyAES.GetCopyActions(Solution,false);
                    if (originalcopyAction != null || SelectedCopyAction != null)
                    {
                        if (copyAction.Name == SelectedCopyAction?.Name)
                        {
                            await pelvevanJsHandler!.UpdateUrl(baseUri!, true);
                            originalcopyAction = null;
                            SelectedCopyAction = null;
                        }
                    }
                }
                else
                {
                    appState.InvokeErrorNotification("Delete Failed! " + result.MainMessage);
                }
            }
        }
        /// <summary>
        /// A confirmation is needed only when the current item has unsaved changes; declining keeps
        /// the selection and address unchanged. Accepting first runs Discard, which puts the
        /// baseline back into the list, so the list does not keep the unsaved edits.
        /// </summary>
        private async Task AddNewCopyAction()
        {
            if (SelectedCopyAction != null && SelectedCopyAction.ChangeTracker.HasChanges)
            {
                bool result = await pelvevanJsHandler!.Confirm("By switching to another Copy Action your changes to current Copy Action will be discarded. Do you want to continue to another Copy Action?");
                if (result) { Discard(); await CreateNewCopyAction(); }
                else return;
            }
            else
            {
                await CreateNewCopyAction();
            }
        }
        /// <summary>
        /// A blank model with a null baseline; because it is not in the list, a later Discard
        /// replaces it with another blank model. A null baseUri turns into an empty address.
        /// </summary>
        private async Task CreateNewCopyAction()
        {
            SelectedCopyAction = new();
            originalcopyAction = null;
            await pelvevanJsHandler!.UpdateUrl(baseUri ?? "", true);
        }

        /// <summary>
        /// Raised through appState and possibly off the renderer's dispatcher, so the render is
        /// requested through InvokeAsync without awaiting it; only Solution is reloaded, and
        /// copyActions stay as they are.
        /// </summary>
        private void OnApplicationReload()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Removing the handler stops appState from holding a reference to this page and calling it
        /// after disposal.
        /// </summary>
        public void Dispose() => appState.OnApplicationReload -= OnApplicationReload;

        /// <summary>
        /// Users in a role equal to the solution's configuration name see the editor, and others
        /// get the Login component for that solution; the authentication state passed to each
        /// fragment is not read.
        /// </summary>
        private void RenderAuthorization(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddComponentParameter(1, "Roles", Solution!.Configuration.Name);
            builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderAuthorized));
            builder.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => RenderLogin));
            builder.CloseComponent();
        }

        private void RenderLogin(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Login>(0);
            builder.AddComponentParameter(1, "SolutionName", Solution!.Configuration.Name);
            builder.CloseComponent();
        }

        /// <summary>
        /// The alert uses sequence numbers 0 to 3 and the splitter uses 4 and 5, so the renderer's
        /// diff keeps the two branches apart.
        /// </summary>
        private void RenderAuthorized(RenderTreeBuilder builder)
        {
            if (error != null && error.Length > 0)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "alert alert-danger");
                builder.AddAttribute(2, "role", "alert");
                builder.AddContent(3, error);
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<SfSplitter>(4);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderSplitterPanes);
                builder.CloseComponent();
            }
        }

        private void RenderSplitterPanes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SplitterPanes>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderPanes);
            builder.CloseComponent();
        }

        private void RenderPanes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SplitterEvents>(0);
            // Collapse and expand both flip the same flag, so it tracks the list pane by
            // alternation from its initial false.
            builder.AddComponentParameter(1, "Collapsed", EventCallback.Factory.Create<ExpandedEventArgs>(this, () => displaySearchBar = !displaySearchBar));
            builder.AddComponentParameter(2, "Expanded", EventCallback.Factory.Create<ExpandedEventArgs>(this, () => displaySearchBar = !displaySearchBar));
            builder.CloseComponent();

            builder.OpenComponent<SplitterPane>(3);
            builder.AddComponentParameter(4, "Collapsible", true);
            builder.AddComponentParameter(5, "Resizable", false);
            // A fixed 250px list pane; the list container inside it is set to 246px.
            builder.AddComponentParameter(6, "Size", "250px");
            builder.AddComponentParameter(7, "CssClass", "stable-scrollbar");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderCopyActionList);
            builder.CloseComponent();

            builder.OpenComponent<SplitterPane>(9);
            builder.AddComponentParameter(10, "Resizable", false);
            // The scrollbar class is applied only when the editor has a selection to show.
            builder.AddComponentParameter(11, "CssClass", SelectedCopyAction != null ? "stable-scrollbar" : "");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderCopyActionEditor);
            builder.CloseComponent();
        }

        private void RenderCopyActionList(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "height: 100%;");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex justify-content-between ");
            builder.OpenElement(4, "button");
            builder.AddAttribute(5, "type", "button");
            builder.AddAttribute(6, "class", "btn btn-primary m-1");
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewCopyAction));
            builder.AddAttribute(8, "disabled", BeList == null);
            builder.AddContent(9, "New Copy Action");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-flex p-1");
            builder.AddAttribute(12, "title", "Search copy actions by name");
            builder.OpenComponent<SfTextBox>(13);
            builder.AddComponentParameter(14, "Value", filter);
            // Every keystroke updates filter, and the EventCallback rerenders the page, so the
            // list narrows while the user types.
            builder.AddComponentParameter(15, "oninput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, (Microsoft.AspNetCore.Components.ChangeEventArgs x) => filter = x.Value!.ToString()!));
            builder.AddComponentParameter(16, "Placeholder", "Search by name");
            builder.CloseComponent();
            // The Clear button appears only while the filter holds text, and clicking it empties
            // the filter.
            if (filter.Length > 0)
            {
                builder.OpenElement(17, "button");
                builder.AddAttribute(18, "class", "btn btn-outline-secondary");
                builder.AddAttribute(19, "title", "Clear search field");
                builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => filter = ""));
                builder.AddContent(21, "Clear");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "list-group " + (displaySearchBar ? "" : "position-absolute") + " overflow-auto");
            builder.AddAttribute(24, "style", "height: 95%; width:246px;scrollbar-gutter: stable;");
            // The empty-state message checks the whole list, not the filtered result, so a filter
            // that matches nothing shows no message.
            if (copyActions.Count == 0)
            {
                builder.AddMarkupContent(25, "<div class=\"p-1\"><small>There is no copy action make a new one</small></div>");
            }
            if (copyActions != null)
            {
                builder.OpenElement(26, "table");
                builder.AddAttribute(27, "class", "table table-sm table-hover table-valign-center custom-hoverable-table list-page table-borderless");
                builder.OpenElement(28, "tbody");
                // GroupBy keeps groups in order of first appearance: sources A, B, A give group A
                // with two items, then group B. Each group gets a header row showing its key.
                foreach (var el in copyActions.Where(x => x.Name.Contains(filter)).GroupBy(x => x.Source).ToList())
                {
                    builder.OpenElement(29, "tr");
                    builder.OpenElement(30, "td");
                    builder.AddAttribute(31, "colspan", "5");
                    builder.OpenElement(32, "span");
                    builder.AddAttribute(33, "class", "bg-gray-light card px-2 py-2");
                    builder.AddContent(34, el.Key);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    foreach (var copy in el)
                    {
                        // A region gives each row its own sequence-number space, so the numbers
                        // starting at 0 in RenderCopyActionRow do not clash with this loop's
                        // numbers.
                        builder.OpenRegion(35);
                        RenderCopyActionRow(builder, copy);
                        builder.CloseRegion();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderCopyActionRow(RenderTreeBuilder builder, CopyActionEditModel copy)
        {
            // Items at the "System" level get a delete button with no click handler, so they
            // cannot be removed from this page.
            var removable = copy.Level == "System" ? false : true;
            builder.OpenElement(0, "tr");

            builder.OpenElement(1, "td");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "class", "btn");
            builder.AddAttribute(4, "title", "Create a copy from " + copy.Name);
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Duplicate(copy)));
            builder.AddMarkupContent(6, "<i class=\"fas fa-copy text-primary\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "td");
            builder.AddAttribute(8, "title", copy.UiName);
            // This id is the one OnAfterRenderAsync scrolls to.
            builder.AddAttribute(9, "id", "copyaction-list-items-" + copy.Name.ToLower());
            builder.OpenElement(10, "button");
            builder.AddAttribute(11, "disabled", BeList == null);
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectCopyAction(copy)));
            // A row is marked active when its object compares equal, with ==, to the current
            // selection.
            builder.AddAttribute(13, "class", "py-2 list-group-item list-group-item-action truncate " + (SelectedCopyAction == copy ? "active" : ""));
            // Stopping propagation keeps the click from bubbling to the enclosing row and table.
            builder.AddEventStopPropagationAttribute(14, "onclick", true);
            builder.AddContent(15, copy.Name);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(16, "td");
            if (removable == false)
            {
                builder.OpenElement(17, "button");
                builder.AddAttribute(18, "class", "btn disabled-button");
                builder.AddAttribute(19, "title", copy.Name + " is not removeable because it is System Copy Actions");
                builder.AddMarkupContent(20, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(21, "button");
                builder.AddAttribute(22, "class", "btn");
                builder.AddAttribute(23, "title", "Delete " + copy.Name);
                builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteCopyAction(copy)));
                builder.AddMarkupContent(25, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// The BeList, CopyActions and SBCList lists are nested as named cascading values around
        /// the editor, so descendants can receive them by name.
        /// </summary>
        private void RenderCopyActionEditor(RenderTreeBuilder builder)
        {
            if (copyActions != null)
            {
                builder.OpenComponent<CascadingValue<List<BusinessEntityEditModel>>>(0);
                builder.AddComponentParameter(1, "Name", "BeList");
                builder.AddComponentParameter(2, "Value", BeList);
                builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(beBuilder =>
                {
                    beBuilder.OpenComponent<CascadingValue<List<CopyActionEditModel>>>(4);
                    beBuilder.AddComponentParameter(5, "Name", "CopyActions");
                    beBuilder.AddComponentParameter(6, "Value", copyActions);
                    beBuilder.AddComponentParameter(7, "ChildContent", (RenderFragment)(caBuilder =>
                    {
                        caBuilder.OpenComponent<CascadingValue<List<BusinessControllerEditModel>>>(8);
                        caBuilder.AddComponentParameter(9, "Name", "SBCList");
                        caBuilder.AddComponentParameter(10, "Value", SBCList);
                        caBuilder.AddComponentParameter(11, "ChildContent", (RenderFragment)RenderCopyActionComponent);
                        caBuilder.CloseComponent();
                    }));
                    beBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Passes the current selection, wires the upsert and discard callbacks back to this page,
        /// and stores the child's reference in cpComp on every render.
        /// </summary>
        private void RenderCopyActionComponent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CopyActionComponent>(0);
            builder.AddComponentParameter(1, "CopyAction", SelectedCopyAction);
            builder.AddComponentParameter(2, "OnCopyActionUpsert", EventCallback.Factory.Create<CopyActionEditModel>(this, UpsertCopyAction));
            builder.AddComponentParameter(3, "OnDiscard", EventCallback.Factory.Create(this, Discard));
            builder.AddComponentReferenceCapture(4, component => cpComp = (CopyActionComponent)component);
            builder.CloseComponent();
        }
    }
}
