/*
 * Edits the linked lists of the entity tied to a business controller. Each time parameters are
 * set, it loads the solution's entity lists once and finds the controller's entity, SBE. When the
 * route Uri mentions LinkedLists, it also selects the list named by the last path segment and
 * pairs it with the entity whose list name matches the list's BaseListName. Selecting a list
 * repeats that pairing and pushes a new controller Uri. Deleting one raises the shared
 * SBCListUpdated event, which this component subscribes to in OnInitialized and releases in
 * Dispose.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Pelvevan.Models.ViewModels;
using Pelvevan.Services.EditorServices;
using Pelvevan.Blazor.ExtendedServices;
using Syncfusion.Blazor.DropDowns;


namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.LinkedListsComponent;

public partial class LinkedListComponent : PelvevanSolutionComponentBase, IDisposable
{
    /// <summary>
    /// Controller being edited; LoadRelatedData matches its entity's Name against Sbel to find SBE.
    /// </summary>
    [Parameter]
    public BusinessControllerEditModel? SBC { get; set; }
    /// <summary>
    /// Route path. When it contains "LinkedLists", its last "/" segment names the list to select,
    /// so "x/LinkedLists/Orders" selects the list named "Orders".
    /// </summary>
    [Parameter]
    public string Uri { get; set; }
    [Inject]
    private IAppUriUpdate uriUpdate { get; set; } = null!;
    [Inject]
    private IEditorAppState appState { get; set; } = null!;
    [Inject]
    private IBusinessEntityEditService beEs { get; set; } = null!;
    [Inject]
    private IPelvevanBusinessEntityEditService pelvevanBeService { get; set; } = null!;
    [Inject]
    private IPelvevanJsHandler jsHandler { get; set; } = null!;
    [Inject]
    private IPelvevanControllerEditService controllerES { get; set; } = null!;

    private BusinessEntityEditModel? PairedBusinessEntity { get; set; }
    private BusinessEntityEditModel? BusinessEntity { get; set; }

    private BusinessEntityList? businessEntityList;
    private BusinessEntityList? BeList { get; set; }
    private PelvevanBusinessEntityEditModel? SBE { get; set; }
    private List<PelvevanBusinessEntityEditModel>? Sbel { get; set; }
    private List<BusinessEntityEditModel>? beEMList;

    /// <summary>
    /// Page size choices for the combo box, each pairing a label with its numeric value.
    /// </summary>
    private List<PelvevanComboBoxModel> pageSizes = new()
    {
        new PelvevanComboBoxModel("10", 10),
        new PelvevanComboBoxModel("20", 20),
        new PelvevanComboBoxModel("50", 50)
    };

    #region LifeCycle Hooks
    protected override void OnInitialized()
    {
        // Detached in Dispose.
        appState.SBCListUpdated += OnSBCListUpdated;
    }

    /// <summary>
    /// The event can fire outside this component's render context, so InvokeAsync moves the
    /// re-render onto it.
    /// </summary>
    private void OnSBCListUpdated() => InvokeAsync(StateHasChanged);

    /// <summary>
    /// Clears only the selection; the cached beEMList and Sbel stay loaded.
    /// </summary>
    public void DeSelect()
    {
        PairedBusinessEntity = null;
        BusinessEntity = null;
        businessEntityList = null;
        SBE = null;
    }

    /// <summary>
    /// Both lists are fetched on the first call only and reused on later parameter updates.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (beEMList == null)
        {
            beEMList = beEs.GetList(Solution);
        }
        if (Sbel == null)
        {
            Sbel = pelvevanBeService.GetList(Solution);
        }
        // Before any list is chosen, every selection field is reset so no stale entity stays
        // paired.
        if (businessEntityList == null)
            DeSelect();

        StateHasChanged();
        LoadRelatedData();
        StateHasChanged();
    }
    #endregion

    #region functions

    private void LoadRelatedData()
    {
        if (SBC is not null && SBC.PelvevanBusinessEntities is not null && SBC.PelvevanBusinessEntities.PelvevanBusinessEntity is not null && Sbel is not null)
        {
            // SBE is the solution entity whose Name equals the one named on the controller;
            // without a match nothing else is resolved.
            SBE = Sbel.FirstOrDefault(x => x.Name == SBC.PelvevanBusinessEntities.PelvevanBusinessEntity.Name);
            if (SBE is not null)
            {
                BusinessEntity = beEs.GetList(Solution).FirstOrDefault(x => x.Name == SBE.Name);
                if (!string.IsNullOrEmpty(Uri) && Uri.Contains("LinkedLists") && SBE is not null)
                {
                    int length = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;
                    if (length > 0 && SBE.LinkedLists is not null && SBE.LinkedLists.BusinessEntityList.Count() > 0)
                    {
                        // For "a/LinkedLists/Customers" the split gives three segments and the
                        // last, "Customers", is the list name.
                        var uri = Uri.Split("/");
                        string linkedListName = uri[(uri.Length - 1)];
                        businessEntityList = SBE.LinkedLists.BusinessEntityList.FirstOrDefault(x => x.Name == linkedListName);
                        if (businessEntityList is not null)
                        {
                            // The paired entity is the one whose PelvevanBusinessEntityListName
                            // equals the selected list's BaseListName.
                            var relatedBeName = Sbel.FirstOrDefault(x => x.PelvevanBusinessEntityListName == businessEntityList.BaseListName);
                            if (relatedBeName is not null)
                            {
                                PairedBusinessEntity = beEMList.FirstOrDefault(x => x.Name == relatedBeName.Name);
                                // Creates missing sub-objects so the bound exclude, order and
                                // filter editors have instances to write into.
                                businessEntityList.ExcludeProperties ??= new ExcludeProperties();
                                businessEntityList.Domain.OleDB.QueryExtensions.OrderBy ??= new OrderBy();
                                businessEntityList.Domain.OleDB.QueryExtensions.Where ??= new Where();
                            }
                        }
                    }
                }
            }
        }
    }

    private async Task Delete(BusinessEntityList beList)
    {

        // Nothing is removed unless the user accepts the browser confirm dialog.
        if (await jsHandler.Confirm("This change is irreversible, do you want to continue?"))
        {
            if (SBE.LinkedLists.BusinessEntityList.Contains(beList))
            {
                SBE.LinkedLists.BusinessEntityList.Remove(beList);
                // Notifies listeners of the change, including this component through
                // OnSBCListUpdated.
                appState.InvokeSBCListUpdated();
                if (businessEntityList is not null)
                {
                    // Clears the selection when the deleted list was the selected one, so its
                    // details are not shown after removal.
                    if (businessEntityList.Name == beList.Name)
                        businessEntityList = null; ;
                }
                await InvokeAsync(StateHasChanged);
            }
        }

    }

    /// <summary>
    /// Makes the clicked list the selection and resolves its paired entity the same way
    /// LoadRelatedData does.
    /// </summary>
    void BeListSelected(BusinessEntityList beList)
    {
        businessEntityList = beList;
        if (businessEntityList is not null)
        {
            var relatedBeName = Sbel.FirstOrDefault(x => x.PelvevanBusinessEntityListName == businessEntityList.BaseListName);
            if (relatedBeName is not null && beEMList is not null)
            {
                PairedBusinessEntity = beEMList.FirstOrDefault(x => x.Name == relatedBeName.Name);
            }
        }
        businessEntityList.ExcludeProperties ??= new ExcludeProperties();
        businessEntityList.Domain.OleDB.QueryExtensions.OrderBy ??= new OrderBy();
        businessEntityList.Domain.OleDB.QueryExtensions.Where ??= new Where();
        // Pushes a controller Uri ending in LinkedLists and the list name, the same shape
        // LoadRelatedData parses back into a selection.
        var uriInfo = new Data.UriInfo(false, false, Data.UriInfo.UriEntityType.BusinessControllers, SBC.Name, new List<string>() { "LinkedLists", beList.Name });
        uriUpdate.InvokeControllerUriUpdate(uriInfo);
    }

    void IDisposable.Dispose()
    {
        // Detaches the handler so the shared app state stops calling into this component once it
        // is disposed.
        appState.SBCListUpdated -= OnSBCListUpdated;
    }

    /// <summary>
    /// Copies the chosen entity's BusinessEntityName into the list's Name and re-resolves
    /// PairedBusinessEntity by that name; a change with no ItemData is ignored.
    /// </summary>
    void SbeSelected(ChangeEventArgs<string, PelvevanBusinessEntityEditModel> args)
    {
        if (args.ItemData is not null)
        {
            businessEntityList.Name = args.ItemData.BusinessEntityName;
            PairedBusinessEntity = beEs.GetList(Solution).FirstOrDefault(x => x.Name == businessEntityList.Name);
        }
    }

    void WhereChanged(Where @where)
    {
    }

    void OrderByChanged(OrderBy orderby)
    {
    }

    void ExcludedPropertyChanged(ExcludeProperties prop)
    {
    }
    #endregion
}
