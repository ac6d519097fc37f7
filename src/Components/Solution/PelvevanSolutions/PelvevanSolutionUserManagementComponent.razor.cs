/*
 * Renders the user management card of a solution editor: a heading and the SMTP settings
 * component, which receives the PelvevanUserManagement model directly as a parameter instead of
 * through a cascade. Nothing is rendered while the model is null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.UserManagementComponents;
using Pelvevan.Models.EditModel.Solution;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions
{
    public class PelvevanSolutionUserManagementComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public PelvevanUserManagement PelvevanUserManagement { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null model produces an empty tree, so the SMTP component is never created without
            // a model.
            if (PelvevanUserManagement == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col border rounded-lg p-2 solution-card-col");
            builder.AddAttribute(2, "style", "overflow-x:clip;");
            builder.AddMarkupContent(3, "<strong>User Management</strong>\n\n        ");
            builder.OpenComponent<PelvevanSolutionSmtpComponent>(4);
            builder.AddComponentParameter(5, "PelvevanUserManagement", PelvevanUserManagement);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
