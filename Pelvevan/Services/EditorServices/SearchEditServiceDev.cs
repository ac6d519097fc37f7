/*
 * Searches a solution's edit models for a text through reflection. SearchCustom takes the chosen
 * kinds from the store's cached lists and runs SearchInDept on each model. That walk goes
 * depth-first through strings, simple values, collections and public readable properties, and it
 * stops at the first match. A reference-equality visited set keeps cycles from looping.
 * IsSearchMatch does the plain or whole-word comparison.
 */
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Pelvevan.Application;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BasementCalls;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.Lookup;

namespace Pelvevan.Services.EditorServices;

/// <summary>
/// Searches the solution's edit models by walking their serialized properties (XmlIgnore'd and
/// IgnoreSearch properties are not searched).
/// </summary>
public class SearchEditServiceDev : ISearchEditService
{
    public IEnumerable<IBaseEditModel> SearchAll(PelvevanSolution solution, string searchTerm)
        => SearchCustom(solution, searchTerm, false, false, true, true, true, true, true);

    public IEnumerable<IBaseEditModel> SearchCustom(PelvevanSolution solution, string searchTerm, bool matchCase, bool matchWhole,
        bool includeBase, bool includeBusiness, bool includeController, bool includeLookup, bool includeBasement)
    {
        var results = new List<IBaseEditModel>();
        // A null solution or an empty term yields an empty list, not null.
        if (solution == null || string.IsNullOrEmpty(searchTerm)) return results;
        var store = SolutionEntityStore.For(solution);

        void Search<T>() where T : IBaseEditModel
        {
            // The loop runs over a snapshot of the cached list.
            foreach (var model in store.Get<T>().ToList())
            {
                if (SearchInDept(model, searchTerm, matchCase, matchWhole)) results.Add(model);
            }
        }

        if (includeBase) Search<BaseEntityEditModel>();
        if (includeBusiness)
        {
            Search<BusinessEntityEditModel>();
            // Business entity lists are searched under the same flag as business entities.
            Search<BusinessEntityListEditModel>();
        }
        if (includeController) Search<BusinessControllerEditModel>();
        if (includeLookup) Search<LookUpEditModel>();
        if (includeBasement) Search<BasementCallEditModel>();
        return results;
    }

    public bool SearchInDept(object model, string searchTerm, bool matchCase, bool matchWhole)
        => !string.IsNullOrEmpty(searchTerm) && Walk(model, searchTerm, matchCase, matchWhole, new HashSet<object>(ReferenceEqualityComparer.Instance));

    private bool Walk(object value, string term, bool matchCase, bool matchWhole, HashSet<object> visited)
    {
        switch (value)
        {
            case null:
                return false;
            case string text:
                return IsSearchMatch(text, term, matchCase, matchWhole);
        }

        var type = value.GetType();
        // Primitives, enums, decimal, DateTime and Guid are matched as invariant-culture text;
        // e.g. the int 42 matches the term "4" when matchWhole is off.
        if (type.IsPrimitive || type.IsEnum || value is decimal || value is DateTime || value is Guid)
        {
            return IsSearchMatch(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), term, matchCase, matchWhole);
        }
        // A second visit to the same instance returns false, so shared or cyclic references are
        // searched only once.
        if (!visited.Add(value)) return false;

        // Collections are handled before properties, so a list's items are searched and not its
        // Count.
        if (value is IEnumerable items)
        {
            foreach (var item in items)
            {
                if (Walk(item, term, matchCase, matchWhole, visited)) return true;
            }
            return false;
        }

        foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            // Indexers and write-only properties are skipped because GetValue cannot read them
            // without arguments.
            if (property.GetIndexParameters().Length > 0 || !property.CanRead) continue;
            if (property.IsDefined(typeof(XmlIgnoreAttribute), true) || property.IsDefined(typeof(IgnoreSearchAttribute), true)) continue;
            object propertyValue;
            // A getter that throws is skipped instead of ending the search.
            try { propertyValue = property.GetValue(value); }
            catch { continue; }
            if (Walk(propertyValue, term, matchCase, matchWhole, visited)) return true;
        }
        return false;
    }

    public bool IsSearchMatch(string value, string searchTerm, bool matchCase, bool matchWhole)
    {
        if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(searchTerm)) return false;
        var comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
        if (!matchWhole) return value.Contains(searchTerm, comparison);
        var options = matchCase ? RegexOptions.None : RegexOptions.IgnoreCase;
        // For a whole-word match the term may not touch a word character on either side; e.g.
        // "Name" matches "Name.Id" but not "FirstName".
        return Regex.IsMatch(value, $@"(?<![\w]){Regex.Escape(searchTerm)}(?![\w])", options);
    }
}
