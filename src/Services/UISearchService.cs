/*
 * Decides whether text or an object graph matches a search term for the editor UI. IsBold
 * delegates to ISearchEditService so the match honours MatchCase and MatchWhole, while CheckModel
 * walks an object's public properties by reflection, recursing into collections and class-typed
 * values and testing each string with DoesValueExist. DoesValueExist is a plain case-insensitive
 * substring test that ignores both options.
 */
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Services;

public class UISearchService : IUISearchService
{
    private readonly ISearchEditService _searchService;

    public UISearchService(ISearchEditService searchService)
    {
        _searchService = searchService;
    }

    public bool IsBold(string value, SearchViewModel? searchViewModel, string? searchTerm)
    {
        // An empty value never matches, and a null term or view model returns false without
        // reaching the search service.
        if (searchTerm != null && searchViewModel != null && !string.IsNullOrEmpty(value))
        {
            bool check = _searchService.IsSearchMatch(value, searchTerm, searchViewModel.MatchCase, searchViewModel.MatchWhole);
            return check;
        }
        return false;
    }

    public bool CheckModel<T>(T? model, SearchViewModel? searchViewModel, string? searchTerm, bool searchClass = true)
    {
        if (model != null)
        {
            Type type = model.GetType();
            System.Reflection.PropertyInfo[] props = type.GetProperties();

            foreach (var prop in props)
            {
                // A property that throws while being read or checked is swallowed by the catch
                // below, and the loop moves on to the next property.
                try
                {
                    Type propType = prop.PropertyType;
                    // Properties typed BaseEntity, and any marked with System.Text.Json's
                    // JsonIgnore, XmlIgnore or IgnoreSearch, are left out of the walk.
                    if (propType == typeof(Pelvevan.Models.EditModel.BusinessEntity.BaseEntity))
                    {
                        continue;
                    }
                    if (prop.CustomAttributes.Any(x => x.AttributeType == typeof(System.Text.Json.Serialization.JsonIgnoreAttribute) || x.AttributeType == typeof(System.Xml.Serialization.XmlIgnoreAttribute) || x.AttributeType == typeof(Pelvevan.Models.EditModel.IgnoreSearchAttribute)))
                        continue;

                    if (propType == typeof(string))
                    {
                        var value = prop.GetValue(model, null);

                        if (value != null)
                        {
                            bool containsString = DoesValueExist(value.ToString(), searchViewModel, searchTerm);
                            bool searchFunctional = prop.PropertyType == typeof(string) && prop.Name == searchViewModel.FunctionalSearchFieldName;
                            // In functional mode a match counts only on the property whose name
                            // equals FunctionalSearchFieldName; otherwise the first matching
                            // string property of any name returns true.
                            if (searchViewModel.IsFunctional)
                            {
                                if (searchFunctional && containsString)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (containsString)
                                {
                                    return containsString;
                                }
                            }
                        }
                    }
                    else if (searchClass)
                    {
                        object? value = prop.GetValue(model, null);
                        System.Collections.IEnumerable? collection = value as System.Collections.IEnumerable;
                        // Strings are handled above, so they are never walked as character
                        // collections; the three named entity properties are kept out of
                        // item-by-item recursion and fall to the class branch below instead.
                        if (collection != null && !propType.IsPrimitive && prop.Name != "BaseEntities" && 
                            prop.Name != "BaseEntity" && prop.Name != "BusinessEntities")
                        {
                            foreach (var item in collection)
                            {
                                if (CheckModel(item, searchViewModel, searchTerm, searchClass))
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            // Value types such as numbers, enums and dates are never compared,
                            // because they are neither strings nor classes.
                            if (propType.IsClass)
                            {
                                if (CheckModel(value, searchViewModel, searchTerm, searchClass))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }
        return false;
    }

    public bool DoesValueExist(string? value, SearchViewModel? searchViewModel, string? searchTerm)
    {
        if (searchTerm != null && searchViewModel != null)
        {
            // Example: value "OrderLine" and term "order" lower to "orderline" and "order", so
            // Contains returns true; MatchCase and MatchWhole are not consulted.
            var contains = !string.IsNullOrEmpty(value) && value.ToLower().Contains(searchTerm.ToLower());
            return contains;
        }

        return false;
    }
}
