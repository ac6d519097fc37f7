/*
 * Provides the per-solution editor for custom stylings, with a list of the solution's stylings on
 * the left and an edit form on the right, shown only to users holding a role named after the
 * solution. OnParametersSetAsync loads the solution and its configuration from the route, and
 * opens either a style named in the route or a blank one when the query has "new". Selecting a
 * style puts a tracked clone in EditingCustomStyle. UpsertStyling writes that clone back into
 * SolutionConfigurations and saves the whole configuration, while Delete removes an entry from the
 * same list and saves. The page subscribes to the application reload event and drops that
 * subscription on dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Pelvevan.Application;
using Pelvevan.Blazor.Components.User;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Extensions;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Services;
using Syncfusion.Blazor.Layouts;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelvevan.Blazor.Editor.Components.General.UiEditor;
using Microsoft.JSInterop;
using Pelvevan.Core;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Layout(typeof(EditorMainLayout))]
    [Route("/Editor/{SolutionId}/CustomStyle")]
    [Route("/Editor/{SolutionId}/CustomStyle/{CustomStyleId}")]
    public class CustomStylingPage : PelvevanSolutionComponentBase, IDisposable
    {
        [Inject] IUserService userService { get; set; }
        [Inject] NavigationManager navManager { get; set; }
        [Inject] IPelvevanJsHandler jsHandler { get; set; }
        [Inject] IEditorAppState appState { get; set; }
        [Inject] ISolutionService solutionService { get; set; }
        [Parameter] public string SolutionId { get; set; }
        [Parameter] public string CustomStyleId { get; set; }
        [Inject] JsonSerializerSettings jsonSerializerSettings { get; set; }
        /// <summary>
        /// Any non-empty text here replaces the whole editor with a red alert; OnParametersSetAsync
        /// sets it when the route id is invalid or the solution is missing.
        /// </summary>
        private string error; 
  
        public CustomStylingModel EditingCustomStyle { get; set; }
        public SolutionConfigurations SolutionConfigurations { get; set; }

        /// <summary>
        /// Holds the text typed in the search box; the list shows only stylings whose Name contains
        /// it, and an empty value shows all of them.
        /// </summary>
        string filter = "";
        /// <summary>
        /// Holds the page address without a style id, built once the solution id is known;
        /// SelectStyle appends "/" and the style id to it.
        /// </summary>
        string baseUri = "";

        /// <summary>
        /// The number passed to each builder call is a fixed sequence position that Blazor's
        /// diffing uses to match output between renders, so it must stay constant for its call
        /// site; nothing renders until Solution is set.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Solution != null)
            {
                // Cascades the solution under the name "Solution" so nested components can receive
                // it by name.
                __builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
                __builder.AddAttribute(1, "Name", "Solution");
                __builder.AddAttribute(2, "Value", Solution);
                __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<AuthorizeView>(4);
                    // Access depends on membership in a role whose name equals the solution's
                    // configuration name; everyone else gets the Login component for that
                    // solution.
                    __builder2.AddAttribute(5, "Roles", Solution.Configuration.Name);
                    __builder2.AddAttribute(6, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderAuthorized));
                    __builder2.AddAttribute(77, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => __builder3 =>
                    {
                        __builder3.OpenComponent<Login>(78);
                        __builder3.AddAttribute(79, "SolutionName", Solution.Configuration.Name);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// When error is non-empty, the alert is shown instead of the splitter, so a failed load
        /// never shows the list or the editor.
        /// </summary>
        void RenderAuthorized(RenderTreeBuilder __builder)
        {
            if (error != null && error.Length > 0)
            {
                __builder.OpenElement(7, "div");
                __builder.AddAttribute(8, "class", "alert alert-danger");
                __builder.AddAttribute(9, "role", "alert");
                __builder.AddContent(10, error);
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenComponent<SfSplitter>(11);
                __builder.AddAttribute(12, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<SplitterPanes>(13);
                    __builder2.AddAttribute(14, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<SplitterPane>(15);
                        __builder3.AddAttribute(16, "Collapsible", true);
                        // The left pane is collapsible, fixed at 170px and holds the styling list;
                        // the right pane takes the remaining width and holds the editor.
                        __builder3.AddAttribute(17, "Size", "170px");
                        __builder3.AddAttribute(18, "ChildContent", (RenderFragment)RenderStylingList);
                        __builder3.CloseComponent();
                        __builder3.OpenComponent<SplitterPane>(66);
                        __builder3.AddAttribute(67, "ChildContent", (RenderFragment)RenderEditor);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// While SolutionConfigurations is null, only the spinner is visible; once it is loaded,
        /// the spinner's wrapper gets "d-none" and the button, search box and list appear.
        /// </summary>
        void RenderStylingList(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(19, "div");
            __builder.AddAttribute(20, "class", "position-relative mt-5 " + (SolutionConfigurations != null ? "d-none" : ""));
            __builder.OpenComponent<SfSpinner>(21);
            __builder.AddAttribute(22, "Label", "Loading DynamicMenus");
            __builder.AddAttribute(23, "Visible", SolutionConfigurations == null);
            __builder.CloseComponent();
            __builder.CloseElement();
            if (SolutionConfigurations != null)
            {
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "p-1");
                __builder.OpenElement(26, "div");
                __builder.AddAttribute(27, "class", "d-flex justify-content-between mb-1");
                __builder.OpenElement(28, "button");
                __builder.AddAttribute(29, "type", "button");
                __builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
                __builder.AddAttribute(31, "class", "btn btn-primary");
                __builder.AddContent(32, "New Styling");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.OpenElement(34, "div");
                __builder.AddAttribute(35, "class", "d-flex");
                __builder.OpenComponent<SfTextBox>(36);
                // Both the Syncfusion change event and the raw input event update the filter, so
                // the list narrows as the user types and not only when the box loses focus.
                __builder.AddAttribute(37, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangedEventArgs>(this, x => filter = x.Value));
                __builder.AddAttribute(38, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, x => filter = x.Value.ToString()));
                __builder.CloseComponent();
                // The Clear button exists only while there is filter text; clicking it empties
                // filter, which also removes the button on the next render.
                if (filter.Length > 0)
                {
                    __builder.OpenElement(39, "button");
                    __builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => filter = ""));
                    __builder.AddAttribute(41, "class", "btn btn-outline-secondary");
                    __builder.AddContent(42, "Clear");
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.OpenElement(44, "div");
                __builder.AddAttribute(45, "class", "list-group pr-2 ");
                // The "no styling" note depends on the unfiltered count, so a filter that matches
                // nothing leaves an empty list with no message.
                if (SolutionConfigurations.CustomStylings.Count == 0)
                {
                    __builder.AddMarkupContent(46, "<div><small>There is no styling. make a new one!</small></div>");
                }
                else
                {
                    // string.Contains is ordinal and case-sensitive, so the filter "Head" matches
                    // "Header" but not "header".
                    foreach (var csm in SolutionConfigurations.CustomStylings.Where(x => x.Name.Contains(filter)))
                    {
                        __builder.OpenElement(47, "div");
                        __builder.AddAttribute(48, "class", "main-card-container d-flex");
                        __builder.AddAttribute(49, "title", csm.Name);
                        __builder.OpenElement(50, "div");
                        __builder.AddAttribute(51, "class", "button-container w-100");
                        __builder.OpenElement(52, "button");
                        __builder.AddAttribute(53, "type", "button");
                        // csm is the instance held in the configuration list; SelectStyle clones
                        // it, while Delete removes this very instance.
                        __builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectStyle(csm)));
                        // The row whose Id equals the Id of the style in the editor gets the
                        // "active" class, which highlights the current selection.
                        __builder.AddAttribute(55, "class", "py-2 list-group-item list-group-item-action " + (csm.Id == EditingCustomStyle?.Id ? "active" : "") + " ");
                        __builder.AddContent(56, csm.Name);
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.OpenElement(58, "div");
                        __builder.AddAttribute(59, "class", "side-btn-container");
                        __builder.OpenElement(60, "button");
                        __builder.AddAttribute(61, "class", "btn");
                        __builder.AddAttribute(62, "title", "Delete Dynamic Menu");
                        __builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(csm)));
                        __builder.AddMarkupContent(64, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                }
                __builder.CloseElement();
            }
        }

        /// <summary>
        /// Also cascades SolutionConfigurations, under that name, to the edit component; saving
        /// from it calls UpsertStyling and cancelling calls Discard.
        /// </summary>
        void RenderEditor(RenderTreeBuilder __builder)
        {
            if (Solution != null)
            {
                __builder.OpenComponent<CascadingValue<SolutionConfigurations>>(68);
                __builder.AddAttribute(69, "Name", "SolutionConfigurations");
                __builder.AddAttribute(70, "Value", SolutionConfigurations);
                __builder.AddAttribute(71, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    if (EditingCustomStyle != null)
                    {
                        __builder2.OpenComponent<CustomStylingEditCompnent>(72);
                        __builder2.AddAttribute(73, "OnSave", EventCallback.Factory.Create<CustomStylingModel>(this, UpsertStyling));
                        __builder2.AddAttribute(74, "OnCancel", EventCallback.Factory.Create(this, Discard));
                        __builder2.AddAttribute(75, "CustomStyleEditModel", EditingCustomStyle);
                        __builder2.CloseComponent();
                    }
                    else
                    {
                        // This placeholder shows whenever EditingCustomStyle is null, for example
                        // before any selection or after Discard.
                        __builder2.AddMarkupContent(76, "<div class=\" h-100 d-flex align-items-center justify-content-center radial-background\"><div class><h1 class=\"display-4\">Card not selected!</h1>\n                                                    <p class=\"lead\">Please select a Card from the list or create a new one.</p></div></div>");
                    }
                }));
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// Runs on every parameter change, including navigation between style ids on the same page
        /// instance.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // The service calls are synchronous and run on a thread-pool thread through Task.Run;
            // the page renders again once this task completes.
            await Task.Run(() =>
            {
                // A SolutionId that is null or not a valid Guid sets error to "solutionIdNotValid"
                // and loads nothing.
                if (SolutionId != null && Guid.TryParse(SolutionId, out var guid))
                {
                    Solution = solutionService.GetSolutionById(SolutionId);
                    // This is called on every parameter set; the helper removes the handler before
                    // adding it, so only one handler stays attached.
                    SubscribeToApplicationReload();
                    if(Solution == null)
                    {
                        error = "solution not found!";
                    }
                    SolutionConfigurations = solutionService.GetSolutionConfigurations(Solution);
                    // For a SolutionId s, this yields BaseUri followed by "Editor/s/CustomStyle",
                    // which is the route without a style id.
                    baseUri = navManager.BaseUri + "Editor/" + SolutionId + "/CustomStyle";
                    if(CustomStyleId != null)
                    {
                        // Ids are compared as lower-cased strings, so a route segment in upper
                        // case still matches; if no style matches, EditingCustomStyle keeps
                        // whatever value it already had.
                        var cm = SolutionConfigurations.CustomStylings.FirstOrDefault(x => x.Id.ToString().ToLower() == CustomStyleId.ToLower());
                        if(cm != null)
                        {
                            // A clone keeps unsaved edits out of the shared configuration object
                            // until saved; its own tracker records them.
                            EditingCustomStyle = cm.Clone(jsonSerializerSettings);
                            EditingCustomStyle.AttachTracker(new ChangeTracker(), true);
                        }
                        
                    }
                    else
                    {
                        // With no style id in the route, a "new" key in the query string, with or
                        // without a value, opens a blank model, and that model gets no change
                        // tracker.
                        var uri = new Uri(navManager.Uri);
                        var queryPart = uri.Query;
                        var query = QueryHelpers.ParseQuery(queryPart);
                        if(query.ContainsKey("new"))
                            EditingCustomStyle = new CustomStylingModel();
                    }
                }
                else
                {
                    error = "solutionIdNotValid";
                }
            });
        }

        /// <summary>
        /// Puts a blank model in the editor without checking for unsaved changes and without
        /// touching the URL; the model joins the list only when it is saved.
        /// </summary>
        async Task AddNew()
        {
            EditingCustomStyle = new CustomStylingModel();
        }
        async Task SelectStyle(CustomStylingModel csm)
        {
            // The check runs on the style currently in the editor, not on the one being selected.
            if(EditingCustomStyle?.ChangeTracker?.HasChanges == true)
            {
                var result = await jsHandler.Confirm($"You have done some changes on current styling without applying. would you like to apply it?");
                if (result)
                {
                    // On confirm the style in the editor is saved and then selection continues; on
                    // decline the selection is abandoned.
                    await UpsertStyling(EditingCustomStyle);
                }
                else 
                    return;
            }
            // The Id is copied from the source so that both the list highlight and UpsertStyling's
            // match by Id find the original entry.
            EditingCustomStyle = csm.Clone(jsonSerializerSettings);
            EditingCustomStyle.Id = csm.Id;
            EditingCustomStyle.AttachTracker(new ChangeTracker(), true);
            // The address now names the selected style, so a reload routes back to it through
            // CustomStyleId.
            await jsHandler.UpdateUrl(baseUri + "/" + csm.Id, true);
        }
        /// <summary>
        /// Matches by Id: an unknown Id adds the given object itself to the list, and a known Id
        /// copies Content, Name and StylingType onto the stored entry, leaving the clone separate.
        /// </summary>
        async Task UpsertStyling(CustomStylingModel csm)
        {
            var stylingInConfig = SolutionConfigurations.CustomStylings.FirstOrDefault(x=>x.Id == csm.Id);
            if(stylingInConfig == null)
            {
                SolutionConfigurations.CustomStylings.Add(csm);
            }
            else
            {
                stylingInConfig.Content = csm.Content;
                stylingInConfig.Name = csm.Name;
                stylingInConfig.StylingType = csm.StylingType;
            }
            
            // The whole configuration is saved, not just this styling, and the tracker is reset
            // afterwards so that SelectStyle no longer sees pending changes.
            solutionService.SaveSolutionConfigurations(Solution, SolutionConfigurations);
            csm.ChangeTracker?.Reset();
            userService.SetNotification(new Notification
            {
                Message = "Styling Saved successfully!"
            });
        }
        /// <summary>
        /// Closing the editor drops the clone along with any unsaved edits; nothing is written
        /// back.
        /// </summary>
        void Discard()
        {
            EditingCustomStyle = null;
        }
        /// <summary>
        /// Nothing changes unless the user confirms in the browser dialog; on confirmation, the
        /// entry is removed from the list and the configuration is saved.
        /// </summary>
        async Task Delete(CustomStylingModel csm)
        {
            var confirm = await jsHandler.Confirm("Do you confirm to delete this styling " + csm.Name);
            if (confirm)
            {
                SolutionConfigurations.CustomStylings.Remove(csm);
                solutionService.SaveSolutionConfigurations(Solution, SolutionConfigurations);
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps repeated calls from stacking handlers, so
        /// one reload triggers one refresh.
        /// </summary>
        void SubscribeToApplicationReload()
        {
            appState.OnApplicationReload -= OnApplicationReload;
            appState.OnApplicationReload += OnApplicationReload;
        }

        /// <summary>
        /// Only Solution is reloaded, while SolutionConfigurations and the style in the editor keep
        /// their current values; InvokeAsync runs StateHasChanged on the component's dispatcher,
        /// since the event may be raised from another thread.
        /// </summary>
        void OnApplicationReload()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Detaches the reload handler so the app state stops calling into this page after the page
        /// is removed.
        /// </summary>
        public void Dispose()
        {
            appState.OnApplicationReload -= OnApplicationReload;
        }
    }
}
