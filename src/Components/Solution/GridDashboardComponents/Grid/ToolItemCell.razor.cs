/*
 * Renders one toolbar cell for a single row or column track of the grid editor, positioned with
 * CSS grid lines derived from `Index`. The add button builds a new 1fr track that shares this
 * cell's order number and reports it at once through `OnGridUpdate` with the flag true. The edit
 * button opens a modal dialog on the existing template, and its Save reports that template with
 * the flag false. The delete button reports the template's order number through `OnGridDelete`.
 * The `popup` and `isEditMode` fields are shared by the click handlers, `Save` and the dialog
 * render methods: they decide whether the dialog shows, its title and button text, and which
 * template `Save` sends. The dialog body shows extra min and max size inputs depending on the
 * chosen size type.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General.UiEditor;
using Pelvevan.Models.Dashboard.Grid;
using Syncfusion.Blazor.Popups;
using System.Collections.Generic;
namespace Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.Grid
{
    public class  ToolItemCell : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// One-based position supplied by `ToolItems`, used directly as a CSS grid line number.
        /// </summary>
        [Parameter]
        public int Index { get; set; }  
        [Parameter]
        public IGridTemplateModel GridTemplateModel { get; set; }
        [Parameter]
        public bool IsRow { get; set; }

        /// <summary>
        /// Selects which branch `Save` takes and whether the dialog reads "Edit" or "Add".
        /// </summary>
        private bool isEditMode = false;
        /// <summary>
        /// Set by `AddPanel` or `EditPanel`; `Save` and `BuildDialogBody` then read it.
        /// </summary>
        public IGridTemplateModel NewGridTemplate { get; set; }
        [Parameter]
        public bool IsDeleteAble { get; set; }

       [Parameter]
        public EventCallback<KeyValuePair<IGridTemplateModel, bool>> OnGridUpdate { get; set; }

        [Parameter]
        public EventCallback<int> OnGridDelete { get; set; }
        /// <summary>
        /// Replaces missing sizing objects so the dialog's sizing inputs always receive an object
        /// to bind, even for templates created without one.
        /// </summary>
        protected override void OnParametersSet()
        {
            GridTemplateModel.Size ??= new Pelvevan.Models.Template.Sizing();
            GridTemplateModel.MaxSize ??= new Pelvevan.Models.Template.Sizing();
            GridTemplateModel.MinSize ??= new Pelvevan.Models.Template.Sizing();
        }
        /// <summary>
        /// The new template copies this cell's `OrderNumber` and is sent straight away, with no
        /// dialog. `Save` runs with `isEditMode` false, so the new template goes out with the flag
        /// true.
        /// </summary>
        private void AddPanel()
        {
            NewGridTemplate = new GridCellTemplateModel()
            {
                MaxSize = new Pelvevan.Models.Template.Sizing(),
                MinSize = new Pelvevan.Models.Template.Sizing(),
                Size = new Pelvevan.Models.Template.Sizing(),
                OrderNumber = GridTemplateModel.OrderNumber,
               
            };
            // New tracks default to "1fr", one fraction of the free space.
            NewGridTemplate.Size.Value = 1;
            NewGridTemplate.Size.Type = "fr";
            isEditMode = false;
            Save();
        }

        /// <summary>
        /// `NewGridTemplate` now refers to the same template as `GridTemplateModel`. The dialog's
        /// sizing inputs are therefore handed this cell's own `Sizing` objects, and `Save` reports
        /// that template unchanged in identity.
        /// </summary>
        private void EditPanel()
        {
            NewGridTemplate =  GridTemplateModel;
            isEditMode = true;
            popup = true;
        }

        private void DeletePanel()
        {
            // Identifies the track by its `OrderNumber`, not by its display `Index`.
            OnGridDelete.InvokeAsync(GridTemplateModel.OrderNumber);
        }

        /// <summary>
        /// Both branches close the dialog and reset the mode. The Boolean in the pair is false for
        /// an edited existing template and true for a newly created one.
        /// </summary>
        private void Save()
        {
            if (isEditMode)
            {
                popup = false;
                isEditMode = false;
              
                OnGridUpdate.InvokeAsync(new KeyValuePair<IGridTemplateModel, bool>(GridTemplateModel,false));
            }
            else
            {
                popup = false;
                isEditMode = false;
              
                OnGridUpdate.InvokeAsync(new KeyValuePair<IGridTemplateModel, bool>(NewGridTemplate,true));
            }
        }


        /// <summary>
        /// Bound two-way to the dialog's `Visible` parameter.
        /// </summary>
        private bool popup = false;
        /// <summary>
        /// Example: `Index` 3 in row mode gives "grid-column-start:3; grid-column-end:4;
        /// grid-row:1;". In column mode it gives "grid-row-start:3; grid-row-end:4;".
        /// </summary>
        private string getGridStyling()
        {
            if (IsRow)
            {
                return $"grid-column-start:{Index}; grid-column-end:{Index + 1}; grid-row:1;";

            }
            return $"grid-row-start:{Index}; grid-row-end:{Index + 1};";

        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tool-item-cell " + (IsRow ? "is-row d-flex" : ""));
            builder.AddAttribute(2, "style", getGridStyling());

            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "class", "btn btn-sm d-flx p-1");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddPanel));
            builder.AddMarkupContent(6, "<i class=\"fas fa-plus text-success\"></i>");
            builder.CloseElement();

            builder.OpenElement(8, "button");
            builder.AddAttribute(9, "class", "btn btn-sm d-flex p-1");
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditPanel));
            builder.AddMarkupContent(11, "<i class=\"fas fa-pen  text-warning\"></i>");
            builder.CloseElement();

            // The delete button is rendered only when the parent allows deletion.
            if (IsDeleteAble)
            {
                builder.OpenElement(12, "button");
                builder.AddAttribute(13, "class", "btn btn-sm d-flex p-1");
                builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeletePanel));
                builder.AddMarkupContent(15, "<i class=\"fas fa-trash  text-danger\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(17);
            builder.AddComponentParameter(18, "IsModal", true);
            builder.AddComponentParameter(19, "CloseOnEscape", true);
            builder.AddComponentParameter(20, "ShowCloseIcon", true);
            builder.AddComponentParameter(21, "AllowDragging", true);
            builder.AddComponentParameter(22, "Width", "400px");
            builder.AddComponentParameter(23, "Height", "300px");
            builder.AddComponentParameter(24, "Visible", popup);
            // Closing the dialog by Escape or the close icon writes false back here, keeping
            // `popup` in step with what is on screen.
            builder.AddComponentParameter(25, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool visible) => popup = visible));
            builder.AddAttribute(26, "ChildContent", (RenderFragment)BuildDialogContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the dialog's header, its body and a single primary button wired to `Save`. The
        /// `OnClose` handler clears `popup` as well, so every close path hides the dialog.
        /// </summary>
        private void BuildDialogContent(RenderTreeBuilder dialog)
        {
            dialog.OpenComponent<DialogTemplates>(27);
            dialog.AddAttribute(28, "Header", (RenderFragment)(header =>
            {
                header.OpenElement(29, "div");
                header.AddContent(30, isEditMode ? "Edit Grid" : "Add Grid");
                header.CloseElement();
            }));
            dialog.AddAttribute(31, "Content", (RenderFragment)BuildDialogBody);
            dialog.CloseComponent();

            dialog.OpenComponent<DialogEvents>(63);
            dialog.AddComponentParameter(64, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => popup = false));
            dialog.CloseComponent();

            dialog.OpenComponent<DialogButtons>(66);
            dialog.AddAttribute(67, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<DialogButton>(68);
                buttons.AddComponentParameter(69, "IsPrimary", true);
                buttons.AddComponentParameter(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
                buttons.AddAttribute(71, "ChildContent", (RenderFragment)(text => text.AddContent(72, isEditMode ? "Save" : "Add")));
                buttons.CloseComponent();
            }));
            dialog.CloseComponent();
        }

        /// <summary>
        /// `sizeType` is read once per render. The main size input's `OnSizingChange` calls
        /// `StateHasChanged`, so choosing a new type re-renders this body and shows or hides the
        /// min and max rows.
        /// </summary>
        private void BuildDialogBody(RenderTreeBuilder body)
        {
            string sizeType = NewGridTemplate.Size.Type;

            body.OpenElement(32, "div");
            body.AddAttribute(33, "class", "grid-popup d-flex flex-column");

            body.OpenElement(34, "div");
            body.AddAttribute(35, "class", "d-flex");
            body.AddMarkupContent(36, "<div style=\"width:20%\">Size</div>");
            body.OpenElement(37, "div");
            body.AddAttribute(38, "style", "width:80%;");
            body.OpenComponent<SizingInput>(39);
            body.AddComponentParameter(40, "SizeTypeFieldWidth", "100px");
            body.AddComponentParameter(41, "IsGridSizing", true);
            body.AddComponentParameter(42, "Sizing", NewGridTemplate.Size);
            body.AddComponentParameter(43, "OnSizingChange", EventCallback.Factory.Create<Pelvevan.Models.Template.Sizing>(this, StateHasChanged));
            body.CloseComponent();
            body.CloseElement();
            body.CloseElement();

            // The min row appears for "minmax" or "min", and the max row for "minmax",
            // "fit-content" or "max". With "minmax" both rows show; with "fr" neither does.
            if (sizeType == "minmax" || sizeType == "min")
            {
                body.OpenElement(44, "div");
                body.AddAttribute(45, "class", "d-flex");
                body.AddMarkupContent(46, "<div style=\"width:20%\">Min Size</div>");
                body.OpenElement(47, "div");
                body.AddAttribute(48, "style", "width:80%");
                body.OpenComponent<SizingInput>(49);
                body.AddComponentParameter(50, "SizeTypeFieldWidth", "100px");
                body.AddComponentParameter(51, "IsGridSizing", true);
                // These inputs receive the template's `MinSize` and `MaxSize` objects.
                // `OnParametersSet` guarantees those exist for the edited template, and `AddPanel`
                // creates them for a new one.
                body.AddComponentParameter(52, "Sizing", NewGridTemplate.MinSize);
                body.CloseComponent();
                body.CloseElement();
                body.CloseElement();
            }

            if (sizeType == "minmax" || sizeType == "fit-content" || sizeType == "max")
            {
                body.OpenElement(53, "div");
                body.AddAttribute(54, "class", "d-flex");
                body.AddMarkupContent(55, "<div style=\"width:20%\">Max Size</div>");
                body.OpenElement(56, "div");
                body.AddAttribute(57, "style", "width:80%");
                body.OpenComponent<SizingInput>(58);
                body.AddComponentParameter(59, "SizeTypeFieldWidth", "100px");
                body.AddComponentParameter(60, "IsGridSizing", true);
                body.AddComponentParameter(61, "Sizing", NewGridTemplate.MaxSize);
                body.CloseComponent();
                body.CloseElement();
                body.CloseElement();
            }

            body.CloseElement();
        }
    }
}
