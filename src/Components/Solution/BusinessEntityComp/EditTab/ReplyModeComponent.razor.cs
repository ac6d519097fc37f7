/*
 * Once, at initialization, finds the business entity behind the controller named in the reply-mode
 * configuration and keeps it in subSbe for the markup. Later changes to the configuration
 * parameter do not repeat this lookup.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models.EditModel.BusinessEntity;
using Microsoft.AspNetCore.Components.Web;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;

public partial class ReplyModeComponent : PelvevanSolutionComponentBase
{
    [Parameter] public EventCallback OnReplyModeEnable { get; set; }
    BusinessEntityEditModel subSbe { get; set; }
    [Inject] private IPelvevanControllerEditService controllerEs { get; set; } = null!;
    [Inject] private IBusinessEntityEditService businessEntityEs { get; set; } = null!;
    [Parameter] public ReplyModeConfiguration ReplyModeConfiguration { get; set; }

    protected override void OnInitialized()
    {
        // With no configuration or no controller name, the lookup is skipped and subSbe stays
        // null.
        if (ReplyModeConfiguration != null && ReplyModeConfiguration.ControllerName != null)
        {
            var c = controllerEs.GetController(Solution, ReplyModeConfiguration.ControllerName);

            if (c != null)
            {
                // If the controller is not found, subSbe also stays null.
                subSbe = businessEntityEs.Get(Solution, c.PelvevanBusinessEntities.PelvevanBusinessEntity.Name);
            }
        }
    }
}
