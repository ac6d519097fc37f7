using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents;

/// <summary>
/// Edits the selected property of a business entity: how it is labelled and shown (Label),
/// its general settings and its validators. The open section is reported through
/// ExpandedItemChanged so that the address can keep it.
/// </summary>
public partial class PropertyEditComponent : PelvevanSolutionComponentBase
{
    private static readonly string[] Sections = { "Label", "General", "Validators" };

    [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BSE { get; set; }

    [Parameter] public Property SelectedProperty { get; set; }

    [Parameter] public string BaseEntityName { get; set; }

    [Parameter] public string ExpandedItem { get; set; }

    [Parameter] public EventCallback<string> ExpandedItemChanged { get; set; }

    private string Current => Sections.FirstOrDefault(x => string.Equals(x, ExpandedItem, StringComparison.OrdinalIgnoreCase)) ?? "Label";

    private BaseEntity BusinessBaseEntity => BSE?.BaseEntity?.FirstOrDefault(x => x.Name == BaseEntityName);

    private Validators validators;

    protected override void OnParametersSet()
    {
        if (SelectedProperty == null) return;
        SelectedProperty.Label ??= new Label();
        validators = SelectedProperty.Validators ?? NewValidators(SelectedProperty);
    }

    // A property without validators gets the shown ones only when the user sets a value in them.
    private static Validators NewValidators(Property property)
    {
        var validators = new Validators();
        var tracker = new Pelvevan.Models.EditModel.ChangeTracker();
        tracker.Changed += () => property.Validators ??= validators;
        validators.AttachTracker(tracker, false);
        return validators;
    }

    private async Task Open(string section)
    {
        ExpandedItem = section;
        await ExpandedItemChanged.InvokeAsync(section);
    }
}
