using Pelvevan.Application;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Services.EditorServices;

/// <summary>Searches the edit models of a solution for a text.</summary>
public interface ISearchEditService
{
    /// <summary>Every base entity, business entity (and list), controller, lookup and basement call that holds the term.</summary>
    IEnumerable<IBaseEditModel> SearchAll(PelvevanSolution solution, string searchTerm);

    /// <summary>The models of the chosen kinds that hold the term, with the case and whole-word options.</summary>
    IEnumerable<IBaseEditModel> SearchCustom(PelvevanSolution solution, string searchTerm, bool matchCase, bool matchWhole,
        bool includeBase, bool includeBusiness, bool includeController, bool includeLookup, bool includeBasement);

    /// <summary>True when a text value anywhere in the model's object graph matches the term.</summary>
    bool SearchInDept(object model, string searchTerm, bool matchCase, bool matchWhole);

    /// <summary>True when the value holds the term (a whole word of it with matchWhole).</summary>
    bool IsSearchMatch(string value, string searchTerm, bool matchCase, bool matchWhole);
}
