using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.Actions;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.NodeGraph;

/// <summary>
/// The palette of the graph editor: every kind of action, dragged onto the canvas as a new
/// node. An empty graph first needs a starting action (user, event, background or method
/// action); after that the other kinds are offered. Save writes the flow (the main action and
/// every node linked behind it) into the solution's actions; Close goes back to the return url
/// (else to the actions page).
/// </summary>
public partial class NewActionItems : PelvevanSolutionComponentBase
{
    private static readonly List<Type> ActionTypes = typeof(BaseAction).Assembly.GetTypes()
        .Where(t => typeof(BaseAction).IsAssignableFrom(t) && t != typeof(BaseAction) && !t.IsAbstract && t.IsPublic && t.GetConstructor(Type.EmptyTypes) != null)
        .OrderBy(t => t.Name)
        .ToList();

    [CascadingParameter(Name = "NodeGraphEditorState")] public NodeGraphEditState State { get; set; }

    [CascadingParameter(Name = "ReturnUrl")] public string ReturnUrl { get; set; }

    [Inject] private ISolutionService solutionService { get; set; } = null!;
    [Inject] private IActionService actionService { get; set; } = null!;
    [Inject] private IEditorAppState editorAppState { get; set; } = null!;
    [Inject] private NavigationManager navManager { get; set; } = null!;

    private NodeGraphEditState subscribed;

    protected override void OnParametersSet()
    {
        // An editor that leaves the graph (e.g. to open a method action) asks for it to be saved first.
        if (State != null && !ReferenceEquals(State, subscribed))
        {
            State.OnActionSave += _ => Save();
            subscribed = State;
        }
    }

    private void Save()
    {
        if (State?.MainAction is not IAction main || Solution == null) return;
        if (string.IsNullOrEmpty(main.Name))
        {
            editorAppState.InvokeErrorNotification("Please enter a name for the action before saving.");
            return;
        }
        var configurations = solutionService.GetSolutionConfigurations(Solution);
        // A copy is stored, so later edits on the canvas change the solution only when saved again.
        var copy = actionService.CloneAction(main);
        var existing = configurations.Actions.FirstOrDefault(x => x.ActionId == main.ActionId);
        if (existing != null)
        {
            configurations.Actions[configurations.Actions.IndexOf(existing)] = copy;
        }
        else
        {
            configurations.Actions.Add(copy);
        }
        solutionService.SaveSolutionConfigurations(Solution, configurations);
        editorAppState.InvokeSuccessNotification($"Action {main.Name} saved");
    }

    private void Close() => navManager.NavigateTo(string.IsNullOrEmpty(ReturnUrl) ? $"/Editor/{Solution?.Configuration?.ID}/Actions" : ReturnUrl);

    // A return action hands values back to the caller of a method action, so it is offered in
    // method action flows only (its editor reads the method's return variables).
    private IEnumerable<Type> AvailableTypes => State?.MainAction == null
        ? ActionTypes.Where(t => typeof(IStartingAction).IsAssignableFrom(t))
        : ActionTypes.Where(t => !typeof(IStartingAction).IsAssignableFrom(t)
            && (t != typeof(ReturnAction) || State.MainAction is MethodAction));

    private static string DisplayName(Type type) => ((BaseAction)Activator.CreateInstance(type)!).DisplayName;

    private void StartDrag(Type type)
    {
        var action = (BaseAction)Activator.CreateInstance(type)!;
        State.StartDrag(action, NodeGraphDragMode.NewItem);
    }

    private void EndDrag() => State.EndDrag();
}
