/*
 * Shows a preview of one dynamic menu from a solution's building configuration, behind a role
 * check. OnParametersSetAsync turns the route values into the Solution, Building and Menu
 * properties, or into an error message. It also subscribes once to the app-state reload event.
 * BuildRenderTree reads that state: it shows the error, or it passes Solution, Building and Menu
 * down as named cascading values to the dynamic menu component. Dispose removes the reload
 * handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel.Buildings;
using Pelvevan.Models.PelvevanMenus;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Layout(typeof(EditorMainLayout))]
    [Route("/Editor/{SolutionId}/Buildings/DynamicMenus/Preview/{Id}")]
    [Route("/Editor/{SolutionId}/Buildings/DynamicMenus/{DynamicMenuName}/Preview/{Id}")]
    public class DynamicMenuTestPage :  PelvevanSolutionComponentBase, IDisposable
    {
        [Inject]
        private IEditorAppState appState { get; set; }

        [Inject]
        private IEditorService editService { get; set; }
        
        [Inject]
        private ISolutionService solutionService { get; set; }

        [Parameter]
        public string SolutionId { get; set; }
        [Parameter]
        public string DynamicMenuName { get; set; }
        [Parameter]
        public string Id { get; set; }
        public PelvevanDynamicMenu Menu { get; set; }
        private BuildingEditModel Building { get; set; }
        private string error;
        private bool applicationReloadSubscribed;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing is rendered until a Solution is set, which also keeps the Configuration
            // reads below from running on null.
            if (Solution == null)
            {
                return;
            }

            builder.OpenComponent<AuthorizeView>(0);
            // The role that is required is the solution configuration's name, so only users
            // holding that role see the preview; everyone else gets the login component.
            builder.AddComponentParameter(1, "Roles", Solution.Configuration.Name);
            // The sequence numbers 3 to 21 live inside this fragment, apart from the outer
            // builder's numbers. They must stay unique and unchanged for each element so that
            // Blazor can diff renders.
            builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    content.OpenElement(3, "div");
                    content.AddAttribute(4, "class", "alert alert-danger");
                    content.AddAttribute(5, "role", "alert");
                    content.AddContent(6, error);
                    content.CloseElement();
                }
                else
                {
                    content.OpenComponent<ErrorBoundary>(7);
                    content.AddAttribute(8, "ChildContent", (RenderFragment)(solutionContent =>
                    {
                        // Each AddCascadingValue call uses four sequence numbers starting at the
                        // one it is given. Solution takes 9–12, Building 13–16 and DynamicMenu
                        // 17–20, and the menu component takes 21. A new nested value therefore has
                        // to start past the block used by the one before it.
                        AddCascadingValue(solutionContent, 9, "Solution", Solution, buildingContent =>
                        {
                            AddCascadingValue(buildingContent, 13, "Building", Building, menuContent =>
                            {
                                AddCascadingValue(menuContent, 17, "DynamicMenu", Menu, menuComponent =>
                                {
                                    menuComponent.OpenComponent<global::Pelvevan.Blazor.Components.DynamicMenus.PelvevanDynamicMenu.PelvevanDynamicMenuComponent>(21);
                                    menuComponent.CloseComponent();
                                });
                            });
                        });
                    }));
                    content.CloseComponent();
                }
            }));
            builder.AddAttribute(22, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenComponent<global::Pelvevan.Blazor.Components.User.Login>(23);
                content.AddComponentParameter(24, "SolutionName", Solution.Configuration.Name);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps childContent in a CascadingValue with the given Name. Descendants pick the value
        /// up by that name, not only by its type.
        /// </summary>
        private static void AddCascadingValue<TValue>(RenderTreeBuilder builder, int sequence, string name, TValue value, RenderFragment childContent)
        {
            builder.OpenComponent<CascadingValue<TValue>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Name", name);
            builder.AddComponentParameter(sequence + 2, "Value", value);
            builder.AddComponentParameter(sequence + 3, "ChildContent", childContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs again on every parameter change, so a new route Id or SolutionId reloads Solution,
        /// Building and Menu. The lookups run inside Task.Run.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await Task.Run(() =>
            {
                if (SolutionId != null)
                {
                    // The string is only checked for GUID format here; the lookup below is still
                    // done with the original string.
                    if (Guid.TryParse(SolutionId, out Guid solid))
                    {
                        Solution = solutionService.GetSolutionById(SolutionId);
                        // Subscribe once
                        if (!applicationReloadSubscribed)
                        {
                            appState.OnApplicationReload += OnApplicationReload;
                            applicationReloadSubscribed = true;
                        }

                        if (Solution == null)
                        {
                            error = "solution not found!";
                        }

                        Building = solutionService.GetSolutionConfigurations(Solution).Building;

                        if (Id != null)
                        {
                            // The match compares each menu Id's string form with the route string.
                            // Missing DynamicMenus or Menus collections, or no match, leave Menu
                            // null.
                            this.Menu = Building.DynamicMenus?.Menus?.FirstOrDefault(x => x.Id.ToString() == Id);
                        }
                    }
                    else
                    {
                        error = "solutionIdNotValid";
                    }
                }
                else
                {
                    error = "solutionIdNotValid";
                }
            });
        }       

        /// <summary>
        /// Only Solution is fetched again here; Building and Menu keep the values from the last
        /// parameter set.
        /// </summary>
        void OnApplicationReload()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
            // InvokeAsync moves the re-render onto the renderer's context, because the event may
            // be raised from another thread.
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Removing the handler means the app-state event no longer refers to this page after it is
        /// disposed; the flag makes a second Dispose do nothing.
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
