using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Services.EditorServices;

/// <summary>The copy actions of a solution.</summary>
public interface ICopyActionEditService
{
    Errors Errors { get; }

    /// <summary>
    /// The solution's copy actions; with useCache false the list is read again from the XML into
    /// a new list object.
    /// </summary>
    List<CopyActionEditModel> GetCopyActions(PelvevanSolution solution, bool useCache = true);

    /// <summary>Adds a copy of the copy action under a new name.</summary>
    bool Duplicate(PelvevanSolution solution, CopyActionEditModel copyAction);
}
