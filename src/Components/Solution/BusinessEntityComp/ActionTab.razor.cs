/*
 * Code-behind for a component that takes a Uri string parameter and receives the business entity
 * edit model cascaded under the name BusinessEntity.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
public partial class ActionTabComponent : PelvevanSolutionComponentBase
{
    [Parameter]
    public string Uri { get; set; } = default!;
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BSE { get; set; } = default!;
}
