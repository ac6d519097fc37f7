/*
 * Defines the XML-bound edit models for copy actions, each property mapped by XmlSerializer
 * attributes to an element or attribute of a CopyActions document. CopyActionsEditModel holds a
 * list of CopyActionEditModel, and each of those has a Constraints, PreMethods, Transformations,
 * PostMethods and NavigateUrl section, a Security element and a set of string attributes. String
 * setters store the value and then call PropertyChange from BaseEditModel, and collection setters
 * hand the new collection to SetObservableCollection with ObservableCollectionChanged, so edits
 * are routed through the base class. Clone copies a whole copy action by a Newtonsoft JSON round
 * trip.
 */
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
 
namespace Pelvevan.Blazor.Editor.Models
{
    /// <summary>
    /// Pairs an action with editor selection state; Disabled starts false and UsedInMethods stays
    /// null until assigned, since nothing here fills it.
    /// </summary>
    public class ActionModel
    {
        public Pelvevan.Models.Actions.IAction? Action { get; set; }
        public bool IsSelected { get; set; }
        public bool Disabled { get; set; } = false;
        public List<Pelvevan.Models.Actions.IAction>? UsedInMethods { get; set; }
    }


    /// <summary>
    /// Describes one constraint as a flat set of XML attributes, for example &lt;Constraint
    /// propertyName="..." operator="..." propertyValue="..."/&gt;. Every value is kept as a string
    /// with no parsing or validation here, so DataType and Operator are free text as far as this
    /// class is concerned.
    /// </summary>
    [XmlRoot(ElementName = "Constraint")]
    public class Constraint : BaseEditModel
    {
        private string? basementDomain;
        /// <summary>
        /// Each attribute name is given explicitly in lower camel case, so renaming the C# property
        /// leaves the XML unchanged, while changing the AttributeName would stop existing documents
        /// from binding to it.
        /// </summary>
        [XmlAttribute(AttributeName = "basementDomain")]
        public string? BasementDomain
        {
            get { return basementDomain; }
            // The string setters in this file have no equality check, so assigning the same value
            // again still calls PropertyChange.
            set
            {
                basementDomain = value;
                PropertyChange();
            }
        }

        private string? basementDomainIdentifier;
        [XmlAttribute(AttributeName = "basementDomainIdentifier")]
        public string? BasementDomainIdentifier
        {
            get { return basementDomainIdentifier; }
            set
            {
                basementDomainIdentifier = value;
                PropertyChange();
            }
        }

        private string? propertyName;
        [XmlAttribute(AttributeName = "propertyName")]
        public string? PropertyName
        {
            get { return propertyName; }
            set
            {
                propertyName = value;
                PropertyChange();
            }
        }

        private string? @operator;
        [XmlAttribute(AttributeName = "operator")]
        public string? Operator
        {
            get { return @operator; }
            set
            {
                @operator = value;
                PropertyChange();
            }
        }

        private string? propertyValue;
        [XmlAttribute(AttributeName = "propertyValue")]
        public string? PropertyValue
        {
            get { return propertyValue; }
            set
            {
                propertyValue = value;
                PropertyChange();
            }
        }

        private string? dataType;
        [XmlAttribute(AttributeName = "dataType")]
        public string? DataType
        {
            get { return dataType; }
            set
            {
                dataType = value;
                PropertyChange();
            }
        }

        private string? paramValue;
        [XmlAttribute(AttributeName = "paramValue")]
        public string? ParamValue
        {
            get { return paramValue; }
            set
            {
                paramValue = value;
                PropertyChange();
            }
        }
    }

    /// <summary>
    /// Because the collection uses XmlElement rather than XmlArray, each item is written as a
    /// repeated &lt;Constraint&gt; child directly inside &lt;Constraints&gt;, with no extra wrapper
    /// element.
    /// </summary>
    [XmlRoot(ElementName = "Constraints")]
    public class Constraints : BaseEditModel 
    {
        /// <summary>
        /// Starts as an empty collection, so a fresh instance returns a usable list; the method,
        /// transformation, parameter and copy action collections below start null instead and need
        /// a null check before use.
        /// </summary>
        private ObservableCollection<Constraint> constraint = new ObservableCollection<Constraint>();

        [XmlElement(ElementName = "Constraint")]
        public ObservableCollection<Constraint>? Constraint
        {
            get
            { 
                return constraint; 
            }
            set 
            { 
                // Passes ObservableCollectionChanged along with the new collection, leaving the
                // swap and any change wiring to BaseEditModel rather than assigning the field
                // directly.
                SetObservableCollection(ref constraint, value, ObservableCollectionChanged); 
            }
        }
    }

    /// <summary>
    /// A single method reference identified only by its name attribute; PreMethods and PostMethods
    /// both hold lists of it.
    /// </summary>
    [XmlRoot(ElementName = "Method")]
    public class Method : BaseEditModel
    {
        private string? name;
        [XmlAttribute(AttributeName = "name")]
        public string? Name
        {
            get { return name; }
            set
            {
                name = value;
                PropertyChange();
            }
        }
    }

    /// <summary>
    /// Same shape as PostMethods; the two differ only in root element name, which is what tells the
    /// serialized sections apart.
    /// </summary>
    [XmlRoot(ElementName = "PreMethods")]
    public class PreMethods : BaseEditModel
    {
        /// <summary>
        /// Null until set, so a freshly constructed PreMethods has no list; the XmlElement mapping
        /// makes each entry a repeated &lt;Method&gt; child.
        /// </summary>
        private ObservableCollection<Method>? methods;


        [XmlElement(ElementName = "Method")]
        public ObservableCollection<Method>? Methods
        {
            get 
            { 
                return methods; 
            }
            set 
            { 
                SetObservableCollection(ref methods, value, ObservableCollectionChanged); 
            }
        }
    }

    /// <summary>
    /// Describes one transformation as XML attributes; all values are strings, and this class does
    /// not relate TargetProperty, CheckValue or ReturnProperty to each other.
    /// </summary>
    [XmlRoot(ElementName = "Transformation")]
    public class Transformation : BaseEditModel
    {
        /// <summary>
        /// Shares the basementDomain, basementDomainIdentifier and propertyName attributes with
        /// Constraint, but the two classes have no common base beyond BaseEditModel, so a change to
        /// one is not reflected in the other.
        /// </summary>
        private string? basementDomain;
        [XmlAttribute(AttributeName = "basementDomain")]
        public string? BasementDomain
        {
            get { return basementDomain; }
            set
            {
                basementDomain = value;
                PropertyChange();
            }
        }

        private string? basementDomainIdentifier;
        [XmlAttribute(AttributeName = "basementDomainIdentifier")]
        public string? BasementDomainIdentifier
        {
            get { return basementDomainIdentifier; }
            set
            {
                basementDomainIdentifier = value;
                PropertyChange();
            }
        }

        private string? propertyName;
        [XmlAttribute(AttributeName = "propertyName")]
        public string? PropertyName
        {
            get { return propertyName; }
            set
            {
                propertyName = value;
                PropertyChange();
            }
        }

        private string? targetProperty;
        [XmlAttribute(AttributeName = "targetProperty")]
        public string? TargetProperty
        {
            get { return targetProperty; }
            set
            {
                targetProperty = value;
                PropertyChange();
            }
        }

        private string? propertyValue;
        [XmlAttribute(AttributeName = "propertyValue")]
        public string? PropertyValue
        {
            get { return propertyValue; }
            set
            {
                propertyValue = value;
                PropertyChange();
            }
        }

        private string? checkValue;
        [XmlAttribute(AttributeName = "checkValue")]
        public string? CheckValue
        {
            get { return checkValue; }
            set
            {
                checkValue = value;
                PropertyChange();
            }
        }

        private string? userInput;
        [XmlAttribute(AttributeName = "userInput")]
        public string? UserInput
        {
            get { return userInput; }
            set
            {
                userInput = value;
                PropertyChange();
            }
        }

        private string? returnProperty;
        [XmlAttribute(AttributeName = "returnProperty")]
        public string? ReturnProperty
        {
            get { return returnProperty; }
            set
            {
                returnProperty = value;
                PropertyChange();
            }
        }
    }

    /// <summary>
    /// Holds repeated &lt;Transformation&gt; elements; like PreMethods, its collection starts null.
    /// </summary>
    [XmlRoot(ElementName = "Transformations")]
    public class Transformations : BaseEditModel
    {
        private ObservableCollection<Transformation>? transformation;


        [XmlElement(ElementName = "Transformation")]
        public ObservableCollection<Transformation>? Transformation
        {
            get 
            { 
                return transformation; 
            }
            set 
            { 
                SetObservableCollection(ref transformation, value, ObservableCollectionChanged); 
            }
        }
    }

    /// <summary>
    /// Identical to PreMethods except for the &lt;PostMethods&gt; root name.
    /// </summary>
    [XmlRoot(ElementName = "PostMethods")]
    public class PostMethods : BaseEditModel
    {
        private ObservableCollection<Method>? methods;


        [XmlElement(ElementName = "Method")]
        public ObservableCollection<Method>? Methods
        {
            get 
            { 
                return methods; 
            }
            set 
            { 
                SetObservableCollection(ref methods, value, ObservableCollectionChanged); 
            }
        }
    }

    /// <summary>
    /// A name/value pair serialized as attributes, for example &lt;Parameter name="id"
    /// value="5"/&gt;.
    /// </summary>
    [XmlRoot(ElementName = "Parameter")]
    public class Parameter : BaseEditModel
    {
        private string? name;
        [XmlAttribute(AttributeName = "name")]
        public string? Name
        {
            get { return name; }
            set
            {
                name = value;
                PropertyChange();
            }
        }

        /// <summary>
        /// The backing field is itself called value, so in the getter value means this field, while
        /// in the setter the bare value is the incoming argument and this.value is needed to reach
        /// the field.
        /// </summary>
        private string? value;
        [XmlAttribute(AttributeName = "value")]
        public string? Value
        {
            get { return value; }
            set
            {
                this.value = value;
                PropertyChange();
            }
        }
    }

    /// <summary>
    /// Combines BasePath and Target attributes with repeated &lt;Parameter&gt; children; nothing in
    /// this class joins them into a URL string.
    /// </summary>
    [XmlRoot(ElementName = "NavigateUrl")]
    public class NavigateUrl : BaseEditModel
    {
        private ObservableCollection<Parameter>? parameters;

        [XmlElement(ElementName = "Parameter")]
        public ObservableCollection<Parameter>? Parameters
        {
            get { return parameters; }
            set { SetObservableCollection(ref parameters, value, ObservableCollectionChanged); }
        }

        private string? basePath;
        [XmlAttribute(AttributeName = "basePath")]
        public string? BasePath
        {
            get { return basePath; }
            set
            {
                basePath = value;
                PropertyChange();
            }
        }

        private string? target;
        [XmlAttribute(AttributeName = "target")]
        public string? Target
        {
            get { return target; }
            set
            {
                target = value;
                PropertyChange();
            }
        }
    }

    /// <summary>
    /// One copy action: child sections are XML elements and scalar settings are XML attributes,
    /// giving a shape like &lt;CopyAction name="..."
    /// target="..."&gt;&lt;Constraints/&gt;...&lt;/CopyAction&gt;.
    /// </summary>
    [XmlRoot(ElementName = "CopyAction")]
    public class CopyActionEditModel : BaseEditModel
    {
        private Pelvevan.Models.EditModel.Controller.Security? security;
        private Constraints constraints;
        private PreMethods preMethods;
        private Transformations transformations;
        private PostMethods postMethods;
        private NavigateUrl navigateUrl;

        /// <summary>
        /// Marked XmlIgnore, so Id never appears in the XML and is Guid.Empty after XML
        /// deserialization unless it is set afterwards.
        /// </summary>
        private Guid id;
        [XmlIgnore]
        public Guid Id 
        {
            get { return id; } 
            set
            {
                id = value;
                PropertyChanged();
            }
        }
        
        /// <summary>
        /// Typed from the controller edit models, and the only child section declared nullable.
        /// </summary>
        [XmlElement(ElementName = "Security")]
        public Pelvevan.Models.EditModel.Controller.Security? Security
        {
            get { return security; }
            set
            {
                security = value;
                SetValue(ref security, value);
            }
        }

        [XmlElement(ElementName = "Constraints")]
        public Constraints Constraints
        {
            get { return constraints; }
            set
            {
                constraints = value;
                SetValue(ref constraints, value);
            }
        }

        [XmlElement(ElementName = "PreMethods")]
        public PreMethods PreMethods
        {
            get { return preMethods; }
            set
            {
                preMethods = value;
                SetValue(ref preMethods, value);
            }
        }

        [XmlElement(ElementName = "Transformations")]
        public Transformations Transformations
        {
            get { return transformations; }
            set
            {
                transformations = value;
                SetValue(ref transformations, value);
            }
        }

        [XmlElement(ElementName = "PostMethods")]
        public PostMethods PostMethods
        {
            get { return postMethods; }
            set
            {
                postMethods = value;
                SetValue(ref postMethods, value);
            }
        }

        [XmlElement(ElementName = "NavigateUrl")]
        public NavigateUrl NavigateUrl
        {
            get { return navigateUrl; }
            set
            {
                navigateUrl = value;
                SetValue(ref navigateUrl, value);
            }
        }


        private string? name;
        [XmlAttribute(AttributeName = "name")]
        public string? Name
        {
            get { return name; }
            set
            {
                name = value;
                PropertyChange();
            }
        }

        private string? uiName;
        [XmlAttribute(AttributeName = "uiName")]
        public string? UiName
        {
            get { return uiName; }
            set
            {
                uiName = value;
                PropertyChange();
            }
        }

        private string? sourceType;
        [XmlAttribute(AttributeName = "sourceType")]
        public string? SourceType
        {
            get { return sourceType; }
            set
            {
                sourceType = value;
                PropertyChange();
            }
        }

        private string? source;
        [XmlAttribute(AttributeName = "source")]
        public string? Source
        {
            get { return source; }
            set
            {
                source = value;
                PropertyChange();
            }
        }

        private string? target;
        [XmlAttribute(AttributeName = "target")]
        public string? Target
        {
            get { return target; }
            set
            {
                target = value;
                PropertyChange();
            }
        }

        private string? targetController;
        [XmlAttribute(AttributeName = "targetController")]
        public string? TargetController
        {
            get { return targetController; }
            set
            {
                targetController = value;
                PropertyChange();
            }
        }

        /// <summary>
        /// ShowOnSingleCreate, Inline, ShowSaveAndNew and ShowSaveAndCopy hold flag text exactly as
        /// read from the attribute; they are strings, not bools, so nothing here converts or checks
        /// values such as "true".
        /// </summary>
        private string? showOnSingleCreate;
        [XmlAttribute(AttributeName = "showOnSingleCreate")]
        public string? ShowOnSingleCreate
        {
            get { return showOnSingleCreate; }
            set
            {
                showOnSingleCreate = value;
                PropertyChange();
            }
        }

        private string? inline;
        [XmlAttribute(AttributeName = "inline")]
        public string? Inline
        {
            get { return inline; }
            set
            {
                inline = value;
                PropertyChange();
            }
        }

        private string? showSaveAndNew;
        [XmlAttribute(AttributeName = "showSaveAndNew")]
        public string? ShowSaveAndNew
        {
            get { return showSaveAndNew; }
            set
            {
                showSaveAndNew = value;
                PropertyChange();
            }
        }

        private string? showSaveAndCopy;
        [XmlAttribute(AttributeName = "showSaveAndCopy")]
        public string? ShowSaveAndCopy
        {
            get { return showSaveAndCopy; }
            set
            {
                showSaveAndCopy = value;
                PropertyChange();
            }
        }

        /// <summary>
        /// Deep copies the action by serializing it to JSON with Newtonsoft and reading it back, so
        /// the nested sections and collections in the result are new instances, not shared with the
        /// source; only what Newtonsoft serializes carries over.
        /// </summary>
        public CopyActionEditModel Clone()
        {
            var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(this);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<CopyActionEditModel>(jsonString);
        }
    }

    /// <summary>
    /// Root of the document: each copy action becomes a repeated &lt;CopyAction&gt; element inside
    /// &lt;CopyActions&gt;.
    /// </summary>
    [XmlRoot(ElementName = "CopyActions")]
    public class CopyActionsEditModel : BaseEditModel 
    {
        /// <summary>
        /// Not initialized, so the getter returns null until a collection is assigned.
        /// </summary>
        private ObservableCollection<CopyActionEditModel> copyActions;

        [XmlElement(ElementName = "CopyAction")]
        public ObservableCollection<CopyActionEditModel>? CopyActions
        {
            get {
                return copyActions; 
            }
            set {
                SetObservableCollection(ref copyActions, value, ObservableCollectionChanged); 
            }
        }
    }
}
