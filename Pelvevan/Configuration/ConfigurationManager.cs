using System;
using System.IO;
using System.Xml;
using Pelvevan.Core;

namespace Pelvevan.Configuration
{
    /// <summary>
    /// Holds a solution's configuration file ({Name}_Solution.xml in the application's Xml folder)
    /// in memory as an XmlDocument, which the editor changes in place, and writes it back.
    /// </summary>
    public class ConfigurationManager
    {
        public ConfigurationManager()
        {
            Errors = new Errors();
            ConfigurationFile = new XmlDocument();
        }

        /// <summary>The application folder the file name is relative to.</summary>
        public string ApplicationPath { get; set; }

        /// <summary>The file name relative to the application folder, e.g. "Xml/Sales_Solution.xml".</summary>
        public string ConfigurationFilename { get; set; }

        /// <summary>Full path of the configuration file.</summary>
        public string ConfigurationFilePath
            => ApplicationPath == null || ConfigurationFilename == null ? ConfigurationFilename : Path.Combine(ApplicationPath, ConfigurationFilename);

        /// <summary>The solution's configuration as loaded and changed by the editor.</summary>
        public XmlDocument ConfigurationFile { get; set; }

        /// <summary>
        /// Runs after the file was written (the application uses it to write the solution's
        /// entry settings that live in the application file). An exception becomes an error.
        /// </summary>
        public Action Saved { get; set; }

        /// <summary>Errors of the last load or save.</summary>
        public Errors Errors { get; set; }

        /// <summary>The solution settings held in the file (SolutionSettings element).</summary>
        public PelvevanSolutionSettings Settings => new PelvevanSolutionSettings(ConfigurationFile);

        /// <summary>
        /// Loads the file. A missing or unreadable file is an entry in Errors and leaves an empty
        /// document.
        /// </summary>
        public void LoadConfiguration()
        {
            Errors.Clear();
            var path = ConfigurationFilePath;
            var document = new XmlDocument();
            try
            {
                if (path == null || !File.Exists(path))
                {
                    Errors.Add(new Error(ConfigurationFilename + " not found!"));
                }
                else
                {
                    document.Load(path);
                }
            }
            catch (Exception ex)
            {
                Errors.Add(new Error(ConfigurationFilename + ": " + ex.Message));
            }
            ConfigurationFile = document;
        }

        /// <summary>
        /// Writes the in-memory document to the file. Failures are reported in Errors.
        /// </summary>
        public void SaveConfiguration()
        {
            Errors.Clear();
            try
            {
                var path = ConfigurationFilePath;
                if (string.IsNullOrEmpty(path))
                {
                    Errors.Add(new Error("The solution has no configuration file name."));
                    return;
                }
                if (ConfigurationFile?.DocumentElement == null)
                {
                    Errors.Add(new Error(ConfigurationFilename + " has no content to save."));
                    return;
                }
                var directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
                ConfigurationFile.Save(path);
                Saved?.Invoke();
            }
            catch (Exception ex)
            {
                Errors.Add(new Error(ex.Message));
            }
        }
    }
}
