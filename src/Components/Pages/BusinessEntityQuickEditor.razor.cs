/*
 * Shows a quick editor for one business entity of a solution, chosen by the route's SolutionId and
 * BusinessEntityName. OnParametersSet loads the solution and picks the matching entity into
 * SelectedBE. BuildRenderTree then cascades the solution, gates the content by a role named after
 * the solution, and renders an error alert, the editor or a login form. The editor passes
 * SelectedBE to the apply-changes component and cascades it to the tab component. A reload event
 * from the shared app state re-reads the solution and re-renders; the subscription is made once
 * and removed in Dispose.
 */
using Pelvevan.Application;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Pelvevan.Blazor.Components.User;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services;
using Syncfusion.Blazor.Navigations;
using Microsoft.AspNetCore.WebUtilities;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Layout(typeof(EditorMainLayout))]
    [Route("/Editor/{SolutionId}/BusinessEntities/{BusinessEntityName}/QuickEditor")]
    public class BusinessEntityQuickEditor : PelvevanSolutionComponentBase, IDisposable
    {
        [Inject]
        private IEditorAppState appState { get; set; }

        [Inject] IBusinessEntityEditService businessEES { get; set; }
        [Inject] private ISolutionService solutionService{ get; set; }

        [Parameter]
        public string SolutionId { get; set; }

        [Parameter]
        public string BusinessEntityName { get; set; }
        
        private string error;

        /// <summary>
        /// Guards the reload subscription: OnParametersSet runs on every parameter change, so
        /// without this flag each navigation between entities would add one more handler.
        /// </summary>
        private bool applicationReloadSubscribed;

        /// <summary>
        /// Null until OnParametersSet finds an entity whose Name equals BusinessEntityName exactly
        /// (case-sensitive); left as it is when BusinessEntityName is null.
        /// </summary>
        public BusinessEntityEditModel SelectedBE;

        /// <summary>
        /// Nothing renders while Solution is null, so the page stays empty until a solution is
        /// loaded.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Solution == null)
                return;

            builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
            builder.AddComponentParameter(1, "Name", "Solution");
            builder.AddComponentParameter(2, "Value", Solution);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(solutionBuilder =>
            {
                solutionBuilder.OpenComponent<AuthorizeView>(4);
                // Only users in the role named after the solution's configuration get the editor;
                // everyone else gets the login form from BuildLogin.
                solutionBuilder.AddComponentParameter(5, "Roles", Solution.Configuration.Name);
                solutionBuilder.AddAttribute(6, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorizedContent));
                solutionBuilder.AddAttribute(28, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => BuildLogin));
                solutionBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildAuthorizedContent(RenderTreeBuilder builder)
        {
            if (!string.IsNullOrEmpty(error))
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "alert alert-danger");
                builder.AddAttribute(9, "role", "alert");
                builder.AddContent(10, error);
                builder.CloseElement();
                return;
            }

            // ErrorBoundary catches exceptions thrown while rendering the editor and its children
            // and shows its error content in their place.
            builder.OpenComponent<ErrorBoundary>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildEditor);
            builder.CloseComponent();
        }

        private void BuildEditor(RenderTreeBuilder builder)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "container-fluid");

            builder.OpenElement(15, "div");
            builder.OpenComponent<ApplyChangeComponent>(16);
            builder.AddComponentParameter(17, "EditModel", SelectedBE);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(19, "h3");
            builder.AddMarkupContent(20, "Quick Editor: ");
            builder.AddContent(21, SelectedBE.Name);
            builder.CloseElement();

            // Descendants that declare a cascading parameter named BusinessEntity receive
            // SelectedBE, which is how the tab component gets the entity without a direct
            // parameter.
            builder.OpenComponent<CascadingValue<BusinessEntityEditModel>>(23);
            builder.AddComponentParameter(24, "Name", "BusinessEntity");
            builder.AddComponentParameter(25, "Value", SelectedBE);
            builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(tabBuilder =>
            {
                tabBuilder.OpenComponent<QuickEditorTabCompnent>(27);
                tabBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildLogin(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Login>(29);
            builder.AddComponentParameter(30, "SolutionName", Solution.Configuration.Name);
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            Solution = solutionService.GetSolutionById(SolutionId);

            if (!applicationReloadSubscribed)
            {
                appState.OnApplicationReload += OnApplicationReload;
                applicationReloadSubscribed = true;
            }

            if (Solution == null)
            {
                // data source not found
                error = "solution not found!";
            }

            if(BusinessEntityName!= null)
            {
                var bes = businessEES.GetList(Solution);
                
                SelectedBE = bes.FirstOrDefault(x => x.Name == BusinessEntityName) ;
            }
        }
        private void OnApplicationReload()
        {
            // Only Solution is re-read here; SelectedBE keeps its instance until OnParametersSet
            // runs again.
            Solution = solutionService.GetSolutionById(SolutionId);

            // The event may be raised off the renderer's synchronization context, so
            // StateHasChanged is dispatched through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            // Unsubscribing stops the app state from calling back into a disposed page, and
            // resetting the flag lets a second Dispose do nothing.
            if (applicationReloadSubscribed)
            {
                appState.OnApplicationReload -= OnApplicationReload;
                applicationReloadSubscribed = false;
            }
        }
    }
}
