/*
 * Code-behind for a component that receives the cascaded Domains value and keeps an input type
 * that starts as Password and switches between Password and Text.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent;

public partial class EOLRestDomains : PelvevanSolutionComponentBase
{
    private bool toggleCollapse;


    [CascadingParameter(Name = "Domains")]
    public Domains Domains { get; set; }

    InputType inputType { get; set; } = InputType.Password;

    /// <summary>
    /// Flips the input type: Password becomes Text, and any other value, including Text, becomes
    /// Password, so repeated calls alternate.
    /// </summary>
    private void ShowPassword()
    {
        if (inputType == InputType.Password)
        {
            inputType = InputType.Text;
            return;
        }

        inputType = InputType.Password;
        return;
    }

    /*
     EOLRest - Identifier, BaseURL, Division, ClientID, ClientSecret, Trace, Registered
     */
}
