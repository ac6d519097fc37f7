/*
 * Shows a text value as one clipped, italic line and opens the full text in a modal dialog when
 * the line is clicked. The showDialog flag is the only state: the click sets it, the dialog's
 * VisibleChanged and Closed callbacks clear it, and each render passes it to the dialog's Visible
 * parameter.
 */
using Brism;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json.Linq;
using Pelvevan.BusinessControllers;
using Pelvevan.Models.Actions;
using Syncfusion.Blazor.Popups;
using System.Web;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo
{
    public class DebugTextDataInfoViewerComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public string TextData { get; set; }

        /// <summary>
        /// True while the dialog should be open. Changes made through EventCallbacks bound to this
        /// component trigger a re-render, which pushes the new value into Visible.
        /// </summary>
        private bool showDialog;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "hand");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showDialog = true));
            // The preview is cut by CSS rather than in code: it is clipped at 60% of the container
            // width, with an ellipsis where it overflows.
            builder.AddAttribute(3, "style", "white-space: nowrap; overflow: hidden; text-overflow: ellipsis; width:60%; font-style:italic;");
            // A leading space is added to the preview only; the dialog shows TextData without it.
            builder.AddContent(4, " " + TextData);
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(6);
            builder.AddComponentParameter(7, "IsModal", true);
            builder.AddComponentParameter(8, "Height", "80vh");
            builder.AddComponentParameter(9, "Width", "80vw");
            builder.AddComponentParameter(10, "ShowCloseIcon", true);
            builder.AddComponentParameter(11, "Visible", showDialog);
            builder.AddComponentParameter(12, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => showDialog = value));
            // The dialog body has a fixed header and the full text added as content, so any markup
            // inside TextData is displayed as text, not parsed.
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(14);
                dialogBuilder.AddAttribute(15, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddMarkupContent(16, "<div>Text Viewer</div>");
                }));
                dialogBuilder.AddAttribute(17, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(18, "div");
                    contentBuilder.AddAttribute(19, "class", "p-3");
                    contentBuilder.AddContent(20, TextData);
                    contentBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogEvents>(22);
                // Closing through the close icon also resets the flag here, so the next click
                // opens the dialog again.
                dialogBuilder.AddComponentParameter(23, "Closed", EventCallback.Factory.Create<CloseEventArgs>(this, () => showDialog = false));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
