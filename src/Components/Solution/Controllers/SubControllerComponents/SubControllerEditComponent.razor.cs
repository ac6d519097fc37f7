/*
 * Edits one sub-controller of a business controller inside a form and finds the business entities
 * behind both sides of its mappings. OnParametersSet builds a fresh EditContext and message store
 * around the SubController parameter. It looks up the parent controller's entity and, when a
 * target controller is named, that controller's entity too. SelectSubBE and SelectRelatedMapping
 * update this state from user choices. Submit validates, which fires HandleValidationRequested to
 * flag constraints that have a blank property name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using System;
using System.Linq;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.SubControllerComponents
{
    public partial class SubControllerEditComponent : PelvevanSolutionComponentBase
    {
        [Inject] IActionService actionService { get; set; } = null!;
        [Inject] IBusinessEntityEditService beEs { get; set; } = null!;
        [Inject] IPelvevanControllerEditService controllerES { get; set; } = null!;

        [Parameter] public SubController SubController { get; set; }


        [Parameter] public BusinessControllerEditModel SBC { get; set; }

        public BusinessEntityEditModel? SubControllerBusinessEntityEditModel { get; set; }
        public BusinessEntityEditModel? BusinessEntityEditModel { get; set; }


        protected override void OnParametersSet()
        {
            var bes = beEs.GetList(Solution);
            BusinessEntityEditModel = bes.FirstOrDefault(x => x.Name == SBC.PelvevanBusinessEntity.BusinessEntityName);


            var sc = SubController;
            // Makes sure a constraints model exists before the form binds to it and before the
            // validation handler reads it.
            sc.WhereConstraints ??= new ConstraintsEditModel();



            // A new context on every parameter set drops earlier field state, and the handler and
            // store below are attached to this new context.
            editContext = new EditContext(SubController);

            if (SubController.BusinessController is not null)
            {
                var cs = controllerES.GetControllersList(Solution);
                var subController = cs.FirstOrDefault(x => x.Name == SubController.BusinessController);
                // The lookup goes from controller name to controller, then to entity name, then to
                // entity; a missing controller leaves the entity null.
                SubControllerBusinessEntityEditModel = subController is null ? null : bes.FirstOrDefault(x => x.Name == subController.PelvevanBusinessEntity.BusinessEntityName);

            }

            editContext.OnValidationRequested += HandleValidationRequested;
            messageStore = new(editContext);

        }

        private EditContext? editContext;
        private ValidationMessageStore? messageStore;

        private void SelectSubBE(string bControllerName)
        {
            var cs = controllerES.GetControllersList(Solution);
            var subController = cs.FirstOrDefault(x => x.Name == bControllerName);
            var bes = beEs.GetList(Solution);
            SubControllerBusinessEntityEditModel = bes.FirstOrDefault(x => x.Name == subController.PelvevanBusinessEntity.BusinessEntityName);

        }

        private void SelectRelatedMapping(SubControllerMapping mapping, Pelvevan.Models.ViewModels.PelvevanComboBoxModel comboBoxModel)
        {

            if (comboBoxModel.AdditionalData.ContainsKey("BaseEntityName"))
            {
                var be_name = comboBoxModel.AdditionalData["BaseEntityName"].ToString();

                // Example: a combo item carrying BaseEntityName "Customer" and Value "Id" sets
                // SubControllerProperty to "Id" only when the sub-controller entity has a base
                // entity named Customer with that property. Otherwise the mapping is left as it
                // was.
                var base_Entity = SubControllerBusinessEntityEditModel.BaseEntities.FirstOrDefault(x => x.Name == be_name);

                if (base_Entity is not null)
                {
                    var db_prpoerty = base_Entity.Properties.Property.FirstOrDefault(x => x.BaseEntityPropertyName == comboBoxModel.Value);

                    if (db_prpoerty is not null)
                    {
                        mapping.SubControllerProperty = db_prpoerty.BaseEntityPropertyName;
                    }

                }
            }
        }

        public void Submit(EditContext context)
        {
            // Clearing first drops messages from an earlier submit, since Validate raises
            // OnValidationRequested and the handler only adds messages.
            messageStore?.Clear();

            if (context.Validate())
            {
            }


        }

        void HandleValidationRequested(object? sender, ValidationRequestedEventArgs args)
        {
            foreach (var con in SubController.WhereConstraints.Constraint)
            {
                if (String.IsNullOrWhiteSpace(con.PropertyName))
                {
                    messageStore?.Add(() => con.PropertyName, "Field cannot be empty!");
                }
            }

        }
    }


}
