using Pelvevan.Core;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Extensions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.InputActions.IncomingVariableSource;


public partial class IncomingTagSettingsComponent : PelvevanSolutionComponentBase
{
}
