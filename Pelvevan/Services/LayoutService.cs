/*
 * Loads and saves the loaded application's page layouts as one JSON file, with a static cache and
 * one semaphore shared by every instance so reads and writes never overlap. Reads return the
 * cached object while the path is unchanged and attach change trackers; saves go through a
 * temporary file and make the saved object the cache.
 */
using Newtonsoft.Json;
using Pelvevan.Application;
using Pelvevan.Models.Layouts;

namespace Pelvevan.Services;

public class LayoutService : ILayoutService
{
    public const string FileName = "PelvevanLayouts.json";

    /// <summary>
    /// Get waits on it synchronously, Save asynchronously.
    /// </summary>
    private static readonly SemaphoreSlim Gate = new(1, 1);
    private static PelvevanLayouts cached;
    /// <summary>
    /// The cache is used only while this matches the current path, so loading another application
    /// rereads its own file.
    /// </summary>
    private static string cachedPath;

    /// <summary>{ApplicationPath}/Xml/PelvevanLayouts.json of the loaded application.</summary>
    internal static string LayoutsPath()
    {
        var applicationPath = PelvevanApplication.Instance?.Configuration?.ApplicationPath
                              ?? throw new InvalidOperationException("No application is loaded.");
        return Path.Combine(applicationPath, PelvevanApplication.XmlFolderName, FileName);
    }

    public PelvevanLayouts GetPelvevanLayouts(bool useCache = true)
    {
        // Resolved before taking the gate, so a missing application throws without holding it.
        var path = LayoutsPath();
        Gate.Wait();
        try
        {
            // A cache hit still passes through WithTrackers, which gives trackers to layouts saved
            // or added without one.
            if (useCache && cached != null && cachedPath == path) return WithTrackers(cached);
            PelvevanLayouts layouts = null;
            if (File.Exists(path))
            {
                layouts = JsonConvert.DeserializeObject<PelvevanLayouts>(File.ReadAllText(path), SolutionService.JsonSettings);
            }
            // A missing or empty file yields an empty layout list, never null.
            layouts ??= new PelvevanLayouts();
            layouts.Layouts ??= new();
            WithTrackers(layouts);
            cached = layouts;
            cachedPath = path;
            return layouts;
        }
        finally
        {
            Gate.Release();
        }
    }

    /// <summary>
    /// Every layout records its own unsaved changes (the layouts page asks before leaving a
    /// changed one).
    /// </summary>
    private static PelvevanLayouts WithTrackers(PelvevanLayouts layouts)
    {
        foreach (var layout in layouts.Layouts.Where(x => x != null && x.ChangeTracker == null))
        {
            layout.AttachTracker(new Pelvevan.Models.EditModel.ChangeTracker(), true);
        }
        return layouts;
    }

    public async Task SavePelvevanLayouts(PelvevanLayouts layouts)
    {
        ArgumentNullException.ThrowIfNull(layouts);
        var path = LayoutsPath();
        await Gate.WaitAsync();
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            // Writing a temporary file and moving it over the target means a failed write leaves
            // the previous file in place.
            var temporary = path + ".tmp";
            await File.WriteAllTextAsync(temporary, JsonConvert.SerializeObject(layouts, SolutionService.JsonSettings));
            File.Move(temporary, path, true);
            // The saved object itself becomes the cache, so later cached reads return this
            // instance.
            cached = layouts;
            cachedPath = path;
        }
        finally
        {
            Gate.Release();
        }
    }
}
