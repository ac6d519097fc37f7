/*
 * Edits the parameter list of the menu item passed in by the parent, with the dynamic menu
 * supplied as a cascading value. Adding and deleting change that list in place and then ask for a
 * re-render.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.PelvevanMenus;

namespace Pelvevan.Blazor.Editor.Components.Solution.Buildings.DynamicMenu
{
    public partial class DynamicMenuParametersComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Bound only when an ancestor cascades a value under this exact name; otherwise it stays
        /// null.
        /// </summary>
        [CascadingParameter(Name = "PelvevanDynamicMenu")]
        public PelvevanDynamicMenu? Menu { get; set; }

        [Parameter] 
        public PelvevanMenuItem? MenuItem { get; set; }

        [Parameter] 
        public string? BeName { get; set; }

        [Parameter] 
        public bool IsVisible { get; set; }

        private async Task AddParameter(Parameter? parameter)
        {
            MenuItem.Parameters.Add(parameter);
            await InvokeAsync(StateHasChanged);
        }

        private async Task Delete(Parameter parameter)
        {
            // A parameter that is not in the list is left alone, and the re-render below still
            // runs.
            if (MenuItem.Parameters.Contains(parameter))
            {
                MenuItem.Parameters.Remove(parameter);                
            }

            await InvokeAsync(StateHasChanged);
        }
    }
}
