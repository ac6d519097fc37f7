/*
 * Lets a copy action's security settings be switched on and off. Enabling attaches a new Security
 * object to the cascaded CopyAction, and disabling removes it. Before removing, the user is asked
 * to confirm through a JavaScript dialog if Identifier or Domain holds text. Each change
 * re-renders the component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.CopyAction;
using System;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.Solution.CopyActions
{
    using Security = Pelvevan.Models.EditModel.Controller.Security;

    public partial class CopyActionSecurity : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Matched by the cascade name "CopyAction", so an ancestor must supply it or both handlers
        /// throw.
        /// </summary>
        [CascadingParameter(Name = "CopyAction")]
        public CopyActionEditModel CopyAction { get; set; }

        private void EnableSecurity()
        {
            this.CopyAction.Security = new Security();

            this.StateHasChanged();
        }
        private async Task DisableSecurity()
        {
            // Only Identifier and Domain decide whether a prompt is shown.
            if ((!string.IsNullOrEmpty(this.CopyAction.Security.Identifier)) || (!string.IsNullOrEmpty(this.CopyAction.Security.Domain)))
            {
                bool confirmation = await this.jsHandler.Confirm("It seems like the security properties are filled with data, do you want to continue?");
                // Declining leaves the existing Security and its values untouched.
                if (confirmation)
                {
                    this.CopyAction.Security = null;
                    await this.InvokeAsync(StateHasChanged);
                }
            }
            else
            {
                this.CopyAction.Security = null;
                await this.InvokeAsync(StateHasChanged);
            }
        }
    }
}
