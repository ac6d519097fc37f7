/*
 * Opens the node-graph action editor for one solution, selected by GUID in the route.
 * OnParametersSet loads the solution and prepares the editor's entities. It then picks the action
 * to edit: a copy of an existing action when ActionID is given, or a new action of the named
 * ActionType otherwise. It also reads an optional returnurl query value. BuildRenderTree then
 * cascades Solution and ReturnUrl around GraphEditorComponent, or shows a "Solution not found!"
 * message. On disposal the page calls the JavaScript function removeLines and ignores any failure.
 */
namespace Pelvevan.Blazor.Editor.Components.Pages
{
    using Pelvevan.Application;
    using Pelvevan.Blazor.Editor.Components.Shared;
    using Pelvevan.Models;
    using Pelvevan.Models.Actions;
    using Pelvevan.Models.Actions.Graph;
    using System;
    using System.Linq;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.JSInterop;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Localization;
    using Pelvevan.Blazor.Editor;
    using Pelvevan.Blazor.Editor.Components;
    using Pelvevan.Blazor.Components.General;
    
    /// <summary>
    /// The guid constraint on SolutionId means that URLs whose first segment is not a GUID do not
    /// reach this page. For the second segment, a GUID fills ActionID through the constrained
    /// route, while any other text fills ActionType.
    /// </summary>
    [LayoutAttribute(typeof(GraphEditorLayout))]
    [RouteAttribute("/grapheditor/{SolutionId:guid}")]
    [RouteAttribute("/grapheditor/{SolutionId:guid}/{ActionType}")]
    [RouteAttribute("/grapheditor/{SolutionId:guid}/{ActionID:guid}")]
    [RouteAttribute("/grapheditor/{SolutionId:guid}/{ActionID:guid}/{PopupActionId}")]
    public class GraphEditorPage : PelvevanSolutionComponentBase, IDisposable
    {
        /// <summary>
        /// Hides the base class's Solution with a separate field. This page reads and cascades only
        /// this field, so the inherited member is not set here.
        /// </summary>
        private new PelvevanSolution Solution;
        /// <summary>
        /// Starts true and is cleared on both branches of OnParametersSet, whether or not the
        /// solution was found.
        /// </summary>
        bool isLoading = true;
        #pragma warning disable 1998
        /// <summary>
        /// Renders either the editor or a not-found message once loading is done, followed in every
        /// case by the loading indicator.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
#nullable restore
#line 46 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
     if(!isLoading)
    {
        // A null Solution, from an empty or unknown SolutionId, falls through to the "Solution not
        // found!" markup instead of the editor.
        if(Solution != null)
        {

#line default
#line hidden
#nullable disable
            __builder.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<Pelvevan.Application.PelvevanSolution>>(0);
            __builder.AddAttribute(1, "Name", "Solution");
            __builder.AddAttribute(2, "Value", 
#nullable restore
#line 48 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
                                     Solution

#line default
#line hidden
#nullable disable
            );
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // Nested inside the Solution cascade, so descendants can receive both the solution
                // and the return URL by name.
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<string>>(4);
                __builder2.AddAttribute(5, "Name", "ReturnUrl");
                __builder2.AddAttribute(6, "Value", 
#nullable restore
#line 49 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
                                                        returnUrl

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(8, "div");
                    __builder3.AddAttribute(9, "class", "graph-editor-container");
                    __builder3.OpenComponent<Pelvevan.Blazor.Editor.Components.Solution.Actions.NodeGraph.GraphEditorComponent>(10);
                    __builder3.AddAttribute(11, "Action", 
#nullable restore
#line 51 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
                                                      Action

#line default
#line hidden
#nullable disable
                    );
                    // Lets the editor replace the page's Action with the action the user picks.
                    // With this page as receiver, the change triggers a re-render that passes the
                    // new Action back down.
                    __builder3.AddAttribute(12, "OnMainActionSelection", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Pelvevan.Models.Actions.IAction>(this, 
#nullable restore
#line 52 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
                                            (Pelvevan.Models.Actions.IAction mainAction) => Action = mainAction

#line default
#line hidden
#nullable disable
                    ));
                    // Forwarded as raw text from the optional last route segment. It is null when
                    // that segment is absent.
                    __builder3.AddAttribute(13, "PopupActionId", 
#nullable restore
#line 53 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
                                                          PopupActionId

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
#nullable restore
#line 56 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
        }
        else
        {

#line default
#line hidden
#nullable disable
            __builder.AddMarkupContent(14, "<div>\n                Solution not found!\n            </div>");
#nullable restore
#line 61 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
        }
    }
        
        
#line default
#line hidden
#nullable disable
            // Emitted after the editor or message in every render. Visibility follows isLoading,
            // with a Delay of 100 where the export page uses 0.
            __builder.OpenComponent<Pelvevan.Blazor.Components.General.PelvevanLoading>(15);
            __builder.AddComponentParameter(16, "Delay", (
#nullable restore
#line 65 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
           100

#line default
#line hidden
#nullable disable
            ));
            __builder.AddComponentParameter(17, "Loading", (
#nullable restore
#line 65 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
                       isLoading

#line default
#line hidden
#nullable disable
            ));
            __builder.AddComponentParameter(18, "Message", "Loading Action Editor...");
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 69 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\GraphEditorPage.razor"
       
    [Parameter]
    public Guid SolutionId { get; set; }
    [Parameter]
    public string ActionType { get; set; }
    [Parameter]
    public string PopupActionId { get; set; }
    [Parameter]
    public Guid ActionID { get; set; }

    IAction Action { get; set; }
    /// <summary>
    /// Runs on first load and again whenever route parameters change while this page stays active.
    /// Each run therefore recomputes Solution, Action and returnUrl from the current URL.
    /// </summary>
    protected override void OnParametersSet()
    {
        if(SolutionId != Guid.Empty)
        {
            // Guid.ToString yields the lowercase hyphenated form, for example "1f0c…-…", and
            // ToUpper turns it into the uppercase form passed as the solution id. When SolutionId
            // is Guid.Empty, Solution keeps its previous value, which is null on the first call.
            Solution = solutionService.GetSolutionById(SolutionId.ToString().ToUpper());
        }
        if(Solution != null)
        {
            // Called before any action is resolved, on every parameter pass with a solution.
            editorService.InitiateEntities(Solution);
            // ActionID takes precedence: ActionType is only consulted when no action GUID is in
            // the route.
            if(ActionID != Guid.Empty)
            {
                SolutionConfigurations solutionConfigurations = solutionService.GetSolutionConfigurations(Solution);
                if (solutionConfigurations != null)
                {
                    // Compares each stored ActionId with ActionID.ToString(), which is the
                    // lowercase hyphenated form with no case conversion. FirstOrDefault returns
                    // null when nothing matches, and that null is what gets passed to CloneAction.
                    Action = solutionConfigurations.Actions.FirstOrDefault(x => x.ActionId == ActionID.ToString());
                    // Action becomes whatever CloneAction returns, not the instance held in the
                    // configuration's list.
                    Action = actionService.CloneAction(Action);
                }
            }
            else if(ActionType != null)
            {
                // Every newly created action starts at the same relative position: 140px from the
                // left and 100px from the top.
                GraphPosition position = new GraphPosition() { Left = "140px", Top = "100px",Position = "relative" };
                // Only these four exact, case-sensitive names create an action. Any other value
                // leaves Action as it was.
                switch (ActionType)
                {
                    case "UserAction": Action = new UserAction() { Position = position };
                        break;
                    case "BackgroundAction": Action = new BackgroundAction() { Position =  position };
                        break;
                    case "EventAction": Action = new EventAction() { Position = position };
                        break;
                    case "MethodAction": Action = new MethodAction() { Position = position };
                        break;
                    default:
                        break;
                }
            }
            // Reads the query from the full current URI. For example, "?returnurl=/x" makes
            // returnUrl "/x". If the key is absent, returnUrl keeps its previous value, which is
            // initially "". If the key repeats, the converted StringValues joins the values with
            // commas.
            string query = new Uri(navManager.Uri).Query;
            var queryString = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(query);
            if (queryString.ContainsKey("returnurl"))
            {
                returnUrl = queryString["returnurl"];
            }
            isLoading = false;
        }
        else
        {
            isLoading = false;
        }
    }
    /// <summary>
    /// Runs when the page is removed from the UI. Because it is async void, the caller does not
    /// wait for the JavaScript call. Any exception, such as interop failing after the connection
    /// has closed, is caught and dropped.
    /// </summary>
    async void IDisposable.Dispose()
    {
        try
        {
            await jsRuntime.InvokeVoidAsync("removeLines");

        }
        catch (Exception)
        {
            //ignore
        }
    }
    /// <summary>
    /// Cascaded to children as "ReturnUrl". Stays empty unless the query string supplies a
    /// returnurl value.
    /// </summary>
    private string returnUrl = "";
   
    /// <summary>
    /// The editor service, navigation manager, JS runtime, action service and solution service are
    /// supplied by dependency injection before OnParametersSet runs.
    /// </summary>
    [Inject] private Pelvevan.Services.EditorServices.IEditorService editorService { get; set; }
    [Inject] private NavigationManager navManager { get; set; }
    [Inject] private IJSRuntime jsRuntime { get; set; }
    [Inject] private Pelvevan.Services.IActionService actionService { get; set; }
    [Inject] private Pelvevan.Services.ISolutionService solutionService { get; set; }
    

#line default
#line hidden
#nullable disable
    }
}
