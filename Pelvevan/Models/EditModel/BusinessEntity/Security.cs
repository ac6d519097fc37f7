// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Security")]
    [XmlType(TypeName = "BusinessEntitySecurity")]
    public partial class Security : BaseEditModel
    {
        /// <summary>
        /// IsDefault treats null and "" alike for these four rules. Create = "" with everything
        /// else unset still counts as default, while any non-empty text, even a single space, does
        /// not.
        /// </summary>
        private string _create;
        [XmlAttribute(AttributeName = "create")]
        public string Create { get => _create; set { _create = value; PropertyChange(); } }

        private string _retrieve;
        [XmlAttribute(AttributeName = "retrieve")]
        public string Retrieve { get => _retrieve; set { _retrieve = value; PropertyChange(); } }

        private string _update;
        [XmlAttribute(AttributeName = "update")]
        public string Update { get => _update; set { _update = value; PropertyChange(); } }

        private string _delete;
        [XmlAttribute(AttributeName = "delete")]
        public string Delete { get => _delete; set { _delete = value; PropertyChange(); } }

        /// <summary>
        /// Any non-null method here makes IsDefault return false, even an empty MethodCallerAction,
        /// since only the reference is tested.
        /// </summary>
        private MethodCallerAction _createMethod;
        [XmlElement(ElementName = "CreateMethod")]
        public MethodCallerAction CreateMethod { get => _createMethod; set => SetValue(ref _createMethod, value); }

        private MethodCallerAction _retrieveMethod;
        [XmlElement(ElementName = "RetrieveMethod")]
        public MethodCallerAction RetrieveMethod { get => _retrieveMethod; set => SetValue(ref _retrieveMethod, value); }

        private MethodCallerAction _updateMethod;
        [XmlElement(ElementName = "UpdateMethod")]
        public MethodCallerAction UpdateMethod { get => _updateMethod; set => SetValue(ref _updateMethod, value); }

        private MethodCallerAction _deleteMethod;
        [XmlElement(ElementName = "DeleteMethod")]
        public MethodCallerAction DeleteMethod { get => _deleteMethod; set => SetValue(ref _deleteMethod, value); }

        /// <summary>
        /// For Exceptions, Filters and PreChecks, IsDefault accepts either null or a wrapper whose
        /// list is empty. Reading the list through its lazy getter creates an empty collection on a
        /// wrapper that had none.
        /// </summary>
        private SecurityExceptions _exceptions;
        [XmlElement(ElementName = "Exceptions")]
        public SecurityExceptions Exceptions { get => _exceptions; set => SetValue(ref _exceptions, value); }

        /// <summary>
        /// A single Filter or PreCheck entry, even one with no content, is enough to make IsDefault
        /// return false, since only the count is tested.
        /// </summary>
        private SecurityFilters _filters;
        [XmlElement(ElementName = "Filters")]
        public SecurityFilters Filters { get => _filters; set => SetValue(ref _filters, value); }

        private SecurityPreChecks _preChecks;
        [XmlElement(ElementName = "PreChecks")]
        public SecurityPreChecks PreChecks { get => _preChecks; set => SetValue(ref _preChecks, value); }
    }
}
