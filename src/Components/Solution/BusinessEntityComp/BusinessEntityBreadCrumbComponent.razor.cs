/*
 * A Blazor component shows the breadcrumb and actions for one business entity received as a
 * cascading parameter. Each time parameters are set, it works out whether the entity can be
 * promoted, which lists belong to it, which controllers use it, and, on the first load only, the
 * base entity list. App state events are subscribed when it initializes and removed when it is
 * disposed, and each one triggers a re-render. Promotion checks the Main base entity, asks for
 * confirmation through JavaScript, calls the editor service, and then reloads. It also builds
 * editor links and creates a default list for the entity.
 */
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Core;
using Pelvevan.Services.EditorServices;
using System.Threading.Tasks;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;

public partial class BusinessEntityBreadCrumbComponent : PelvevanSolutionComponentBase, IDisposable
{
    /// <summary>
    /// Most members match controllers and lists by BSE.Name, and LoadData does nothing except clear
    /// controllers while this is null.
    /// </summary>
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel? BSE { get; set; }
    [Parameter]
    public string Uri { get; set; }
    /// <summary>
    /// This is filled only while null, so it is loaded once and kept across later parameter
    /// changes.
    /// </summary>
    private List<BaseEntityEditModel> baseEditModelList { get; set; }
    [Inject]
    private IEditorService ES { get; set; }
    [Inject]
    private IAppUriUpdate uriUpdate { get; set; }
    [Inject]
    private IEditorAppState appState { get; set; }
    [Inject]
    private IPelvevanJsHandler jsHandler { get; set; }
    [Inject]
    private NavigationManager NavManager { get; set; }
    [Inject]
    private IBaseEntityEditService baseEES { get; set; }
    [Inject]
    private IPelvevanBusinessEntityEditService pelvevanBeService { get;set;}
    [Inject] 
    private IBusinessEntityListEditService belService { get; set; }   
    [Inject]
    private IBusinessEntityEditService beService { get; set; }   
    [Inject]
    private IPelvevanControllerEditService controllerService { get;set;}
    private List<BusinessControllerEditModel> controllers { get; set; } = new();
    /// <summary>
    /// This is recomputed in LoadData and CreateBSEList, and PromoteBusinessEntity asks for
    /// confirmation only while it is true.
    /// </summary>
    private bool IsPromotable;
    /// <summary>
    /// This holds a deferred LINQ query, so each Count or FirstOrDefault filters its source list
    /// again.
    /// </summary>
    private IEnumerable<BusinessEntityListEditModel> relatedList;
    private bool isListActive = false;
    /// <summary>
    /// This is set when the Main base entity has no list column field and cleared at the start of
    /// PromoteBSE.
    /// </summary>
    private bool showListColumnFieldConfirmation = false; 
    public void ListTabSelected(string value)
    {
        appState.InvokeListAccordionSelected(true);
        // The URI gets the path segments "List" and the tab value, for example List and
        // Orders_list.
        uriUpdate.InvokeBSEUriUpdate(new UriInfo(false, true, UriInfo.UriEntityType.List, BSE.Name, new List<string> { "List", value }));
    }
    protected override void OnInitialized()
    {
        // Each handler added here is removed in Dispose, so app state stops calling this component
        // once it is gone.
        appState.BSEPromoted += OnBSEPromoted;
        appState.BSESecurityUpdated += OnBSESecurityUpdated;
        appState.BSEBaseEntityUpdated += OnBSEBaseEntityUpdated;
        appState.BSEListUpdated += OnBSEListUpdated;
        appState.BListAccordionSelected += OnBListAccordionSelected;
    }
    private void OnBSEPromoted()
    {
        // The re-render goes through InvokeAsync so that it runs on the renderer's dispatcher,
        // whatever thread raised the event.
        InvokeAsync(StateHasChanged);
    }
    private void OnBSESecurityUpdated()
    {
        InvokeAsync(StateHasChanged);
    }
    private void OnBSEBaseEntityUpdated()
    {
        InvokeAsync(StateHasChanged);
    }  
    private void OnBSEListUpdated()
    {
        // relatedList is refreshed before rendering so that list links use the current lists.
        UpdateBelList();
        InvokeAsync(StateHasChanged);
    }   
    private void OnBListAccordionSelected(bool value)
    {
        isListActive = value;
        InvokeAsync(StateHasChanged);
    }
    public async Task ChangeState()
    {
        await InvokeAsync(StateHasChanged);
    }
    public void Dispose()
    {        
        appState.BSEPromoted -= OnBSEPromoted;
        appState.BSESecurityUpdated -= OnBSESecurityUpdated;
        appState.BSEBaseEntityUpdated -= OnBSEBaseEntityUpdated;
        appState.BSEListUpdated -= OnBSEListUpdated;
        appState.BListAccordionSelected -= OnBListAccordionSelected;
    }
    protected override void OnParametersSet()
    {
        // This runs on every parameter update, including a change of the cascading BSE, so the
        // view follows the current entity.
        LoadData();
    }
    private void LoadData()
    {
        controllers.Clear();
        if(BSE != null)
        {
            IsPromotable = ES.IsPromotable(Solution, BSE);
            UpdateBelList();

            var list = controllerService.GetControllersList(Solution);
            // Controllers whose PelvevanBusinessEntity is null give a null name and are left out.
            controllers = list.Where(x => x.PelvevanBusinessEntity?.BusinessEntityName == BSE.Name).ToList();
            if (baseEditModelList == null)
            {
                baseEditModelList = baseEES.GetBaseEntityList(Solution);
            }            
        }
    }
    private string GetLink(string targetType, string value)
    {
        if (targetType == "controller")
        {
            // For example, solution ID 7 and value "Orders" give
            // /Editor/7/BusinessControllers/Orders.
            return "/Editor/" + Solution.Configuration.ID.ToString() + "/BusinessControllers/" + value;
        }
        else if (targetType == "be")
        {
            return "/Editor/" + Solution.Configuration.ID.ToString() + "/BaseEntities/" + value;
        }
        else if (targetType == "bel")
        {
            // When the entity has no related lists, the link falls back to the business entities
            // overview.
            if (relatedList.Count() > 0)
            {
                // Only reached for the "bel" link type; FirstOrDefault returns null when no list
                // has this name, which makes the member access throw.
                var belName = relatedList.FirstOrDefault(x => x.Name == value).BusinessEntityName;
                // For example, the list "Orders_list" of entity "Orders" gives
                // /Editor/{id}/BusinessEntities/Orders/List/Orders_list.
                return $"/Editor/{Solution.Configuration.ID.ToString()}/BusinessEntities/{belName}/List/{value}";
            }
            else
                return "/Editor/" + Solution.Configuration.ID.ToString() + "/BusinessEntities";
        }
        else return "";
    }
    private async Task PromoteBusinessEntity(BusinessEntityEditModel? bse)
    {        
        // Only the base entity whose Behaviour is "Main" is checked, and without one the call does
        // nothing.
        var mainBaseEntity = bse.BaseEntity.FirstOrDefault(be => be.Behaviour == "Main");
        if(mainBaseEntity != null)
        {            
            // ListColumnField is a string and must equal "True" exactly.
            var hasListColumnField = mainBaseEntity.Property.Any(x => x.List?.ListColumnField != null && x.List?.ListColumnField == "True");
            if (hasListColumnField)
            {
                if (IsPromotable)
                {
                    bool confirm = await jsHandler.Confirm("Do you confirm to promote BusinessEntity " + bse.Name + " to controller");
                    if (confirm)
                    {
                        // Promotion runs on the render thread, so the fields that PromoteBSE reloads
                        // are not changed while rendering reads them.
                        PromoteBSE(bse);
                    }
                }
            }
            else
            {
                // Instead of promoting, this raises the flag that the view reads for its list
                // column field confirmation.
                showListColumnFieldConfirmation = true;
            }
        }        
    }
    private void PromoteBSE(BusinessEntityEditModel? bse)
    {
        // The confirmation is hidden first, so it closes whether or not the promotion succeeds.
        showListColumnFieldConfirmation = false;
        var result = ES.PromoteBusinessEntityToBusinessController(Solution, bse, bse.Name);
        if (result.Result == PelvevanActionResult.PelvevanActionsResults.Success)
        {
            appState.InvokeSuccessNotification("A business controller is created based on " + bse.Name);
            appState.AddPendingSolution(Solution);
            // Other subscribers are notified, and this component also re-renders through
            // OnBSEPromoted; LoadData then refreshes IsPromotable and the controllers so the new
            // controller appears.
            appState.InvokeBSEPromoted();
            LoadData();
            InvokeAsync(StateHasChanged);
        }
        else
        {
            // Each error becomes a separate notification.
            foreach (var item in beService.Errors)
            {
                appState.InvokeErrorNotification(item.Message);
            }
        }
    }
    private void UpdateBelList()
    {
        var bels = belService.GetList(Solution);
        if (BSE != null && bels.Any(x => x.BusinessEntityName == BSE.Name))
        {
            relatedList = bels.Where(x => x.BusinessEntityName == BSE.Name);
        }
    }
    private void CreateBSEList()
    {
        // The new list takes the entity's version and its name plus "_list", so "Orders" gives
        // "Orders_list".
        var newList = new BusinessEntityListEditModel() { BusinessEntityName = BSE.Name, Version = BSE.Version, Name = BSE.Name + "_list" };
        var lists = belService.GetList(Solution);
        lists.Add(newList);
        // relatedList is built from the local lists, which include the new list, so it is set even
        // when the entity had no list before.
        relatedList = lists.Where(x => x.BusinessEntityName == BSE.Name);
        // This event also runs OnBSEListUpdated here, which calls UpdateBelList and re-renders.
        appState.InvokeBSEListUpdated();
        IsPromotable = ES.IsPromotable(Solution, BSE);
        // The new list and the entity are both applied to the solution before the solution is
        // marked pending.
        ES.ApplyChange(Solution, newList);
        ES.ApplyChange(Solution, BSE);
        appState.AddPendingSolution(Solution);
    }
}
