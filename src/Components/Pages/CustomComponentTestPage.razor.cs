/*
 * Lists by name the embeddable components that the component loader service reports, one div per
 * entry, at the route /CustomComponentsTest.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Models;
using System.Collections.Generic;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Route("/CustomComponentsTest")]
    public class CustomComponentTestPage : PelvevanSolutionComponentBase
    {
        [Inject] IComponentLoaderService cls { get; set; }
        List<CustomComponentInfo> CustomComponents = new();
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (CustomComponents != null)
            {
                foreach (var c in CustomComponents)
                {
                    __builder.OpenElement(0, "div");
                    __builder.AddContent(1, c.Name);
                    __builder.CloseElement();
                }
            }
        }
        protected override void OnParametersSet()
        {
            // The list is fetched again on every parameter set and replaces the previous one; a
            // null result renders nothing because of the check in BuildRenderTree.
            CustomComponents = cls.GetEmbeddableComponents();
        }
    }
}
