/*
 * Renders the diagnostics page for one solution, reached as /Editor/{SolutionId}/Diagnostics with
 * an optional tab name as a last segment. Nothing is drawn until Solution has been loaded. Once it
 * is, the Solution object is cascaded under the name "Solution" and wrapped in an AuthorizeView.
 * Signed-in users see either an error alert or a Syncfusion tab strip with five tabs, and the
 * others get a login form. Each tab item's ID is the link between URL and tab: OnAfterRenderAsync
 * uses it to select a tab from TabName, and TabSelect writes it back into the address bar. The
 * SfTab instance is captured into the tabs field so those handlers can look items up.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Components.Solution.Diagnostics;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models;
using Syncfusion.Blazor;
using System;
using System.Linq;

using PelvevanSolution = Pelvevan.Application.PelvevanSolution;
#nullable enable
namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(EditorMainLayout))]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/Editor/{SolutionId}/Diagnostics")]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/Editor/{SolutionId}/Diagnostics/{TabName}")]
    public partial class DiagnosticsPage : PelvevanSolutionComponentBase, IDisposable
    {
        #pragma warning disable 1998
        /// <summary>
        /// Runs on every render. The integer given to each builder call is a fixed sequence number
        /// that Blazor uses to match elements between successive renders. Each number must stay
        /// unique and constant within this method, so new markup needs new numbers rather than
        /// reused ones, even inside loops where one number repeats per item.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
 // The page stays blank until OnParametersSetAsync has set Solution. An id that fails to parse, or
 // one that resolves to no solution, therefore leaves nothing on screen at this level.
 if (Solution is not null)
{
            // Cascades Solution under the name "Solution". Any descendant that declares a
            // cascading parameter with that name receives this same instance without it being
            // passed explicitly through each tab component.
            __Blazor.Pelvevan.Blazor.Editor.Components.Pages.DiagnosticsPage.TypeInference.CreateCascadingValue_0(__builder, 0, 1, 
              "Solution"
            , 2, 
                           Solution
            , 3, (__builder2) => {
                // AuthorizeView renders the Authorized fragment or the NotAuthorized fragment
                // depending on the current authentication state. The context argument both
                // fragments receive is not used here.
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(4);
                __builder2.AddAttribute(5, "Authorized", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) => {
                     // A non-empty error replaces the whole tab strip with a single alert.
                     // OnParametersSetAsync sets it to "solutionIdNotValid" for an unparsable id
                     // and to "solution not found!" when the lookup returns null.
                     if (error is not null && error.Length > 0)
                    {
                        __builder3.OpenElement(6, "div");
                        __builder3.AddAttribute(7, "class", "alert alert-danger");
                        __builder3.AddAttribute(8, "role", "alert");
                        __builder3.AddContent(9, 
                         error
                        );
                        __builder3.CloseElement();
                    }
                    else
                    {
                        __builder3.OpenComponent<global::Syncfusion.Blazor.Navigations.SfTab>(10);
                        __builder3.AddAttribute(11, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            // Both directions use the same slide-in-left effect with a Duration of
                            // 50. Moving to a lower tab index therefore animates the same way as
                            // moving to a higher one.
                            __builder4.OpenComponent<global::Syncfusion.Blazor.Navigations.TabAnimationSettings>(12);
                            __builder4.AddAttribute(13, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Syncfusion.Blazor.Navigations.TabAnimationPrevious>(14);
                                __builder5.AddComponentParameter(15, "Effect", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.AnimationEffect>(
                                                                               AnimationEffect.SlideLeftIn
                                ));
                                __builder5.AddComponentParameter(16, "Duration", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(
                                                                                                           50
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(17, "\n                            ");
                                __builder5.OpenComponent<global::Syncfusion.Blazor.Navigations.TabAnimationNext>(18);
                                __builder5.AddComponentParameter(19, "Effect", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.AnimationEffect>(
                                                                           AnimationEffect.SlideLeftIn
                                ));
                                __builder5.AddComponentParameter(20, "Duration", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(
                                                                                                       50
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(21, "\n\n                        ");
                            // Selecting fires before the tab changes and lets DisableSwiping
                            // cancel the change, which blocks swipe gestures from changing tabs.
                            // Selected fires after a change has been accepted, and TabSelect then
                            // rewrites the URL with the new tab's ID.
                            __builder4.OpenComponent<global::Syncfusion.Blazor.Navigations.TabEvents>(22);
                            __builder4.AddComponentParameter(23, "Selecting", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Syncfusion.Blazor.Navigations.SelectingEventArgs>>(EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.SelectingEventArgs>(this, 
                                                                                          DisableSwiping
                            )));
                            __builder4.AddComponentParameter(24, "Selected", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Syncfusion.Blazor.Navigations.SelectEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.SelectEventArgs>(this, 
                                                                                 TabSelect
                            )));
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(25, "\n                        ");
                            // TabIndex values follow item order from 0 to 4. OnAfterRenderAsync
                            // assigns a found item's TabIndex to SelectedItem, so if an item's
                            // TabIndex differed from its position, a URL naming that tab would
                            // select a different one.
                            __builder4.OpenComponent<global::Syncfusion.Blazor.Navigations.TabItems>(26);
                            __builder4.AddAttribute(27, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Syncfusion.Blazor.Navigations.TabItem>(28);
                                __builder5.AddComponentParameter(29, "TabIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(
                                     0
                                ));
                                // The ID is also the URL segment:
                                // /Editor/{SolutionId}/Diagnostics/DataType opens this first tab,
                                // and selecting it writes that same path.
                                __builder5.AddComponentParameter(30, "ID", "DataType");
                                __builder5.AddAttribute(31, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Syncfusion.Blazor.Navigations.TabHeader>(32);
                                    __builder6.AddComponentParameter(33, "Text", "Data type issues");
                                    __builder6.CloseComponent();
                                }
                                ));
                                // The tab body is a component given no parameters. Whatever it
                                // needs about the solution can only come from the cascaded value
                                // or from its own injected services.
                                __builder5.AddAttribute(34, "ContentTemplate", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Pelvevan.Blazor.Editor.Components.Solution.Diagnostics.DataTypeIssues>(35);
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(36, "\n\n                            ");
                                __builder5.OpenComponent<global::Syncfusion.Blazor.Navigations.TabItem>(37);
                                __builder5.AddComponentParameter(38, "TabIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(
                                     1
                                ));
                                // "NullReference" is matched case by case against TabName through
                                // GetTabItemById, so the URL segment must use this exact ID.
                                __builder5.AddComponentParameter(39, "ID", "NullReference");
                                __builder5.AddAttribute(40, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Syncfusion.Blazor.Navigations.TabHeader>(41);
                                    __builder6.AddComponentParameter(42, "Text", "Null Reference");
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.AddAttribute(43, "ContentTemplate", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Pelvevan.Blazor.Editor.Components.Solution.Diagnostics.NullReference>(44);
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(45, "\n\n                            ");
                                __builder5.OpenComponent<global::Syncfusion.Blazor.Navigations.TabItem>(46);
                                __builder5.AddComponentParameter(47, "TabIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(
                                     2
                                ));
                                // The ID "OrphanBusinessEntities" differs from the component name
                                // OrphanSBEComponent. URLs must use the ID, not the component
                                // name.
                                __builder5.AddComponentParameter(48, "ID", "OrphanBusinessEntities");
                                __builder5.AddAttribute(49, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Syncfusion.Blazor.Navigations.TabHeader>(50);
                                    __builder6.AddComponentParameter(51, "Text", "Orphan Pelvevan Business Entities");
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.AddAttribute(52, "ContentTemplate", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Pelvevan.Blazor.Editor.Components.Solution.Diagnostics.OrphanSBEComponent>(53);
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(54, "\n                            ");
                                __builder5.OpenComponent<global::Syncfusion.Blazor.Navigations.TabItem>(55);
                                __builder5.AddComponentParameter(56, "TabIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(
                                     3
                                ));
                                // Reached as /Editor/{SolutionId}/Diagnostics/GarbageFiles.
                                // OnAfterRenderAsync finds this item and sets SelectedItem to 3.
                                __builder5.AddComponentParameter(57, "ID", "GarbageFiles");
                                __builder5.AddAttribute(58, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Syncfusion.Blazor.Navigations.TabHeader>(59);
                                    __builder6.AddComponentParameter(60, "Text", "Garbage file cleaning");
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.AddAttribute(61, "ContentTemplate", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    // FileCleanupReport is taken from the
                                    // Pelvevan.Blazor.Components.Pages namespace, unlike the other
                                    // tab bodies, which come from the Diagnostics namespace.
                                    __builder6.OpenComponent<global::Pelvevan.Blazor.Components.Pages.FileCleanupReport>(62);
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(63, "\n                            ");
                                __builder5.OpenComponent<global::Syncfusion.Blazor.Navigations.TabItem>(64);
                                __builder5.AddComponentParameter(65, "TabIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(
                                     4
                                ));
                                // The Domains tab lists the solution's OleDB and OData data
                                // sources, each with a live status component next to it.
                                __builder5.AddComponentParameter(66, "ID", "Domains");
                                __builder5.AddAttribute(67, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::Syncfusion.Blazor.Navigations.TabHeader>(68);
                                    __builder6.AddComponentParameter(69, "Text", "Domains");
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.AddAttribute(70, "ContentTemplate", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                     // Checks the lowercase solution, which is the edit model
                                     // picked from ceService's configuration list by matching
                                     // SolutionID to Solution.Configuration.ID. It is filled on a
                                     // background task in OnParametersSetAsync, so the tab body
                                     // stays empty until that task re-renders the page. It also
                                     // stays empty when no configuration matches.
                                     if (solution is not null)
                                    {
                                        __builder6.OpenElement(71, "div");
                                        __builder6.AddAttribute(72, "class", "w-25 border rounded-lg");
                                        __builder6.OpenElement(73, "div");
                                        __builder6.AddAttribute(74, "class", "bg-gray-light p-2");
                                        __builder6.OpenElement(75, "h5");
                                        __builder6.AddAttribute(76, "class", "m-0 p-0");
                                        // The literal label and the name go in as two separate
                                        // content frames, so the name is inserted as encoded text
                                        // and never as markup.
                                        __builder6.AddContent(77, "Current Solution Name: ");
                                        __builder6.AddContent(78, 
                                                              solution.Name
                                        );
                                        __builder6.CloseElement();
                                        __builder6.CloseElement();
                                        __builder6.AddMarkupContent(79, "\n                                            ");
                                        __builder6.OpenElement(80, "div");
                                        __builder6.AddAttribute(81, "class", "card-body");
                                             // The left test returns false when either
                                             // OleDBDomains or its OleDB list is null, which
                                             // short-circuits the Count call. Count() > 0 then
                                             // skips an empty list. For example, two OleDB entries
                                             // give one heading and two rows, while zero entries
                                             // give no section and no heading at all.
                                             if (solution.Domains.OleDBDomains?.OleDB is not null && solution.Domains.OleDBDomains?.OleDB.Count() > 0)
                                            {
                                            __builder6.OpenElement(82, "div");
                                            __builder6.AddMarkupContent(83, "<h6>OleDB Domains</h6>");
                                                   // Each OleDB domain becomes one flex row: its
                                                   // Identifier on the left, with the title
                                                   // "Identifier" as a tooltip, and on the right an
                                                   // OleDBServerStatus given that domain's connection
                                                   // string.
                                                   foreach (var v in solution.Domains.OleDBDomains.OleDB)
                                                  {
                                            __builder6.OpenElement(84, "div");
                                            __builder6.AddAttribute(85, "class", "d-flex justify-content-between");
                                            __builder6.OpenElement(86, "div");
                                            __builder6.AddAttribute(87, "title", "Identifier");
                                            __builder6.AddContent(88, 
                                                                 v.Identifier
                                            );
                                            __builder6.CloseElement();
                                            __builder6.AddMarkupContent(89, "\n                                                                ");
                                            // Only the connection string is passed. How and when
                                            // the status component probes the server is decided
                                            // inside that component.
                                            __builder6.OpenComponent<global::Pelvevan.Blazor.Editor.Components.General.ServerStatus.OleDBServerStatus>(90);
                                            __builder6.AddComponentParameter(91, "ConnectionString", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                                                                                     v.ConnectionString
                                            ));
                                            __builder6.CloseComponent();
                                            __builder6.CloseElement();
                                                  }
                                            __builder6.CloseElement();
                                            }
                                             // Mirrors the OleDB block: it is skipped when
                                             // ODataDomains or its OData list is null or empty.
                                             // Otherwise it renders one heading plus one row per
                                             // OData domain.
                                             if (solution.Domains.ODataDomains?.OData is not null && solution.Domains.ODataDomains?.OData.Count() > 0)
                                            {
                                            __builder6.OpenElement(92, "div");
                                            __builder6.AddMarkupContent(93, "<h6>OData Domains</h6>");
                                                   foreach (var v in solution.Domains.ODataDomains.OData)
                                                  {
                                            __builder6.OpenElement(94, "div");
                                            __builder6.AddAttribute(95, "class", "d-flex justify-content-between");
                                            __builder6.OpenElement(96, "div");
                                            __builder6.AddAttribute(97, "title", "BaseURL");
                                            __builder6.AddContent(98, 
                                                                 v.BaseURL
                                            );
                                            __builder6.CloseElement();
                                            __builder6.AddMarkupContent(99, "\n                                                                ");
                                            // The same BaseURL is both the visible label and the
                                            // ServerApiAddress that the status component checks. A
                                            // domain with an empty BaseURL shows a blank label.
                                            __builder6.OpenComponent<global::Pelvevan.Blazor.Editor.Components.General.ServerStatus.ODataServerStatus>(100);
                                            __builder6.AddComponentParameter(101, "ServerApiAddress", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                                                                     v.BaseURL
                                            ));
                                            __builder6.CloseComponent();
                                            __builder6.CloseElement();
                                                  }
                                            __builder6.CloseElement();
                                            }
                                        __builder6.CloseElement();
                                        __builder6.CloseElement();
                                    }
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        // Stores the SfTab instance in tabs after it is rendered. It remains null
                        // on the very first pass and whenever the error branch renders instead.
                        // This is why the code-behind reaches it through tabs?. and applies
                        // URL-driven selection in OnAfterRenderAsync rather than earlier.
                        __builder3.AddComponentReferenceCapture(102, (__value) => {
                           tabs = (Syncfusion.Blazor.Navigations.SfTab)__value;
                        }
                        );
                        __builder3.CloseComponent();
                    }
                }
                ));
                // Unauthenticated users get the Login component, labelled with the solution's
                // configuration name. Solution cannot be null here because the whole tree sits
                // inside the outer non-null check.
                __builder2.AddAttribute(103, "NotAuthorized", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) => {
                    __builder3.OpenComponent<global::Pelvevan.Blazor.Components.User.Login>(104);
                    __builder3.AddComponentParameter(105, "SolutionName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                   Solution.Configuration.Name
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            );
}
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
namespace __Blazor.Pelvevan.Blazor.Editor.Components.Pages.DiagnosticsPage
{
    #line hidden
    /// <summary>
    /// Lets CascadingValue&lt;TValue&gt; take its TValue from the value passed in, here Solution's
    /// static type. The call site can then stay free of an explicit type argument.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Opens a CascadingValue and sets Name, Value and ChildContent under the caller's sequence
        /// numbers, in that order. All attributes must be added between OpenComponent and
        /// CloseComponent and before any child frames; otherwise the builder rejects them.
        /// </summary>
        public static void CreateCascadingValue_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, TValue __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
            __builder.AddAttribute(__seq0, "Name", __arg0);
            __builder.AddAttribute(__seq1, "Value", __arg1);
            __builder.AddAttribute(__seq2, "ChildContent", __arg2);
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
