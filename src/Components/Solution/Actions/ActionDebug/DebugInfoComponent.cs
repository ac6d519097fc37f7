/*
 * Renders the debugger's panel for the action the run is paused at. It shows a bold title of
 * display name and name, then a DebugSettingTab given the same action. Only when the action
 * reports variables does it add a list with each variable's name and its type and variable text. A
 * null action renders nothing, and a null variable list counts as empty, so no Variables heading
 * appears.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug
{
    /// <summary>
    /// What the debugger shows about the action the run is paused at: its kind and name, its
    /// settings (DebugSettingTab) and the variables it can read.
    /// </summary>
    public class DebugInfoComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public IAction Action { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Action == null) return;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "debug-action-title");
            builder.OpenElement(2, "strong");
            builder.AddContent(3, $"{Action.DisplayName}: {Action.Name}");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenComponent<DebugSettingTab>(4);
            builder.AddComponentParameter(5, "Action", Action);
            builder.CloseComponent();
            // GetActionVariables may return null; falling back to an empty list lets the Count
            // check below skip the whole section.
            var variables = Action.GetActionVariables() ?? new List<ActionVariableMeta>();
            if (variables.Count > 0)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "debug-variables mt-2");
                builder.AddMarkupContent(8, "<div class=\"th-sm\">Variables</div>");
                // Every iteration reuses sequence numbers 9 to 16, which Blazor allows; with no
                // keys set, the diff matches these rows by their position in the list.
                foreach (var variable in variables)
                {
                    builder.OpenElement(9, "div");
                    builder.AddAttribute(10, "class", "row-item");
                    builder.OpenElement(11, "div");
                    builder.AddAttribute(12, "class", "name");
                    builder.AddContent(13, variable.Name);
                    builder.CloseElement();
                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "class", "value");
                    builder.AddContent(16, $"{variable.Type} {variable.Variable}");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }
    }
}
