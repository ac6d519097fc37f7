/*
 * Routable editor page at /Editor/{SolutionId} that looks up the solution through the solution
 * service each time parameters are set, and re-fetches it whenever the app state raises an
 * application-reload event. Once a solution is present, it cascades that solution by the name
 * "Solution" to all descendants. Beneath that, an authorization check admits users whose role
 * matches the solution's configuration name to the five editor columns. Other users get a login
 * component instead. The reload subscription is made once and removed in Dispose.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Components.Solution.SolutionColumns;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Pages.SolutionPages;

[Layout(typeof(Shared.EditorMainLayout))]
[Route("/Editor/{SolutionId}")]
public class SolutionPage : PelvevanSolutionComponentBase, IDisposable
{
    /// <summary>
    /// Only tested in BuildAuthorizedContent; OnParametersSet resets it to false after a successful
    /// lookup.
    /// </summary>
    private bool isLoading = false;
    private bool isApplicationReloadSubscribed = false;
    private string? error = null;

    [Inject]
    ISolutionService solutionService { get; set; }
    [Inject]
    IEditorAppState appState { get; set; }

    [Parameter] public string? SolutionId { get; set; }

    /// <summary>
    /// Checks run in order and the first failure sets error and returns, so later steps are
    /// skipped; e.g. a null AppInstance leaves Solution unchanged and never subscribes.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (appState.AppInstance is null)
        {
            error = "Application instance is not initiated yet!";
            return;
        }

        if (SolutionId is null)
        {
            error = "Solution id is not set";
            return;
        }

        Solution = solutionService.GetSolutionById(SolutionId);

        // Subscribing before the null check lets a later reload fill in a solution that was not
        // found yet; the flag keeps repeated parameter sets from adding duplicate handlers.
        if (!isApplicationReloadSubscribed)
        {
            appState.OnApplicationReload += OnApplicationReload;
            isApplicationReloadSubscribed = true;
        }

        if (Solution is null)
        {
            error = "Solution not loaded or not found in application";
            return;
        }

        error = null;
        isLoading = false;
    }
    /// <summary>
    /// Raised by the app state, possibly off the renderer's context, so the re-render is marshalled
    /// through InvokeAsync. The error is cleared only when the solution is found; a missing
    /// solution keeps any earlier error.
    /// </summary>
    private void OnApplicationReload()
    {
        Solution = solutionService.GetSolutionById(SolutionId);
        if (Solution is not null)
        {
            error = null;
        }
        InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Removes the handler so the app state stops calling back into this page after it leaves the
    /// UI.
    /// </summary>
    public void Dispose()
    {
        if (isApplicationReloadSubscribed)
        {
            appState.OnApplicationReload -= OnApplicationReload;
            isApplicationReloadSubscribed = false;
        }
    }

    /// <summary>
    /// While Solution is null nothing is rendered at all, including any error text.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (Solution is not null)
        {
            __builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
            __builder.AddComponentParameter(1, "Name", "Solution");
            __builder.AddComponentParameter(2, "Value", Solution);
            __builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildAuthorizeView);
            __builder.CloseComponent();
        }
    }

    private void BuildAuthorizeView(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        // A user is authorized only if they hold a role whose name equals the solution's
        // configuration name.
        builder.AddComponentParameter(1, "Roles", Solution!.Configuration.Name);
        // Both fragments ignore the authentication context and render from component state.
        builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorizedContent));
        builder.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => BuildLoginContent));
        builder.CloseComponent();
    }

    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
        if (isLoading)
        {
            builder.OpenComponent<Pelvevan.Blazor.Components.General.PelvevanLoading>(0);
            builder.AddComponentParameter(1, "Loading", isLoading);
            builder.AddComponentParameter(2, "Delay", 0);
            builder.AddComponentParameter(3, "Message", "Loading solution...");
            builder.CloseComponent();
        }
        else
        {
            // Sequence numbers continue across branches (4–7 for the alert, 8–9 for the boundary)
            // so the diff never matches frames from different branches.
            if (error is not null && error.Length > 0)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "alert alert-danger");
                builder.AddAttribute(6, "role", "alert");
                builder.AddContent(7, error);
                builder.CloseElement();
            }
            else
            {
                // An exception thrown while rendering a column is caught here and shown as the
                // boundary's error content, rather than ending the page.
                builder.OpenComponent<ErrorBoundary>(8);
                builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildSolutionContent);
                builder.CloseComponent();
            }
        }
    }

    private void BuildSolutionContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddContent(1, "This solution is called ");
        builder.OpenElement(2, "strong");
        builder.AddContent(3, Solution!.Configuration.Name);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex columns-wrapper");
        AddColumn<SolutionBaseEntityColumn>(builder, 6, "column-container rounded border mr-1");
        AddColumn<SolutionBusinessEntityColumn>(builder, 7, "column-container rounded border mr-1");
        AddColumn<SolutionControllerColumn>(builder, 8, "column-container rounded border mr-1");
        AddColumn<SolutionLookupColumn>(builder, 9, "column-container rounded border mr-1");
        AddColumn<SolutionActionColumn>(builder, 10, "column-container  rounded border");
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each column its own sequence numbering, so the inner 0–2 do not clash with
    /// the caller's 6–10.
    /// </summary>
    private static void AddColumn<TColumn>(RenderTreeBuilder builder, int sequence, string cssClass)
        where TColumn : IComponent
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.OpenComponent<TColumn>(2);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void BuildLoginContent(RenderTreeBuilder builder)
    {
        // Auto login is turned off, and the solution name is passed to the login component.
        builder.OpenComponent<Pelvevan.Blazor.Components.User.Login>(0);
        builder.AddComponentParameter(1, "DisableAutoLogin", true);
        builder.AddComponentParameter(2, "SolutionName", Solution!.Configuration.Name);
        builder.CloseComponent();
    }
}
