/*
 * Runs a modal dialog that collects one OAuth2 authentication entry and hands it to the parent
 * through a callback. Provider info is loaded once at initialization, and each parameter update
 * makes sure a working instance exists. Adding sends the instance to the parent, clears the button
 * styling fields, starts a fresh instance and hides the dialog.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.UserManagementComponents.ExtAuth
{
public partial class AddExAuthModalComponent : PelvevanSolutionComponentBase
{
    [Parameter] public EventCallback<OAuth2Authentication> OAuth2AuthenticationAdded { get; set; }
    private bool isVisible;
    public List<AuthenticatorProviderInfo> AuthenticationsProvidersInfo { get; set; }
    private string buttonClass = "";
    private string Icon = "";

    /// <summary>
    /// AddExAuth passes this instance to the parent and then replaces it with a new one, so later
    /// edits in the dialog do not change the object the parent received.
    /// </summary>
    private OAuth2Authentication oAuth2Authentication;

    /// <summary>
    /// The secret field starts masked, and ShowPassword switches it between masked and plain text.
    /// </summary>
    private Syncfusion.Blazor.Inputs.InputType inputType = Syncfusion.Blazor.Inputs.InputType.Password;

    protected override void OnInitialized()
    {
        AuthenticationsProvidersInfo = OAuth2Authentication.GetProvidersInfo();
    }

    protected override void OnParametersSet()
    {
        // A new instance is created only when none exists, so later parameter updates from the
        // parent keep the edits already made.
        if (oAuth2Authentication == null)
            oAuth2Authentication = new OAuth2Authentication();
        this.StateHasChanged();
    }

    private void OnModalClose()
    {
        isVisible = false;
    }

    private void AddExAuth()
    {
        buttonClass = "";
        Icon = "";
        OAuth2AuthenticationAdded.InvokeAsync(oAuth2Authentication);
        oAuth2Authentication = new OAuth2Authentication();
        isVisible = false;
    }

    private void ShowPassword()
    {
        // Each call flips the type, so a second click masks the value again.
        if (inputType == Syncfusion.Blazor.Inputs.InputType.Password)
        {
            inputType = Syncfusion.Blazor.Inputs.InputType.Text;
        }
        else
        {
            inputType = Syncfusion.Blazor.Inputs.InputType.Password;
        }
    }
}
}
