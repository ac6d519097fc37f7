// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    /// <summary>
    /// A solution as registered in PelvevanApplication.xml; its configuration is the file named by PelvevanBusinessControllerConfigurationFile.
    /// </summary>
    [XmlRoot(ElementName = "Solution")]
    [XmlType(TypeName = "SolutionSASolutionEditModel")]
    public partial class SASolutionEditModel : BaseEditModel
    {
        /// <summary>
        /// Each string or bool setter here writes its field and then calls PropertyChange with no
        /// equality check. Assigning a value the property already holds still calls it. The field
        /// is written first, so anything PropertyChange reaches reads the new value.
        /// </summary>
        private string _name;
        /// <summary>
        /// XmlSerializer matches elements by ElementName, not by property name. A property can be
        /// renamed without changing the XML, but changing ElementName makes existing Name elements
        /// be skipped, leaving the property null.
        /// </summary>
        [XmlElement(ElementName = "Name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _solutionID;
        [XmlElement(ElementName = "SolutionID")]
        public string SolutionID { get => _solutionID; set { _solutionID = value; PropertyChange(); } }

        private string _version;
        [XmlElement(ElementName = "Version")]
        public string Version { get => _version; set { _version = value; PropertyChange(); } }

        /// <summary>
        /// A file without an Active element leaves this false. The element text follows xs:boolean,
        /// so "true" or "1" give true.
        /// </summary>
        private bool _active;
        [XmlElement(ElementName = "Active")]
        public bool Active { get => _active; set { _active = value; PropertyChange(); } }

        private string _pelvevanTheme;
        [XmlElement(ElementName = "PelvevanTheme")]
        public string PelvevanTheme { get => _pelvevanTheme; set { _pelvevanTheme = value; PropertyChange(); } }

        private string _pelvevanTranslationsDatabase;
        [XmlElement(ElementName = "PelvevanTranslationsDatabase")]
        public string PelvevanTranslationsDatabase { get => _pelvevanTranslationsDatabase; set { _pelvevanTranslationsDatabase = value; PropertyChange(); } }

        private string _portalLogo;
        [XmlElement(ElementName = "PortalLogo")]
        public string PortalLogo { get => _portalLogo; set { _portalLogo = value; PropertyChange(); } }

        private string _ui;
        [XmlElement(ElementName = "Ui")]
        public string Ui { get => _ui; set { _ui = value; PropertyChange(); } }

        private string _pelvevanBusinessControllerConfigurationFile;
        [XmlElement(ElementName = "PelvevanBusinessControllerConfigurationFile")]
        public string PelvevanBusinessControllerConfigurationFile { get => _pelvevanBusinessControllerConfigurationFile; set { _pelvevanBusinessControllerConfigurationFile = value; PropertyChange(); } }

        /// <summary>
        /// Domains, PelvevanUserManagement, Authorizations and UpdateSettings have no initializer.
        /// They stay null until set or read from a file that has their element, so code reading
        /// them must allow for null.
        /// </summary>
        private Domains _domains;
        [XmlElement(ElementName = "Domains")]
        public Domains Domains { get => _domains; set => SetValue(ref _domains, value); }

        private PelvevanUserManagement _pelvevanUserManagement;
        [XmlElement(ElementName = "PelvevanUserManagement")]
        public PelvevanUserManagement PelvevanUserManagement { get => _pelvevanUserManagement; set => SetValue(ref _pelvevanUserManagement, value); }

        private SolutionAuthorizations _authorizations;
        [XmlElement(ElementName = "Authorizations")]
        public SolutionAuthorizations Authorizations { get => _authorizations; set => SetValue(ref _authorizations, value); }

        // The next three start empty: the solution card's tabs would otherwise fill them in after its
        // change tracker is attached, and a card just opened would show unsaved changes.
        private SolutionVariables _solutionVariables = new SolutionVariables();
        /// <summary>
        /// When the file has no SolutionVariables element, the setter is never called. The empty
        /// instance from the initializer stays, so the property is not null.
        /// </summary>
        [XmlElement(ElementName = "SolutionVariables")]
        public SolutionVariables SolutionVariables { get => _solutionVariables; set => SetValue(ref _solutionVariables, value); }

        private SolutionVariables _solutionSecrets = new SolutionVariables();
        /// <summary>
        /// Secrets use the same SolutionVariables type as the variables and are told apart only by
        /// their element name. Each Variable under SolutionSecrets is a Name and Value pair whose
        /// Id is its Name.
        /// </summary>
        [XmlElement(ElementName = "SolutionSecrets")]
        public SolutionVariables SolutionSecrets { get => _solutionSecrets; set => SetValue(ref _solutionSecrets, value); }

        private SolutionDirectoryManagement _solutionDirectoryManagement = new SolutionDirectoryManagement();
        /// <summary>
        /// Each Directory entry in this list takes its Id from DirectoryName.
        /// </summary>
        [XmlElement(ElementName = "SolutionDirectoryManagement")]
        public SolutionDirectoryManagement SolutionDirectoryManagement { get => _solutionDirectoryManagement; set => SetValue(ref _solutionDirectoryManagement, value); }

        private UpdateSettings _updateSettings;
        [XmlElement(ElementName = "UpdateSettings")]
        public UpdateSettings UpdateSettings { get => _updateSettings; set => SetValue(ref _updateSettings, value); }
    }
}
