/*
 * Renders a modal Syncfusion dialog that confirms deleting one base-entity property, with its
 * visibility controlled by the parent through IsVisible and OnDialogClose. On every parameter
 * update, OnParametersSet scans the solution's business entities for ones that embed this base
 * entity by case-insensitive name, and records in nullProperty the first copy of the property
 * found among them. BuildRenderTree reads relatedBEList and nullProperty to choose the message,
 * the entity table and the confirm label. ConfirmDelete removes the property from those related
 * entities when a copy was found, then from the base entity, raises PropertyListUpdated, applies
 * the change through the editor service and closes through CloseDialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Popups;
using System.Collections.Generic;
using System.Linq;


namespace Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp
{
    /// <summary>
    /// Renders only the dialog, with no trigger button: a parent opens it by passing IsVisible true
    /// and learns of its closing through OnDialogClose.
    /// </summary>
    public class PropertyContextDeleteDialog : PelvevanSolutionComponentBase
    {
        #region Inject 

        [Inject]
        IBusinessEntityEditService businessEES { get; set; } = null;

        [Inject]
        IEditorService editorService { get; set; } = null;

        [Inject]
        IPelvevanJsHandler jsHandler { get; set; } = null;

        #endregion

        #region Parameter 

        /// <summary>
        /// Fed straight to SfDialog Visible. CloseDialog lowers it locally, but the parent's value
        /// replaces it whenever the parent renders again, so the parent has to reset its own flag
        /// in OnDialogClose for the dialog to stay shut.
        /// </summary>
        [Parameter]
        public bool IsVisible { get; set; }

        [Parameter]
        public Pelvevan.Models.EditModel.BaseEntityEditModel BaseEntity { get; set; }

        [Parameter]
        public Pelvevan.Models.EditModel.Property Property { get; set; }

        [Parameter]
        public EventCallback PropertyListUpdated { get; set; }

        /// <summary>
        /// Raised on Cancel, on the dialog's own close event and after a confirmed delete, all
        /// through CloseDialog.
        /// </summary>
        [Parameter]
        public EventCallback OnDialogClose { get; set; }

        #endregion

        #region Field

        /// <summary>
        /// Business entities that embed BaseEntity by case-insensitive name; rebuilt in
        /// OnParametersSet and read by the render and by ConfirmDelete.
        /// </summary>
        private List<BusinessEntityEditModel> relatedBEList = new List<BusinessEntityEditModel>();

        /// <summary>
        /// First related copy of the property, found by exact BaseEntityPropertyName; null selects
        /// the plain confirmation text and skips the cascade removal.
        /// </summary>
        private Property nullProperty;

        #endregion

        #region Overrides

        /// <summary>
        /// Runs on every parameter update, including while the dialog is hidden, so the scan
        /// reflects the solution as of the parent's latest render rather than the moment the dialog
        /// opened.
        /// </summary>
        protected override void OnParametersSet()
        {
            //Inital
            relatedBEList.Clear();
            // Clearing first stops results from an earlier scan from surviving when the entities
            // no longer embed the base entity.
            nullProperty = null;

            //Get List
            var businessEntities = businessEES.GetList(Solution);

            // A null list from the service leaves relatedBEList empty, so only the buttons render.
            if (businessEntities != null)
            {
                foreach (var be in businessEntities)
                {
                    //Check is BaseEntityName is used in businessEntity's BaseEntityList
                    if (be.BaseEntity.Any(x => x.Name.ToLower() == BaseEntity.Name.ToLower()))
                    {
                        //Add to Queue List
                        relatedBEList.Add(be);

                        //Check is BaseProperty is used in businessEntity's BaseEntity
                        var baseModeltarget = be.BaseEntity.FirstOrDefault(x => x.Name.ToLower() == BaseEntity.Name.ToLower());
                        if (baseModeltarget is not null)
                        {
                            // ??= keeps the first copy found: if the first related entity's copy
                            // lacks the property and the second's has it, the second's copy is
                            // kept and the right side is not evaluated again.
                            nullProperty ??= baseModeltarget.Property.FirstOrDefault(x => x.BaseEntityPropertyName == Property.BaseEntityPropertyName);
                        }
                    }
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            //Dialog
            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "IsModal", true);
            builder.AddAttribute(2, "Width", "200px");
            builder.AddAttribute(3, "ShowCloseIcon", true);
            builder.AddAttribute(4, "CloseOnEscape", true);
            // The dialog is emitted on every render; the IsVisible parameter alone toggles whether
            // it shows.
            builder.AddAttribute(5, "Visible", IsVisible);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(7);
                dialogBuilder.AddAttribute(8, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(9, "div");
                    headerBuilder.AddAttribute(10, "id", "template");
                    headerBuilder.AddAttribute(11, "class", "e-icon-settings");
                    headerBuilder.AddContent(12, "Delete ");
                    headerBuilder.AddContent(13, Property.BaseEntityPropertyName);
                    headerBuilder.CloseElement();
                }));
                dialogBuilder.AddAttribute(14, "Content", (RenderFragment)(contentBuilder =>
                {
                    // With no related entities, neither message nor table appears, only the two
                    // buttons.
                    if (relatedBEList != null && relatedBEList.Count() > 0)
                    {
                        contentBuilder.OpenElement(15, "div");
                        if (nullProperty is null)
                        {
                            // Display name with its first character upper-cased, e.g. "price"
                            // becomes "Price"; a null or empty name yields an empty string.
                            var propertyName = string.IsNullOrEmpty(Property.BaseEntityPropertyName)
                                ? ""
                                : char.ToUpper(Property.BaseEntityPropertyName[0]) + Property.BaseEntityPropertyName.Substring(1);

                            contentBuilder.OpenElement(16, "small");
                            contentBuilder.AddMarkupContent(17, "\n                            Do you confirm to remove ");
                            contentBuilder.OpenElement(18, "strong");
                            contentBuilder.AddMarkupContent(19, "“");
                            contentBuilder.AddContent(20, propertyName);
                            contentBuilder.AddMarkupContent(21, "“");
                            contentBuilder.CloseElement();
                            contentBuilder.AddMarkupContent(22, " property?\n                        ");
                            contentBuilder.CloseElement();
                        }
                        else
                        {
                            var propertyName = char.ToUpper(Property.BaseEntityPropertyName[0]) + Property.BaseEntityPropertyName.Substring(1);

                            contentBuilder.OpenElement(23, "small");
                            contentBuilder.AddMarkupContent(24, "\n                            By Deleting ");
                            contentBuilder.OpenElement(25, "strong");
                            contentBuilder.AddMarkupContent(26, "“");
                            contentBuilder.AddContent(27, propertyName);
                            contentBuilder.AddMarkupContent(28, "“");
                            contentBuilder.CloseElement();
                            contentBuilder.AddMarkupContent(29, ", Its reference in listed BusinessEntities will be removed.\n                        ");
                            contentBuilder.CloseElement();
                        }
                        contentBuilder.CloseElement();

                        //Related BusinessEntities
                        if (nullProperty is not null)
                        {
                            // The table lists all related entities, including those whose copy of
                            // the base entity lacks the property.
                            contentBuilder.OpenElement(30, "table");
                            contentBuilder.AddAttribute(31, "class", "table table-sm");
                            contentBuilder.OpenElement(32, "tbody");
                            foreach (var be in relatedBEList)
                            {
                                contentBuilder.OpenElement(33, "tr");
                                contentBuilder.OpenElement(34, "td");
                                contentBuilder.AddContent(35, be.Name);
                                contentBuilder.CloseElement();
                                contentBuilder.CloseElement();
                            }
                            contentBuilder.CloseElement();
                            contentBuilder.CloseElement();
                        }
                    }

                    //Buttons
                    contentBuilder.OpenElement(36, "div");
                    contentBuilder.AddAttribute(37, "class", "d-flex justify-content-end");
                    contentBuilder.OpenElement(38, "button");
                    contentBuilder.AddAttribute(39, "type", "button");
                    contentBuilder.AddAttribute(40, "class", "btn");
                    // Cancel goes through CloseDialog so the parent is told as well.
                    contentBuilder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
                    contentBuilder.AddMarkupContent(42, "\n                    Cancel\n                ");
                    contentBuilder.CloseElement();
                    contentBuilder.AddMarkupContent(43, "\n                ");
                    contentBuilder.OpenElement(44, "button");
                    contentBuilder.AddAttribute(45, "type", "button");
                    contentBuilder.AddAttribute(46, "class", "ml-2 btn btn-danger");
                    contentBuilder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmDelete));
                    // The label becomes a stronger warning when a related copy of the property
                    // exists.
                    contentBuilder.AddContent(48, nullProperty is null ? "Confrim" : "Delete anyway!");
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(49, "\n    ");
                dialogBuilder.OpenComponent<DialogEvents>(50);
                // Closing through the icon or the Escape key also goes through CloseDialog,
                // keeping the parent's flag in step.
                dialogBuilder.AddAttribute(51, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, CloseDialog));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// The cascade runs only when nullProperty was found: each related entity's matching
        /// base-entity entry loses its first property with the same exact name. Then Property is
        /// removed from BaseEntity, PropertyListUpdated fires, the editor service applies the
        /// change and CloseDialog hides the dialog.
        /// </summary>
        private void ConfirmDelete()
        {
            //Clear Typo Object
            if (nullProperty is not null)
            {
                //Clear Typo Object in BE related
                if (relatedBEList != null && relatedBEList.Count() > 0)
                {
                    foreach (var be in relatedBEList)
                    {
                        // Entries are re-found by the same lower-cased name comparison used in
                        // OnParametersSet.
                        var baseModeltarget = be.BaseEntity.FirstOrDefault(x => x.Name.ToLower() == BaseEntity.Name.ToLower());
                        if (baseModeltarget is not null)
                        {
                            var typoProperty = baseModeltarget.Property.FirstOrDefault(x => x.BaseEntityPropertyName == Property.BaseEntityPropertyName);
                            if (typoProperty is not null)
                            {
                                baseModeltarget.Property.Remove(typoProperty);
                            }
                        }
                    }
                }
            }

            //Delete Original Object
            BaseEntity.Properties.Property.Remove(Property);

            //Callback
            PropertyListUpdated.InvokeAsync();

            //Apply Change
            editorService.ApplyChange(Solution, BaseEntity);

            //Close dialog
            CloseDialog();
        }

        /// <summary>
        /// Lowers the local flag for the immediate re-render and tells the parent through
        /// OnDialogClose; Cancel, the dialog's close event and ConfirmDelete all end here.
        /// </summary>
        private void CloseDialog()
        {
            IsVisible = false;
            OnDialogClose.InvokeAsync();
        }

        #endregion
    }
}
