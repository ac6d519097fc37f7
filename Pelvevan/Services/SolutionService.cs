using System.Collections.Concurrent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Pelvevan.Application;
using Pelvevan.Blazor.Users;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Services;

public class SolutionService : ISolutionService
{
    /// <summary>Type names go with the polymorphic parts (actions, grid items ...), so they come back as written.</summary>
    internal static readonly JsonSerializerSettings JsonSettings = new()
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        NullValueHandling = NullValueHandling.Ignore,
        Formatting = Formatting.Indented,
    };

    private static readonly object FileGate = new();
    private readonly IServiceProvider serviceProvider;
    /// <summary>The id of the solution <see cref="GetCurrentSolution"/> found in the address last (this service is one per circuit).</summary>
    private string lastSolutionId;
    /// <summary>The id of the solution each signed-in user's address named last, in any circuit (by user name).</summary>
    private static readonly ConcurrentDictionary<string, string> LastSolutionIdByUser = new(StringComparer.OrdinalIgnoreCase);

    public SolutionService(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
    }

    private static IEnumerable<PelvevanSolution> Solutions
        => PelvevanApplication.Instance?.Solutions ?? Enumerable.Empty<PelvevanSolution>();

    public PelvevanSolution GetSolutionById(string solutionId)
    {
        if (string.IsNullOrWhiteSpace(solutionId)) return null;
        var id = solutionId.Trim();
        return Solutions.FirstOrDefault(s => string.Equals(s.Configuration?.ID, id, StringComparison.OrdinalIgnoreCase));
    }

    public PelvevanSolution GetSolution(string solutionName)
    {
        if (string.IsNullOrWhiteSpace(solutionName)) return null;
        return Solutions.FirstOrDefault(s => string.Equals(s.Configuration?.Name, solutionName.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The solution named by the address, or else the one this circuit's address named last, or
    /// else the one the signed-in user's address named last (pages such as
    /// /Preview/{controllerName} have no solution id of their own, and a reload starts a new circuit).
    /// </summary>
    public PelvevanSolution GetCurrentSolution()
    {
        string uri;
        try
        {
            var navigationManager = serviceProvider.GetService<NavigationManager>();
            uri = navigationManager?.Uri;
        }
        catch (InvalidOperationException)
        {
            // No address outside a circuit (the navigation manager is not initialized).
            return null;
        }
        if (string.IsNullOrEmpty(uri)) return LastSolution();

        var segments = new Uri(uri).AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries)
            .Select(Uri.UnescapeDataString)
            .ToList();
        var editor = segments.FindIndex(s => string.Equals(s, "Editor", StringComparison.OrdinalIgnoreCase));
        var solution = editor >= 0 && editor + 1 < segments.Count ? GetSolutionById(segments[editor + 1]) : null;
        solution ??= segments.Select(GetSolutionById).FirstOrDefault(s => s != null);
        if (solution == null) return LastSolution();
        // Kept by id, so that a reloaded application hands out its own solution.
        lastSolutionId = solution.Configuration.ID;
        var userName = SignedInUserName();
        if (userName != null) LastSolutionIdByUser[userName] = lastSolutionId;
        return solution;
    }

    private PelvevanSolution LastSolution()
        => GetSolutionById(lastSolutionId ?? LastSolutionIdByUser.GetValueOrDefault(SignedInUserName() ?? ""));

    private string SignedInUserName()
        => (serviceProvider.GetService<AuthenticationStateProvider>() as PelvevanAuthenticationStateProvider)?.CurrentUser?.UserName;

    /// <summary>The JSON file beside the solution's XML file ("X_Solution.xml" -> "X_Solution.json").</summary>
    internal static string ConfigurationsPath(PelvevanSolution solution)
    {
        var xmlPath = solution.ConfigurationManager?.ConfigurationFilePath;
        if (string.IsNullOrEmpty(xmlPath))
        {
            throw new InvalidOperationException($"Solution {solution.Configuration?.Name} has no configuration file.");
        }
        return Path.ChangeExtension(xmlPath, ".json");
    }

    public SolutionConfigurations GetSolutionConfigurations(PelvevanSolution solution)
    {
        if (solution == null) return null;
        lock (FileGate)
        {
            if (solution.SolutionConfigurations != null)
            {
                // A page that let go of the configurations, or of a part of them, detaches its
                // tracker (the save button, a closed menu editor): every reader gets all of them
                // tracked again, by the tracker they still have or by a new one.
                var configurationsTracker = solution.SolutionConfigurations.ChangeTracker ?? new Pelvevan.Models.EditModel.ChangeTracker();
                solution.SolutionConfigurations.AttachTracker(configurationsTracker, true);
                return solution.SolutionConfigurations;
            }

            var path = ConfigurationsPath(solution);
            SolutionConfigurations configurations = null;
            if (File.Exists(path))
            {
                configurations = JsonConvert.DeserializeObject<SolutionConfigurations>(File.ReadAllText(path), JsonSettings);
            }
            configurations ??= new SolutionConfigurations();
            // The editor's pages read the changes made since the last save from this tracker
            // (the save button, the unsaved-changes marks of the dynamic menus).
            configurations.AttachTracker(new Pelvevan.Models.EditModel.ChangeTracker(), true);
            solution.SolutionConfigurations = configurations;
            return solution.SolutionConfigurations;
        }
    }

    public void SaveSolutionConfigurations(PelvevanSolution solution, SolutionConfigurations solutionConfigurations)
    {
        ArgumentNullException.ThrowIfNull(solution);
        lock (FileGate)
        {
            var configurations = solutionConfigurations ?? solution.SolutionConfigurations ?? new SolutionConfigurations();
            var path = ConfigurationsPath(solution);
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);

            // Written to a temporary file first, so a failed write leaves the old file whole.
            var temporary = path + ".tmp";
            File.WriteAllText(temporary, JsonConvert.SerializeObject(configurations, JsonSettings));
            File.Move(temporary, path, true);
            // Saved: from here on the tracker records the changes made after this save.
            if (configurations.ChangeTracker == null) configurations.AttachTracker(new Pelvevan.Models.EditModel.ChangeTracker(), true);
            else configurations.ChangeTracker.Reset();
            solution.SolutionConfigurations = configurations;
        }
    }

    public void RemoveCache(PelvevanSolution solution)
    {
        if (solution == null) return;
        lock (FileGate)
        {
            solution.SolutionConfigurations = null;
        }
        SolutionEntityStore.For(solution).Reload();
    }
}
