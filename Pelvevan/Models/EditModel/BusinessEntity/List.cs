// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "List")]
    [XmlType(TypeName = "BusinessEntityList")]
    public partial class List : BaseEditModel
    {
        /// <summary>
        /// Same text-flag pattern as Label.AlwaysShowHeader: the exact text "false" is omitted on
        /// writing. Property.FromBaseEntityProperty sets this to "True" or "False" with a capital
        /// letter, which never equals the "false" default, so properties built there always write
        /// the attribute.
        /// </summary>
        private string _listColumnField = "false";
        [XmlAttribute(AttributeName = "listColumnField")]
        [System.ComponentModel.DefaultValue("false")]
        public string ListColumnField { get => _listColumnField; set { _listColumnField = value; PropertyChange(); } }

        /// <summary>
        /// Column width is free text; nothing here parses it or gives it a unit.
        /// </summary>
        private string _columnWidth;
        [XmlAttribute(AttributeName = "columnWidth")]
        public string ColumnWidth { get => _columnWidth; set { _columnWidth = value; PropertyChange(); } }

        private MethodCallerAction _listColumnFieldMethod;
        [XmlElement(ElementName = "ListColumnFieldMethod")]
        public MethodCallerAction ListColumnFieldMethod { get => _listColumnFieldMethod; set => SetValue(ref _listColumnFieldMethod, value); }

        /// <summary>
        /// These three flags are bools without DefaultValue, so XmlSerializer writes each as "true"
        /// or "false" every time, and an absent attribute reads as false.
        /// </summary>
        private bool _allowGroupBy;
        [XmlAttribute(AttributeName = "allowGroupBy")]
        public bool AllowGroupBy { get => _allowGroupBy; set { _allowGroupBy = value; PropertyChange(); } }

        private bool _allowSorting;
        [XmlAttribute(AttributeName = "allowSorting")]
        public bool AllowSorting { get => _allowSorting; set { _allowSorting = value; PropertyChange(); } }

        private bool _groupBy;
        [XmlAttribute(AttributeName = "groupBy")]
        public bool GroupBy { get => _groupBy; set { _groupBy = value; PropertyChange(); } }
    }
}
