using Pelvevan.Application;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;

namespace Pelvevan.Services.EditorServices;

public class PelvevanControllerEditService : SolutionEntityEditService<BusinessControllerEditModel>, IPelvevanControllerEditService
{
    public List<BusinessControllerEditModel> GetControllersList(PelvevanSolution solution) => List(solution);

    public BusinessControllerEditModel GetController(PelvevanSolution solution, string name)
        => string.IsNullOrEmpty(name) ? null : List(solution).FirstOrDefault(x => x.Name == name);

    public List<string> GetControllersName(PelvevanSolution solution)
        => Nodes(solution).Select(n => n.GetAttribute("name")).ToList();

    public BusinessControllerEditModel CloneController(PelvevanSolution solution, BusinessControllerEditModel controller, string newControllerName, string newSbeName)
    {
        ArgumentNullException.ThrowIfNull(controller);
        var store = SolutionEntityStore.For(solution);
        var clone = SolutionEntityStore.Copy(controller);
        clone.Name = newControllerName;

        var sbeName = controller.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name;
        if (!string.IsNullOrEmpty(newSbeName) && clone.PelvevanBusinessEntities?.PelvevanBusinessEntity != null)
        {
            clone.PelvevanBusinessEntities.PelvevanBusinessEntity.Name = newSbeName;

            // The served entity is copied too, so the new controller has its own.
            var sbe = store.Get<PelvevanBusinessEntityEditModel>().FirstOrDefault(x => x.Name == sbeName);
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
