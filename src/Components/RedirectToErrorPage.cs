/*
 * After each render, sends the browser to the setup page or to the error page when the shared
 * application has recorded errors, unless it is already on one of those pages.
 */
using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components
{
    public class RedirectToErrorPage : PelvevanSolutionComponentBase
    {
        [Inject]
        NavigationManager navMan { get; set; }
        protected override void OnAfterRender(bool firstRender)
        {
            // The substring check stops a redirect loop on the target pages. It is case-sensitive,
            // and it also matches "errors" anywhere in the URL, including a query string.
            if (!this.navMan.Uri.Contains("errors") && !this.navMan.Uri.Contains("SetupPelvevanApplication"))
            {
                // Any exception from reading the errors or from navigating is swallowed, so the
                // current page simply stays.
                try
                {
                    // A missing PelvevanApplication.xml goes to setup and takes precedence over the
                    // generic error page.
                    if (Pelvevan.Application.PelvevanApplication.Instance.Errors.Any(x => x.Message.Contains("PelvevanApplication.xml not found!")))
                        navMan.NavigateTo("/SetupPelvevanApplication");
                    else if (Pelvevan.Application.PelvevanApplication.Instance.Errors.Count() > 0)
                        navMan.NavigateTo("/errors");
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
