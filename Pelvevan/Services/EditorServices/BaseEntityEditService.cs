/*
 * Reads the solution's base entity models through the shared generic edit-service base. It also
 * decides whether a base entity may be promoted: the entity needs a primary-key property, and no
 * business entity may reference it by name yet.
 */
using System.Xml;
using Pelvevan.Application;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Services.EditorServices;

public class BaseEntityEditService : SolutionEntityEditService<BaseEntityEditModel>, IBaseEntityEditService
{
    public List<BaseEntityEditModel> GetBaseEntityList(PelvevanSolution solution) => List(solution);

    public List<BaseEntityEditModel> GetBaseEntityList(string solutionId) => List(SolutionById(solutionId));

    /// <summary>
    /// The match is exact and case-sensitive. A null or empty name returns null without reading the
    /// list.
    /// </summary>
    public BaseEntityEditModel GetBaseEntity(PelvevanSolution solution, string name)
        => string.IsNullOrEmpty(name) ? null : List(solution).FirstOrDefault(x => x.Name == name);

    public List<XmlElement> GetBaseEntityNodes(PelvevanSolution solution) => Nodes(solution);

    public bool HasBusinessEntity(BaseEntityEditModel baseEntity, PelvevanSolution solution)
    {
        if (baseEntity == null || solution == null) return false;
        // Reads the business entities straight from the solution's store and compares each
        // BaseEntity reference's name with this base entity's name.
        return SolutionEntityStore.For(solution).Get<BusinessEntityEditModel>()
            .Any(bse => bse.BaseEntity != null && bse.BaseEntity.Any(be => be.Name == baseEntity.Name));
    }

    public bool IsPromotable(BaseEntityEditModel baseEntity, PelvevanSolution solution)
    {
        if (baseEntity?.Properties?.Property == null) return false;
        return baseEntity.Properties.Property.Any(p => p.PrimaryKey) && !HasBusinessEntity(baseEntity, solution);
    }
}
