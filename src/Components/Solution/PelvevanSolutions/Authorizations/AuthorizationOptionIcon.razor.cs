/*
 * Holds the CSS class, text and background parameters that an authorization option icon renders
 * with.
 */
using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations
{
    public partial class AuthorizationOptionIcon : PelvevanSolutionComponentBase
    {
        [Parameter]
        public string IconCss { get; set; }
        [Parameter]
        public string IconText { get; set; }
        [Parameter]
        public string IconBackground { get; set; }
    }
}
