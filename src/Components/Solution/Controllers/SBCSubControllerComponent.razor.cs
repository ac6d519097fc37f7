using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers
{
    /// <summary>
    /// Indicator of a controller's sub controllers (beside the linked list and extended method
    /// indicators): an icon whose popup lists them; each opens the sub controller, by address
    /// (Link) or through the controller page's address update.
    /// </summary>
    public partial class SBCSubControllerComponent : PelvevanSolutionComponentBase
    {
        [Inject] private IAppUriUpdate uriUpdate { get; set; } = null!;

        [Parameter] public BusinessControllerEditModel SBC { get; set; }

        [Parameter] public bool Link { get; set; } = true;

        private static string Title(SubController sub) => string.IsNullOrEmpty(sub.UiName) ? sub.BusinessController : sub.UiName;

        private void OpenSubController(SubController sub)
        {
            var uriInfo = new UriInfo(false, true, UriInfo.UriEntityType.BusinessControllers, SBC.Name, new List<string> { "SubController", sub.Id });
            uriUpdate.InvokeControllerUriUpdate(uriInfo);
        }
    }
}
