using Microsoft.AspNetCore.Components;
using Pelvevan.Models;
using Pelvevan.Models.EditModel.Lookup;

namespace Pelvevan.Blazor.Editor.Components.Solution.Lookups
{
    /// <summary>
    /// Picks a column of the lookup's database table by name. OnValueChange is raised after
    /// ValueChanged, so the caller can read the column's data type.
    /// </summary>
    public partial class TableColumnDropDownList : PelvevanSolutionComponentBase
    {
        [Parameter] public List<DbColumnInfo> Columns { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter] public string Value { get; set; }

        [Parameter] public EventCallback<string> ValueChanged { get; set; }

        [Parameter] public EventCallback<string> OnValueChange { get; set; }

        private async Task SelectColumn(string value)
        {
            if (Value == value) return;
            Value = value;
            await ValueChanged.InvokeAsync(value);
            await OnValueChange.InvokeAsync(value);
        }
    }
}
