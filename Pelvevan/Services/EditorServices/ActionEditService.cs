/*
 * Builds the autocomplete suggestions for a Monaco editor that edits action text. Each action
 * variable becomes a $$name$$ token. A variable typed as a business entity also adds one
 * $$variable.property$$ token per property of that entity's base entities, found through the
 * business entity edit service. Security suggestions come from a fixed table and carry a
 * "Security:" prefix. Names are kept unique across the list, and the first suggestion added under
 * a name wins.
 */
using Pelvevan.Application;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Services.EditorServices;

public class ActionEditService : IActionEditService
{
    /// <summary>
    /// The kinds are kept as the text of Monaco's completion-kind expressions, not as numbers.
    /// Variables get Variable, and business entity properties get Field.
    /// </summary>
    private const string VariableKind = "monaco.languages.CompletionItemKind.Variable";
    private const string FieldKind = "monaco.languages.CompletionItemKind.Field";

    /// <summary>The values of the signed-in user the runtime fills in.</summary>
    private static readonly (string Name, string Documentation)[] SecurityValues =
    {
        ("UserControllerID", "The key of the signed-in user's row in the solution's user table"),
    };

    private readonly IBusinessEntityEditService businessEntityEditService;

    public ActionEditService(IBusinessEntityEditService businessEntityEditService)
    {
        this.businessEntityEditService = businessEntityEditService;
    }

    /// <summary>
    /// A null action gives an empty list. A null solution still gives the variables but no property
    /// suggestions. Names in exclude are left out.
    /// </summary>
    public List<MonacoSuggestionModel> GetSuggestions(PelvevanSolution solution, IAction action, List<string> exclude = null)
    {
        var suggestions = new List<MonacoSuggestionModel>();
        if (action == null) return suggestions;
        foreach (var variable in action.GetActionVariables())
        {
            var name = variable.VariableName;
            // Empty and excluded names are dropped before the duplicate check, so an excluded name
            // never blocks anything.
            if (string.IsNullOrEmpty(name) || (exclude != null && exclude.Contains(name))) continue;
            if (suggestions.Any(s => s.Name == name)) continue;
            // Documentation falls back to the variable's type as text when there is no
            // description. It is null when both are missing.
            suggestions.Add(new MonacoSuggestionModel
            {
                Name = name,
                InsertText = $"$${name}$$",
                Documentation = string.IsNullOrEmpty(variable.Description) ? variable.Type?.ToString() : variable.Description,
                Kind = VariableKind,
            });

            // Only business-entity variables that name an entity expand. For example, a variable
            // "order" of entity "Order" with property "Total" adds "order.Total", which inserts
            // "$$order.Total$$".
            if (variable.Type == ActionVariableTypes.BusinessEntity && solution != null && !string.IsNullOrEmpty(variable.BusinessEntityName))
            {
                var businessEntity = businessEntityEditService.Get(solution, variable.BusinessEntityName);
                if (businessEntity != null) AddBusinessEntitySuggestions(suggestions, businessEntity, name);
            }
        }
        return suggestions;
    }

    public List<MonacoSuggestionModel> GetSecuritySuggestions()
        => SecurityValues.Select(v => new MonacoSuggestionModel
        {
            Name = "Security:" + v.Name,
            InsertText = $"$$Security:{v.Name}$$",
            Documentation = v.Documentation,
            Kind = VariableKind,
        }).ToList();

    /// <summary>
    /// Adds one suggestion ($${prefix}.{property}$$) per property of the business entity's base
    /// entities, each once.
    /// </summary>
    public static void AddBusinessEntitySuggestions(List<MonacoSuggestionModel> suggestions, BusinessEntityEditModel businessEntity, string prefix)
    {
        // A null list, or an entity without base entities, adds nothing. A base entity whose
        // Property list is null counts as having no properties.
        if (suggestions == null || businessEntity?.BaseEntity == null) return;
        foreach (var baseEntity in businessEntity.BaseEntity)
        {
            foreach (var property in baseEntity.Property ?? new())
            {
                var propertyName = property.BaseEntityPropertyName;
                if (string.IsNullOrEmpty(propertyName)) continue;
                // An empty prefix uses the bare property name. The name check runs against the
                // whole list, so a property that appears in two base entities is added once. A
                // property whose name equals an existing variable name is skipped. Documentation
                // names the business entity, not the base entity the property came from.
                var name = string.IsNullOrEmpty(prefix) ? propertyName : prefix + "." + propertyName;
                if (suggestions.Any(s => s.Name == name)) continue;
                suggestions.Add(new MonacoSuggestionModel
                {
                    Name = name,
                    InsertText = $"$${name}$$",
                    Documentation = $"{businessEntity.Name}.{propertyName}",
                    Kind = FieldKind,
                });
            }
        }
    }
}
