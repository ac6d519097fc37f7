using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Solution;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent.DomainEditForms;

/// <summary>
/// Form for a new OData domain of the solution: an identifier, the service's http(s) address and
/// its metadata path ("$metadata" when empty). The new domain goes to OdataAdded.
/// </summary>
public partial class AddOdata : PelvevanSolutionComponentBase
{
    [Parameter] public EventCallback<OData> OdataAdded { get; set; }

    private string identifier;
    private string baseUrl;
    private string meta;
    private bool ShowErrors;

    private static bool IsUrl(string value) =>
        Uri.TryCreate(value, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

    private async Task Add()
    {
        ShowErrors = true;
        if (string.IsNullOrWhiteSpace(identifier) || !IsUrl(baseUrl)) return;
        await OdataAdded.InvokeAsync(new OData
        {
            Identifier = identifier.Trim(),
            BaseURL = baseUrl.Trim(),
            Meta = string.IsNullOrWhiteSpace(meta) ? "$metadata" : meta.Trim()
        });
        identifier = baseUrl = meta = null;
        ShowErrors = false;
    }
}
