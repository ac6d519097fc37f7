/*
 * Renders one found action as a bold link made of its kind and name. If its runtime type is in a
 * table, the link is followed by that kind's result component. That component gets the action
 * under the parameter name the table gives, the same URL segments and a callback. The segments
 * pair the id of the main action whose flow holds the action with the action's own id, found by
 * scanning the solution's actions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult
{
    /// <summary>
    /// One found action on the search page: a link that opens it in the graph editor, followed by
    /// the result component of its kind (which shows the matching settings). Kinds without their
    /// own result component show the link only.
    /// </summary>
    public class ActionSearchResult : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Lookup uses the exact runtime type from GetType, so a type derived from a listed action
        /// type is not matched and shows only the link. Each parameter name comes from nameof, so
        /// it follows a rename of that component's property.
        /// </summary>
        private static readonly Dictionary<Type, (Type Component, string Parameter)> ResultComponents = new()
        {
            [typeof(ConfirmAction)] = (typeof(ConfirmActionSearchResult), nameof(ConfirmActionSearchResult.ConfirmAction)),
            [typeof(ConvertorAction)] = (typeof(ConvertorActionSearchResult), nameof(ConvertorActionSearchResult.ConvertorAction)),
            [typeof(CreateEntityAction)] = (typeof(CreateEntityActionSearchResult), nameof(CreateEntityActionSearchResult.CreateEntityAction)),
            [typeof(CreateEntityFormAction)] = (typeof(CreateFormActionSearchResult), nameof(CreateFormActionSearchResult.CreateEntityFormAction)),
            [typeof(DataParserAction)] = (typeof(DataParserActionSearchResult), nameof(DataParserActionSearchResult.DataParserAction)),
            [typeof(GetEntityAction)] = (typeof(GetEntityActionSearchResult), nameof(GetEntityActionSearchResult.GetEntityAction)),
            [typeof(GetEntityListAction)] = (typeof(GetEntityListActionSearchResult), nameof(GetEntityListActionSearchResult.GetEntityListAction)),
            [typeof(GetLookupAction)] = (typeof(GetLookupActionSearchResult), nameof(GetLookupActionSearchResult.GetLookupAction)),
            [typeof(IfAction)] = (typeof(IfActionSearchResult), nameof(IfActionSearchResult.IfAction)),
            [typeof(LoadingAction)] = (typeof(LoadingActionSearchResult), nameof(LoadingActionSearchResult.LoadingAction)),
            [typeof(LoopAction)] = (typeof(LoopActionSearchResult), nameof(LoopActionSearchResult.LoopAction)),
            [typeof(MethodAction)] = (typeof(MethodActionSearchResult), nameof(MethodActionSearchResult.MethodAction)),
            [typeof(MethodCallerAction)] = (typeof(MethodCallerActionSearchResult), nameof(MethodCallerActionSearchResult.MethodCallerAction)),
            [typeof(NavigationAction)] = (typeof(NavigationActionSearchResult), nameof(NavigationActionSearchResult.NavigationAction)),
            [typeof(ToastAction)] = (typeof(ToastActionSearchResult), nameof(ToastActionSearchResult.ToastAction)),
            [typeof(UpdateEntityFormAction)] = (typeof(UpdateEnitytFormActionSearchResult), nameof(UpdateEnitytFormActionSearchResult.UpdateEntityFormAction)),
            [typeof(UpdateEntityAction)] = (typeof(UpdateEntityActionSearchResult), nameof(UpdateEntityActionSearchResult.UpdateEntityAction)),
        };

        [Parameter] public IAction Action { get; set; }

        [Inject] private Pelvevan.Services.ISolutionService solutionService { get; set; } = null!;

        /// <summary>
        /// Children report matches through the callback. Since it is only ever ORed, once true it
        /// stays true for the component's life.
        /// </summary>
        private bool hasMatch;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // No action means no output at all, not even the outer div.
            if (Action is null) return;

            // The graph editor opens a flow by its main action and then the popup of the action
            // found: "/grapheditor/{solution}/{main action}/{action}" (as the result links of
            // each kind build them from UrlSegments).
            var urlSegments = new[] { MainActionId(), Action.ActionId };

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "search-result");
            builder.OpenComponent<MatchResultLink>(2);
            builder.AddComponentParameter(3, "IsBold", true);
            // For example, solution ID "S1", main action "M" and found action "A" give
            // "/grapheditor/S1/M/A". For a main action both segments are its own id:
            // "/grapheditor/S1/A/A".
            builder.AddComponentParameter(4, "Href", $"/grapheditor/{Solution?.Configuration?.ID}/{urlSegments[0]}/{urlSegments[1]}");
            builder.AddComponentParameter(5, "Text", $"{Action.DisplayName}: {Action.Name}");
            builder.CloseComponent();

            // Kinds missing from the table skip this block. The outer div is still closed below,
            // so only the link shows.
            if (ResultComponents.TryGetValue(Action.GetType(), out var result))
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "search-group");
                builder.OpenComponent(8, result.Component);
                // The table's name must match a parameter of that component, or Blazor fails when
                // it sets the component's parameters.
                builder.AddComponentParameter(9, result.Parameter, Action);
                builder.AddComponentParameter(10, "SearchTitleText", Action.DisplayName + ":");
                // A child reporting false leaves hasMatch as it was.
                builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(found => hasMatch |= found));
                builder.AddComponentParameter(12, "IsVisible", true);
                builder.AddComponentParameter(13, "UrlSegments", urlSegments);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>The id of the solution's main action whose flow holds the action found (its own id for a main action).</summary>
        private string MainActionId()
        {
            // Without a solution or configurations, actions is null, and the fallback below
            // returns the action's own id.
            var actions = Solution == null ? null : solutionService.GetSolutionConfigurations(Solution)?.Actions;
            // Top-level actions are checked first, so a main action maps to itself. Only otherwise
            // is the first top-level action whose children include the action taken.
            var main = actions?.FirstOrDefault(a => a.ActionId == Action.ActionId)
                ?? actions?.FirstOrDefault(a => a.GetAllChildActions()?.Any(c => c.ActionId == Action.ActionId) == true);
            // If no flow holds the action, its own id is used, giving both segments the same
            // value.
            return main?.ActionId ?? Action.ActionId;
        }
    }
}
