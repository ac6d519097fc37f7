/*
 * Renders a padded debug panel for a parameter collection, handing each item to
 * DebugPelvevanParameterViewerComponent without a ParameterName label.
 */
using System.Collections.ObjectModel;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter
{
    public class ActionDebugParameterInformationComponent : global::PelvevanSolutionComponentBase
    {
        [Microsoft.AspNetCore.Components.Parameter]
        public ObservableCollection<PelvevanParameter> Parameters { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "debug-content p-3");
            // Each iteration reuses sequence numbers 2 and 3, so the diff treats repeated items as
            // one source location and matches them by position, because no key is set. Parameters
            // must be assigned before rendering, because enumerating a null collection throws.
            foreach (PelvevanParameter variable in Parameters)
            {
                builder.OpenComponent<DebugPelvevanParameterViewerComponent>(2);
                builder.AddComponentParameter(3, "Parameter", variable);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
    }
}
