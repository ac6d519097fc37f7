using System.Net.Http;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using Pelvevan.Blazor.Editor;
using Pelvevan.Blazor.Editor.Components;
using Pelvevan.Blazor.Editor.Components.Solution;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;

/// <summary>
/// Deriving from PelvevanSolutionComponentBase gives every component in this folder that base type
/// unless its own file names another.
/// </summary>
public class _Imports : PelvevanSolutionComponentBase
{
}
