namespace Pelvevan.Models.Enums;

/// <summary>The direction a list is sorted in.</summary>
public enum OrderModes
{
    Ascending,
    Descending,
}
