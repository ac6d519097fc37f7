/*
 * Component, reachable without authorization, that navigates to the relative "editor" route after
 * every render.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components
{
    [AllowAnonymous]
    public class RedirectToEditor : PelvevanSolutionComponentBase
    {
        [Inject]
        NavigationManager _navigationManager { get; set; }
        protected override void OnAfterRender(bool firstRender)
        {
            _navigationManager.NavigateTo("editor");
        }

    }
}
