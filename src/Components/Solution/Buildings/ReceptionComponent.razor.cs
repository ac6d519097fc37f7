/*
 * Supplies the building edit model that the hand-built render tree reads and writes, taking it
 * from a cascading value named "BuildingEditModel".
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.Buildings;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices.Marshalling;

namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings
{
    public partial class ReceptionComponent : PelvevanSolutionComponentBase
    {
        [CascadingParameter(Name = "BuildingEditModel")] public BuildingEditModel BuildingEditModel { get; set; }
    }
}
