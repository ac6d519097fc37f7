/*
 * Lists a Method's parameters in a table and lets the user add, edit or delete them through
 * ParameterModalComponent instances. The header modal runs in new-parameter mode and hands the
 * finished Parameter to AddParameter, which appends it. Each row gets its own modal, wired to
 * Delete and to a plain re-render for edits. Both handlers change Method.Parameters.Parameter in
 * place and then request a re-render through InvokeAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.MethodTab.Modals;
using Pelvevan.Blazor.Editor.Components.Solution.Buildings.DynamicMenu;
using Pelvevan.Models;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.MethodTab
{
    public class MethodParametersComponent : PelvevanSolutionComponentBase
    {
        [CascadingParameter(Name = "BusinessEntity")]
        public BusinessEntityEditModel BusinessEntity { get; set; }

        [Parameter]
        public Method Method { get; set; }


        /// <summary>
        /// Appends the parameter from the header modal without checking for duplicates. It then
        /// re-renders through InvokeAsync, so the render runs on the renderer's synchronization
        /// context.
        /// </summary>
        private async Task AddParameter(Parameter parameter)
        {

            Method.Parameters.Parameter.Add(parameter);
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// An item not in the collection is ignored. The table is re-rendered either way, so the
        /// row of a removed item disappears.
        /// </summary>
        private async Task Delete(Parameter parameter)
        {
            
                if (Method.Parameters.Parameter.Contains(parameter))
                {
                    Method.Parameters.Parameter.Remove(parameter);
                }

            await InvokeAsync(StateHasChanged);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Without a Method there is no collection to list, so nothing is rendered.
            if (Method == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-100");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header font-weight-bold");
            builder.AddMarkupContent(4, "\n            Parameter\n            ");
            builder.OpenComponent<ParameterModalComponent>(5);
            // Breadcrumb trail for the modal. The row modals below add the parameter's
            // PropertyName as a third entry.
            builder.AddComponentParameter(6, "BreadCrumb", new List<string> { "Methods", "Parameters" });
            builder.AddComponentParameter(7, "OnAddOrUpdate", EventCallback.Factory.Create<Parameter>(this, AddParameter));
            builder.AddComponentParameter(8, "NewParameter", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n        ");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body");
            builder.OpenElement(12, "table");
            builder.AddAttribute(13, "class", "table table-sm hover");
            builder.AddMarkupContent(14, "<thead><tr><th>Property Name</th>\n                    <th>Value</th>\n                    <th>Action</th></tr></thead>\n            ");
            builder.OpenElement(15, "tbody");
            // The rows carry no key, so Blazor matches them by position. After a delete, the row
            // modals that remain are reused and receive the shifted items through their Parameter
            // parameter.
            foreach (Parameter item in Method.Parameters.Parameter)
            {
                builder.OpenElement(16, "tr");
                builder.OpenElement(17, "td");
                builder.AddContent(18, item.PropertyName);
                builder.CloseElement();
                builder.AddMarkupContent(19, "\n                        ");
                builder.OpenElement(20, "td");
                builder.AddContent(21, item.Value);
                builder.CloseElement();
                builder.AddMarkupContent(22, "\n                        ");
                builder.OpenElement(23, "td");
                builder.OpenComponent<ParameterModalComponent>(24);
                // The Parameter argument is ignored. An edit makes no change to the collection
                // here and only asks for a re-render.
                builder.AddComponentParameter(25, "OnAddOrUpdate", EventCallback.Factory.Create<Parameter>(this, StateHasChanged));
                builder.AddComponentParameter(26, "OnDelete", EventCallback.Factory.Create<Parameter>(this, Delete));
                builder.AddComponentParameter(27, "BreadCrumb", new List<string> { "Methods", "Parameters", item.PropertyName });
                builder.AddComponentParameter(28, "Parameter", item);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            // An empty collection gets one placeholder row, so the table body is never blank.
            if (Method.Parameters.Parameter.Count == 0)
            {
                builder.AddMarkupContent(29, "<tr><td>No Parameter</td>\n                        <td></td>\n                        <td></td></tr>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
