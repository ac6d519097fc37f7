/*
 * Renders a horizontal breadcrumb for one business controller. It shows four sections in order:
 * the base entities, the business entity and the business entity list linked to the controller,
 * and then the controller itself with its indicator components. The render tree is built by hand
 * with RenderTreeBuilder. Each section is a fixed run of open and close calls, and only the list
 * items inside it depend on the data. GetLink builds the editor paths for the anchors from the
 * inherited Solution's configuration ID. OnInitialized subscribes to three app-state events so
 * that they trigger a redraw, and Dispose detaches the same handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services.EditorServices;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers;

public class ControllerBreadCrumbComponent : PelvevanSolutionComponentBase, IDisposable
{
    /// <summary>
    /// Separator placed between the four sections. AddMarkupContent inserts it as raw markup, so
    /// the icon tag is rendered as HTML and not as escaped text.
    /// </summary>
    private const string Chevron = "<div><i class=\"fas fa-chevron-right text-steel\"></i></div>";

    [Inject]
    private IEditorAppState appState { get; set; } = null;

    [Inject]
    private IBaseEntityEditService baseEES { get; set; } = null;

    [Inject]
    private IBusinessEntityListEditService belService { get; set; } = null;

    [Inject]
    private IBusinessEntityEditService beService { get; set; } = null;

    /// <summary>
    /// The controller being displayed. All four sections read from it, and if it is null nothing at
    /// all is rendered.
    /// </summary>
    [Parameter]
    public BusinessControllerEditModel SBC { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning before the first OpenElement leaves the render tree empty, so not even the
        // outer flex container appears.
        if (SBC == null)
        {
            return;
        }

        // The breadcrumb still renders when PelvevanBusinessEntity is null; each section then shows
        // its header with an empty list.
        var businessEntity = SBC.PelvevanBusinessEntity?.BusinessEntity;
        var businessEntityList = SBC.PelvevanBusinessEntity?.BusinessEntityList;

        // Sequence numbers are fixed literals, one per call site, so Blazor's diff can match
        // frames between renders. The loop below reuses numbers 15 to 28 for every base entity,
        // which is allowed because each repeat comes from the same source position.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 align-items-center p-2");
        builder.AddAttribute(2, "style", "height:110px;");

        // Base entities
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "h-100 p-0 mx-2 navigation-breadcrumb");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "border rounded mx-2 h-100 p-2 d-flex bse-breadcrumb");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-12 m-0 p-0");
        // The header is static markup, so the section keeps its title even when the list under it
        // stays empty.
        builder.AddMarkupContent(9, "<span>Used in <strong>BaseEntities</strong></span>");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "overflow-auto d-flex flex-column");
        builder.AddAttribute(12, "style", "height: 40px;");
        builder.OpenElement(13, "ul");
        builder.AddAttribute(14, "class", "list-unstyled m-0");
        // A null or empty BaseEntities collection leaves the ul with no items, but the surrounding
        // boxes are still rendered.
        if (businessEntity?.BaseEntities != null && businessEntity.BaseEntities.Count() > 0)
        {
            foreach (BaseEntityEditModel baseEntity in businessEntity.BaseEntities)
            {
                builder.OpenElement(15, "li");
                builder.AddAttribute(16, "class", "font-weight-bold d-flex justify-content-between bread-crumb-ellipsis-li");
                builder.OpenElement(17, "a");
                builder.AddAttribute(18, "class", "be-ellipsis");
                builder.AddAttribute(19, "style", "text-decoration:none;");
                builder.AddAttribute(20, "href", GetLink("base", baseEntity.Name));
                // Stops the click from bubbling to enclosing elements. The browser still follows
                // the href, because only propagation is stopped, not the default action.
                builder.AddEventStopPropagationAttribute(21, "onclick", true);
                builder.AddAttribute(22, "title", "Navigate to " + baseEntity.Name + " base entity");
                builder.AddAttribute(23, "target", "_self");
                builder.AddContent(24, baseEntity.Name);
                builder.CloseElement();
                builder.OpenElement(25, "small");
                builder.AddAttribute(26, "class", "align-self-center font-italic be-small-ellipsis");
                builder.AddAttribute(27, "title", baseEntity.Name + " table name");
                // Shows the domain's source name in parentheses, for example a source name of
                // Orders becomes "(Orders)".
                builder.AddContent(28, "(" + baseEntity.Domain.GetSourceName() + ")");
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        // These five closes end, in order, the ul, the scrolling div, the col-12 div, the bordered
        // card and the section div. If the count is off, every later section is nested under the
        // wrong parent.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(29, Chevron);

        // Business entity
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "h-100 p-0 mx-2 navigation-breadcrumb");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "h-100 border rounded mx-2 p-2 d-flex bse-breadcrumb");
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "col-8 m-0 p-0");
        builder.AddMarkupContent(36, "<span>Used in <strong>BusinessEntities</strong></span>");
        builder.OpenElement(37, "ul");
        builder.AddAttribute(38, "class", "list-unstyled m-0");
        // A controller has at most one business entity here, so this renders a single item and no
        // loop is needed.
        if (businessEntity != null)
        {
            builder.OpenElement(39, "li");
            builder.AddAttribute(40, "class", "font-weight-bold");
            builder.OpenElement(41, "a");
            builder.AddAttribute(42, "style", "text-decoration:none;");
            builder.AddAttribute(43, "href", GetLink("business", businessEntity.Name));
            builder.AddContent(44, businessEntity.Name);
            builder.CloseElement();
            builder.CloseElement();
        }
        // Closes the ul and the col-8 column. The col-4 column opened next stays inside the same
        // bordered card.
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "col-4 m-0 p-0 ");
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "style", "margin-top: 20px !important");
        builder.OpenElement(49, "table");
        builder.AddAttribute(50, "class", "table table-sm table-valign-center table-borderless indicator-table");
        builder.OpenElement(51, "tbody");
        builder.OpenElement(52, "tr");
        builder.AddMarkupContent(53, "<td></td>");
        builder.OpenElement(54, "td");
        builder.OpenComponent<BSEMethodIndicator>(55);
        // The entity is passed even when it is null, so both indicators must handle a null BSE
        // when PelvevanBusinessEntity is missing.
        builder.AddComponentParameter(56, "BSE", businessEntity);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(57, "td");
        builder.OpenComponent<BSESecurityIndicator>(58);
        builder.AddComponentParameter(59, "BSE", businessEntity);
        builder.AddComponentParameter(60, "DirectApplyChange", true);
        builder.CloseComponent();
        builder.CloseElement();
        // Closes the row, tbody, table, the two col-4 wrappers, the bordered card and the section
        // div, in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(61, Chevron);

        // Business entity lists
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "h-100 p-0 mx-2 navigation-breadcrumb");
        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "h-100 border rounded mx-2 p-2 bse-breadcrumb");
        builder.AddMarkupContent(66, "<span>Used in <strong>BusinessEntityLists</strong></span>");
        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "overflow-auto");
        builder.AddAttribute(69, "style", "height: 40px;");
        builder.OpenElement(70, "ul");
        builder.AddAttribute(71, "class", "list-unstyled m-0");
        if (businessEntityList != null)
        {
            builder.OpenElement(72, "li");
            builder.AddAttribute(73, "class", "font-weight-bold");
            builder.OpenElement(74, "a");
            builder.AddAttribute(75, "style", "text-decoration:none;");
            // Unlike the other links, the "bel" path also needs the owning business entity's name,
            // which GetLink reads directly from SBC.
            builder.AddAttribute(76, "href", GetLink("bel", businessEntityList.Name));
            builder.AddContent(77, businessEntityList.Name);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(78, Chevron);

        // Current controller
        builder.OpenElement(79, "div");
        builder.AddAttribute(80, "class", "h-100 p-0 mx-2 navigation-breadcrumb");
        builder.OpenElement(81, "div");
        // The border-steel and active classes set this card apart from the three context sections
        // before it.
        builder.AddAttribute(82, "class", "h-100 border rounded mx-2 p-2 border-steel breadcrumbs-card active d-flex");
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "col-8 m-0 p-0");
        builder.AddMarkupContent(85, "<h5 class=\"m-0\">Current Controller</h5>");
        builder.OpenElement(86, "h3");
        builder.AddAttribute(87, "class", "text-dark font-weight-bold bread-crumb-ellipsis bse-ellipsis m-0");
        builder.AddContent(88, SBC.Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(89, "div");
        builder.AddAttribute(90, "class", "col-4 m-0 p-0 ");
        builder.OpenElement(91, "div");
        builder.AddAttribute(92, "style", "margin-top: 25px !important");
        builder.OpenElement(93, "table");
        builder.AddAttribute(94, "class", "table table-sm table-valign-center table-borderless indicator-table bread-crumb-style");
        builder.OpenElement(95, "tbody");
        builder.OpenElement(96, "tr");
        builder.OpenElement(97, "td");
        // The controller indicators receive Link false and OpenFromRight true, so they behave
        // differently from the same indicators used elsewhere.
        builder.OpenComponent<SBCLinkedListIndicator>(98);
        builder.AddComponentParameter(99, "SBC", SBC);
        builder.AddComponentParameter(100, "BreadCrumbStyle", true);
        builder.AddComponentParameter(101, "OpenFromRight", true);
        builder.AddComponentParameter(102, "Link", false);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(103, "td");
        builder.OpenComponent<SBCExtendedMethodIndicator>(104);
        builder.AddComponentParameter(105, "SBC", SBC);
        builder.AddComponentParameter(106, "BreadCrumbStyle", true);
        builder.AddComponentParameter(107, "OpenFromRight", true);
        builder.AddComponentParameter(108, "Link", false);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(109, "td");
        builder.OpenComponent<SBCPreviewIndicator>(110);
        builder.AddComponentParameter(111, "SBC", SBC);
        builder.AddComponentParameter(112, "BreadCrumbStyle", true);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Closes the outer d-flex container that was opened first, which balances the whole tree.
        builder.CloseElement();
    }

    /// <summary>
    /// All three events share one handler, so each kind of change causes the same full redraw of
    /// the breadcrumb.
    /// </summary>
    protected override void OnInitialized()
    {
        // These handlers are unsubscribed in Dispose. InvokeAsync moves the redraw onto the renderer's
        // dispatcher, because the app state may raise its events from another thread.
        appState.BSEMethodUpdated += OnAppStateUpdated;
        appState.SBCListUpdated += OnAppStateUpdated;
        appState.SBCMethodUpdated += OnAppStateUpdated;
    }

    /// <summary>
    /// The task returned by InvokeAsync is discarded, so the event raiser does not wait for the
    /// render and never sees an exception from it.
    /// </summary>
    private void OnAppStateUpdated() => InvokeAsync(StateHasChanged);

    public void Dispose()
    {
        // Each removal must use the same method group that was added. Otherwise appState keeps a
        // reference to the disposed component and still calls StateHasChanged on it.
        appState.BSEMethodUpdated -= OnAppStateUpdated;
        appState.SBCListUpdated -= OnAppStateUpdated;
        appState.SBCMethodUpdated -= OnAppStateUpdated;
    }
    /// <summary>
    /// Maps a section kind to an editor path. For example, with solution ID 7, ("base", "Customer")
    /// gives /Editor/7/BaseEntities/Customer, and ("bel", "Open") under entity Order gives
    /// /Editor/7/BusinessEntities/Order/List/Open.
    /// </summary>
    private string GetLink(string targetType , string value)
    {
        if (targetType == "base")
        {
            return "/Editor/" + Solution.Configuration.ID + "/BaseEntities/" + value;
        }
        else if(targetType == "business")
        {
            return "/Editor/" + Solution.Configuration.ID + "/BusinessEntities/" + value;
        }
        else if(targetType == "bel")
        {
            // This path also reads SBC.PelvevanBusinessEntity.BusinessEntity.Name, not just the list
            // name. It is only called when businessEntityList is non-null, which already implies
            // PelvevanBusinessEntity is non-null.
            return $"/Editor/{Solution.Configuration.ID}/BusinessEntities/{SBC.PelvevanBusinessEntity.BusinessEntity.Name}/List/{value}";
        }
        // An unknown targetType falls through to an empty string, so the anchor gets an empty
        // href.
        return "";
    }
    /// <summary>
    /// Lets code holding a reference to this component request a redraw. The returned task
    /// completes once StateHasChanged has run on the renderer's dispatcher, which queues the
    /// render.
    /// </summary>
    public async Task ChangeState()
    {
        await InvokeAsync(StateHasChanged);
    }
}
