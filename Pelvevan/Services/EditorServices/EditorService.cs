/*
 * Coordinates the per-entity edit services. InitiateEntities reads each entity list once, and
 * ApplyChange hands an edit model to the solution's store. The promote and clone operations build
 * business entities, lists and controllers from existing ones, check names first, and return a
 * result that carries the Errors collection of the entity service they work through. The service
 * also reads the application file with XmlSerializer and supplies search operator lists filtered
 * by data type.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Pelvevan.Models.ViewModels;

namespace Pelvevan.Services.EditorServices;

/// <summary>
/// Writes the editor's edit models into the solution's XML, promotes and clones entities, and
/// reads the application file.
/// </summary>
public class EditorService : IEditorService
{
    private readonly IBaseEntityEditService baseEntityEditService;
    private readonly IBusinessEntityEditService businessEntityEditService;
    private readonly IBusinessEntityListEditService businessEntityListEditService;
    private readonly IPelvevanBusinessEntityEditService pelvevanBusinessEntityEditService;
    private readonly IPelvevanControllerEditService controllerEditService;
    private readonly ILookupEditService lookupEditService;
    private readonly IBasementCallEditService basementCallEditService;

    public EditorService(
        IBaseEntityEditService baseEntityEditService,
        IBusinessEntityEditService businessEntityEditService,
        IBusinessEntityListEditService businessEntityListEditService,
        IPelvevanBusinessEntityEditService pelvevanBusinessEntityEditService,
        IPelvevanControllerEditService controllerEditService,
        ILookupEditService lookupEditService,
        IBasementCallEditService basementCallEditService)
    {
        this.baseEntityEditService = baseEntityEditService;
        this.businessEntityEditService = businessEntityEditService;
        this.businessEntityListEditService = businessEntityListEditService;
        this.pelvevanBusinessEntityEditService = pelvevanBusinessEntityEditService;
        this.controllerEditService = controllerEditService;
        this.lookupEditService = lookupEditService;
        this.basementCallEditService = basementCallEditService;
    }

    /// <summary>
    /// XML text of a configuration model, written with XmlSerializer (UTF-8 declaration, no
    /// namespaces), as the application and solution files are stored.
    /// </summary>
    public static class MySerializer<T>
    {
        /// <summary>
        /// Being a static field of a generic class, there is one serializer per T, built once and
        /// reused.
        /// </summary>
        private static readonly XmlSerializer Serializer = new(typeof(T));

        public static string Serialize(T model)
        {
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);
            // Mapping the empty prefix to the empty namespace drops the xsi and xsd declarations.
            // UTF8Encoding(false) writes no byte order mark.
            using var writer = new Utf8StringWriter();
            // The inner using disposes the XmlWriter, and so flushes it, before ToString reads the
            // text.
            using (var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
            {
                Serializer.Serialize(xmlWriter, model, namespaces);
            }
            return writer.ToString();
        }

        public static T Deserialize(string xml)
        {
            using var reader = new StringReader(xml);
            return (T)Serializer.Deserialize(reader)!;
        }

        private sealed class Utf8StringWriter : StringWriter
        {
            /// <summary>
            /// A StringWriter reports UTF-16 by default, and XmlWriter copies that into the
            /// declaration. The override makes the declaration say utf-8.
            /// </summary>
            public override Encoding Encoding => new UTF8Encoding(false);
        }
    }

    /// <summary>The version stamp of a new entity: the UTC moment it was made.</summary>
    public static string EntityVersion() => ConfigurationMaintenance.EntityVersion();

    public PelvevanApplicationEditModel GetPelvevanApplication()
    {
        // The file is always read from the Xml folder under the application path. A missing file
        // throws rather than returning an empty model.
        var path = Path.Combine(PelvevanApplication.Instance.Configuration.ApplicationPath, "Xml", "PelvevanApplication.xml");
        if (!File.Exists(path)) throw new FileNotFoundException("PelvevanApplication.xml not found!", path);
        return MySerializer<PelvevanApplicationEditModel>.Deserialize(File.ReadAllText(path));
    }

    public void ApplyChange(PelvevanSolution solution, IBaseEditModel model)
    {
        ArgumentNullException.ThrowIfNull(solution);
        // A null solution throws. Any model goes to the store of the solution it belongs to.
        SolutionEntityStore.For(solution).Apply(model);
    }

    public void ReloadEntities(PelvevanSolution solution)
    {
        if (solution == null) return;
        SolutionEntityStore.For(solution).Reload();
    }

    public void InitiateEntities(PelvevanSolution solution)
    {
        if (solution == null) return;
        // The lists are read only to load them into the store, and the results are discarded. The
        // business entity read also resolves base entity references.
        baseEntityEditService.GetBaseEntityList(solution);
        businessEntityEditService.GetList(solution);
        businessEntityListEditService.GetList(solution);
        pelvevanBusinessEntityEditService.GetList(solution);
        controllerEditService.GetControllersList(solution);
        lookupEditService.GetLookups(solution);
        basementCallEditService.GetList(solution);
    }

    public bool IsPromotable(PelvevanSolution solution, BaseEntityEditModel baseEntity)
        => baseEntityEditService.IsPromotable(baseEntity, solution);

    /// <summary>
    /// A business entity can become a controller when it has a main base entity, a business
    /// entity list, and no controller serves it yet.
    /// </summary>
    public bool IsPromotable(PelvevanSolution solution, BusinessEntityEditModel businessEntity)
    {
        // The checks run in the same order as in PromoteBusinessEntityToBusinessController, so a
        // true result means those checks pass.
        if (solution == null || businessEntity == null) return false;
        if (businessEntity.BaseEntity == null || !businessEntity.BaseEntity.Any(x => x.Behaviour == "Main")) return false;
        // At least one business entity list must point at this entity by its exact name.
        if (!businessEntityListEditService.GetList(solution).Any(x => x.BusinessEntityName == businessEntity.Name)) return false;
        return !HasController(solution, businessEntity.Name);
    }

    /// <summary>
    /// A controller counts when its single pelvevan business entity has this exact, case-sensitive
    /// name.
    /// </summary>
    private bool HasController(PelvevanSolution solution, string businessEntityName)
        => controllerEditService.GetControllersList(solution)
            .Any(c => c.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name == businessEntityName);

    public PelvevanActionResult PromoteBaseToBusinessEntity(PelvevanSolution solution, BaseEntityEditModel baseEntity, string businessEntityName, string businessEntityListName = null)
    {
        // The base entity service's Errors object is cleared and then returned inside the result,
        // so a later call that clears it empties the result's errors too.
        var errors = baseEntityEditService.Errors;
        errors.Clear();
        if (solution == null || baseEntity == null)
        {
            errors.Add(new Error("No base entity to promote."));
            return Fail(errors, "Promotion failed");
        }
        // A base entity may carry several business entities (the names are told apart below);
        // IsPromotable, false once it has one, is the list's check for its promote button.
        if (baseEntity.Properties?.Property?.Any(p => p.PrimaryKey) != true)
        {
            errors.Add(new Error($"{baseEntity.Name} cannot be promoted: it has no primary key."));
            return Fail(errors, "Promotion failed");
        }
        // A blank name falls back to the base entity's name. The clash check ignores case, so
        // "customer" fails when "Customer" exists.
        var name = string.IsNullOrWhiteSpace(businessEntityName) ? baseEntity.Name : businessEntityName.Trim();
        var businessEntities = businessEntityEditService.GetList(solution);
        if (businessEntities.Any(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
        {
            errors.Add(new Error($"A business entity named {name} already exists."));
            return Fail(errors, "Promotion failed");
        }

        try
        {
            var version = ConfigurationMaintenance.EntityVersion();
            // The main reference, the business entity and the list all get the same version stamp.
            var main = new BaseEntity
            {
                Name = baseEntity.Name,
                Behaviour = "Main",
                AddNewMode = "Create",
                CrudPosition = 0,
                Version = version,
            };
            main.Property ??= new();
            foreach (var property in baseEntity.Properties.Property)
            {
                // Every property of the base entity is copied into the main reference, in order.
                main.Property.Add(Pelvevan.Models.EditModel.BusinessEntity.Property.FromBaseEntityProperty(property));
            }

            var businessEntity = new BusinessEntityEditModel
            {
                Name = name,
                Version = version,
                Composition = "SingleEntity",
            };
            businessEntity.BaseEntity ??= new();
            businessEntity.BaseEntity.Add(main);
            // The business entity is written first. The list is written only when a name is given
            // and no list already has that exact name. The list-affected event fires only when the
            // service is the concrete BusinessEntityEditService.
            ApplyChange(solution, businessEntity);

            if (!string.IsNullOrWhiteSpace(businessEntityListName)
                && !businessEntityListEditService.GetList(solution).Any(x => x.Name == businessEntityListName))
            {
                ApplyChange(solution, new BusinessEntityListEditModel { Name = businessEntityListName, BusinessEntityName = name, Version = version });
            }

            (businessEntityEditService as BusinessEntityEditService)?.RaiseListAffected(solution);
            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.SUCCESS, errors, $"{baseEntity.Name} is promoted to business entity {name}", businessEntity);
        }
        catch (Exception e)
        {
            // Anything written before the exception stays in the store. The exception's message is
            // added to the errors.
            errors.Add(new Error(e.Message));
            return Fail(errors, "Promotion failed");
        }
    }

    public PelvevanActionResult PromoteBusinessEntityToBusinessController(PelvevanSolution solution, BusinessEntityEditModel businessEntity, string controllerName)
    {
        var errors = businessEntityEditService.Errors;
        errors.Clear();
        if (solution == null || businessEntity == null)
        {
            errors.Add(new Error("No business entity to promote."));
            return Fail(errors, "Promotion failed");
        }
        if (businessEntity.BaseEntity == null || !businessEntity.BaseEntity.Any(x => x.Behaviour == "Main"))
        {
            errors.Add(new Error($"{businessEntity.Name} has no main base entity."));
            return Fail(errors, "Promotion failed");
        }
        if (HasController(solution, businessEntity.Name))
        {
            errors.Add(new Error($"{businessEntity.Name} is already served by a business controller."));
            return Fail(errors, "Promotion failed");
        }
        // A blank name falls back to the business entity's name. The clash check against
        // controller names ignores case.
        var name = string.IsNullOrWhiteSpace(controllerName) ? businessEntity.Name : controllerName.Trim();
        if (controllerEditService.GetControllersList(solution).Any(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
        {
            errors.Add(new Error($"A business controller named {name} already exists."));
            return Fail(errors, "Promotion failed");
        }

        try
        {
            var version = ConfigurationMaintenance.EntityVersion();
            // The entity the controller serves, named after the business entity.
            if (!pelvevanBusinessEntityEditService.GetList(solution).Any(x => x.Name == businessEntity.Name))
            {
                // An existing pelvevan business entity with this name is reused rather than
                // created again.
                ApplyChange(solution, new PelvevanBusinessEntityEditModel { Name = businessEntity.Name, BusinessEntityName = businessEntity.Name, Version = version });
            }

            var controller = new BusinessControllerEditModel { Name = name, Version = version };
            controller.PelvevanBusinessEntities ??= new();
            controller.PelvevanBusinessEntities.PelvevanBusinessEntity ??= new();
            // The controller points at the pelvevan business entity by name, which is also what
            // HasController matches on.
            controller.PelvevanBusinessEntities.PelvevanBusinessEntity.Name = businessEntity.Name;
            ApplyChange(solution, controller);
            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.SUCCESS, errors, $"Business controller {name} is created for {businessEntity.Name}", controller);
        }
        catch (Exception e)
        {
            errors.Add(new Error(e.Message));
            return Fail(errors, "Promotion failed");
        }
    }

    public PelvevanActionResult CloneBusinessEntity(PelvevanSolution solution, BusinessEntityEditModel businessEntity, CloneBusinessEntityInput input)
    {
        var errors = businessEntityEditService.Errors;
        errors.Clear();
        // All four missing-input cases give the same message. The errors are also copied into
        // input.Errors so the dialog can show them; a null input just skips that copy.
        if (solution == null || businessEntity == null || input == null || string.IsNullOrWhiteSpace(input.BusinessEntityName))
        {
            errors.Add(new Error("Name is empty"));
            input?.Errors.AddRange(errors);
            return Fail(errors, "Clone failed");
        }
        var name = input.BusinessEntityName.Trim();
        if (businessEntityEditService.GetList(solution).Any(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
        {
            errors.Add(new Error("Duplicated Name"));
            input.Errors.AddRange(errors);
            return Fail(errors, "Clone failed");
        }

        try
        {
            // The clone gets the new name and a fresh version stamp. It keeps the original's
            // UiName unless a new one is given.
            var clone = SolutionEntityStore.Copy(businessEntity);
            clone.Name = name;
            clone.Version = ConfigurationMaintenance.EntityVersion();
            if (!string.IsNullOrWhiteSpace(input.BusinessEntityUiName)) clone.UiName = input.BusinessEntityUiName;
            ApplyChange(solution, clone);

            // The lists of the original come along under the clone's name.
            foreach (var list in businessEntityListEditService.GetList(solution).Where(x => x.BusinessEntityName == businessEntity.Name).ToList())
            {
                // The lists are snapshotted with ToList before any are written. For example,
                // cloning "Order" to "Invoice" turns list "OrderList" into "InvoiceList", while a
                // list named "Recent" becomes "Invoice_list". List names are not checked for
                // clashes.
                var listClone = SolutionEntityStore.Copy(list);
                listClone.BusinessEntityName = name;
                listClone.Name = list.Name != null && list.Name.StartsWith(businessEntity.Name)
                    ? name + list.Name.Substring(businessEntity.Name.Length)
                    : name + "_list";
                ApplyChange(solution, listClone);
            }

            (businessEntityEditService as BusinessEntityEditService)?.RaiseListAffected(solution);

            if (input.IncludeController)
            {
                // The controller is named after the clone. A failed promotion returns its own
                // result, even though the clone and its lists are already written.
                var result = PromoteBusinessEntityToBusinessController(solution, clone, name);
                if (result.Result != PelvevanActionResult.PelvevanActionsResults.SUCCESS) return result;
            }
            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.SUCCESS, errors, $"{businessEntity.Name} is cloned to {name}", clone);
        }
        catch (Exception e)
        {
            errors.Add(new Error(e.Message));
            return Fail(errors, "Clone failed");
        }
    }

    public List<string> GetAllFormats(PelvevanSolution solution)
    {
        // Takes the masks of every property of every base entity, in list order. Blank masks are
        // dropped and duplicates are kept.
        return baseEntityEditService.GetBaseEntityList(solution)
            .Where(be => be.Properties?.Property != null)
            .SelectMany(be => be.Properties.Property)
            .Select(p => p.InputMask)
            .Where(mask => !string.IsNullOrWhiteSpace(mask))
            .ToList();
    }

    /// <summary>
    /// Text_ marks operators offered for text types and Number those offered for number types. "="
    /// and "&lt;&gt;" are in both sets.
    /// </summary>
    private static readonly (string Value, string Text, bool Text_, bool Number)[] Operators =
    {
        ("=", "Equal to", true, true),
        ("<>", "Not equal to", true, true),
        ("like", "Contains", true, false),
        ("startswith", "Starts with", true, false),
        ("endswith", "Ends with", true, false),
        (">", "Greater than", false, true),
        (">=", "Greater than or equal to", false, true),
        ("<", "Less than", false, true),
        ("<=", "Less than or equal to", false, true),
    };

    private static readonly string[] TextTypes = { "string", "text", "nvarchar", "varchar", "char", "nchar", "ntext", "email", "url", "html" };

    public List<PelvevanComboBoxModel> GetSearchOperators(string dataType = null)
    {
        IEnumerable<(string Value, string Text, bool Text_, bool Number)> operators = Operators;
        if (!string.IsNullOrWhiteSpace(dataType))
        {
            // For example, " NVarChar" becomes "nvarchar" and gets =, <>, like, startswith and
            // endswith. "int", or any unlisted type, gets =, <>, >, >=, < and <=. Bool and guid
            // types get only = and <>. A blank type gets all nine.
            var type = dataType.Trim().ToLowerInvariant();
            if (type is "bool" or "boolean" or "bit" or "guid" or "uniqueidentifier")
                operators = Operators.Where(o => o.Value is "=" or "<>");
            else if (TextTypes.Contains(type))
                operators = Operators.Where(o => o.Text_);
            else
                operators = Operators.Where(o => o.Number);
        }
        return operators.Select(o => new PelvevanComboBoxModel { Value = o.Value, Text = o.Text }).ToList();
    }

    public List<PelvevanComboBoxModel> GetExtendedSearchOperators()
    {
        // Starts from the unfiltered nine operators and appends four, giving thirteen.
        var operators = GetSearchOperators();
        operators.Add(new PelvevanComboBoxModel { Value = "in", Text = "In list" });
        operators.Add(new PelvevanComboBoxModel { Value = "not in", Text = "Not in list" });
        operators.Add(new PelvevanComboBoxModel { Value = "is null", Text = "Is empty" });
        operators.Add(new PelvevanComboBoxModel { Value = "is not null", Text = "Is not empty" });
        return operators;
    }

    /// <summary>
    /// The failed result carries the same Errors object the caller filled, not a copy.
    /// </summary>
    private static PelvevanActionResult Fail(Errors errors, string message)
        => new(PelvevanActionResult.PelvevanActionsResults.FAIL, errors, message);
}
