/*
 * Clones the bound business controller under two suggested names and records the clone in the
 * current solution. The names are prefilled whenever parameters arrive, and one handler runs the
 * clone, apply, reload and pending steps in order, then reports success with a toast.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Inputs;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers
{
  public partial class ExtractBasicControllerComponent
  {
    [Parameter] public BusinessControllerEditModel Controller { get; set; }
    private string suggestedSBCName = "";
    private string suggestedSbeName = "";
    /// <summary>
    /// This runs on every parameter update, so names the user has typed are overwritten. A
    /// controller named Orders yields OrdersCloned and OrdersClonedSbe, and a null controller
    /// leaves the previous names as they were.
    /// </summary>
    protected override void OnParametersSet()
    {
      if(Controller != null)
      {
        suggestedSBCName = Controller.Name + "Cloned";
        suggestedSbeName = Controller.Name + "ClonedSbe";
      }
    }

    private void CreateBasicController()
    {
      // The clone is built from the two current name fields and is only added to Solution by the
      // ApplyChange call below.
      var cloned = controllerES.CloneController(Solution, Controller, suggestedSBCName, suggestedSbeName);
      editorService.ApplyChange(Solution, cloned);
      editorService.ReloadEntities(Solution);
      appState.AddPendingSolution(Solution);
      toastService.ShowSuccess("Clone created!");
    }
    [Inject] private IToastService toastService { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;
    [Inject] private IEditorService editorService { get; set; } = null!;
    [Inject] private IPelvevanControllerEditService controllerES { get; set; } = null!;
  }
}
