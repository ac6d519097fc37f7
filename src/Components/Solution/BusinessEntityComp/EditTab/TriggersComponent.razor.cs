using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;

public partial class TriggersComponent : PelvevanSolutionComponentBase
{
}
