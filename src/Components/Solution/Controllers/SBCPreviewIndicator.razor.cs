/*
 * Holds the inputs for a business controller preview indicator: the controller itself, a
 * breadcrumb-style switch and a custom anchor class string. It has no logic of its own.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Models;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers
{
  public partial class SBCPreviewIndicator
  {
    [Parameter] public bool BreadCrumbStyle { get; set; } = false;
    [Parameter] public BusinessControllerEditModel SBC { get; set; }
    [Parameter] public string CustomAnchorClass { get; set; }
  }
}
