using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp.NewBaseEntity;

/// <summary>
/// Beside the table list of the new base entity page: the base entities already made from the
/// chosen OleDB identifier, with their tables, so a table is not taken in twice.
/// </summary>
public partial class NewBaseEntityComponent : PelvevanSolutionComponentBase
{
    [Parameter] public List<BaseEntityEditModel> BaseEntityEditModelList { get; set; }

    [Parameter] public string SelectedDomain { get; set; }

    [Parameter] public string SelectedDomainIdentifier { get; set; }

    private List<BaseEntityEditModel> existing = new();

    protected override void OnParametersSet()
    {
        existing = BaseEntityEditModelList?
            .Where(x => x.Domain?.OleDB != null
                && (x.Domain.OleDB.Identifier == SelectedDomainIdentifier || x.Domain.OleDB.OleDBIdentifier == SelectedDomainIdentifier))
            .OrderBy(x => x.Name)
            .ToList() ?? new();
    }
}
