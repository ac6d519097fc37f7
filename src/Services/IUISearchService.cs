/*
 * Declares checks on whether a model or value matches a search term, and whether a value is shown
 * bold. CheckModel's searchClass option defaults to true.
 */
using Pelvevan.Blazor.Editor.Models;

namespace Pelvevan.Blazor.Editor.Services
{
    public interface IUISearchService
    {

        public bool CheckModel<T>(T model,
            SearchViewModel searchViewModel,
            string searchTerm,
            bool searchClass = true);
        public bool DoesValueExist(string value,
            SearchViewModel searchViewModel,
            string searchTerm);
        public bool IsBold(string value, SearchViewModel searchViewModel, string searchTerm);
    }
}
