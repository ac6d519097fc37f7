/*
 * Reads the solution entries of the application configuration and writes one changed entry back.
 * SaveSolution replaces the entry's element in the application XML file, saves the file and hands
 * the new element to the application. It then copies the values into the loaded entry, rebuilds
 * the loaded solution's configuration, and updates the cached list. Reading the cache and saving
 * both run under the same lock.
 */
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Pelvevan.Application;
using Pelvevan.Configuration;
using Pelvevan.Models.EditModel.Solution;

namespace Pelvevan.Services.EditorServices;

public class ConfigurationEditService : IConfigurationEditService
{
    /// <summary>
    /// The root is named "Solution" so the serialized entry has the element name that entries have
    /// in the file.
    /// </summary>
    private static readonly XmlSerializer EntrySerializer = new(typeof(SASolutionEditModel), new XmlRootAttribute("Solution"));

    private readonly IEditorService editorService;
    private readonly object gate = new();
    /// <summary>
    /// The cached entry list. It is null until the first read and is guarded by gate.
    /// </summary>
    private List<SASolutionEditModel> solutions;

    public ConfigurationEditService(IEditorService editorService)
    {
        this.editorService = editorService;
    }

    public List<SASolutionEditModel> GetSolutionConfigurations(bool useCache = true)
    {
        lock (gate)
        {
            // The file is read on the first call or when useCache is false. Callers get the cached
            // list instance itself, so they share it.
            if (!useCache || solutions == null)
            {
                var application = editorService.GetPelvevanApplication();
                solutions = application?.Solutions?.Solution?.ToList() ?? new List<SASolutionEditModel>();
            }
            return solutions;
        }
    }

    public void SaveSolution(SASolutionEditModel solution)
    {
        ArgumentNullException.ThrowIfNull(solution);
        var application = PelvevanApplication.Instance ?? throw new InvalidOperationException("No application is loaded.");
        var file = application.Configuration.ApplicationFile;
        // The file checks run before the lock is taken, so a missing file throws without touching
        // the cache.
        if (file == null || !File.Exists(file)) throw new FileNotFoundException("PelvevanApplication.xml not found!", file);

        lock (gate)
        {
            // 1. The file and the held document: the entry's element is replaced, the rest stays as it is.
            var document = new XmlDocument { PreserveWhitespace = false };
            document.Load(file);
            // The entry is found by both id and name. When none matches, the save throws before
            // the file is changed.
            var target = PelvevanApplication.SolutionEntry(document, solution.SolutionID, solution.Name)
                         ?? throw new InvalidOperationException($"Solution {solution.Name} is not in {PelvevanApplication.ApplicationFileName}.");
            var serialized = new XmlDocument();
            using (var writer = serialized.CreateNavigator()!.AppendChild())
            {
                var namespaces = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace keeps xmlns attributes off the
                // written element.
                namespaces.Add(string.Empty, string.Empty);
                EntrySerializer.Serialize(writer, solution, namespaces);
            }
            // The element belongs to another document, so it must be imported before it can
            // replace the old one. ReplaceChild keeps its place among its siblings.
            var written = (XmlElement)document.ImportNode(serialized.DocumentElement!, true);
            target.ParentNode!.ReplaceChild(written, target);
            document.Save(file);
            application.HoldSolutionEntry(written);

            // 2. The loaded application: its entry takes the values (the entry object stays the
            // one the solution was loaded from), and the solution's configuration is read again.
            var entry = application.EditModel?.Solutions?.Solution?.FirstOrDefault(e => e.SolutionID == solution.SolutionID);
            if (entry != null && !ReferenceEquals(entry, solution))
            {
                // Copies each public instance property that can be read and written and has no
                // index. Reference-typed values such as lists end up shared between the two
                // objects.
                foreach (var property in typeof(SASolutionEditModel).GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                        property.SetValue(entry, property.GetValue(solution));
                }
            }
            // When no loaded entry matched, or the entry is the saved object itself, the
            // configuration is built from the saved object.
            entry ??= solution;
            var loaded = application.Solutions.FirstOrDefault(s => s.Configuration?.ID == solution.SolutionID);
            if (loaded != null)
            {
                var old = loaded.Configuration;
                loaded.Configuration = new PelvevanSolutionConfiguration(entry, application.Configuration.ApplicationPath);
                // The new configuration takes the old one's slot in the application's list, so
                // both places hold the same object. An old configuration not found in the list
                // leaves that list as it was.
                var index = application.Configuration.Solutions.IndexOf(old);
                if (index >= 0) application.Configuration.Solutions[index] = loaded.Configuration;
            }

            // 3. The cached list of entries follows.
            if (solutions != null)
            {
                var index = solutions.FindIndex(e => e.SolutionID == solution.SolutionID);
                // The cache slot takes the saved object, not the loaded entry.
                if (index >= 0) solutions[index] = solution;
            }
        }
    }
}
