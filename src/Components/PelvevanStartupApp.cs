/*
 * Builds the editor's root render tree by hand. Authentication state and modal support cascade
 * down to a Router that looks for routable pages in the entry assembly and in the essence and
 * editor assembly. Each time the router content renders, it reads the shared application's error
 * and solution counts and picks a layout from them. A matched route renders through RouteView and
 * then moves focus to the first h1. An unmatched route renders a LayoutView that redirects to the
 * error page, redirects to the editor, or shows a not-found message. Builder calls must stay
 * paired and nested, because each CloseComponent ends the component opened most recently.
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Pelvevan.Blazor.Components.Shared;
using Pelvevan.Extensions;
using System.Reflection;
using Router = Microsoft.AspNetCore.Components.Routing.Router;

namespace Pelvevan.Blazor.Editor.Components
{
    /// <summary>
    /// Root component whose whole output comes from BuildRenderTree. It declares no parameters or
    /// state of its own, so every render works out the layout again from the shared application
    /// instance.
    /// </summary>
    public class PelvevanStartupApp : PelvevanSolutionComponentBase
    {

        /// <summary>
        /// Sequence numbers 0 to 24 are literal constants tied to each call site, and the
        /// renderer's diffing uses them to match frames between renders. When editing, do not
        /// compute them or reuse one for a different call. Each nested lambda has its own builder
        /// parameter because each RenderFragment is invoked separately by the component that
        /// receives it.
        /// </summary>
        protected override void BuildRenderTree(
            Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder
        )
        {
            // CascadingAuthenticationState is the outermost component, so every page, layout and
            // redirect component below it can receive the current authentication state as a
            // cascading parameter.
            __builder.OpenComponent<CascadingAuthenticationState>(0);
            // ChildContent has to be added after OpenComponent and before the matching
            // CloseComponent, because attributes are accepted only while the component frame is
            // still open.
            __builder.AddAttribute(
                1,
                "ChildContent",
#pragma warning disable 1998
                (Microsoft.AspNetCore.Components.RenderFragment)(
                    (__builder2) =>
                    {
                        // CascadingBlazoredModal sits inside the authentication cascade, so modals
                        // opened from any routed page render within it and can still see the
                        // authentication state.
                        __builder2.OpenComponent<Blazored.Modal.CascadingBlazoredModal>(2);
                        __builder2.AddAttribute(
                            3,
                            "ChildContent",
                            (
                                (Microsoft.AspNetCore.Components.RenderFragment)(
                                    async (__builder3) =>
                                    {
                                        // GetEntryAssembly returns the assembly of the process's
                                        // entry point, so the routes found here depend on which
                                        // executable hosts this component.
                                        var routerAssembly = Assembly.GetEntryAssembly();
                                        // Errors and Solutions are read from the process-wide
                                        // application instance each time this fragment renders, so
                                        // the layout follows changes to them only when the router
                                        // content renders again.
                                        var hasError =
                                            Pelvevan.Application.PelvevanApplication.Instance.Errors.Count > 0;
                                        var noSolution =
                                            Pelvevan.Application.PelvevanApplication.Instance.Solutions.Count == 0;
                                        // Either condition on its own gives BlankLayout. For
                                        // example, 0 errors and 2 solutions give
                                        // PelvevanMainLayout, while 1 error and 2 solutions, or 0
                                        // errors and 0 solutions, give BlankLayout.
                                        var pageLayout =
                                            hasError || noSolution
                                                ? typeof(BlankLayout)
                                                : typeof(PelvevanMainLayout);
                                        // The Router matches the current URL against the routes
                                        // found in the given assemblies, then renders Found or
                                        // NotFound.
                                        __builder3.OpenComponent<Router>(4);
                                        // TypeCheck returns its argument unchanged; here its type
                                        // argument is inferred from that argument.
                                        __builder3.AddComponentParameter(
                                            5,
                                            "AppAssembly",
                                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                                routerAssembly
                                            )
                                        );
                                        // The Router's AdditionalAssemblies parameter is a
                                        // sequence of assemblies, so this value has to be one. Its
                                        // routes are matched together with those of the entry
                                        // assembly.
                                        __builder3.AddComponentParameter(
                                            6,
                                            "AdditionalAssemblies",
                                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                                Startup.PelvevanEssenceAndEditorAssembly
                                            )
                                        );
                                        // Found is a RenderFragment<RouteData>: the router calls
                                        // it with the matched route, and the fragment it returns
                                        // renders the page.
                                        __builder3.AddAttribute(
                                            7,
                                            "Found",
                                            (
                                                (
                                                    Microsoft.AspNetCore.Components.RenderFragment<
                                                        RouteData
                                                    >
                                                )(
                                                    (routeData) =>
                                                        (
                                                            (Microsoft.AspNetCore.Components.RenderFragment)(
                                                                (__builder4) =>
                                                                {
                                                                    // RouteView renders the matched page with its route
                                                                    // values and wraps it in DefaultLayout unless the
                                                                    // page declares a layout of its own.
                                                                    __builder4.OpenComponent<RouteView>(
                                                                        8
                                                                    );
                                                                    __builder4.AddComponentParameter(
                                                                        9,
                                                                        "RouteData",
                                                                        Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                                                            routeData
                                                                        )
                                                                    );
                                                                    // pageLayout is captured from the enclosing
                                                                    // fragment, so found and not-found routes share the
                                                                    // layout chosen in the same render.
                                                                    __builder4.AddComponentParameter(
                                                                        10,
                                                                        "DefaultLayout",
                                                                        Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                                                            pageLayout
                                                                        )
                                                                    );
                                                                    __builder4.CloseComponent();
                                                                    // Whitespace text between the two components; it has
                                                                    // no behavior but still takes its own sequence
                                                                    // number.
                                                                    __builder4.AddMarkupContent(
                                                                        11,
                                                                        "\n                    "
                                                                    );
                                                                    // FocusOnNavigate moves focus to the first element
                                                                    // matching the selector after navigating to the
                                                                    // matched route.
                                                                    __builder4.OpenComponent<FocusOnNavigate>(
                                                                        12
                                                                    );
                                                                    __builder4.AddComponentParameter(
                                                                        13,
                                                                        "RouteData",
                                                                        Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                                                            routeData
                                                                        )
                                                                    );
                                                                    // With "h1" as the selector, a page that has no h1
                                                                    // element gets no focus change.
                                                                    __builder4.AddComponentParameter(
                                                                        14,
                                                                        "Selector",
                                                                        "h1"
                                                                    );
                                                                    __builder4.CloseComponent();
                                                                }
                                                            )
                                                        )
                                                )
                                            )
                                        );
                                        // NotFound renders when no route in either assembly
                                        // matches the URL; unlike Found, it receives no route
                                        // data.
                                        __builder3.AddAttribute(
                                            15,
                                            "NotFound",
                                            (
                                                (Microsoft.AspNetCore.Components.RenderFragment)(
                                                    (__builder4) =>
                                                    {
                                                        // The outer LayoutView applies the same pageLayout
                                                        // as found routes, so the error and no-solution
                                                        // redirects render inside BlankLayout.
                                                        __builder4.OpenComponent<LayoutView>(16);
                                                        __builder4.AddComponentParameter(
                                                            17,
                                                            "Layout",
                                                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                                                pageLayout
                                                            )
                                                        );
                                                        // The fragment reads the hasError and noSolution
                                                        // values captured in this render, so it matches the
                                                        // layout chosen just above.
                                                        __builder4.AddAttribute(
                                                            18,
                                                            "ChildContent",
                                                            (
                                                                (
                                                                    Microsoft.AspNetCore.Components.RenderFragment
                                                                )(
                                                                    (__builder5) =>
                                                                    {
                                                                        // The order matters: with 1 error and 0 solutions,
                                                                        // only the error redirect renders and the editor
                                                                        // redirect is never reached.
                                                                        if (hasError)
                                                                        {
                                                                            __builder5.OpenComponent<Pelvevan.Blazor.Editor.Components.RedirectToErrorPage>(
                                                                                19
                                                                            );
                                                                            __builder5.CloseComponent();
                                                                        }
                                                                        else if (noSolution)
                                                                        {
                                                                            // Reached only with zero errors and zero solutions;
                                                                            // the redirect component navigates to the editor
                                                                            // route after it renders.
                                                                            __builder5.OpenComponent<Pelvevan.Blazor.Editor.Components.RedirectToEditor>(
                                                                                20
                                                                            );
                                                                            __builder5.CloseComponent();
                                                                        }
                                                                        else
                                                                        {
                                                                            // The not-found message is shown inside the
                                                                            // PelvevanMainLayout of the LayoutView chosen above;
                                                                            // the nested view adds only BlankLayout.
                                                                            __builder5.OpenComponent<LayoutView>(
                                                                                21
                                                                            );
                                                                            // A second LayoutView with BlankLayout nests inside
                                                                            // the outer layout rather than replacing it.
                                                                            __builder5.AddComponentParameter(
                                                                                22,
                                                                                "Layout",
                                                                                Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                                                                    typeof(
                                                                                        BlankLayout
                                                                                    )
                                                                                )
                                                                            );
                                                                            __builder5.AddAttribute(
                                                                                23,
                                                                                "ChildContent",
                                                                                (
                                                                                    (
                                                                                        Microsoft.AspNetCore.Components.RenderFragment
                                                                                    )(
                                                                                        (
                                                                                            __builder6
                                                                                        ) =>
                                                                                        {
                                                                                            // Raw markup inserted as written; the alert role
                                                                                            // marks the message as an alert for assistive
                                                                                            // technology.
                                                                                            __builder6.AddMarkupContent(
                                                                                                24,
                                                                                                "<p role=\"alert\">Sorry, there\'s nothing at this address.</p>"
                                                                                            );
                                                                                        }
                                                                                    )
                                                                                )
                                                                            );
                                                                            __builder5.CloseComponent();
                                                                        }
                                                                    }
                                                                )
                                                            )
                                                        );
                                                        __builder4.CloseComponent();
                                                    }
                                                )
                                            )
                                        );
                                        // Closes the Router; its Found and NotFound attributes had
                                        // to be added before this point.
                                        __builder3.CloseComponent();
                                    }
                                )
                            )
                        );
                        // Closes the modal cascade, the second component opened.
                        __builder2.CloseComponent();
                    }
                )
            );
#pragma warning restore 1998
            // Closes the authentication cascade last, so the components close in the reverse of
            // their opening order.
            __builder.CloseComponent();
        }
    }
}
