/*
 * Shows a Method's pre-validation rules as a table of name and button state, with
 * PreValidationModalComponent handling create, edit and delete. The header modal runs in
 * new-validation mode and passes its result to AddValidation, which appends it to
 * Method.PreValidation.Validations.Validation. Each row's modal edits its own item and can call
 * Delete. Both handlers change the collection in place and then re-render through InvokeAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.MethodTab.Modals;
using Pelvevan.Models;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.MethodTab
{
    public class MethodPreValidationComponent : PelvevanSolutionComponentBase
    {
        #region Properties

        [Parameter]
        public Method Method { get; set; }

        #endregion Properties


        #region Functions

        /// <summary>
        /// Appends whatever the modal returns, duplicates included, then re-renders so the new row
        /// appears.
        /// </summary>
        private async Task AddValidation(Validation validation)
        {
            Method.PreValidation.Validations.Validation.Add(validation);
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Removal happens only when the item is present, and the re-render runs in either case.
        /// </summary>
        private async Task Delete(Validation validation)
        {

            if (Method.PreValidation.Validations.Validation.Contains(validation))
            {
                Method.PreValidation.Validations.Validation.Remove(validation);
            }
            await InvokeAsync(StateHasChanged);
        }

        #endregion Functions

        #region Render

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no Method there is no rule list to show, so the component renders empty.
            if (Method == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-100");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header font-weight-bold");
            builder.AddMarkupContent(4, "\n            PreValidation\n            ");
            builder.OpenComponent<PreValidationModalComponent>(5);
            builder.AddComponentParameter(6, "OnAddOrUpdate", EventCallback.Factory.Create<Validation>(this, AddValidation));
            builder.AddComponentParameter(7, "NewValidation", true);
            // A new Validation is built on every render of this component. The header modal
            // therefore receives a fresh instance each time the parent re-renders.
            builder.AddComponentParameter(8, "Validation", new Validation());
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n        ");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body");
            builder.OpenElement(12, "table");
            builder.AddAttribute(13, "class", "table table-sm hover");
            builder.AddMarkupContent(14, "<thead><tr><th>Name</th>\n                    <th>Button State</th>\n                    <th>Action</th></tr></thead>\n            ");
            builder.OpenElement(15, "tbody");
            // Unkeyed rows are diffed by position. After a delete, the remaining row modals are
            // reused and handed the shifted items.
            foreach (Validation item in Method.PreValidation.Validations.Validation)
            {
                builder.OpenElement(16, "tr");
                builder.OpenElement(17, "td");
                builder.AddContent(18, item.Name);
                builder.CloseElement();
                builder.AddMarkupContent(19, "\n                        ");
                builder.OpenElement(20, "td");
                builder.AddContent(21, item.ButtonState);
                builder.CloseElement();
                builder.AddMarkupContent(22, "\n                        ");
                builder.OpenElement(23, "td");
                builder.OpenComponent<PreValidationModalComponent>(24);
                // An edit needs no change to the collection here, so the callback discards its
                // argument and only re-renders.
                builder.AddComponentParameter(25, "OnAddOrUpdate", EventCallback.Factory.Create<Validation>(this, StateHasChanged));
                builder.AddComponentParameter(26, "OnDelete", EventCallback.Factory.Create<Validation>(this, Delete));
                builder.AddComponentParameter(27, "Validation", item);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            // An empty rule list shows a single placeholder row instead of an empty body.
            if (Method.PreValidation.Validations.Validation.Count == 0)
            {
                builder.AddMarkupContent(28, "<tr><td>No Validation</td>\n                        <td></td>\n                        <td></td></tr>");
            }
            // Closes tbody, table, card-body and the outer card div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion Render
    }
}
