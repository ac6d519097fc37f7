using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;

/// <summary>
/// Shown before a business entity without list columns becomes a controller: the chosen
/// properties of its main base entity become list columns (List.ListColumnField "True"), then
/// Continue goes on with the promotion. Continuing without a choice promotes it as it is.
/// </summary>
public partial class ListColumnFieldConfirmationComponent : PelvevanSolutionComponentBase
{
    [Parameter] public bool IsVisible { get; set; }

    [Parameter] public BusinessEntityEditModel BSE { get; set; }

    [Parameter] public EventCallback<BusinessEntityEditModel> Continue { get; set; }

    [Parameter] public EventCallback OnClose { get; set; }

    /// <summary>Offers a link to the business entity, to set its list up there instead.</summary>
    [Parameter] public bool InclusiveNavigation { get; set; } = true;

    private List<Property> properties = new();
    private readonly HashSet<Property> selected = new();

    protected override void OnParametersSet()
    {
        var main = BSE?.BaseEntity?.FirstOrDefault(x => x.Behaviour == "Main");
        properties = main?.Property?.ToList() ?? new();
        selected.RemoveWhere(x => !properties.Contains(x));
    }

    private void Toggle(Property property, bool on)
    {
        if (on) selected.Add(property);
        else selected.Remove(property);
    }

    private async Task ContinueWithSelection()
    {
        foreach (var property in selected)
        {
            property.List ??= new List();
            property.List.ListColumnField = "True";
        }
        selected.Clear();
        await Continue.InvokeAsync(BSE);
    }

    private Task Close() => OnClose.InvokeAsync();
}
