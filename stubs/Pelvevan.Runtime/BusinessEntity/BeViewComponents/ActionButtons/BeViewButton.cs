// Stand-in for the Pelvevan runtime's business entity view button (add, edit, save, delete ...),
// which this project does not contain. It shows the mode it was given, so card previews open.
using Microsoft.AspNetCore.Components;
using BeViewButtonMode = Pelvevan.Models.Template.CardButton.BeViewButtonMode;

namespace Pelvevan.Blazor.Components.BusinessEntity.BeViewComponents.ActionButtons;

public class BeViewButton : RuntimeButton
{
    [Parameter] public BeViewButtonMode Mode { get; set; }

    protected override string Text => Mode.ToString();

    protected override string Outline => "btn-outline-secondary";
}
