using System.Reflection;
using System.Xml;
using Pelvevan.Application;
using Pelvevan.Core;

namespace Pelvevan.Services.EditorServices;

/// <summary>
/// Shared part of the edit services that keep one kind of edit model of a solution's XML: the
/// list (read once, then shared by every screen), the item nodes, the load progress events and
/// the errors of the last operation.
/// </summary>
public abstract class SolutionEntityEditService<T> where T : class
{
    public Errors Errors { get; } = new Errors();

    /// <summary>Raised while a list is read from the XML: (total, complete).</summary>
    public event Action<int, int> OnLoadProgress;

    /// <summary>Raised when a list has been read from the XML.</summary>
    public event Action OnLoadComplete;

    protected List<T> List(PelvevanSolution solution)
    {
        if (solution == null) return new List<T>();
        return SolutionEntityStore.For(solution).Get<T>(
            (total, complete) => OnLoadProgress?.Invoke(total, complete),
            () => OnLoadComplete?.Invoke());
    }

    /// <summary>The loaded solution with this id (case-insensitive), or null.</summary>
    protected static PelvevanSolution SolutionById(string solutionId)
        => string.IsNullOrWhiteSpace(solutionId)
            ? null
            : PelvevanApplication.Instance?.Solutions?.FirstOrDefault(s => string.Equals(s.Configuration?.ID, solutionId.Trim(), StringComparison.OrdinalIgnoreCase));

    protected List<XmlElement> Nodes(PelvevanSolution solution)
    {
        if (solution == null) return new List<XmlElement>();
        return SolutionEntityStore.For(solution).Nodes(SolutionEntityStore.KindOf(typeof(T)));
    }

    internal static string NameOf(object model)
        => model?.GetType().GetProperty("Name", BindingFlags.Public | BindingFlags.Instance)?.GetValue(model) as string;

    internal static void SetName(object model, string name)
        => model.GetType().GetProperty("Name", BindingFlags.Public | BindingFlags.Instance)?.SetValue(model, name);

    /// <summary>"{name}_Copy", or "{name}_Copy2" ... when that is taken.</summary>
    internal static string UniqueName(string name, IEnumerable<string> taken)
    {
        var names = new HashSet<string>(taken.Where(n => n != null), StringComparer.OrdinalIgnoreCase);
        var candidate = name + "_Copy";
        for (var i = 2; names.Contains(candidate); i++) candidate = name + "_Copy" + i;
        return candidate;
    }

    /// <summary>
    /// Adds a copy of the model under a new unique name to the solution's XML and list.
    /// </summary>
    protected bool DuplicateModel(PelvevanSolution solution, T model, Action<T> prepare = null)
    {
        Errors.Clear();
        try
        {
            if (solution == null || model == null)
            {
                Errors.Add(new Error("Nothing to duplicate."));
                return false;
            }
            var list = List(solution);
            var copy = SolutionEntityStore.Copy(model);
            SetName(copy, UniqueName(NameOf(model), list.Select(NameOf)));
            prepare?.Invoke(copy);
            SolutionEntityStore.For(solution).Apply(copy);
            return true;
        }
        catch (Exception e)
        {
            Errors.Add(new Error(e.Message));
            return false;
        }
    }
}
