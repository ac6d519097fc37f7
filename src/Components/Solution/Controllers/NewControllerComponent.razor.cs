/*
 * Fills Identifiers from domainService.GetOldbDomainList each time parameters are set and
 * preselects the entry when exactly one comes back.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers
{
  public partial class NewControllerComponent
  {
    public OleDBEditModel SelectedIdentifier { get; set; }
    public string SelectedTable { get; set; }

    protected override void OnParametersSet()
    {
      Identifiers = domainService.GetOldbDomainList(Solution);
      // A null list fails this test through the null-conditional, so SelectedIdentifier keeps its
      // earlier value; with two or more entries nothing is preselected.
      if(Identifiers?.Count == 1)
      {
        SelectedIdentifier = Identifiers.First();
      }
    }
    List<OleDBEditModel> Identifiers { get; set; } = new List<OleDBEditModel>();
    List<string> TableNames { get; set; } = new List<string>();

    [Inject] private IDomainService domainService { get; set; } = null!;
  }
}
