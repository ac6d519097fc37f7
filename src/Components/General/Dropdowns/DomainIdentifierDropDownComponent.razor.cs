/*
 * Offers the identifiers of the given Domain in the cascaded Solution and binds the pick through
 * Value and ValueChanged. When a Domain is set and the service returns exactly one identifier that
 * is not empty, each parameter pass selects it. A null Domain leaves the current value untouched.
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Extensions;
using Pelvevan.Application;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models.EditModel;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;

namespace Pelvevan.Blazor.Editor.Components.General.Dropdowns;

public partial class DomainIdentifierDropDownComponent
{
    [Inject] private IDomainService domainService { get; set; } = null!;
    [Inject] private IEditorService eService { get; set; } = null!;

    [CascadingParameter(Name = "Solution")] public PelvevanSolution Solution { get; set; }
    [Parameter] public string? Domain { get; set; }

    private string value;

    [Parameter]
    public string Value
    {
        get => value;
        set
        {
            if (value is not null)
            {
                if (this.value != value)
                {
                    // Only a non-null value that differs from the current one notifies the parent,
                    // and the callback task is not awaited.
                    ValueChanged.InvokeAsync(value);
                }
            }

            this.value = value;
        }
    }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter] public string CssString { get; set; }

    /// <summary>
    /// Queried from the service on every read, so the condition below calls it up to three times.
    /// </summary>
    private IEnumerable<string> availableDomainIdentifiers => domainService.GetDomainsIdentifiers(this.Solution, Domain);
    protected override void OnParametersSet()
    {
        if (availableDomainIdentifiers != null && availableDomainIdentifiers.Count() == 1 && Domain is not null  && !String.IsNullOrEmpty(availableDomainIdentifiers.First()))
        {
            // Set on the backing field, so the parent is not told of this automatic choice through
            // ValueChanged.
            value = availableDomainIdentifiers.First();
        }
    }
}
