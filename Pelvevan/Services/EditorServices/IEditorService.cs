using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.ViewModels;

namespace Pelvevan.Services.EditorServices;

/// <summary>
/// The editor's access to the loaded application and to the edit models of a solution's XML.
/// </summary>
public interface IEditorService
{
    /// <summary>The application file (Xml/PelvevanApplication.xml) read as its edit model.</summary>
    PelvevanApplicationEditModel GetPelvevanApplication();

    /// <summary>Writes an edit model into the solution's XML (replacing its element, or adding it).</summary>
    void ApplyChange(PelvevanSolution solution, IBaseEditModel model);

    /// <summary>Drops every cached entity list of the solution and reads them again from its XML.</summary>
    void ReloadEntities(PelvevanSolution solution);

    /// <summary>Reads every entity list of the solution (raising the services' load progress).</summary>
    void InitiateEntities(PelvevanSolution solution);

    bool IsPromotable(PelvevanSolution solution, BaseEntityEditModel baseEntity);

    bool IsPromotable(PelvevanSolution solution, BusinessEntityEditModel businessEntity);

    PelvevanActionResult PromoteBaseToBusinessEntity(PelvevanSolution solution, BaseEntityEditModel baseEntity, string businessEntityName, string businessEntityListName = null);

    PelvevanActionResult PromoteBusinessEntityToBusinessController(PelvevanSolution solution, BusinessEntityEditModel businessEntity, string controllerName);

    PelvevanActionResult CloneBusinessEntity(PelvevanSolution solution, BusinessEntityEditModel businessEntity, CloneBusinessEntityInput input);

    /// <summary>Every input mask used by the solution's base entity properties (one entry per use).</summary>
    List<string> GetAllFormats(PelvevanSolution solution);

    /// <summary>The search operators that fit a data type (all of them when none is given).</summary>
    List<PelvevanComboBoxModel> GetSearchOperators(string dataType = null);

    /// <summary>The search operators plus the ones that take no value or a list of values.</summary>
    List<PelvevanComboBoxModel> GetExtendedSearchOperators();
}
