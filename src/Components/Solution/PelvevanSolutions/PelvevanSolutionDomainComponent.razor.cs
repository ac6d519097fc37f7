/*
 * Renders the domain settings card of a solution editor when a Domains model is supplied, and
 * renders nothing while it is null. BuildRenderTree wraps the card in a CascadingValue named
 * "Domains", so descendants get the model through a matching cascading parameter instead of
 * explicit parameters. RenderDomainSettings builds the card body: a header with an add-domain
 * control, then eight provider-specific domain panels in a fixed order. The add control is given a
 * callback that re-renders this component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent;
using Pelvevan.Models.EditModel.Solution;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions
{
    public class PelvevanSolutionDomainComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public Domains Domains { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null model gives an empty render tree, so no cascade and no child panels are
            // created.
            if (Domains == null)
            {
                return;
            }

            builder.OpenComponent<CascadingValue<Domains>>(0);
            // Because the cascade is named, it reaches only cascading parameters that declare Name
            // "Domains". Matching on type alone is not enough for a named value.
            builder.AddComponentParameter(1, "Name", "Domains");
            builder.AddComponentParameter(2, "Value", Domains);
            // The method group becomes a RenderFragment, so RenderDomainSettings builds the
            // cascade's child content each time the cascade renders.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderDomainSettings);
            builder.CloseComponent();
        }

        private void RenderDomainSettings(RenderTreeBuilder builder)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col border rounded-lg p-2 solution-card-col");
            builder.AddAttribute(6, "style", "overflow-x:clip;");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex justify-content-between align-items-center");
            builder.AddMarkupContent(9, "<strong>Domain Settings</strong>\n                ");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "mr-2");
            builder.OpenComponent<AddNewDomainComponent>(12);
            // Invoking this callback runs StateHasChanged on this component, which re-renders the
            // whole card.
            builder.AddComponentParameter(13, "UpdateState", EventCallback.Factory.Create(this, StateHasChanged));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(14, "\n\n            ");
            // None of these eight panels gets a parameter here, so any Domains data they use has
            // to come from the cascade.
            builder.OpenComponent<ESERepositoryDomains>(15);
            builder.CloseComponent();
            builder.AddMarkupContent(16, "\n            ");
            builder.OpenComponent<ESCRepositoryDomains>(17);
            builder.CloseComponent();
            builder.AddMarkupContent(18, "\n            ");
            builder.OpenComponent<OledbDomains>(19);
            builder.CloseComponent();
            builder.AddMarkupContent(20, "\n            ");
            builder.OpenComponent<ODataDomains>(21);
            builder.CloseComponent();
            builder.AddMarkupContent(22, "\n            ");
            builder.OpenComponent<ExactOnlineDomains>(23);
            builder.CloseComponent();
            builder.AddMarkupContent(24, "\n            ");
            builder.OpenComponent<ESEDomains>(25);
            builder.CloseComponent();
            builder.AddMarkupContent(26, "\n            ");
            builder.OpenComponent<TwilioDomains>(27);
            builder.CloseComponent();
            builder.AddMarkupContent(28, "\n            ");
            builder.OpenComponent<PanoramioDomains>(29);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
