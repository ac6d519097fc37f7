using System.Net.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Blazor.Editor;
using Syncfusion.Blazor;

namespace Pelvevan.Blazor.Editor.Components.Solution.Cards;

/// <summary>
/// Empty class in the Cards namespace deriving from PelvevanSolutionComponentBase; it declares no
/// members.
/// </summary>
public class _imports : PelvevanSolutionComponentBase
{
}
