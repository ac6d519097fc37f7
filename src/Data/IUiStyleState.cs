/*
 * Holds four flags that show or hide the general, sizing, border and spacing style sections.
 */
namespace Pelvevan.Blazor.Editor.Data
{
    public interface IUiStyleState
    {
        bool ShowGeneral { get; set; }
        bool ShowSizing { get; set; }
        bool ShowBorder { get; set; }
        bool ShowSpacing { get; set; }

    }
}
