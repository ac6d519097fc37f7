/*
 * Renders the file list as one clickable block per entry in Files, and draws nothing while Files
 * is null. Each block gets the extra class "active" when its entry is selected. Clicks go to
 * FileClickHandler in the other half of this partial class, and that handler changes the selection
 * that the next render shows.
 */
using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components.General.FileManagement
{
    public partial class FileViewerFileListComponent : PelvevanSolutionComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {

            if (Files != null)
            {

                foreach (var file in Files)
                {
                    __builder.OpenElement(0, "div");
                    __builder.AddAttribute(1, "class", "file-container " + (file.IsSelected ? "active" : ""));
                    Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 2, "onclick", true);
                    // A C# foreach gives each pass its own file variable, so each block's handler
                    // gets its own entry and not the last one in the list.
                    __builder.AddAttribute(3, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => FileClickHandler(file)));
                    __builder.AddMarkupContent(4, "<div class=\"file-icon\"><i class=\"far fa-file-alt\"></i></div>\n            ");
                    __builder.OpenElement(5, "div");
                    __builder.AddAttribute(6, "class", "file-label");
                    __builder.AddAttribute(7, "style");
                    __builder.AddContent(8, file.Name);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
            }

        }
    }
}
