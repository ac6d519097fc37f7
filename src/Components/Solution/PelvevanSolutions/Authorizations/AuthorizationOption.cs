/*
 * Holds the data for one selectable option: a generic value, its display text, icon styling, a
 * description and a UseFor string. It has no behavior.
 */
using Syncfusion.Blazor.Navigations;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations
{
    public class AuthorizationOption<T>
    {
        public string Text { get; set; }
        public T Value { get; set; }
        public string IconCss { get; set; }
        public string IconText { get; set; }
        public string IconBackground { get; set; }

        public string Description { get; set; }

        public string UseFor { get; set; }
    }
}
