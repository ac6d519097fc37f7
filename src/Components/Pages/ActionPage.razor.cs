/*
 * Routes /Editor/{SolutionId}/Actions to a page that looks up the solution named by the route id.
 * Once the solution is loaded, the page cascades it to the action editor. Only users who hold the
 * role named by the solution's configuration see the editor.
 */
using Action = Pelvevan.Models.Actions.IAction;
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Application;
using Pelvevan.Services;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Components.Solution.Actions;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Layout(typeof(EditorMainLayout))]
    [Route("/Editor/{SolutionId}/Actions")]
    public class ActionPage : PelvevanSolutionComponentBase
    {
        [Inject]
        private IActionService actService { get; set; }

        [Inject]
        private ISolutionService solutionService { get; set; }

        [Inject]
        private NavigationManager navManager { get; set; }

        private bool displaySearchBar = false;


        public Action? SelectedAction { get; set; }

        [Parameter]
        public string? SolutionId { get; set; }

        /// <summary>
        /// Renders nothing while Solution is null, which covers the time before a lookup and the
        /// case where the route id was never a valid GUID. The integers passed to the builder are
        /// fixed sequence positions that Blazor uses to match nodes between renders, so each call
        /// site must keep its number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Solution != null)
            {
                // Descendants receive the solution through a cascading parameter named "Solution"
                // rather than through explicit parameters.
                __builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
                __builder.AddComponentParameter(1, "Name", "Solution");
                __builder.AddComponentParameter(2, "Value", Solution);
                __builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(solutionBuilder =>
                {
                    solutionBuilder.OpenComponent<AuthorizeView>(4);
                    // Access is decided per solution: the required role is the solution
                    // configuration's name, so the user must hold a role with exactly that name.
                    solutionBuilder.AddComponentParameter(5, "Roles", Solution.Configuration.Name);
                    solutionBuilder.AddAttribute(6, "Authorized", (RenderFragment<AuthenticationState>)(context => authorizedBuilder =>
                    {
                        authorizedBuilder.OpenComponent<MainActionPage>(7);
                        authorizedBuilder.CloseComponent();
                    }));
                    solutionBuilder.AddAttribute(8, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorizedBuilder =>
                    {
                        notAuthorizedBuilder.AddMarkupContent(9, "<div>\n                    You are not authorized\n                </div>");
                    }));
                    solutionBuilder.CloseComponent();
                }));
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// Runs before each render whenever parameters are set. An id that is empty or not a GUID
        /// leaves Solution unchanged, so a previously loaded solution stays on screen. The service
        /// receives the original string, not the parsed Guid.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (!string.IsNullOrEmpty(SolutionId) && Guid.TryParse(SolutionId, out Guid solutionGuid))
            {
                Solution = solutionService.GetSolutionById(SolutionId);
            }
        }
    }

}
