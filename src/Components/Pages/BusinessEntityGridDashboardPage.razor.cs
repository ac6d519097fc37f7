/*
 * Lists the business-entity grid dashboard layouts that belong to the current user's
 * authentication controller, and lets the user select, edit, create or delete one. OnParametersSet
 * reloads the current solution and filters its configured layouts by the controller name, and the
 * later handlers rely on the name, list and return URL it sets. Selecting a layout stores a
 * separate copy built by a JSON round trip, so the selection is a different object from the list
 * entry. Creating or editing only navigates to the editor route, while deleting saves the
 * configuration and rebuilds the filtered list.
 */
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.BusinessEntityDashboard;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models;
using Pelvevan.Models.Dashboard.Grid;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Route("/GridBusinessEntityDashboard")]
    [Route("/GridBusinessEntityDashboard/{dashboardLayoutId}")]
    [Layout(typeof(EditorMainLayout))]
    public partial class GridBusinessEntityDashboardPage : PelvevanSolutionComponentBase
    {

        /// <summary>
        /// Source of the return URL that the editor routes receive as returnurl.
        /// </summary>
        [Parameter] public string Uri { get; set; } = "/GridBusinessEntityDashboard";
        [Inject] private Pelvevan.Services.IUserService userService { get; set; }
        [Inject] private SfDialogService dialogService { get; set; }
        [Inject] private NavigationManager navManager { get; set; }
        [Inject] private Pelvevan.Services.ISolutionService solutionService { get; set; }
        List<GridLayoutModel> gridLayoutList = [];
        GridLayoutModel? selectedGridLayout;
        [Parameter] public string? dashboardLayoutId { get; set; }
        string authControllerName;
        string returnUrl = "";
        protected override void OnParametersSet()
        {

            gridLayoutList = new List<GridLayoutModel>();
            Solution = solutionService.GetCurrentSolution();
            authControllerName = userService.GetAuthenticationControllerName();
            var solutionConfiguration = solutionService.GetSolutionConfigurations(Solution);
            gridLayoutList = solutionConfiguration.BusinessEntityGridLayouts
                .Where(d => d.BusinessEntity == authControllerName)
                .ToList();
            // Collapses doubled slashes, so "//GridBusinessEntityDashboard" becomes
            // "/GridBusinessEntityDashboard", and a null Uri gives an empty return URL.
            returnUrl = (this.Uri ?? "").Replace("//", "/");
            if (string.IsNullOrEmpty(dashboardLayoutId))
            {
                // With no id in the route, a random GUID fills it, so the id is never empty after
                // parameters are set.
                dashboardLayoutId = Guid.NewGuid().ToString();
            }
        }
        void DashboardSelected(GridLayoutModel layout)
        {
            // TypeNameHandling.Auto writes type names wherever a value's runtime type differs from
            // its declared type, so derived members survive the round trip, and deserializing
            // below needs these same settings.
            var setting = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto,
                Formatting = Formatting.Indented,
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore
            };
            string json = JsonConvert.SerializeObject(layout, typeof(GridLayoutModel), setting);

            // Deserialize from JSON using the same settings
            selectedGridLayout =
                JsonConvert.DeserializeObject<GridLayoutModel>(json, setting);
        }
        void EditDashboardClicked()
        {
            // The editor locates the layout by the solution configuration ID and the selected
            // layout's Id, and returnurl points it back to this page.
            navManager.NavigateTo($"/Editor/{Solution.Configuration.ID}/BusinessDashboard/{selectedGridLayout.Id}?returnurl={returnUrl}");
        }
        void NewDashboard()
        {
            var solutionConfiguration = solutionService.GetSolutionConfigurations(Solution);
            var dashboards = solutionConfiguration.BusinessEntityGridLayouts;
            string newID = "";
            // Draws GUIDs until one matches no existing layout Id across every entity, not only
            // the filtered list.
            while (true)
            {
                newID = Guid.NewGuid().ToString();
                if (!dashboards.Any(d => d.Id == newID))
                {
                    break;
                }
            }
            // The controller name in the route ties the new layout to this entity.
            navManager.NavigateTo($"/Editor/{Solution.Configuration.ID}/BusinessDashboard/{newID}/{authControllerName}?returnurl={returnUrl}");
        }
        async Task DeleteDashboard(GridLayoutModel grid)
        {
            bool confirm = await dialogService.ConfirmAsync($"Are you sure you want to delete {grid.LayoutName}?", "Delete Dashboard");
            if (confirm)
            {
                var solutionConfiguration = solutionService.GetSolutionConfigurations(Solution);
                // The layout is removed from a configuration freshly read from the service, and
                // that configuration is then saved.
                solutionConfiguration.BusinessEntityGridLayouts.Remove(grid);
                solutionService.SaveSolutionConfigurations(Solution, solutionConfiguration);
                // Cleared because the selection may have been the deleted layout.
                selectedGridLayout = null;
                gridLayoutList = solutionConfiguration.BusinessEntityGridLayouts
                    .Where(d => d.BusinessEntity == authControllerName)
                    .ToList();
                // Requests a re-render through the component's dispatcher after the awaited
                // dialog.
                await InvokeAsync(StateHasChanged);
            }
        }
    }
}
