using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents;

/// <summary>
/// Edits how the repository reads one lookup: the generated method's name, accessor, whether
/// it is async, its return type and documentation. Its parameters follow the lookup's where
/// conditions.
/// </summary>
public partial class GLookupEditComponent : PelvevanSolutionComponentBase
{
    [Parameter] public GLookup GLookup { get; set; }

    protected override void OnParametersSet()
    {
        if (GLookup != null) GLookup.Method ??= new GRepositoryMethod();
    }
}
