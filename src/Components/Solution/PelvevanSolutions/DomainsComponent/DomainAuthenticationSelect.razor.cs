/*
 * Renders a dropdown for choosing an authorization profile by its ProfileId, bound through Value
 * and ValueChanged. Profiles come from the cascaded DomainAuthorizations, fall back to the
 * Solution's authorizations, and otherwise the list is empty. With ExactOnlineOnly set,
 * OnParametersSet filters that source down to OAuth2 Exact Online profiles and caches the result
 * for rendering. Below the dropdown it warns when the bound id is not among the listed profiles,
 * then shows a hint line.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Authorizations;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.DropDowns;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent;

public class DomainAuthenticationSelect : ComponentBase
{
    [CascadingParameter(Name = "Solution")]
    public SASolutionEditModel? Solution { get; set; }

    [CascadingParameter(Name = "DomainAuthorizations")]
    public SolutionAuthorizations? Authorizations { get; set; }

    [Parameter]
    public bool ExactOnlineOnly { get; set; }

    [Parameter]
    public string? Value { get; set; }

    [Parameter]
    public EventCallback<string?> ValueChanged { get; set; }

    /// <summary>
    /// Holds the filtered list, used only while ExactOnlineOnly is true. It starts empty until
    /// OnParametersSet fills it.
    /// </summary>
    private IReadOnlyList<AuthorizationProfile> exactOnlineProfiles = Array.Empty<AuthorizationProfile>();

    /// <summary>
    /// Precedence is cascaded Authorizations first, then Solution.Authorizations. If Authorizations
    /// exists but its Profiles is null, the "as" yields null and the Solution's profiles are used.
    /// </summary>
    private IEnumerable<AuthorizationProfile> Profiles => ExactOnlineOnly
        ? exactOnlineProfiles
        : Authorizations?.Profiles as IEnumerable<AuthorizationProfile>
          ?? Solution?.Authorizations?.Profiles as IEnumerable<AuthorizationProfile>
          ?? Enumerable.Empty<AuthorizationProfile>();

    protected override void OnParametersSet()
    {
        // Without the filter there is nothing to cache, since Profiles reads the sources directly
        // on every render.
        if (!ExactOnlineOnly)
        {
            return;
        }

        List<AuthorizationProfile> approved = (Authorizations?.Profiles ?? Solution?.Authorizations?.Profiles)?
            .Where(profile => profile.Type == AuthorizationType.OAuth2
                              && profile.Provider == AuthorizationProvider.ExactOnline)
            .ToList() ?? new List<AuthorizationProfile>();

        // The cached list is replaced only when the new filter result differs element by element
        // from the current one.
        if (!Enumerable.SequenceEqual(approved, exactOnlineProfiles))
        {
            exactOnlineProfiles = approved;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<SfDropDownList<string, AuthorizationProfile>>(0);
        __builder.AddComponentParameter(1, "DataSource", Profiles);
        __builder.AddComponentParameter(2, "Value", Value);
        __builder.AddComponentParameter(3, "ValueChanged", ValueChanged);
        __builder.AddComponentParameter(4, "Placeholder", "Select authentication");
        __builder.AddComponentParameter(5, "ShowClearButton", true);
        __builder.AddAttribute(6, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<DropDownListFieldSettings>(7);
            __builder2.AddComponentParameter(8, "Text", "Name");
            __builder2.AddComponentParameter(9, "Value", "ProfileId");
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        // Flags a bound id that matches no listed profile, for example one that was removed or
        // excluded by the Exact Online filter. A null or empty Value shows no warning.
        if (!string.IsNullOrEmpty(Value) && !Profiles.Any(p => p.ProfileId == Value))
        {
            __builder.AddMarkupContent(10, "<small class=\"text-danger\">The selected authentication no longer exists. Select another profile.</small>");
        }

        __builder.OpenElement(11, "small");
        __builder.AddAttribute(12, "class", "text-muted");
        // The hint depends on the mode: an empty selection is described as public access only when
        // ExactOnlineOnly is false.
        __builder.AddContent(13, ExactOnlineOnly
            ? "Select an Exact Online OAuth profile from Security → Authorizations."
            : "Manage profiles in Security → Authorizations. Leave empty for public access.");
        __builder.CloseElement();
    }
}
