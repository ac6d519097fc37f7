/*
 * Packs a PelvevanPackage into a zip that holds one JSON entry, and reads packages back from such
 * zip bytes or from plain .json files. It looks in the built-in Templates/Packages folder and in
 * the loaded application's Packages folder. Writing and reading both use PackageJsonSettings,
 * which stores a type name with every object, so the dependency models come back as their own
 * types.
 */
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using Pelvevan.Application;
using Pelvevan.Models;

namespace Pelvevan.Services;

public class PackageService : IPackageService
{
    public const string Extension = ".PelvevanPackage";

    /// <summary>Type names go with every object, so the dependency models come back as their own types.</summary>
    internal static readonly JsonSerializerSettings PackageJsonSettings = new()
    {
        TypeNameHandling = TypeNameHandling.Objects,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        NullValueHandling = NullValueHandling.Ignore,
        Formatting = Formatting.Indented,
    };

    public byte[] GetCompressedPackage(PelvevanPackage package)
    {
        ArgumentNullException.ThrowIfNull(package);
        var json = JsonConvert.SerializeObject(package, PackageJsonSettings);
        using var stream = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable after the archive is disposed, which is when the
        // zip is finished; ToArray runs only after this block for that reason.
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, leaveOpen: true))
        {
            // A blank name falls back, so Name "  " gives the entry "package.json".
            var name = string.IsNullOrWhiteSpace(package.Name) ? "package" : package.Name;
            var entry = zip.CreateEntry(name + ".json", CompressionLevel.Optimal);
            // A UTF-8 encoding without a byte order mark.
            using var writer = new StreamWriter(entry.Open(), new UTF8Encoding(false));
            writer.Write(json);
        }
        return stream.ToArray();
    }

    /// <summary>Reads a package from a .PelvevanPackage zip (its first .json entry).</summary>
    public static PelvevanPackage ReadCompressedPackage(byte[] bytes)
    {
        using var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read);
        // The first .json entry in archive order is taken, matched case-insensitively, so "A.JSON"
        // counts.
        var entry = zip.Entries.FirstOrDefault(e => e.FullName.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                    ?? throw new InvalidDataException("The package holds no .json entry.");
        using var reader = new StreamReader(entry.Open(), Encoding.UTF8);
        return JsonConvert.DeserializeObject<PelvevanPackage>(reader.ReadToEnd(), PackageJsonSettings);
    }

    private static IEnumerable<string> PackageFolders()
    {
        // The built-in folder comes first; the application's folder is added only when a loaded
        // application has a non-blank path.
        yield return Path.Combine(AppContext.BaseDirectory, "Templates", "Packages");
        var applicationPath = PelvevanApplication.Instance?.Configuration?.ApplicationPath;
        if (!string.IsNullOrWhiteSpace(applicationPath)) yield return Path.Combine(applicationPath, "Packages");
    }

    public async Task<List<PelvevanPackage>> GetDefaultPackages()
    {
        var packages = new List<PelvevanPackage>();
        foreach (var folder in PackageFolders().Where(Directory.Exists))
        {
            // Files are read in name order, so packages are listed in that order within each
            // folder.
            foreach (var file in Directory.EnumerateFiles(folder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                try
                {
                    PelvevanPackage package = null;
                    // Other extensions leave package null and are skipped.
                    if (file.EndsWith(Extension, StringComparison.OrdinalIgnoreCase))
                    {
                        package = ReadCompressedPackage(await File.ReadAllBytesAsync(file));
                    }
                    else if (file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                    {
                        package = JsonConvert.DeserializeObject<PelvevanPackage>(await File.ReadAllTextAsync(file), PackageJsonSettings);
                    }
                    // JSON that deserializes to null, such as the literal null, is dropped too.
                    if (package != null) packages.Add(package);
                }
                catch (Exception e) when (e is JsonException or InvalidDataException or IOException)
                {
                    // Only JSON, zip-format and IO failures are logged and skipped; any other
                    // exception ends the whole scan.
                    Console.Error.WriteLine($"Package {file} is not read: {e.Message}");
                }
            }
        }
        return packages;
    }
}
