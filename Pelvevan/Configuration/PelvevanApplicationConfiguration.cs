using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using Pelvevan.Application;

namespace Pelvevan.Configuration
{
    /// <summary>
    /// The application-wide settings of the loaded application. Every value lives in the
    /// application document ({ApplicationPath}/Xml/PelvevanApplication.xml) as a child element of
    /// its root, named after the property: reading a property reads the element, setting it writes
    /// the element, marks the configuration as changed and raises PropertyChanged.
    /// </summary>
    public class PelvevanApplicationConfiguration : INotifyPropertyChanged
    {
        // Serializers built with an XmlRootAttribute are not cached by the framework; one each is kept here.
        private static readonly XmlSerializer DomainSerializer =
            new XmlSerializer(typeof(PelvevanApplicationDomainExactOnline), new XmlRootAttribute(nameof(PelvevanApplicationDomainExactOnline)));
        private static readonly XmlSerializer UserManagementSerializer =
            new XmlSerializer(typeof(PelvevanUserManagement), new XmlRootAttribute(nameof(PelvevanUserManagement)));

        private bool isChanged;
        private ObservableCollection<PelvevanApplicationDomainExactOnline> domainsExactOnline;

        public PelvevanApplicationConfiguration()
        {
            ApplicationDocument = new XmlDocument();
            Solutions = new List<PelvevanSolutionConfiguration>();
            DomainsExactOnline = new ObservableCollection<PelvevanApplicationDomainExactOnline>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The folder of the application (the Xml folder is below it).</summary>
        public string ApplicationPath { get; set; }

        /// <summary>Full path of the application file.</summary>
        public string ApplicationFile => ApplicationPath == null ? null : Path.Combine(ApplicationPath, "Xml", "PelvevanApplication.xml");

        /// <summary>The application file as loaded (and as changed through this configuration).</summary>
        public XmlDocument ApplicationDocument { get; set; }

        /// <summary>The configurations of the solutions listed in the application file.</summary>
        public List<PelvevanSolutionConfiguration> Solutions { get; set; }

        /// <summary>True once a value was changed after loading or the last save.</summary>
        public bool IsChanged
        {
            get => isChanged;
            set
            {
                if (isChanged == value) return;
                isChanged = value;
                OnPropertyChanged();
            }
        }

        public string Name { get => GetText(); set => SetText(value); }
        public string Version { get => GetText(); set => SetText(value); }
        public string DefaultLogo { get => GetText(); set => SetText(value); }
        public string Language { get => GetText(); set => SetText(value); }
        public string CustomLoginPage { get => GetText(); set => SetText(value); }
        public string DefaultDatabaseServer { get => GetText(); set => SetText(value); }
        public string DefaultDatabasePrefix { get => GetText(); set => SetText(value); }
        public bool ShowAllSolutions { get => GetBool(); set => SetBool(value); }

        public string WebserviceURL { get => GetText(); set => SetText(value); }
        public string WebserviceHost { get => GetText(); set => SetText(value); }
        public bool UseDynamicWebserviceURL { get => GetBool(); set => SetBool(value); }
        public string DynamicWebserviceURL { get => GetText(); set => SetText(value); }
        public bool UsePelvevanCentralWebService { get => GetBool(); set => SetBool(value); }
        public string PelvevanCentralWebserviceURL { get => GetText(); set => SetText(value); }
        public bool LocalUserDatabase { get => GetBool(); set => SetBool(value); }
        public bool UsePelvevanCentralConnectionString { get => GetBool(); set => SetBool(value); }
        public string UserDatabaseIdentifier { get => GetText(); set => SetText(value); }
        public string UserDatabaseOleDBType { get => GetText(); set => SetText(value); }
        public string UserDatabaseConnectionString { get => GetText(); set => SetText(value); }

        /// <summary>
        /// The application's user management defaults (mail server and templates) that a new
        /// solution can copy. Written back on save.
        /// </summary>
        public PelvevanUserManagement PelvevanUserManagement { get; set; } = new PelvevanUserManagement();

        /// <summary>
        /// The Exact Online connections of the application. Adding or removing one marks the
        /// configuration as changed; the list is written back on save.
        /// </summary>
        public ObservableCollection<PelvevanApplicationDomainExactOnline> DomainsExactOnline
        {
            get => domainsExactOnline;
            set
            {
                if (domainsExactOnline != null) domainsExactOnline.CollectionChanged -= DomainsChanged;
                domainsExactOnline = value ?? new ObservableCollection<PelvevanApplicationDomainExactOnline>();
                domainsExactOnline.CollectionChanged += DomainsChanged;
            }
        }

        private void DomainsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsChanged = true;
            OnPropertyChanged(nameof(DomainsExactOnline));
        }

        /// <summary>Reads the Exact Online list and the user management from the document (after loading).</summary>
        internal void ReadLists()
        {
            var management = Child(nameof(PelvevanUserManagement), false);
            if (management != null)
            {
                try
                {
                    using var managementReader = new XmlNodeReader(management);
                    PelvevanUserManagement = (PelvevanUserManagement)UserManagementSerializer.Deserialize(managementReader);
                }
                catch (InvalidOperationException)
                {
                    // An element in another shape (e.g. an older file) leaves the defaults.
                    PelvevanUserManagement = new PelvevanUserManagement();
                }
            }

            var list = new ObservableCollection<PelvevanApplicationDomainExactOnline>();
            var element = Child(nameof(DomainsExactOnline), false);
            if (element != null)
            {
                var serializer = DomainSerializer;
                foreach (XmlElement item in element.ChildNodes.OfType<XmlElement>())
                {
                    using var reader = new XmlNodeReader(item);
                    if (serializer.Deserialize(reader) is PelvevanApplicationDomainExactOnline domain) list.Add(domain);
                }
            }
            DomainsExactOnline = list;
        }

        /// <summary>Writes the Exact Online list and the user management into the given document (before saving).</summary>
        internal void WriteLists(XmlDocument document)
        {
            var root = document.DocumentElement;
            if (root == null) return;
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);
            var oldManagement = root[nameof(PelvevanUserManagement)];
            if (oldManagement != null) root.RemoveChild(oldManagement);
            if (PelvevanUserManagement != null)
            {
                root.AppendChild(document.ImportNode(SerializeToElement(PelvevanUserManagement, UserManagementSerializer, namespaces), true));
            }
            var old = root[nameof(DomainsExactOnline)];
            if (old != null) root.RemoveChild(old);
            if (DomainsExactOnline.Count == 0) return;
            var element = document.CreateElement(nameof(DomainsExactOnline));
            foreach (var domain in DomainsExactOnline)
            {
                element.AppendChild(document.ImportNode(SerializeToElement(domain, DomainSerializer, namespaces), true));
            }
            root.AppendChild(element);
        }

        private static XmlElement SerializeToElement(object value, XmlSerializer serializer, XmlSerializerNamespaces namespaces)
        {
            var itemDocument = new XmlDocument();
            using (var writer = itemDocument.CreateNavigator().AppendChild())
            {
                serializer.Serialize(writer, value, namespaces);
            }
            return itemDocument.DocumentElement;
        }

        /// <summary>
        /// Names of the values this configuration keeps as elements of the application document;
        /// they are carried over when the document is rebuilt from the application model.
        /// </summary>
        internal static readonly string[] ValueNames =
        {
            nameof(Name), nameof(Version), nameof(DefaultLogo), nameof(Language), nameof(CustomLoginPage),
            nameof(DefaultDatabaseServer), nameof(DefaultDatabasePrefix), nameof(ShowAllSolutions),
            nameof(WebserviceURL), nameof(WebserviceHost), nameof(UseDynamicWebserviceURL), nameof(DynamicWebserviceURL),
            nameof(UsePelvevanCentralWebService), nameof(PelvevanCentralWebserviceURL), nameof(LocalUserDatabase),
            nameof(UsePelvevanCentralConnectionString), nameof(UserDatabaseIdentifier), nameof(UserDatabaseOleDBType),
            nameof(UserDatabaseConnectionString),
        };

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private XmlElement Child(string name, bool create)
        {
            var root = ApplicationDocument?.DocumentElement;
            if (root == null)
            {
                if (!create || ApplicationDocument == null) return null;
                root = ApplicationDocument.CreateElement("PelvevanApplicationEditModel");
                ApplicationDocument.AppendChild(root);
            }
            var element = root[name];
            if (element == null && create)
            {
                element = ApplicationDocument.CreateElement(name);
                root.AppendChild(element);
            }
            return element;
        }

        private string GetText([CallerMemberName] string name = null)
        {
            var element = Child(name, false);
            return element == null ? null : element.InnerText;
        }

        private void SetText(string value, [CallerMemberName] string name = null)
        {
            if (GetText(name) == value) return;
            if (value == null)
            {
                var element = Child(name, false);
                element?.ParentNode.RemoveChild(element);
            }
            else
            {
                Child(name, true).InnerText = value;
            }
            IsChanged = true;
            OnPropertyChanged(name);
        }

        private bool GetBool([CallerMemberName] string name = null)
        {
            var text = GetText(name);
            return text != null && (text.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || text.Trim() == "1");
        }

        private void SetBool(bool value, [CallerMemberName] string name = null)
            => SetText(value ? "true" : "false", name);
    }
}
