using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel;

namespace Pelvevan.Blazor.Editor.Components.PelvevanApplication;

/// <summary>
/// Provides a component that represents the <see cref="Pelvevan.Application.PelvevanApplication"/>.
/// </summary>
public class PelvevanApplicationComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// The render tree is empty, so placing this component adds no markup.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
    }
}
