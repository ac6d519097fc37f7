// Stand-in for the Pelvevan runtime's button that runs an extended method of a business
// controller, which this project does not contain. It shows the method it was given.
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Blazor.Components.BusinessEntity.BeViewComponents.ActionButtons;

public class BeViewMethodButton : RuntimeButton
{
    [Parameter] public ExtendedMethod ExtendedMethod { get; set; }

    protected override string Text => ExtendedMethod?.Name ?? "(method)";
}
