namespace Pelvevan.Blazor.Editor.Models
{
    /// <summary>
    /// The options of the editor's search page, cascaded to the search result components as
    /// "SearchViewModel". A term written "Field:value" is a functional search: only the named
    /// field is compared with the value. Every section is included until the query turns it off
    /// (the page writes only "Include...=false" into its address).
    /// </summary>
    public class SearchViewModel
    {
        /// <summary>The term compared with the models (the value part of a functional search).</summary>
        public string SearchTerm { get; set; } = string.Empty;

        public bool MatchCase { get; set; }

        public bool MatchWhole { get; set; }

        public bool IncludeBase { get; set; } = true;

        public bool IncludeBusiness { get; set; } = true;

        public bool IncludeController { get; set; } = true;

        public bool IncludeLookup { get; set; } = true;

        public bool IncludeBasement { get; set; } = true;

        public bool IsFunctional { get; set; }

        public string FunctionalSearchFieldName { get; set; } = string.Empty;

        /// <summary>
        /// True when no option narrows the search (no section chosen, no case or whole-word
        /// matching), so everything can be searched with the plain term.
        /// </summary>
        public bool CheckFields() =>
            !MatchCase && !MatchWhole && !IncludeBase && !IncludeBusiness && !IncludeController && !IncludeLookup && !IncludeBasement;
    }
}
