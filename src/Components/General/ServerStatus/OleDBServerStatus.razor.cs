/*
 * Checks an OleDB connection string on click and shows the outcome as the icon color and tooltip.
 * UpdateStatus sets a blinking warning state and awaits IsServerAvailable. It shows the main
 * message in green when Result is 0, and in red for any other value or an exception. The checking
 * flag ignores clicks while a check is running. A new ConnectionString resets the icon to its
 * muted prompt.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Services;
namespace Pelvevan.Blazor.Editor.Components.General.ServerStatus
{
    public class OleDBServerStatus : PelvevanSolutionComponentBase
    {
        private string serverStatusMessage = "Click to check this OleDB server.";
        private string iconColor = "text-muted";
        private string previousConnectionString;
        private bool checking;
        [Parameter]
        public string ConnectionString { get;  set; }
        [Parameter] public string IconClass { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "cursor: pointer;");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateStatus));
            builder.AddEventStopPropagationAttribute(3, "onclick", true);
            builder.AddAttribute(4, "title", serverStatusMessage);
            builder.OpenElement(5, "i");
            // Warning is only set while a check runs, so the icon blinks during a check and at no
            // other time.
            builder.AddAttribute(6, "class", "fas fa-info-circle " + iconColor + " " + IconClass + " " + (iconColor == "text-warning" ? "blinking-icon" : ""));
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // Re-rendering with the same connection string keeps the last result visible.
            if (previousConnectionString == ConnectionString) return;
            previousConnectionString = ConnectionString;
            serverStatusMessage = "Click to check this OleDB server.";
            iconColor = "text-muted";
        }

        private async Task UpdateStatus()
        {
            if (checking) return;
            checking = true;
            iconColor = "text-warning";
            serverStatusMessage = "Connecting...";
            try
            {
                var serverStatus = await oledbService.IsServerAvailable(ConnectionString, 0);
                serverStatusMessage = serverStatus.MainMessage;
                iconColor = serverStatus.Result == 0 ? "text-success" : "text-danger";
            }
            catch (System.Exception)
            {
                serverStatusMessage = "Unable to check this OleDB server.";
                iconColor = "text-danger";
            }
            finally { checking = false; }
        }

        // Resolved when a check runs: the setup page shows this status before the editor's
        // services (IOledbService among them) are registered.
        [Inject]
        private System.IServiceProvider services { get; set; }
        /// <summary>
        /// GetService yields null when IOledbService is not registered, so the check then throws
        /// and the catch above reports the server as uncheckable.
        /// </summary>
        private IOledbService oledbService => (IOledbService)services.GetService(typeof(IOledbService));

    }
}
