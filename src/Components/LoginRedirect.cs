/*
 * Blazor component, reachable without authorization, that sends the browser to the relative
 * "login" route after every render.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components
{
    [AllowAnonymous]
    public class LoginRedirect : PelvevanSolutionComponentBase
    {
        [Inject]
        NavigationManager _navigationManager { get; set; }
        protected override void OnAfterRender(bool firstRender)
        {
            _navigationManager.NavigateTo("login");
        }

    }
}
