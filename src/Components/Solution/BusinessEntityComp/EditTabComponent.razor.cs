using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;

/// <summary>
/// The edit tab of a business entity (cascaded as "BusinessEntity"): its properties,
/// attributes and composition, security, searches, reports and triggers, one section at a time.
/// The section named in the address ("/BusinessEntities/{name}/{section}/...") opens first.
/// </summary>
public partial class EditTabComponent : PelvevanSolutionComponentBase
{
    private static readonly Dictionary<string, string> Sections = new()
    {
        ["Properties"] = "Properties",
        ["Attributes&Composition"] = "Attributes & Composition",
        ["Security"] = "Security",
        ["Searches"] = "Searches",
        ["Reports"] = "Reports",
        ["Triggers"] = "Triggers"
    };

    [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BSE { get; set; }

    [Parameter] public string Uri { get; set; }

    private string current = "Properties";
    private string lastUri;

    protected override void OnParametersSet()
    {
        if (Uri == lastUri) return;
        lastUri = Uri;
        var parts = (Uri ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries);
        var index = Array.FindIndex(parts, x => x == "BusinessEntities");
        if (index >= 0 && parts.Length > index + 2 && Sections.ContainsKey(Uri2Section(parts[index + 2])))
        {
            current = Uri2Section(parts[index + 2]);
        }
    }

    private static string Uri2Section(string segment) => System.Net.WebUtility.UrlDecode(segment);
}
