/*
 * Lays out the bottom loading area as one div with class buttom-loader that holds seven child
 * loader components. Each child is tied to its own edit service and draws nothing unless that
 * service is partway through a load. Children that are loading at the same time appear stacked in
 * the order listed below, with whitespace markup between them.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components.General.BottomLoader;

public class BottomLoader : PelvevanSolutionComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "buttom-loader");
        __builder.OpenComponent<BottomLoaderBaseEntity>(3);
        __builder.CloseComponent();
        __builder.AddMarkupContent(4, "\n    ");
        __builder.OpenComponent<BottomLoaderBusinessEntity>(5);
        __builder.CloseComponent();
        __builder.AddMarkupContent(6, "\n    ");
        __builder.OpenComponent<BottomLoaderBusinessEntityList>(7);
        __builder.CloseComponent();
        __builder.AddMarkupContent(8, "\n    ");
        __builder.OpenComponent<BottomLoaderPelvevanBusinessEntity>(9);
        __builder.CloseComponent();
        __builder.AddMarkupContent(10, "\n    ");
        __builder.OpenComponent<BottomLoaderBusinessController>(11);
        __builder.CloseComponent();
        __builder.AddMarkupContent(12, "\n    ");
        __builder.OpenComponent<BottomLoaderBasementCall>(13);
        __builder.CloseComponent();
        __builder.AddMarkupContent(14, "\n    ");
        __builder.OpenComponent<BottomLoaderLookups>(15);
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
