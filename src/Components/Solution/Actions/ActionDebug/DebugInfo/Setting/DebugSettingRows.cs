using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// One name/value row of a debug setting panel, and the duration text two panels show.
    /// </summary>
    internal static class DebugSettingRows
    {
        public static void Row(RenderTreeBuilder builder, int sequence, string name, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-item");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "name");
            builder.AddContent(4, name);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "value");
            builder.AddContent(7, value?.ToString() ?? "");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// A number of seconds as minutes:seconds, e.g. 90 gives "01:30", with whole hours in front
        /// when present, e.g. 3600 gives "1:00:00".
        /// </summary>
        public static string Duration(double seconds)
        {
            var span = TimeSpan.FromSeconds(seconds);
            return span.TotalHours >= 1
                ? (int)span.TotalHours + ":" + span.ToString(@"mm\:ss")
                : span.ToString(@"mm\:ss");
        }
    }
}
