using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>
    /// The name and description every action's edit dialog starts with. Spaces are removed from
    /// the name, which other actions use to refer to this one.
    /// </summary>
    public partial class BaseEditSectionComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public string ActionName { get; set; }

        [Parameter] public EventCallback<string> ActionNameChanged { get; set; }

        [Parameter] public string Description { get; set; }

        [Parameter] public EventCallback<string> DescriptionChanged { get; set; }

        private async Task SetName(string value)
        {
            value = value?.Replace(" ", "");
            if (ActionName == value) return;
            ActionName = value;
            await ActionNameChanged.InvokeAsync(value);
        }

        private async Task SetDescription(string value)
        {
            if (Description == value) return;
            Description = value;
            await DescriptionChanged.InvokeAsync(value);
        }
    }
}
