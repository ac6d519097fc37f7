/*
 * Renders the To, Subject and Body parameters of a SendMailAction, each as a
 * DebugPelvevanParameterViewerComponent labelled by ParameterName rather than the parameter's own
 * name. Nothing renders for a null action.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// Panel for an e-mail step: recipients, subject and body.
    /// </summary>
    public class SendMailActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public SendMailAction SendMailAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (SendMailAction == null) return;
            // Sequence numbers rise in threes, one each for the open, Parameter and ParameterName
            // calls, so every call keeps a distinct fixed number.
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(0);
            builder.AddComponentParameter(1, "Parameter", SendMailAction.To);
            builder.AddComponentParameter(2, "ParameterName", "To");
            builder.CloseComponent();
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(3);
            builder.AddComponentParameter(4, "Parameter", SendMailAction.Subject);
            builder.AddComponentParameter(5, "ParameterName", "Subject");
            builder.CloseComponent();
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(6);
            // The viewer shows a Body with an empty value as "(empty)", while a null Body
            // parameter makes the viewer render no row at all.
            builder.AddComponentParameter(7, "Parameter", SendMailAction.Body);
            builder.AddComponentParameter(8, "ParameterName", "Body");
            builder.CloseComponent();
        }
    }
}
