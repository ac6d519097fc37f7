/*
 * Code-behind for an indicator that shows a business entity's security status as a CSS colour
 * class. It opens the entity's Security view by raising a URI update with a Security layer. It
 * re-renders through InvokeAsync when the shared app state raises BSESecurityUpdated, which
 * OnInitialized subscribes to.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
public partial class BSESecurityIndicator : PelvevanSolutionComponentBase
{
    #region parameters

    [Parameter]
    public bool BreadCrumbStyle { get; set; } = false;
    [Parameter]
    public bool Link { get; set; } = true;
    [Parameter]
    public BusinessEntityEditModel BSE { get; set; } = default!;
    [Parameter]
    public bool OpenFromRight { get; set; } = false;
    [Parameter]
    public bool OpenFromButtom { get; set; } = false;
    [Parameter]
    public bool OpenFromList { get; set; } = false;
    [Parameter]
    public int ScrollHeight { get; set; }
    [Parameter]
    public bool BreadCrumblist { get; set; } = false;
    [Parameter]
    public bool DirectApplyChange { get; set; } = false;
    [Inject]
    private IAppUriUpdate uriUpdate { get; set; } = default!;
    [Inject]
    private IEditorAppState appState { get; set; } = default!;

    #endregion

    #region lifeTime Hooks
    protected override void OnInitialized() { appState.BSESecurityUpdated += onSecurityUpdated; }
    #endregion

    #region component methods
    public void OpenSecurity()
    {
        appState.InvokeListAccordionSelected(false);
        uriUpdate.InvokeBSEUriUpdate(new UriInfo(false, true, UriInfo.UriEntityType.BusinessEntities, BSE.Name, new() { "Security" }));
    }
    /// <summary>
    /// Maps the four permission values Create, Update, Retrieve and Delete to a class. Default
    /// security gives a muted dark class, four Allow values give green, four Block values give
    /// danger, and any other mix gives orange. A null BSE or null Security returns an empty string,
    /// so no colour class is applied.
    /// </summary>
    private string GetSecurityStatusColor()
    {
        string color = "";
        if (BSE is not null && BSE.Security is not null)
        {
            // IsDefault is checked first, so a default setting takes the muted class even if its
            // values would match a later branch.
            if (BSE.Security.IsDefault())
            {
                return "text-dark opacity-2";
            }
            else if (BSE.Security.Create == "Allow" && BSE.Security.Update == "Allow" && BSE.Security.Retrieve == "Allow" && BSE.Security.Delete == "Allow")
            {
                return "text-green";
            }
            else if (BSE.Security.Create == "Block" && BSE.Security.Update == "Block" && BSE.Security.Retrieve == "Block" && BSE.Security.Delete == "Block")
            {
                return "text-danger";
            }
            else if (BSE.Security.Create == "Block" || BSE.Security.Update == "Block" || BSE.Security.Retrieve == "Block" || BSE.Security.Delete == "Block")
            {
                // Example: Create Allow with the other three Block ends here as orange. The else
                // below returns the same class for mixes that contain no Block.
                return "text-orange";
            }
            else
            {
                return "text-orange";
            }
        }
        return color;
    }
    private void onSecurityUpdated()
    {
        this.InvokeAsync(StateHasChanged);
    }
    #endregion 

}
