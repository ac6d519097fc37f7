/*
 * Renders an export screen for one solution: items from seven groups (base entities, business
 * entities, business controllers, lookups, actions, entity templates, dashboards and custom
 * stylings) are shown in cards, and each item gets a checkbox two-way bound to its own IsSelected
 * flag. OnInitializedAsync first resolves Solution from the route's SolutionId and raises
 * isLoading. It then fills the lists and SolutionConfigurations on a thread-pool task and clears
 * isLoading. BuildRenderTree always emits the PelvevanLoading indicator, but emits the cards only
 * once isLoading is false. That order keeps the lists, which start as null!, from being enumerated
 * before they are assigned. Ticking a box changes the item object in place.
 */
#pragma warning disable 1591

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    using Pelvevan.Blazor.Editor.Components.Shared;
    using Pelvevan.Models.EditModel;
    using Pelvevan.Models.EditModel.BusinessEntity;
    using Pelvevan.Models.EditModel.Controller;
    using Pelvevan.Models.EditModel.Lookup;
    using Pelvevan.Services;
    using Pelvevan.Services.EditorServices;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components.Rendering;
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
    using Microsoft.JSInterop;
    
    [Microsoft.AspNetCore.Components.LayoutAttribute(typeof(EditorMainLayout))]
    [Microsoft.AspNetCore.Components.RouteAttribute("/Editor/{SolutionId}/Export")]
    public class ExportPage : PelvevanSolutionComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Builds the page's UI tree on every render. The integer passed to each builder call is a
        /// fixed sequence number that Blazor's diffing uses to match frames between renders. New
        /// frames must get their own numbers rather than reuse or reorder the existing ones, or
        /// updates can be matched against the wrong element.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The loading indicator is emitted on every render. Its Loading parameter follows
            // isLoading, so the component itself decides whether anything is visible.
            __builder.OpenComponent<Pelvevan.Blazor.Components.General.PelvevanLoading>(0);
            // Delay is passed as 0 here, while the graph editor page passes 100 to the same
            // component.
            __builder.AddComponentParameter(1, "Delay", (
#nullable restore
#line 36 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
           0

#line default
#line hidden
#nullable disable
            ));
            __builder.AddComponentParameter(2, "Loading", (
#nullable restore
#line 36 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                       isLoading

#line default
#line hidden
#nullable disable
            ));
            __builder.AddComponentParameter(3, "Message", "Preparing the export entities...");
            __builder.CloseComponent();
#nullable restore
#line 37 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
     // Gate for all card content. While isLoading is true, BaseEntities, BusinessEntities,
     // BusinessControllers, Lookups and SolutionConfigurations may still be null. Enumerating them
     // would throw a NullReferenceException, so nothing below this line runs until the background
     // load has cleared the flag.
     if(!isLoading)
    {

#line default
#line hidden
#nullable disable
            // Wraps the cards in a cascading value named "Solution". Any descendant that declares
            // a cascading parameter with that name receives the current Solution without it being
            // passed explicitly.
            __builder.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<Pelvevan.Application.PelvevanSolution>>(4);
            __builder.AddAttribute(5, "Value", Solution);
            __builder.AddAttribute(6, "Name", "Solution");
            __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(8, "div");
                __builder2.AddAttribute(9, "class", "export-container");
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "class", "card");
                __builder2.AddMarkupContent(12, "<div class=\"header\">Base Entities</div>\n                ");
                __builder2.OpenElement(13, "div");
                __builder2.AddAttribute(14, "class", "items-container");
                __builder2.OpenElement(15, "ul");
                // One list item per base entity. An empty list renders an empty ul, and the card
                // header still appears.
                foreach (var be in BaseEntities)
                {
                    __builder2.OpenElement(16, "li");
                    // Every item across all seven cards uses the same trio of Checked,
                    // CheckedChanged and ValueExpression attributes, which together form a two-way
                    // binding on the item's IsSelected.
                    __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(17);
                    __builder2.AddAttribute(18, "Checked", 
#nullable restore
#line 48 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                           be.IsSelected

#line default
#line hidden
#nullable disable
                    );
                    // Writes the new checkbox state straight into the item. Because the callback
                    // is created with this page as receiver, invoking it also re-renders the page.
                    // The lambda captures the foreach variable, and C# gives each iteration a
                    // fresh variable, so each checkbox writes to its own item rather than the last
                    // one in the list.
                    __builder2.AddAttribute(19, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => be.IsSelected = __value, 
#nullable restore
#line 48 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                       be.IsSelected

#line default
#line hidden
#nullable disable
                    ));
                    // Tells the checkbox which property it is bound to, as an expression tree over
                    // be.IsSelected. Components use it to identify the bound field, for example
                    // for validation.
                    __builder2.AddAttribute(20, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<
#nullable restore
#line 48 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                           bool

#line default
#line hidden
#nullable disable
                    >>)(() => be.IsSelected));
                    __builder2.CloseComponent();
                    // A literal space separates the checkbox from the item's display name.
                    __builder2.AddContent(21, " ");
                    __builder2.AddContent(22, 
#nullable restore
#line 48 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                                                be.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(23, "\n            ");
                __builder2.OpenElement(24, "div");
                __builder2.AddAttribute(25, "class", "card");
                __builder2.AddMarkupContent(26, "<div class=\"header\">Business Entities</div>\n                ");
                __builder2.OpenElement(27, "div");
                __builder2.AddAttribute(28, "class", "items-container");
                __builder2.OpenElement(29, "ul");
                // Same checkbox pattern for the business entities list, with the same null
                // precondition enforced by the isLoading gate above.
                foreach (var bse in this.BusinessEntities)
                {
                    __builder2.OpenElement(30, "li");
                    __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(31);
                    __builder2.AddAttribute(32, "Checked", 
#nullable restore
#line 56 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                            bse.IsSelected

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(33, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => bse.IsSelected = __value, 
#nullable restore
#line 56 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                        bse.IsSelected

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.AddAttribute(34, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<
#nullable restore
#line 56 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                             bool

#line default
#line hidden
#nullable disable
                    >>)(() => bse.IsSelected));
                    __builder2.CloseComponent();
                    __builder2.AddContent(35, " ");
                    __builder2.AddContent(36, 
#nullable restore
#line 56 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                                                    bse.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(37, "\n            ");
                __builder2.OpenElement(38, "div");
                __builder2.AddAttribute(39, "class", "card");
                __builder2.AddMarkupContent(40, "<div class=\"header\">Business Controllers</div>\n                ");
                __builder2.OpenElement(41, "div");
                __builder2.AddAttribute(42, "class", "items-container");
                __builder2.OpenElement(43, "ul");
                // Same checkbox pattern for business controllers.
                foreach (var bsc in this.BusinessControllers)
                {
                    __builder2.OpenElement(44, "li");
                    __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(45);
                    __builder2.AddAttribute(46, "Checked", 
#nullable restore
#line 64 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                            bsc.IsSelected

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(47, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => bsc.IsSelected = __value, 
#nullable restore
#line 64 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                        bsc.IsSelected

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.AddAttribute(48, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<
#nullable restore
#line 64 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                             bool

#line default
#line hidden
#nullable disable
                    >>)(() => bsc.IsSelected));
                    __builder2.CloseComponent();
                    __builder2.AddContent(49, " ");
                    __builder2.AddContent(50, 
#nullable restore
#line 64 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                                                    bsc.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(51, "\n            ");
                __builder2.OpenElement(52, "div");
                __builder2.AddAttribute(53, "class", "card");
                __builder2.AddMarkupContent(54, "<div class=\"header\">Lookups</div>\n                ");
                __builder2.OpenElement(55, "div");
                __builder2.AddAttribute(56, "class", "items-container");
                __builder2.OpenElement(57, "ul");
                // Same checkbox pattern for lookups.
                foreach (var lookup in Lookups)
                {
                    __builder2.OpenElement(58, "li");
                    __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(59);
                    __builder2.AddAttribute(60, "Checked", 
#nullable restore
#line 72 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                              lookup.IsSelected

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(61, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => lookup.IsSelected = __value, 
#nullable restore
#line 72 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                        lookup.IsSelected

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.AddAttribute(62, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<
#nullable restore
#line 72 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                             bool

#line default
#line hidden
#nullable disable
                    >>)(() => lookup.IsSelected));
                    __builder2.CloseComponent();
                    __builder2.AddContent(63, " ");
                    __builder2.AddContent(64, 
#nullable restore
#line 72 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                                            lookup.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(65, "\n            ");
                __builder2.OpenElement(66, "div");
                __builder2.AddAttribute(67, "class", "card");
                __builder2.AddMarkupContent(68, "<div class=\"header\">Actions</div>\n                ");
                __builder2.OpenElement(69, "div");
                __builder2.AddAttribute(70, "class", "items-container");
                __builder2.OpenElement(71, "ul");
                // From here on, the lists are read from SolutionConfigurations rather than from
                // page properties. Rendering therefore also depends on GetSolutionConfigurations
                // having returned a non-null object with non-null collections.
                foreach (var item in SolutionConfigurations.Actions)
                {
                    __builder2.OpenElement(72, "li");
                    __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(73);
                    __builder2.AddAttribute(74, "Checked", 
#nullable restore
#line 80 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                          item.IsSelected

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(75, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => item.IsSelected = __value, 
#nullable restore
#line 80 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                   item.IsSelected

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.AddAttribute(76, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<
#nullable restore
#line 80 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                        bool

#line default
#line hidden
#nullable disable
                    >>)(() => item.IsSelected));
                    __builder2.CloseComponent();
                    __builder2.AddContent(77, " ");
                    __builder2.AddContent(78, 
#nullable restore
#line 80 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                                               item.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(79, "\n            ");
                __builder2.OpenElement(80, "div");
                __builder2.AddAttribute(81, "class", "card");
                __builder2.AddMarkupContent(82, "<div class=\"header\">Business Entity Templates</div>\n                ");
                __builder2.OpenElement(83, "div");
                __builder2.AddAttribute(84, "class", "items-container");
                __builder2.OpenElement(85, "ul");
                // Business entity cards listed under the heading "Business Entity Templates",
                // labelled by Name.
                foreach (var item in SolutionConfigurations.BusinessEntityCards)
                {
                    __builder2.OpenElement(86, "li");
                    __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(87);
                    __builder2.AddAttribute(88, "Checked", 
#nullable restore
#line 89 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                          item.IsSelected

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(89, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => item.IsSelected = __value, 
#nullable restore
#line 89 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                   item.IsSelected

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.AddAttribute(90, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<
#nullable restore
#line 89 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                        bool

#line default
#line hidden
#nullable disable
                    >>)(() => item.IsSelected));
                    __builder2.CloseComponent();
                    __builder2.AddContent(91, " ");
                    __builder2.AddContent(92, 
#nullable restore
#line 89 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                                               item.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(93, "\n            ");
                __builder2.OpenElement(94, "div");
                __builder2.AddAttribute(95, "class", "card");
                __builder2.AddMarkupContent(96, "<div class=\"header\">Business Entity Dashboards</div>\n                ");
                __builder2.OpenElement(97, "div");
                __builder2.AddAttribute(98, "class", "items-container");
                __builder2.OpenElement(99, "ul");
                // Grid layouts are labelled by LayoutName instead of Name, unlike the other
                // groups.
                foreach (var item in SolutionConfigurations.BusinessEntityGridLayouts)
                {
                    __builder2.OpenElement(100, "li");
                    __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(101);
                    __builder2.AddAttribute(102, "Checked", 
#nullable restore
#line 98 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                          item.IsSelected

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(103, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => item.IsSelected = __value, 
#nullable restore
#line 98 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                   item.IsSelected

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.AddAttribute(104, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<
#nullable restore
#line 98 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                        bool

#line default
#line hidden
#nullable disable
                    >>)(() => item.IsSelected));
                    __builder2.CloseComponent();
                    __builder2.AddContent(105, " ");
                    __builder2.AddContent(106, 
#nullable restore
#line 98 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                                               item.LayoutName

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(107, "\n            ");
                __builder2.OpenElement(108, "div");
                __builder2.AddAttribute(109, "class", "card");
                __builder2.AddMarkupContent(110, "<div class=\"header\">User Dashboards</div>\n                ");
                __builder2.OpenElement(111, "div");
                __builder2.AddAttribute(112, "class", "items-container");
                __builder2.OpenElement(113, "ul");
                // User dashboard layouts, also labelled by LayoutName.
                foreach (var item in SolutionConfigurations.UserDashboardLayouts)
                {
                    __builder2.OpenElement(114, "li");
                    __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(115);
                    __builder2.AddAttribute(116, "Checked", 
#nullable restore
#line 106 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                          item.IsSelected

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(117, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => item.IsSelected = __value, 
#nullable restore
#line 106 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                   item.IsSelected

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.AddAttribute(118, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<
#nullable restore
#line 106 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                        bool

#line default
#line hidden
#nullable disable
                    >>)(() => item.IsSelected));
                    __builder2.CloseComponent();
                    __builder2.AddContent(119, " ");
                    __builder2.AddContent(120, 
#nullable restore
#line 106 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                                               item.LayoutName

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(121, "\n            ");
                __builder2.OpenElement(122, "div");
                __builder2.AddAttribute(123, "class", "card");
                __builder2.AddMarkupContent(124, "<div class=\"header\">Custom Stylings</div>\n                ");
                __builder2.OpenElement(125, "div");
                __builder2.AddAttribute(126, "class", "items-container");
                __builder2.OpenElement(127, "ul");
                // Last card. Custom stylings are labelled by Name.
                foreach (var item in SolutionConfigurations.CustomStylings)
                {
                    __builder2.OpenElement(128, "li");
                    __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfCheckBox<bool>>(129);
                    __builder2.AddAttribute(130, "Checked", 
#nullable restore
#line 114 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                          item.IsSelected

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(131, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => item.IsSelected = __value, 
#nullable restore
#line 114 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                   item.IsSelected

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.AddAttribute(132, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<
#nullable restore
#line 114 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                        bool

#line default
#line hidden
#nullable disable
                    >>)(() => item.IsSelected));
                    __builder2.CloseComponent();
                    __builder2.AddContent(133, " ");
                    __builder2.AddContent(134, 
#nullable restore
#line 114 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
                                                                                               item.Name

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                // Closes the outer export-container div opened at the start of the cascading
                // content. The three CloseElement calls before it close this card's ul, its
                // items-container and the card itself.
                __builder2.CloseElement();
            }
            ));
            // Closes the CascadingValue, ending the scope in which "Solution" is available to
            // children.
            __builder.CloseComponent();
#nullable restore
#line 122 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
    }
        

#line default
#line hidden
#nullable disable
        }
        #pragma warning restore 1998
#nullable restore
#line 85 "D:\Development\Pelvevan\Pelvevan-net8\Pelvevan.Services\Pelvevan.Blazor.Editor\Components\Pages\ExportPage.razor"
       
    /// <summary>
    /// Starts as false by default. OnInitializedAsync sets it to true before its first await, so
    /// the first render already shows only the loader. It is set back to false inside the
    /// background task after every list has been assigned.
    /// </summary>
    bool isLoading;
    /// <summary>
    /// Holds the solution-wide configuration. The actions, templates, dashboards and stylings cards
    /// read from it. It stays null until the background load assigns it.
    /// </summary>
    Pelvevan.Models.SolutionConfigurations SolutionConfigurations;
    [Parameter]
    public string SolutionId { get; set; } = null!;
    /// <summary>
    /// This and the next three lists are each assigned once in OnInitializedAsync. Their items are
    /// the objects whose IsSelected flags the checkboxes toggle.
    /// </summary>
    List<BaseEntityEditModel>             BaseEntities            { get; set; } = null!;
    List<BusinessEntityEditModel>         BusinessEntities        { get; set; } = null!;
    List<BusinessControllerEditModel>     BusinessControllers     { get; set; } = null!;
    List<LookUpEditModel>                 Lookups                 { get; set; } = null!;
    
    /// <summary>
    /// Runs once when the page first initializes. It resolves the solution synchronously, raises
    /// isLoading, and re-renders so the loader is visible. It then performs every service load on a
    /// thread-pool thread, so the render thread is not blocked while lists are built. The method
    /// completes when that task finishes, after which Blazor renders again.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Resolved before any loading starts, because every service call in the task below takes
        // this Solution as its argument.
        Solution = solutionService.GetSolutionById(SolutionId);
        isLoading = true;
        // Forces a render with isLoading true before the potentially long Task.Run work starts, so
        // the user sees the loading message immediately.
        await InvokeAsync(StateHasChanged);
        // Every load inside this task runs off the renderer's synchronization context. Any UI
        // update from inside it must therefore go through InvokeAsync.
        await Task.Run(() =>
        {
            // Loaded first among the assignments. Four of the seven cards enumerate collections on
            // this object.
            SolutionConfigurations = solutionService.GetSolutionConfigurations(Solution);
            var businessEntities = pelvevanBusinessEntityEs.GetList(Solution);
            BusinessControllers = pelvevanControllerEditService.GetControllersList(Solution);
            BaseEntities = baseEntityEditService.GetBaseEntityList(Solution);
            BusinessEntities = businessEntityEditService.GetList(Solution);
            Lookups = lookupEs.GetLookups(Solution);
            // Cleared only after all lists and SolutionConfigurations are assigned. Clearing it
            // earlier would let a render enumerate a list that is still null.
            isLoading = false;
            // Marshals the re-render back to the component's dispatcher, because this line runs on
            // a thread-pool thread where calling StateHasChanged directly is not allowed. The call
            // is not awaited, so the task ends as soon as the render is queued.
            InvokeAsync(StateHasChanged);
        });
    }
    /// <summary>
    /// Services are supplied by dependency injection through [Inject] before OnInitializedAsync
    /// runs. The null! initializers only silence nullable warnings and are replaced at activation.
    /// </summary>
    [Inject] private ISolutionService solutionService { get; set; } = null!;
    [Inject] private IActionService actionService { get; set; } = null!;
    [Inject] private ILookupEditService lookupEs { get; set; } = null!;
    [Inject] private IPelvevanControllerEditService pelvevanControllerEditService { get; set; } = null!;
    [Inject] private IBusinessEntityListEditService businessEntityListEs { get; set; } = null!;
    [Inject] private IPelvevanBusinessEntityEditService pelvevanBusinessEntityEs { get; set; } = null!;
    [Inject] private IBusinessEntityEditService businessEntityEditService { get; set; } = null!;
    [Inject] private IBaseEntityEditService baseEntityEditService { get; set; } = null!;

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
