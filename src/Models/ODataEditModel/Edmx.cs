/*
 * Maps an OData CSDL metadata document onto classes for XmlSerializer, from the Edmx root through
 * DataServices and Schema down to entity types, their keys, properties and navigation properties,
 * and the entity container's sets. Attributes are kept as text, and lists and child objects start
 * out non-null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pelvevan.Blazor.Editor.Models.ODataEditModel
{
    /// <summary>
    /// The $metadata document of an OData (v4, CSDL XML) service, read with XmlSerializer by
    /// ODataService.GetEdmxObject.
    /// </summary>
    [XmlRoot(ElementName = "Edmx", Namespace = ODataNamespaces.Edmx)]
    public class Edmx
    {
        /// <summary>
        /// The Version attribute of the root, for example "4.0".
        /// </summary>
        [XmlAttribute(AttributeName = "Version")]
        public string? Version { get; set; }

        [XmlElement(ElementName = "DataServices", Namespace = ODataNamespaces.Edmx)]
        public DataServices? DataServices { get; set; }
    }

    public static class ODataNamespaces
    {
        /// <summary>
        /// These are constants because attribute arguments must be compile-time values. Element
        /// names only match when their namespace URI is exactly one of these.
        /// </summary>
        public const string Edmx = "http://docs.oasis-open.org/odata/ns/edmx";
        public const string Edm = "http://docs.oasis-open.org/odata/ns/edm";
    }

    public class DataServices
    {
        /// <summary>
        /// A document can hold several Schema elements, and they are added in document order.
        /// </summary>
        [XmlElement(ElementName = "Schema", Namespace = ODataNamespaces.Edm)]
        public List<Schema> Schema { get; set; } = new();
    }

    public class Schema
    {
        [XmlAttribute(AttributeName = "Namespace")]
        public string? Namespace { get; set; }

        /// <summary>
        /// Repeated EntityType elements sit directly under Schema, with no wrapper element, and
        /// fill this list.
        /// </summary>
        [XmlElement(ElementName = "EntityType")]
        public List<EntityType> EntityType { get; set; } = new();

        [XmlElement(ElementName = "EntityContainer")]
        public EntityContainer? EntityContainer { get; set; }
    }

    public class EntityType
    {
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Starts as an empty Key, so a type without a Key element still gives a non-null Key.
        /// </summary>
        [XmlElement(ElementName = "Key")]
        public Key Key { get; set; } = new();

        [XmlElement(ElementName = "Property")]
        public List<Property> Property { get; set; } = new();

        [XmlElement(ElementName = "NavigationProperty")]
        public List<NavigationProperty> NavigationProperty { get; set; } = new();
    }

    /// <summary>
    /// PropertyRef never returns null: with no refs it returns a new PropertyRef whose Name is
    /// null. For example, refs "OrderId" and "LineNo" give "OrderId".
    /// </summary>
    public class Key
    {
        /// <summary>The first key property; entities with a composite key use PropertyRefs.</summary>
        [XmlIgnore]
        public PropertyRef PropertyRef => PropertyRefs.Count > 0 ? PropertyRefs[0] : new PropertyRef();

        /// <summary>
        /// PropertyRefs are filled in document order, so every part of a composite key is here.
        /// </summary>
        [XmlElement(ElementName = "PropertyRef")]
        public List<PropertyRef> PropertyRefs { get; set; } = new();
    }

    public class PropertyRef
    {
        [XmlAttribute(AttributeName = "Name")]
        public string? Name { get; set; }
    }

    public class Property
    {
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Usually a qualified name such as "Edm.String" or "Edm.Int32".
        /// </summary>
        [XmlAttribute(AttributeName = "Type")]
        public string Type { get; set; } = string.Empty;

        /// <summary>Kept as text ("true"/"false"); absent means nullable.</summary>
        [XmlAttribute(AttributeName = "Nullable")]
        public string? Nullable { get; set; }

        /// <summary>
        /// Kept as text because CSDL also allows the value "max" here.
        /// </summary>
        [XmlAttribute(AttributeName = "MaxLength")]
        public string? MaxLength { get; set; }
    }

    public class NavigationProperty
    {
        [XmlAttribute(AttributeName = "Name")]
        public string? Name { get; set; }

        [XmlAttribute(AttributeName = "Type")]
        public string? Type { get; set; }
    }

    public class EntityContainer
    {
        [XmlAttribute(AttributeName = "Name")]
        public string? Name { get; set; }

        /// <summary>
        /// The property name differs from the element name: it is filled from repeated EntitySet
        /// elements.
        /// </summary>
        [XmlElement(ElementName = "EntitySet")]
        public List<EntitySet> EntitySetList { get; set; } = new();
    }

    public class EntitySet
    {
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>Qualified type name, e.g. "Default.Customer".</summary>
        [XmlAttribute(AttributeName = "EntityType")]
        public string EntityType { get; set; } = string.Empty;
    }
}
