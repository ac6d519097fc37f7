using Pelvevan.Application;
using Pelvevan.Models.Actions;

namespace Pelvevan.Services.EditorServices;

/// <summary>Editing help for actions: the variables offered by the code editors' autocompletion.</summary>
public interface IActionEditService
{
    /// <summary>
    /// One suggestion ($$name$$) per variable the action can read, and for a business entity
    /// variable one per property ($$name.Property$$); variables named in exclude are left out.
    /// </summary>
    List<MonacoSuggestionModel> GetSuggestions(PelvevanSolution solution, IAction action, List<string> exclude = null);

    /// <summary>The suggestions for the values of the signed-in user ($$Security:...$$).</summary>
    List<MonacoSuggestionModel> GetSecuritySuggestions();
}
