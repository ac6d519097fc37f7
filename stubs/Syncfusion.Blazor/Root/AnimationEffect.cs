// Stand-in for Syncfusion Blazor (namespace Syncfusion.Blazor), made for this project: the
// real library is served by no registry here. Only the members the editor uses are declared.
namespace Syncfusion.Blazor;

/// <summary>Animation effect of the tab transitions (TabAnimationPrevious/Next.Effect).</summary>
public enum AnimationEffect
{
    None,
    FadeIn,
    SlideLeftIn
}
