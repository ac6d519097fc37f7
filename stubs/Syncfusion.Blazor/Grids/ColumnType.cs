// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Grids), made for this project.
namespace Syncfusion.Blazor.Grids;

/// <summary>Kind of a GridColumn. Left unset (0), the column shows its Field or Template.</summary>
public enum ColumnType
{
    /// <summary>A selection check box per row, and a select-all box in the header.</summary>
    CheckBox = 1,
}
