/*
 * Serves the solution's business entity models with their base entity references resolved to base
 * entity models. OnBusinessEntityListAffected tells subscribers when the list changes: it fires
 * after a successful duplicate and through RaiseListAffected, which EditorService calls after a
 * promotion or clone. The service also builds the pair of methods that set a boolean property to 1
 * and to 0.
 */
using System.Xml;
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Services.EditorServices;

public class BusinessEntityEditService : SolutionEntityEditService<BusinessEntityEditModel>, IBusinessEntityEditService
{
    /// <summary>
    /// Subscribers get the solution and the list as List returns it, without the base entity
    /// resolution that GetList adds.
    /// </summary>
    public event Action<PelvevanSolution, List<BusinessEntityEditModel>> OnBusinessEntityListAffected;

    public List<BusinessEntityEditModel> GetList(PelvevanSolution solution) => WithBaseEntities(solution, List(solution));

    public List<BusinessEntityEditModel> GetList(string solutionId) => GetList(SolutionById(solutionId));

    /// <summary>
    /// Every call runs GetList, so the references are resolved again before the case-sensitive name
    /// match.
    /// </summary>
    public BusinessEntityEditModel Get(PelvevanSolution solution, string name)
        => string.IsNullOrEmpty(name) ? null : GetList(solution).FirstOrDefault(x => x.Name == name);

    /// <summary>
    /// Resolves each business entity's base entity references (BaseEntity elements, by name) to
    /// the solution's base entity models, which the screens read through BaseEntities.
    /// </summary>
    private static List<BusinessEntityEditModel> WithBaseEntities(PelvevanSolution solution, List<BusinessEntityEditModel> list)
    {
        if (solution == null) return list;
        var baseEntities = SolutionEntityStore.For(solution).Get<Pelvevan.Models.EditModel.BaseEntityEditModel>();
        // A reference whose name matches no base entity is dropped rather than kept as null, so
        // BaseEntities can be shorter than BaseEntity.
        foreach (var businessEntity in list)
            businessEntity.BaseEntities = businessEntity.BaseEntity
                .Select(reference => baseEntities.FirstOrDefault(x => x.Name == reference.Name))
                .Where(x => x != null).ToList();
        return list;
    }

    public List<Property> GetBaseEntity(BusinessEntityEditModel businessEntity)
    {
        if (businessEntity?.BaseEntity == null) return new List<Property>();
        // The reference whose Behaviour is "Main" is preferred, then the first reference. No
        // references gives an empty list. The result is a new list over the same Property objects.
        var main = businessEntity.BaseEntity.FirstOrDefault(x => x.Behaviour == "Main") ?? businessEntity.BaseEntity.FirstOrDefault();
        return main?.Property?.ToList() ?? new List<Property>();
    }

    public List<XmlElement> GetBusinessEntityNodes(PelvevanSolution solution) => Nodes(solution);

    public bool Duplicate(PelvevanSolution solution, BusinessEntityEditModel businessEntity)
    {
        // The event fires only when the duplicate was made.
        var done = DuplicateModel(solution, businessEntity);
        if (done) RaiseListAffected(solution);
        return done;
    }

    /// <summary>Tells the subscribers that the solution's list of business entities changed.</summary>
    public void RaiseListAffected(PelvevanSolution solution)
        => OnBusinessEntityListAffected?.Invoke(solution, List(solution));

    public List<Method> GenerateTrueBooleanMethod(string businessEntityName, string setToTrueMethodName, string setToFalseMethodName, string propertyName)
    {
        // Errors is cleared at the start, so afterwards it holds only this call's error.
        Errors.Clear();
        if (string.IsNullOrWhiteSpace(propertyName))
        {
            Errors.Add(new Error($"No property of {businessEntityName} is chosen for the boolean methods."));
            return new List<Method>();
        }
        // Set-to-true comes first. For example, property "IsActive" with method names "Activate"
        // and "Deactivate" gives Activate with IsActive = "1" and Deactivate with IsActive = "0".
        return new List<Method>
        {
            BooleanMethod(setToTrueMethodName, propertyName, "1"),
            BooleanMethod(setToFalseMethodName, propertyName, "0"),
        };
    }

    private static Method BooleanMethod(string name, string propertyName, string value)
    {
        // UiName starts equal to Name. The parameter value is text, not a bool.
        var method = new Method { Name = name, UiName = name };
        method.Parameters ??= new();
        method.Parameters.Parameter ??= new();
        method.Parameters.Parameter.Add(new Parameter { PropertyName = propertyName, Value = value });
        return method;
    }
}
