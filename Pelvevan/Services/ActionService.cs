/*
 * Deep-copies actions and lists their group names for a dropdown. CloneAction copies through a
 * JSON round trip; GetActionsGroupNames picks one group per action and sorts the distinct names.
 * The class keeps no state between calls.
 */
using Newtonsoft.Json;
using Pelvevan.Models.Actions;
using Pelvevan.Models.ViewModels;

namespace Pelvevan.Services;

public class ActionService : IActionService
{
    /// <summary>
    /// Type names let IAction and its nested interfaces come back as their concrete classes;
    /// reference ids keep shared or looping objects as one object in the copy.
    /// </summary>
    private static readonly JsonSerializerSettings CloneSettings = new()
    {
        TypeNameHandling = TypeNameHandling.All,
        PreserveReferencesHandling = PreserveReferencesHandling.Objects,
        ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
    };

    public IAction CloneAction(IAction action)
    {
        if (action == null) return null;
        var json = JsonConvert.SerializeObject(action, typeof(IAction), CloneSettings);
        return (IAction)JsonConvert.DeserializeObject(json, typeof(IAction), CloneSettings);
    }

    public List<PelvevanComboBoxModel> GetActionsGroupNames(List<IAction> actions)
    {
        var groups = new List<string>();
        foreach (var action in actions ?? new List<IAction>())
        {
            var group = action switch
            {
                UserAction userAction => userAction.TargetController,
                EventAction eventAction => eventAction.TargetController,
                IStartingAction startingAction => startingAction.GroupName,
                _ => null,
            };
            // Actions of other kinds, or with no group, share the empty group.
            group ??= string.Empty;
            if (!groups.Contains(group)) groups.Add(group);
        }
        // The empty group comes first, then the names ignoring case. The check above is
        // case-sensitive, so "Orders" and "orders" both stay.
        return groups
            .OrderBy(g => g.Length == 0 ? 0 : 1)
            .ThenBy(g => g, StringComparer.OrdinalIgnoreCase)
            .Select(g => new PelvevanComboBoxModel { Value = g, StringValue = g, Text = g })
            .ToList();
    }
}
