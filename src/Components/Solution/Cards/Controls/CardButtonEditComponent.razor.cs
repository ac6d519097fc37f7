/*
 * Backs an editor component for one card button, taking the edited entity and controller from
 * ancestor cascades and offering lists of method and copy-action names.
 */
using Microsoft.AspNetCore.Components;

using Pelvevan.BusinessControllers;
using Pelvevan.Models.EditModel.BusinessEntity;

using System.Collections.Generic;
using System.Linq;
using Pelvevan.Models.Template;

namespace Pelvevan.Blazor.Editor.Components.Solution.Cards.Controls;

public partial class CardButtonEditComponent : global::PelvevanSolutionComponentBase
{
    /// <summary>
    /// Cascading values are matched by name, so an ancestor must provide one named exactly
    /// "BusinessEntity".
    /// </summary>
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BusinessEntity { get; set; }
    [CascadingParameter(Name = "PelvevanBc")]
    public PelvevanBusinessController PelvevanBc { get; set; }
    [Parameter]
    public CardButton CardButton { get; set; }

    private List<string> GetMethods()
    {
        // Builds a fresh name list on each call.
        return PelvevanBc.ExtendedMethods.Select(x => x.Name).ToList();
    }
    private List<string> GetCopyActions()
    {
        // Reads copy actions from the controller's main business entity, not from the cascaded
        // BusinessEntity.
        return PelvevanBc.MainBusinessEntity.Configuration.CopyActions.Select(x => x.Name).ToList();
    }
}
