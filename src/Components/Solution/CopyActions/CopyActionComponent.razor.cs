/*
 * Edits one copy action in a form. When parameters arrive, it wraps CopyAction in an EditContext,
 * hooks validation and field-change handlers to it, and picks the business entity named by the
 * action's Source. On submit, Validate triggers UpdateMessageStore, which checks the name, source,
 * target, transformations and constraints against the cascaded CopyActions list. A valid action
 * goes to OnCopyActionUpsert, and on business-entity URLs the app URI is pointed at it.
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.ViewModels;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.SplitButtons;


namespace Pelvevan.Blazor.Editor.Components.Solution.CopyActions
{
    public partial class CopyActionComponent
    {
        [Inject]
        private NavigationManager navManager { get; set; } = null!;

        [Inject]
        private IAppUriUpdate uriUpdate { get; set; } = null!;

        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; } = null!;

        [Inject]
        private IEditorService ES { get; set; } = null!;
        [Inject]
        private ICopyActionEditService copeAES { get; set; } = null!;
        [Inject]
        private ISolutionService SolutionService { get; set; } = null!;
        /// <summary>
        /// Child transformation component whose entity list UpdateTransformationComp refreshes; it
        /// must be assigned before that method runs.
        /// </summary>
        TransformationComponent transformationComp;
        [CascadingParameter(Name = "CopyActions")]
        public List<CopyActionEditModel> CopyActions { get; set; } = null!;
        [CascadingParameter(Name = "BeList")]
        public List<BusinessEntityEditModel> BeList { get; set; } = null!;
        [Parameter]
        public CopyActionEditModel? CopyAction { get; set; } = null!;
        [Parameter]
        public EventCallback<CopyActionEditModel> OnCopyActionUpsert { get; set; }
        [Parameter]
        public EventCallback OnDiscard { get; set; }

        public BusinessEntityEditModel? SelectedBse { get; set; }

        /// <summary>
        /// Static, so every instance shares one list of two label/value choices, "single" and
        /// "list"; OnInitialized builds it only while it is still null.
        /// </summary>
        private static List<PelvevanComboBoxModel> sourceTypeList = null!;

        private EditContext editContext = null!;
        private ValidationMessageStore messageStore = null!;
        private bool copyActionNotAvailable = false;
        protected override void OnInitialized()
        {
            sourceTypeList ??= new()
            {
                new PelvevanComboBoxModel("Copy from a Single BusinessEntity", "single"),
                new PelvevanComboBoxModel("Copy from a list", "list")
            };
        }
        protected override void OnParametersSet()
        {
            if (CopyAction is not null)
            {
                // A fresh EditContext is built on every parameter set that has a copy action, so
                // the handlers and message store are bound to the current model.
                editContext = new EditContext(CopyAction);
                editContext.OnValidationRequested += HandleValidationRequested;
                messageStore = new(editContext);
                editContext.OnFieldChanged += HandleFieldChanged;
                // Exact, case-sensitive name match; SelectedBse becomes null when no entity has
                // the Source's name.
                SelectedBse = BeList.FirstOrDefault(x => x.Name == CopyAction.Source);
            }

            var uris = navManager.Uri.Split("/");
            if (CopyAction is null && uris.Count() > 6)
            {
                copyActionNotAvailable = true;
            }
            else
            {
                copyActionNotAvailable = false;
            }
        }
        public void Discard()
        {
            OnDiscard.InvokeAsync();
        }

        public void Submit(EditContext context)
        {
            // Clearing first removes messages from the previous attempt; Validate then raises
            // OnValidationRequested, which refills the store, and returns false if any message was
            // added.
            messageStore?.Clear();
            
            if (context.Validate())
            {
                OnCopyActionUpsert.InvokeAsync(CopyAction);
                if (navManager.Uri.Contains("BusinessEntities"))
                {
                    var uris = navManager.Uri.Split("/");
                    string entityName = uris[6];
                    var info = new UriInfo(
                    false,
                    false,
                    UriInfo.UriEntityType.BusinessEntities,
                    entityName,
                    new List<string>() { "CopyAction", CopyAction.Name }
                    );
                    uriUpdate.InvokeBSEUriUpdate(info);
                }
            }
        }
        public void UpdateTransformationComp()
        {
            // The refresh runs on a thread-pool task that is not awaited, so this method returns
            // before the entity list is updated.
            Task.Run(async () =>
            {
                await transformationComp.UpdateBEList();
            });
        }
        private void HandleValidationRequested(object? sender, ValidationRequestedEventArgs args)
        { UpdateMessageStore(); }
        private void UpdateMessageStore()
        {
            if (string.IsNullOrWhiteSpace(CopyAction!.Name))
            {
                messageStore?.Add(() => CopyAction.Name, "Name is required!");
            }
            // Another action with the same name but a different Id counts as a duplicate; the Id
            // check skips the action's own entry in the list.
            if (CopyActions.Any(x => x.Name == CopyAction.Name && x.Id != CopyAction.Id))
            {
                messageStore?.Add(() => CopyAction.Name, "Copy action name already exists!");
            }
            if (string.IsNullOrWhiteSpace(CopyAction.Source))
            {
                messageStore?.Add(() => CopyAction.Source, "Source is required!");
            }
            if (string.IsNullOrWhiteSpace(CopyAction.Target))
            {
                messageStore?.Add(() => CopyAction.Target, "Target is required!");
            }
            // Each transformation needs both a source and a target property; an empty collection
            // adds no messages.
            foreach (var trans in CopyAction.Transformations.Transformation)
            {
                if (string.IsNullOrWhiteSpace(trans.PropertyName))
                {
                    messageStore?.Add(() => trans.PropertyName, "Field cannot be empty!");
                }
                if (string.IsNullOrWhiteSpace(trans.TargetProperty))
                {
                    messageStore?.Add(() => trans.TargetProperty, "Field cannot be empty!");
                }
            }
            //Visible Constraints
            foreach (var con in CopyAction.VisibleConstraints.Constraint)
            {
                if (string.IsNullOrWhiteSpace(con.PropertyName))
                {
                    messageStore?.Add(() => con.PropertyName, "Field cannot be empty!");
                }
            }
            //Enable Constraints
            foreach (var con in CopyAction.EnableConstraints.Constraint)
            {
                if (string.IsNullOrWhiteSpace(con.PropertyName))
                {
                    messageStore?.Add(() => con.PropertyName, "Field cannot be empty!");
                }
            }
        }

        public void Dispose()
        {
            // editContext stays unset until a copy action has been passed in, hence the null check
            // before unsubscribing.
            if (editContext != null)
            {
                editContext.OnValidationRequested -= HandleValidationRequested;
            }
        }

        private void HandleFieldChanged(object? s, FieldChangedEventArgs e)
        {
            // Only the changed field's messages are removed, so errors on other fields stay until
            // the next submit.
            messageStore?.Clear(e.FieldIdentifier);
            switch (e.FieldIdentifier.FieldName)
            {
                case "UiName":
                    break;
                default:
                    break;
            }
        }
    }
}
