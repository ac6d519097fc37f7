/*
 * Edits a single user action inside a solution. When parameters arrive, it loads the action run
 * type names and the solution's configured user actions. If the action names a target controller,
 * it also preselects that controller's business entity as the source. Publishing runs the action's
 * full validation and sets the Published flag from the outcome, showing a success toast or the
 * validation popup. Choosing a method binds a method caller to that method.
 */
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.UserActions
{
    public partial class UserActionEditComponent
    {
        [Parameter]
        public UserAction UserAction { get; set; }

        private List<string> actionRunTypes;

        private List<IAction> ActionList;

        private bool isLoading = false;

        /// <summary>
        /// Set either directly by SelectSource or, in OnParametersSet, from the controller named by
        /// the action's TargetController.
        /// </summary>
        private BusinessEntityEditModel? SelectedSource = null!;

        private bool showValidationPopup = false;
        
        private void SelectSource(BusinessEntityEditModel businessEntityModel)
        {
            SelectedSource = businessEntityModel;
        }

        protected override void OnParametersSet()
        {

            // Run type names come as strings, in the enum's declaration order.
            actionRunTypes = Enum.GetNames(typeof(ActionRunType)).ToList();

            // The list is rebuilt on every parameter set, so entries do not pile up across
            // repeated calls.
            ActionList = new List<IAction>();
            var actions = solutionService.GetSolutionConfigurations(Solution).Actions.ToList();

            foreach (var action in actions)
            {
                if (action is UserAction)
                {
                    ActionList.Add(action);
                }
            }

            // Matching is an exact, case-sensitive comparison on the controller name, and the
            // first match wins. If no controller matches, SelectedSource keeps whatever value it
            // already had.
            if (!string.IsNullOrEmpty(UserAction.TargetController))
            {
                var controllers = controllerService.GetControllersList(Solution);
                var controller = controllers.FirstOrDefault(x => x.Name == UserAction.TargetController);
                if (controller != null)
                {
                    SelectedSource = controller.PelvevanBusinessEntity.BusinessEntity;
                }
            }
           
        }

        private async Task Publish()
        {
            isLoading = true;
            StateHasChanged();
            if (Validate())
            {
                UserAction.Published = true;
                toastService.ShowSuccess("Action published");
            }
            else
            {
                // A failed validation also unpublishes an action that was published before.
                UserAction.Published = false;
                showValidationPopup = true;
            }
            
            isLoading = false;
        }

        private bool Validate()
        {
            var result = UserAction.ValidateAll();
            foreach (var pelvevanActionResult in result)
            {
                // Only Error or Failure entries block publishing. For example, results that
                // contain only other error types make Validate return true.
                if (pelvevanActionResult.Errors.Any(x => x.ErrorType == ErrorType.Error || x.ErrorType == ErrorType.Failure))
                    return false;
            }
            return true;
        }

        private void OnMethodSelect(MethodCallerAction methodCallerAction, MethodAction methodAction)
        {
            methodCallerAction.IsActive = true;
            // The caller is linked by the chosen method's ActionId and is activated at the same
            // time.
            methodCallerAction.MethodId = methodAction.ActionId;

            
        }
    }
}
