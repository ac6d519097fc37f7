using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Pelvevan.Configuration;
using Pelvevan.Core;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Application
{
    /// <summary>
    /// The loaded application: {ApplicationPath}/Xml/PelvevanApplication.xml, its solutions (each
    /// with its {Name}_Solution.xml) and the errors met while loading. There is one application per
    /// process, reached through <see cref="Instance"/> and (re)loaded by <see cref="Load"/>.
    /// </summary>
    public class PelvevanApplication
    {
        public const string ApplicationFileName = "PelvevanApplication.xml";
        public const string XmlFolderName = "Xml";

        private static readonly object loadLock = new object();
        private static PelvevanApplication instance = new PelvevanApplication();

        /// <summary>The application loaded last (an empty one before the first load).</summary>
        public static PelvevanApplication Instance => instance;

        public PelvevanApplication()
        {
            Configuration = new PelvevanApplicationConfiguration();
            Solutions = new List<PelvevanSolution>();
            Errors = new Errors();
        }

        public PelvevanApplicationConfiguration Configuration { get; private set; }

        /// <summary>The application model as read from the application file.</summary>
        public PelvevanApplicationEditModel EditModel { get; private set; }

        public List<PelvevanSolution> Solutions { get; private set; }

        /// <summary>Errors met while loading; "PelvevanApplication.xml not found!" when the file is missing.</summary>
        public Errors Errors { get; private set; }

        /// <summary>
        /// Loads the application in the given folder and makes it the <see cref="Instance"/>.
        /// A null path reloads the folder of the current instance. Problems are entries in
        /// <see cref="Errors"/>; the method itself does not throw for a missing or broken file.
        /// </summary>
        public static PelvevanApplication Load(string applicationPath)
        {
            lock (loadLock)
            {
                applicationPath ??= instance?.Configuration?.ApplicationPath ?? AppContext.BaseDirectory;
                var application = new PelvevanApplication();
                application.LoadFrom(Path.GetFullPath(applicationPath));
                instance = application;
                return application;
            }
        }

        private void LoadFrom(string applicationPath)
        {
            Configuration.ApplicationPath = applicationPath;
            var file = Configuration.ApplicationFile;
            if (!File.Exists(file))
            {
                Errors.Add(new Error(file + ": " + ApplicationFileName + " not found!"));
                return;
            }

            var document = new XmlDocument();
            try
            {
                document.Load(file);
                Configuration.ApplicationDocument = document;
                Configuration.ReadLists();
                using var reader = new XmlNodeReader(document);
                EditModel = (PelvevanApplicationEditModel)new XmlSerializer(typeof(PelvevanApplicationEditModel)).Deserialize(reader);
            }
            catch (Exception ex)
            {
                Errors.Add(new Error(ApplicationFileName + " could not be read: " + (ex.InnerException?.Message ?? ex.Message)));
                return;
            }

            foreach (var entry in EditModel?.Solutions?.Solution ?? Enumerable.Empty<Pelvevan.Models.EditModel.Solution.SASolutionEditModel>())
            {
                var configuration = new PelvevanSolutionConfiguration(entry, applicationPath);
                var fileName = string.IsNullOrWhiteSpace(entry.PelvevanBusinessControllerConfigurationFile)
                    ? entry.Name + "_Solution.xml"
                    : entry.PelvevanBusinessControllerConfigurationFile;
                var manager = new ConfigurationManager
                {
                    ApplicationPath = applicationPath,
                    ConfigurationFilename = Path.Combine(XmlFolderName, fileName),
                };
                manager.LoadConfiguration();
                manager.Saved = () => SaveSolutionEntry(entry);
                foreach (var error in manager.Errors)
                {
                    Errors.Add(new Error(entry.Name + ": " + error.Message));
                }
                Configuration.Solutions.Add(configuration);
                Solutions.Add(new PelvevanSolution(configuration, manager));
            }
            Configuration.IsChanged = false;
        }

        /// <summary>
        /// Writes the application file: the application model (with the changes made to its
        /// solutions' entries, listing only the solutions still in <see cref="Solutions"/>) and
        /// the values changed through <see cref="Configuration"/>. With
        /// <paramref name="saveBackup"/> the file as it was is first copied to
        /// Xml/Backup/PelvevanApplication_{yyyyMMddHHmmssfff}.xml.
        /// </summary>
        public void SaveConfiguration(bool saveBackup = false)
        {
            var file = Configuration.ApplicationFile ?? throw new InvalidOperationException("The application has no path.");
            Directory.CreateDirectory(Path.GetDirectoryName(file));

            if (saveBackup && File.Exists(file))
            {
                var backupFolder = Path.Combine(Path.GetDirectoryName(file), "Backup");
                Directory.CreateDirectory(backupFolder);
                var backupFile = Path.Combine(backupFolder,
                    Path.GetFileNameWithoutExtension(ApplicationFileName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xml");
                File.Copy(file, backupFile, false);
            }

            BuildDocument().Save(file);
            // Read back from the file, so the held document is exactly what was written and keeps
            // the file's BaseURI.
            var saved = new XmlDocument();
            saved.Load(file);
            Configuration.ApplicationDocument = saved;
            Configuration.IsChanged = false;
        }

        /// <summary>
        /// Writes a solution's variables and directories (kept in its entry of the application
        /// file) into the application file on disk, leaving the rest of the file as it is there.
        /// Called when the solution's own file is saved.
        /// </summary>
        private void SaveSolutionEntry(Pelvevan.Models.EditModel.Solution.SASolutionEditModel entry)
        {
            var file = Configuration.ApplicationFile;
            if (file == null || !File.Exists(file)) return;
            var onDisk = new XmlDocument();
            onDisk.Load(file);
            var target = onDisk.DocumentElement?.SelectNodes("Solutions/Solution")?.OfType<XmlElement>()
                .FirstOrDefault(x => x["Name"]?.InnerText == entry.Name);
            if (target == null) return;

            var serialized = new XmlDocument();
            using (var writer = serialized.CreateNavigator().AppendChild())
            {
                new XmlSerializer(entry.GetType()).Serialize(writer, entry);
            }
            var changed = false;
            foreach (var name in new[] { "SolutionVariables", "SolutionDirectoryManagement" })
            {
                var value = serialized.DocumentElement?[name];
                var existing = target[name];
                if (value == null && existing == null) continue;
                if (value != null && existing != null && value.OuterXml == existing.OuterXml) continue;
                if (existing != null) target.RemoveChild(existing);
                if (value != null) target.AppendChild(onDisk.ImportNode(value, true));
                changed = true;
            }
            if (changed) onDisk.Save(file);
            HoldSolutionEntry(target);
        }

        /// <summary>
        /// Puts a solution's entry as written to the application file into the held
        /// <see cref="PelvevanApplicationConfiguration.ApplicationDocument"/>, in place of the entry
        /// with its SolutionID (else its Name); the rest of the held document stays as it is.
        /// </summary>
        public void HoldSolutionEntry(XmlElement written)
        {
            var document = Configuration.ApplicationDocument;
            var held = SolutionEntry(document, written["SolutionID"]?.InnerText, written["Name"]?.InnerText);
            held?.ParentNode.ReplaceChild(document.ImportNode(written, true), held);
        }

        /// <summary>The Solution element of an application document with this SolutionID, else with this Name.</summary>
        internal static XmlElement SolutionEntry(XmlDocument document, string solutionId, string name)
        {
            var entries = document.DocumentElement?.SelectNodes("Solutions/Solution")?.OfType<XmlElement>().ToList() ?? new List<XmlElement>();
            return entries.FirstOrDefault(e => e["SolutionID"]?.InnerText == solutionId)
                   ?? entries.FirstOrDefault(e => e["Name"]?.InnerText == name);
        }

        /// <summary>
        /// The document to save: the serialized application model, then the configuration's own
        /// values copied over from the current document.
        /// </summary>
        private XmlDocument BuildDocument()
        {
            var current = Configuration.ApplicationDocument;
            XmlDocument document;
            if (EditModel != null)
            {
                // A solution removed from Solutions leaves the application file too.
                var entries = EditModel.Solutions?.Solution;
                if (entries != null)
                {
                    var kept = new HashSet<object>(Solutions.Select(x => (object)x.Configuration?.Source).Where(x => x != null));
                    foreach (var entry in entries.Where(x => !kept.Contains(x)).ToList())
                    {
                        entries.Remove(entry);
                    }
                    Configuration.Solutions.RemoveAll(x => x.Source != null && !kept.Contains(x.Source));
                }
                document = new XmlDocument();
                using (var writer = document.CreateNavigator().AppendChild())
                {
                    new XmlSerializer(typeof(PelvevanApplicationEditModel)).Serialize(writer, EditModel);
                }
                var root = document.DocumentElement;
                var currentRoot = current?.DocumentElement;
                if (currentRoot != null)
                {
                    foreach (var name in PelvevanApplicationConfiguration.ValueNames)
                    {
                        var value = currentRoot[name];
                        var existing = root[name];
                        if (value == null) continue;
                        var copy = document.ImportNode(value, true);
                        if (existing != null) root.ReplaceChild(copy, existing);
                        else root.AppendChild(copy);
                    }
                }
            }
            else
            {
                document = (XmlDocument)(current?.CloneNode(true) ?? new XmlDocument());
                if (document.DocumentElement == null)
                {
                    document.AppendChild(document.CreateElement(nameof(PelvevanApplicationEditModel)));
                }
            }
            Configuration.WriteLists(document);
            return document;
        }
    }
}
