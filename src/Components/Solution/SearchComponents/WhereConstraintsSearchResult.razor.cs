/*
 * Renders a titled, indented block for a set of where-constraints when at least one constraint
 * matches the current search. The match check walks the constraints through the search service and
 * stops at the first hit. If there is no hit, or the set is null or empty, the component renders
 * nothing. When it does render, every constraint, matching or not, gets two child results: a
 * parameter-level result and a generic one, both given the same URL segments, depth and action
 * flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Configuration;
namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

public class WhereConstraintsSearchResult: PelvevanSolutionComponentBase
{
  [Parameter]
  public string Title { get; set; }

  [Parameter]
  public ConstraintsEditModel Constraints { get; set; }

  [CascadingParameter(Name = "SearchTerm")]
  public string SearchTerm { get; set; }

  [CascadingParameter(Name = "SearchViewModel")]
  public SearchViewModel SearchViewModel { get; set; }

  [Parameter]
  public string[] UrlSegments { get; set; }

  [Parameter]
  public IBaseEditModel BaseEditModel { get; set; }

  [Parameter]
  public int Depth { get; set; }

  [Parameter]
  public Action<bool> ComponentHasLink { get; set; }

  /// <summary>
  /// Defaults to false, so a parent that omits it passes false down to both child components.
  /// </summary>
  [Parameter]
  public bool IsAction { get; set; } = false;

  [Inject]
  private IUISearchService uiSearchService { get; set; } = null;

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    if (!ShouldRenderComponent())
      return;

    // Fifteen pixels per level, used as padding on the title and as margin on the group, so Depth
    // 3 gives 45px.
    var indent = Depth * 15;

    builder.OpenElement(0, "div");
    builder.AddAttribute(1, "style", $"padding-left:{indent}px;margin-top:.5rem;");
    builder.AddContent(2, Title);
    builder.CloseElement();

    builder.AddMarkupContent(3, "\n    ");

    builder.OpenElement(4, "div");
    builder.AddAttribute(5, "class", "search-group");
    builder.AddAttribute(6, "style", $"margin-left:{indent}px;");
    // Each child gets its own wrapper around ComponentHasLink, so either one can report a link
    // match to this component's parent.
    foreach (var constraint in Constraints.Constraint)
    {
      builder.OpenComponent<PelvevanParameterSearchResult>(7);
      builder.AddComponentParameter(8, "BaseEditModel", constraint);
      builder.AddComponentParameter(9, "UrlSegments", UrlSegments);
      builder.AddComponentParameter(10, "ComponentHasLink", new Action<bool>(hasLink => ComponentHasLink(hasLink)));
      builder.AddComponentParameter(11, "Depth", Depth);
      builder.AddComponentParameter(12, "IsAction", IsAction);
      builder.CloseComponent();

      builder.OpenComponent<GenericL1SearchResultComponent>(13);
      builder.AddComponentParameter(14, "ComponentHasLink", new Action<bool>(hasLink => ComponentHasLink(hasLink)));
      builder.AddComponentParameter(15, "BaseEditModel", constraint);
      builder.AddComponentParameter(16, "UrlSegments", UrlSegments);
      builder.AddComponentParameter(17, "Depth", Depth);
      builder.AddComponentParameter(18, "IsAction", IsAction);
      builder.CloseComponent();
    }
    builder.CloseElement();
  }

  private bool ShouldRenderComponent()
  {
    // check whether the constraints or their property name matches what's being searched for.
    if (Constraints != null && Constraints.Constraint != null && Constraints.Constraint.Count > 0)
    {
      foreach (var constraint in Constraints.Constraint)
      {
        // Passes true as the final CheckModel argument, unlike the business controller result,
        // which passes false.
        if (uiSearchService.CheckModel<ConstraintEditModel>(constraint,SearchViewModel, SearchTerm, true))
          return true; // if any constraint matches, the component is rendered
      }
    }
    return false;
  }

}
