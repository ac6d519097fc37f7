using Microsoft.AspNetCore.Components;
using Pelvevan.Configuration;

namespace Pelvevan.Blazor.Editor.Components.PelvevanApplication
{
    /// <summary>
    /// One Exact Online connection of the application: the app's client id and secret, the
    /// country and the base address of the Exact Online site. The remove button hands it to
    /// OnRemove.
    /// </summary>
    public partial class ExactOnlineComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public PelvevanApplicationDomainExactOnline DomainsExactOnline { get; set; }

        [Parameter] public EventCallback<PelvevanApplicationDomainExactOnline> OnRemove { get; set; }
    }
}
