/*
 * Indicator for a business controller's linked lists that also resolves the business entity the
 * controller refers to. OnParametersSet loads the solution's entity list and matches it by name,
 * and OpenLinkedList builds the route layers passed to the URI update service.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Models;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers
{
  public partial class SBCLinkedListIndicator
  {
    [Parameter] public bool BreadCrumbStyle { get; set; } = false;
    [Parameter] public bool OpenFromRight { get; set; } = false;
    [Parameter] public bool OpenFromSolutionCard { get; set; } = false;
    [Parameter] public bool OpenFromList { get; set; } = false;
    [Parameter] public bool Link { get; set; } = true;
    [Parameter] public BusinessControllerEditModel SBC { get; set; }
    /// <summary>
    /// Resolved entity, or null when the controller names none or no listed entity has that name.
    /// </summary>
    private PelvevanBusinessEntityEditModel SBE { get; set; }
    private List<PelvevanBusinessEntityEditModel> Sbel { get; set; }
    [Inject] private IAppUriUpdate uriUpdate { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;
    [Inject] private IPelvevanBusinessEntityEditService pelvevanBeService { get; set; } = null!;

    /// <summary>
    /// When SBC is null, SBE and Sbel keep the values from the previous parameter set.
    /// </summary>
    protected override void OnParametersSet()
    {
      if(SBC != null)
      {
        Sbel = pelvevanBeService.GetList(Solution);
        // The null-conditional chain gives null when either the container or its entity is
        // missing, which skips the lookup; the match is by exact, case-sensitive name, and the
        // first hit wins.
        var beName = SBC.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name;
        SBE = beName == null ? null : Sbel.FirstOrDefault(x => x.Name == beName);
      }
    }

    public void OpenLinkedList(string listName)
    {
      // The layers become LinkedLists, followed by listName when one is given; SBC must not be
      // null here.
      var uriInfo = new UriInfo(false, true, UriInfo.UriEntityType.BusinessControllers, SBC.Name, new List<string>() { "LinkedLists" });
      if(!string.IsNullOrEmpty(listName))
      {
        uriInfo.Layers.Add(listName);
      }
      uriUpdate.InvokeControllerUriUpdate(uriInfo);
    }
  }
}
