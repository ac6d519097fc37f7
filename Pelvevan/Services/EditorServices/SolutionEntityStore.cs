using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Pelvevan.Application;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BasementCalls;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;

namespace Pelvevan.Services.EditorServices;

/// <summary>
/// Where one kind of edit model lives in the solution's XML: the container element and the
/// element of one item (the names the XPath in the editor's clean-up code relies on).
/// </summary>
internal sealed record EntityKind(Type ModelType, string Container, string Element);

/// <summary>
/// The edit models of one solution, read from its XML document (solution.ConfigurationManager
/// .ConfigurationFile) and written back into it. The lists are read on first use and kept until
/// the entities are reloaded or the document is replaced, so every editor screen works on the
/// same instances.
/// </summary>
internal sealed class SolutionEntityStore
{
    internal static readonly EntityKind[] Kinds =
    {
        new(typeof(BaseEntityEditModel), "BaseEntities", "BaseEntity"),
        new(typeof(BusinessEntityEditModel), "BusinessEntities", "BusinessEntity"),
        new(typeof(BusinessEntityListEditModel), "BusinessEntityLists", "BusinessEntityList"),
        new(typeof(PelvevanBusinessEntityEditModel), "PelvevanBusinessEntities", "PelvevanBusinessEntity"),
        new(typeof(BusinessControllerEditModel), "BusinessControllers", "BusinessController"),
        new(typeof(LookUpEditModel), "LookUps", "LookUp"),
        new(typeof(BasementCallEditModel), "BasementCalls", "BasementCall"),
        new(typeof(CopyActionEditModel), "CopyActions", "CopyAction"),
    };

    private static readonly HashSet<string> EntityElementNames = Kinds.Select(k => k.Element).ToHashSet();
    private static readonly Dictionary<Type, XmlSerializer> Serializers = new();
    private static readonly ConditionalWeakTable<PelvevanSolution, SolutionEntityStore> Stores = new();

    private readonly object gate = new();
    private readonly PelvevanSolution solution;
    private XmlDocument document;
    private readonly Dictionary<Type, IList> lists = new();
    private ConditionalWeakTable<object, XmlElement> elements = new();

    private SolutionEntityStore(PelvevanSolution solution)
    {
        this.solution = solution;
    }

    public static SolutionEntityStore For(PelvevanSolution solution)
    {
        ArgumentNullException.ThrowIfNull(solution);
        return Stores.GetValue(solution, s => new SolutionEntityStore(s));
    }

    public static EntityKind KindOf(Type type)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var kind = Kinds.FirstOrDefault(k => k.ModelType == t);
            if (kind != null) return kind;
        }
        return null;
    }

    private static XmlSerializer SerializerFor(EntityKind kind)
    {
        lock (Serializers)
        {
            if (!Serializers.TryGetValue(kind.ModelType, out var serializer))
            {
                serializer = new XmlSerializer(kind.ModelType, new XmlRootAttribute(kind.Element));
                Serializers[kind.ModelType] = serializer;
            }
            return serializer;
        }
    }

    public XmlDocument Document => solution.ConfigurationManager.ConfigurationFile;

    /// <summary>Checks that the cached lists belong to the current document.</summary>
    private void EnsureDocument()
    {
        if (!ReferenceEquals(document, Document))
        {
            document = Document;
            lists.Clear();
            elements = new ConditionalWeakTable<object, XmlElement>();
        }
    }

    /// <summary>Drops the cached lists; the next read takes them from the XML again.</summary>
    public void Reload()
    {
        lock (gate)
        {
            document = Document;
            lists.Clear();
            elements = new ConditionalWeakTable<object, XmlElement>();
        }
    }

    /// <summary>Drops the cached list of one kind.</summary>
    public void Reload<T>()
    {
        lock (gate)
        {
            lists.Remove(typeof(T));
        }
    }

    public bool IsLoaded<T>()
    {
        lock (gate)
        {
            EnsureDocument();
            return lists.ContainsKey(typeof(T));
        }
    }

    /// <summary>
    /// The item elements of a kind that stand in the solution's own lists (an element of the same
    /// name nested inside another entity, e.g. a controller's PelvevanBusinessEntity, is not one).
    /// </summary>
    public List<XmlElement> Nodes(EntityKind kind)
    {
        var doc = Document;
        if (doc?.DocumentElement == null) return new List<XmlElement>();
        return doc.SelectNodes($"//{kind.Container}/{kind.Element}")!
            .OfType<XmlElement>()
            .Where(e => !HasEntityAncestor(e))
            .ToList();
    }

    private static bool HasEntityAncestor(XmlElement element)
    {
        // The container's parent and above: an entity element there means a nested copy.
        for (var node = element.ParentNode?.ParentNode; node is XmlElement parent; node = parent.ParentNode)
        {
            if (EntityElementNames.Contains(parent.Name)) return true;
        }
        return false;
    }

    /// <summary>
    /// The list of a kind, read from the XML on first use. progress(total, done) is called per
    /// item while it is read.
    /// </summary>
    public List<T> Get<T>(Action<int, int> progress = null, Action complete = null)
    {
        var kind = KindOf(typeof(T)) ?? throw new NotSupportedException($"{typeof(T).Name} is not kept in the solution XML.");
        lock (gate)
        {
            EnsureDocument();
            if (lists.TryGetValue(typeof(T), out var cached)) return (List<T>)cached;

            var nodes = Nodes(kind);
            var list = new List<T>(nodes.Count);
            var serializer = SerializerFor(kind);
            var done = 0;
            foreach (var node in nodes)
            {
                using var reader = new XmlNodeReader(node);
                var model = (T)serializer.Deserialize(reader)!;
                Track(model);
                list.Add(model);
                elements.AddOrUpdate(model!, node);
                done++;
                progress?.Invoke(nodes.Count, done);
            }
            lists[typeof(T)] = list;
            complete?.Invoke();
            return list;
        }
    }

    /// <summary>Serializes a model to an element of the solution's document (not yet inserted).</summary>
    public XmlElement ToElement(object model, EntityKind kind)
    {
        var text = Serialize(model, kind);
        var fragment = new XmlDocument();
        fragment.LoadXml(text);
        var doc = Document;
        return (XmlElement)doc.ImportNode(fragment.DocumentElement!, true);
    }

    public static string Serialize(object model, EntityKind kind)
    {
        var namespaces = new XmlSerializerNamespaces();
        namespaces.Add(string.Empty, string.Empty);
        var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, Encoding = new UTF8Encoding(false) };
        var builder = new StringBuilder();
        using (var writer = XmlWriter.Create(builder, settings))
        {
            SerializerFor(kind).Serialize(writer, model, namespaces);
        }
        return builder.ToString();
    }

    public static T Deserialize<T>(string xml)
    {
        var kind = KindOf(typeof(T)) ?? throw new NotSupportedException($"{typeof(T).Name} is not kept in the solution XML.");
        using var reader = new StringReader(xml);
        return (T)SerializerFor(kind).Deserialize(reader)!;
    }

    /// <summary>A copy of a model made through its XML form (the XML-ignored parts are left out).</summary>
    public static T Copy<T>(T model)
    {
        var kind = KindOf(model!.GetType()) ?? throw new NotSupportedException($"{typeof(T).Name} is not kept in the solution XML.");
        using var reader = new StringReader(Serialize(model, kind));
        return (T)SerializerFor(kind).Deserialize(reader)!;
    }

    private static string Key(XmlElement element, out string attribute)
    {
        foreach (var name in new[] { "id", "Id", "ID", "name", "businessEntityName" })
        {
            if (element.HasAttribute(name) && !string.IsNullOrEmpty(element.GetAttribute(name)))
            {
                attribute = name;
                return element.GetAttribute(name);
            }
        }
        attribute = null;
        return null;
    }

    private XmlElement FindByKey(EntityKind kind, XmlElement element)
    {
        var key = Key(element, out var attribute);
        if (key == null) return null;
        // Items named alike for different sources (copy actions) are told apart by their source.
        var source = element.GetAttribute("source");
        return Nodes(kind).FirstOrDefault(e => e.GetAttribute(attribute) == key
                                               && (attribute is not ("name" or "businessEntityName") || e.GetAttribute("source") == source));
    }

    /// <summary>
    /// Writes a model into the solution's XML: the element it was read from (or the element with
    /// the same id or name) is replaced, otherwise the model is added to its container. The
    /// cached list then holds this instance.
    /// </summary>
    public void Apply(object model)
    {
        ArgumentNullException.ThrowIfNull(model);
        var kind = KindOf(model.GetType()) ?? throw new NotSupportedException($"{model.GetType().Name} is not kept in the solution XML.");
        lock (gate)
        {
            EnsureDocument();
            var doc = Document;
            if (doc.DocumentElement == null)
            {
                throw new InvalidOperationException($"The configuration of solution {solution.Configuration?.Name} is not loaded.");
            }

            var newElement = ToElement(model, kind);
            XmlElement oldElement = null;
            if (elements.TryGetValue(model, out var known) && ReferenceEquals(known.OwnerDocument, doc) && known.ParentNode != null)
            {
                oldElement = known;
            }
            oldElement ??= FindByKey(kind, newElement);

            object replaced = null;
            if (oldElement != null)
            {
                replaced = FindModel(kind, oldElement);
                oldElement.ParentNode!.ReplaceChild(newElement, oldElement);
            }
            else
            {
                Container(kind).AppendChild(newElement);
            }
            elements.AddOrUpdate(model, newElement);

            // What the model holds is now in the XML: its tracker starts clean.
            Track(model);
            ((IBaseEditModel)model).ChangeTracker?.Reset();

            if (lists.TryGetValue(kind.ModelType, out var list) && !list.Contains(model))
            {
                var index = replaced != null ? list.IndexOf(replaced) : -1;
                if (index >= 0) list[index] = model;
                else list.Add(model);
            }
        }
    }

    /// <summary>
    /// Gives a model read from (or written to) the XML a change tracker of its own, attached to
    /// everything it holds, so the editor can tell when it has unsaved changes.
    /// </summary>
    private static void Track(object model)
    {
        // A base entity's properties point back to it (Property.BaseEntity is not in the XML).
        if (model is Pelvevan.Models.EditModel.BaseEntityEditModel baseEntity && baseEntity.Properties?.Property != null)
        {
            foreach (var property in baseEntity.Properties.Property) property.BaseEntity = baseEntity;
        }
        if (model is IBaseEditModel editModel && editModel.ChangeTracker == null)
        {
            editModel.AttachTracker(new ChangeTracker(), true);
        }
    }

    /// <summary>Removes a model's element from the XML and the model from the cached list.</summary>
    public bool Remove(object model)
    {
        var kind = KindOf(model.GetType()) ?? throw new NotSupportedException($"{model.GetType().Name} is not kept in the solution XML.");
        lock (gate)
        {
            EnsureDocument();
            XmlElement element = null;
            if (elements.TryGetValue(model, out var known) && known.ParentNode != null) element = known;
            element ??= FindByKey(kind, ToElement(model, kind));
            element?.ParentNode?.RemoveChild(element);
            if (lists.TryGetValue(kind.ModelType, out var list)) list.Remove(model);
            return element != null;
        }
    }

    private object FindModel(EntityKind kind, XmlElement element)
    {
        if (!lists.TryGetValue(kind.ModelType, out var list)) return null;
        foreach (var item in list)
        {
            if (item != null && elements.TryGetValue(item, out var e) && ReferenceEquals(e, element)) return item;
        }
        return null;
    }

    /// <summary>The solution's own container of a kind, created under the root when missing.</summary>
    private XmlElement Container(EntityKind kind)
    {
        var doc = Document;
        var container = doc.SelectNodes($"//{kind.Container}")!
            .OfType<XmlElement>()
            .FirstOrDefault(c => !IsInsideEntity(c));
        if (container == null)
        {
            container = doc.CreateElement(kind.Container);
            doc.DocumentElement!.AppendChild(container);
        }
        return container;
    }

    private static bool IsInsideEntity(XmlElement element)
    {
        for (var node = element.ParentNode; node is XmlElement parent; node = parent.ParentNode)
        {
            if (EntityElementNames.Contains(parent.Name)) return true;
        }
        return false;
    }
}
