/*
 * Code-behind for a modal that attaches an extended method (type Method, Export or Print) to a
 * business controller. When parameters arrive it looks up the business entity named by the
 * controller, both in the cascaded BeList and in the business entity service. The entity in BeList
 * supplies the selectable method names; the one from the service is the instance that later
 * receives new methods. The dropdown handlers build ExtendedMethod.Method from the chosen name and
 * type. AddMethod either sets a validation message or appends the method to the controller and
 * closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel.Controller;
using Syncfusion.Blazor;
using Syncfusion.Blazor.DropDowns;
using Pelvevan.Services.EditorServices;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.MethodTab.Modals;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.ExtendedMethodsComponents
{
    public partial class ExtendedMethodModalComponent : PelvevanSolutionComponentBase
    {
        [Inject]
        IEditorAppState appState { get; set; } = null;
        [Inject]
        IEditorService editorService { get; set; } = null;
        [Inject]
        IBusinessEntityEditService beService { get; set; } = null;
        [Inject]
        IPelvevanJsHandler jsHandler { get; set; } = null;
        [CascadingParameter(Name = "BeList")]
        public List<BusinessEntityEditModel> BeList { get; set; }

        /// <summary>
        /// the business controller that this extended method is going to belong to
        /// </summary>
        [Parameter]
        public BusinessControllerEditModel SBC { get; set; }

        /// <summary>
        /// extended method to manipulate
        /// </summary>
        [Parameter]
        public ExtendedMethod ExtendedMethod { get; set; }

        /// <summary>
        /// Passing data back to parent when extended method has been added
        /// </summary>
        [Parameter]
        public EventCallback<ExtendedMethod> OnAdd { get; set; }

        /// <summary>
        /// Passing back deleted item to parent
        /// </summary>
        [Parameter]
        public EventCallback<ExtendedMethod> OnDelete { get; set; }

        /// <summary>
        /// Set to true by ShowModal and back to false by OnModalClose or a successful AddMethod.
        /// </summary>
        public bool IsVisible { get; set; } = false;
        /// <summary>
        /// The type to be added (export, print, method)
        /// </summary>
        public string MethodType { get; set; } = "";
        /// <summary>
        /// Method name
        /// </summary>
        public string MethodName { get; set; } = "";

        /// <summary>
        /// Holds the message set by UpdateValidation and AddMethod; an empty string means there is
        /// no error.
        /// </summary>
        private string validationError = "";
        /// <summary>
        /// The editable entity taken from beService, to which MethodAddedToBe adds methods; it
        /// stays unset until OnParametersSet finds a matching entity in BeList.
        /// </summary>
        private BusinessEntityEditModel relatedBSE;

        public List<PelvevanComboBoxModel> MethodTypes = new List<PelvevanComboBoxModel>()
        {
            new PelvevanComboBoxModel("Method", "Method"),
            new PelvevanComboBoxModel("Export","Export"),
            new PelvevanComboBoxModel("Print","Print")
        };

        /// <summary>
        /// Names of the methods on the related entity, rebuilt on every parameter set.
        /// </summary>
        public List<string> MethodNames = new List<string>();

        protected override void OnInitialized()
        {
            // A new ExtendedMethod is created only when the parent passes none; the controller's
            // collections are created so that later Any and Add calls find a list.
            if (ExtendedMethod == null && SBC != null)
            {
                SBC.ExtendedMethods ??= new ExtendedMethods();
                SBC.ExtendedMethods.ExtendedMethod ??= new();
                ExtendedMethod = new();
            }
        }

        protected override void OnParametersSet()
        {
            // Clearing first means stale names are dropped when no matching entity or method list
            // is found.
            MethodNames.Clear();

            if (BeList != null && SBC != null)
            {
                // This local shadows the relatedBSE field and serves only to read method names
                // from the cascaded list.
                var relatedBSE = BeList.FirstOrDefault(x => x.Name == SBC.PelvevanBusinessEntities.PelvevanBusinessEntity.Name);

                if (relatedBSE != null)
                {
                    if (relatedBSE.Methods != null)
                    {
                        MethodNames = relatedBSE.Methods.Method.Select(x => x.Name).ToList();
                    }

                    // The field is set from the service's list, not from BeList, so
                    // MethodAddedToBe changes the instance that ApplyChange receives.
                    this.relatedBSE = beService.GetList(Solution).FirstOrDefault(x => x.Name == SBC.PelvevanBusinessEntities.PelvevanBusinessEntity.Name);
                    StateHasChanged();
                }
            }
        }

        private void OnModalClose()
        {
            IsVisible = false;
        }

        private void UpdateValidation(string val)
        {
            // Names are compared ignoring case and spaces, so "Get Data" counts as a duplicate of
            // "getdata". This check runs before the empty check, so an empty value reports a
            // duplicate only if an existing name reduces to "".
            if (SBC.ExtendedMethods.ExtendedMethod.Any(x => x.Name.ToLower().Replace(" ", "") == val.ToLower().Replace(" ", "")))
            {
                validationError = "Duplicate name!";
            }

            else if (string.IsNullOrEmpty(val))
            {
                validationError = "Name field is required";
            }

            else
            {
                validationError = "";
            }
        }
        /// <summary>
        /// Adding ExtendedMethod to BusinessController and closing the modal
        /// </summary>
        private void AddMethod()
        {
            SBC.ExtendedMethods ??= new();
            SBC.ExtendedMethods.ExtendedMethod ??= new();
            // Each added method starts with fresh success and failure navigation URLs, which
            // replace any earlier values.
            ExtendedMethod.FailureUrl = new NewNavigationUrl();
            ExtendedMethod.SuccessUrl = new NewNavigationUrl();

            // The same case- and space-insensitive rule as in UpdateValidation; on failure the
            // modal stays open and shows the message.
            if (string.IsNullOrEmpty(ExtendedMethod.Name) || SBC.ExtendedMethods.ExtendedMethod.Any(x => x.Name.ToLower().Replace(" ", "") == ExtendedMethod.Name.ToLower().Replace(" ", "")))
            {
                if (!string.IsNullOrEmpty(ExtendedMethod.Name) && SBC.ExtendedMethods.ExtendedMethod.Any(x => x.Name.ToLower().Replace(" ", "") == ExtendedMethod.Name.ToLower().Replace(" ", "")))
                {
                    validationError = "Duplicate name!";
                }

                // An empty name cannot also be a duplicate, because the duplicate branch requires
                // a non-empty name, so only one of the two messages is set.
                if (string.IsNullOrEmpty(ExtendedMethod.Name))
                {
                    validationError = "Name field is required";
                }
            }

            else
            {
                // The instance itself is added to the list, and ClearMethodParams then drops this
                // component's reference so later edits in the modal cannot change the stored
                // method.
                SBC.ExtendedMethods.ExtendedMethod.Add(ExtendedMethod);
                ClearMethodParams();
                // Tells other listeners through app state that the controller's methods changed.
                appState.InvokeSBCMethodUpdated();
                IsVisible = false;
                InvokeAsync(StateHasChanged);
            }
        }

        public void ShowModal()
        {
            // After a successful add ExtendedMethod is null, so a fresh one is created before the
            // modal opens again.
            ExtendedMethod ??= new ExtendedMethod();
            IsVisible = true;
        }

        /// <summary>
        /// SetMethod for ExtendedMethod.Method and ExtendedMethod.Name
        /// </summary>
        private void SetMethod(ChangeEventArgs<string, string> args)
        {
            // The name is copied even when no type has been chosen yet; Method is built only once
            // both are set, with the controller's entity name as Origin.
            ExtendedMethod.Name = MethodName;
            if (!string.IsNullOrEmpty(MethodName) && !string.IsNullOrEmpty(MethodType))
            {
                ExtendedMethod.Method = new Pelvevan.Models.EditModel.Controller.Method()
                {
                    Name = MethodName,
                    Type = MethodType,
                    Origin = SBC.PelvevanBusinessEntities.PelvevanBusinessEntity.Name
                };
            }
        }
        /// <summary>
        /// SetMethod for ExtendedMethod.Method
        /// </summary>
        private void SetMethodOnTypeChange(ChangeEventArgs<string, PelvevanComboBoxModel> args)
        {
            // Changing the type rebuilds Method but leaves ExtendedMethod.Name as it is.
            if (!string.IsNullOrEmpty(MethodName) && !string.IsNullOrEmpty(MethodType))
            {
                ExtendedMethod.Method = new Pelvevan.Models.EditModel.Controller.Method()
                {
                    Name = MethodName,
                    Type = MethodType,
                    Origin = SBC.PelvevanBusinessEntities.PelvevanBusinessEntity.Name
                };
            }
        }

        private void MethodAddedToBe(Pelvevan.Models.EditModel.BusinessEntity.Method method)
        {
            // Creates the method collections if they are absent so the Add below has a list to
            // append to.
            relatedBSE.Methods ??= new Methods();
            relatedBSE.Methods.Method ??= new();

            relatedBSE.Methods.Method.Add(method);
            // Pushes the changed entity into the solution, marks the solution as pending, then
            // shows a notification and raises the entity-method update.
            editorService.ApplyChange(Solution, relatedBSE);
            appState.AddPendingSolution(Solution);
            appState.InvokeSuccessNotification("Property Changes applied!");
            appState.InvokeBSEMethodUpdated();
        }
        /// <summary>
        /// Clear fields
        /// </summary>
        private void ClearMethodParams()
        {
            // Nulling the reference leaves ShowModal to create a new instance the next time the
            // modal opens.
            ExtendedMethod = null;
            MethodType = "";
            MethodName = "";
        }
    }
}
