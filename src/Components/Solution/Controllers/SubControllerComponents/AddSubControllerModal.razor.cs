using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.SubControllerComponents
{
    /// <summary>
    /// Adds a sub controller to a controller: the chosen controller and the name shown for it.
    /// The new sub controller gets its own id and goes to OnAdd.
    /// </summary>
    public partial class AddSubControllerModal : PelvevanSolutionComponentBase
    {
        [Parameter] public BusinessControllerEditModel SBC { get; set; }

        /// <summary>The model the dialog starts from; a fresh copy is edited each time it opens.</summary>
        [Parameter] public SubController SubControlEditModel { get; set; }

        [Parameter] public EventCallback<SubController> OnAdd { get; set; }

        private bool showModal;
        private SubController model;
        private string error;

        private void Open()
        {
            model = new SubController
            {
                BusinessController = SubControlEditModel?.BusinessController,
                UiName = SubControlEditModel?.UiName,
                WhereConstraints = SubControlEditModel?.WhereConstraints
            };
            error = null;
            showModal = true;
        }

        private async Task Add()
        {
            if (string.IsNullOrEmpty(model.BusinessController))
            {
                error = "Please select a controller.";
                return;
            }
            if (model.BusinessController == SBC?.Name)
            {
                error = "A controller cannot be its own sub controller.";
                return;
            }
            model.Id = Guid.NewGuid().ToString();
            await OnAdd.InvokeAsync(model);
            showModal = false;
        }
    }
}
