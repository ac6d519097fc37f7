/*
 * Names the five drag modes of the node graph: input, three output slots and a new item.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel;
using Syncfusion.Blazor;

namespace Pelvevan.Blazor.Editor.Data
{
    public enum NodeGraphDragMode
    {
        Input,
        Output,
        OutputSecond,
        OutputThird,
        NewItem
    }
}
