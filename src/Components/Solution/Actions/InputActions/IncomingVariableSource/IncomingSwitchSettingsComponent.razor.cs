using Pelvevan.Core;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.InputActions.IncomingVariableSource;


public partial class IncomingSwitchSettingsComponent : PelvevanSolutionComponentBase
{
}
