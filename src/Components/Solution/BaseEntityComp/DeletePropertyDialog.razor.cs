/*
 * Renders a remove button for one base-entity property together with a modal Syncfusion
 * confirmation dialog, and deletes the property once the user confirms. Clicking the button runs
 * OpenDeleteDialog, which shows the dialog and scans the solution's business entities for ones
 * that embed this base entity by name, recording in nullProperty the first copy of the property
 * found among them. The scan runs inside the click handler, so relatedBEList and nullProperty are
 * filled before the next render, where they choose the dialog's message, entity table and confirm
 * label. ConfirmDelete then strips that property from the related business entities, removes it
 * from the base entity, notifies the parent through PropertyListUpdated and hands the base entity
 * to the editor service.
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
using System.Threading.Tasks;


namespace Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp
{
    /// <summary>
    /// Markup is built by hand in BuildRenderTree, and the dialog's visibility lives in the private
    /// isVisible field, so the parent supplies only the base entity, the property, a callback and a
    /// CSS suffix for the icon.
    /// </summary>
    public class DeletePropertyDialog : PelvevanSolutionComponentBase
    {
        #region Inject Property

        [Inject]
        IBusinessEntityEditService businessEES { get; set; } = null;

        [Inject]
        IEditorService editorService { get; set; } = null;

        [Inject]
        IPelvevanJsHandler jsHandler { get; set; } = null;

        #endregion

        #region Parameter Property

        [Parameter]
        public Pelvevan.Models.EditModel.BaseEntityEditModel BaseEntity { get; set; }

        [Parameter]
        public Pelvevan.Models.EditModel.Property Property { get; set; }

        [Parameter]
        public EventCallback PropertyListUpdated { get; set; }

        [Parameter]
        public string CssString { get; set; }

        #endregion


        #region Field

        /// <summary>
        /// Business entities whose base-entity list holds an entry named like BaseEntity, compared
        /// case-insensitively; rebuilt on each dialog open and read by both the dialog content and
        /// ConfirmDelete.
        /// </summary>
        private List<BusinessEntityEditModel> relatedBEList = new List<BusinessEntityEditModel>();

        /// <summary>
        /// Bound to the SfDialog Visible attribute; set true on open and false by Cancel, by a
        /// confirmed delete and by the dialog's OnClose event.
        /// </summary>
        private bool isVisible = false;
        private bool deletePropertyDisabled = false;

        /// <summary>
        /// First property among the related entities' copies of BaseEntity whose
        /// BaseEntityPropertyName equals Property's exactly (case-sensitive); null means no related
        /// copy carries the property, which selects the plain confirmation text and skips the
        /// cascade in ConfirmDelete.
        /// </summary>
        private Property nullProperty;

        #endregion


        #region Overrides

        /// <summary>
        /// System-level properties get a disabled button instead of the remove button. The flag is
        /// recomputed here on every parameter update.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            deletePropertyDisabled = Property.Level == "System";
        }

        /// <summary>
        /// The two button branches use different sequence numbers (0–6 and 7–14), so the renderer
        /// treats them as different elements when deletePropertyDisabled flips between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            //Remove button
            if (deletePropertyDisabled)
            {
                builder.OpenElement(0, "button");
                builder.AddAttribute(1, "class", "btn disabled-button");
                // The tooltip names the base entity, e.g. property "Id" on base entity "Audit"
                // gives "Id is not removeable because it is Audit Property".
                builder.AddAttribute(2, "title", Property.BaseEntityPropertyName + " is not removeable because it is " + BaseEntity.Name + " Property");
                builder.AddAttribute(3, "type", "button");
                // Stops the click from bubbling to enclosing elements; this disabled button has no
                // click handler of its own.
                builder.AddEventStopPropagationAttribute(4, "onclick", true);
                builder.OpenElement(5, "i");
                builder.AddAttribute(6, "class", "fas fa-times  " + CssString);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(7, "button");
                builder.AddAttribute(8, "class", "btn");
                builder.AddAttribute(9, "title", "Remove property");
                builder.AddAttribute(10, "type", "button");
                // A click runs OpenDeleteDialog, and the next line also stops propagation so the
                // same click does not reach a parent element's onclick.
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDeleteDialog));
                builder.AddEventStopPropagationAttribute(12, "onclick", true);
                builder.OpenElement(13, "i");
                builder.AddAttribute(14, "class", "fas fa-times " + CssString);
                builder.CloseElement();
                builder.CloseElement();
            }

            //Dialog
            builder.OpenComponent<SfDialog>(15);
            builder.AddAttribute(16, "IsModal", true);
            builder.AddAttribute(17, "Width", "200px");
            builder.AddAttribute(18, "ShowCloseIcon", true);
            builder.AddAttribute(19, "CloseOnEscape", true);
            // The dialog is emitted on every render even while hidden; isVisible alone decides
            // whether it shows.
            builder.AddAttribute(20, "Visible", isVisible);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(22);
                dialogBuilder.AddAttribute(23, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(24, "div");
                    headerBuilder.AddAttribute(25, "id", "template");
                    headerBuilder.AddAttribute(26, "class", "e-icon-settings");
                    headerBuilder.AddContent(27, "Delete ");
                    headerBuilder.AddContent(28, Property.BaseEntityPropertyName);
                    headerBuilder.CloseElement();
                }));
                dialogBuilder.AddAttribute(29, "Content", (RenderFragment)(contentBuilder =>
                {
                    // With no related business entities, neither message nor table appears and the
                    // dialog shows only the Cancel and confirm buttons.
                    if (relatedBEList != null && relatedBEList.Count() > 0)
                    {
                        contentBuilder.OpenElement(30, "div");
                        if (nullProperty is null)
                        {
                            // Upper-cases the first character for display, e.g. "price" becomes
                            // "Price"; a null or empty name becomes an empty string.
                            var propertyName = string.IsNullOrEmpty(Property.BaseEntityPropertyName)
                                ? ""
                                : char.ToUpper(Property.BaseEntityPropertyName[0]) + Property.BaseEntityPropertyName.Substring(1);

                            contentBuilder.OpenElement(31, "small");
                            contentBuilder.AddMarkupContent(32, "\n                            Do you confirm to remove ");
                            contentBuilder.OpenElement(33, "strong");
                            contentBuilder.AddMarkupContent(34, "“");
                            contentBuilder.AddContent(35, propertyName);
                            contentBuilder.AddMarkupContent(36, "“");
                            contentBuilder.CloseElement();
                            contentBuilder.AddMarkupContent(37, " property?\n                        ");
                            contentBuilder.CloseElement();
                        }
                        else
                        {
                            // Same capitalization as above; this branch is reached only when a
                            // related entity's copy of the base entity holds a property with this
                            // exact name.
                            var propertyName = char.ToUpper(Property.BaseEntityPropertyName[0]) + Property.BaseEntityPropertyName.Substring(1);

                            contentBuilder.OpenElement(38, "small");
                            contentBuilder.AddMarkupContent(39, "\n                            By Deleting ");
                            contentBuilder.OpenElement(40, "strong");
                            contentBuilder.AddMarkupContent(41, "“");
                            contentBuilder.AddContent(42, propertyName);
                            contentBuilder.AddMarkupContent(43, "“");
                            contentBuilder.CloseElement();
                            contentBuilder.AddMarkupContent(44, ", Its reference in listed BusinessEntities will be removed.\n                        ");
                            contentBuilder.CloseElement();
                        }
                        contentBuilder.CloseElement();

                        //Related BusinessEntities
                        if (nullProperty is not null)
                        {
                            // Lists every related business entity by name, meaning all entities
                            // that embed the base entity, not only those whose copy holds the
                            // property.
                            contentBuilder.OpenElement(45, "table");
                            contentBuilder.AddAttribute(46, "class", "table table-sm");
                            contentBuilder.OpenElement(47, "tbody");
                            foreach (var be in relatedBEList)
                            {
                                contentBuilder.OpenElement(48, "tr");
                                contentBuilder.OpenElement(49, "td");
                                contentBuilder.AddContent(50, be.Name);
                                contentBuilder.CloseElement();
                                contentBuilder.CloseElement();
                            }
                            contentBuilder.CloseElement();
                            contentBuilder.CloseElement();
                        }
                    }

                    //Buttons
                    contentBuilder.OpenElement(51, "div");
                    contentBuilder.AddAttribute(52, "class", "d-flex justify-content-end");
                    contentBuilder.OpenElement(53, "button");
                    contentBuilder.AddAttribute(54, "type", "button");
                    contentBuilder.AddAttribute(55, "class", "btn");
                    // Cancel only hides the dialog; relatedBEList and nullProperty keep their
                    // values until the next OpenDeleteDialog clears them.
                    contentBuilder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { isVisible = false; }));
                    contentBuilder.AddMarkupContent(57, "\n                    Cancel\n                ");
                    contentBuilder.CloseElement();
                    contentBuilder.AddMarkupContent(58, "\n                ");
                    contentBuilder.OpenElement(59, "button");
                    contentBuilder.AddAttribute(60, "type", "button");
                    contentBuilder.AddAttribute(61, "class", "ml-2 btn btn-danger");
                    contentBuilder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmDelete));
                    // The label becomes a stronger warning when the property also exists in a
                    // related business entity.
                    contentBuilder.AddContent(63, nullProperty is null ? "Confrim" : "Delete anyway!");
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(64, "\n    ");
                dialogBuilder.OpenComponent<DialogEvents>(65);
                // Keeps isVisible in step when the dialog closes through its close icon or the
                // Escape key, so the field matches what is on screen.
                dialogBuilder.AddAttribute(66, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => { isVisible = false; }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Resets the state, then rebuilds relatedBEList and nullProperty in a single pass over the
        /// service's list. Base entities are matched by lower-casing both names, e.g. "Customer"
        /// matches "customer".
        /// </summary>
        private async Task OpenDeleteDialog()
        {
            //inital 
            isVisible = true;
            relatedBEList.Clear();
            nullProperty = null;

            //Get List
            var businessEntities = businessEES.GetList(Solution);

            // A null list from the service leaves relatedBEList empty, so the dialog shows only
            // its buttons.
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
                            // ??= keeps the first hit: if entity A's copy lacks the property and
                            // entity B's has it, nullProperty comes from B, and the right side is
                            // not evaluated again for later entities.
                            nullProperty ??= baseModeltarget.Property.FirstOrDefault(x => x.BaseEntityPropertyName == Property.BaseEntityPropertyName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a related copy was found, removes the same-named property from the matching
        /// base-entity entry of each related business entity. Then it removes Property from
        /// BaseEntity, fires PropertyListUpdated, passes Solution and BaseEntity to
        /// editorService.ApplyChange and hides the dialog.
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
                        // Re-finds the entry by the same lower-cased name comparison as
                        // OpenDeleteDialog, because relatedBEList holds whole business entities
                        // rather than their entries.
                        var baseModeltarget = be.BaseEntity.FirstOrDefault(x => x.Name.ToLower() == BaseEntity.Name.ToLower());
                        if (baseModeltarget is not null)
                        {
                            // Exact, case-sensitive name match, the same test that set
                            // nullProperty; only the first matching property in each entry is
                            // removed.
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

            //Call Function
            PropertyListUpdated.InvokeAsync();

            //Apply Change
            editorService.ApplyChange(Solution, BaseEntity);

            //Close dialog
            isVisible = false;
        }

        #endregion
    }
}
