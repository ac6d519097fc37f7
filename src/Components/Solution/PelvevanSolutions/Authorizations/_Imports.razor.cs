/*
 * A component that renders nothing; its render method adds nothing to the tree.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations {
    public class _Imports : PelvevanSolutionComponentBase {
        protected override void BuildRenderTree(RenderTreeBuilder __builder) {
        }
    }
}
