/*
 * Open clears the name and error, resets the type to "string" and shows the dialog. Add checks the
 * typed name against the entity's current properties, appends a new Property, hides the dialog and
 * then raises PropertyListUpdated so the parent redraws its list. The entity's property
 * collections are created when missing, so an entity with no properties can still take its first
 * one.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp;

/// <summary>
/// Adds a property to a base entity: a name unique within the entity (no spaces) and a data
/// type. The property gets an empty label and input and goes at the end of the list.
/// </summary>
public partial class AddPropertyDialog : PelvevanSolutionComponentBase
{
    private static readonly List<string> DataTypes = new()
    {
        "string", "int", "long", "short", "decimal", "float", "double", "bool", "datetime", "date", "time", "guid", "oledbimage"
    };

    [Parameter] public BaseEntityEditModel BaseEntity { get; set; }

    [Parameter] public EventCallback PropertyListUpdated { get; set; }

    private bool showDialog;
    private string name;
    private string dataType = "string";
    private string error;

    private void Open()
    {
        name = null;
        dataType = "string";
        error = null;
        showDialog = true;
    }

    private async Task Add()
    {
        if (BaseEntity == null) return;
        BaseEntity.Properties ??= new Properties();
        BaseEntity.Properties.Property ??= new();
        var trimmed = name?.Trim();
        // The checks run in order and the first failure wins: empty, then whitespace inside the
        // name, then a case-insensitive clash. So "Code" is refused when "code" exists, while
        // leading and trailing spaces are trimmed off first.
        error = string.IsNullOrEmpty(trimmed) ? "Please enter a name."
            : trimmed.Any(char.IsWhiteSpace) ? "The name cannot contain spaces."
            : BaseEntity.Properties.Property.Any(x => string.Equals(x.BaseEntityPropertyName, trimmed, StringComparison.OrdinalIgnoreCase))
                ? $"{BaseEntity.Name} already has a property {trimmed}." : null;
        if (error != null) return;

        // The count is read before the new item is added, so OrdinalPosition is one past it: with
        // three properties, the new one gets 4.
        BaseEntity.Properties.Property.Add(new Property
        {
            BaseEntityPropertyName = trimmed,
            DataType = dataType,
            OrdinalPosition = BaseEntity.Properties.Property.Count + 1,
            Label = new Label { LabelText = trimmed },
            Input = new Input(),
            BaseEntity = BaseEntity
        });
        showDialog = false;
        await PropertyListUpdated.InvokeAsync();
    }
}
