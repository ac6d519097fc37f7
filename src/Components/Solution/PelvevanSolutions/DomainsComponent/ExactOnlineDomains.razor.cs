/*
 * Renders a collapsible panel of ExactOnline domains from the cascaded Domains model, with one
 * ExactOnlineDomainCardComponent per domain. A header click flips toggleCollapse, and the body is
 * hidden with "d-none" rather than removed. Each card receives its domain and a callback that
 * re-renders this list.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent.DomainCard;
using Pelvevan.Models.EditModel.Solution;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent;

public class ExactOnlineDomains : PelvevanSolutionComponentBase
{
    
    [CascadingParameter(Name = "Domains")]
    public Domains Domains { get; set; } = default!;

    private bool toggleCollapse;

    /// <summary>
    /// Reached from the header's onclick. The EventCallback then re-renders, which swaps the
    /// chevron icon and the body class.
    /// </summary>
    private void ToggleCollapse()
    {
        toggleCollapse = !toggleCollapse;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var domains = Domains.ExactOnlineDomains?.ExactOnline;
        // A null container or an empty list renders nothing at all.
        if (domains == null || domains.Count == 0)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "border mt-1 rounded-lg");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "bg-gray-light d-flex justify-content-between p-1");
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCollapse));
        builder.AddAttribute(5, "style", "cursor:pointer; min-height:30px;");
        builder.AddMarkupContent(6, "<div class=\"d-flex justify-content-between pelvevan-solution-title\"><div class=\"align-self-center font-weight-bold\">ExactOnline</div></div>");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex justify-content-center align-items-center");
        builder.OpenElement(9, "i");
        builder.AddAttribute(10, "class", "fas fa-xs mr-4 " + (toggleCollapse ? "fa-chevron-down" : "fa-chevron-up"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", toggleCollapse ? "d-none" : "");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "m-0 p-0");

        foreach (ExactOnline domain in domains)
        {
            builder.OpenComponent<ExactOnlineDomainCardComponent>(15);
            builder.AddComponentParameter(16, "Domain", domain);
            // When a card reports a deletion, StateHasChanged rebuilds this list, so the removed
            // domain's card disappears.
            builder.AddComponentParameter(17, "DomainDeleted", EventCallback.Factory.Create(this, StateHasChanged));
            // Keying on the domain object ties each card instance to its domain. For example,
            // deleting the second of three drops that card, and the third keeps its own instance
            // instead of being reused for a shifted item.
            builder.SetKey(domain);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
