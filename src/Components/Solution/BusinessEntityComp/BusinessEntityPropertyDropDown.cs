/*
 * Builds the choices for a Syncfusion dropdown from a business entity's base entities and renders
 * that dropdown in code. OnParametersSet rebuilds the choices on each parameter pass, filtered by
 * IsAvailable. BuildRenderTree binds the dropdown's value back through the Value setter, which
 * calls ValueChanged. A separate ValueChange handler passes the chosen item to ValueHasChanged.
 * Text and StringValue carry the same name, and StringValue is the field the dropdown matches the
 * value against.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;
using ChangeEventArgs = Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, Pelvevan.Models.ViewModels.PelvevanComboBoxModel>;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;

/// <summary>
/// Picks a property of a business entity, from the properties of all its base entities. The
/// value is the base entity property name, or "BaseEntity.Property" with IncludeBeName.
/// OnlySearchableFields keeps the properties that have a search field; ExcludedProperties are
/// left out. Written like BaseEntityPropertiesDropDown beside the other dropdowns.
/// </summary>
public class BusinessEntityPropertyDropDown : PelvevanSolutionComponentBase
{
    [Parameter] public BusinessEntityEditModel BusinessEntity { get; set; }

    [Parameter] public List<string> ExcludedProperties { get; set; }

    [Parameter] public bool IncludeBeName { get; set; }

    [Parameter] public bool OnlySearchableFields { get; set; }

    [Parameter] public string CssClass { get; set; }

    [Parameter] public bool Enabled { get; set; } = true;

    /// <summary>Raised with the chosen item after the value changed.</summary>
    [Parameter] public EventCallback<PelvevanComboBoxModel> ValueHasChanged { get; set; }

    private string _value;

    [Parameter]
    public string Value
    {
        get => _value;
        // The field is stored even when nothing is reported, so clearing to null or empty changes
        // it silently; setting "A" and then "A" again calls ValueChanged once.
        set
        {
            // As in the other dropdowns, only a non-empty, different value is reported.
            if (!string.IsNullOrEmpty(value) && _value != value)
            {
                ValueChanged?.Invoke(value);
            }
            _value = value;
        }
    }

    [Parameter] public Action<string> ValueChanged { get; set; }

    private List<PelvevanComboBoxModel> source = new();

    protected override void OnParametersSet()
    {
        // Starts from an empty list on every pass so choices from an earlier business entity or
        // filter never linger; with no BusinessEntity or no base entities the dropdown stays
        // empty.
        source = new List<PelvevanComboBoxModel>();
        if (BusinessEntity?.BaseEntity is null) return;

        foreach (var baseEntity in BusinessEntity.BaseEntity.Where(x => x?.Property != null))
        {
            foreach (var property in baseEntity.Property.Where(IsAvailable))
            {
                // Example: base entity Customer with property Id gives "Customer.Id" with
                // IncludeBeName, else just "Id".
                var name = IncludeBeName ? $"{baseEntity.Name}.{property.BaseEntityPropertyName}" : property.BaseEntityPropertyName;
                // Without IncludeBeName two base entities can share a property name; only the
                // first one met keeps it, grouped under that base entity.
                if (source.Any(x => x.StringValue == name)) continue;
                source.Add(new PelvevanComboBoxModel
                {
                    Text = name,
                    Value = name,
                    StringValue = name,
                    GroupBy = baseEntity.Name,
                    BusinessEntityName = BusinessEntity.Name
                });
            }
        }
    }

    /// <summary>
    /// ExcludedProperties is matched on the bare property name, even when IncludeBeName prefixes
    /// the shown value. With OnlySearchableFields, SearchField must be the text "true" in any
    /// letter case, and a missing Search counts as not searchable.
    /// </summary>
    private bool IsAvailable(Property property)
    {
        if (string.IsNullOrEmpty(property.BaseEntityPropertyName)) return false;
        if (ExcludedProperties != null && ExcludedProperties.Contains(property.BaseEntityPropertyName)) return false;
        if (OnlySearchableFields && !string.Equals(property.Search?.SearchField, "true", StringComparison.OrdinalIgnoreCase)) return false;
        return true;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(0);
        builder.AddComponentParameter(1, "CssClass", CssClass);
        builder.AddComponentParameter(2, "Enabled", Enabled);
        builder.AddComponentParameter(3, "AllowFiltering", true);
        builder.AddComponentParameter(4, "FilterType", FilterType.Contains);
        builder.AddComponentParameter(5, "Placeholder", "Select property");
        builder.AddComponentParameter(6, "DataSource", (IEnumerable<PelvevanComboBoxModel>)source);
        builder.AddComponentParameter(7, "Value", Value);
        // Two-way binding: the dropdown's new value passes through the Value setter, so
        // ValueChanged fires from here.
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, (string newValue) => Value = newValue));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenComponent<DropDownListEvents<string, PelvevanComboBoxModel>>(10);
            // ValueChange is the Syncfusion change event and carries the chosen item. It runs
            // beside the binding above and does not replace it.
            child.AddComponentParameter(11, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs>(this, ValueUpdated));
            child.CloseComponent();
            child.OpenComponent<DropDownListFieldSettings>(12);
            child.AddComponentParameter(13, "Text", "Text");
            child.AddComponentParameter(14, "Value", "StringValue");
            child.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private async Task ValueUpdated(ChangeEventArgs args)
    {
        // A cleared selection has a null value and raises nothing.
        if (args.Value != null)
        {
            await ValueHasChanged.InvokeAsync(args.ItemData);
        }
    }
}
