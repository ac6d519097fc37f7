/*
 * Shows the sub-controllers of one business controller and keeps the selected one in step with the
 * page URI. OnParametersSet reads the selection again from the Uri parameter each time parameters
 * arrive. SelectSubController pushes a new URI through the URI update service. Delete removes an
 * entry from the controller's SubControllers list after the user confirms.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.SubControllerComponents
{
    public partial class SubControllerComponent : PelvevanSolutionComponentBase
    {
        [Inject] private SfDialogService DialogService { get; set; } = null!;

        [Inject] IAppUriUpdate uriUpdate { get; set; } = null!;

        [Inject] IEditorAppState appState { get; set; } = null!;

        [Inject] private IBusinessEntityEditService beEs { get; set; } = null!;

        [Inject] private IPelvevanControllerEditService controllerES { get; set; } = null!;

        [Inject] private IPelvevanBusinessEntityEditService pelvevanBeService { get; set; } = null!;

        [Inject] private IPelvevanJsHandler jsHandler { get; set; } = null!;


        [Parameter] public BusinessControllerEditModel SBC { get; set; }
        [Parameter] public string Uri { get; set; }

        public SubController? SelectedSubController { get; set; }

        protected override void OnParametersSet()
        {
            // Clearing first means a URI without a matching id leaves nothing selected, rather
            // than keeping the previous pick.
            DeSelect();
            // For "Controllers/Orders/SubController/abc" the last piece is "abc". A URI ending in
            // the marker gives an empty last piece, so nothing is selected. A URI without the
            // marker gives the whole URI as the only piece.
            var subId = Uri.Split("SubController/");

            if (!String.IsNullOrEmpty(subId.Last()))
            {
                SelectedSubController = SBC.SubControllers.FirstOrDefault(x => x.Id == subId.Last());
            }



            StateHasChanged();
            StateHasChanged();
        }


        public void DeSelect()
        {
            SelectedSubController = null;
        }


        private async Task Delete(SubController sc)
        {
            // The list is left untouched unless the dialog returns true.
            var deleteConfirmed = await DialogService.ConfirmAsync("This change is irreversible, do you want to continue?");
            if (deleteConfirmed)
            {

                if (SBC.SubControllers.Any(x => x == sc))
                {
                    SBC.SubControllers.Remove(sc);
                    await InvokeAsync(StateHasChanged);
                }
            }
        }

        private void SelectSubController(SubController sc)
        {
            SelectedSubController = sc;
            // The segments "SubController" and the id form the same marker that OnParametersSet
            // splits on.
            var uriInfo = new UriInfo(false, false, UriInfo.UriEntityType.BusinessControllers, SBC.Name, new List<string> { "SubController", sc.Id.ToString() });
            uriUpdate.InvokeControllerUriUpdate(uriInfo);
        }
    }
}
