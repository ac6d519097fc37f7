using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Application;
using Pelvevan.Services;

/// <summary>
/// Base of the components that work on one solution of the loaded application.
/// <para>
/// <see cref="Solution"/> is taken from a cascading value named "Solution" when an ancestor
/// supplies one. When the component is given a "SolutionId" parameter (a route segment or an
/// attribute; derived pages declare it themselves), the solution is resolved from that id through
/// <see cref="ISolutionService"/> before the component's own lifecycle methods run, so a page
/// opened by its URL has its solution at once.
/// </para>
/// <para>
/// Neither member is a component parameter here: many derived components declare their own
/// <c>[Parameter] SolutionId</c> or <c>[CascadingParameter(Name = "Solution")] Solution</c>, and
/// Blazor refuses two parameters of the same name in one type hierarchy. The cascading value is
/// therefore received through a property with a name of its own.
/// </para>
/// </summary>
public class PelvevanSolutionComponentBase : ComponentBase
{
    private string solutionId;

    [Inject]
    private IServiceProvider PelvevanSolutionServices { get; set; }

    /// <summary>
    /// Receives the cascading "Solution". A missing cascade leaves the current solution as it is,
    /// so one resolved from an id or set by the component itself is kept.
    /// </summary>
    [CascadingParameter(Name = "Solution")]
    private PelvevanSolution PelvevanCascadedSolution
    {
        get => Solution;
        set
        {
            if (value != null)
                Solution = value;
        }
    }

    /// <summary>The solution this component works on; null until one is cascaded, resolved or set.</summary>
    public PelvevanSolution Solution { get; set; }

    /// <summary>
    /// The id of the solution: the one last given as a "SolutionId" parameter, else the id of
    /// <see cref="Solution"/>. Setting it resolves the solution of that id.
    /// </summary>
    public string SolutionId
    {
        get => solutionId ?? Solution?.Configuration?.ID;
        set
        {
            solutionId = string.IsNullOrWhiteSpace(value) ? null : value;
            if (solutionId != null)
                Solution = FindSolution(solutionId);
        }
    }

    public override Task SetParametersAsync(ParameterView parameters)
    {
        // The derived page's own SolutionId parameter (string or Guid) is read here, before its
        // OnInitialized/OnParametersSet, and only a changed id triggers a new lookup.
        if (parameters.TryGetValue<object>("SolutionId", out var id) && id != null)
        {
            var text = id.ToString();
            if (!string.IsNullOrWhiteSpace(text) && !(id is Guid g && g == Guid.Empty)
                && (Solution == null || !string.Equals(solutionId, text, StringComparison.OrdinalIgnoreCase)))
            {
                SolutionId = text;
            }
        }

        return base.SetParametersAsync(parameters);
    }

    /// <summary>
    /// Looks the solution up through the registered <see cref="ISolutionService"/> (ids are
    /// matched without regard to case).
    /// </summary>
    protected PelvevanSolution FindSolution(string id)
    {
        if (string.IsNullOrWhiteSpace(id))
            return null;

        var service = PelvevanSolutionServices?.GetService<ISolutionService>();
        if (service == null)
            return null;

        return service.GetSolutionById(id);
    }
}
