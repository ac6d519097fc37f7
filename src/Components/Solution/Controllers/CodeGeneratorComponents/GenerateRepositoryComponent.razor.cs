using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents;

/// <summary>
/// The Repository tab of the code generator: the repository class name and which of its
/// methods are generated (get, get all, create, update, delete, lookups, extended methods).
/// </summary>
public partial class GenerateRepositoryComponent : PelvevanSolutionComponentBase
{
    private sealed record Option(string Label, Func<GRepository, bool> Get, Action<GRepository, bool> Set);

    private static readonly Option[] Options =
    {
        new("Get all", r => r.GetAll, (r, v) => r.GetAll = v),
        new("Get", r => r.Get, (r, v) => r.Get = v),
        new("Get business entity", r => r.GetSbe, (r, v) => r.GetSbe = v),
        new("Get business entity list", r => r.GetSbel, (r, v) => r.GetSbel = v),
        new("Create", r => r.Create, (r, v) => r.Create = v),
        new("Update", r => r.Update, (r, v) => r.Update = v),
        new("Delete", r => r.Delete, (r, v) => r.Delete = v),
        new("Lookups", r => r.IncludeLookups, (r, v) => r.IncludeLookups = v),
        new("Extended methods", r => r.IncludeMethods, (r, v) => r.IncludeMethods = v),
    };

    [CascadingParameter(Name = "GController")] public GController GController { get; set; }
}
