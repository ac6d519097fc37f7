/*
 * Code-behind for an indicator that opens a business entity's methods by raising a URI update
 * through the injected updater. It re-renders whenever the shared app state raises
 * BSEMethodUpdated. OnInitialized attaches the handler and Dispose detaches it, so the two must
 * stay paired.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
public partial class BSEMethodIndicator : PelvevanSolutionComponentBase, IDisposable
{
    #region parameters
    [Parameter]
    public bool BreadCrumbStyle { get; set; } = false;
    [Parameter]
    public BusinessEntityEditModel BSE { get; set; } = default!;
    [Parameter]
    public bool OpenFromRight { get; set; } = false;
    [Parameter]
    public bool OpenFromList { get; set; } = false;
    [Parameter]
    public int ScrollHeight { get; set; }
    [Parameter]
    public bool OpenFromButtom { get; set; } = false;
    [Parameter]
    public bool Link { get; set; } = true;
    [Parameter]
    public bool ShowSingleMethod { get; set; } = false;
    [Parameter]
    public string SingleMethodName { get; set; }
    [Inject]
    private IAppUriUpdate uriUpdate { get; set; } = default!;
    [Inject]
    private IEditorAppState appState { get; set; } = default!;
    #endregion

    #region lifeTime Hooks
    protected override void OnInitialized() { appState.BSEMethodUpdated += onMethodUpdated; }
    public void Dispose() { appState.BSEMethodUpdated -= onMethodUpdated; }
    #endregion

    #region componentMethods
    /// <summary>
    /// Builds a UriInfo for entity BSE.Name with a single Methods layer, and adds methodName as a
    /// further layer when it is non-empty. A null or empty name raises the update with Methods
    /// alone. Example: methodName Save gives layers Methods then Save.
    /// </summary>
    public void OpenMethods(string methodName)
    {
        appState.InvokeListAccordionSelected(false);
        var uriInfo = new UriInfo(false, true, UriInfo.UriEntityType.BusinessEntities, BSE.Name, new() { "Methods" });
        if (!string.IsNullOrEmpty(methodName))
        {
            uriInfo.Layers.Add(methodName ?? "");
            uriUpdate.InvokeBSEUriUpdate(uriInfo);
        }
        else
        {
            uriUpdate.InvokeBSEUriUpdate(uriInfo);
        }
    }
    /// <summary>
    /// The event can fire outside the component's render context, so the re-render is routed
    /// through InvokeAsync.
    /// </summary>
    private void onMethodUpdated()
    {
        this.InvokeAsync(StateHasChanged);
    }
    #endregion
}
