// Stand-in for the Pelvevan runtime's button that runs a copy action of a business entity,
// which this project does not contain. It shows the copy action it was given.
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Blazor.Components.BusinessEntity.BeViewComponents.ActionButtons;

public class BeViewActionButton : RuntimeButton
{
    [Parameter] public CopyActionEditModel CopyAction { get; set; }

    protected override string Text => CopyAction?.Name ?? "(copy action)";
}
