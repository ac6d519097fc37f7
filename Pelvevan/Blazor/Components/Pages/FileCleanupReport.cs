/*
 * Builds two lists from the disk: files in the Xml folder that the loaded application does not
 * claim, and every file under Xml/Backup. It then deletes the ones the user ticks. Scan rebuilds
 * both lists and clears the selection; it runs on init, on "Scan again" and after each delete. The
 * selected set holds the full paths of ticked rows. DeleteSelected removes only paths still in the
 * last scan's lists, then scans again so the tables match the disk. message and error feed the two
 * alert lines above the tables.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Blazor.ExtendedServices;

namespace Pelvevan.Blazor.Components.Pages;

/// <summary>
/// "Garbage file cleaning": lists the files in the application's Xml folder that the loaded
/// application does not use, and its backup copies, and deletes the ones the user selects.
/// A file is in use when it is PelvevanApplication.xml, a loaded solution's configuration file, or
/// a file beside it named after that solution ("{Name}_...", its JSON configurations).
/// </summary>
public class FileCleanupReport : ComponentBase
{
    [Inject] private IServiceProvider Services { get; set; }

    /// <summary>
    /// Both lists are replaced as a whole by each Scan.
    /// </summary>
    private List<CleanupFile> unused = new();
    private List<CleanupFile> backups = new();
    /// <summary>
    /// Keys are CleanupFile.FullPath values, compared ordinally just as the allowed set in
    /// DeleteSelected compares them.
    /// </summary>
    private readonly HashSet<string> selected = new(StringComparer.Ordinal);
    /// <summary>
    /// Set only after a delete and cleared by "Scan again", whereas error is cleared by every Scan.
    /// </summary>
    private string message;
    private string error;

    /// <summary>One file the report offers for deletion.</summary>
    public record CleanupFile(string FullPath, string Name, long Length, DateTime LastWriteTime);

    protected override void OnInitialized() => Scan();

    /// <summary>Fills the two lists from the disk.</summary>
    private void Scan()
    {
        // Starting from empty lists and no selection means a file that has gone, or is now in use,
        // cannot stay ticked.
        unused = new();
        backups = new();
        selected.Clear();
        error = null;

        var application = PelvevanApplication.Instance;
        var applicationPath = application?.Configuration?.ApplicationPath;
        if (string.IsNullOrWhiteSpace(applicationPath))
        {
            error = "No application is loaded.";
            return;
        }

        var xmlFolder = Path.Combine(applicationPath, PelvevanApplication.XmlFolderName);
        if (!Directory.Exists(xmlFolder))
        {
            error = "The folder " + xmlFolder + " does not exist.";
            return;
        }

        // Full paths with case-insensitive comparison, so differently written paths to the same
        // file match.
        var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            Path.GetFullPath(Path.Combine(xmlFolder, PelvevanApplication.ApplicationFileName)),
        };
        // For a solution "Shop", both "Shop_Solution.xml" and "Shop_Forms.json" count as in use,
        // but "Shop.xml" does not, because the prefix includes the underscore.
        var prefixes = new List<string>();
        foreach (var solution in application.Solutions)
        {
            // A solution's file can be named in its entry instead of following
            // {Name}_Solution.xml, so it is also added by its path.
            var file = solution.ConfigurationManager?.ConfigurationFilePath;
            if (!string.IsNullOrWhiteSpace(file))
                used.Add(Path.GetFullPath(file));
            if (!string.IsNullOrWhiteSpace(solution.Configuration?.Name))
                prefixes.Add(solution.Configuration.Name + "_");
        }

        try
        {
            // Top-level files only, so the Backup subfolder's contents never appear among the
            // unused files.
            foreach (var path in Directory.EnumerateFiles(xmlFolder))
            {
                var name = Path.GetFileName(path);
                if (used.Contains(Path.GetFullPath(path)) || prefixes.Any(p => name.StartsWith(p, StringComparison.OrdinalIgnoreCase)))
                    continue;
                unused.Add(Describe(path));
            }

            var backupFolder = Path.Combine(xmlFolder, "Backup");
            if (Directory.Exists(backupFolder))
            {
                // All backup files, including those in subfolders, newest first.
                backups = Directory.EnumerateFiles(backupFolder, "*", SearchOption.AllDirectories)
                    .Select(Describe)
                    .OrderByDescending(x => x.LastWriteTime)
                    .ToList();
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // An I/O or access error keeps whatever was gathered before it, and the unused list is
            // still sorted below.
            error = "The folder could not be read: " + ex.Message;
        }

        unused = unused.OrderBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToList();
    }

    /// <summary>
    /// Length and time are read now; a file that vanished since enumeration throws
    /// FileNotFoundException, an IOException, which the handler in Scan catches.
    /// </summary>
    private static CleanupFile Describe(string path)
    {
        var info = new FileInfo(path);
        return new CleanupFile(info.FullName, info.Name, info.Length, info.LastWriteTime);
    }

    private void Toggle(string path, bool on)
    {
        if (on)
            selected.Add(path);
        else
            selected.Remove(path);
    }

    private async Task DeleteSelected()
    {
        if (selected.Count == 0)
            return;

        // The confirmation is asked only when the JS handler service is registered; without it,
        // deletion goes ahead directly.
        var jsHandler = Services.GetService(typeof(IPelvevanJsHandler)) as IPelvevanJsHandler;
        if (jsHandler != null && !await jsHandler.Confirm("Delete " + selected.Count + " file(s)? This cannot be undone."))
            return;

        var deleted = 0;
        var failures = new List<string>();
        // The selection is intersected with the paths of the current lists, so only a file this
        // report listed can be deleted.
        var allowed = unused.Concat(backups).Select(x => x.FullPath).ToHashSet(StringComparer.Ordinal);
        foreach (var path in selected.Where(allowed.Contains).ToList())
        {
            try
            {
                // File.Delete does not throw for a file that is already missing, so such a path
                // still counts as deleted.
                File.Delete(path);
                deleted++;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                failures.Add(Path.GetFileName(path) + ": " + ex.Message);
            }
        }

        // Scan clears error, so the message and any failures are set after it and survive into the
        // next render.
        Scan();
        message = deleted + " file(s) deleted.";
        if (failures.Count > 0)
            error = "Not deleted: " + string.Join("; ", failures);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pelvevan-file-cleanup p-2");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "mb-2");
        builder.OpenElement(4, "button");
        builder.AddAttribute(5, "type", "button");
        builder.AddAttribute(6, "class", "btn btn-sm btn-outline-primary me-2");
        // Clears the delete message as well; Scan alone leaves it in place.
        builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { message = null; Scan(); }));
        builder.AddContent(8, "Scan again");
        builder.CloseElement();
        builder.OpenElement(9, "button");
        builder.AddAttribute(10, "type", "button");
        builder.AddAttribute(11, "class", "btn btn-sm btn-danger");
        builder.AddAttribute(12, "disabled", selected.Count == 0);
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteSelected));
        builder.AddContent(14, "Delete selected (" + selected.Count + ")");
        builder.CloseElement();
        builder.CloseElement();

        if (!string.IsNullOrEmpty(message))
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "alert alert-success py-1");
            builder.AddContent(17, message);
            builder.CloseElement();
        }
        if (!string.IsNullOrEmpty(error))
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "alert alert-danger py-1");
            builder.AddContent(20, error);
            builder.CloseElement();
        }

        BuildSection(builder, 21, "Files no solution uses", unused);
        BuildSection(builder, 22, "Backup copies", backups);

        builder.CloseElement();
    }

    /// <summary>
    /// Each section opens its own region, so the sequence numbers inside restart at 0 and the two
    /// calls with 21 and 22 do not clash.
    /// </summary>
    private void BuildSection(RenderTreeBuilder builder, int sequence, string title, List<CleanupFile> files)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "h6");
        builder.AddAttribute(1, "class", "mt-3");
        builder.AddContent(2, title + " (" + files.Count + ")");
        builder.CloseElement();

        if (files.Count == 0)
        {
            builder.OpenElement(3, "p");
            builder.AddAttribute(4, "class", "text-muted");
            builder.AddContent(5, "None.");
            builder.CloseElement();
            builder.CloseRegion();
            return;
        }

        builder.OpenElement(6, "table");
        builder.AddAttribute(7, "class", "table table-sm");
        builder.AddMarkupContent(8, "<thead><tr><th></th><th>File</th><th>Size</th><th>Changed</th></tr></thead>");
        builder.OpenElement(9, "tbody");
        foreach (var file in files)
        {
            var path = file.FullPath;
            builder.OpenElement(10, "tr");
            // Keying rows by path keeps each checkbox tied to its own file when rows are added or
            // removed between scans.
            builder.SetKey(path);
            builder.OpenElement(11, "td");
            builder.OpenElement(12, "input");
            builder.AddAttribute(13, "type", "checkbox");
            builder.AddAttribute(14, "checked", selected.Contains(path));
            // A checkbox change usually carries a bool, and the string "true" is accepted
            // otherwise; anything else counts as unticked.
            builder.AddAttribute(15, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Toggle(path, e.Value is bool b ? b : string.Equals(e.Value?.ToString(), "true", StringComparison.OrdinalIgnoreCase))));
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(16, "td");
            builder.AddContent(17, file.Name);
            builder.CloseElement();
            builder.OpenElement(18, "td");
            builder.AddContent(19, FormatSize(file.Length));
            builder.CloseElement();
            builder.OpenElement(20, "td");
            builder.AddContent(21, file.LastWriteTime.ToString("yyyy-MM-dd HH:mm"));
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Binary units with one decimal: 1023 gives "1023 B", 1536 gives "1.5 KB" and 5242880 gives
    /// "5.0 MB".
    /// </summary>
    private static string FormatSize(long bytes) =>
        bytes < 1024 ? bytes + " B" : bytes < 1024 * 1024 ? (bytes / 1024.0).ToString("0.0") + " KB" : (bytes / (1024.0 * 1024)).ToString("0.0") + " MB";
}
