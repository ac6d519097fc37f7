/*
 * Serves a solution's business controllers and clones them. Each list read goes through
 * WithBusinessEntities, which links every controller to the pelvevan business entity it serves,
 * and that entity to its business entity and list, so GetController also returns linked models.
 * CloneController copies a controller through its XML form and, when given a new name, adds a copy
 * of the served entity to the store. The cloned controller itself is not applied.
 */
using Pelvevan.Application;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;

namespace Pelvevan.Services.EditorServices;

public class PelvevanControllerEditService : SolutionEntityEditService<BusinessControllerEditModel>, IPelvevanControllerEditService
{
    public List<BusinessControllerEditModel> GetControllersList(PelvevanSolution solution) => WithBusinessEntities(solution, List(solution));

    public BusinessControllerEditModel GetController(PelvevanSolution solution, string name)
        => string.IsNullOrEmpty(name) ? null : GetControllersList(solution).FirstOrDefault(x => x.Name == name);

    /// <summary>
    /// Resolves each controller's served pelvevan business entity (PelvevanBusinessEntities, by
    /// name) to the solution's model, and that one's business entity and list (by name), which
    /// the screens read through PelvevanBusinessEntity.
    /// </summary>
    private static List<BusinessControllerEditModel> WithBusinessEntities(PelvevanSolution solution, List<BusinessControllerEditModel> list)
    {
        // Without a solution there is no store, so the list comes back unlinked.
        if (solution == null) return list;
        var store = SolutionEntityStore.For(solution);
        var sbes = store.Get<PelvevanBusinessEntityEditModel>();
        var businessEntities = store.Get<Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel>();
        var lists = store.Get<Pelvevan.Models.EditModel.BusinessEnitytList.BusinessEntityListEditModel>();
        foreach (var controller in list)
        {
            // A controller whose name is missing or matches no entity gets a null
            // PelvevanBusinessEntity, which clears any earlier link.
            var sbeName = controller.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name;
            var sbe = string.IsNullOrEmpty(sbeName) ? null : sbes.FirstOrDefault(x => x.Name == sbeName);
            if (sbe != null)
            {
                // These are the store's shared cached instances, so the links are seen by every
                // screen and set again on each read.
                sbe.BusinessEntity = businessEntities.FirstOrDefault(x => x.Name == sbe.BusinessEntityName);
                sbe.BusinessEntityList = string.IsNullOrEmpty(sbe.PelvevanBusinessEntityListName) ? null
                    : lists.FirstOrDefault(x => x.Name == sbe.PelvevanBusinessEntityListName);
            }
            controller.PelvevanBusinessEntity = sbe;
        }
        return list;
    }

    /// <summary>
    /// Names come straight from each node's name attribute; a node without that attribute gives an
    /// empty string.
    /// </summary>
    public List<string> GetControllersName(PelvevanSolution solution)
        => Nodes(solution).Select(n => n.GetAttribute("name")).ToList();

    public BusinessControllerEditModel CloneController(PelvevanSolution solution, BusinessControllerEditModel controller, string newControllerName, string newSbeName)
    {
        ArgumentNullException.ThrowIfNull(controller);
        var store = SolutionEntityStore.For(solution);
        var clone = SolutionEntityStore.Copy(controller);
        clone.Name = newControllerName;

        // The original's served name is read here to find the entity to copy, because the clone's
        // reference is renamed next.
        var sbeName = controller.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name;
        if (!string.IsNullOrEmpty(newSbeName) && clone.PelvevanBusinessEntities?.PelvevanBusinessEntity != null)
        {
            clone.PelvevanBusinessEntities.PelvevanBusinessEntity.Name = newSbeName;

            // The served entity is copied too, so the new controller has its own.
            var sbe = store.Get<PelvevanBusinessEntityEditModel>().FirstOrDefault(x => x.Name == sbeName);
            // The entity copy is skipped when newSbeName is already taken, so the clone then
            // serves the existing entity of that name.
            if (sbe != null && !store.Get<PelvevanBusinessEntityEditModel>().Any(x => x.Name == newSbeName))
            {
                var sbeClone = SolutionEntityStore.Copy(sbe);
                sbeClone.Name = newSbeName;
                store.Apply(sbeClone);
            }
        }
        return clone;
    }
}
