/*
 * Renders one `ToolItemCell` per grid template, in list order. The row/column mode and delete
 * permission are passed to every cell unchanged. Each cell's update and delete events are relayed
 * to this component's own callbacks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Dashboard.Grid;
using System.Collections.Generic;

namespace Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.Grid
{
    public class  ToolItems : PelvevanSolutionComponentBase
    {
        [Parameter]
        public List<IGridTemplateModel> GridTemplates { get; set; }  
        [Parameter]
        public EventCallback<KeyValuePair<IGridTemplateModel, bool>> OnGridUpdate { get; set; }
        [Parameter]
        public EventCallback<int> OnGridDelete { get; set; }
        [Parameter]
        public bool IsDeleteAble { get; set; }

        [Parameter]
        public bool IsRow { get; set; } = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            int index = 1;
            foreach (IGridTemplateModel gridTemplate in GridTemplates)
            {
                builder.OpenComponent<ToolItemCell>(0);
                builder.AddComponentParameter(1, "Index", index);
                builder.AddComponentParameter(2, "IsDeleteAble", IsDeleteAble);
                builder.AddComponentParameter(3, "GridTemplateModel", gridTemplate);
                builder.AddComponentParameter(4, "IsRow", IsRow);
                // Wrapping the parent's callback makes this component the event receiver. The
                // cell's payload is forwarded unchanged.
                builder.AddComponentParameter(5, "OnGridUpdate", EventCallback.Factory.Create<KeyValuePair<IGridTemplateModel, bool>>(this, (KeyValuePair<IGridTemplateModel, bool> update) => OnGridUpdate.InvokeAsync(update)));
                builder.AddComponentParameter(6, "OnGridDelete", EventCallback.Factory.Create<int>(this, (int orderNumber) => OnGridDelete.InvokeAsync(orderNumber)));
                builder.CloseComponent();
                index++;
            }
        }
    }
}
