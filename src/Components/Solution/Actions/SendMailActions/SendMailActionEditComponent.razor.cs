using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.SendMailActions;

/// <summary>
/// Edits an e-mail: recipients, subject and body, each a fixed text or a variable.
/// </summary>
public partial class SendMailActionEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [Parameter] public SendMailAction MailAction { get; set; } = null!;

    protected override void OnParametersSet()
    {
        MailAction.To ??= new();
        MailAction.Subject ??= new();
        MailAction.Body ??= new();
    }
}
