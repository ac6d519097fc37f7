// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Grids), made for this project.
namespace Syncfusion.Blazor.Grids;

/// <summary>Alignment of a GridColumn's cells. Left unset (0), cells align left.</summary>
public enum TextAlign
{
    Justify = 1,
    Right = 2,
}
