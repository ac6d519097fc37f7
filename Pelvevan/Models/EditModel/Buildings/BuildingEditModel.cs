// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Buildings
{
    /// <summary>
    /// The building of a solution: its reception (portal settings), index buttons and dynamic menus.
    /// </summary>
    [XmlRoot(ElementName = "Building")]
    [XmlType(TypeName = "BuildingsBuildingEditModel")]
    public partial class BuildingEditModel : BaseEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _version;
        [XmlAttribute(AttributeName = "version")]
        public string Version { get => _version; set { _version = value; PropertyChange(); } }

        private string _menuStyle;
        [XmlAttribute(AttributeName = "menuStyle")]
        public string MenuStyle { get => _menuStyle; set { _menuStyle = value; PropertyChange(); } }

        private string _portalLogo;
        [XmlAttribute(AttributeName = "portalLogo")]
        public string PortalLogo { get => _portalLogo; set { _portalLogo = value; PropertyChange(); } }

        private Reception _reception;
        [XmlElement(ElementName = "Reception")]
        public Reception Reception { get => _reception; set => SetValue(ref _reception, value); }

        private IndexButtons _indexButtons;
        [XmlElement(ElementName = "IndexButtons")]
        public IndexButtons IndexButtons { get => _indexButtons; set => SetValue(ref _indexButtons, value); }

        private Pelvevan.Models.PelvevanMenus.PelvevanDynamicMenus _dynamicMenus;
        [XmlElement(ElementName = "DynamicMenus")]
        public Pelvevan.Models.PelvevanMenus.PelvevanDynamicMenus DynamicMenus { get => _dynamicMenus; set => SetValue(ref _dynamicMenus, value); }
    }
}
