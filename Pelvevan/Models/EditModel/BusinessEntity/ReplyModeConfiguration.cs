// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "ReplyModeConfiguration")]
    [XmlType(TypeName = "BusinessEntityReplyModeConfiguration")]
    public partial class ReplyModeConfiguration : BaseEditModel
    {
        /// <summary>
        /// Four independent settings. String attributes are omitted when null, while EnableInline
        /// is always written. Each setter calls PropertyChange after storing, even when the value
        /// is unchanged.
        /// </summary>
        private string _controllerName;
        [XmlAttribute(AttributeName = "controllerName")]
        public string ControllerName { get => _controllerName; set { _controllerName = value; PropertyChange(); } }

        /// <summary>
        /// A bool without DefaultValue, so an absent attribute reads as false and the value is
        /// always written as "true" or "false".
        /// </summary>
        private bool _enableInline;
        [XmlAttribute(AttributeName = "enableInline")]
        public bool EnableInline { get => _enableInline; set { _enableInline = value; PropertyChange(); } }

        /// <summary>
        /// MainKeyProperty and InlineParentId are plain text; nothing here checks them against any
        /// property.
        /// </summary>
        private string _mainKeyProperty;
        [XmlAttribute(AttributeName = "mainKeyProperty")]
        public string MainKeyProperty { get => _mainKeyProperty; set { _mainKeyProperty = value; PropertyChange(); } }

        private string _inlineParentId;
        [XmlAttribute(AttributeName = "inlineParentId")]
        public string InlineParentId { get => _inlineParentId; set { _inlineParentId = value; PropertyChange(); } }
    }
}
