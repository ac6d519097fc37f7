/*
 * Renders the bound node graph as an action card, but only when the graph also implements IAction;
 * otherwise nothing renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Actions.Graph;
using Syncfusion.Blazor.Navigations;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.NodeGraph;

public class GraphActionEditor : PelvevanSolutionComponentBase
{
    [Parameter]
    public INodeGraph ActionGraph { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null graph, or one that is not an action, fails this test and leaves the render tree
        // empty.
        if (ActionGraph is IAction action)
        {
            builder.OpenComponent<ActionCardComponent>(0);
            builder.AddComponentParameter(1, "Action", action);
            builder.CloseComponent();
        }
    }
}
