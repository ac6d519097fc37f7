/*
 * Serves a solution's pelvevan business entities from the shared cached list and deletes the ones
 * no controller serves. DeleteOrphanSbe checks the controllers first, then removes every model of
 * that name through the store, and raises OnSolutionChanged only after a removal. CleanCache drops
 * just this kind's cached list.
 */
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;

namespace Pelvevan.Services.EditorServices;

public class PelvevanBusinessEntityEditService : SolutionEntityEditService<PelvevanBusinessEntityEditModel>, IPelvevanBusinessEntityEditService
{
    public event Action<PelvevanSolution> OnSolutionChanged;

    public List<PelvevanBusinessEntityEditModel> GetList(PelvevanSolution solution) => List(solution);

    public List<PelvevanBusinessEntityEditModel> GetList(string solutionId) => List(SolutionById(solutionId));

    public PelvevanActionResult DeleteOrphanSbe(PelvevanSolution solution, string name)
    {
        // Errors is cleared so the result carries only this call's messages.
        Errors.Clear();
        if (solution == null || string.IsNullOrEmpty(name))
        {
            Errors.Add(new Error("No pelvevan business entity is given."));
            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.FAIL, Errors, "Nothing deleted");
        }

        var store = SolutionEntityStore.For(solution);
        // A controller serves the entity when its PelvevanBusinessEntities reference has this
        // name; a null anywhere on that path counts as not served.
        var served = store.Get<BusinessControllerEditModel>()
            .Any(c => c.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name == name);
        if (served)
        {
            Errors.Add(new Error($"{name} is served by a business controller and is not an orphan."));
            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.FAIL, Errors, name + " is not deleted");
        }

        var orphans = List(solution).Where(x => x.Name == name).ToList();
        if (orphans.Count == 0)
        {
            Errors.Add(new Error($"{name} is not found."));
            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.FAIL, Errors, name + " is not found");
        }
        // Every model with the name is removed, so duplicates in the list go together.
        foreach (var sbe in orphans) store.Remove(sbe);
        OnSolutionChanged?.Invoke(solution);
        return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.SUCCESS, Errors, name + " is deleted");
    }

    public void CleanCache(PelvevanSolution solution)
    {
        if (solution != null) SolutionEntityStore.For(solution).Reload<PelvevanBusinessEntityEditModel>();
    }
}
