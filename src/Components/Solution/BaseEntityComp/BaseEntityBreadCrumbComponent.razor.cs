/*
 * Renders a horizontal breadcrumb strip for the cascaded base entity. The strip follows the chain
 * from the base entity to the business entities built on it, then their business entity lists,
 * then the controllers built on those entities. Where a link in the chain is missing, it offers a
 * promote or create action instead. OnParametersSet calls LoadData, which narrows solution-wide
 * lists from the edit services to the items tied to this base entity by name and sets
 * IsPromotable; BuildRenderTree only reads those fields. Click handlers change the solution
 * through the editor services, mark it pending in the app state, raise app-state events, and
 * reload the fields before re-rendering. Promoting a business entity either confirms through
 * JavaScript or opens the list-column-field dialog, whose Continue callback leads to the same
 * PromoteBSE step.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Core;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Pelvevan.Services.EditorServices;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Pelvevan.Blazor.Editor.Components.Solution.Controllers;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;


namespace Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp;

/// <summary>
/// Builds its markup by hand in BuildRenderTree, so every visual change means editing
/// RenderTreeBuilder calls rather than Razor markup.
/// </summary>
public class BaseEntityBreadCrumbComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Raw markup inserted between breadcrumb panels; the class strings below are shared by several
    /// panels so they stay visually alike.
    /// </summary>
    private const string ChevronSeparator = "<div><i class=\"fas fa-chevron-right text-steel\"></i></div>";
    private const string BreadcrumbClass = "h-100 p-0 mx-2 navigation-breadcrumb";
    private const string IndicatorTableClass = "table table-sm table-valign-center table-borderless indicator-table";
    private const string PromotableBoxClass = "border rounded mx-2 h-100 p-2 promotable d-flex justify-content-center align-items-center";

    /// <summary>
    /// ES and editorService are both IEditorService properties; ES is used for ApplyChange and
    /// IsPromotable in the list-creation path, editorService for the promote and create-id paths.
    /// </summary>
    [Inject] private IEditorService ES { get; set; }
    [Inject] private IOledbService oledbService { get; set; }
    [Inject] private IEditorService editorService { get; set; }
    [Inject] private IEditorAppState appState { get; set; }
    [Inject] private IPelvevanJsHandler jsHandler { get; set; }
    [Inject] private IBaseEntityEditService beeService { get; set; }
    [Inject] private IPelvevanBusinessEntityEditService pelvevanBeService { get; set; }
    [Inject] private IBusinessEntityListEditService belService { get; set; }
    [Inject] private IBusinessEntityEditService beService { get; set; }
    [Inject] private IPelvevanControllerEditService controllerService { get; set; }


    /// <summary>
    /// Nothing is rendered while this cascaded value is null, and LoadData leaves every list
    /// untouched.
    /// </summary>
    [CascadingParameter(Name = "BaseEntityModel")]
    public BaseEntityEditModel BaseEntityModel { get; set; }
    /// <summary>
    /// These three lists hold only items linked to BaseEntityModel by name; LoadData rebuilds them,
    /// except that CreateBSEList temporarily refills businessEntityLists with every list in the
    /// solution.
    /// </summary>
    private List<BusinessEntityEditModel> businessEntities { get; set; } = new();
    private List<BusinessEntityListEditModel> businessEntityLists { get; set; } = new();
    private List<BusinessControllerEditModel> controllers { get; set; } = new();
    /// <summary>
    /// Set while rendering the list panel and read back by GetLink for "bel" links, so it always
    /// refers to the entity currently being rendered.
    /// </summary>
    private IEnumerable<BusinessEntityListEditModel> relatedList;
    /// <summary>
    /// Raised after a primary key is added so the parent can refresh.
    /// </summary>
    [Parameter] public EventCallback UpdateUi { get; set; }
    private PelvevanBusinessEntityEditModel SBE { get; set; }
    private List<PelvevanBusinessEntityEditModel> Sbel { get; set; }
    /// <summary>
    /// Controls the title, cursor and colour of the controller-promotion box and gates the confirm
    /// path in PromoteBusinessEntity.
    /// </summary>
    private bool IsPromotable;
    /// <summary>
    /// Drives the IsVisible parameter of the list-column-field dialog rendered at the end of the
    /// tree.
    /// </summary>
    private bool showListColumnFieldConfirmation;

    /// <summary>
    /// Sequence numbers are fixed literals tied to source position; Blazor's diffing relies on them
    /// staying stable, so new nodes need fresh numbers rather than renumbering existing ones. Loops
    /// reuse the same numbers on every iteration, which is the expected pattern.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning early also skips the confirmation dialog, so no dialog exists until the model
        // arrives.
        if (BaseEntityModel is null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 align-items-center p-2");
        builder.AddAttribute(2, "style", "height:110px;");

        // Current base entity card
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", BreadcrumbClass);
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "h-100 border rounded mx-2 p-2 border-steel breadcrumbs-card active d-flex");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-12 m-0 p-0");
        builder.AddMarkupContent(9, "<h5 class=\"m-0\">Current BaseEntity</h5> ");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-flex justify-content-between");
        builder.OpenElement(12, "h3");
        builder.AddAttribute(13, "class", "font-weight-bold bread-crumb-ellipsis be-ellipsis m-0");
        builder.AddContent(14, BaseEntityModel.Name);
        builder.CloseElement();
        builder.AddMarkupContent(15, " ");
        builder.OpenElement(16, "small");
        builder.AddAttribute(17, "class", "font-italic align-self-center font-weight-bold bread-crumb-ellipsis be-small-ellipsis");
        builder.AddAttribute(18, "title", $"{BaseEntityModel.Name} table name");
        // The source name from the domain is shown in parentheses next to the entity name, and the
        // tooltip labels it as the table name.
        builder.AddContent(19, $"({BaseEntityModel.Domain.GetSourceName()})");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The branch follows the service's answer, while the panels inside read the fields filled
        // by LoadData, so each panel still checks its own list for emptiness.
        if (beeService.HasBusinessEntity(BaseEntityModel, Solution))
        {
            // Business entities using this base entity
            builder.AddMarkupContent(20, ChevronSeparator);
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", BreadcrumbClass);
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "border rounded bse-breadcrumb mx-2 h-100 p-2 d-flex");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "col-12 m-0 p-0");
            builder.AddMarkupContent(27, "<span>Used in <strong>BusinessEntities</strong></span> ");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "overflow-auto d-flex flex-column");
            builder.AddAttribute(30, "style", "height: 40px;");
            // With no entities, the scrollable box is still emitted but stays empty.
            if (businessEntities != null && businessEntities.Count > 0)
            {
                builder.OpenElement(31, "ul");
                builder.AddAttribute(32, "class", "list-unstyled m-0");
                // No @key is set, so Blazor matches list items by position; reordering entities
                // re-renders items instead of moving them.
                foreach (var entity in businessEntities)
                {
                    builder.OpenElement(33, "li");
                    builder.AddAttribute(34, "class", "font-weight-bold d-flex");
                    builder.OpenElement(35, "a");
                    builder.AddAttribute(36, "style", "text-decoration:none;");
                    builder.AddAttribute(37, "href", GetLink("be", entity.Name));
                    builder.AddAttribute(38, "class", "bread-crumb-ellipsis");
                    builder.AddContent(39, entity.Name);
                    builder.CloseElement();
                    builder.AddMarkupContent(40, " ");
                    builder.OpenElement(41, "div");
                    builder.AddAttribute(42, "class", "indicator-table-wrapper");
                    builder.OpenElement(43, "table");
                    builder.AddAttribute(44, "class", IndicatorTableClass);
                    builder.OpenElement(45, "tbody");
                    builder.OpenElement(46, "tr");
                    builder.AddMarkupContent(47, "<td></td> ");
                    builder.OpenElement(48, "td");
                    // Each entity gets a security indicator set to apply changes immediately and
                    // to use its breadcrumb-list layout.
                    builder.OpenComponent<BSESecurityIndicator>(49);
                    builder.AddComponentParameter(50, "BSE", entity);
                    builder.AddComponentParameter(51, "DirectApplyChange", true);
                    builder.AddComponentParameter(52, "BreadCrumblist", true);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Business entity lists
            builder.AddMarkupContent(53, ChevronSeparator);
            // With no lists for any of the entities, the panel turns into a clickable "Create one"
            // box that calls CreateBSEList.
            if (businessEntityLists != null && businessEntityLists.Count > 0)
            {
                builder.OpenElement(54, "div");
                builder.AddAttribute(55, "class", BreadcrumbClass);
                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "h-100 border rounded bse-breadcrumb  mx-2 p-2 ");
                builder.AddMarkupContent(58, "<span>Used in <strong>BusinessEntityLists</strong></span> ");
                builder.OpenElement(59, "div");
                builder.AddAttribute(60, "class", "overflow-auto");
                builder.AddAttribute(61, "style", "height: 40px;");
                builder.OpenElement(62, "ul");
                builder.AddAttribute(63, "class", "list-unstyled m-0");
                // Lists are emitted grouped by entity, in the entity order of businessEntities,
                // not in the order of businessEntityLists.
                if (businessEntities != null && businessEntities.Count > 0)
                {
                    foreach (var be in businessEntities)
                    {
                        // The assignment must come before GetLink("bel", ...) in the inner loop,
                        // because GetLink looks up the owning entity in relatedList. For example,
                        // with entities A and B and lists A_list and B_list, the first pass sets
                        // relatedList to [A_list] and the link for A_list is resolved against it.
                        relatedList = businessEntityLists.Where(x => x.BusinessEntityName == be.Name).Distinct();
                        if (relatedList.Count() > 0)
                        {
                            foreach (var list in relatedList)
                            {
                                builder.OpenElement(64, "li");
                                builder.AddAttribute(65, "class", "font-weight-bold");
                                builder.OpenElement(66, "a");
                                builder.AddAttribute(67, "style", "text-decoration:none;");
                                builder.AddAttribute(68, "href", GetLink("bel", list.Name));
                                builder.AddContent(69, list.Name);
                                builder.CloseElement();
                                builder.CloseElement();
                            }
                        }
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "class", BreadcrumbClass);
                // The whole panel is the click target, and the generated callback re-renders the
                // component after CreateBSEList returns.
                builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateBSEList));
                builder.AddAttribute(73, "style", "cursor:pointer;");
                builder.AddMarkupContent(74,
                    $"<div class=\"{PromotableBoxClass}\"><span>Business Entity lacks BusinessEntitylist<br><strong class=\"text-info\">Create one</strong></span></div>");
                builder.CloseElement();
            }

            // Controllers
            if (controllers != null && controllers.Count > 0)
            {
                builder.AddMarkupContent(75, ChevronSeparator);
                builder.OpenElement(76, "div");
                builder.AddAttribute(77, "class", BreadcrumbClass);
                builder.OpenElement(78, "div");
                builder.AddAttribute(79, "class", "h-100 border rounded mx-2 p-2 d-flex controller-view ");
                builder.OpenElement(80, "div");
                builder.AddAttribute(81, "class", "col-12 m-0 p-0");
                builder.AddMarkupContent(82, "<span>Used in <strong>Controller</strong></span> ");
                builder.OpenElement(83, "div");
                builder.AddAttribute(84, "class", "d-flex flex-column overflow-auto");
                builder.AddAttribute(85, "style", "height: 40px;");
                if (controllers != null)
                {
                    builder.OpenElement(86, "ul");
                    builder.AddAttribute(87, "class", "list-unstyled");
                    foreach (var controller in controllers)
                    {
                        builder.OpenElement(88, "li");
                        builder.AddAttribute(89, "class", "font-weight-bold d-flex");
                        builder.OpenElement(90, "a");
                        builder.AddAttribute(91, "style", "text-decoration:none;");
                        builder.AddAttribute(92, "href", GetLink("controller", controller.Name));
                        builder.AddAttribute(93, "class", "bread-crumb-ellipsis");
                        builder.AddContent(94, controller.Name);
                        builder.CloseElement();
                        builder.AddMarkupContent(95, " ");
                        builder.OpenElement(96, "div");
                        builder.AddAttribute(97, "class", "indicator-table-wrapper");
                        builder.OpenElement(98, "table");
                        builder.AddAttribute(99, "class", IndicatorTableClass);
                        builder.OpenElement(100, "tbody");
                        builder.OpenElement(101, "tr");
                        builder.OpenElement(102, "td");
                        // Each controller row carries two indicators, a linked-list indicator that
                        // opens from the right and a preview indicator, both given the controller
                        // model.
                        builder.OpenComponent<SBCLinkedListIndicator>(103);
                        builder.AddComponentParameter(104, "SBC", controller);
                        builder.AddComponentParameter(105, "OpenFromRight", true);
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.AddMarkupContent(106, " ");
                        builder.OpenElement(107, "td");
                        builder.OpenComponent<SBCPreviewIndicator>(108);
                        builder.AddComponentParameter(109, "SBC", controller);
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(110, ChevronSeparator);
                // Promotion to a controller is offered only when exactly one business entity uses
                // this base entity, because the click handler promotes businessEntities.First().
                if (businessEntities != null && businessEntities.Count == 1)
                {
                    builder.OpenElement(111, "div");
                    builder.AddAttribute(112, "class", BreadcrumbClass);
                    // The handler is attached even when IsPromotable is false; only the title,
                    // cursor and colour reflect it, and PromoteBusinessEntity makes its own
                    // checks.
                    builder.AddAttribute(113, "onclick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => PromoteBusinessEntity(businessEntities.First())));
                    builder.AddAttribute(114, "title", IsPromotable
                        ? "Promote BusinessEntity to BusinessController"
                        : "BusinessEntity lacks BusinessEntityList. therefore promote is impossible.");
                    builder.AddAttribute(115, "style", IsPromotable ? "cursor: pointer;" : "cursor: not-allowed;");
                    builder.OpenElement(116, "div");
                    builder.AddAttribute(117, "class", PromotableBoxClass);
                    builder.OpenElement(118, "span");
                    builder.AddContent(119, "Promote BusinessEntity to ");
                    builder.OpenElement(120, "strong");
                    builder.AddAttribute(121, "class", IsPromotable ? "text-info" : "text-warning");
                    builder.AddContent(122, "BusinessController");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    // Also reached when the service reports a business entity but LoadData matched
                    // none, since that count is 0 rather than 1.
                    builder.AddMarkupContent(123,
                        $"<div class=\"{BreadcrumbClass}\"><div class=\"{PromotableBoxClass}\">This BaseEntity has more than one BusinessEntity or ...</div></div>");
                }
            }
        }
        else
        {
            // Promote base entity to business entity
            var basePromotable = beeService.IsPromotable(BaseEntityModel, Solution);
            builder.AddMarkupContent(124, ChevronSeparator);
            builder.OpenElement(125, "div");
            builder.AddAttribute(126, "class", BreadcrumbClass);
            builder.AddAttribute(127, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => PromoteBaseEntity(BaseEntityModel)));
            builder.AddAttribute(128, "title", basePromotable
                ? "Promote BaseEntity to BusinessEntity"
                : "This BaseEntity cannot be promoted since it doesn't have a PrimaryKey.");
            builder.AddAttribute(129, "style", basePromotable ? "cursor: pointer;" : "cursor: not-allowed;");
            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", PromotableBoxClass + " flex-column");
            // The "Create Id" button appears only when no property is flagged as a primary key. It
            // sits inside the clickable promote box, which is why its click is stopped from
            // propagating.
            if (!BaseEntityHasPrimaryKey(BaseEntityModel))
            {
                builder.OpenElement(132, "button");
                builder.AddAttribute(133, "class", "btn btn-sm btn-primary position-absolute");
                builder.AddAttribute(134, "style", "top:10px;");
                // Without this, a click on the button would also reach the parent's
                // PromoteBaseEntity handler.
                builder.AddEventStopPropagationAttribute(135, "onclick", true);
                builder.AddAttribute(136, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateId));
                builder.AddAttribute(137, "title", $"Create primary key for {BaseEntityModel.Name}");
                builder.AddMarkupContent(138, "Create Id");
                builder.CloseElement();
            }
            builder.OpenElement(139, "span");
            builder.AddContent(140, "Promote BaseEntity to ");
            builder.OpenElement(141, "strong");
            builder.AddAttribute(142, "class", basePromotable ? "text-info" : "text-warning");
            builder.AddContent(143, "BusinessEntity");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the outer flex container opened at the top of the tree.
        builder.CloseElement();

        // The dialog is always in the tree and toggled through IsVisible. It is handed the first
        // business entity, or null when there is none.
        builder.OpenComponent<ListColumnFieldConfirmationComponent>(144);
        builder.AddComponentParameter(145, "IsVisible", showListColumnFieldConfirmation);
        builder.AddComponentParameter(146, "BSE", businessEntities?.FirstOrDefault());
        builder.AddComponentParameter(147, "Continue",
            EventCallback.Factory.Create<BusinessEntityEditModel>(this, bse => PromoteBSE(bse)));
        builder.AddComponentParameter(148, "OnClose",
            EventCallback.Factory.Create(this, () => showListColumnFieldConfirmation = false));
        builder.AddComponentParameter(149, "InclusiveNavigation", false);
        builder.CloseComponent();
    }

    /// <summary>
    /// LoadData runs synchronously on every parameter set, including each time the cascaded model
    /// or the parent re-renders, so the lists always reflect the services' current state.
    /// </summary>
    protected override void OnParametersSet()
    {
        LoadData();
        base.OnParametersSet();
    }

    private void LoadData()
    {
        if (BaseEntityModel is not null)
        {
            // The service returns every business entity in the solution; matching against this
            // base entity is done here, by name only.
            var bes = beService.GetList(Solution);
            // An entity matches if any of its base entities shares this model's name. For example,
            // with base entity "Customer", an entity built on "Customer" and "Address" is kept,
            // and one built only on "Address" is dropped.
            businessEntities = bes.Where(x => x.BaseEntity.Any(a => a.Name == BaseEntityModel.Name)).ToList();

            if (businessEntities != null)
            {
                if (businessEntities.Count == 0)
                {
                    // IsPromotable is set to true when no business entity uses the base entity,
                    // and recomputed when exactly one does. With several it keeps its previous
                    // value, which CreateBSEList may have set.
                    IsPromotable = true;
                }
                else if (businessEntities.Count == 1)
                {
                    IsPromotable = ES.IsPromotable(Solution, businessEntities[0]);
                }

                // Lists are collected entity by entity, so an entity whose name matches several
                // lists contributes all of them.
                var bels = belService.GetList(Solution);
                businessEntityLists = new();
                foreach (var be in businessEntities)
                {
                    var bel = bels.Where(x => x.BusinessEntityName == be.Name).ToList();
                    businessEntityLists.AddRange(bel);
                }

                // Controllers are matched the same way, through the business entity name on their
                // PelvevanBusinessEntity.
                var sbel = controllerService.GetControllersList(Solution);
                controllers = new();
                foreach (var be in businessEntities)
                {
                    // Controllers without a PelvevanBusinessEntity are skipped through the
                    // null-conditional, since a null name never matches.
                    var sbe = sbel.Where(x => x.PelvevanBusinessEntity?.BusinessEntityName == be.Name).ToList();
                    controllers.AddRange(sbe);
                }
            }
        }
    }

    /// <summary>
    /// Builds editor routes under /Editor/{solution ID}/. Controllers map to
    /// BusinessControllers/{name} and entities to BusinessEntities/{name}. Any other target type
    /// gives an empty string, which renders as an empty href.
    /// </summary>
    private string GetLink(string targetType, string value)
    {
        if (targetType == "controller")
        {
            return
                $"/Editor/{Solution.Configuration.ID.ToString()}/BusinessControllers/{value}";
        }
        else if (targetType == "be")
        {
            return
                $"/Editor/{Solution.Configuration.ID.ToString()}/BusinessEntities/{value}";
        }
        else if (targetType == "bel")
        {
            // When relatedList is empty the link falls back to the business entities page rather
            // than a specific list.
            if (relatedList.Count() > 0)
            {
                // The entity segment comes from the list whose name is passed in, and the list
                // segment is that name. For example, list "Order_list" of entity "Order" in
                // solution 5 gives /Editor/5/BusinessEntities/Order/List/Order_list.
                var be = relatedList.FirstOrDefault(x => x.Name == value).BusinessEntityName;
                return
                    $"/Editor/{Solution.Configuration.ID.ToString()}/BusinessEntities/{be}/List/{value}";
            }
            else
            {
                return $"/Editor/{Solution.Configuration.ID.ToString()}/BusinessEntities";
            }
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Asks the service again whether promotion is allowed, so a click on a box shown as not
    /// promotable does nothing. After JavaScript confirmation, the promotion runs inside Task.Run.
    /// </summary>
    private async Task PromoteBaseEntity(BaseEntityEditModel baseEntity)
    {
        if (beeService.IsPromotable(BaseEntityModel, Solution))
        {
            var confirm =
                await jsHandler.Confirm(
                    $"Do you confirm to promote BaseEntity {BaseEntityModel.Name} to BusinessEntity");
            if (confirm)
            {
                await Task.Run(() =>
                {
                    // The base entity's own name is passed as the new business entity's name.
                    var result =
                        editorService.PromoteBaseToBusinessEntity(Solution, baseEntity, baseEntity.Name, null);
                    if (result.Result == PelvevanActionResult.PelvevanActionsResults.Success)
                    {
                        appState.InvokeSuccessNotification($"{baseEntity.Name} is promoted to BusinessEntity");
                        appState.AddPendingSolution(Solution);
                        appState.InvokeBEPromoted();
                        LoadData();
                        // The code is running inside Task.Run, off the renderer's context, so the
                        // re-render is marshalled through InvokeAsync rather than calling
                        // StateHasChanged directly.
                        InvokeAsync(StateHasChanged);
                    }
                    else
                    {
                        // On failure, each error in the result is shown as its own error
                        // notification, and the fields are not reloaded.
                        foreach (var e in result.Errors)
                        {
                            appState.InvokeErrorNotification(e.Message);
                        }
                    }
                });
            }
        }
    }


    /// <summary>
    /// When TryAddId returns false, nothing is applied or re-rendered. On success, the change is
    /// applied to the solution and UpdateUi is fired without being awaited before this component
    /// re-renders.
    /// </summary>
    private void CreateId()
    {
        var result = oledbService.TryAddId(Solution, BaseEntityModel);
        if (result)
        {
            editorService.ApplyChange(Solution, BaseEntityModel);
            UpdateUi.InvokeAsync();
            StateHasChanged();
        }
    }


    /// <summary>
    /// A primary key exists when any property of the base entity has PrimaryKey set; an entity with
    /// no properties counts as having none.
    /// </summary>
    private bool BaseEntityHasPrimaryKey(BaseEntityEditModel baseEntity)
    {
        var query = baseEntity.Properties.Property.Any(x => x.PrimaryKey);
        return query;
    }

    /// <summary>
    /// Works only on the base entity whose Behaviour is exactly "Main"; without one, the click does
    /// nothing.
    /// </summary>
    private async Task PromoteBusinessEntity(BusinessEntityEditModel bse)
    {
        var mainBaseEntity = bse.BaseEntity.FirstOrDefault(be => be.Behaviour == "Main");
        if (mainBaseEntity != null)
        {
            bool hasListColumnField =
                mainBaseEntity.Property.Any(x => x.List?.ListColumnField != null && x.List?.ListColumnField == "True");

            if (hasListColumnField)
            {
                // When a list column field exists but IsPromotable is false, the click has no
                // effect.
                if (IsPromotable)
                {
                    bool confirm =
                        await jsHandler.Confirm(
                            $"Do you confirm to promote BusinessEntity {bse.Name} to controller");
                    if (confirm)
                    {
                        PromoteBSE(bse);
                    }
                }
            }
            else
            {
                // The dialog's Continue callback goes straight to PromoteBSE, and its OnClose
                // clears this flag again.
                showListColumnFieldConfirmation = true;
            }
        }
    }

    /// <summary>
    /// Reached from the click handler and from the dialog callback; the re-render goes through
    /// InvokeAsync.
    /// </summary>
    private void PromoteBSE(BusinessEntityEditModel bse)
    {
        // Clearing the flag first hides the dialog on the next render, whether promotion succeeds
        // or fails.
        showListColumnFieldConfirmation = false;
        var result = editorService.PromoteBusinessEntityToBusinessController(Solution, bse, bse.Name);
        if (result.Result == PelvevanActionResult.PelvevanActionsResults.Success)
        {
            appState.InvokeSuccessNotification($"A business controller is created based on {bse.Name}");
            appState.AddPendingSolution(Solution);
            appState.InvokeBSEPromoted();
            LoadData();
            // A dialog callback can call this as well as a click handler, so the re-render goes
            // through InvokeAsync to stay on the renderer's context.
            InvokeAsync(StateHasChanged);
        }
        else
        {
            foreach (var e in beService.Errors)
            {
                appState.InvokeErrorNotification(e.Message);
            }
        }
    }

    /// <summary>
    /// Creates a list only for the first business entity. It is named after the entity with "_list"
    /// appended and takes the entity's version; for example, entity "Order" gets list "Order_list".
    /// </summary>
    private void CreateBSEList()
    {
        var bse = businessEntities.FirstOrDefault();
        if (bse is not null)
        {
            var newList = new BusinessEntityListEditModel()
            {
                BusinessEntityName = bse.Name,
                Version = bse.Version,
                Name = bse.Name + "_list"
            };

            // businessEntityLists now holds every list in the solution plus the new one, until the
            // next LoadData narrows it again; rendering still shows only matching lists because it
            // filters per entity through relatedList.
            businessEntityLists = belService.GetList(Solution);
            businessEntityLists.Add(newList);
            relatedList = businessEntityLists.Where(x => x.BusinessEntityName == bse.Name);
            // The new list is applied before the entity it belongs to.
            ES.ApplyChange(Solution, newList);
            ES.ApplyChange(Solution, bse);
            appState.AddPendingSolution(Solution);
            appState.InvokeBSEListUpdated();
            // Recomputed because the new list can change whether the entity may be promoted;
            // LoadData keeps this value when several entities share the base entity.
            IsPromotable = ES.IsPromotable(Solution, bse);
        }
    }

    /// <summary>
    /// Looks up lists by the solution's configuration ID string. Matches are appended to the
    /// existing contents of businessEntityLists without clearing them first.
    /// </summary>
    private void UpdateBSEList()
    {
        var belOfCurrentSolution = belService.GetList(Solution.Configuration.ID.ToString());
        foreach (var item in businessEntities)
        {
            if (belOfCurrentSolution.Any(x => x.BusinessEntityName == item.Name))
            {
                businessEntityLists.AddRange(
                    belOfCurrentSolution.Where(x =>
                        x.BusinessEntityName == item.Name));
            }
        }
    }
}
