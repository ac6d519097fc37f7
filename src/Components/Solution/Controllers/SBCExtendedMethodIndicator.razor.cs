/*
 * Indicator for a business controller's extended methods. Opening it builds a UriInfo that points
 * at the controller's ExtendedMethods section and hands it to the URI update service, which moves
 * the editor there.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Models;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers
{
  public partial class SBCExtendedMethodIndicator
  {
    [Parameter] public bool BreadCrumbStyle { get; set; } = false;
    [Parameter] public bool OpenFromRight { get; set; } = false;
    [Parameter] public bool OpenFromSolutionCard { get; set; } = false;
    [Parameter] public bool OpenFromList { get; set; } = false;
    [Parameter] public bool Link { get; set; } = true;
    [Parameter] public BusinessControllerEditModel SBC { get; set; }
    [Inject] private IAppUriUpdate uriUpdate { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;
    [Inject] private IPelvevanBusinessEntityEditService pelvevanBeService { get; set; } = null!;

    /// <summary>
    /// With methodName Save the layers become ExtendedMethods then Save; a null or empty name stops
    /// at the ExtendedMethods list. SBC is dereferenced here, so it must be set before this is
    /// called.
    /// </summary>
    public void OpenExMethods(string methodName)
    {
      var uriInfo = new UriInfo(false, true, UriInfo.UriEntityType.BusinessControllers, SBC.Name, new List<string>() { "ExtendedMethods" });
      if(!string.IsNullOrEmpty(methodName))
      {
        uriInfo.Layers.Add(methodName);
      }
      uriUpdate.InvokeControllerUriUpdate(uriInfo);
    }
  }
}
