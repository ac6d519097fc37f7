using System.Xml;

namespace Pelvevan.Configuration
{
    /// <summary>
    /// The settings of a solution as held in its configuration file (the SolutionSettings element
    /// below the root); absent values read as null.
    /// </summary>
    public class PelvevanSolutionSettings
    {
        private readonly XmlDocument document;

        public PelvevanSolutionSettings(XmlDocument document)
        {
            this.document = document;
        }

        /// <summary>The controller a solution opens with.</summary>
        public string DefaultController => Value(nameof(DefaultController));

        private string Value(string name)
        {
            var settings = document?.DocumentElement?["SolutionSettings"];
            return settings?[name]?.InnerText;
        }
    }
}
