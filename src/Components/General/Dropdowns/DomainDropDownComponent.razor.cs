/*
 * Binds a domain selection to a parent through Value and ValueChanged, taking its choices from the
 * domain service for the current Solution. When the service offers exactly one domain and that
 * domain has a value, each parameter pass preselects it.
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Pelvevan.Services.EditorServices;
using Pelvevan.Extensions;

namespace Pelvevan.Blazor.Editor.Components.General.Dropdowns;

public partial class DomainDropDownComponent
{
    [Inject] private IDomainService DomainService { get; set; } = null!;
    [Inject] private IEditorService eService { get; set; } = null!;

    private string value;
    [Parameter] public bool IsNewBaseEntity { get; set; } = false;

    [Parameter]
    public string Value
    {
        get => value;
        set
        {
            if (value is not null)
            {
                // Only a non-null value that differs from the current one notifies the parent. The
                // EventCallback task is not awaited, and null assignments are stored silently.
                if (this.value != value)
                {
                    ValueChanged.InvokeAsync(value);
                }
            }

            this.value = value;
        }
    }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public EventCallback<string> OnValueSelect { get; set; }

    [Parameter] public string CssString { get; set; }

    /// <summary>
    /// Evaluated anew on every read, so each check in OnParametersSet queries the service again.
    /// </summary>
    private IEnumerable<PelvevanComboBoxModel> availableDomains => DomainService.GetAvailableDomains(Solution);
    protected override void OnParametersSet()
    {
        if (availableDomains != null && availableDomains.Count() == 1)
        {
            var solution = availableDomains.First();
            if (solution.Value != null)
            {
                // Writes the backing field directly, so this automatic choice does not raise
                // ValueChanged.
                value = solution.Value.ToString();
            }
        }
    }
}
