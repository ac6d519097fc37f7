// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Search")]
    [XmlType(TypeName = "BusinessEntitySearch")]
    public partial class Search : BaseEditModel
    {
        private string _searchField = "false";
        [XmlAttribute(AttributeName = "searchField")]
        [System.ComponentModel.DefaultValue("false")]
        public string SearchField { get => _searchField; set { _searchField = value; PropertyChange(); } }

        private MethodCallerAction _searchFieldMethod;
        [XmlElement(ElementName = "SearchFieldMethod")]
        public MethodCallerAction SearchFieldMethod { get => _searchFieldMethod; set => SetValue(ref _searchFieldMethod, value); }

        private string _defaultSearchOperator;
        [XmlAttribute(AttributeName = "defaultSearchOperator")]
        public string DefaultSearchOperator { get => _defaultSearchOperator; set { _defaultSearchOperator = value; PropertyChange(); } }
    }
}
