using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp.SourceComponents;

/// <summary>
/// The Source tab of a base entity (cascaded as "BaseEntityModel"): where its data comes from,
/// the OleDB domain and table or the OData domain, service and resource.
/// </summary>
public partial class BaseEntitySourceComponent : PelvevanSolutionComponentBase
{
    [CascadingParameter(Name = "BaseEntityModel")] public BaseEntityEditModel BaseEntityModel { get; set; }
}
