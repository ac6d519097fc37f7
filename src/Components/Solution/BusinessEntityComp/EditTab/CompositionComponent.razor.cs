/*
 * Razor component code-behind for editing the base entities that make up the cascaded business
 * entity. OnParametersSet loads the solution's base entity models and decides whether to show the
 * security icon. SelectEntity or InitiateNewBaseEntity put a working copy in SBBE, which the
 * Select handlers change, and Save either appends that copy or copies its fields onto the entry
 * with the same name. Updates and deletes end in ApplyChange, which recomputes Composition, hands
 * the business entity to the editor service, marks the solution pending and clears the selection
 * state held in SBBE, selectedBaseEntityEditModel, Property and SyncedProperty.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Configuration;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;
using System.Collections.ObjectModel;
using Pelvevan.Blazor.Editor.Data;
using Label = Pelvevan.Models.EditModel.BusinessEntity.Label;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab
{
    public partial class CompositionComponent : PelvevanSolutionComponentBase
    {
        [Inject] private NavigationManager navManager { get; set; } = null!;
        [Inject] IPelvevanJsHandler jsHandler { get; set; } = null!;
        [Inject] IEditorService editorService { get; set; } = null!;
        [Inject] IBaseEntityEditService baseEntityEditService { get; set; } = null!;
        [Inject] IBusinessEntityEditService businessEntityEditService { get; set; } = null!;
        [Inject] IEditorAppState appState { get; set; } = null!;

        private List<BaseEntityEditModel> baseEntityEditModels = null!;
        private BaseEntityEditModel? selectedBaseEntityEditModel;

        private BaseEntity? SBBE { get; set; } = null!;
        private bool showAvailableProperties = false;
        private bool showSecurityIcon = false;

        [CascadingParameter(Name = "BusinessEntity")]
        public BusinessEntityEditModel? BSE { get; set; } = null!;

        public Pelvevan.Models.EditModel.Property? Property { get; set; }
        public string? SyncedProperty { get; set; }

        protected override void OnParametersSet()
        {
            // Reloaded on every parameter set, so the list follows the current Solution.
            baseEntityEditModels = baseEntityEditService.GetBaseEntityList(Solution);
            if (BSE is not null)
            {
                // Only Create, Retrieve and Delete are checked, and the flag is set here but never
                // reset to false.
                if (BSE.Security.Create == "Block" || BSE.Security.Retrieve == "Block" || BSE.Security.Delete == "Block")
                {
                    showSecurityIcon = true;
                }
            }
        }

        void SelectEntity(BaseEntity be)
        {
            // The clone lets dialog edits stay off the entry in BSE until Save copies fields back.
            SBBE = be.Clone();
            SBBE.AttachTracker(new ChangeTracker(), true);

            // Matched by name; when no model shares the name, Property and SyncedProperty are left
            // as they were.
            selectedBaseEntityEditModel = baseEntityEditModels.FirstOrDefault(x => x.Name == SBBE.Name);
            if (selectedBaseEntityEditModel is not null && SBBE.Behaviour == "Synched")
            {
                // Both lookups take the first property with a synch master, so the base property
                // name and master name come from the same property.
                var bePropertyName = SBBE.Property.FirstOrDefault(x => x.SynchMasterPropertyName is not null)?.BaseEntityPropertyName;
                var syncedPropertyName = SBBE.Property.FirstOrDefault(x => x.SynchMasterPropertyName is not null)?.SynchMasterPropertyName;
                if (!string.IsNullOrEmpty(bePropertyName))
                {
                    Property = selectedBaseEntityEditModel.Properties.Property.FirstOrDefault(p => p.BaseEntityPropertyName == bePropertyName);
                }
                if (!string.IsNullOrEmpty(syncedPropertyName) && BSE is not null)
                {
                    SyncedProperty = syncedPropertyName;
                }
            }
        }

        /// <summary>
        /// Deselect events are ignored and only the newly selected option writes to SBBE; the next
        /// two handlers follow the same rule.
        /// </summary>
        void SelectAddEditMode(bool isSelected, string addEditMode)
        {
            if (isSelected)
            {
                SBBE!.AddNewMode = addEditMode;
            }
        }

        void SelectDeleteMode(bool isSelected, string deleteMode)
        {
            if (isSelected)
            {
                SBBE!.DeleteMode = deleteMode;
            }
        }

        void SelectBehaviour(bool isSelected, string behaviour)
        {
            if (isSelected)
            {
                SBBE!.Behaviour = behaviour;
            }
        }

        private void Save()
        {
            // Whether a same-named entry already exists decides between adding and updating.
            var be = BSE!.BaseEntity.FirstOrDefault(x => x.Name == SBBE!.Name);
            if (be is null)
            {
                // A new synched entity is rebuilt from the selected model with one property;
                // selectedBaseEntityEditModel and Property must be set first, or the
                // null-forgiving dereferences throw.
                if (SBBE!.Behaviour == "Synched")
                {
                    SBBE.Name = selectedBaseEntityEditModel!.Name;
                    SBBE.Domain = selectedBaseEntityEditModel!.Domain.GetDomainType();
                    SBBE.Property = new ObservableCollection<Pelvevan.Models.EditModel.BusinessEntity.Property>();
                    SBBE.Property.Add(new Pelvevan.Models.EditModel.BusinessEntity.Property() { BaseEntityPropertyName = Property!.BaseEntityPropertyName, SynchMasterPropertyName = SyncedProperty, Label = new Label() { LabelText = SyncedProperty! } });
                }
                BSE.BaseEntity.Add(SBBE);
                // The add path does not call ApplyChange here; it opens the properties dialog, and
                // HandlePropDialogClose applies the change.
                showAvailableProperties = true;
            }
            else
            {
                be.Name = SBBE!.Name;
                be.CrudPosition = SBBE!.CrudPosition;
                be.AddNewMode = SBBE!.AddNewMode;
                be.Behaviour = SBBE!.Behaviour;
                be.DeleteMode = SBBE!.DeleteMode;

                if (Property is not null)
                {
                    // Example: a single property with master "A" and SyncedProperty "B" makes both
                    // checks true, so "A" is cleared before the new master is written below.
                    if (be!.Property.Any(x => x.SynchMasterPropertyName is not null) && be!.Property.Any(x => x.SynchMasterPropertyName != SyncedProperty))
                    {
                        be!.Property.First(x => x.SynchMasterPropertyName is not null).SynchMasterPropertyName = null;
                    }
                    // Found by base property name; when nothing matches, no property receives the
                    // new master.
                    var p = be.Property.FirstOrDefault(p => p.BaseEntityPropertyName == Property!.BaseEntityPropertyName);
                    if (p is not null)
                    {
                        p!.BaseEntityPropertyName = Property!.BaseEntityPropertyName;
                        p!.SynchMasterPropertyName = SyncedProperty;
                        p.Label.LabelText = SyncedProperty!;
                    }
                }

                SBBE = null;
                appState.InvokeBSEBaseEntityUpdated();
                ApplyChange();
            }
        }

        private void InitiateNewBaseEntity()
        {
            // Name is left unset; CrudPosition equals the current count, so with two entries the
            // new one gets position 2, after them.
            SBBE = new BaseEntity()
            {
                AddNewMode = "Create",
                Behaviour = "Synched",
                CrudPosition = BSE!.BaseEntity.Count,
                Version = ConfigurationMaintenance.EntityVersion(),
                Property = new ObservableCollection<Pelvevan.Models.EditModel.BusinessEntity.Property>()
            };
        }

        private async Task Delete(BaseEntity be)
        {
            // The entity is removed only when the confirm dialog returns true.
            var confirm = await jsHandler.Confirm("This change is irreversible, do you want to continue?");
            if (confirm)
            {
                BSE!.BaseEntity.Remove(be);
                appState.InvokeBSEBaseEntityUpdated();
                ApplyChange();
            }
        }

        private void ApplyChange()
        {
            // Example: two base entities give "SynchedEntity"; one or none give "SingleEntity".
            BSE!.Composition = BSE!.BaseEntity.Count > 1 ? "SynchedEntity" : "SingleEntity";
            editorService.ApplyChange(Solution!, BSE);
            appState.AddPendingSolution(Solution!);
            // Clearing afterwards makes the next selection start from empty state.
            ClearMemory();
        }

        private void HandlePropDialogClose(bool value)
        {
            // The dialog's value becomes the flag, and ApplyChange then pushes the entity that
            // Save appended.
            showAvailableProperties = value;
            ApplyChange();
        }

        private void HandleSBBEDialogClose()
        {
            ClearMemory();
        }

        private void ClearMemory()
        {
            selectedBaseEntityEditModel = null;
            SBBE = null!;
            Property = null;
            SyncedProperty = null;
        }

        private void NavigateToSecurity()
        {
            HandleSBBEDialogClose();
            // forceLoad true makes the browser load the security page fully instead of routing
            // inside the app.
            navManager.NavigateTo($"/Editor/{Solution!.Configuration.ID}/BusinessEntities/{BSE!.Name}/Security", true);
        }

        private List<Pelvevan.Models.EditModel.BusinessEntity.Property> GetDataSource()
        {
            // Returns the service's list as is, with no copy or filtering.
            var ds = businessEntityEditService.GetBaseEntity(BSE!);
            return ds;
        }
    }
}
