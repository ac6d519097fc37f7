using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>
    /// A card for one main action (user, event, background or method action) in the actions
    /// overview: opens it in the graph editor, shows whether it validates and is published, and
    /// offers delete (confirmed) and, for background and method actions, the group it is listed
    /// under. In select mode a click toggles the card's selection instead.
    /// </summary>
    public partial class MainActionsCardComponent : PelvevanSolutionComponentBase
    {
        [Inject] private IPelvevanJsHandler jsHandler { get; set; } = null!;

        [Parameter] public IAction Action { get; set; }

        [Parameter] public bool ShowContextMenu { get; set; }

        [Parameter] public bool IsSelectMode { get; set; }

        [Parameter] public EventCallback<IAction> OnActionDelete { get; set; }

        [Parameter] public EventCallback<IAction> OnSelectActinoClick { get; set; }

        [Parameter] public EventCallback OnGroupChange { get; set; }

        private bool isSelected;

        private string EditorUrl => $"/grapheditor/{Solution?.Configuration?.ID}/{Action.ActionId}";

        private bool IsPublished => Action switch
        {
            UserAction user => user.Published,
            EventAction ev => ev.Published,
            BackgroundAction background => background.Published,
            MethodAction method => method.Published,
            _ => false
        };

        private bool CanGroup => Action is BackgroundAction or MethodAction;

        private string GroupName => Action switch
        {
            BackgroundAction background => background.GroupName,
            MethodAction method => method.GroupName,
            _ => null
        };

        private async Task ChangeGroup(string group)
        {
            if (Action is BackgroundAction background) background.GroupName = group;
            else if (Action is MethodAction method) method.GroupName = group;
            else return;
            await OnGroupChange.InvokeAsync();
        }

        private async Task Select()
        {
            if (!IsSelectMode) return;
            isSelected = !isSelected;
            await OnSelectActinoClick.InvokeAsync(Action);
        }

        private async Task Delete()
        {
            if (await jsHandler.Confirm($"Do you confirm to delete the action {Action.Name}?"))
            {
                await OnActionDelete.InvokeAsync(Action);
            }
        }
    }
}
